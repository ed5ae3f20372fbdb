/*
 * Exposes a read-only identifier stored as a string.
 */
namespace Garlarel
{
    public interface IGuidHolder
    {
        string Guid { get;  }
    }
}
