/*
 * Pops up a life or star icon whose label steps from one below the new total to the total, driven
 * by player events and shown only between game start and game over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInfo : MonoBehaviour {

	public enum EType {
		STARS,
		LIVES
	}

	public Image image;
	public Sprite lives;
	public Sprite stars;
	public Text label;

	bool canBeShown;

	public void ShowAchievement(EType type, int number) {
		StartCoroutine (Got (type, number));
	}

	IEnumerator Got(EType type, int number) {
		// Totals of zero or less show nothing; canBeShown is read once before the first wait, so a
		// game over mid-pop-up doesn't cut it short.
		if (number > 0) {
			if (canBeShown) {
				switch (type) {
				case EType.LIVES:
					image.sprite = lives;
					break;
				case EType.STARS:
					image.sprite = stars;
					break;
				}
				yield return new WaitForSeconds (.25f);
				image.gameObject.SetActive (true);
				UIFaceCamera faceCamera = image.GetComponent<UIFaceCamera> ();
				if (faceCamera != null) {
					faceCamera.SetFacingCamera ();
				}
				// For a total of 3, the label shows 2 for half a second, then 3 for 1.5 seconds
				// before the icon hides.
				int previousNumber = number - 1;
				label.text = previousNumber.ToString ();

				yield return new WaitForSeconds (.5f);

				label.text = number.ToString ();

				yield return new WaitForSeconds (1.5f);
				image.gameObject.SetActive (false);
			}
		}
	}

	void Awake() {
		// Life and star handlers are attached once; they show nothing until a game has started.
		PlayerController.OnGameStart += () => {
			canBeShown = true;
		};
		PlayerController.OnGetLife += (int lives) => {
			ShowAchievement (EType.LIVES, lives);
		};
		PlayerController.OnStarsChange += (int stars) => {
			ShowAchievement (EType.STARS, stars);
		};
		PlayerController.OnGameOver += () => {
			canBeShown = false;
		};
	}
}
