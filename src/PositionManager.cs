/*
 * Stores named rotation profiles and a freeze flag in PlayerPrefs as JSON and lists the profiles
 * in a dropdown. Start loads or creates the stored container, fills the dropdown, then sets freeze
 * to false. Saving a profile records the rotation of the first active registered Position_SL.
 * Loading applies the selected profile's value to every registered Position_SL. The dropdown index
 * from On_Profile_Change is resolved to a profile through its option text, so profile names act as
 * keys. Awake publishes the static Intance that Position_SL objects use to register.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelsaTra;

public class PositionManager : MonoBehaviour
{
    public static PositionManager Intance;

    public MugPositionCointainer mugPositionCointainer;
    public int User_Selected_Profile_ID;

    [Header("UI Coms")]
    public InputField Input_ProfileName;
    public Toggle Toggle_freeze;
    public Dropdown Dropdown_Profiles;
    public List<Position_SL> position_s = new List<Position_SL>();
    public static string USER_PROFILES = "MUG_POS_USER_PROFIE";

    [Serializable]
    public class MugPositionBase
    {
        public int ID;
        public string ProfileName;
        public Vector3 ProfileLocation;
    }
    [Serializable]
    public class MugPositionCointainer
    {
        public bool freeze = false;
        public List<MugPositionBase> mugPositionBases = new List<MugPositionBase>();
    }


    public void Load_Setup()
    {
        // A missing key returns "null"; the current default-constructed container is then written
        // so later loads find data.
        string data = PlayerPrefs.GetString(USER_PROFILES, "null");
        Debug.Log(data);

        if(data == "null")
        {
            Debug.Log("MLS:: Empty Data Detected! Saving Blank Data!");
            Save_Setup();
        }
        else
        {
            Debug.Log("Data load sucess!"); 
            mugPositionCointainer = JsonUtility.FromJson<MugPositionCointainer>(data);

        }

        // Pushes the stored flag to the manager; Start then replaces it with false through
        // ChangeFreeze.
        Manager.Freeze = mugPositionCointainer.freeze;
    }

    private void Awake()
    {
        Intance = this;
    }
    public void Save_Setup()
    {
        string data = JsonUtility.ToJson(mugPositionCointainer);
        Debug.Log(data);
        PlayerPrefs.SetString(USER_PROFILES, data);
        PlayerPrefs.Save();
    }

    private void Start()
    {
        Load_Setup();
        Init_Dropdown();
        ChangeFreeze(false);
    }
    public void Save_From_Input()
    {
        string profileName = Input_ProfileName.text;

        // Names must be unique because loading and deleting look profiles up by name, so a
        // duplicate name returns without saving.
        foreach (var profile in mugPositionCointainer.mugPositionBases)
        {
            if (profile.ProfileName == profileName)
            {
                //profile already exists!
                return;
            }
        }

        // find the lastest ID 
        int newProfileID = 0;
        // The new ID is the highest existing ID plus one; e.g. IDs 1, 4, 2 give 5, and an empty
        // list gives 1.
        foreach (MugPositionBase x in mugPositionCointainer.mugPositionBases)
        {
            if (x.ID > newProfileID)
                newProfileID = x.ID;
        }
        newProfileID++;

        // Create the profile for saving
        MugPositionBase mugPositionBase = new MugPositionBase();
        mugPositionBase.ID = newProfileID;
        mugPositionBase.ProfileName = profileName;
        // Only the first active Position_SL's angle is stored, carried in the y component by
        // GetLoc; with none active, zero is stored.
        mugPositionBase.ProfileLocation = FindCurrentOpenPosition();

        mugPositionCointainer.mugPositionBases.Add(mugPositionBase);
        Save_Setup();
        Init_Dropdown();

        Debug.Log(profileName + "-:-" + mugPositionBase.ProfileLocation);

    }

    public Vector3 FindCurrentOpenPosition()
    {
        foreach (Position_SL position_ in position_s)
        {
            if (position_.gameObject.activeSelf == true)
            {
                return position_.GetLoc();
            }
        }

        return Vector3.zero;
    }

    public void Init_Dropdown()
    {
        Dropdown_Profiles.ClearOptions();
        List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();

        foreach (MugPositionBase mugPositionBase in mugPositionCointainer.mugPositionBases)
        {
            Dropdown.OptionData optionData = new Dropdown.OptionData();
            optionData.text = mugPositionBase.ProfileName;
            optionDatas.Add(optionData);
        }

        Dropdown_Profiles.AddOptions(optionDatas);
    }
    /// <summary>
    /// Receives the dropdown's option index, not the profile's ID field; the two differ once
    /// profiles have been deleted.
    /// </summary>
    public void On_Profile_Change(int profieID)
    {
        User_Selected_Profile_ID = profieID;
    }
    public void Load_Position_From_Profile()
    {
        string ProfileName = "";
        try
        {
            // An index outside the options throws, is logged and returns, leaving every position
            // unchanged.
            if (Dropdown_Profiles.options.Count > 0)
            {
                ProfileName = Dropdown_Profiles.options[User_Selected_Profile_ID].text;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return;
        }
        Debug.Log("Found " + ProfileName);

        // If no profile matches, e.g. with an empty dropdown and no profile named "", zero is
        // applied to every position.
        Vector3 mLocation = Vector3.zero;

        //Locate the Target Profile
        foreach (var profile in mugPositionCointainer.mugPositionBases)
        {
            if (profile.ProfileName == ProfileName)
            {
                mLocation = profile.ProfileLocation;
            }
        }

        //Apply Target Profile To all Position Sliceser
        foreach (Position_SL x in position_s)
        {
            x.SetLoc(mLocation);
        }
    }
    public void Delete_Current_Active_Profile()
    {
        try
        {
            int i = 0;
            string ProfileName = "";
            foreach (Dropdown.OptionData data in Dropdown_Profiles.options)
            {
                if (i == User_Selected_Profile_ID)
                {
                    ProfileName = data.text;
                }
                i++;
            }
            // Find returns null when no name matches, and Remove then removes nothing before the
            // save and dropdown refresh.
            mugPositionCointainer.mugPositionBases.Remove(mugPositionCointainer.mugPositionBases.Find(X => X.ProfileName == ProfileName));
            Save_Setup();
            Init_Dropdown();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public void ChangeFreeze(bool value)
    {
        // Updates the manager, the container and PlayerPrefs together so the flag survives
        // restarts.
        Manager.Freeze = value;
        mugPositionCointainer.freeze = value;
        Save_Setup();
    }

}
