using UnityEngine;
using UnityEngine.UI;

public class YouWereDeadWarning : MonoBehaviour {

	public event System.Action OnWarningFinished;

	public Text message;
	public RemoveHeadsetWarning removeHeadsetWarning;
	public GameObject blockerGO;

	private string m_message = "You run out of lives.\n\nIn the free version you need to buy more lives to not lose the progression.\n\nThe full game doesn't have any restriction.";
	private System.Action m_openStorePage;
	private System.Action m_onLivesBought;

	/// <summary>
	/// The blocker closes only after a successful lives purchase or once the restart fade
	/// completes.
	/// </summary>
	public void ShowWarning() {
		blockerGO.SetActive (true);
		gameObject.SetActive (true);
		gameObject.GetComponent<UIFaceCamera> ().SetFacingCamera ();
		message.text = m_message;
	}

	public void OpenFlushyFishVR() {
		// The handler of an earlier press is replaced, so the page opens once.
		removeHeadsetWarning.OnTimerEnd -= m_openStorePage;
		m_openStorePage = () => {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.FlushyFishVR");
		};
		removeHeadsetWarning.OnTimerEnd += m_openStorePage;
		removeHeadsetWarning.Show ("The Play Store is opening, please remove the phone from your headset");
	}

	public void PlayFreeVersion() {
		// Wipes every PlayerPrefs key; the fade callback writes the tutorial flag again before
		// chapter selection loads.
		PlayerPrefs.DeleteAll ();
		VRStandardAssets.Utils.VRCameraFade cameraFade = Camera.main.GetComponent<VRStandardAssets.Utils.VRCameraFade> ();
		cameraFade.FadeImage = cameraFade.defaultImage;
		cameraFade.OnFadeComplete += () => {
			blockerGO.SetActive (false);
			SaveGameMgr.SaveTutorialComplete();
			LevelSelectionManager.GoToChapterSelection ();
		};
		cameraFade.FadeOut (.3f);
	}

	/// <summary>
	/// The warning and blocker close only when OnPurchaseComplete fires; an error or refund leaves
	/// both open. The handler of an earlier try is replaced, and it runs once.
	/// </summary>
	public void BuyMoreLives() {
		IAPManager.OnPurchaseComplete -= m_onLivesBought;
		m_onLivesBought = () => {
			IAPManager.OnPurchaseComplete -= m_onLivesBought;
			SaveGameMgr.SetPlayerAlive();
			SaveGameMgr.SaveTotalLives(SaveGameMgr.RESTART_LIVES);
			blockerGO.SetActive (false);
			if (OnWarningFinished != null) {
				OnWarningFinished ();
			}
			gameObject.SetActive (false);
		};
		IAPManager.OnPurchaseComplete += m_onLivesBought;
		
		IAPManager.Instance.Purchase (IAPManager.LIVES_PRODUCT);
	}
}
