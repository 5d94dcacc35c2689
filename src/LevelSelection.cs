/*
 * Level picker. Levels up to the stored progress (LevelNumber, or ExpertLevelNumber in expert
 * mode) have their lock child hidden and can be chosen; choosing one stores it in the static
 * current_level and loads the next scene. Higher levels show the lock dialogue instead. LevelsMove
 * scrolls the strip of level buttons sideways in fixed steps.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {

    public GameObject levels;
    public GameObject lock_dialogue;
    public AudioClip btn_clip;
    float levels_move_position;
    int level_range;
    public static int current_level;
    AudioSource audio_source;

	// Use this for initialization
	void Start () 
    {
        audio_source = Camera.main.GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audio_source.mute = true;
        }
        // Starting x of the strip; LevelsMove keeps it between -400 and -1040.
        levels_move_position = -400;
		if(ModeSelection.is_expert_mode)
        {
            level_range = PlayerPrefs.GetInt("ExpertLevelNumber");
            Debug.Log("Expert "+level_range);
        }
        else
        {
            level_range = PlayerPrefs.GetInt("LevelNumber");
        }
        Debug.Log(" lr "+level_range);
        for (int i = 0; i < levels.transform.childCount; i++)
        {
            // Progress N unlocks indices 0 to N. With no key stored, GetInt returns 0, so only the
            // first level is open.
            if (i <= level_range)
            {
                levels.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
            }
        }
	}
	
	public void LevelSelect(int value)
    {
        audio_source.PlayOneShot(btn_clip);
        if (value <= level_range)
        {
            current_level = value;
            Application.LoadLevel(Application.loadedLevel + 1);
        }
        else
        {
            lock_dialogue.SetActive(true);
        }
	}

    public void LevelsMove(int value)
    {
        audio_source.PlayOneShot(btn_clip);
        // Each step is 160 units. From -400, a value of -1 gives -560 and is applied, while +1
        // gives -240 and is ignored. That leaves five positions: -400, -560, -720, -880 and -1040.
        float corrected_position = levels_move_position + value * 160;
        if (corrected_position <= -400 && corrected_position >= -1040)
        {
            levels_move_position = corrected_position;
            levels.transform.localPosition = new Vector3(levels_move_position, 0, 0);
        }
    }

    public void ControlsHandling(string name)
    {
        audio_source.PlayOneShot(btn_clip);
        if (name == "Ok")
        {
            lock_dialogue.SetActive(false);
        }
        else if (name == "Back")
        {
            Application.LoadLevel(Application.loadedLevel - 1);
        }
    }
}
