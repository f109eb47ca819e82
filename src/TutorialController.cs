/*
 * At Start, shows the tip text and fills it and the button label with one of two fixed message
 * pairs. The menu pair is used when LevelSelectionManager.IsInMenu is true, and the in-level pair
 * otherwise.
 */
using UnityEngine;

using RALNEZO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialController : MonoBehaviour 
{    
    public Text tipText, clickButtonText;
    public int starsToStopShowinThis = 3;

    void Start() 
    {
        tipText.gameObject.SetActive(true);
        if(LevelSelectionManager.IsInMenu())
        {
            tipText.text = "Look at the levels to select them!";
            clickButtonText.text = "Click to select a level";
        }
        else
        {
            tipText.text = "Follow the arrow to find\nthe canon where you are!";
            clickButtonText.text = "Click to shoot the canon";
        }
    }    
}
