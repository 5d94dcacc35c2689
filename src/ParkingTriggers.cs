/*
 * Trigger zones named "Front" or "Back" under a Parking object. Each one reports to its parent
 * when a collider with the same name is inside, and again when that collider leaves.
 */
using UnityEngine;

public class ParkingTriggers : MonoBehaviour {
    /// <summary>
    /// OnTriggerStay fires every physics step, so these flags make each entry report only once.
    /// </summary>
    bool is_front_park;
    bool is_back_park;
    Parking parking;

    void Start()
    {
        parking = this.transform.parent.transform.GetComponent<Parking>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.name == name)
        {
            if (name == "Front" && !is_front_park)
            {
                is_front_park = true;
                parking.CheckParking(true);
            }
            else if (name == "Back" && !is_back_park)
            {
                is_back_park = true;
                parking.CheckParking(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == name)
        {
            // An exit is reported without checking the flag, and the parent then lowers its count.
            if (name == "Front")
            {
                is_front_park = false;
                parking.CheckParking(false);
            }
            else if (name == "Back")
            {
                is_back_park = false;
                parking.CheckParking(false);
            }
        }
    }
}
