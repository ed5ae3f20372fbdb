// Stand-in for the Unity engine: Time, advanced by the frame loop (StandIn.Host.AdvanceTime); simulated, not wall-clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static float elapsed, unscaledElapsed, levelElapsed;

        public static float time => elapsed;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup => unscaledElapsed;
        public static float timeSinceLevelLoad => levelElapsed;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
