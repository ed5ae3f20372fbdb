/*
 * Exposes a read-only string CeramicId identifier.
 */
namespace Garlarel
{
    public interface ICeramicIdentifiable
    {
        string CeramicId { get; }
    }
}
