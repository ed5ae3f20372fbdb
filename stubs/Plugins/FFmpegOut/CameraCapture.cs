// Replacement for the (modified) FFmpegOut plug-in: a state holder; after the given seconds it writes a placeholder MP4 (no movie data)
// at the path plus ".mp4"; backslashes in the path are read as folder separators, as on Windows.
using System.IO;
using UnityEngine;

namespace FFmpegOut
{
    public class CameraCapture : MonoBehaviour
    {
        private static CameraCapture instance;
        private string outputPath;
        private float timeLeft;
        private bool recording;

        public static CameraCapture Instance => instance != null ? instance : instance = new GameObject("CameraCapture").AddComponent<CameraCapture>();

        private void Awake()
        {
            instance = this;
        }

        public void StartRecording(float seconds, string path)
        {
            outputPath = path.Replace('\\', Path.DirectorySeparatorChar) + ".mp4";
            timeLeft = seconds;
            recording = true;
        }

        private void Update()
        {
            if (!recording)
                return;
            timeLeft -= Time.deltaTime;
            if (timeLeft > 0)
                return;
            recording = false;
            LineCut.GifEncoder.RecorderFiles.WritePlaceholderMp4(outputPath);
        }
    }
}
