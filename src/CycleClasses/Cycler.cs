using System;

namespace CycleClasses {
	/// <summary>
	/// Times one cycle of the given length from the moment it is made.
	/// </summary>
	public class Cycler {
		DateTime startTime;
		float cycleSeconds;

		public Cycler (float givenCycleSeconds) {
			cycleSeconds = givenCycleSeconds;
			startTime = DateTime.Now;
		}

		/// <summary>
		/// The elapsed fraction of the cycle, held at 1 once the cycle is over.
		/// </summary>
		public float GetCycleCompletion () {
			float elapsedSeconds = (float)(DateTime.Now - startTime).TotalSeconds;
			if (cycleSeconds <= 0 || elapsedSeconds >= cycleSeconds) {
				return 1f;
			}
			return elapsedSeconds / cycleSeconds;
		}
	}
}
