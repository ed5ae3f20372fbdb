// Stand-in for the Unity engine: XR, XR.Management, Video, Analytics, SceneManagement and Serialization (state holders).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
    }
}

namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject { }

    internal sealed class HostXRLoader : XRLoader { }

    public class XRManagerSettings : ScriptableObject
    {
        internal bool running;

        public bool isInitializationComplete { get; private set; }
        public XRLoader activeLoader { get; private set; }

        public void InitializeLoaderSync()
        {
            if (activeLoader == null)
            {
                // This stub makes its own loader whenever none is active. The real manager tries
                // its configured loaders in order and can leave activeLoader null.
                activeLoader = CreateInstance<HostXRLoader>();
            }
            isInitializationComplete = true;
        }

        public IEnumerator InitializeLoader()
        {
            yield return null;
            InitializeLoaderSync();
        }

        public void StartSubsystems() => running = isInitializationComplete && activeLoader != null;
        public void StopSubsystems() => running = false;

        public void DeinitializeLoader()
        {
            running = false;
            activeLoader = null;
            isInitializationComplete = false;
        }
    }

    public class XRGeneralSettings : ScriptableObject
    {
        internal static XRGeneralSettings s_Instance;
        private XRManagerSettings m_Manager;

        public static XRGeneralSettings Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = CreateInstance<XRGeneralSettings>();
                }
                return s_Instance;
            }
        }

        public XRManagerSettings Manager
        {
            get
            {
                if (m_Manager == null)
                {
                    m_Manager = CreateInstance<XRManagerSettings>();
                }
                return m_Manager;
            }
            set => m_Manager = value;
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public float playbackSpeed { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
            time = 0;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            // This stub keeps a copy of the data for the host and always answers Ok. Unity
            // Analytics sends the event to its service and can return the other results.
            StandIn.Host.AnalyticsEvents.Add((customEventName, data));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute;
}
