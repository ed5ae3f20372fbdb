/*
 * Incoming packet whose command string selects the action to run.
 */
namespace Garlarel.Network.DTOs
{
    public class Command : BasePacket
    {
        public string command;
    }
}
