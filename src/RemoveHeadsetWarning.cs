/*
 * Shows a message with a countdown from timeToRemoveHeadset, then fades the main camera out and,
 * once the fade completes, hides itself and raises OnTimerEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RemoveHeadsetWarning : MonoBehaviour {
	
	public Text message;
	public Text timeText;

	public event System.Action OnTimerEnd;

	private float timer;

	public float timeToRemoveHeadset = 5f;

	public void Show(string message) {
		this.message.text = message;
		gameObject.SetActive (true);
		gameObject.GetComponent<UIFaceCamera> ().SetFacingCamera ();
		timer = timeToRemoveHeadset;
		// A second Show starts the countdown again instead of running a second one beside it.
		StopAllCoroutines ();
		StartCoroutine (OpenPlayStoreCoroutine());
	}

	private IEnumerator OpenPlayStoreCoroutine() {
		while(timer > 0){
			timeText.text = "Opening in... " + timer;
			yield return new WaitForSeconds (1f);
			// With the default 5 the label reads 5, 4, 3, 2, 1, then 0 after the loop; a start of
			// 2.5 ends showing -0.5.
			timer--;
		}
		timeText.text = "Opening in... " + timer;
		VRStandardAssets.Utils.VRCameraFade cameraFade = Camera.main.GetComponent<VRStandardAssets.Utils.VRCameraFade> ();
		// With no fade component on the main camera, the warning stays shown and OnTimerEnd never
		// fires.
		if (cameraFade) {
			cameraFade.FadeImage = cameraFade.defaultImage;
			cameraFade.FadeOut (1f);
			cameraFade.OnFadeComplete += () => {
				gameObject.SetActive(false);
				if(OnTimerEnd != null){
					OnTimerEnd();
				}
			};
		}
	}
}
