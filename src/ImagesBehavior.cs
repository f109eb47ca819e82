using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's intro and help images: the shown image shrinks away and hides, and the help image can grow
/// in its place.
/// </summary>
public class ImagesBehavior : MonoBehaviour {

	public GameObject blocker;
	public Image image;
	public Sprite helpSprite;
	public float animationTime = 0.3f;

	Vector3 m_initialScale;

	void Awake()
	{
		m_initialScale = image.transform.localScale;
	}

	/// <summary>
	/// onDone, when not null, runs once the image is hidden.
	/// </summary>
	public void SendImageBack(Action onDone)
	{
		StartCoroutine(Animate(m_initialScale, Vector3.zero, () =>
		{
			image.gameObject.SetActive(false);
			if (onDone != null) {
				onDone();
			}
		}));
	}

	public void SetHelpImage()
	{
		image.sprite = helpSprite;
	}

	public void LaunchAppearAnimation()
	{
		image.gameObject.SetActive(true);
		StartCoroutine(Animate(Vector3.zero, m_initialScale, null));
	}

	IEnumerator Animate(Vector3 initScale, Vector3 endScale, Action onEnd)
	{
		float speed = RALNEZO.MotionEqHelp.Speed(1f, animationTime);
		float t = 0f;
		while (t < 1f)
		{
			t += speed * Time.deltaTime;
			image.transform.localScale = Vector3.Lerp(initScale, endScale, Mathf.Clamp01(t));
			yield return null;
		}
		if (onEnd != null) {
			onEnd();
		}
	}
}
