using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(InitSceneController))]
public class StartLevel : MonoBehaviour {

    // Screen manager: to manage images displayed when level starts or when level ends
    public ScreenManager screenManager; 

    void Start () {
      	// The screen manager is set up and the fade started before the init scene, which later
      	// lets the player start via its events.
      	screenManager.StartScreenManager ();
    	screenManager.FadeInBetweenImage(screenManager.onStartFadeInTime, null);
        GetComponent<InitSceneController>().StartInitScene();
    }
}
