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
		if (PlayerController.Instance) {
			PlayerController.Instance.DisableInput ();
		}
		label.text = message;
		popup.gameObject.SetActive (true);
		popup.gameObject.GetComponent<UIFaceCamera> ().SetFacingCamera ();
	}

	/// <summary>
	/// OnAccept runs once, on the accept of this message: its listener removes itself from the button.
	/// </summary>
	public void ShowMessage(string message, UnityAction OnAccept) {
		ShowMessage (message);
		UnityAction acceptOnce = null;
		acceptOnce = () => {
			button.onClick.RemoveListener (acceptOnce);
			OnAccept ();
		};
		button.onClick.AddListener (acceptOnce);
	}

	public void HideMessage() {
		if (PlayerController.Instance) {
			PlayerController.Instance.EnableInput ();
		}
		popup.gameObject.SetActive (false);
	}

}
