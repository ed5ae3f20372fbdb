// Replacement for the VR Capture plug-in (namespace VRCapture1): a state holder; StopCapture leaves a placeholder MP4 (no movie data) at GIVENFILENAME.
using System;
using System.IO;
using UnityEngine;

namespace VRCapture1
{
    public static class VRCommonUtils
    {
        public static string GIVENFILENAME;
    }

    public class VRCapture : MonoBehaviour
    {
        private static VRCapture instance;
        private bool capturing;

        public static VRCapture Instance => instance != null ? instance : instance = new GameObject("VRCapture").AddComponent<VRCapture>();

        private void Awake()
        {
            instance = this;
        }

        public void StartCapture()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            VRCommonUtils.GIVENFILENAME = Path.Combine(Application.persistentDataPath, "capture_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".mp4");
            capturing = true;
        }

        public void StopCapture()
        {
            if (!capturing)
                return;
            capturing = false;
            LineCut.GifEncoder.RecorderFiles.WritePlaceholderMp4(VRCommonUtils.GIVENFILENAME);
        }
    }

    public class VRCaptureVideo : MonoBehaviour
    {
        public void OnPostRender()
        {
        }
    }
}
