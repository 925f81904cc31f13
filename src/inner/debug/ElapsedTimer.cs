/*
 * Measures wall-clock time since construction or the last Reset using DateTime.Now ticks, and
 * reports it as whole milliseconds or as seconds derived from those milliseconds.
 */
using System;

namespace OnBarcode.BarcodeReader.inner.debug
{
	
	
	internal class ElapsedTimer
	{
		public ElapsedTimer()
		{
			m_startTime = DateTime.Now.Ticks;
		}
		
		public void  Reset()
		{
			m_startTime = DateTime.Now.Ticks;
		}
		public long getDurationInMillis()
		{
		    return (DateTime.Now.Ticks - m_startTime) / TimeSpan.TicksPerMillisecond;
		}
		
		public double getDuration()
		{
			return getDurationInMillis() / 1000.0;
		}
		
		public long getStartTime()
		{
			return m_startTime;
		}
		
		public void  setStartTime(long startTime)
		{
			m_startTime = startTime;
		}
		
		private long m_startTime;
	}
}
