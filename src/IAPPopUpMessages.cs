/*
 * Shows each purchase error, refund or completion from the purchase manager as a pop-up message.
 */
using UnityEngine;

public class IAPPopUpMessages : MonoBehaviour {

	public UIPopUp popup;

	void Awake () {
		IAPManager.OnPurchaseError += (message) => {
			popup.ShowMessage(message);
		};
		IAPManager.OnPurchaseRefunded += () => {
			popup.ShowMessage("Your purchase has been refunded");
		};
		IAPManager.OnPurchaseComplete += () => {
			popup.ShowMessage("Purchase succesful!");
			// A completion also revives the player and resets saved lives to the restart count.
			SaveGameMgr.SetPlayerAlive();
			SaveGameMgr.SaveTotalLives(SaveGameMgr.RESTART_LIVES);
		};
	}
}
