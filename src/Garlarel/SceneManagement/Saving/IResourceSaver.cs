/*
 * Writes a resource of the given type into a stream.
 */
using System.IO;

namespace Garlarel.SceneManagement.Saving
{
    public interface IResourceSaver<TResource>
    {
        void Save(Stream file, TResource resource);
    }
}
