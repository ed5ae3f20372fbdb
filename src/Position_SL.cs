/*
 * Converts an object's local rotation about one axis, chosen by its ObjectRotator, to and from a
 * Vector3 that carries the angle in y. GetLoc reads the angle for that axis. SetLoc writes an
 * incoming y value into that axis and keeps the other two Euler angles. In Start each instance
 * registers with PositionManager.Intance and applies the selected profile, and OnEnable applies it
 * again. PositionManager's Awake must therefore have run before this component's OnEnable.
 */
using UnityEngine;

public class Position_SL : MonoBehaviour
{
    public Quaternion OffSet;
    public Quaternion SeT_Start;
    void Awake()
    {
    }
    // Use this for initialization
    public void Start()
    {
        PositionManager.Intance.position_s.Add(this);
        PositionManager.Intance.Load_Position_From_Profile();
    }
    public void SetLoc(Vector3 Rotation)
    {
        Vector3 currentLoc = GetComponent<Transform>().localRotation.eulerAngles;
        Debug.Log("Location Recived "+ Rotation.ToString()+"\n Current" + currentLoc.ToString());
        Vector3 mRot = Vector3.zero;
        if (GetComponent<ObjectRotator>().rotaionAxis == ObjectRotator.RotaionAxis.X)
        {
            // E.g. with axis X, current angles (10, 20, 30) and input (0, 45, 0), the result is
            // (45, 20, 30).
            mRot = new Vector3(Rotation.y,
                                currentLoc.y,
                                currentLoc.z);
        }
        if (GetComponent<ObjectRotator>().rotaionAxis == ObjectRotator.RotaionAxis.Y)
        {
            mRot = new Vector3(currentLoc.x,
                                Rotation.y,
                                currentLoc.z);
        }
        if (GetComponent<ObjectRotator>().rotaionAxis == ObjectRotator.RotaionAxis.Z)
        {
            mRot = new Vector3(currentLoc.x,
                                currentLoc.y,
                                Rotation.y);
        }
        GetComponent<Transform>().localEulerAngles = mRot;
    }
    public Vector3 GetLoc()
    {
        Vector3 mRot = GetComponent<Transform>().localRotation.eulerAngles;
        Vector3 mVec3;
        if (GetComponent<ObjectRotator>().rotaionAxis == ObjectRotator.RotaionAxis.X)
        {
            // The angle is placed in y whichever axis it came from, matching the y that SetLoc
            // reads back.
            mVec3 = new Vector3(0, mRot.x, 0);
        }
        else if (GetComponent<ObjectRotator>().rotaionAxis == ObjectRotator.RotaionAxis.Y)
        {
            mVec3 = new Vector3(0, mRot.y, 0);
        }
        else if (GetComponent<ObjectRotator>().rotaionAxis == ObjectRotator.RotaionAxis.Z)
        {
            mVec3 = new Vector3(0, mRot.z, 0);
        }
        else
        {
            mVec3 = Vector3.zero;
        }
        Debug.Log("Send Location " + GetComponent<Transform>().localRotation.eulerAngles);

        return mVec3;
    }
    void OnEnable()
    {

        // On first activation this runs before Start, so this instance is not yet in position_s
        // and is set by the Start call instead.
        PositionManager.Intance.Load_Position_From_Profile();
    }

}
