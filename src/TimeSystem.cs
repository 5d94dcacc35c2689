using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is expert mode's countdown. GameManager enables it after the intro. At zero it freezes time
/// and opens panel 1, the offer of a rewarded video for more time.
/// </summary>
public class TimeSystem : MonoBehaviour {

    public float time_limit;
    public Text time_text;
    float time_left;
    /// <summary>
    /// This is static so ActivePanel can choose between the time-up and crash messages.
    /// </summary>
    public static bool is_time_up;

    void Awake()
    {
        // Each newly loaded gameplay scene starts with a full clock.
        time_left = time_limit;
        is_time_up = false;
    }

    void Update()
    {
        // The clock stops once time is up or the last spot is reached.
        if (is_time_up || Parking.game_complete)
        {
            return;
        }
        time_left -= Time.deltaTime;
        if (time_left <= 0)
        {
            time_left = 0;
            is_time_up = true;
            Time.timeScale = 0;
            GetComponent<GameManager>().ActivePanel(1);
        }
        time_text.text = string.Format("{0:00}:{1:00}", (int)time_left / 60, (int)time_left % 60);
    }

    public void ResetTime(int seconds)
    {
        time_left = seconds;
        is_time_up = false;
    }
}
