/*
 * Runs the intro before the game. StartInitScene sends the rig travelling toward a random
 * Well-tagged object and, after a short delay, lets Update end the intro on a click, Fire1, a
 * controller click or a timeout. LaunchGame restores the rig's position, rotation and head
 * tracking and turns the camera toward the Player. After a pause it disables this component,
 * enables ChapterRotator and raises OnGameCanStart.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AutomaticRotationFacingTarget))]
public class InitSceneController : MonoBehaviour
{
    public static event System.Action OnInitSceneStart;
    public static event System.Action OnInitSceneEnd;
    public static event System.Action OnGameCanStart;

    public float waitForEnablingInput = 1f;
    public float waitingIntroTime = 5f;
    public float waitingToStartTime = 2f;
    public Camera gameCamera;

    public UIFaceCamera faceCamera;

    private AutomaticRotationFacingTarget rotator;
    private GvrHead head;

    private Vector3 originalPosition;

    private bool enableInput;

    private float timeCounter;

    public void StartInitScene()
    {
        enableInput = false;

        GameObject[] wellGOs = GameObject.FindGameObjectsWithTag("Well");
        int randomIndex = Random.Range(0, wellGOs.Length);
        // Needs at least one object tagged Well, since the index is taken from that array.
        GameObject wellGO = wellGOs[randomIndex];

        rotator = GetComponent<AutomaticRotationFacingTarget>();
        rotator.Target = wellGO.transform;
        rotator.StartTravelling();

        timeCounter = 0f;

        if (OnInitSceneStart != null)
        {
            OnInitSceneStart();
        }

        // Input turns on after waitForEnablingInput seconds; until then Update ignores clicks and
        // the timeout.
        StartCoroutine(EnableInput());
    }

    private IEnumerator EnableInput()
    {
        yield return new WaitForSeconds(waitForEnablingInput);
        enableInput = true;
    }

    private IEnumerator LaunchGame()
    {
        transform.position = originalPosition;
        transform.rotation = Quaternion.identity;

        head.trackRotation = true;
        head.trackPosition = true;

        // Disabled here so Update cannot start LaunchGame a second time during the wait.
        enableInput = false;

        if (OnInitSceneEnd != null)
        {
            OnInitSceneEnd();
        }

        SetCameraFacingStartingPoint();

        if( faceCamera ) {
            faceCamera.gameObject.SetActive( true );
        }

        yield return new WaitForSeconds(waitingToStartTime);

        // Disabling the component stops Update, while this coroutine still runs on to enable the
        // chapter rotator and raise the event.
        this.enabled = false;

        GetComponent<ChapterRotator>().enabled = true;

        if (OnGameCanStart != null)
        {
            OnGameCanStart();
        }
   
    }

    private void SetCameraFacingStartingPoint()
    {
        FaceTarget faceTarget = GetComponentInParent<FaceTarget>();
        faceTarget.target = GameObject.FindGameObjectWithTag("Player").transform;
        faceTarget.enabled = true;
        faceTarget.LookIt();
    }

    void Awake()
    {
        enableInput = false;
        originalPosition = transform.position;
        head = gameCamera.GetComponent<GvrHead>();
    }

    void Update()
    {
        if (!enableInput)
        {
            return;
        }

        // The timer runs only once input is enabled, so with the defaults the intro ends by itself
        // about 1 + 5 = 6 s after StartInitScene.
        timeCounter += Time.deltaTime;

        if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Fire1") || GvrController.ClickButtonUp || waitingIntroTime < timeCounter )
        {
            rotator.StopTravelling();
            gameCamera.transform.localPosition = Vector3.zero;
            StartCoroutine(LaunchGame());
        }

    }

    public static void ClearEvents()
    {
        OnGameCanStart = null; OnInitSceneStart = null; OnInitSceneEnd = null;
    }

}
