/*
 * Keeps one object alive across scene loads that records install time, first payment time and
 * launch count in a dictionary, plus two lists of mode strings. It saves all three to named files
 * through Utility after each change. Awake removes later copies, loads the saved data, stamps the
 * install time once, adds one to the play count and initializes the Facebook SDK.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserDataTrackingManager : SceneSingleton<UserDataTrackingManager> {

    
    public static string KEY_INSTALL_DATE = "install_date";
    public static string KEY_PAY_USER = "pay_user";
    public static string KEY_PLAY_COUNT = "play_count";

    private Dictionary<string, object> dicAppTracker = new Dictionary<string, object>();
    private List<string> unlockModeList = new List<string>();
    private List<string> unlockWaitingModeList = new List<string>();
    
    
    private string appTrackingDataFName = "invaders2048_app_tracking_data";
    private string unlockModeDataFName = "invaders2048_unlock_mode_data";
    private string unlockWaitingModeDataFName = "invaders2048_unlock_waiting_mode_data";

    // Use this for initialization

    void Awake()
    {
        // When more than one instance exists at Awake, this one destroys its GameObject and skips
        // loading, counting and SDK setup.
        UserDataTrackingManager[] sceneSingletons = FindObjectsOfType<UserDataTrackingManager>();

        if (sceneSingletons.Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        gameObject.name = GetType().ToString();
        // Because the object survives scene loads, its Awake and the play count increment run once
        // per object, not once per scene.
        DontDestroyOnLoad(this);

        // Loading must come before InstallDate and PlayCount; otherwise they would start from an
        // empty dictionary and their saves would overwrite the stored values.
        LoadAppTrackingData();

        InstallDate();

        PlayCount();

        // Facebook 초기화
        FB.Init(null);
    }

    private void LoadAppTrackingData()
    {
        // The dictionary methods below each recreate dicAppTracker when it is null, so a load that
        // yields null does not stop them.
        dicAppTracker = Utility.loadDictionary<string, object>(appTrackingDataFName);

        unlockModeList = Utility.loadList<string>(unlockModeDataFName);

        unlockWaitingModeList = Utility.loadList<string>(unlockWaitingModeDataFName);
    }

    /// <summary>
    /// Writes all three collections every time, even when only the dictionary changed.
    /// </summary>
    private void SaveAppTrackingData()
    {
        Utility.saveDictionary<string, object>(appTrackingDataFName, dicAppTracker);

        Utility.saveList<string>(unlockModeDataFName, unlockModeList);

        Utility.saveList<string>(unlockWaitingModeDataFName, unlockWaitingModeList);
    }

    public void PlayCount()
    {
        if (dicAppTracker == null)
            dicAppTracker = new Dictionary<string, object>();

        if (dicAppTracker.ContainsKey(KEY_PLAY_COUNT))
        {
            // Convert.ToInt32 accepts whatever numeric type the loaded value holds. For example, a
            // stored 4 becomes 5 and is saved.
            int count = Convert.ToInt32(dicAppTracker[KEY_PLAY_COUNT]);

            count++;

            dicAppTracker[KEY_PLAY_COUNT] = count;
        }
        else
        {
            dicAppTracker.Add(KEY_PLAY_COUNT, 1);
        }

        SaveAppTrackingData();
    }

    public void InstallDate()
    {
        if (dicAppTracker == null)
            dicAppTracker = new Dictionary<string, object>();

        // Set only once: an existing key returns early without saving, so later launches keep the
        // first recorded time.
        if (dicAppTracker.ContainsKey(KEY_INSTALL_DATE))
        {
            return;
        }
        else
        {
            dicAppTracker.Add(KEY_INSTALL_DATE, DateTime.Now);
        }

        SaveAppTrackingData();
    }

    public void PayUser()
    {
        if (dicAppTracker == null)
            dicAppTracker = new Dictionary<string, object>();

        // Same once-only rule as InstallDate, keeping the time of the first call.
        if (dicAppTracker.ContainsKey(KEY_PAY_USER))
        {
            return;
        }
        else
        {
            dicAppTracker.Add(KEY_PAY_USER, DateTime.Now);
        }
        
        SaveAppTrackingData();
    }

    public int GetPlayCount()
    {
        // Returns 0 when nothing is loaded or the key is absent.
        if (dicAppTracker == null)
            return 0;

        if (!dicAppTracker.ContainsKey(KEY_PLAY_COUNT))
        {
            return 0;
        }

        return Convert.ToInt32(dicAppTracker[KEY_PLAY_COUNT]);
    }

    public DateTime GetInstallDate()
    {
        // Falls back to the current time when no date is stored.
        if (dicAppTracker == null)
            return DateTime.Now;

        if (dicAppTracker.ContainsKey(KEY_INSTALL_DATE))
        {
            // string으로 출력이 따로 필요할 경우.
            Debug.Log("[INSTALL DATE] : " + dicAppTracker[KEY_INSTALL_DATE].ToString());

            object dateTime = dicAppTracker[KEY_INSTALL_DATE];
            // Converting to text and parsing it back works whether the loaded value is a DateTime
            // or a string; both steps use the current culture's date format.
            DateTime installDate = Convert.ToDateTime(dateTime.ToString());

            return installDate;
        }

        return DateTime.Now;
    }

    public bool IsNoAdPurchasedUser()
    {
        // Depends only on whether the no_ad PlayerPrefs key exists, not on its value.
        if (PlayerPrefs.HasKey("no_ad"))
            return true;

        return false;
    }

    public List<string> GetUnlockWaitingModeList()
    {
        // Returns the live list, so any changes the caller makes stay here and are written on the
        // next save.
        return unlockWaitingModeList;
    }
}
