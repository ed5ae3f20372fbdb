/*
 * Switches the camera between an edit view orbiting the building and an observer view from a point
 * inside it. Mode, the saved camera position and parent, and the Observer object are static, so
 * ToEditMode undoes whatever the last TeleportTo set up; OnModeChanged fires after each switch
 * except a cancelled pick. ToObserverMode lets the user click a spot on the floor plane, while
 * ToObserverModeTeleport goes straight to a given position.
 */
using System;
using System.Collections;
using Garlarel.CameraScripts;
using Garlarel.RoomBuilderModule.WallModifiers;
using Highlighting;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garlarel.UI
{
  public class CameraModeHandler : MonoBehaviour
  {
    public static CameraModeHandler Instance;
    public static event Action OnModeChanged;
    
    public static Vector3 PreviousPos;
    public static GameObject PreviousHolder;
    public static GameObject Observer;
    public static CameraMode Mode;


    void Awake()
    {
      Instance = this;
      Mode = CameraMode.Edit;
    }
    
    public void ToObserverMode()
    {
      // Only allowed from edit mode, so a second call while picking does nothing.
      if (Mode != CameraMode.Edit)
        return;
      StartCoroutine(PlaceSelection());
    }
    public void ToObserverModeTeleport(Vector3 position, bool instant = false)
    {
      if (Mode != CameraMode.Edit)
        return;
      
      Mode = CameraMode.Observer;
      TeleportTo(position, instant);
      OnModeChanged?.Invoke();
      
      // Without a loaded building the teleport still happens; only the canvas clearing is skipped.
      if (SceneLoader.LoadedBuilding != null)
        foreach (var floorEditor in SceneLoader.LoadedBuilding.FloorEditors)
        {
          floorEditor.CanvasSizesManager.Clear();
        }
    }
    public void ToEditMode()
    {
      // Also refused while AbstractCamera.Freezed is set.
      if(Mode == CameraMode.Edit || AbstractCamera.Freezed) return;
      
      Mode = CameraMode.Edit;
      var current = FloorDisplayer.CurrFloor;
      SceneLoader.LoadedBuilding.FloorEditors[current].UpdateRoom();
      // PreviousHolder and PreviousPos come from the last TeleportTo, which must have run before
      // this.
      Camera.main.transform.SetParent(PreviousHolder.transform);
      var rotAroundCam = Camera.main.gameObject.GetComponent<RotateAroundCamera>();
      rotAroundCam.enabled = true;
      WallHider.Disabled = false;
      Destroy(Observer);

      Cursor.lockState = CursorLockMode.None;

      // Euler(90, 360, 0) points the camera straight down as it glides back to the saved spot.
      StartCoroutine(SmoothCameraTranslator.TranslateCoroutine(rotAroundCam.gameObject, PreviousPos, Quaternion.Euler(90, 360, 0)));
      OnModeChanged?.Invoke();
    }
    
    IEnumerator PlaceSelection()
    {
      var current = FloorDisplayer.CurrFloor;
      var currentEditor = SceneLoader.LoadedBuilding.FloorEditors[current];
      // A floor without rooms leaves the mode unchanged.
      if (currentEditor.Floor.Rooms.Count == 0)
        yield break;
      
      // Set before waiting, so ToObserverMode and ToObserverModeTeleport are refused while the
      // user picks.
      Mode = CameraMode.Observer;
      
      foreach (var floorEditor in SceneLoader.LoadedBuilding.FloorEditors)
      {
        floorEditor.CanvasSizesManager.Clear();
      }

      // Picks always land on the first floor's plane, whatever floor is shown.
      Plane rayPlane = SceneLoader.LoadedBuilding.FloorEditors[0].Floor.Plane;
      Vector3 currentPos = new Vector3();
      // Loops once per frame until a left click lands outside any UI element; Escape cancels. If
      // the ray never hits the plane, currentPos stays at the origin.
      do
      {
        // Yielding before the first check means input is read from the next frame on.
        yield return null;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
          CancelWhileChoosing();
          yield break;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (rayPlane.Raycast(ray, out float distance))
        {
          currentPos = ray.GetPoint(distance);
          CapsuleHighlighter.Instance.SetOnPos(currentPos);
        }
      } while(!Input.GetKeyDown(KeyCode.Mouse0) || EventSystem.current.IsPointerOverGameObject());
      CapsuleHighlighter.Instance.Unset();
      
      // The camera target sits 1.85 units above the picked floor point.
      currentPos.y += 1.85f;
      TeleportTo(currentPos);
      OnModeChanged?.Invoke();
    }

    void TeleportTo(Vector3 toPos, bool instant = false)
    {
      var camTrans = Camera.main.transform;
      // Saved so ToEditMode can restore the camera's previous parent and position.
      PreviousPos = camTrans.position;
      PreviousHolder = camTrans.parent.gameObject;
      
      var rotAroundCam = Camera.main.gameObject.GetComponent<RotateAroundCamera>();
      rotAroundCam.enabled = false;
      Observer = new GameObject("Observer");
      Observer.AddComponent<RoomObserver>();
      Observer.transform.position = toPos;
      rotAroundCam.gameObject.transform.SetParent(Observer.transform);
      // WallHider is disabled while observing; ToEditMode turns it back on.
      WallHider.Disabled = true;

      // An instant move snaps the camera and resets its rotation at once; otherwise it glides
      // there and AfterWards runs at the end.
      if (instant)
      {
        rotAroundCam.transform.position = toPos;
        rotAroundCam.transform.rotation = Quaternion.identity;
        AfterWards();
        return;
      }
      StartCoroutine(SmoothCameraTranslator.TranslateCoroutine(rotAroundCam.gameObject, toPos, Quaternion.Euler(0,0, 0), AfterWards));
    }

    void AfterWards()
    {
      if (Camera.main == null) return;
      // Zeroes the local offset so the camera sits exactly on the Observer; skipped if no main
      // camera exists.
      Camera.main.transform.localPosition = Vector3.zero;
    }

    void CancelWhileChoosing()
    {
      // Returns to edit mode without raising OnModeChanged, which PlaceSelection had not raised
      // yet.
      Mode = CameraMode.Edit;
      CapsuleHighlighter.Instance.Unset();
      
      var current = FloorDisplayer.CurrFloor;
      var currentEditor = SceneLoader.LoadedBuilding.FloorEditors[current];
      currentEditor.UpdateRoom();
    }
  }
}
