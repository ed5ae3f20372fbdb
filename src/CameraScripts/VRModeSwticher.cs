/*
 * Switches the scene between the desktop camera and an XR headset rig through one registered
 * instance. Start registers the first instance and puts the scene in the desktop state. The static
 * EnableVR and DisableVR calls go through that instance and then raise their matching event, so
 * Start must have run first. Enabling hides the main camera, spawns the VR player prefab at the
 * origin and starts XR loading. Disabling stops and deinitializes XR, destroys the rig and brings
 * back the saved camera.
 */
using System;
using System.Collections;
using CameraScripts.AnimatedMonitors;
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.XR.Management;

namespace CameraScripts
{
    public class VRModeSwticher : MonoBehaviour
    {
        public GameObject VRPlayerPrefab;

        public static event Action OnVRModeEnabled;
        public static event Action OnVRModeDisabled;

        private static VRModeSwticher _instance;

        public static bool VREnabled { get; set; }

        private GameObject _vrPlayer;
        private Camera _mainCam;

        private void Start()
        {
            if (_instance != null)
            {
                // Only this component is destroyed; its GameObject stays in the scene.
                Destroy(this);
                return;
            }
            
            _instance = this;
            DisableVRMode();
        }

        private void EnableVRMode()
        {
            CeilingController.DisableCeiling();
            XRSettings.enabled = true;
            // The loader starts over later frames, so the rest of this method runs before XR is
            // ready.
            StartCoroutine(InitXR());
            // The camera is saved before it is deactivated, because Camera.main only finds active
            // cameras and DisableVRMode needs this reference to restore it.
            _mainCam = Camera.main;
            _mainCam.gameObject.SetActive(false);
            _vrPlayer = Instantiate(VRPlayerPrefab);
            _vrPlayer.transform.position = new Vector3(0, 0, 0);
            VREnabled = true;
            CeilingController.EnableCeilingAfter(3);
        }

        private void DisableVRMode()
        {
            XRGeneralSettings.Instance.Manager.StopSubsystems();
            XRGeneralSettings.Instance.Manager.DeinitializeLoader();
            
            if (_vrPlayer != null) Destroy(_vrPlayer);
            XRSettings.enabled = false;
            VREnabled = false;
            // This is null on the call from Start, so the camera is then left as it is.
            if (_mainCam != null)
            {
                _mainCam.gameObject.SetActive(true);
                Camera.SetupCurrent(_mainCam);
                _mainCam = null;
            }
        }

        public IEnumerator InitXR()
        {
            // Subsystems start only after the loader coroutine has finished.
            yield return XRGeneralSettings.Instance.Manager.InitializeLoader();
            XRGeneralSettings.Instance.Manager.StartSubsystems();
        }

        public static void EnableVR()
        {
            _instance.EnableVRMode();
            OnVRModeEnabled?.Invoke();
        }
        
        public static void DisableVR()
        {
            _instance.DisableVRMode();
            OnVRModeDisabled?.Invoke();
        }
    }
}
