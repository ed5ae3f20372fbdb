/*
 * Base type for network packets, holding the numeric packetId field.
 */
namespace Garlarel.Network.DTOs
{
    public class BasePacket
    {
        public int packetId;
    }
}
