/*
 * Builds a sky cubemap from six image files named by a CeramicEnvironment and assigns it to the
 * HDRI sky of a volume profile. Load resolves and checks the paths, LoadTextures decodes each file
 * into the pixel array of the face tagged in its name, GenerateCubemap flips every face vertically
 * on its own thread and writes them into a new cubemap, and UpdateSky hands that cubemap to the
 * profile. _textures and _textureSize carry data from LoadTextures into GenerateCubemap and
 * FlipTexture, so GenerateCubemap only runs after a load that succeeded.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Garlarel.SceneManagement.DTOs;
using Debug = UnityEngine.Debug;
using System.Threading;
using UnityEngine.Rendering.HighDefinition;

namespace Garlarel.SceneManagement
{
  public class CubemapLoader : MonoBehaviour
  {
    private Dictionary<CubemapFace, Color[]> _textures = new Dictionary<CubemapFace, Color[]>();
    /// <summary>
    /// -1 marks that no size is known yet; the first decoded image sets it, and every face is then
    /// treated as a square of that width.
    /// </summary>
    private int _textureSize = -1;

    /// <summary>
    /// Profile searched for a component named "HDRISky" to receive the generated cubemap.
    /// </summary>
    [SerializeField] private VolumeProfile Vol;

    public static CubemapLoader Instance { get; private set; }

    public void Load(string resourcePath, CeramicEnvironment scene)
    {
      if (scene == null)
        return;

      // Image names are resolved relative to resourcePath, and the face is later chosen from
      // "+x"/"-y"-style tags in each file name.
      string[] texturePaths = scene.cubemap_images.Select((s) => Path.Combine(resourcePath, s)).ToArray();

      // A failed check logs and returns before any file is read, leaving the sky as it was.
      if (!ArePathsValid(texturePaths))
        return;


      // The sky only changes when every file name carried a face tag.
      if (LoadTextures(texturePaths))
      {
        Cubemap cubemap = GenerateCubemap();
        UpdateSky(cubemap);
      }
    }

    private void Awake()
    {
      // Reachable through Instance once Awake has run; a later loader's Awake replaces it.
      Instance = this;
    }

    private bool ArePathsValid(string[] paths)
    {
      // Exactly six paths are required, one per cubemap face; any path that is not an existing
      // file also aborts.
      if (paths.Length != 6)
      {
        Debug.LogError("Textures paths array is invalid");
        return false;
      }

      foreach (var path in paths)
      {
        if (!File.Exists(path))
        {
          Debug.LogError("Some texture in array doesn't exist");
          return false;
        }
      }

      return true;
    }

    private bool LoadTextures(string[] paths)
    {
      // Each load starts afresh, so no face or size is left over from an earlier one.
      _textures = new Dictionary<CubemapFace, Color[]>();
      _textureSize = -1;

      foreach (var path in paths)
      {
        // Only the file name is searched for a tag, so directory names cannot select a face.
        CubemapFace cubemapFace = DefineCubemapFace(Path.GetFileName(path), out var status);

        if (status == 1)
        {
          Debug.LogError("Filename error");
          return false;
        }

        byte[] imageBytes = File.ReadAllBytes(path);
        // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
        Texture2D tempTexture = new Texture2D(2, 2);
        tempTexture.LoadImage(imageBytes);
        tempTexture.Apply();
        // A second file with the same tag overwrites the first, leaving fewer than six entries.
        _textures[cubemapFace] = tempTexture.GetPixels();

        // Example: six 512-pixel images give _textureSize 512, taken from the first file only.
        if (_textureSize == -1)
          _textureSize = tempTexture.width;
      }

      return true;
    }

    private CubemapFace DefineCubemapFace(string filepath, out int status)
    {
      status = 0;

      // Checked in order, so a file name holding several tags resolves to the first match.
      if (filepath.Contains("+x"))
        return CubemapFace.PositiveX;
      if (filepath.Contains("+y"))
        return CubemapFace.PositiveY;
      if (filepath.Contains("+z"))
        return CubemapFace.PositiveZ;
      if (filepath.Contains("-x"))
        return CubemapFace.NegativeX;
      if (filepath.Contains("-y"))
        return CubemapFace.NegativeY;
      if (filepath.Contains("-z"))
        return CubemapFace.NegativeZ;

      // status 1 tells the caller no tag matched; the PositiveX returned with it is not used.
      status = 1;
      return CubemapFace.PositiveX;
    }

    private Cubemap GenerateCubemap()
    {
      var watch = Stopwatch.StartNew();

      // No mipmaps are made; the size is the first image's width.
      Cubemap cubemap = new Cubemap(_textureSize, TextureFormat.RGBA32, false);
      
      Thread[] threads = new Thread[_textures.Count];
      int index = 0;
      Dictionary<CubemapFace, Color[]> flippedFaces = new Dictionary<CubemapFace, Color[]>();
      foreach (var kvp in _textures)
      {
        // One thread per face; FlipTexture reads only plain arrays and _textureSize, touching no
        // Unity objects.
        threads[index] = new Thread(() =>
        {
          var flipped = FlipTexture(kvp.Value);
          // Dictionary is not thread-safe, so each thread's write goes under the lock.
          lock (flippedFaces)
            flippedFaces[kvp.Key] = flipped;
        });
        threads[index].Start();
        
        index++;
      }

      // Every flip must finish before flippedFaces is read and its pixels are sent to the cubemap.
      foreach (var thread in threads)
        thread.Join();
      
      foreach (var kvp in flippedFaces)
      {
        cubemap.SetPixels(kvp.Value, kvp.Key);
      }

      cubemap.Apply();

      watch.Stop();
      print("Cubemap generating time: " + watch.ElapsedMilliseconds);

      // Face data is released after one use; the next load starts its own.
      _textures = null;
      flippedFaces = null;
      return cubemap;
    }

    private Color[] FlipTexture(Color[] texture)
    {
      Color[] flippedTexture = new Color[texture.Length];
      // Unity pixel arrays run from the bottom row up, so output row i takes source row n - i - 1;
      // with n = 4, row 0 gets row 3 and row 3 gets row 0.
      for (int i = 0, n = _textureSize; i < n; i++)
      {
        for (int j = 0; j < n; j++)
        {
          flippedTexture[n * i + j] = texture[n * (n - i - 1) + j];
        }
      }

      return flippedTexture;
    }

    public void UpdateSky(Cubemap cubemap)
    {
      // Only the first component named "HDRISky" is set; if none exists, the cubemap goes unused.
      for (int i = 0; i < Vol.components.Count; i++)
      {
        if (Vol.components[i].name == "HDRISky")
        {
          (Vol.components[i] as HDRISky).hdriSky.value = cubemap;
          return;
        }
      }
    }
  }
}
