using UnityEngine;
using UnityEngine.UI;

public class FailScreen : MonoBehaviour {
    public RestartWarning warning;
    public ScreenManager screenManager;
    public UIPopUp uiPopup;
    public Text popupMsgLabel;
    public Text nextButtonLabel;
    public Text restartButtonLabel;
    public Text priceLabel;

    PlayerController playerController;
    System.Action onLivesBought;
    public PlayerController PlayerController { set { playerController = value; } }

	public void PayForCheckpoint()
	{
		// The handler of an earlier try is replaced, and it runs once, so a purchase restores
		// lives and shows the popup once.
		IAPManager.OnPurchaseComplete -= onLivesBought;
		onLivesBought = () =>
		{
			IAPManager.OnPurchaseComplete -= onLivesBought;
			// Lives and alive state are restored before the popup, so progress is set even if the
			// popup is closed early.
			playerController.Lives = SaveGameMgr.RESTART_LIVES;
			SaveGameMgr.SetPlayerAlive();

			uiPopup.ShowMessage("The buy was succesful", RestartFromCheckpoint);
		};
		IAPManager.OnPurchaseComplete += onLivesBought;
			IAPManager.Instance.Purchase(IAPManager.LIVES_PRODUCT);
	}

	// Also run when the restart warning's lives are bought: the fail image fades in, is hidden, and
	// only then does the level restart from the checkpoint with the saved lives.
	void RestartFromCheckpoint()
	{
		screenManager.FadeInFailImage(0.25f, () =>
		{
			screenManager.failImage.gameObject.SetActive(false);
			playerController.RestartLevelFromCheckpoint(() =>
			{
				playerController.StartGame();
			});
		});
	}
	public void RestartLevel()
	{
		warning.ShowWarning();
	}

    void Start()
    {
		// Needs the store product loaded before Start, or GetProduct can give null.
		priceLabel.text = IAPManager.Instance.GetProduct(IAPManager.LIVES_PRODUCT).metadata.localizedPriceString;

        nextButtonLabel.text = "+5 extra lives";
        popupMsgLabel.text = "To continue the game buy more lives";
        restartButtonLabel.text = "Restart Game";
        warning.OnWarningFinished += RestartFromCheckpoint;
    }



}
