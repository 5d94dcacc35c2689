/*
 * Main menu. It initializes GameAnalytics, shows one menu panel at a time, reveals the panel
 * buttons in a timed sequence, and handles the settings and menu buttons. Settings write the
 * control choice into GameManager.input_choice and toggle the stored "Sound" flag (1 means muted),
 * which the other scenes check on start. The remove-ads button is hidden every frame once
 * "RemoveAds" is stored as 1.
 */
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public AudioClip button_press_clip;
    public GameObject[] main_menu_dialogues = new GameObject[4];
    public Sprite[] sound_images;
    public Image sound_img_position;
    public GameObject remove_ads;
    public Sprite[] pressed_sprites;
    public Sprite[] un_pressed_sprites;
    public Image[] images;
    public GameObject[] menu_panel_buttons;
    AudioSource audio_source;

    void Awake()
    {
        // Initializes the analytics SDK that GameManager sends its progression events to.
        GameAnalytics.Initialize();
    }

	// Use this for initialization
	void Start () 
    {
        audio_source = Camera.main.GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audio_source.mute = true;
            sound_img_position.sprite = sound_images[1];
        }
        // Panel 0 is the main panel; "Close" also returns to it.
        ActiveDeavtivePanels(0);
        StartCoroutine(waitButtonsForActive());
	}

    /// <summary>
    /// Shows buttons 0 to 2 together after 1.5 s, then 3, 4 and 5 at 0.5 s intervals, so the last
    /// appears at 3 s. menu_panel_buttons needs at least six entries.
    /// </summary>
    IEnumerator waitButtonsForActive()
    {
        yield return new WaitForSeconds(1.5f);
        menu_panel_buttons[0].SetActive(true);
        menu_panel_buttons[1].SetActive(true);
        menu_panel_buttons[2].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        menu_panel_buttons[3].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        menu_panel_buttons[4].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        menu_panel_buttons[5].SetActive(true);

    }
	// Update is called once per frame
	void Update () {
        if (PlayerPrefs.GetInt("RemoveAds") == 1)
        {
            remove_ads.SetActive(false);
        }

	}

    /// <summary>
    /// Each control choice puts exactly one of images 0 to 2 in its pressed sprite, at the index
    /// that matches input_choice.
    /// </summary>
    public void SettingHandling(string name)
    {
        audio_source.PlayOneShot(button_press_clip);
        if (name == "Buttons")
        {
            GameManager.input_choice = 0;
            images[0].sprite = pressed_sprites[0];
            images[1].sprite = un_pressed_sprites[1];
            images[2].sprite = un_pressed_sprites[2];
        }
        else if (name == "Tilt")
        {
            GameManager.input_choice = 1;
            images[0].sprite = un_pressed_sprites[0];
            images[1].sprite = pressed_sprites[1];
            images[2].sprite = un_pressed_sprites[2];
        }
        else if (name == "Steering")
        {
            GameManager.input_choice = 2;
            images[0].sprite = un_pressed_sprites[0];
            images[1].sprite = un_pressed_sprites[1];
            images[2].sprite = pressed_sprites[2];
        }
        else if (name == "Sound")
        {
            // Toggles between 0 and 1; any other stored value leaves sound unchanged.
            // sound_images[1] is the muted icon, the same one Start uses.
            int value = PlayerPrefs.GetInt("Sound");
            if (value == 0)
            {
                sound_img_position.sprite = sound_images[1];
                audio_source.mute = true;
                PlayerPrefs.SetInt("Sound", 1);
            }
            else if (value == 1)
            {
                sound_img_position.sprite = sound_images[0];
                audio_source.mute = false;
                PlayerPrefs.SetInt("Sound", 0);

            }

        }
        // A separate check that opens settings panel 1.
        if (name == "Setting")
        {
            ActiveDeavtivePanels(1);
        }
    }

    public void ControlsHandling(string name)
    {
        audio_source.PlayOneShot(button_press_clip);
        if (name == "Exit")
        {
            ActiveDeavtivePanels(2);
            // "Exit" opens confirmation panel 2 and starts the icon rotation on AllGameIcons;
            // "Close" stops it.
            AllGameIcons.instance.ChangeRandomIcons();
        }
        else if (name == "Play")
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
        else if (name == "ExitYes")
        {
            Application.Quit();
        }
        else if (name == "Close")
        {
            AllGameIcons.instance.StopChangingIcons();
            ActiveDeavtivePanels(0);
        }
        else if (name == "Moreapp")
        {
            // These links come from ConsoliAds and are opened only once the plugin reports that it
            // is initialized.
            if (PluginsInitialization.isPluginInitialized)
                Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
        }
        else if (name == "Rate")
        {
            if (PluginsInitialization.isPluginInitialized)
                Application.OpenURL(ConsoliAds.Instance.RateUsURL());
        }
        else if (name == "Game1")
        {
            // Game1 to Game3 open fixed store pages.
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
    }

    /// <summary>
    /// Activates only the panel at index and deactivates all the others; an index outside the array
    /// hides every panel.
    /// </summary>
    public void ActiveDeavtivePanels(int index)
    {
        for (int i = 0; i < main_menu_dialogues.Length; i++)
        {
            if (i == index)
            {
                main_menu_dialogues[i].SetActive(true);
            }
            else
            {
                main_menu_dialogues[i].SetActive(false);
            }
        }
    }

}
