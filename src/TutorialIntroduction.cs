/*
 * Runs a tutorial that the player clicks through. Start hides every prop and stacks seven step
 * coroutines. After the screen fade it starts the first step and enables input. Each click stops
 * the running step and starts the next one. When the stack is empty, EndTutorial starts the screen
 * manager and the init scene, then disables this component. A tutorial that was completed before
 * is skipped for the chapter selection scene, unless it is forced or opened from the tutorial menu
 * button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RALNEZO;
using UnityEngine.SceneManagement;

public class TutorialIntroduction : MonoBehaviour {

    public bool forceTutorial = false;

    public Text message;
    public Text skipMessage;
    public GameObject flushyFish;
    public GameObject gelatineCanon;
    public GameObject controller;
    public GameObject touchpad;
    public GameObject flushyShot;
    public GameObject arrowTuto;
    public TutorialShooting shooting;
    public ScreenManager screenManager;
    public InitSceneController initSceneController;


    Stack<IEnumerator> tutoCoroutines;
    IEnumerator currentTutorial;

    bool activeInput = false;

    void Start () 
    {
        // No return follows LoadScene, so the rest of Start still runs before the scene changes.
        // The flag is cleared so that it bypasses the skip for one visit only.
        if(SaveGameMgr.IsTutorialComplete() && !forceTutorial && !TutorialMenuButton.comingFromMenu) 
            SceneManager.LoadScene("chapterSelection");
        TutorialMenuButton.comingFromMenu = false;
        activeInput = false;
        message.gameObject.SetActive(true);
        message.text = "TUTORIAL";
        skipMessage.gameObject.SetActive(true);
        flushyFish.gameObject.SetActive(false);
        gelatineCanon.gameObject.SetActive(false);
        controller.gameObject.SetActive(false);
        touchpad.gameObject.SetActive(false);
        flushyShot.gameObject.SetActive(false);
        arrowTuto.gameObject.SetActive(false);

        // A stack is last-in, first-out, so the steps are pushed in reverse. IntroducingFlushy,
        // pushed last, runs first, and IntroducingLetsPlay runs last.
        tutoCoroutines = new Stack<IEnumerator>();
        tutoCoroutines.Push(IntroducingLetsPlay());
        tutoCoroutines.Push(IntroducingArrow());
        tutoCoroutines.Push(IntroducingShooting());
        tutoCoroutines.Push(IntroducingTouchpad());        
        tutoCoroutines.Push(IntroducingController());
        tutoCoroutines.Push(IntroducingGelatineCanon());  
        tutoCoroutines.Push(IntroducingFlushy());
        // Input stays off until this fade callback pops the first step, so clicks during the fade
        // cannot skip ahead.
        screenManager.FadeInBetweenImage(screenManager.onStartFadeInTime, ()=> {
            currentTutorial = tutoCoroutines.Pop();
            StartCoroutine( currentTutorial );
            activeInput = true;
            screenManager.helpArrowGO.SetActive(false);
        });        
    }

    void Update()
    {
        if (!activeInput)
            return;
        // A mouse click, the Fire1 button or a release of the Daydream controller's click button
        // each advance one step.
        if(Input.GetMouseButtonDown(0) || Input.GetButtonDown("Fire1") || GvrController.ClickButtonUp) 
        {
            NextTutorial();
        }
    }

    IEnumerator IntroducingFlushy()
    {
        // A click within this half second stops the step before Flushy or the message appear.
        yield return new WaitForSeconds(0.5f);
        message.gameObject.SetActive(true);        
        message.text = "This is Flushy!";
        flushyFish.gameObject.SetActive(true);       
        flushyFish.GetComponent<Animator>().SetBool("loadingIdle", true);
        yield return null;
    }

    IEnumerator IntroducingGelatineCanon()
    {
        flushyFish.gameObject.SetActive(false);        
        message.text = "This is a Gelatine Cannon!";
        gelatineCanon.gameObject.SetActive(true);
        yield return null;
    }

    IEnumerator IntroducingController()
    {        
        gelatineCanon.gameObject.SetActive(false);
        message.text = "This is your controller!";
        controller.gameObject.SetActive(true);
        yield return null;
    }

    IEnumerator IntroducingTouchpad()
    {
        controller.gameObject.SetActive(false);
        message.text = "By moving your finger left to right you can rotate the world!";
        touchpad.gameObject.SetActive(true);
        yield return null;
    }

    IEnumerator IntroducingShooting()
    {
        touchpad.gameObject.SetActive(false);
        message.text = "Don't ask why, but Flushy needs to use the cannons to reach the well!";        
        shooting.StartTuto();
        yield return null;
    }

    IEnumerator IntroducingArrow()
    {
        // Deactivating the shooting object also stops the cannon coroutines that StartTuto began
        // on it.
        shooting.gameObject.SetActive(false);
        message.text = "This arrow will help you find Flushy!";
        arrowTuto.SetActive(true);
        SpriteRenderer arrowRenderer = arrowTuto.GetComponent<SpriteRenderer>();
        float initAlpha, endAlpha, currentPerc, speed;
        initAlpha = 0f; endAlpha = 1f;
        currentPerc = 0f;
        speed = MotionEqHelp.Speed(1f, 0.75f);
        // This loop never ends by itself; the step ends only when NextTutorial stops the
        // coroutine. Each pass ramps alpha until currentPerc reaches 1, then the ends swap.
        while(true)
        {
            do {
                currentPerc += speed * Time.deltaTime;
                float currentAlpha = Mathf.Lerp(initAlpha, endAlpha, Mathf.Clamp01(currentPerc));
                Color arrowColor = arrowRenderer.color;
                arrowColor.a = currentAlpha;
                arrowRenderer.color = arrowColor;
                yield return null;
            } while (currentPerc < 1f); 

            Utils.Swap(ref initAlpha, ref endAlpha);            
            currentPerc = 0f;
        }
    }

    IEnumerator IntroducingLetsPlay()
    {
        arrowTuto.SetActive(false);
        message.text = "Lets play!";
        // Turns back on the help arrow that the fade callback in Start turned off.
        screenManager.helpArrowGO.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// The fade callback pops the first of seven steps. The next six clicks reach
    /// IntroducingLetsPlay, and the seventh click calls EndTutorial.
    /// </summary>
    void NextTutorial()
    {
        if(currentTutorial != null) 
        {
            StopCoroutine(currentTutorial);            
        }

        if(tutoCoroutines.Count > 0)
        {
            currentTutorial = tutoCoroutines.Pop();
            StartCoroutine(currentTutorial);
        }
        else
        {
            EndTutorial();
        }
    }

    void EndTutorial()
    {
        screenManager.StartScreenManager();
        screenManager.FadeInBetweenImage(screenManager.onStartFadeInTime, null);
        initSceneController.StartInitScene();
        message.gameObject.SetActive(false);
        skipMessage.gameObject.SetActive(false);
        flushyFish.gameObject.SetActive(false);
        gelatineCanon.gameObject.SetActive(false);
        controller.gameObject.SetActive(false);        
        flushyShot.gameObject.SetActive(false);
        arrowTuto.gameObject.SetActive(false);
        // Disabling the component stops Update. activeInput is also cleared, so no further click
        // reaches NextTutorial.
        this.enabled = false;
        activeInput = false;
    }
}
