using UnityEngine;

/// <summary>
/// This sits in the main menu and tells the other scripts whether the ad plug-in is up, whether ads
/// were removed and whether a rewarded video has paid out.
/// </summary>
public class PluginsInitialization : MonoBehaviour {

    public static bool isPluginInitialized;
    public static bool isRemoveAds;
    public static bool isRewarded;

    void Awake()
    {
        // A saved RemoveAds value of 1 means the removal of ads was bought. MainMenu polls the
        // same pref.
        isRemoveAds = PlayerPrefs.GetInt("RemoveAds") == 1;
        isPluginInitialized = ConsoliAds.Instance != null;
    }
}
