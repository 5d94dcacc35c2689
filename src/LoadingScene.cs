/*
 * Starts loading the next scene in build order asynchronously as soon as this scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingScene : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
        yield return Application.LoadLevelAsync(Application.loadedLevel + 1);
	}
}
