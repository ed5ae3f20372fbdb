/*
 * Passes a hue from a drag or a slider to the parent and all its children through SetHue messages,
 * and forwards a colour's hue to event listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ColorHuePicker : MonoBehaviour
{
	// Events
	[Serializable]
	public class OnDragChangeEvent : UnityEvent<Vector3>
	{
	}
	
	public OnDragChangeEvent[] OnDragChange;
	
	
	void SetColor(HSBColor color)
	{
		foreach (OnDragChangeEvent change in OnDragChange)
		{
			// Only the hue goes in x; y and z are always zero.
			change.Invoke(new Vector3(color.h, 0, 0));
		}
	}

	void OnDrag(Vector3 point)
	{
		transform.parent.BroadcastMessage("SetHue", point.x);
	}

    public void ColorFromSlider(float sliderValue)
    {
        transform.parent.BroadcastMessage("SetHue", sliderValue);
    }
}
