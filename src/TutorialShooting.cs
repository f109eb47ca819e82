/*
 * Plays a looping cannon shot for the tutorial. The cannon squashes to zero height and its
 * particles turn on. Flushy then flies toward the well while the cannon springs back. The
 * particles turn off, and after three seconds the cycle repeats. StartTuto activates the object
 * first, because Unity cannot start a coroutine on an inactive GameObject.
 */
using UnityEngine;
using System.Collections;

using RALNEZO;

public class TutorialShooting : MonoBehaviour 
{
    public Transform wellTrans;
    public Transform flushyTrans;
    public Transform canonTrans;
    public GameObject canonParticles;

    public void StartTuto()
    {
        gameObject.SetActive(true);
        StartCoroutine(StartShootAnim());
    }

    IEnumerator StartMovingFlushy()
    {
        flushyTrans.gameObject.SetActive(true);
        flushyTrans.GetComponent<Animator>().SetBool("fire", true);
        float animationSpeed = MotionEqHelp.Speed(1f, 2f);
        float t = 0f;
        // The path lerps between the particles' and the well's local positions and writes them
        // into Flushy's local position.
        Vector3 initPos = canonParticles.transform.localPosition;
        Vector3 endPos = wellTrans.localPosition;
        // Because the test is <=, t goes past 1 and clamps, so Flushy lands exactly on endPos
        // before it is hidden.
        while(t <= 1f)
        {
            t += animationSpeed * Time.deltaTime;
            flushyTrans.localPosition = Vector3.Lerp(initPos, endPos, Mathf.Clamp01(t));
            yield return null;
        }
        flushyTrans.gameObject.SetActive(false);
    }

    IEnumerator StartShootAnim()
    {
        Vector3 initScaleAnim = canonTrans.transform.localScale;
        Vector3 endScaleAnim = initScaleAnim;
        endScaleAnim.y = 0f;
        while(true)
        {
            float animationSpeed = MotionEqHelp.Speed(1f, 0.25f);
            canonParticles.SetActive(true);
            float t = 0f;
            while(t <= 1f)
            {
                t += animationSpeed * Time.deltaTime;
                canonTrans.localScale = Vector3.Lerp(initScaleAnim, endScaleAnim, Mathf.Clamp01(t));
                yield return null;
            }
            // The flight runs alongside the spring-back. If it is still running after the
            // three-second wait, StopCoroutine ends it, and Flushy stays visible where it stopped.
            Coroutine flushyCoroutine = StartCoroutine(StartMovingFlushy());
            animationSpeed = MotionEqHelp.Speed(1f, 0.5f);
            t = 0f;
            // The swap makes the second loop grow from zero height back to the original scale. The
            // later swap restores the order for the next cycle.
            Utils.Swap(ref initScaleAnim, ref endScaleAnim);
            while(t <= 1f)
            {
                t += animationSpeed * Time.deltaTime;
                canonTrans.localScale = Vector3.Lerp(initScaleAnim, endScaleAnim, Mathf.Clamp01(t));
                yield return null;
            }
            Utils.Swap(ref initScaleAnim, ref endScaleAnim);
            canonParticles.SetActive(false);
            yield return new WaitForSeconds(3f);
            StopCoroutine(flushyCoroutine);
        }
    }
}
