// Stand-in for the vehicle asset's audio component: the scripts only switch it off.
using UnityEngine;

namespace EVP
{
    public class VehicleAudio : MonoBehaviour { }
}
