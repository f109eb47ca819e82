using UnityEngine;
using UnityEngine.UI;

public class RestartWarning : MonoBehaviour {

	public event System.Action OnWarningFinished;

	public Text message;
	public RemoveHeadsetWarning removeHeadsetWarning;

	private string m_message = "Are you sure? The saved game will be erased.\n\nWith the full version you don't have any restrictions!";
	private System.Action m_openStorePage;
	private System.Action m_onLivesBought;

	public void ShowWarning() {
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
		// Wipes every PlayerPrefs key, so the tutorial flag is written again in the fade callback
		// before chapter selection loads.
		PlayerPrefs.DeleteAll ();
		VRStandardAssets.Utils.VRCameraFade cameraFade = Camera.main.GetComponent<VRStandardAssets.Utils.VRCameraFade> ();
		cameraFade.FadeImage = cameraFade.defaultImage;
		// Listeners run after FadeOut finishes, so the scene change happens behind a fully faded
		// view.
		cameraFade.OnFadeComplete += () => {
			if (OnWarningFinished != null) {
				OnWarningFinished ();
			}
			SaveGameMgr.SaveTutorialComplete();
			LevelSelectionManager.GoToChapterSelection ();
		};
		cameraFade.FadeOut (.3f);
	}

	/// <summary>
	/// Lives are granted only when OnPurchaseComplete fires; on any other result this warning stays
	/// open. The handler of an earlier try is replaced, and it runs once.
	/// </summary>
	public void BuyLives() {
		IAPManager.OnPurchaseComplete -= m_onLivesBought;
		m_onLivesBought = () => {
			IAPManager.OnPurchaseComplete -= m_onLivesBought;
			SaveGameMgr.SetPlayerAlive();
			SaveGameMgr.SaveTotalLives(SaveGameMgr.RESTART_LIVES);
			
			if (OnWarningFinished != null) {
				OnWarningFinished ();
			}
			gameObject.SetActive(false);
		};
		IAPManager.OnPurchaseComplete += m_onLivesBought;
		
		IAPManager.Instance.Purchase (IAPManager.LIVES_PRODUCT);
	}
}
