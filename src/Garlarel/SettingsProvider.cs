/*
 * Exposes one Settings asset through a static accessor. Settings is null until a provider's Start
 * has run, and the last provider to start replaces any earlier one.
 */
using UnityEngine;

namespace Garlarel
{
    [ExecuteAlways]
    public class SettingsProvider : MonoBehaviour
    {
        public static SettingsProvider Instance;

        public static Settings Settings => Instance == null ? null : Instance._settings;

        [SerializeField]
        private Settings _settings;

        private void Start()
        {
            Instance = this;
        }
    }
}
