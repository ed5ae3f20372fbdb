/*
 * Data for one face in the scene: ids and guid, material, collider, boxes, visibility and, for
 * loaded surfaces, a coordinate system and rotation. A loaded CeramicSurface's matrix is converted
 * from Z-up right-handed axes to Unity's Y-up left-handed axes and shifted by the scene offset.
 * Its material is taken from the object storage when the storage knows it.
 */
using System;
using System.Collections.Generic;
using Garlarel;
using Garlarel.DataManagement;
using Garlarel.RoomBuilderModule.Parts;
using Garlarel.SceneManagement;
using Garlarel.SceneManagement.DTOs;
using Garlarel.Tools;
using MeshBuilding;
using UnityEngine;

public class Surface : BlackWindowHolder, IGuidHolder
{

    public bool IsFloor;
    public CoordinateSystem CoordinateSystem;
    public Quaternion Rotation;
    public Polygon Polygon;
    public WallIds Ids;
    public Material Material;
    public MeshCollider MeshCollider;
    public List<Box> Boxes;
    public bool Visible;
    public CeramicSurfaceType Type;
    public string Guid
    {
        // Reads the scene guid directly, but writes go through SurfaceGuidSetter.
        get => Ids.scene_guid;
        set => SurfaceGuidSetter.SetGuid(value, this);
    }

    public Surface()
    {
        Ids = new WallIds();
        Visible = true;
        Type = CeramicSurfaceType.Face;
        Boxes = new List<Box>();
    }

    public Surface(CeramicSurface ceramicSurface) : this()
    {
        Ids.scene_guid = ceramicSurface.guid;
        Visible = ceramicSurface.visible;
        Type = ceramicSurface.type;

        var unityMatrix = ceramicSurface.matrix.ToUnityMatrix(CoordinateSystemOrientation.YUpLeftHanded,
            Garlarel.CoordinateSystemOrientation.ZUpRightHanded);
        Vector4 column = unityMatrix.GetColumn(3);
        // The Vector3 offset casts to a Vector4 with w 0, so only the translation's x, y and z are
        // moved into scene space.
        column -= (Vector4)SceneLoader.SceneOffset;
        unityMatrix.SetColumn(3, column);
        CoordinateSystem = new CoordinateSystem(unityMatrix);
        
        // Rotation uses a second conversion that stays in Z-up right-handed axes. It looks along
        // the negated second column, with the third column as up.
        var coordinateSystemData = ceramicSurface.matrix.ToUnityMatrix(CoordinateSystemOrientation.ZUpRightHanded);
        var up = coordinateSystemData.GetColumn(1);
        var forward = coordinateSystemData.GetColumn(2);
        Rotation = Quaternion.LookRotation(-up, forward);
        
        if (ceramicSurface.Material != null && CeramicObjectsStorage.Instance.Materials.TryGetValue(ceramicSurface.Material, out var material))
        {
            Material = material;
        }
    }

    /// <summary>
    /// Follows surface vision while the surface's mesh object lives: SurfaceMeshBuilder subscribes
    /// it when it makes the object, and SelectableSurface releases it when the object is destroyed.
    /// </summary>
    internal void VisionChange(bool value)
    {
        // Floor surfaces stay visible whatever the value.
        if (!IsFloor && Mesh != null)
        {
            Mesh.gameObject.SetActive(value);
        }
    }
}
