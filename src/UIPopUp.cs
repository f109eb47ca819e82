using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopUp : MonoBehaviour {

	public GameObject popup;
	public Button button;
	public Text label;

	/// <summary>
	/// Input stays disabled until HideMessage; both calls are skipped when no PlayerController
	/// exists.
	/// </summary>
	public void ShowMessage(string message) {
		if ((bool)(PlayerController.Instance)) {
			PlayerController.Instance.DisableInput ();
		}
		label.text = message;
		popup.gameObject.SetActive (true);
		popup.gameObject.GetComponent<UIFaceCamera> ().SetFacingCamera ();
	}

	/// <summary>
	/// OnAccept is added to the button and not removed here, so it also runs for later messages.
	/// </summary>
	public void ShowMessage(string message, UnityAction OnAccept) {
		ShowMessage (message);
		button.onClick.AddListener (OnAccept);
	}

	public void HideMessage() {
		if ((bool)(PlayerController.Instance)) {
			PlayerController.Instance.EnableInput ();
		}
		popup.gameObject.SetActive (false);
	}

}
