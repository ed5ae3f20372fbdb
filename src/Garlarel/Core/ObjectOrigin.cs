/*
 * Three origins an object can have: Imported, Created or Replicated.
 */
namespace Garlarel.Core
{
    public enum ObjectOrigin
    {
        Imported, Created, Replicated
    }
}
