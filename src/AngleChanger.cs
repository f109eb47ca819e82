/*
 * Rotates the object through the Euler angles in m_angles, either cycling through them in order or
 * going back and forth, as picked once in Start. Each step slerps from the current rotation to the
 * next target, adding m_speed times the frame time to a progress fraction until it reaches 1, then
 * waits m_waitingBetweenRotationTime. IsRotating is true only while a turn is under way. Both
 * coroutines share the progress and index fields, and only one is started.
 */
using UnityEngine;
using System.Collections;

public class AngleChanger : MonoBehaviour {
	public Vector3[] m_angles;
	public bool m_pingPong;
	public float m_delay = 1f;
	public float m_waitingBetweenRotationTime = 1f;
	public float m_startDelay;

	public  bool IsRotating { get; set; }

	private float m_currentPerc;
	private float m_speed;
	private int m_angleIndex;
	private bool m_inc = true;
	private Quaternion mInitRotation;
	private Quaternion mEndRotation;
	private Quaternion mCurrentRotation;

	void Awake() {
		// Computed once here, so changing m_delay after Awake has no effect on the turn speed.
		m_speed = RALNEZO.MotionEqHelp.Speed(1f, m_delay);
		m_currentPerc = 0;
		m_inc = true;
	}
	// Use this for initialization
	void Start () {
		if (m_pingPong)
			StartCoroutine(PingPongLogic());
		else
			StartCoroutine(AngleLogic());
	}

	IEnumerator AngleLogic() {
		if (m_startDelay > 0) {
			IsRotating = false;
			yield return new WaitForSeconds(m_startDelay);
		}
		while (true) {
			// An empty array ends the coroutine, so the object never rotates.
			if (m_angles.Length == 0)
				break;

			IsRotating = true;
			
			// Wraps to the first angle to repeat the cycle: with three angles, index 3 becomes 0.
			if (m_angleIndex == m_angles.Length)
				m_angleIndex = 0;

			// Each turn starts from the actual current rotation, so a rotation set elsewhere
			// becomes the starting point.
			mInitRotation = transform.rotation;
			mEndRotation = Quaternion.Euler(m_angles[m_angleIndex]);

			while (m_currentPerc < 1f) {
				m_currentPerc += m_speed * Time.deltaTime;
				// Clamping makes the final frame land exactly on the target even when the fraction
				// overshoots 1.
				mCurrentRotation = Quaternion.Slerp(mInitRotation, mEndRotation, Mathf.Clamp01(m_currentPerc));
				transform.rotation = mCurrentRotation;
				yield return null;
			}

			IsRotating = false;
			// Reset so the next turn starts again from 0.
			m_currentPerc = 0f;
			m_angleIndex++;

			yield return new WaitForSeconds(m_waitingBetweenRotationTime);
		}
	}

	IEnumerator PingPongLogic() {
		if (m_startDelay > 0) {
			IsRotating = false;
			yield return new WaitForSeconds(m_startDelay);
		}
		while (true) {
			IsRotating = true;

			mInitRotation = transform.rotation;
			mEndRotation = Quaternion.Euler(m_angles[m_angleIndex]);
			
			while (m_currentPerc < 1f) {
				m_currentPerc += m_speed * Time.deltaTime;
				mCurrentRotation = Quaternion.Slerp(mInitRotation, mEndRotation, Mathf.Clamp01(m_currentPerc));
				transform.rotation = mCurrentRotation;
				yield return null;
			}
			
			IsRotating = false;
			m_currentPerc = 0f;
			
			if (m_inc) {
				m_angleIndex++;
				if (m_angleIndex == m_angles.Length) {
					// Turn back without repeating the last angle: with three angles, index 3
					// becomes 1; a single angle stays at 0.
					m_angleIndex = Mathf.Max(0, m_angleIndex - 2);
					m_inc = false;
				}
			}
			else {
				m_angleIndex--;
				if (m_angleIndex < 0) {
					// Likewise, after index 0 the next target is index 1 (0 with a single angle).
					m_angleIndex = Mathf.Min(1, m_angles.Length - 1);
					m_inc = true;
				}
			}
			
			yield return new WaitForSeconds(m_waitingBetweenRotationTime);
		}
	}
	
	
}
