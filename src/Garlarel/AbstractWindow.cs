/*
 * Base component for a window shape. It keeps a polygon of contours, its ids and a pivot
 * transform, and answers bound queries from the mesh on its MeshFilter. Init must run before any
 * bounds call, because it fetches the MeshFilter that all three bound methods read. Rotation is
 * stored on the pivot's local Z angle with the sign flipped.
 */
using System;
using System.Collections.Generic;
using Garlarel.Utils.Extensions;
using UnityEngine;

namespace Garlarel
{
    public abstract class AbstractWindow : MonoBehaviour, IShaped, ICeramicIdentifiable, ITransformedContour, IBounded
    {
        protected MeshFilter _meshFilter;
        public Polygon Polygon { get; set; }
        public string CeramicId { get; set; }
        public Guid Guid { get; set; }
        public MeshCollider Collider;
        public Transform Pivot;
        public float Rotation { 
            get { 
                return -Pivot.localEulerAngles.z; 
            }
            set { 
                // Rotates by the difference between the target and the current angle. For example,
                // a current local z of 30 and a value of 45 rotate by -75, leaving the pivot at
                // -45 degrees.
                Pivot.Rotate(0, 0, -value - Pivot.localEulerAngles.z, Space.Self); 
            } 
        }

        public CoordinateSystem CoordinateSystem => this.GetCoordinateSystem();
        
        public Bounds CalculateGlobalBounds()
        {
            return _meshFilter.sharedMesh.CalculateGlobalBounds(this.CoordinateSystem);
        }

        public Bounds CalculateLocalBounds()
        {
            // The mesh's own bounds, with no transform applied.
            return _meshFilter.sharedMesh.bounds;
        }

        public Bounds CalculateTransformedBounds(CoordinateSystem coordinateSystem)
        {
            return _meshFilter.sharedMesh.CalculateTransformedBounds(this.CoordinateSystem, coordinateSystem);
        }

        public virtual void Init()
        {
            _meshFilter = GetComponent<MeshFilter>();
        }

        public List<Contour> GetContours()
        {
            return Polygon.Contours;
        }
    }
}
