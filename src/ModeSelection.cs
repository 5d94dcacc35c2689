/*
 * Mode picker. Normal mode always loads the next scene; expert mode does so only when
 * "ExpertModeOn" is stored as 1, which GameManager writes when level 9 is completed. The choice
 * goes into the static is_expert_mode, which the level and gameplay scripts read.
 */
using UnityEngine;

public class ModeSelection : MonoBehaviour {

    public GameObject mode;
    public GameObject lock_img;
    public GameObject lock_dialogue;
    public static bool is_expert_mode;
	// Use this for initialization
	void Start () 
    {
        if(PlayerPrefs.GetInt("ExpertModeOn")== 1)
        {
            lock_img.SetActive(false);
        }
        else
        {
            lock_img.SetActive(true);
        }
	}
	
    public void ModeSelect(int value)
    {
        if (value == 0)
        {
            is_expert_mode = false;
            Application.LoadLevel(Application.loadedLevel + 1);
        }
        else if (value == 1)
        {
            if (PlayerPrefs.GetInt("ExpertModeOn") == 1)
            {
                is_expert_mode = true;
                Application.LoadLevel(Application.loadedLevel + 1);
            }
            else
            {
                // A locked expert choice hides the mode buttons behind the lock dialogue until
                // "Ok" restores them.
                lock_dialogue.SetActive(true);
                mode.SetActive(false);
            }
        }
    }

    public void ControlsHandling(string name)
    {
        if (name == "Ok")
        {
            lock_dialogue.SetActive(false);
            mode.SetActive(true);
        }
        else if (name == "Back")
        {
            Application.LoadLevel(Application.loadedLevel - 1);
        }
    }
}
