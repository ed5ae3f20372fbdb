/*
 * Resolves a set's item keys through GuidDictionary, looking each one up first among loaded
 * objects and then among loaded surfaces. Each found object gets a SetPart that links it back to
 * this set and its place. Each surface is kept, and any surface listed in a SurfacesHoles list is
 * paired with that list. Setting Visible then toggles the objects, the surfaces and their meshes
 * together, and edits those hole lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObjectsSets
{
    /// <summary>
    /// One alternative at a place: the loaded objects and surfaces named by its items. Each object
    /// gets a SetPart pointing back at the set.
    /// </summary>
    public class ObjectSet
    {
        public GameObject[] Objects;
        public bool SurfaceContainer;
        private readonly List<Surface> _surfaces = new List<Surface>();
        /// <summary>
        /// Each pair holds a hole list and one of this set's surfaces found in it. A surface that
        /// appears in two lists gives two pairs.
        /// </summary>
        private readonly List<(List<Surface> holes, Surface hole)> _holes = new List<(List<Surface>, Surface)>();
        private bool _visible;

        public ObjectSet(string placeGuid, string name, string guid, string[] items)
        {
            var objects = new List<GameObject>();
            foreach (var item in items ?? new string[0])
            {
                var key = item.ToUpper();
                // A key that maps to a null object falls through to the surface lookup.
                if (GuidDictionary.LoadedObjects.TryGetValue(key, out var obj) && obj != null)
                {
                    objects.Add(obj);
                    var part = obj.AddComponent<SetPart>();
                    part.Set = this;
                    part.PlaceGuid = placeGuid;
                    part.ObjectToHighlight = obj;
                }
                else if (GuidDictionary.LoadedSurfaces.TryGetValue(key, out var surface))
                {
                    _surfaces.Add(surface);
                }
            }
            Objects = objects.ToArray();
            // True when at least one item resolved to a surface.
            SurfaceContainer = _surfaces.Count > 0;
            foreach (var holes in GuidDictionary.SurfacesHoles.Values)
            {
                foreach (var surface in _surfaces.FindAll(holes.Contains))
                {
                    _holes.Add((holes, surface));
                }
            }
            // The set starts visible if any object is active. A set with no objects starts visible
            // if any surface is visible. If all its objects are inactive, it starts hidden even
            // when its surfaces are visible.
            _visible = System.Array.Exists(Objects, o => o.activeSelf) || (Objects.Length == 0 && _surfaces.Exists(s => s.Visible));
        }

        /// <summary>
        /// Shows or hides the objects and surfaces; a hidden surface that is a hole no longer cuts
        /// its wall once the room is rebuilt.
        /// </summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                foreach (var obj in Objects)
                {
                    if (obj != null)
                    {
                        obj.SetActive(value);
                    }
                }
                foreach (var surface in _surfaces)
                {
                    surface.Visible = value;
                    if (surface.Mesh != null)
                    {
                        surface.Mesh.gameObject.SetActive(value);
                    }
                }
                // Hiding removes the hole from its list. Showing adds it back only if it is
                // absent, so it is never duplicated, and it goes back at the end of the list.
                foreach (var (holes, hole) in _holes)
                {
                    if (!value)
                    {
                        holes.Remove(hole);
                    }
                    else if (!holes.Contains(hole))
                    {
                        holes.Add(hole);
                    }
                }
            }
        }
    }
}
