/*
 * Fills a resolution dropdown with each distinct width and height the screen reports, selecting
 * the one matching the current resolution, then reapplies the resolution index and fullscreen
 * choice stored in PlayerPrefs. Later dropdown or toggle choices go through SetResolution and
 * SetFullscreen, which save them again. The file also stores a last item ID and opens a support
 * mail link.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Video;

public class VS_Settings : MonoBehaviour
{

    /// <summary>
    /// Width and height pairs already added, used to drop entries that differ only in refresh rate.
    /// </summary>
    private List<iResolution> resolutions_filtered = new List<iResolution>();
    /// <summary>
    /// Kept in step with resolutions_filtered; its order defines the dropdown indexes saved to
    /// PlayerPrefs.
    /// </summary>
    private List<Resolution> resolutions_list = new List<Resolution>();

    Resolution[] resolutions;
    Resolution[] resolutions2;

    /// <summary>
    /// PlayerPrefs keys; both are read with 999 as the default meaning nothing was saved.
    /// </summary>
    public static string _USER_FULLSCREEN = "_user_screen_isfullscreen";
    public static string _USER_RESOLUTION = "_user_screen_selected_res";

    public Dropdown resolutiondropdown;

    public static VS_Settings instance = null;

    private bool FirstStart = true;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        List<int> resolution_list_width  = new List<int>();
        List<int> resolution_list_height = new List<int>();

        resolutions2 = Screen.resolutions;

        // With 1920x1080 listed at 60 Hz and 144 Hz, only the first is kept.
        foreach (Resolution res in resolutions2)
        {

            iResolution myres = new iResolution(res);

            if (!ResolutionContains(myres))
            {
                resolutions_list.Add(res);
                resolutions_filtered.Add(myres);
            }
        }

        resolutiondropdown.ClearOptions();
        resolutions = resolutions_list.ToArray();

        List<string> options = new List<string>();

        int currentResolutionIndex = 0;
        int i =0 ;
        foreach (Resolution resolution in resolutions)
        {
            string option = resolution.width + " x " + resolution.height;
            options.Add(option);

            // If no entry matches the current resolution, index 0 stays selected.
            if (resolution.height == Screen.currentResolution.height)
            {
                if (resolution.width == Screen.currentResolution.width)
                {
                    currentResolutionIndex = i;
                }
            }
            i++;
        }

        resolutiondropdown.AddOptions(options);
        resolutiondropdown.value = currentResolutionIndex;

        resolutiondropdown.RefreshShownValue();

        Debug.Log("Hello i have total count :- " + options.Count);
        InitRes();
    }

    /// <summary>
    /// Compares only width and height, one entry at a time.
    /// </summary>
    public bool ResolutionContains(iResolution temp)
    {
        foreach (iResolution res_temp in resolutions_filtered)
        {
            if(res_temp.Width == temp.Width && res_temp.Height == temp.Height)
            {
                Debug.Log("TRRRUEE");
                return true;
            }
        }
        Debug.Log("FALSEEE");
        return false;
    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
        SetFullS(isFullscreen);
    }


    /// <summary>
    /// An index outside resolutions throws inside the try and is ignored, so nothing changes and
    /// nothing is saved.
    /// </summary>
    public void SetResolution(int ResIndex)
    {
        try
        {
            Resolution resolution = resolutions[ResIndex];
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
            SetRes(ResIndex);
        }catch(System.Exception)
        {

        }
    }

    /// <summary>
    /// Must run after the dropdown is filled, since it indexes resolutions and sets the dropdown
    /// value.
    /// </summary>
    public void InitRes()
    {
        if (PlayerPrefs.GetInt(_USER_RESOLUTION, 999) != 999)
        {
            resolutiondropdown.value = PlayerPrefs.GetInt(_USER_RESOLUTION);
            int ResIndex = PlayerPrefs.GetInt(_USER_RESOLUTION);
            SetResolution(ResIndex);
            resolutiondropdown.RefreshShownValue();
        }

        if (PlayerPrefs.GetInt(_USER_FULLSCREEN, 999) != 999)
        {
            // A stored 1 means fullscreen; any other stored value means windowed.
            SetFullscreen(PlayerPrefs.GetInt(_USER_FULLSCREEN) == 1 ? true : false);
        }
    }
    /// <summary>
    /// The first call after loading only clears FirstStart and stores nothing; later calls save the
    /// index.
    /// </summary>
    public void SetRes(int index)
    {

        if (FirstStart)
        {
            FirstStart = false;
            return;
        }
        PlayerPrefs.SetInt(_USER_RESOLUTION, index);
        PlayerPrefs.Save();
    }

    public void SetFullS(bool ctr)
    {
        PlayerPrefs.SetInt(_USER_FULLSCREEN, (ctr) ? 1 : 0);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Holds a resolution's width and height for comparison, without its refresh rate.
    /// </summary>
    public class iResolution
    {
        public int Width;
        public int Height;
        

        /// <summary>
        /// Writes into MyResolution and returns it with refresh rate fixed at 60.
        /// </summary>
        public Resolution GetReolution()
        {
            MyResolution.width = Width;
            MyResolution.height = Height;
            MyResolution.refreshRate = 60;
            return MyResolution;
        }

        public Resolution MyResolution;
        public iResolution(Resolution resolution)
        {
            this.Width = resolution.width;
            this.Height = resolution.height;
        }
    }

    /// <summary>
    /// Hands a mailto link to the system, which opens the default mail client.
    /// </summary>
    public void SendEmail()
    {

		Application.OpenURL("mailto:support@studiodesk.example");
	}


    //===========Last saved item

    public static string KEY_GETLAST_ITEM = "_mylast_item";

    /// <summary>
    /// Returns 0 when no item was saved.
    /// </summary>
    public int GetLastItem()
    {
        return PlayerPrefs.GetInt(KEY_GETLAST_ITEM, 0);
    }

    public void SetLastItem(int itemId)
    {
        PlayerPrefs.SetInt(KEY_GETLAST_ITEM, itemId);
        PlayerPrefs.Save();
    }
}
