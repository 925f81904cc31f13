/*
 * Holds one static timer shared by all callers; reset replaces it with a new instance only while
 * the enabled flag is set.
 */
namespace OnBarcode.BarcodeReader.inner.debug
{
	class DebugSwitch
	{
		public DebugSwitch()
		{
		}
		/// <summary>
		/// Starts true and nothing in this class changes it, so reset always replaces the timer.
		/// </summary>
		private static bool enabled = true;
		private static ElapsedTimer timer = new ElapsedTimer();
		
		public static void reset()
		{
			
			if (enabled)
			{
				timer = new ElapsedTimer();
			}
		}

		public static void printProcessDuration()
		{
		}
	}
}
