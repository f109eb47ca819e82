using UnityEngine;
using UnityEngine.UI;

public class FreeVersionWarning : MonoBehaviour {

	public event System.Action OnWarningFinished;

	public Text message;
	public RemoveHeadsetWarning removeHeadsetWarning;
	public GameObject blockerGO;

	private string m_message = "This is the free version \nof Flushy Fish VR\n\nWhen you run out of lives, purchase extra lives\nto save your game or get\nthe full version!";
	private System.Action m_openStorePage;

	/// <summary>
	/// Blocker and warning open together; PlayFreeVersion closes both and then raises
	/// OnWarningFinished.
	/// </summary>
	public void ShowWarning() {
		blockerGO.SetActive (true);
		gameObject.SetActive (true);
		gameObject.GetComponent<UIFaceCamera> ().SetFacingCamera ();
		message.text = m_message;
	}

	public void OpenFlushyFishVR() {
		// The store page opens only after the countdown fade completes, leaving time to take the
		// phone out of the headset; the handler of an earlier press is replaced, so it opens once.
		removeHeadsetWarning.OnTimerEnd -= m_openStorePage;
		m_openStorePage = () => {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.FlushyFishVR");
		};
		removeHeadsetWarning.OnTimerEnd += m_openStorePage;
		removeHeadsetWarning.Show ("The Play Store is opening, please remove the phone from your headset");
	}

	public void PlayFreeVersion() {
		blockerGO.SetActive (false);
		gameObject.SetActive (false);
		if (OnWarningFinished != null) {
			OnWarningFinished ();
		}
	}
}
