/*
 * Plain data record for one scene area: ids and GUIDs for itself and its parent, transforms,
 * bounds, type, material and shape names, which the window loader reads to build windows.
 */
using System;
using Garlarel.SceneManagement.DTOs;

namespace Garlarel.SceneManagement.DTOs
{
    public class CeramicArea
    {
        public string id;
        public string parent_id;
        public Guid? guid;
        public Guid? parent_guid;
        public CeramicMatrix4x4 local_matrix;
        public CeramicBounds aabb;
        public CeramicAreaType type;
        public string material;
        public float gap;
        public string orig_shape;
        public string cliped_shape;
        public CeramicVector3 content_position;
        public float content_rotation;
        public CeramicMatrix4x4 pivot;
    }
}
