// Replacement for the Moments GIF recorder plug-in: a state holder; Save() writes a one-frame GIF of the camera's background colour to
// persistentDataPath and calls the three callbacks in order at once.
using System;
using System.IO;
using UnityEngine;

namespace Moments
{
    public enum RecorderState { Recording, Paused, PreProcessing }

    public class Recorder : MonoBehaviour
    {
        public Action OnPreProcessingDone;
        public Action<int, float> OnFileSaveProgress;
        public Action<int, string> OnFileSaved;
        private int nextId;

        public RecorderState State { get; private set; } = RecorderState.Paused;

        public void Record()
        {
            State = RecorderState.Recording;
        }

        public void Save()
        {
            if (State == RecorderState.PreProcessing)
                return;
            State = RecorderState.PreProcessing;
            OnPreProcessingDone?.Invoke();
            var id = nextId++;
            Directory.CreateDirectory(Application.persistentDataPath);
            var path = Path.Combine(Application.persistentDataPath, "Recording_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + id + ".gif");
            var cam = GetComponent<Camera>();
            LineCut.GifEncoder.RecorderFiles.WriteSolidGif(path, 320, 200, cam != null ? cam.backgroundColor : Color.black);
            OnFileSaveProgress?.Invoke(id, 1f);
            State = RecorderState.Paused;
            OnFileSaved?.Invoke(id, path);
        }
    }
}
