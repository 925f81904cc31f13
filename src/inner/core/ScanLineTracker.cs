/*
 * Chooses which scan line to read next: it jumps 20 lines at a time until a line is flagged
 * active, then steps back and rescans one line at a time, and returns to jumps after more than
 * three inactive lines past the starting line. The flag is read as describing the current line. A
 * candidate-edge buffer is held for the caller and dropped on the return to jumps.
 */
namespace OnBarcode.BarcodeReader.inner.core
{
	using System.Collections;

	internal class ScanLineTracker
	{
		public static int SCAN_LINE_IN_BUF = -1;
		private static int STATE_NORMAL = 0;
		private static int STATE_SPECIAL = 1;
		private static int MAX_INACTIVE_LINES = 3;
		private static int NORMAL_STEP = 20;
		private static int SPECIAL_STEP = 1;

		private int state;
		private int currentLine;
		private int specialStartLine;

		// Edge buffer
		private ArrayList candidateEdgeBuf;

		private int inactiveCount;

		public ScanLineTracker()
		{
			state = STATE_NORMAL;
			currentLine = 0;
			specialStartLine = -1;
			candidateEdgeBuf = null;
			inactiveCount = 0;
		}

		public int getNextScanLine(bool isActive)
		{
			if (state == STATE_NORMAL && isActive)
			{
				state = STATE_SPECIAL;
				specialStartLine = currentLine;

				currentLine -= NORMAL_STEP - 1;
			}

			else if (state == STATE_NORMAL)
			{
				currentLine += NORMAL_STEP;
			}

			else
			{
				currentLine += SPECIAL_STEP;
				if (currentLine == specialStartLine)
				{
					// Back to the start point of the special part
					return SCAN_LINE_IN_BUF;
				}

				if (currentLine > specialStartLine)
				{
					if (isActive)
					{
						inactiveCount = 0;
					}
					else
					{
						inactiveCount++;
					}
					if (inactiveCount > MAX_INACTIVE_LINES)
					{
						// Back to the normal mode
						state = STATE_NORMAL;
						candidateEdgeBuf = null;
						specialStartLine = -1;
						inactiveCount = 0;
						currentLine += NORMAL_STEP - SPECIAL_STEP;
					}
				}
			}

			return currentLine;
		}

		public bool isNormalState()
		{
			return state == STATE_NORMAL;
		}

		public bool containCandidateEdge()
		{
			return !(candidateEdgeBuf == null);
		}

		public ArrayList getCandidateEdgeBuf()
		{
			return candidateEdgeBuf;
		}

		public void setCandidateEdgeBuf(ArrayList candidateEdgeBuf)
		{
			this.candidateEdgeBuf = candidateEdgeBuf;
		}
	}
}
