/*
 * Counts contacts with colliders tagged "Floor" and asks GameManager for failure panel 2: at the
 * first contact in expert mode, otherwise at the third counted contact. count and game_over are
 * static, so all instances share them, and any instance's Start resets them.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {

    GameManager manager;
    static int count;
    static bool game_over;
    /// <summary>
    /// Kept per instance, so each object adds at most one contact to the shared count.
    /// </summary>
    bool check;

	// Use this for initialization
	void Start () 
    {
        manager = GameObject.Find("EventHandling").GetComponent<GameManager>();
        count = 0;
        check = false;
        game_over = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Floor")
        {
            if (ModeSelection.is_expert_mode && !check && !game_over)
            {
                manager.ActivePanel(2);
                game_over = true;
                check = true;
            }
            else if (!ModeSelection.is_expert_mode && !check && !game_over)
            {
                check = true;
                count++;
                if (count == 3)
                {
                    manager.ActivePanel(2);
                    game_over = true;
                }
            }
            Debug.Log(count);
        }
	}
}
