/*
 * Static helpers: a generic swap, a null check that logs an optional warning, and a formatter for
 * seconds.
 */
using UnityEngine;

namespace RALNEZO
{
	public static class Utils {
		public static void Swap<T>(ref T lhs, ref T rhs)
		{
			T temp = lhs;
			lhs = rhs;
			rhs = temp;
		}

		static public bool IsNull<T>(T objRef, string warningMsg = "")
		{
			if(null == objRef)
			{
				if(0 < warningMsg.Length)
					Debug.LogWarning(warningMsg);

				return true;
			}

			return false;
		}

		static public string GetTimeString(float time)
		{
			int minute = (int)time / 60;
			int seconds = (int)time % 60;
			// For 75.25 seconds this gives 1, 15 and 250, so the text is 01:15:250.
			int milliseconds = (int)(time * 1000f) % 1000;
			return minute.ToString("00") + ":" + seconds.ToString("00") + ":" + milliseconds.ToString("000");
		}
	}
}
