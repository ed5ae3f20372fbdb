/*
 * Handles a remote scene-load command. It first answers over the TCP handler, rejecting the
 * request if a load is already in progress, then loads the scene from the jscene and resource_path
 * fields through a web data provider. After loading it picks a spawn point in the current floor's
 * first non-clockwise room, teleports the camera there in observer mode, enables VR and sends a
 * second reply with actionId 1. The same PacketId tags every reply.
 */
using System.Threading.Tasks;
using Garlarel.DataManagement;
using Garlarel.Network.DTOs;
using Garlarel.UI;
using Garlarel.Utils;
using Garlarel.Utils.Extensions;
using UnityEngine;
using Response = Garlarel.Network.DTOs.Response;

namespace Garlarel.Commands
{
    public class LoadSceneCommand : Command, IAsyncCommand<BaseContext>
    {
        public string jscene;
        public string resource_path;
    
        public async Task ExecuteAsync(BaseContext context)
        {
            //Sending error message if scene is already loading
            if(context.TCP.SceneLoader.CeramicSceneLoader.IsLoading)
            {
                // A load already in progress gets replyCode -1, and nothing else is changed.
                context.TCP.SendData(
                    new Response { replyCode = "-1", replyText = "Previous scene not finished" },
                    context.PacketId);
                return;
            }
            
            //Sending replyCode OK if  scene is ready to load 
            context.TCP.SendData(new Response { replyCode = "0", replyText = "ok" }, context.PacketId);
            
            
            //Scene loading
            context.TCP.SceneLoader.PathToResourcesFolder = resource_path;
            context.TCP.SceneLoader.PathToJson = jscene;
            await context.TCP.SceneLoader.RunAsync(new WebRequestDataProvider());

            

            // Stays at the origin when no building, floor or room with a usable mesh is found.
            var spawnPoint = Vector3.zero;

            // The count check keeps CurrFloor a valid index before the list is read.
            if (SceneLoader.LoadedBuilding?.Floors != null &&
                SceneLoader.LoadedBuilding.Floors.Count > FloorDisplayer.CurrFloor)
            {
                var floor = SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor];
                
                // The clockwise contour is the outside of the walls and has no floor mesh, so the
                // first room that is not clockwise is taken.
                var room = floor?.Rooms?.Find(r => !r.Ground.Clockwise);
                if (room != null)
                {
                    // The floor is tried first, one unit above it; the ceiling, one unit below, is
                    // tried only if the floor gives no point.
                    if (!TrySetCamera(room.Ground, Vector3.up, out spawnPoint))
                        TrySetCamera(room.Ceiling, Vector3.down, out spawnPoint);
                }
            }

            CameraModeHandler.Instance.ToObserverModeTeleport(spawnPoint, true);

            global::CameraScripts.VRModeSwticher.EnableVR();

            //Sending replyCode that scene was successfully loaded
             context.TCP.SendData(
                 new Response { replyCode = "0", replyText = "finished loading" , actionId = 1},
                 context.PacketId);
        }

        /// <summary>
        /// Returns the first triangle incenter, plus offset, whose 0.35-radius sphere touches no
        /// collider. If every one is blocked it still returns true with the last triangle's point,
        /// so false means only a missing mesh or no whole triangle.
        /// </summary>
        private bool TrySetCamera(RoomContour contour, Vector3 offset, out Vector3 spawnPoint)
        {
            spawnPoint = Vector3.zero;
            
            if (contour != null && contour.Surface != null && contour.Surface.Mesh != null &&
                contour.Surface.Mesh.sharedMesh != null)
            {
                var verts = contour.Surface.Mesh.sharedMesh.vertices;
                var ids = contour.Surface.Mesh.sharedMesh.GetIndices(0);
                                
                var found = false;
                
                // i < Length - 2 keeps i + 2 in range: 7 indices give triangles at 0 and 3, and
                // the extra index is skipped.
                for (int i = 0; i < ids.Length - 2; i += 3)
                {
                    found = true;
                    
                    // An incenter always lies inside its triangle, even a thin one.
                    var incenter = verts[ids[i]].GetTriangleIncenter(verts[ids[i + 1]], verts[ids[i + 2]]);

                    // Vertices are in mesh space, so the point goes to world space before the
                    // offset is added.
                    spawnPoint = contour.Surface.Mesh.transform.TransformPoint(incenter) + offset;

                    if (Physics.OverlapSphere(spawnPoint, 0.35f).Length == 0)
                        return true;
                }

                return found;
            }

            return false;
        }
    }
}
