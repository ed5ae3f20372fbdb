/*
 * Scene-wide switches for a list of light objects and a table object, published through a static
 * Instance set in Awake. Start caches the Exposure override from the sky volume's profile when
 * there is one. TurnOFFObjects records whether the table is active and then hides it. ReturnNormal
 * restores that recorded state, so it restores the table correctly only after TurnOFFObjects has
 * run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
public class vs_lights : MonoBehaviour
{

    public static vs_lights Instance;

    public GameObject Light_Directional;

    public Volume SkyboxVol;
    Exposure SkyExposure;

    public Toggle toggleButton;

    public List<GameObject> Lights = new List<GameObject>();

    public GameObject Scene_table;
    bool TableSelected;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Exposure exposure;
        if (SkyboxVol.profile.TryGet<Exposure>(out exposure))
        {
            // SkyExposure stays null when the profile has no Exposure override.
            SkyExposure = exposure;
        }
    }


    /// <summary>
    /// 控制所有灯光开关
    /// </summary>
    public void Switch(bool Ctrl)
    {
        foreach (var light in Lights)
        {
            light.SetActive(Ctrl);
        }
    }

    /// <summary>
    /// 控制桌子开关
    /// </summary>
    public void Toggle_Table(bool control)
    {
        Scene_table.SetActive(control);
    }

    public void TurnOFFObjects()
    {
        // Before any call here TableSelected is false, so ReturnNormal on its own hides the table.
        TableSelected = Scene_table.active;
        Scene_table.SetActive(false);
    }

    public void ReturnNormal()
    {
        Scene_table.SetActive(TableSelected);
    }
    [System.Serializable]
    public class LSettings
    {
        public bool Command;
        /// <summary>
        /// Each colour is picked as an HDR colour without alpha.
        /// </summary>
        [ColorUsage(false, true, 0f, 8f, 0.125f, 3f)]
        public Color Color1;
        [ColorUsage(false, true, 0f, 8f, 0.125f, 3f)]
        public Color Color2;
        [ColorUsage(false, true, 0f, 8f, 0.125f, 3f)]
        public Color Color3;
        [Range(0, 1)]
        public float Intensity;
        [Range(1, 5)]
        public int Intensity_bounce;
    }
}
