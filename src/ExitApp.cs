/*
 * Quits the application whenever the Cancel button or the Escape key is pressed.
 */
using UnityEngine;

public class ExitApp : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetButtonDown("Cancel") || Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Exit App");
            Application.Quit();			
        }
    }
}
