using UnityEngine;

/// <summary>
/// This shows a level's third target once its cars are unloaded.
/// </summary>
public class TargetsHandling : MonoBehaviour {

    /// <summary>
    /// One marker per level, indexed by current_level like GameManager's arrays.
    /// </summary>
    public GameObject[] third_targets;

    public void SetThirdTarget()
    {
        third_targets[LevelSelection.current_level].SetActive(true);
    }
}
