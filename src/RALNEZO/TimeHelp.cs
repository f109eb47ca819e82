using System;
using System.Collections;
using UnityEngine;

namespace RALNEZO
{
	public static class TimeHelp {
		/// <summary>
		/// For StartCoroutine: waits delay seconds of game time, then calls action.
		/// </summary>
		static public IEnumerator DelayAction(Action action, float delay)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
	}
}
