/*
 * Keeps canvas-side wrappers for walls (CanvasWall) and surface objects (CanvasObject) and matches
 * them to their sources by linear search in FindT. Update methods create a wrapper the first time
 * they see a wall or object and then redraw it on the Canvas that SetPoints builds, so SetPoints
 * has to run first or the drawers receive null. Static events from the arrow and object input
 * handlers are mapped back to a wrapper by RectTransform and turned into a SizeChanged event, lock
 * or method dictionary changes, or an object move. Selecting an object hides every wall rect and
 * shows only that object's input handler; deselection restores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garlarel.LiveCanvasModule.CanvasDrawing;
using Garlarel.RoomBuilderModule;
using SceneSelection;
using UnityEngine;


namespace Garlarel
{
	public class CanvasSizesManager
	{
		/// <summary>
		/// One entry per source wall, found through WallCheck; Clear destroys their UI objects and
		/// empties the list.
		/// </summary>
		public List<CanvasWall> Walls;
		public List<CanvasObject> Objects;

		/// <summary>
		/// The input handler currently shown; it is hidden when another object is selected or on
		/// deselection.
		/// </summary>
		private ObjectInputFieldHandler _lastSelected;
		private WallCanvasDrawer _wallCD;
		private ObjectCanvasDrawer _objectCD;
		/// <summary>
		/// Null until SetPoints assigns it.
		/// </summary>
		private Canvas Canvas;
		
		public event EventHandler<HandledSizeChanged> SizeChanged;

		public CanvasSizesManager()
		{
			Walls = new List<CanvasWall>();
			Objects = new List<CanvasObject>();
			_wallCD = new WallCanvasDrawer();
			_objectCD = new ObjectCanvasDrawer();
			// Every instance subscribes to these static events; an instance acts only when the
			// rect or object belongs to one of its own wrappers.
			ArrowInputFieldHandler.ChangedSize += ArrowSizeChanged;
			ArrowInputFieldHandler.ChangeLock += ArrowLockedChanged;
			ArrowInputFieldHandler.WallMethodChanged += ArrowWallMethodChanged;
			ObjectInputFieldHandler.OnPosChanged += ObjectMoved;
			ObjectSelector.ObjectSelected += ObjectSelected;
			ObjectSelector.ObjectDeselected += ObjectDeselection;
			CornerRemover.WallRemoved += CornerRemover_WallRemoved;
		}

		/// <summary>
		/// Surface objects are found by the ground and ceiling surface Guids, and each is redrawn
		/// against the surface it sits on.
		/// </summary>
		public void UpdateRoomDisplaying(Room room)
		{
			List<GameObject> objects = new List<GameObject>();
			
			AddIfContains(ref objects, room.Ground.Surface.Guid);

			foreach (GameObject obj in objects)
			{
				UpdateObjectDisplaying(obj, room.Ground.Surface);
			}

			objects.Clear();
			
			AddIfContains(ref objects, room.Ceiling.Surface.Guid);
			
			foreach (GameObject obj in objects)
			{
				UpdateObjectDisplaying(obj, room.Ceiling.Surface);
			}
		}

		public void UpdateWallDisplaying(Wall wall)
		{
			CanvasWall cWall;
			// Reuses an existing wrapper, so repeated updates of one wall keep the same rect and
			// input field.
			if (!FindT(ref Walls, WallCheck, wall, out cWall))
			{
				cWall = new CanvasWall(wall);
				Walls.Add(cWall);
			}
			
			_wallCD.UpdateCanvasDisplaying(Canvas, cWall);
			float size;
			string label;
			
			PositionAndSizeFinder.CalcuateWallSizeAndPos(wall, out size, out label);
			
			// Both values are set to the corner-to-corner length of the wall.
			cWall.AIFH.OldValue = size;
			cWall.AIFH.Size = size;
			
			List<GameObject> objects = new List<GameObject>();
			
			AddIfContains(ref objects, wall.Front.Guid);

			foreach (GameObject obj in objects)
			{
				UpdateObjectDisplaying(obj, wall.Front);
			}
			
			objects.Clear();
			
			AddIfContains(ref objects, wall.Back.Guid);
			
			foreach (GameObject obj in objects)
			{
				UpdateObjectDisplaying(obj, wall.Back);
			}
		}

		/// <summary>
		/// Finds or creates the object's wrapper; a new one gets a SelectableObject linked to the
		/// surface and wrapper unless the object already has one.
		/// </summary>
		public void UpdateObjectDisplaying(GameObject obj, Surface surface)
		{
			CanvasObject cObj;
			if (!FindT(ref Objects, ObjCheck, obj, out cObj))
			{
				cObj = new CanvasObject(obj, surface);

				if (cObj.Object.GetComponent<SelectableObject>() == null)
				{
					var selectableObject = cObj.Object.AddComponent<SelectableObject>();
					selectableObject.Holder = surface;
					selectableObject.CanvasObject = cObj;
					
					// Stays null unless a child whose name contains "Box" is found; only the first
					// such child counts.
					selectableObject.BoxContainer = null;
					
					for (int i = 0; i < obj.transform.childCount; i++)
					{
						string childName = obj.transform.GetChild(i).name;
						if (childName.Contains("Box"))
						{
							int length = childName.Length;
							// Drops the first four characters, so a child named "Box_Tile" gives
							// "Tile".
							selectableObject.BoxContainer = childName.Substring(4, length-4);
							break;
						}
					}
				}
				
				Objects.Add(cObj);
			}
			
			_objectCD.UpdateCanvasDisplaying(Canvas, cObj);
		}

		public void UpdateObjectDisplaying(CanvasObject canvasObject)
		{
			_objectCD.UpdateCanvasDisplaying(Canvas, canvasObject);
		}

		/// <summary>
		/// The wall behind the arrow's rect is passed on with the new size; rects owned by another
		/// instance are ignored.
		/// </summary>
		private void ArrowSizeChanged(object sender, RawSizeChanged e)
		{
			CanvasWall wall;
			if (FindT(ref Walls, RectCheck, e.Rect, out wall))
			{
				HandledSizeChanged arguments = new HandledSizeChanged(wall.Source, e.NewSize);
				
				SizeChanged?.Invoke(sender, arguments);
			}
		}

		private void ArrowLockedChanged(object sender, RawLockedChanged e)
		{
			CanvasWall wall;
			if (FindT(ref Walls, RectCheck, e.Rect, out wall))
			{
				WallLockedDictionary.Change(wall.Source, e.Value);
			}
		}
		
		private void ArrowWallMethodChanged(object sender, RawWallMethodChanged e)
		{
			CanvasWall wall;
			if(FindT(ref Walls, RectCheck, e.Rect, out wall))
			{
				WallMethodDictionary.Change(wall.Source, e.Method);
			}
		}

		/// <summary>
		/// Moves the object by NewPos units along the normalized direction, then redraws its
		/// arrows.
		/// </summary>
		private void ObjectMoved(object sender, OnSurfacePosChangedArgs e)
		{
			CanvasObject canvasObject;
			if (FindT(ref Objects, RectCheck, e.RectTransform, out canvasObject))
			{
				PositionAndSizeFinder.CalculateNewPos(ref canvasObject, e.Direction.normalized, e.NewPos);
				_objectCD.UpdateCanvasDisplaying(Canvas, canvasObject);
			}
		}

		/// <summary>
		/// Selecting the same object again leaves its handler shown, because the old one is hidden
		/// only when it differs.
		/// </summary>
		private	void ObjectSelected(SelectableObject obj)
		{
			CanvasObject canvObj;
			if (FindT(ref Objects, ObjCheck, obj.gameObject, out canvObj))
			{
				foreach (var cWall in Walls)
				{
					cWall.Rect.gameObject.SetActive(false);
				}
				canvObj.OIFH.TurnDisplaying(true);
				if (_lastSelected != null && canvObj.OIFH != _lastSelected)
				{
					_lastSelected.TurnDisplaying(false);
				}
				_lastSelected = canvObj.OIFH;
			}
		}

		private void ObjectDeselection()
		{
			if (_lastSelected != null)
			{
				_lastSelected.TurnDisplaying(false);
			}
			_lastSelected = null;
			foreach (var cWall in Walls)
			{
				cWall.Rect.gameObject.SetActive(true);
			}
		}

		private void CornerRemover_WallRemoved(Wall wall)
		{
			CanvasWall cWall;
			if (FindT(ref Walls, WallCheck, wall, out cWall))
			{
				Walls.Remove(cWall);
			}
		}

		/// <summary>
		/// Only wall UI is destroyed; Objects is kept, so object wrappers and their
		/// SelectableObject components outlive a rebuild.
		/// </summary>
		public void Clear()
		{
			foreach (CanvasWall cWall in Walls)
			{
				MonoBehaviour.Destroy(cWall.Rect.gameObject);
				MonoBehaviour.Destroy(cWall.AIFH.gameObject);
			}
			Walls.Clear();
		}

		/// <summary>
		/// Old wall UI is removed before the new canvas exists, so walls updated later get fresh
		/// wrappers on it.
		/// </summary>
		public void SetPoints(List<Vector3> points, float plusHeight)
		{
			Clear();
			Canvas = CanvasBuilder.BuildGroundCanvas(points, plusHeight);
		}

		/// <summary>
		/// A null Guid or a Guid with no entry adds nothing.
		/// </summary>
		private void AddIfContains(ref List<GameObject> objects, string guid)
		{
			if (guid != null)
			{
				if (GuidDictionary.SurfaceObjects.ContainsKey(guid))
				{
					objects.AddRange(GuidDictionary.SurfaceObjects[guid]);
				}
			}
		}

		/// <summary>
		/// Returns the first match; when nothing matches, search is left at default(T), which is
		/// null for these wrapper classes.
		/// </summary>
		private bool FindT<T, Z>(ref List<T> list, Func<T, Z, bool> check, Z compare, out T search)
		{
			bool ifFound = false;
			search = default(T);
			foreach (T item in list)
			{
				if (check(item, compare))
				{
					search = item;
					ifFound = true;
					break;
				}
			}

			return ifFound;
		}

		private bool WallCheck(CanvasWall cWall, Wall wall)
		{
			return cWall.Source == wall;
		}

		private bool ObjCheck(CanvasObject cObj, GameObject obj)
		{
			return cObj.Object == obj;
		}
		
		private bool RectCheck(CanvasWall cWall, RectTransform rect)
		{
			return cWall.Rect == rect;
		}
		
		private bool RectCheck(CanvasObject cObj, RectTransform rect)
		{
			return cObj.Rect == rect;
		}
	}
}
