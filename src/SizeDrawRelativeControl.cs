/*
 * Passes a UI toggle's state to the StaticField on the same object as its relative mode, logging
 * each change.
 */
using System;
using SizeDrawing.Inputs.StaticInputs;
using UnityEngine;
using UnityEngine.UI;

public class SizeDrawRelativeControl : MonoBehaviour
{
    public Toggle RelativeToggle;

    private StaticField _field;

    private void Start()
    {
        _field = GetComponent<StaticField>();
        // Without a StaticField, Start throws before the listener is added.
        if (_field == null)
            throw new Exception();
        RelativeToggle.onValueChanged.AddListener(x => ChangeRelativeMode(x));
    }
    
    protected void ChangeRelativeMode(bool x)
    {
        Debug.Log(string.Format("Set relative: {0}", x));
        _field.SetRelative(x);
    }
}
