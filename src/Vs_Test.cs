/*
 * When the scene starts, appends the GPU's video memory in megabytes, its name and its API version
 * to a UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Vs_Test : MonoBehaviour {

    public Text MyText;
	// Use this for initialization
	void Start () {
        MyText.text += "\n VRAM : " +SystemInfo.graphicsMemorySize + " MB";
        MyText.text += "\n GPU : " + SystemInfo.graphicsDeviceName;
        MyText.text += "\n GPU VER : " + SystemInfo.graphicsDeviceVersion;
	}
}
