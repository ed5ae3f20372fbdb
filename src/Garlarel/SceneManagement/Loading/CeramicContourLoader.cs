/*
 * Reads a binary contour file into a list of 2D contours. The header holds a signature, a number
 * type, a contour count and a file version; each contour then carries a local signature, a skipped
 * byte, a type byte, a vertex count and that many vectors. Any failure comes out as
 * CeramicContourLoadingException with a stream offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Garlarel.Exceptions;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;

namespace Garlarel.SceneManagement.Loading
{
  public class CeramicContourLoader : AbstractBufferedResourceLoader<List<Contour>>
  {
    public string Signature;
    public string LocalSignature;
    public int[] SupportedVersions;
    public bool ReverseWinding;

    #region Overrides of AbstractBufferedResourceLoader<List<Contour>>

    /// <summary>
    /// The caller's stream is read through a BufferedStream of BufferSize bytes; disposing the
    /// readers at the end also closes it.
    /// </summary>
    public override List<Contour> Load(Stream file)
    {
      if (file == null) throw new ArgumentNullException("file");

      var contours = new List<Contour>();
      var contour = new Contour();
      BinaryReader reader = null;

      try
      {
        using (var bufferedStream = new BufferedStream(file, BufferSize))
        using (reader = new BinaryReader(bufferedStream))
        {
          if (!reader.CheckSignature(Signature))
            throw new CeramicContourLoadingException("Wrong file type. Signature not found.",
              reader.BaseStream.Position - Signature.Length);

          // Errors raised after an int field report the position moved back four bytes, so they
          // point at that field's start.
          int type = reader.ReadInt32();
          // Double-precision files load with a warning, since every value ends up in a float
          // Vector3; codes above FloatDouble are rejected.
          if (type == (int)NumberType.FloatDouble)
            Debug.LogWarning("Potential loss of precision. Unity not support 64-bit vectors.", gameObject);
          if (type > (int)NumberType.FloatDouble)
            throw new CeramicContourLoadingException(
              string.Format(
                "Unsupported data format: {0}. Only 32-bit and 64-bit float supported.", type),
              reader.BaseStream.Position - sizeof(int));
          var numberType = (NumberType)type;

          // The loop runs this many times; a file holding fewer contours hits end of stream, which
          // the catch below wraps.
          int contoursCount = reader.ReadInt32();

          int fileVersion = reader.ReadInt32();
          // The version is checked only against SupportedVersions; an empty array rejects every
          // file.
          if (!Array.Exists(SupportedVersions, (v) => fileVersion == v))
            throw new CeramicContourLoadingException(
              string.Format("Unsupported file version: {0}. Supported versions: ", fileVersion) +
              string.Join(", ", SupportedVersions) + ".",
              reader.BaseStream.Position - sizeof(int));

          for (int k = 0; k < contoursCount; k++)
          {
            if (!reader.CheckSignature(LocalSignature))
              throw new CeramicContourLoadingException("Local signature not found.",
                reader.BaseStream.Position - LocalSignature.Length);

            // One byte between the local signature and the type is read and discarded.
            reader.ReadByte();

            var contourType = (ContourType)reader.ReadByte();
            contour.Type = contourType;

            int verticesCount = reader.ReadInt32();

            for (int i = 0; i < verticesCount; i++)
            {
              // Only x and y are kept; the cast to Vector2 drops z.
              var v = reader.ReadVector3(numberType, CoordinateSystemOrientation.YUpLeftHanded);
              contour.Vertices.Add(new PointWithUV((Vector2)v));
            }

            // Reversing a contour's vertex list flips its winding without changing which points it
            // holds.
            if (ReverseWinding)
              contour.Vertices.Reverse();

            contours.Add(contour);
            // A fresh Contour per iteration keeps each list entry a separate object.
            contour = new Contour();
          }
        }
      }
      catch (Exception exception) when (!(exception is CeramicContourLoadingException))
      {
        // Errors that are not already loader exceptions are wrapped with the reader's position, or
        // 0 if the reader was never created.
        throw new CeramicContourLoadingException("Inner exception.", exception,
          reader?.BaseStream?.Position ?? 0);
      }

      return contours;
    }

    #endregion
  }
}
