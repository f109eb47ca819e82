using System;
using UnityEngine;

/// <summary>
/// The menu's bomb: once active it burns its fuse, then explodes and raises OnExplosion once.
/// </summary>
public class BombController : MonoBehaviour {

	public float m_fuseTime = 2f;

	public event Action OnExplosion;

	void Start () {
		StartCoroutine(RALNEZO.TimeHelp.DelayAction(Explode, m_fuseTime));
	}

	void Explode()
	{
		if (OnExplosion != null) {
			OnExplosion();
		}
	}
}
