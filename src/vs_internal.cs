/*
 * Keeps only the newest instance, destroying any earlier one's GameObject, and matches its child
 * camera's background to the main camera.
 */
using UnityEngine;

public class vs_internal: MonoBehaviour
{
    public static vs_internal instance;

    void Awake()
    {
        GetComponentInChildren<Camera>().backgroundColor = Camera.main.backgroundColor;

        if(instance == null)
        {
            instance = this;
            
        }
        else
        {
            Destroy(instance.gameObject);

            instance = this;
        }
    }
}
