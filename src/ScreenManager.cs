/*
 * Drives full-view fades through one VRCameraFade, with three images: the between-levels image,
 * the end image and the fail image. The named helpers pass one of these to FadeOut or FadeIn,
 * which show the image, face it to the camera, hide the help arrow and then start the fade.
 * StartScreenManager hides all three images and shows the help arrow once the game starts.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class ScreenManager : MonoBehaviour {

    public Image fadeImage;
    public Image endImage;
    public Image failImage;
    public VRCameraFade fader;
    public GameObject helpArrowGO;
    public float onStartFadeInTime = 2;
    public void HideArrows()
    {
        helpArrowGO.SetActive(false);
    }
    
    public void FadeOutFailImage(float fadeOutTime, System.Action OnFadeComplete = null)
    {
        FadeOut(failImage, fadeOutTime, OnFadeComplete);
    }
    public void FadeInFailImage(float fadeInTime, System.Action OnFadeComplete = null)
    {
        FadeIn(failImage, fadeInTime, OnFadeComplete);
    }


    public void FadeOutBetweenImage(float fadeOutTime, System.Action OnFadeComplete = null)
    {
        FadeOut(fadeImage, fadeOutTime, OnFadeComplete);
    }
    public void FadeInBetweenImage(float fadeInTime, System.Action OnFadeComplete = null)
    {
        FadeIn(fadeImage, fadeInTime, OnFadeComplete);
    }

    public void FadeOutEndImage(float fadeOutTime, System.Action OnFadeComplete = null)
    {
        FadeOut(endImage, fadeOutTime, OnFadeComplete);
    }
    public void FadeInEndImage(float fadeInTime, System.Action OnFadeComplete = null)
    {
        FadeIn(endImage, fadeInTime, OnFadeComplete);
    }



    /// <summary>
    /// The image is activated before the fade so the fader animates a visible object.
    /// </summary>
    public void FadeOut(Image image, float fadeOutTime, System.Action OnFadeComplete = null)
    {
        image.gameObject.SetActive(true);
        // An image with a UIFaceCamera is moved in front of the camera before fading.
        UIFaceCamera uiCamera = image.GetComponent<UIFaceCamera>();
        if (uiCamera != null)
        {
            uiCamera.SetFacingCamera();
        }
        // The help arrow is hidden during every fade.
        helpArrowGO.SetActive(false);

        fader.FadeImage = image;
        // The fader drops its handlers when a fade completes, so each callback runs once, for
        // this fade; a null callback adds nothing.
        fader.OnFadeComplete += OnFadeComplete;
        fader.FadeOut(fadeOutTime, true);
    }

    public void FadeIn(Image image, float fadeInTime, System.Action OnFadeComplete = null)
    {
         image.gameObject.SetActive(true);
         UIFaceCamera uiCamera = image.GetComponent<UIFaceCamera>();
        if (uiCamera != null)
        {
            uiCamera.SetFacingCamera();
        }
        helpArrowGO.SetActive(false);

        fader.FadeImage = image;
        // As in FadeOut, the callback is added for this fade only.
        fader.OnFadeComplete += OnFadeComplete;
        fader.FadeIn(fadeInTime, true);

    }

    public void StartLevelFadeIn()
    {

        // No callback is passed, so the level starts fading in with nothing run at the end.
        FadeInBetweenImage(onStartFadeInTime);

    }

    void ActivateHelpArrow()
    {
        // This check stops the flicker from restarting when the game start is raised again while
        // the arrow is already shown.
        if (!helpArrowGO.activeSelf)
        {

            helpArrowGO.SetActive(true);
            helpArrowGO.GetComponent<HelpArrowBehavior>().LaunchFlickering();
        }
    }

    void DeactivateScreen()
    {
        // This hides whichever image the fader used last.
        fader.FadeImage.gameObject.SetActive(false);
    }
    
    public void StartScreenManager()
    {
        // The handler is added to a static event, so each call adds another subscription.
        PlayerController.OnGameStart += ActivateHelpArrow;

        fadeImage.gameObject.SetActive(false);
        endImage.gameObject.SetActive(false);
        failImage.gameObject.SetActive(false);

        helpArrowGO.SetActive(false);
    }

}
