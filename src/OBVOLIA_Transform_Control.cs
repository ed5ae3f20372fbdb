/*
 * Resizes and rotates one editor layer, the RectTransform held by resizableimage, through the
 * handle images in ALLControls. While a handle is hovered or dragged, it draws a rotated arrow
 * instead of the system cursor. Hover handlers set CurrentAnchor and turn off raycasts on the
 * other handles. Begin-drag handlers move the pivot and anchors to the fixed side while keeping
 * the rect still on screen, and drag handlers then set the size or rotation. End handlers have
 * Vs_Editor record the resize and move, redraw, and restore raycasts. Drag handlers read state
 * that the begin handlers set, so each drag needs its begin call first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class OBVOLIA_Transform_Control : MonoBehaviour {

	[System.Serializable]
	public class Tcontrols{
		public ScaleDirection ButtonName;
		public Image Button_object;
	}

	/// <summary>
	/// The integer values double as handle ids in CurrentAnchor: 0 to 7 are resize handles and 8 to
	/// 11 are rotation handles, which is how OnGUI and the hover handlers tell them apart.
	/// </summary>
	public enum ScaleDirection
	{
		TopLeft = 0,
		TopRight = 1,
		BottomLeft = 2,
		BottomRight = 3,
		TopCenter = 4,
		BottomCenter = 5,
		MiddleLeft = 6,
		MiddleRight = 7,
		RotationTopLeft = 8,
		RotationTopRight = 9,
		RotationBottomRight = 10,
		RotationBottomLeft = 11
	}

	public ResizableImage resizableimage;

	public Texture2D Arrow_Verticle;
	public Texture2D Arrow_Horizontal;
	public Texture2D Arrow_Angle_45;
	public Texture2D Arrow_Angle_Negetive_45;

	public Vector2 hotSpot = Vector2.zero;
	public Vector2 hotSpot_TR = Vector2.zero;
	public Vector2 hotSpot_BL = Vector2.zero;

	/// <summary>
	/// Picks the re-anchoring branch in OnBeginDrag; CurrentAnchor holds the same handle as an int
	/// for every other check.
	/// </summary>
	ScaleDirection InternalDirection;
	public List<Tcontrols> ALLControls = new List<Tcontrols>();
	public CursorMode cursorMode;

	Vector2 moveVector;
	Vector2 moveVectorType1;
	public Vector2 teST = Vector2.zero;
	public int CurrentAnchor;
	Vector2 DefaultPivot;
	public Vector2 StartSize;

	Vector2 NewSize = Vector2.zero;
	Vector2 Rotated = Vector2.zero;

	public Vector2 StartPos;
	public float NewPOS_height_upper;
	public float NewPOS_height_lower;


	public float NewPOS_width_left;
	public float NewPOS_width_right;
	public bool DragStarted = false;

	public float MY_Orignal_Ratio;

	Vector3 StartPositionOfPointer;
	Vector3 EndPositionOfPointer;

	float ScaleSpeed = 1;
	public float StartRatio;
	Vector2 MouseLastPosition;
	public float MouseLastDistance;
	public float MouseToHeightRatio;
	public float MouseToWidthRatio;
	float NewWindth;
	float NewHight;
	Vector2 AnchorStartLocation = Vector2.zero;

	/// <summary>
	/// Sign applied to corner movement in OnDrag: -1 for the left corners, 1 otherwise.
	/// </summary>
	float Multilpier = -1;

	[Header("Rotation")]
	public Texture2D[] RotationArrows;

	[Header("Pointer")]
	public Transform My_Pointer;

	/// <summary>
	/// Id of the handle opposite the dragged one (TopRight gives 2, BottomLeft; TopCenter gives 5,
	/// BottomCenter), whose screen position is the fixed point for edge resizing.
	/// </summary>
	int AnchorLocation = 0;
	/// <summary>
	/// Stores the current size and returns the rect's centre as an offset from the preview's
	/// centre, whatever corner pivot it has.
	/// </summary>
	public Vector2 GetNormalRransform()
	{
		
		StartSize = resizableimage.m_transform.sizeDelta;
		StartPos = AnyPositionToMidPosition (resizableimage.m_transform.anchoredPosition, resizableimage.m_transform.pivot, resizableimage.m_transform.anchorMin);

		return StartPos;
	}

	/// <summary>
	/// Entry point for resize handles: records the handle, starts the custom cursor, and leaves
	/// raycasts on for this handle only.
	/// </summary>
	public void OnMouseEnter(int scaleDirection)
	{
		CurrentAnchor = scaleDirection;

#pragma warning disable
	InternalDirection = (ScaleDirection)scaleDirection;

		OnMouseEnter (InternalDirection);

		foreach (Tcontrols temp in ALLControls) {
			if(((int)temp.ButtonName != CurrentAnchor)){
				temp.Button_object.raycastTarget = false;
			}
		}
	}

	void Start()
	{
		ScreenSize = new Vector2 (Screen.width, Screen.height);
	}

	Vector2  ScreenSize;
	int cursorSizeX = 32;
	int cursorSizeY = 32;
	float speed = 90f;
	/// <summary>
	/// Sets the cursor angle from the layer's z rotation and CurrentAnchor, and sets MouseEnter so
	/// OnGUI starts drawing the arrow.
	/// </summary>
	public void OnMouseEnter(ScaleDirection scaleDirection)
	{


		MouseEnter = true;
		SetMouseCursorScale (resizableimage.m_transform.rotation.eulerAngles.z);
	}

	/// <summary>
	/// During a drag the other handles stay non-raycastable even if the pointer leaves this one;
	/// OnDragEnd restores them instead.
	/// </summary>
	public void OnMouseExit()
	{
		MouseEnter = false;
		Cursor.visible = true;
		if (!DragStarted) {
			foreach (Tcontrols temp in ALLControls) {
				temp.Button_object.raycastTarget = true;
			}

		}
	}

	public void OnBeginDrag(BaseEventData eventData) {
		MouseLastPosition = ((PointerEventData)eventData).position;


		
		SetMouseCursorScale (resizableimage.m_transform.rotation.eulerAngles.z);

		

		// OnDrag falls back to StartRatio when this value equals 202020.
		MY_Orignal_Ratio = Vs_Editor.Instance.LayerRatio (resizableimage.LayerID);
		VelsaTra.Manager.myInstance.OrignalW = resizableimage.m_transform.sizeDelta.x;
		OnMouseEnter (InternalDirection);
		DragStarted = true;
		foreach (Tcontrols temp in ALLControls) {
			if(((int)temp.ButtonName != CurrentAnchor)){
				temp.Button_object.raycastTarget = false;
			}
		}
		// Size, width-to-height ratio and centre are read before the pivot changes, while
		// anchoredPosition still matches the old pivot; OnDrag measures every new size from
		// StartSize.
		StartSize = resizableimage.m_transform.sizeDelta;
		StartRatio = StartSize.x/StartSize.y;
		StartPos = AnyPositionToMidPosition (resizableimage.m_transform.anchoredPosition, resizableimage.m_transform.pivot, resizableimage.m_transform.anchorMin);
		Vector2 previewSize = Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta;
		// Offsets of the layer's top and bottom edges from the preview's top and bottom, computed
		// from the centre-based StartPos. For example, with preview height 1000, StartPos.y 100
		// and height 200, upper is -500 + 100 + 100 = -300 and lower is 500 + 100 - 100 = 500.
		NewPOS_height_upper =  -(previewSize.y / 2) + StartPos.y + StartSize.y / 2;
		NewPOS_height_lower = (previewSize.y / 2) + StartPos.y - StartSize.y / 2;

		// Same for the left and right edges, measured from the preview's left and right sides.
		NewPOS_width_left = (previewSize.x / 2) + StartPos.x - StartSize.x / 2;
		NewPOS_width_right =  -(previewSize.x / 2) + StartPos.x + StartSize.x / 2;
		// Pointer's world position before re-anchoring; after re-anchoring, the difference is
		// subtracted so the layer does not visibly jump.
		StartPositionOfPointer = My_Pointer.position;

		// Each handle pins the opposite side. TopRight moves the pivot and anchors to the
		// bottom-left and places the rect by its left and bottom offsets, so a larger size extends
		// up and right. Rotation ids match no branch and leave the pivot and AnchorLocation as
		// they were.
		if (InternalDirection == ScaleDirection.TopRight) {
			SetPivotAndAnchors (0, 0);
			resizableimage.m_transform.anchoredPosition = new Vector2(NewPOS_width_left,NewPOS_height_lower);
			AnchorLocation = 2;
		}
		if (InternalDirection == ScaleDirection.TopLeft) {
			SetPivotAndAnchors (1, 0);
			resizableimage.m_transform.anchoredPosition = new Vector2(NewPOS_width_right,NewPOS_height_lower);
			AnchorLocation = 3;
		}

		if (InternalDirection == ScaleDirection.BottomRight) {
			SetPivotAndAnchors (0, 1);
			resizableimage.m_transform.anchoredPosition =  new Vector2(NewPOS_width_left,NewPOS_height_upper);			
			AnchorLocation = 0;
		}
		if (InternalDirection == ScaleDirection.BottomLeft) {
			SetPivotAndAnchors (1, 1);
			resizableimage.m_transform.anchoredPosition = new Vector2(NewPOS_width_right,NewPOS_height_upper);
			AnchorLocation = 1;
		}
		if (InternalDirection == ScaleDirection.TopCenter) {
			SetPivotAndAnchors (0.5f, 0);
			resizableimage.m_transform.anchoredPosition = new Vector2(StartPos.x ,NewPOS_height_lower);
			AnchorLocation = 5;
		}
		if (InternalDirection == ScaleDirection.BottomCenter) {
			SetPivotAndAnchors (0.5f, 1);
			resizableimage.m_transform.anchoredPosition =  new Vector2(StartPos.x, NewPOS_height_upper);
			AnchorLocation = 4;
		}
		if (InternalDirection == ScaleDirection.MiddleLeft) {
			SetPivotAndAnchors (1, 0.5f);
			resizableimage.m_transform.anchoredPosition =new Vector2(NewPOS_width_right, StartPos.y);
			AnchorLocation = 7;
		}
		if (InternalDirection == ScaleDirection.MiddleRight) {
			SetPivotAndAnchors (0, 0.5f);

			resizableimage.m_transform.anchoredPosition =new Vector2(NewPOS_width_left, StartPos.y);
			AnchorLocation = 6;
		}
		EndPositionOfPointer = My_Pointer.position;
		resizableimage.m_transform.position -= EndPositionOfPointer - StartPositionOfPointer;
		// Both drag accumulators start from zero for each new drag.
		moveVectorType1 = Vector2.zero;
		moveVector = Vector2.zero;
		// Screen position of the opposite handle; edge drags measure the pointer's distance from
		// this point.
		AnchorStartLocation = ALLControls.Find (X=>(int)X.ButtonName == AnchorLocation).Button_object.transform.GetComponent<RectTransform>().position;
		// Ratios of pointer distance to side length at drag start. For example, a distance of 300
		// over a height of 150 gives 2, so in OnDrag a distance of 400 yields a height of 200.
		MouseLastDistance = Vector2.Distance (AnchorStartLocation, MouseLastPosition);
		MouseToHeightRatio = MouseLastDistance / StartSize.y;
		MouseToWidthRatio = MouseLastDistance / StartSize.x;
	}


	/// <summary>
	/// Converts an anchored position into the rect's centre offset from the preview's centre,
	/// assuming the anchors sit at the pivot as SetPivotAndAnchors sets them. Pivot 0 subtracts
	/// half the preview size and adds half the rect size, pivot 1 does the reverse, and any other
	/// pivot returns the value unchanged. For example, preview width 1000, rect width 200, pivot.x
	/// 0 and anchored x 100 give 100 - 500 + 100 = -300. The size comes from the layer itself, not
	/// from the arguments.
	/// </summary>
	public Vector2 AnyPositionToMidPosition(Vector2 anchoredPosition, Vector2 pivot, Vector2 AnchorMin)
	{
		Vector2 halfPreviewSize = new Vector2( Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.x / 2,Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.y/ 2);
			Vector2 Myoffset = new Vector2( resizableimage.m_transform.sizeDelta.x / 2, resizableimage.m_transform.sizeDelta.y / 2);

		Vector2 midPosition = Vector2.zero;

		if (pivot.x == 0) {
			midPosition.x = anchoredPosition.x - halfPreviewSize.x + Myoffset.x;
		} else if (pivot.x == 1) {
			midPosition.x = anchoredPosition.x + halfPreviewSize.x - Myoffset.x;
		} else {
			midPosition.x = anchoredPosition.x;
		}


		if (pivot.y == 0) {
			midPosition.y = anchoredPosition.y - halfPreviewSize.y + Myoffset.y;
		} else if (pivot.y == 1) {
			midPosition.y = anchoredPosition.y + halfPreviewSize.y - Myoffset.y;
		} else {
			midPosition.y = anchoredPosition.y;
		}
		return midPosition;
	}


	/// <summary>
	/// Moves the pivot and both anchors to the same normalized point. This alone shifts the rect on
	/// screen, so callers reposition it afterwards.
	/// </summary>
	void SetPivotAndAnchors(float iX, float iY)
	{
		resizableimage.m_transform.pivot = new Vector2(iX, iY);
		resizableimage.m_transform.anchorMin = new Vector2(iX, iY);
		resizableimage.m_transform.anchorMax = new Vector2(iX, iY);
	}

	float rotationSpeed = 0.1f;
	/// <summary>
	/// moveVector adds up pointer deltas, turned into the layer's own axes, since the drag began,
	/// so each size is measured from StartSize rather than built up frame by frame.
	/// </summary>
	public void OnDrag(BaseEventData ibaseeventData) {

		
		PointerEventData eventData = (PointerEventData)ibaseeventData;

		moveVector += (Vector2)(Quaternion.Euler(0, 0, -resizableimage.m_transform.eulerAngles.z) * eventData.delta);
	
		// Edge handles take their size from the pointer's distance to the opposite handle, divided
		// by the start ratio. Distance has no sign, so dragging past the fixed edge makes the size
		// grow again rather than flip.
		if (CurrentAnchor == 4 || CurrentAnchor == 5) {
			NewSize.y = Vector2.Distance (eventData.position, AnchorStartLocation) / MouseToHeightRatio;

		} else if (CurrentAnchor == 6 || CurrentAnchor == 7) {
			NewSize.x = Vector2.Distance (eventData.position, AnchorStartLocation) / MouseToWidthRatio;
		} else {
			
			// For corner handles, width grows with movement along the layer's x axis, reversed for
			// the left corners 0 and 2; the height set here is replaced by the ratio step below.
			Multilpier = 1;
			if (CurrentAnchor == 2 || CurrentAnchor == 0) {
				Multilpier = -1;
			}
			NewSize.x = StartSize.x + ((moveVector.x) * Multilpier);
			NewSize.y = StartSize.y - ((moveVector.y) * Multilpier);
		}


		// Corners keep an aspect ratio, either the layer's own or StartRatio when that equals
		// 202020. For example, width 230 with StartRatio 2 gives height 115.
		if (CurrentAnchor <= 3) {
			if (MY_Orignal_Ratio == 202020) {
				NewSize.y = NewSize.x / StartRatio;
			} else {
				
				NewSize.y = NewSize.x / MY_Orignal_Ratio;
			}
		}


	// Edge handles hold the other dimension at its current size, since NewSize is a field that
	// keeps values from earlier drags.
	if(InternalDirection == ScaleDirection.TopCenter || InternalDirection == ScaleDirection.BottomCenter)
		{
			NewSize.x = resizableimage.m_transform.sizeDelta.x;
		}

		if(InternalDirection == ScaleDirection.MiddleLeft || InternalDirection == ScaleDirection.MiddleRight)
		{
			NewSize.y = resizableimage.m_transform.sizeDelta.y;
		}


		resizableimage.m_transform.sizeDelta = NewSize;
	}

	/// <summary>
	/// The editor is told to record the resize, then the move, then to take the text update if the
	/// layer has preview text, and then to redraw.
	/// </summary>
	public void OnDragEnd(BaseEventData eventData) {
		Cursor.visible = true;
		MouseEnter = false;
		DragStarted = false;
		Vs_Editor.Instance.Action_Resize(resizableimage.LayerID);
		
		Vs_Editor.Instance.Action_Move(resizableimage.LayerID);

		
		// Exceptions from the text update are swallowed, so the redraw and the raycast restore
		// still run.
		try
		{
		if (resizableimage.PreviewText != null)
		{
		Vs_Editor.Instance.SendTextUpdate(resizableimage.PreviewText, resizableimage.LayerID);
		}
		}
		catch {

		}
		Vs_Editor.Instance.RedrowTexture (-1);
		foreach (Tcontrols temp in ALLControls) {
			temp.Button_object.raycastTarget = true;
		}
	}


	/// <summary>
	/// Cursor angle for rotation handles: the layer's angle plus a quarter turn per handle (9 adds
	/// 270, 10 adds 180, 11 adds 90, 8 adds 0), negated for GUI space where y points down. For
	/// example, a layer at 30 degrees with handle 10 gives (30 + 180) × -1 = -210.
	/// </summary>
	public void SetMouseCursor(float Angle)
	{
		float handleAngle = 0;
		if (CurrentAnchor == 11) {
			handleAngle = 90;
		}
		if (CurrentAnchor == 10) {
			handleAngle = 180;
		}
		if (CurrentAnchor == 9) {
			handleAngle = 270;
		}
	
		MYangle = (Angle + handleAngle )* -1;
	}
	/// <summary>
	/// Same for resize handles: plus or minus 45 for corners, 0 for top and bottom edges, 90 for
	/// side edges, so the single arrow texture lines up with the drag axis.
	/// </summary>
	public void SetMouseCursorScale(float Angle)
	{
		float handleAngle = 0;

		if (CurrentAnchor == 3 || CurrentAnchor == 0) {
			handleAngle = 45;
		}
		if(CurrentAnchor == 1 || CurrentAnchor == 2) {
			handleAngle = -45;
		}
		if(CurrentAnchor == 4 || CurrentAnchor == 5) {
			handleAngle = 0;
		}
		if(CurrentAnchor == 6 || CurrentAnchor == 7) {
			handleAngle = 90;
		}

	
		MYangle = (Angle + handleAngle )*-1;
	}

	Vector2 Mloc = Vector2.zero;
	Vector2 MPivot = Vector2.zero;
	float CursorHalf = 16;
	/// <summary>
	/// While hovering or dragging, hides the system cursor and draws a 32 by 32 arrow rotated by
	/// MYangle about the mouse. Ids below 8 use the resize arrow; the others use the first rotation
	/// arrow.
	/// </summary>
	void OnGUI()
	{
		if (DragStarted || MouseEnter) {
			Cursor.visible = false;
			
			MPivot = Event.current.mousePosition;
			// CursorHalf must stay half of cursorSizeX and cursorSizeY to keep the arrow centred
			// on the mouse.
			Mloc = MPivot - new Vector2(CursorHalf,CursorHalf);
			GUIUtility.RotateAroundPivot(MYangle, MPivot);

			if (CurrentAnchor < 8) {
				GUI.DrawTexture(new Rect(Mloc.x, Mloc.y, cursorSizeX, cursorSizeY), Arrow_Verticle);
			} else {
				GUI.DrawTexture(new Rect(Mloc.x, Mloc.y, cursorSizeX, cursorSizeY), RotationArrows[0]);
			}
		
		}
	}

	/// <summary>
	/// Only the other rotation handles lose raycasts here; resize handles stay active.
	/// </summary>
	public void OnRotationMouseEnter(int ButtonId)
	{
		MouseEnter = true;
		CurrentAnchor = ButtonId;
		SetMouseCursor (resizableimage.m_transform.eulerAngles.z);
		foreach (Tcontrols temp in ALLControls) {
			if((int)temp.ButtonName >= 8 && (int)temp.ButtonName != CurrentAnchor){
				temp.Button_object.raycastTarget = false;
			}
		}
	}

	/// <summary>
	/// Restores the system cursor only when the current handle is a rotation handle.
	/// </summary>
	public void OnRotationMouseExit()
	{
		MouseEnter = false;
		if (CurrentAnchor >= 8) {
			Cursor.visible = true;
		}
		if (!DragStarted) {
			foreach (Tcontrols temp in ALLControls) {
				temp.Button_object.raycastTarget = true;
			}
		}
	}

	/// <summary>
	/// StartPos is read before the pivot moves to the centre so the layer turns about its middle;
	/// the pointer's shift is then subtracted so the layer does not jump.
	/// </summary>
	public void OnRotationBeingDrag(BaseEventData ibaseeventData)
	{
		DragStarted = true;
		if (CurrentAnchor >= 8) {

			SetMouseCursor (resizableimage.m_transform.eulerAngles.z);
		}
		foreach (Tcontrols temp in ALLControls) {
			if(((int)temp.ButtonName != CurrentAnchor)){
				temp.Button_object.raycastTarget = false;
			}
		}
		StartSize = resizableimage.m_transform.sizeDelta;


		StartPos = AnyPositionToMidPosition (resizableimage.m_transform.anchoredPosition, resizableimage.m_transform.pivot, resizableimage.m_transform.anchorMin);
		StartPositionOfPointer = My_Pointer.position;

		SetPivotAndAnchors (0.5f, 0.5f);

		resizableimage.m_transform.anchoredPosition =  new Vector2(StartPos.x,StartPos.y);
		EndPositionOfPointer = My_Pointer.position;
		resizableimage.m_transform.position -= EndPositionOfPointer - StartPositionOfPointer;


	}
	bool MouseEnter = false;
	public Vector3 MousePosition;

	public void SetButtonId(int buttonId)
	{
		CurrentAnchor = buttonId;
	}


	Vector2 Direction;
	/// <summary>
	/// Rotation in degrees for the drawn cursor, set by the two cursor-angle methods and read in
	/// OnGUI.
	/// </summary>
	public float MYangle;
	public float angle;

	float offset = 0;
	/// <summary>
	/// Turns the layer toward the pointer: Atan2 of the pointer relative to the layer's position
	/// gives the pointer's angle, and the handle's offset is added to it. For example, a pointer
	/// straight above gives 90, and handle 10 adds 45 for a target of 135. Each event eases 10 ×
	/// deltaTime of the way there, so the layer lags rather than snapping. For ids other than 8 to
	/// 11, the offset keeps its last value.
	/// </summary>
	public void OnRotationDrag(BaseEventData ibaseeventData) {
		SetMouseCursor (resizableimage.m_transform.eulerAngles.z);
		PointerEventData eventData = (PointerEventData)ibaseeventData;
		MousePosition = eventData.position;
		if (CurrentAnchor == 9)
			offset = 315;

		if (CurrentAnchor == 10)
			offset = 45;

		if (CurrentAnchor == 11)
			offset = 135;
		if (CurrentAnchor == 8)
		    offset = 225;

		Vector3 result = MousePosition - resizableimage.m_transform.position;
		result.Normalize();
		float angle = Mathf.Atan2( result.y, result.x ) * Mathf.Rad2Deg;

		resizableimage.m_transform.rotation = Quaternion.Lerp(resizableimage.m_transform.rotation, Quaternion.Euler(0, 0, angle + offset), Time.deltaTime * 10f);
	}
	/// <summary>
	/// Brings the system cursor back if the component is disabled during a hover or drag, since
	/// OnGUI hid it.
	/// </summary>
	void OnDisable ()
	{
		Cursor.visible = true;
	}

	
	/// <summary>
	/// Same finish as OnDragEnd, except the hover and drag flags are cleared last.
	/// </summary>
	public void OnRotationDragEnd(BaseEventData eventData) {
		Cursor.visible = true;
		Vs_Editor.Instance.Action_Resize(resizableimage.LayerID);

		Vs_Editor.Instance.Action_Move(resizableimage.LayerID);
	
		try
		{
		if (resizableimage.PreviewText != null)
		{
		Vs_Editor.Instance.SendTextUpdate(resizableimage.PreviewText, resizableimage.LayerID);
		}
		}
		catch {
		}

		Vs_Editor.Instance.RedrowTexture (-1);
		foreach (Tcontrols temp in ALLControls) {
			temp.Button_object.raycastTarget = true;
		}

		MouseEnter = false;
		DragStarted = false;
	}



}
