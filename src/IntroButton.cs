/*
 * Intro button: on click, it sends the current image back, then shows the help image with its
 * appear animation.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;

public class IntroButton : VRInteractiveItem
{
	public ImagesBehavior imagesController;

	void Start()
	{
		OnClick += Clicked;
	}

	void Clicked()
	{
		// The help image is set only in the completion callback, after the send-back finishes.
		imagesController.SendImageBack(() =>
		{
			imagesController.SetHelpImage();
			imagesController.LaunchAppearAnimation();
		});
	}
}
