/*
 * Greeting packet the server sends when a client connects.
 */
namespace Garlarel.Network.DTOs
{
    public class Hello : BasePacket
    {
        public string greetings;
    }
}
