using System;

namespace OnBarcode.BarcodeReader.inner.debug.Logging
{
    /// <summary>
    /// Debug Message Helper. 
    /// </summary>
    internal class DebugLog
    {
        /// <summary>
        /// debug flag
        /// </summary>
        private static bool debugEnabled = true;

        public static void DebugMessage(string msg)
        {
            if (!debugEnabled)
            {
                return;
            }
            string message = "[DEBUG - " + getTimestamp() + "]: " + msg;
        }

        /// <summary>
        /// Current time as hh:mm:ss
        /// </summary>
        private static string getTimestamp()
        {
            // "hh" is the 12-hour clock without an AM/PM marker, so 01:00 and 13:00 print the
            // same.
            return System.DateTime.Now.ToString("hh:mm:ss");
        }
    }
}
