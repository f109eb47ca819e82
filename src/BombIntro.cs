/*
 * Keeps the intro images and cloud UI hidden until the bomb explodes. It then shows one of two
 * warnings, chosen by the saved death flag, and when that warning finishes it reveals the intro
 * images.
 */
using UnityEngine;

public class BombIntro : MonoBehaviour {

	public BombController bombController;

	public GameObject introImagesGO;

	public GameObject cloudUI;

	public FreeVersionWarning freeVersionWarning;

	public YouWereDeadWarning deadWarning;

	void Start () {
		introImagesGO.SetActive(false);
		cloudUI.SetActive(false);
		bombController.gameObject.SetActive(true);
		bombController.OnExplosion += ShowMenu;
	}

	void ShowMenu()
	{
		DisableColliders();
		cloudUI.SetActive(true);
		if(SaveGameMgr.WasPlayerDead())
		{
			// Only the warning that is shown gets OnMenuStart attached, so only that warning
			// finishing opens the menu.
			deadWarning.OnWarningFinished += OnMenuStart;
			deadWarning.ShowWarning();
		}
		else
		{
			freeVersionWarning.OnWarningFinished += OnMenuStart;
			freeVersionWarning.ShowWarning();
		}
	}

	void OnMenuStart()
	{
		introImagesGO.SetActive(true);	
		StartCoroutine(RALNEZO.TimeHelp.DelayAction(DisableColliders, 1f));
	}

	void DisableColliders()
	{
		gameObject.GetComponent<Collider>().enabled = false;
	}
}
