/*
 * Moves the touch sign back and forth between the two targets' local positions. Each leg takes
 * about one second of frame time, and the ends swap at each turn.
 */
using UnityEngine;

using RALNEZO;

public class TutorialTouchpad : MonoBehaviour {

    public Transform touchSign;
    public Transform initTarget;
    public Transform endTarget;

	Vector3 initPosition;
	Vector3 endPosition;
    float currentPerc;

	void Start () {
		initPosition = initTarget.localPosition;
		endPosition = endTarget.localPosition;
        currentPerc = 0f;
	}

	void Update () {
        if (currentPerc < 1f)
        {
            currentPerc += Time.deltaTime;
            // Vector3.Lerp clamps t, so a currentPerc above 1 still lands on the end. The next
            // frame snaps there, resets to 0 and swaps the ends.
            touchSign.localPosition = Vector3.Lerp(initPosition, endPosition, currentPerc);
        }
        else
        {
            touchSign.localPosition = Vector3.Lerp(initPosition, endPosition, 1f);
            currentPerc = 0f;
            Utils.Swap(ref initPosition, ref endPosition);
        }		
	}
}
