/*
 * Base for components that build a TResource from a stream, with a buffer size for subclasses to
 * read through.
 */
using System.IO;
using UnityEngine;

namespace Garlarel.SceneManagement.Loading
{
  public abstract class AbstractBufferedResourceLoader<TResource> : MonoBehaviour, IResourceLoader<TResource>
  {
    [Range(1, 1024 * 1024 * 1024)]
    public int BufferSize;

    private void Reset()
    {
      // An editor reset gives the smallest size the Range allows.
      BufferSize = 1;
    }

    #region Implementation of IResourceLoader<out TResource>

    public abstract TResource Load(Stream file);

    #endregion
  }
}
