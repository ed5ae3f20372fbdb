/*
 * Loads a scene from disk through the shared SceneLoader, then places the observer camera in the
 * first room of the current floor and turns VR on. The spawn search tries the room's ground mesh
 * first and the ceiling only if the ground yields no candidate. If there is no building, floor,
 * room or usable mesh, the camera goes to the origin.
 */
using System.Threading.Tasks;
using Garlarel.DataManagement;
using Garlarel.UI;
using Garlarel.Utils;
using CameraScripts;
using UnityEngine;

namespace Garlarel.SceneLoading
{
	public class LocalSceneLoader : MonoBehaviour
	{
		[SerializeField] private SceneLoader _sceneLoader;

		public async Task LoadScene(string jscene, string folder)
		{
			_sceneLoader.PathToJson = jscene;
			_sceneLoader.PathToResourcesFolder = folder;

			await _sceneLoader.RunAsync(new DiskDataProvider());

			Vector3 spawnPoint = Vector3.zero;

			// Each check stops at the first missing level, so a partial building leaves spawnPoint
			// at Vector3.zero. The Count > CurrFloor check keeps the index in range.
			if (SceneLoader.LoadedBuilding != null && SceneLoader.LoadedBuilding.Floors != null && SceneLoader.LoadedBuilding.Floors.Count > FloorDisplayer.CurrFloor)
			{
				Floor floor = SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor];

				if (floor != null && floor.Rooms != null && floor.Rooms.Count > 0)
				{
					Room spawnRoom = floor.Rooms[0];
							
					if (!TrySetCamera(spawnRoom.Ground, Vector3.up, out spawnPoint))
					{
						TrySetCamera(spawnRoom.Ceiling, Vector3.down, out spawnPoint);
					}
				}
			}
			
			CameraModeHandler.Instance.ToObserverModeTeleport(spawnPoint, true);
			VRModeSwticher.EnableVR();
		}

		/// <summary>
		/// Walks the triangles of submesh 0 and stops at the first incenter with no colliders
		/// within 0.35 units. If every incenter overlaps something, it still returns true with the
		/// last one tried. So it returns false only when the contour has no mesh or no whole
		/// triangle, and only then does the ceiling get tried.
		/// </summary>
		private bool TrySetCamera(RoomContour contour, Vector3 offset, out Vector3 spawnPoint)
		{
			spawnPoint = Vector3.zero;

			if (contour != null && contour.Surface != null && contour.Surface.Mesh != null && contour.Surface.Mesh.sharedMesh != null)
			{
				Vector3[] vertices = contour.Surface.Mesh.sharedMesh.vertices;
				int[] trisIndices = contour.Surface.Mesh.sharedMesh.GetIndices(0);

				bool result = false;

				for (int i = 0; i < trisIndices.Length - 2; i += 3)
				{
					result = true;
					spawnPoint = GeometryUtils.GetTriangleIncenter(vertices[trisIndices[i]], vertices[trisIndices[i + 1]], vertices[trisIndices[i + 2]]);
					// The offset is added after the move to world space, so it shifts the point
					// one unit up from the ground or one unit down from the ceiling in world axes.
					spawnPoint = contour.Surface.Mesh.transform.TransformPoint(spawnPoint) + offset;

					if (Physics.OverlapSphere(spawnPoint, 0.35f).Length == 0)
					{
						return true;
					}
				}

				return result;
			}

			return false;
		}
	}
}
