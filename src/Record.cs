/*
 * Drives a Moments Recorder. It starts recording in Start and saves the buffered frames as a gif
 * when Space is pressed. It also shows the recorder state, save progress and last saved path in an
 * immediate-mode GUI. Callbacks set m_IsSaving when preprocessing ends and clear it once the file
 * is written, and recording restarts after each save.
 */
using System;
using UnityEngine;
using Moments;

[RequireComponent(typeof(Recorder))]
[AddComponentMenu("")]
public class Record : MonoBehaviour
{
    string m_LastFile = "";

    Recorder m_Recorder;
    float m_Progress;
    bool m_IsSaving;

    void Start()
    {
        m_Recorder = GetComponent<Recorder>();
        m_Recorder.Record();

        m_Recorder.OnPreProcessingDone = new Action(OnProcessingDone);
        m_Recorder.OnFileSaveProgress = new Action<int, float>(OnFileSaveProgress);
        m_Recorder.OnFileSaved = new Action<int, string>(OnFileSaved);
    }

    void OnProcessingDone()
    {
        m_IsSaving = true;
    }

    void OnFileSaveProgress(int id, float percent)
    {
        // Scaled by 100 for display, so 0.42 becomes 42 and is shown as 42.00%.
        m_Progress = percent * 100;
    }

    void OnFileSaved(int id, string filepath)
    {
        m_LastFile = filepath;

        m_IsSaving = false;
        // Restarts recording so frames are buffered again for the next Save.
        m_Recorder.Record();
    }

    void OnDestroy()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            m_Recorder.Save();

            // Progress is reset for each new save, so an old percentage isn't shown.
            m_Progress = 0;
        }
    }

    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical();
        GUILayout.Space(10);

        GUILayout.Label("Press [SPACE] to export the buffered frames to a gif file.");
        GUILayout.Label("Recorder State : " + m_Recorder.State.ToString());
        if (m_IsSaving)
        {
            GUILayout.Label("Progress Report : " + m_Progress.ToString("F2") + "%");
        }
        if (!string.IsNullOrEmpty(m_LastFile))
        {
            GUILayout.Label("Last File Saved : " + m_LastFile);
        }

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }
}
