/*
 * Shows a chapter entry on the map that fades the camera out and loads sceneToLoad when clicked,
 * but only if the saved star total reaches neededStars and the player is not marked dead. Pointer
 * click, enter and exit events log a message and call Clicked, Selection or Deselection. Selection
 * and Deselection start or stop a SelectionEffect on the same object when one is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ChapterMapButton : VRInteractiveItem, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public string sceneToLoad;
    public int neededStars;

    int stars;

    /// <summary>
    /// stars is filled in Start, so before that it is 0; for example, with neededStars 12 and 10
    /// saved stars, the button stays locked.
    /// </summary>
    public bool IsUnlocked => neededStars <= stars;

    public virtual void Clicked ()
	{
        if (IsUnlocked && !SaveGameMgr.WasPlayerDead() )
        {
            // Initiate fade and listen for completion.
            VRCameraFade fade = Camera.main.GetComponent<VRCameraFade>();
            fade.FadeImage = fade.defaultImage;
            fade.FadeOut (true);
			// The scene load is subscribed after FadeOut has started and runs when the fader
			// reports completion.
			fade.OnFadeComplete += () => SceneManager.LoadScene(sceneToLoad);
        }
	}

	private void Selection()
	{
        // The effect is skipped only when both conditions hold: the button is locked and the
        // player was dead.
        if (!IsUnlocked && SaveGameMgr.WasPlayerDead())
            return;
        SelectionEffect selectionEffect = GetComponent<SelectionEffect>();
        if (selectionEffect)
        {
            selectionEffect.StartEffect();
        }
    }

	private void Deselection()
	{
        if (!IsUnlocked && SaveGameMgr.WasPlayerDead())
            return;
        SelectionEffect selectionEffect = GetComponent<SelectionEffect>();
        if (selectionEffect)
        {
            selectionEffect.StopEffect();
        }
    }

    // Start is called just before any of the Update methods is called the first time.
    void Start()
    {
        // The total is read once, so stars earned later in the scene do not unlock the button.
        stars = SaveGameMgr.GetTotalStars();
    }



    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Click");
        Clicked();

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Enter");
        Selection();

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Debug.Log("Exit");
        Deselection();

    }
}
