namespace RALNEZO
{
	public static class MotionEqHelp {
		/// <summary>
		/// Progress per second: callers pass 1 and a duration, so 1 over 0.25 s gives 4.
		/// </summary>
		static public float Speed(float distance, float time)
		{
			return distance / time;
		}

		/// <summary>
		/// Time to cover a distance, e.g. 4 units at 16 units/s takes 0.25 s.
		/// </summary>
		static public float Time(float distance, float speed)
		{
			return distance / speed;
		}
	}
}
