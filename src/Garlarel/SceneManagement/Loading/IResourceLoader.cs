/*
 * Builds a resource of the given type from a stream.
 */
using System.IO;

namespace Garlarel.SceneManagement.Loading
{
    public interface IResourceLoader<TResource>
    {
        TResource Load(Stream file);
    }
}
