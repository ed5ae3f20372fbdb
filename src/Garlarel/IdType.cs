/*
 * Selects which identifier to use: the CeramicId string or Guid.
 */
namespace Garlarel
{
    public enum IdType
    {
        CeramicId,
        Guid
    }
}
