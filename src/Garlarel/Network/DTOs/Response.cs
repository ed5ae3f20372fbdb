/*
 * Reply packet carrying a result code, text and action id.
 */
namespace Garlarel.Network.DTOs
{
    public class Response : BasePacket
    {
        public string replyCode;
        public string replyText;
        public int actionId;
    }
}
