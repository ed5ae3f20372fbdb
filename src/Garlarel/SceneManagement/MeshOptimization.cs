/*
 * On Start, opens and loads every file in SourcePath with MeshLoader, then logs how many files
 * were read and how long it took.
 */
using System;
using System.IO;
using UnityEngine;
using Garlarel.SceneManagement.Loading;
using Garlarel.SceneManagement.Saving;

namespace Garlarel.SceneManagement
{
  public class MeshOptimization : MonoBehaviour
  {
    public MeshOptimizer MeshOptimizer;
    public CeramicMeshLoader MeshLoader;
    public CeramicMeshSaver MeshSaver;

    public string SourcePath;
    public string TargetPath;

    private void Start()
    {
      var time = DateTime.Now;

      var i = 0;
      foreach (var file in Directory.EnumerateFiles(SourcePath))
      {
        // The count rises before the load, so a file whose load throws is still counted.
        i++;
        var mesh = MeshLoader.Load(File.OpenRead(file));
      }

      Debug.LogFormat("Optimized {0} meshes in {1}.", i, DateTime.Now - time);
    }
  }
}
