/*
 * Decodes Code 39 from the element widths of a scan line. getEdgesFromScanLine locates the
 * nine-element start/stop pattern, with a quiet zone, to report left and right edges.
 * getEncodeMessageFromScanLine trims the line to the outermost such patterns in findCodeBoundary,
 * then matches each ten-element character slot against CharPatterns in getDigit.
 * parseEncodedMessage maps the resulting pattern indexes through Alphabet. checkNarrowWidth is the
 * shared pattern test that both edge finding and boundary finding depend on.
 */
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code39.h
{
	using OnBarcode.BarcodeReader.inner.Boundaries;
	using OnBarcode.BarcodeReader.inner.core;

	internal class Code39Reader : OneDimensionalSpec
	{
		/// <summary>
		/// Relative widths used by CharPatterns; only the narrow value is compared against in
		/// getDigit, so every other value counts as wide.
		/// </summary>
		private static int NarrowBar = 1;
		private static int WideBar = 2;
		/// <summary>
		/// Left at zero until the static constructor copies the bar widths in; spaces must equal
		/// bars because getDigit tests every element against NarrowBar.
		/// </summary>
		private static int NarrowSpace;
		private static int WideSpace;
		private static int PatternBarNum = 9;
		/// <summary>
		/// Start pattern, one inter-character gap and stop pattern: 9 * 2 + 1 = 19 elements, the
		/// shortest accepted code.
		/// </summary>
		private static int MinBarNum = PatternBarNum * 2 + 1;
		private static int CharBarNum = 9;
		/// <summary>
		/// Marker put at both ends of the encoded list; parseEncodedMessage skips the first and
		/// last entries by position, not by value.
		/// </summary>
		private static int StartStopId = 65535;
		/// <summary>
		/// Position in this array equals the row index in CharPatterns, so the 43 characters line
		/// up with the 43 patterns.
		/// </summary>
		private static char[] Alphabet = new char[]{'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '-', '.', ' ', '$', '/', '+', '%'};
		/// <summary>
		/// Each row holds nine element widths, alternating bar and space from a bar, with exactly
		/// three wide elements.
		/// </summary>
		private static int[][] CharPatterns;

		static Code39Reader()
		{
			NarrowSpace = NarrowBar;
			WideSpace = WideBar;
			int nb = NarrowBar;
			int wb = WideBar;
			int ns = NarrowSpace;
			int ws = WideSpace;
			CharPatterns = new int[][]
			{
				new int[]{nb, ns, nb, ws, wb, ns, wb, ns, nb},
				new int[]{wb, ns, nb, ws, nb, ns, nb, ns, wb},
				new int[]{nb, ns, wb, ws, nb, ns, nb, ns, wb},
				new int[]{wb, ns, wb, ws, nb, ns, nb, ns, nb},
				new int[]{nb, ns, nb, ws, wb, ns, nb, ns, wb},
				new int[]{wb, ns, nb, ws, wb, ns, nb, ns, nb},
				new int[]{nb, ns, wb, ws, wb, ns, nb, ns, nb},
				new int[]{nb, ns, nb, ws, nb, ns, wb, ns, wb},
				new int[]{wb, ns, nb, ws, nb, ns, wb, ns, nb},
				new int[]{nb, ns, wb, ws, nb, ns, wb, ns, nb},
				new int[]{wb, ns, nb, ns, nb, ws, nb, ns, wb},
				new int[]{nb, ns, wb, ns, nb, ws, nb, ns, wb},
				new int[]{wb, ns, wb, ns, nb, ws, nb, ns, nb},
				new int[]{nb, ns, nb, ns, wb, ws, nb, ns, wb},
				new int[]{wb, ns, nb, ns, wb, ws, nb, ns, nb},
				new int[]{nb, ns, wb, ns, wb, ws, nb, ns, nb},
				new int[]{nb, ns, nb, ns, nb, ws, wb, ns, wb},
				new int[]{wb, ns, nb, ns, nb, ws, wb, ns, nb},
				new int[]{nb, ns, wb, ns, nb, ws, wb, ns, nb},
				new int[]{nb, ns, nb, ns, wb, ws, wb, ns, nb},
				new int[]{wb, ns, nb, ns, nb, ns, nb, ws, wb},
				new int[]{nb, ns, wb, ns, nb, ns, nb, ws, wb},
				new int[]{wb, ns, wb, ns, nb, ns, nb, ws, nb},
				new int[]{nb, ns, nb, ns, wb, ns, nb, ws, wb},
				new int[]{wb, ns, nb, ns, wb, ns, nb, ws, nb},
				new int[]{nb, ns, wb, ns, wb, ns, nb, ws, nb},
				new int[]{nb, ns, nb, ns, nb, ns, wb, ws, wb},
				new int[]{wb, ns, nb, ns, nb, ns, wb, ws, nb},
				new int[]{nb, ns, wb, ns, nb, ns, wb, ws, nb},
				new int[]{nb, ns, nb, ns, wb, ns, wb, ws, nb},
				new int[]{wb, ws, nb, ns, nb, ns, nb, ns, wb},
				new int[]{nb, ws, wb, ns, nb, ns, nb, ns, wb},
				new int[]{wb, ws, wb, ns, nb, ns, nb, ns, nb},
				new int[]{nb, ws, nb, ns, wb, ns, nb, ns, wb},
				new int[]{wb, ws, nb, ns, wb, ns, nb, ns, nb},
				new int[]{nb, ws, wb, ns, wb, ns, nb, ns, nb},
				new int[]{nb, ws, nb, ns, nb, ns, wb, ns, wb},
				new int[]{wb, ws, nb, ns, nb, ns, wb, ns, nb},
				new int[]{nb, ws, wb, ns, nb, ns, wb, ns, nb},
				new int[]{nb, ws, nb, ws, nb, ws, nb, ns, nb},
				new int[]{nb, ws, nb, ws, nb, ns, nb, ws, nb},
				new int[]{nb, ws, nb, ns, nb, ws, nb, ws, nb},
				new int[]{nb, ns, nb, ws, nb, ws, nb, ws, nb}
			};
		}

		/// <summary>
		/// Sets the inherited type tag that every ScanEdge built by this reader carries.
		/// </summary>
		public Code39Reader()
		{
			type = BarcodeProcessor.CODE39;
		}

		/// <summary>
		/// Returns one left and/or right edge per position where checkNarrowWidth accepts the nine
		/// elements, including the quiet zone test; the value it returns becomes the edge's module
		/// width.
		/// </summary>
		public override System.Collections.ArrayList getEdgesFromScanLine(ScanLine currScanLine)
		{
			System.Collections.ArrayList edges = new System.Collections.ArrayList();
			int sectionNum = currScanLine.getSectionNum();
			// Steps by two from the first black section so each candidate begins on a bar.
			for (int index = currScanLine.isBlackFirst() ? 0 : 1; index < sectionNum - PatternBarNum; index += 2)
			{
				int moduleWidth = checkNarrowWidth(currScanLine.getWidths(), index, true, true);
				if (moduleWidth > 0)
				{
					ScanEdge leftEdge = new ScanEdge(type, ScanEdge.EDGE_TYPE_LEFT, currScanLine, moduleWidth);
					// A left edge runs from the start of the first element to the end of the
					// ninth.
					leftEdge.addPoint(currScanLine.getSectionStartPoint(index), currScanLine.getSectionStopPoint(index + PatternBarNum - 1));
					edges.Add(leftEdge);
				}
				moduleWidth = checkNarrowWidth(currScanLine.getWidths(), index, false, true);
				if (moduleWidth > 0)
				{
					ScanEdge rightEdge = new ScanEdge(type, ScanEdge.EDGE_TYPE_RIGHT, currScanLine, moduleWidth);
					// The right edge stores the same two points in reverse order.
					rightEdge.addPoint(currScanLine.getSectionStopPoint(index + PatternBarNum - 1), currScanLine.getSectionStartPoint(index));
					edges.Add(rightEdge);
				}
			}
			return edges;
		}

		/// <summary>
		/// Returns the rounded narrow width (at least 1) if the nine elements from startIndex look
		/// like a pattern whose wide elements are at positions 1, 4 and 6, else 0. Example:
		/// 2,5,2,2,5,2,5,2,2 gives wideAvg 5, narrowAvg 2, ratio 2.5, tolerances 2 and 2, result 2.
		/// </summary>
		private int checkNarrowWidth(int[] widths, int startIndex, bool isLeft, bool checkQuietZone)
		{
			// A quiet zone test needs a preceding element, so index 0 can never pass.
			if (checkQuietZone && (startIndex == 0 || startIndex + PatternBarNum > widths.Length))
			{
				return 0;
			}
			int[] pattern = new int[PatternBarNum];
			for (int i = 0; i < PatternBarNum; i++)
			{
				pattern[i] = widths[startIndex + i];
			}
			double wideAvg = (pattern[1] + pattern[4] + pattern[6]) / 3.0;
			double narrowAvg = (pattern[0] + pattern[2] + pattern[3] + pattern[5] + pattern[7] + pattern[8]) / 6.0;
			double ratio = wideAvg / narrowAvg;
			if (checkQuietZone)
			{
				if (isLeft)
				{
					// The quiet zone beside the pattern must be more than twice the average wide
					// width; with wideAvg 5 it must exceed 10.
					if (widths[startIndex - 1] <= wideAvg * 2.0)
					{
						return 0;
					}
				}
				else
				{
					if (widths[startIndex + PatternBarNum] <= wideAvg * 2.0)
					{
						return 0;
					}
				}
			}
			if (ratio > 4.0 || ratio < 1.5)
			{
				return 0;
			}
			// Wide elements may stray by a quarter of the average plus one; narrow ones below by
			// half plus one.
			int wideTolerance = (int) (wideAvg * 0.25) + 1;
			if (System.Math.Abs(pattern[1] - (int) wideAvg) > wideTolerance || System.Math.Abs(pattern[4] - (int) wideAvg) > wideTolerance || System.Math.Abs(pattern[6] - (int) wideAvg) > wideTolerance)
			{
				return 0;
			}
			int narrowTolerance = (int) (narrowAvg * 0.5) + 1;
			if (System.Math.Abs(pattern[0] - (int) narrowAvg) > narrowTolerance)
			{
				return 0;
			}
			if (System.Math.Abs(pattern[2] - (int) narrowAvg) > narrowTolerance)
			{
				return 0;
			}
			if (System.Math.Abs(pattern[3] - (int) narrowAvg) > narrowTolerance)
			{
				return 0;
			}
			if (System.Math.Abs(pattern[5] - (int) narrowAvg) > narrowTolerance)
			{
				return 0;
			}
			if (System.Math.Abs(pattern[7] - (int) narrowAvg) > narrowTolerance)
			{
				return 0;
			}
			if (System.Math.Abs(pattern[8] - (int) narrowAvg) > narrowTolerance)
			{
				return 0;
			}
			// Adding 0.5 before truncation rounds to nearest, so narrowAvg 2.5 gives 3.
			int narrowWidth = (int) (narrowAvg + 0.5);
			if (narrowWidth <= 1)
			{
				return 1;
			}
			return narrowWidth;
		}

		public override int[] filterInvalidBars(ScanLine currScanLine)
		{
			return null;
		}

		/// <summary>
		/// Builds StartStopId, one pattern index per character (or -1 when getDigit rejects it),
		/// StartStopId.
		/// </summary>
		public override System.Collections.ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			int[] codeWidths = findCodeBoundary(currScanLine);
			if (codeWidths == null || codeWidths.Length == 0)
			{
				return null;
			}
			// Each character is nine elements plus a gap, so 39 elements give (39 - 19) / 10 = 2
			// characters.
			int charCount = (codeWidths.Length - MinBarNum) / (CharBarNum + 1);
			if (charCount <= 0)
			{
				return null;
			}
			int dataWidth = 0;
			// Sums everything between start and stop patterns, gaps included, so charWidth is the
			// average space a character takes.
			for (int i = PatternBarNum; i < codeWidths.Length - PatternBarNum; i++)
			{
				dataWidth += codeWidths[i];
			}
			double charWidth = (double) dataWidth / charCount;
			for (int i = PatternBarNum; i < codeWidths.Length - PatternBarNum; i++)
			{
				// Any one element wider than two average characters discards the whole line.
				if (codeWidths[i] > charWidth * 2.0)
				{
					return null;
				}
			}
			result.Add(StartStopId);
			for (int charIndex = 0; charIndex < charCount; charIndex++)
			{
				// Offset 10 * (charIndex + 1) skips the start pattern and its gap, then earlier
				// characters and their gaps.
				int digit = getDigit(codeWidths, (CharBarNum + 1) * (charIndex + 1), charWidth);
				result.Add(digit);
			}
			result.Add(StartStopId);
			return result;
		}

		/// <summary>
		/// Returns the widths from the first start-like pattern to the end of the last stop-like
		/// pattern, or null if the count is not 19 + 10n or the width outside them exceeds the
		/// first pattern's width.
		/// </summary>
		private int[] findCodeBoundary(ScanLine scanLine)
		{
			int sectionNum = scanLine.getSectionNum();
			int start = 0;
			int stop = 0;
			int index = scanLine.isBlackFirst() ? 0 : 1;
			for (; index < sectionNum - PatternBarNum; index += 2)
			{
				// Assigned before the test, so when nothing matches start is the last index tried.
				start = index;
				if (checkNarrowWidth(scanLine.getWidths(), index, true, false) > 0)
				{
					break;
				}
			}
			// Continues from the matching start index, so a lone pattern can serve as both ends;
			// stop keeps the last match and stays 0 if none is found, which then fails the length
			// test.
			for (; index < sectionNum - PatternBarNum; index += 2)
			{
				if (checkNarrowWidth(scanLine.getWidths(), index, false, false) > 0)
				{
					stop = index + PatternBarNum - 1;
				}
			}
			int codeBarNum = stop - start + 1;
			if (codeBarNum < MinBarNum)
			{
				return null;
			}
			if ((codeBarNum - MinBarNum) % (CharBarNum + 1) != 0)
			{
				return null;
			}
			int[] codeWidths = new int[codeBarNum];
			for (int i = 0; i < codeBarNum; i++)
			{
				codeWidths[i] = scanLine.getWidths()[start + i];
			}
			int patternWidth = 0;
			for (int i = 0; i < CharBarNum; i++)
			{
				patternWidth += codeWidths[i];
			}
			int outsideWidth = 0;
			for (int i = 0; i < start; i++)
			{
				outsideWidth += scanLine.getWidths()[i];
			}
			for (int i = stop + 1; i < scanLine.getWidths().Length; i++)
			{
				outsideWidth += scanLine.getWidths()[i];
			}
			if (outsideWidth > patternWidth)
			{
				return null;
			}
			return codeWidths;
		}

		/// <summary>
		/// Returns the CharPatterns row nearest to the nine widths at offset, or -1 if the total is
		/// outside half to twice charWidth or the wide-to-narrow ratio is outside 1.5 to 4.
		/// </summary>
		private int getDigit(int[] widths, int offset, double charWidth)
		{
			int digit = -1;
			int total = 0;
			for (int i = offset; i < offset + CharBarNum; i++)
			{
				total += widths[i];
			}
			if (total * 2 < charWidth)
			{
				return -1;
			}
			if (total > charWidth * 2.0)
			{
				return -1;
			}
			// Each pair credits its wider element (the later one on a tie), so ranks are a
			// permutation of 0 to 8 and ranks 6, 7, 8 mark exactly the three widest elements.
			int[] rank = new int[CharBarNum];
			for (int i = 0; i < CharBarNum; i++)
			{
				for (int k = i + 1; k < CharBarNum; k++)
				{
					if (widths[offset + i] > widths[offset + k])
					{
						rank[i]++;
					}
					else
					{
						rank[k]++;
					}
				}
			}
			int wideTotal = 0;
			int narrowTotal = 0;
			for (int i = 0; i < CharBarNum; i++)
			{
				if (rank[i] < 6)
				{
					narrowTotal += widths[offset + i];
				}
				else
				{
					wideTotal += widths[offset + i];
				}
			}
			double narrowAvg = narrowTotal / 6.0;
			double wideAvg = wideTotal / 3.0;
			double ratio = wideAvg / narrowAvg;
			if (ratio < 1.5 || ratio > 4.0)
			{
				return -1;
			}
			// Distance is the sum of squared differences from the averaged narrow and wide widths;
			// if no row comes under 10000, -1 is returned.
			double minDistance = 10000.0;
			for (int patternIndex = 0; patternIndex < CharPatterns.Length; patternIndex++)
			{
				double distance = 0;
				for (int i = 0; i < CharBarNum; i++)
				{
					double expected = CharPatterns[patternIndex][i] == NarrowBar ? narrowAvg : wideAvg;
					double diff = widths[i + offset] - expected;
					distance += diff * diff;
				}
				if (distance < minDistance)
				{
					minDistance = distance;
					digit = patternIndex;
				}
			}
			return digit;
		}

		/// <summary>
		/// Drops the two end markers and returns character codes; any index outside Alphabet, such
		/// as -1 from getDigit, becomes '?'. Null when no characters remain.
		/// </summary>
		public override int[] parseEncodedMessage(int[] encodedMsgVals)
		{
			if (encodedMsgVals == null || encodedMsgVals.Length == 0)
			{
				return null;
			}
			System.Collections.ArrayList chars = new System.Collections.ArrayList();
			for (int i = 1; i < encodedMsgVals.Length - 1; i++)
			{
				int value = encodedMsgVals[i];
				if (value >= 0 && value < Alphabet.Length)
				{
					chars.Add(Alphabet[value]);
				}
				else
				{
					chars.Add('?');
				}
			}
			if (chars.Count == 0)
			{
				return null;
			}
			int[] result = new int[chars.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (char) chars[i];
			}
			return result;
		}
	}
}
