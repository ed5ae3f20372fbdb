using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    //You can change the rotation axis with looking at the RotationAxis enum
    public enum RotaionAxis
    {
        X,
        Y,
        Z
    }
    /// <summary>
    /// Y is used until changed in the Inspector.
    /// </summary>
    public RotaionAxis rotaionAxis=RotaionAxis.Y;
    public float _sensitivity;
    public Vector3 _mouseReference;
    public Vector3 _mouseOffset;
    public Vector3 _rotation;
    public bool _isRotating;
    public int clickCount;
    
    void Start()
    {
        // Start replaces any Inspector value with 0.4.
        _sensitivity = 0.4f;
    }
	
}
