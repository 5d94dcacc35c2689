/*
 * A parking spot that counts how many of its two trigger children currently report a match, and
 * acts when both do. The action depends on the object's own name: "Attach" disables the controls,
 * "UnLoad" starts unloading and enables the next spot, and "Parking" shows completion panel 3. A
 * spot with no next_parking sets the static game_complete.
 */
using UnityEngine;

public class Parking : MonoBehaviour {

    public GameObject next_parking;
    GameManager manager;
    TargetsHandling targets;
    int count;
    public static bool game_complete;

	// Use this for initialization
	void Start () 
    {
        manager = GameObject.Find("EventHandling").GetComponent<GameManager>();
        targets = GameObject.Find("EventHandling").GetComponent<TargetsHandling>();
        game_complete = false;
	}
	
	/// <summary>
	/// Each trigger adds 1 on entry and subtracts 1 on exit, so count reaches 2 only while front
	/// and back are in place together.
	/// </summary>
	public void CheckParking(bool value)
    {
        if (value)
        {
            count++;
        }
        else
        {
            count--;
        }
        if (count == 2)
        {
            if (next_parking == null)
            {
                game_complete = true;
            }

            if (name == "Attach")
            {
                manager.ControlsActiveDeactive(false);
            }
            else if (name == "UnLoad")
            {
                manager.UnLoadCars();
                ActiveNextParking();
            }
            else if (name == "Parking")
            {
                manager.ActivePanel(3);
            }
        } 
	}

    public void ActiveNextParking()
    {
        // This spot is destroyed after enabling the next one, if any, so it cannot fire again.
        if (next_parking != null)
        {
            next_parking.SetActive(true);
        }
        Destroy(gameObject);
    }
}
