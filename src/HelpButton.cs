using UnityEngine;
using VRStandardAssets.Utils;

public class HelpButton : VRInteractiveItem
{
	public ImagesBehavior imagesController;

    // Start is called just before any of the Update methods is called the first time.
    void Start()
	{
		OnClick += Clicked;
	}

	void Clicked()
	{
		// Null means nothing runs after the image is sent back.
		imagesController.SendImageBack(null);
		imagesController.blocker.SetActive(false);
	}
}
