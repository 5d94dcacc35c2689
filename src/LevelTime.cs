/*
 * Adds up scaled frame time from Start and, when asked, writes it as minutes and seconds into two
 * text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTime : MonoBehaviour {

    public float time;
    public Text[] time_text;
    string timeFormat;
	// Use this for initialization
	void Start () 
    {
        time = 0;
	}
	
	// Update is called once per frame
	void Update () 
    {
        time = time + Time.deltaTime;
	}

    public void LevelCompleteTime()
    {
        // For example, 125.7 s gives 2 minutes and 5 seconds, shown as "02 : 05".
        int minutes = (int)(time / 60f);
        int seconds = (int)(time % 60);

        timeFormat = string.Format("{0:00} : {1:00}", minutes, seconds);

        time_text[0].text = timeFormat;
        time_text[1].text = timeFormat;
    }
}
