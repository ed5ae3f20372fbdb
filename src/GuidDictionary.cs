/*
 * Global registries shared across the program, keyed by guid strings. They hold objects with a
 * guid; surfaces, objects and sets loaded from a scene; and, per guid, lists of holes, surfaces
 * and objects, plus materials. Wall.Guid overwrites only existing keys of ObjectsWithGuid, and
 * RoomContour.UpdateGuid reads LoadedSurfaces.
 */
using System.Collections.Generic;
using ObjectsSets;
using Garlarel;
using UnityEngine;

 public static class GuidDictionary
 {
     public static Dictionary<string, IGuidHolder> ObjectsWithGuid = new Dictionary<string, IGuidHolder>();
     public static Dictionary<string, Surface> LoadedSurfaces = new Dictionary<string, Surface>();
     public static Dictionary<string, GameObject> LoadedObjects = new Dictionary<string, GameObject>();
     public static Dictionary<string, ObjectSet[]> LoadedSets = new Dictionary<string, ObjectSet[]>();

     public static Dictionary<string, List<Surface>> SurfacesHoles = new Dictionary<string, List<Surface>>();
     public static Dictionary<string, List<Surface>> SurfacesWithOneGuid = new Dictionary<string, List<Surface>>();
     public static Dictionary<string, List<GameObject>> SurfaceObjects = new Dictionary<string, List<GameObject>>();
     public static Dictionary<string, Material> SurfaceMaterials = new Dictionary<string, Material>();
 }
