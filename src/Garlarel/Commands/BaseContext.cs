/*
 * Execution context carrying the TCP handler and the packet id used to tag replies.
 */
using Garlarel.Network;

namespace Garlarel.Commands
{
    public class BaseContext : IExecutionContext
    {
        public TCPCommandHandler TCP;
        public int PacketId;
    }
}
