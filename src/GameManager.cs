/*
 * Runs a single gameplay scene. Start shows the vehicle and objective sprites and the level object
 * picked by LevelSelection.current_level, and sets up the on-screen controls from the static
 * input_choice. A coroutine hides an intro dialogue after three seconds. After that, other scripts
 * drive the scene through ActivePanel and DeactivePanel, which show or hide children of the object
 * named "Dialogues" and toggle the "Controls" object; panel 2 is handled as failure and panel 3 as
 * completion. Progress is written to PlayerPrefs keys that the level and mode menus read, and a
 * completed ConsoliAds rewarded video closes panel 1 and resets the TimeSystem clock.
 */
using System.Collections;
using System.Collections.Generic;
using ConsoliDLL;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public GameObject[] levels;
    public GameObject unload_cars;
    public Image vehicle_img_position;
    public Sprite[] vehicles_images;
    public Image objective_img_position;
    public Sprite[] obj_images;
    public GameObject[] Cars_img;
    public GameObject[] game_over;
    public AudioClip[] clips;
    GameObject gameplay_controls;
    GameObject gameplay_dialogues;
    AudioSource audio_source;
    /// <summary>
    /// Static, so it survives scene loads and is shared with MainMenu. ControlSwitching reads it: 0
    /// shows controls 3 and 4 of group 1, 2 shows control 5, and 1 shows none of the three.
    /// </summary>
    public static int input_choice;
    bool sound_off;
    public GameObject[] removeAdsButton;

    public bool is_loaded = false;

    /// <summary>
    /// Reports a level start to GameAnalytics, with the level index as the progression name;
    /// ActivePanel later reports Complete or Fail for the same index.
    /// </summary>
    void Awake()
    {
        GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "Level", LevelSelection.current_level.ToString (), 0);

    }
    /// <summary>
    /// The handler is subscribed only while the component is enabled, so a disabled manager never
    /// receives the rewarded-video callback.
    /// </summary>
    void OnEnable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent += VideoComplete;
    }

    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= VideoComplete;
    }

    void Update()
    {
        // Runs every frame, so the remove-ads buttons disappear as soon as the flag becomes true,
        // even in the middle of a level.
        if (PluginsInitialization.isRemoveAds)
        {
            for(int i = 0; i < removeAdsButton.Length; i++)
            {
                removeAdsButton[i].SetActive(false);
            }
        }
    }
    void Start () 
	{
        // GameObject.Find returns only active objects, so "Controls" and "Dialogues" must be
        // active when the scene starts; every later panel and control toggle goes through these
        // two references.
        gameplay_controls = GameObject.Find("Controls");
        gameplay_dialogues = GameObject.Find("Dialogues");
        audio_source = Camera.main.GetComponent<AudioSource>();
        // current_level indexes vehicles_images, obj_images and levels, so each array needs an
        // entry for every selectable level.
        vehicle_img_position.sprite = vehicles_images[LevelSelection.current_level];
        vehicle_img_position.SetNativeSize();
        objective_img_position.sprite = obj_images[LevelSelection.current_level];
        objective_img_position.SetNativeSize();
        // Dialogue child 4 stays visible until GameStart turns it off after three seconds.
        gameplay_dialogues.gameObject.transform.GetChild(4).gameObject.SetActive(true);

        StartCoroutine(GameStart());

        // A stored "Sound" of 1 means muted, the same value MainMenu writes. sound_off then stops
        // PauseHandling from unmuting on resume and stops ActivePanel from playing result clips.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audio_source.mute = true;
            GameObject.Find("Audio").SetActive(false);
            sound_off = true;
        }
        ControlSwitching();
        // Only the level object at current_level stays active. For example, with current_level 2
        // and five levels, levels[2] is on and 0, 1, 3 and 4 are off.
        for (int i = 0; i < levels.Length; i++)
        {
            if (LevelSelection.current_level== i)
            {
                levels[i].SetActive(true);
            }
            else
            {
                levels[i].SetActive(false);
            }
        }
        
        ControlSwitching();

        // Preloads rewarded ad 3 and clears isRewarded, so VideoComplete honours the next
        // completed video once.
        if (PluginsInitialization.isPluginInitialized)
        {
            ConsoliAds.Instance.LoadRewarded(3);
            PluginsInitialization.isRewarded = false;
        }

     }



    /// <summary>
    /// In expert mode only, after the intro delay, enables the TimeSystem countdown and shows the
    /// first child of control group 0.
    /// </summary>
    IEnumerator GameStart()
    {
        yield return new WaitForSeconds(3.0f);
        gameplay_dialogues.gameObject.transform.GetChild(4).gameObject.SetActive(false);
        if (ModeSelection.is_expert_mode)
        {
            GetComponent<TimeSystem>().enabled = true;
            gameplay_controls.gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Serves both the pause menu and the control choices. "Buttons", "Tilt" and "Steering" set
    /// input_choice; "Pause" mutes audio and opens panel 0; any other name closes panel 0. Every
    /// name except "Resume" then rebuilds the controls, so a choice made in the pause menu takes
    /// effect on close.
    /// </summary>
    public void PauseHandling(string name)
    {

        // clips[0] is the click sound; PlaySound uses clips[1] and clips[2].
        audio_source.PlayOneShot(clips[0]);

        if (name == "Buttons")
        {
            input_choice = 0;
        }
        else if (name == "Tilt")
        {
            input_choice = 1;
        }
        else if (name == "Steering")
        {
            input_choice = 2;
        }

        if (name == "Pause")
        {
            audio_source.mute = true;
            // Turns off the first child of the Player object while paused. It is turned back on
            // only when sound is not off.
            GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).gameObject.SetActive(false);
            ActivePanel(0);
        }
        else
        {
            if (!sound_off)
            {
                audio_source.mute = false;
                GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).gameObject.SetActive(true);
            }
            DeactivePanel(0);
            if (name != "Resume")
            {
                ControlSwitching();
            }

        }
    }
    /// <summary>
    /// Walks controls 3 to 5 of group 1. input_choice 0 enables 3 and 4 and disables 5;
    /// input_choice 2 disables 3 and 4 and enables 5; input_choice 1 matches neither branch and
    /// disables all three.
    /// </summary>
    void ControlSwitching()
    {
        for (int i = 3; i < 6; i++)
        {
            if (input_choice == 0 && i < 5)
            {
                gameplay_controls.gameObject.transform.GetChild(1).gameObject.transform.GetChild(i).gameObject.SetActive(true);
            }
            else if (input_choice == 2 && i == 5)
            {
                gameplay_controls.gameObject.transform.GetChild(1).gameObject.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                gameplay_controls.gameObject.transform.GetChild(1).gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void Load()
    {
        is_loaded = true;
    }
    public void Failure()
    {
        is_loaded = false;
    }


    /// <summary>
    /// Called by the ConsoliAds completion event. It resumes time, closes panel 1 and gives
    /// TimeSystem 120 again, then sets isRewarded, so repeated events do nothing until WatchVideo
    /// or Start clears the flag.
    /// </summary>
    public void VideoComplete()
    {
        if (!PluginsInitialization.isRewarded)
        {
            Time.timeScale = 1;
            DeactivePanel(1);
            GetComponent<TimeSystem>().ResetTime(120);
            PluginsInitialization.isRewarded = true;
        }
    }

    /// <summary>
    /// When a video is declined, replaces panel 1 with failure panel 2, which also runs the failure
    /// handling in ActivePanel.
    /// </summary>
    public void FailureToShow()
    {
        DeactivePanel(1);
        ActivePanel(2);
    }

    /// <summary>
    /// Handles the result-screen and prompt buttons. Time.timeScale is global and carries across
    /// scene loads, so each scene change sets it back to 1 first.
    /// </summary>
    public void ControlsHandling(string name)
    {
        
        audio_source.PlayOneShot(clips[0]);
        if (name == "Restart")
        {
            Time.timeScale = 1;
            // Restart, Next and NextMode all load the scene one build index earlier. They differ
            // only in the static state they leave behind: current_level unchanged, increased by
            // one, or reset to 0 with expert mode on.
            Application.LoadLevel(Application.loadedLevel - 1);
        }
        else if (name == "MainMenu")
        {
            Time.timeScale = 1;
            Application.LoadLevel(0);
        }
        else if (name == "Next")
        {
            Time.timeScale = 1;
            LevelSelection.current_level++;
            Application.LoadLevel(Application.loadedLevel - 1);
        }
        else if(name == "NextMode")
        {
            Time.timeScale = 1;
            LevelSelection.current_level = 0;
            ModeSelection.is_expert_mode = true;
            Application.LoadLevel(Application.loadedLevel - 1);
        }
        else if (name == "Like")
        {
            // Storing Rate_Us as 1 stops ActivePanel from showing the rating prompt (child 6)
            // again.
            PlayerPrefs.SetInt("Rate_Us", 1);
            gameplay_dialogues.gameObject.transform.GetChild(6).gameObject.SetActive(false);
            if (PluginsInitialization.isPluginInitialized)
                Application.OpenURL(ConsoliAds.Instance.RateUsURL());
        }
        else if (name == "Game1")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game1");
        }
        else if (name == "Game2")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game2");
        }
        else if (name == "Game3")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game3");
        }

        else if (name == "Dismiss")
        {
            gameplay_dialogues.gameObject.transform.GetChild(6).gameObject.SetActive(false);
        }
        else if (name == "WatchVideo")
        {
            if (PluginsInitialization.isPluginInitialized)
            {
                // Shows ad slot 3, the one preloaded in Start, and clears isRewarded so that
                // VideoComplete rewards its completion.
                ConsoliAds.Instance.ShowRewardedVideo(3);
                PluginsInitialization.isRewarded = false;
            }
        }

        // CancelVideo reaches this check after none of the names above has matched.
        if (name == "CancelVideo")
        {
            FailureToShow();
        }

    }

    /// <summary>
    /// Shows dialogue child index and hides all controls. Index 2 (failure) and 3 (completion) also
    /// write the level time into the result texts and play a result clip. Index 3 also records
    /// progress and can be redirected to 7 or 8.
    /// </summary>
    public void ActivePanel(int index)
    {
        Debug.Log("Dialogue "+index);
        // On levels 2 and 6, a result panel also shows the rating prompt unless Rate_Us is stored
        // as 1.
        if (LevelSelection.current_level == 2 || LevelSelection.current_level == 6)
        {
            if (index == 2 || index == 3)
            {
                if (PlayerPrefs.GetInt("Rate_Us") == 0) 
                {
                    gameplay_dialogues.gameObject.transform.GetChild(6).gameObject.SetActive(true);
                }
            }
        }

        if (index == 3)
        {
            Debug.Log("Dialogue " + index);
            // Finishing level 9 stores ExpertModeOn, which ModeSelection checks, and swaps panel 3
            // for 7 in expert mode or 8 otherwise. After the swap, the later checks for index 2 or
            // 3 no longer match.
            if (LevelSelection.current_level == 9)
            {
                if (PlayerPrefs.GetInt("ExpertModeOn") == 0)
                {
                    PlayerPrefs.SetInt("ExpertModeOn", 1);
                }
                if (ModeSelection.is_expert_mode)
                {
                    index = 7;
                }
                else
                {
                    index = 8;
                }
                Debug.Log("Dialogue1 " + index);
            }
            else
            {
                if (ModeSelection.is_expert_mode)
                {
                    // Unlocks the next level only when the finished level is the highest unlocked
                    // one. For example, stored 3 with current_level 3 becomes 4, while replaying
                    // level 1 changes nothing. LevelSelection reads these keys as the highest
                    // selectable index.
                    if (LevelSelection.current_level == PlayerPrefs.GetInt("ExpertLevelNumber"))
                    {
                        PlayerPrefs.SetInt("ExpertLevelNumber", LevelSelection.current_level + 1);
                        Debug.Log(" l1 " + PlayerPrefs.GetInt("ExpertLevelNumber"));
                    }
                }
                else {
                    Debug.Log("Dialogue2 " + index + "  " + LevelSelection.current_level + "   " + PlayerPrefs.GetInt("LevelNumber"));
                    if (LevelSelection.current_level == PlayerPrefs.GetInt("LevelNumber"))
                    {
                        PlayerPrefs.SetInt("LevelNumber", LevelSelection.current_level + 1);
                        Debug.Log(" l " + PlayerPrefs.GetInt("LevelNumber"));
                    }
                }
                Debug.Log("Dialogue3 " + index);

            }
            // Completion is reported for the level index even when the panel was redirected.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level", LevelSelection.current_level.ToString(), 0);
        }



        // Only the failure panel shows the time-up or crash message and reports a failure.
        if (index == 2 && TimeSystem.is_time_up)
        {
            game_over[0].SetActive(true);
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level", LevelSelection.current_level.ToString(), 0);
        }
        else if (index == 2)
        {
            game_over[1].SetActive(true);
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level", LevelSelection.current_level.ToString(), 0);
        }

        if (index == 2 || index == 3)
        {
            GetComponent<LevelTime>().LevelCompleteTime();
        }
        if (index == 2 || index == 3)
        {
            if (!sound_off)
            {
                // index-1 maps panel 2 to clips[1] and panel 3 to clips[2].
                PlaySound(index-1);
            }
        }
        gameplay_dialogues.gameObject.transform.GetChild(index).gameObject.SetActive(true);
        gameplay_controls.SetActive(false);
    }

    /// <summary>
    /// Clears the camera source's clip and looping, plays the result clip once, then deactivates
    /// the object tagged "Audio".
    /// </summary>
    void PlaySound(int index)
    {
        audio_source.clip = null;
        audio_source.loop = false;
        audio_source.PlayOneShot(clips[index]);
        GameObject.FindGameObjectWithTag("Audio").SetActive(false);
    }

    /// <summary>
    /// Called by an "UnLoad" parking spot. It shows dialogue child 5, runs a level-specific
    /// sequence in wait, then advances to the third target. Only levels 4 and 8 show content inside
    /// child 5; on any other level wait has no yield, so child 5 is hidden again at once.
    /// </summary>
    public void UnLoadCars()
    {
        gameplay_dialogues.gameObject.transform.GetChild(5).gameObject.SetActive(true);

        if (LevelSelection.current_level == 4)
        {
            gameplay_dialogues.gameObject.transform.GetChild(5).transform.GetChild(0).gameObject.SetActive(true);
            unload_cars.SetActive(true);
            GameObject truck = GameObject.Find("Cars");
            // Hides the first three children of the object named "Cars" while unload_cars is
            // shown.
            for (int i = 0; i < 3; i++)
            {
                truck.transform.GetChild(i).gameObject.SetActive(false);
            }
            unload_cars.SetActive(true);
        }
        else if (LevelSelection.current_level == 8)
        {
            gameplay_dialogues.gameObject.transform.GetChild(5).transform.GetChild(1).gameObject.SetActive(true);
        }

        StartCoroutine(wait());
    }

    /// <summary>
    /// On level 4 the three Cars_img entries vanish one by one (after 1 s, then 0.5 s apart), and
    /// the sequence ends at 2.5 s. On level 8 it waits 3 s. Then child 5 is hidden and
    /// TargetsHandling moves to its third target.
    /// </summary>
    IEnumerator wait()
    {
        if (LevelSelection.current_level == 4)
        {
            yield return new WaitForSeconds(1.0f);
            Cars_img[0].SetActive(false);
            yield return new WaitForSeconds(0.5f);
            Cars_img[1].SetActive(false);
            yield return new WaitForSeconds(0.5f);
            Cars_img[2].SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
        else if (LevelSelection.current_level == 8)
        {
            yield return new WaitForSeconds(3.0f);
        }
        gameplay_dialogues.gameObject.transform.GetChild(5).gameObject.SetActive(false);
        GetComponent<TargetsHandling>().SetThirdTarget();
    }

    /// <summary>
    /// Closing any panel restores normal time and shows the controls again.
    /// </summary>
    public void DeactivePanel(int index)
    {
        Time.timeScale = 1;
        gameplay_dialogues.gameObject.transform.GetChild(index).gameObject.SetActive(false);
        gameplay_controls.SetActive(true);
    }

    /// <summary>
    /// Shows control groups 0 and 1 and hides group 2, or the reverse. Passing false also turns off
    /// the Player's vehicle audio and freezes its Rigidbody; passing true undoes neither.
    /// </summary>
    public void ControlsActiveDeactive(bool value)
    {
        gameplay_controls.transform.GetChild(0).gameObject.SetActive(value);
        gameplay_controls.transform.GetChild(1).gameObject.SetActive(value);
        gameplay_controls.transform.GetChild(2).gameObject.SetActive(!value);
        if (!value)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<EVP.VehicleAudio>().enabled = false;
            GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        }
    }
}
