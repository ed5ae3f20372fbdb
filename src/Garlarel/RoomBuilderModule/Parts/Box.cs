using System.Collections.Generic;
using UnityEngine;

namespace Garlarel.RoomBuilderModule.Parts
{
    /// <summary>
    /// Holds the surfaces of one part, identified by Guid.
    /// </summary>
    public class Box : IGuidHolder, IMeshContainer
    {
        public string Guid { get; private set; }
        public MeshFilter Mesh { get; set; }

        /// <summary>
        /// List of surfaces that describing base plaines of colliders.
        /// </summary>
        public List<Surface> Surfaces;

        /// <summary>
        /// Outter surface of the Box, if null then bounds of the Box is 0.
        /// </summary>
        public Surface FrontSurface;

        /// <summary>
        /// Intersection surface of the Box and hole.
        /// </summary>
        public Surface FrontHole;

        /// <summary>
        /// Outter surface of the Box, if null then bounds of the Box is 0.
        /// </summary>
        public Surface BackSurface;

        /// <summary>
        /// Intersection surface of the Box and hole.
        /// </summary>
        public Surface BackHole;

        public string ParentGuid;

        public Box(string guid)
        {
            // Surfaces starts empty. The front and back surfaces and holes stay null until they
            // are assigned.
            Surfaces = new List<Surface>();
            Guid = guid;
        }
    }
}
