/*
 * Loads the scene that follows this one in build order, as soon as this scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(Load());
	}

	
	IEnumerator Load()
	{
		// Waiting until the end of the frame lets this scene draw once before the next scene is
		// loaded.
		yield return new WaitForEndOfFrame();

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}
}
