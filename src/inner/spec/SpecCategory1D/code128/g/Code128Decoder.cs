/*
 * Decodes Code 128 from scan lines in two stages. getEdgesFromScanLine looks for start and stop
 * patterns that have a quiet zone beside them and reports them as left and right ScanEdges
 * carrying the module width. getEncodeMessageFromScanLine takes the widths from the first start
 * pattern to the last stop pattern and cuts them into 6-element characters. It matches each
 * character to the nearest row of CharPatterns, giving symbol values that end with StopId.
 * parseEncodedMessage then checks the position-weighted mod-103 check value and turns the values
 * into character codes, tracking the current code set and one-value shifts.
 */
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code128.g
{
	using OnBarcode.BarcodeReader.inner.Boundaries;
	using OnBarcode.BarcodeReader.inner.core;

	/// <summary>
	/// Barcode spec for Code 128: finds the start and stop patterns on a scan line, matches
	/// each 6-element character to the Code 128 patterns, checks the mod-103 check character
	/// and turns the values into characters through code sets A, B and C.
	/// </summary>
	internal class Code128Decoder : OneDimensionalSpec
	{
		/// <summary>
		/// A character is 6 elements over 11 modules, the stop pattern is 7 elements over 13
		/// modules, and a quiet zone must be at least 5 modules wide.
		/// </summary>
		private static int CharBarNum = 6;
		private static int CharModuleNum = 11;
		private static int StopBarNum = 7;
		private static int StopModuleNum = 13;
		private static int QuietZoneModuleNum = 5;
		/// <summary>
		/// Code set numbers equal a start value minus StartA, so 103, 104 and 105 open sets A, B
		/// and C.
		/// </summary>
		private static int CodeSetA = 0;
		private static int CodeSetB = 1;
		private static int CodeSetC = 2;
		/// <summary>
		/// FNC1 (102) is the highest value accepted between the start and check characters.
		/// </summary>
		private static int FNC1 = 102;
		private static int StartA = 103;
		private static int StartC = 105;
		private static int StopId = 106;
		private static int[] StopPattern = new int[]{2, 3, 3, 1, 1, 1, 2};
		/// <summary>
		/// Indexed by symbol value: each row holds the element widths in modules for that value,
		/// and StartA, StartC and StopId index into the same table.
		/// </summary>
		private static int[][] CharPatterns = new int[][]
		{
			new int[]{2, 1, 2, 2, 2, 2}, new int[]{2, 2, 2, 1, 2, 2}, new int[]{2, 2, 2, 2, 2, 1}, new int[]{1, 2, 1, 2, 2, 3},
			new int[]{1, 2, 1, 3, 2, 2}, new int[]{1, 3, 1, 2, 2, 2}, new int[]{1, 2, 2, 2, 1, 3}, new int[]{1, 2, 2, 3, 1, 2},
			new int[]{1, 3, 2, 2, 1, 2}, new int[]{2, 2, 1, 2, 1, 3}, new int[]{2, 2, 1, 3, 1, 2}, new int[]{2, 3, 1, 2, 1, 2},
			new int[]{1, 1, 2, 2, 3, 2}, new int[]{1, 2, 2, 1, 3, 2}, new int[]{1, 2, 2, 2, 3, 1}, new int[]{1, 1, 3, 2, 2, 2},
			new int[]{1, 2, 3, 1, 2, 2}, new int[]{1, 2, 3, 2, 2, 1}, new int[]{2, 2, 3, 2, 1, 1}, new int[]{2, 2, 1, 1, 3, 2},
			new int[]{2, 2, 1, 2, 3, 1}, new int[]{2, 1, 3, 2, 1, 2}, new int[]{2, 2, 3, 1, 1, 2}, new int[]{3, 1, 2, 1, 3, 1},
			new int[]{3, 1, 1, 2, 2, 2}, new int[]{3, 2, 1, 1, 2, 2}, new int[]{3, 2, 1, 2, 2, 1}, new int[]{3, 1, 2, 2, 1, 2},
			new int[]{3, 2, 2, 1, 1, 2}, new int[]{3, 2, 2, 2, 1, 1}, new int[]{2, 1, 2, 1, 2, 3}, new int[]{2, 1, 2, 3, 2, 1},
			new int[]{2, 3, 2, 1, 2, 1}, new int[]{1, 1, 1, 3, 2, 3}, new int[]{1, 3, 1, 1, 2, 3}, new int[]{1, 3, 1, 3, 2, 1},
			new int[]{1, 1, 2, 3, 1, 3}, new int[]{1, 3, 2, 1, 1, 3}, new int[]{1, 3, 2, 3, 1, 1}, new int[]{2, 1, 1, 3, 1, 3},
			new int[]{2, 3, 1, 1, 1, 3}, new int[]{2, 3, 1, 3, 1, 1}, new int[]{1, 1, 2, 1, 3, 3}, new int[]{1, 1, 2, 3, 3, 1},
			new int[]{1, 3, 2, 1, 3, 1}, new int[]{1, 1, 3, 1, 2, 3}, new int[]{1, 1, 3, 3, 2, 1}, new int[]{1, 3, 3, 1, 2, 1},
			new int[]{3, 1, 3, 1, 2, 1}, new int[]{2, 1, 1, 3, 3, 1}, new int[]{2, 3, 1, 1, 3, 1}, new int[]{2, 1, 3, 1, 1, 3},
			new int[]{2, 1, 3, 3, 1, 1}, new int[]{2, 1, 3, 1, 3, 1}, new int[]{3, 1, 1, 1, 2, 3}, new int[]{3, 1, 1, 3, 2, 1},
			new int[]{3, 3, 1, 1, 2, 1}, new int[]{3, 1, 2, 1, 1, 3}, new int[]{3, 1, 2, 3, 1, 1}, new int[]{3, 3, 2, 1, 1, 1},
			new int[]{3, 1, 4, 1, 1, 1}, new int[]{2, 2, 1, 4, 1, 1}, new int[]{4, 3, 1, 1, 1, 1}, new int[]{1, 1, 1, 2, 2, 4},
			new int[]{1, 1, 1, 4, 2, 2}, new int[]{1, 2, 1, 1, 2, 4}, new int[]{1, 2, 1, 4, 2, 1}, new int[]{1, 4, 1, 1, 2, 2},
			new int[]{1, 4, 1, 2, 2, 1}, new int[]{1, 1, 2, 2, 1, 4}, new int[]{1, 1, 2, 4, 1, 2}, new int[]{1, 2, 2, 1, 1, 4},
			new int[]{1, 2, 2, 4, 1, 1}, new int[]{1, 4, 2, 1, 1, 2}, new int[]{1, 4, 2, 2, 1, 1}, new int[]{2, 4, 1, 2, 1, 1},
			new int[]{2, 2, 1, 1, 1, 4}, new int[]{4, 1, 3, 1, 1, 1}, new int[]{2, 4, 1, 1, 1, 2}, new int[]{1, 3, 4, 1, 1, 1},
			new int[]{1, 1, 1, 2, 4, 2}, new int[]{1, 2, 1, 1, 4, 2}, new int[]{1, 2, 1, 2, 4, 1}, new int[]{1, 1, 4, 2, 1, 2},
			new int[]{1, 2, 4, 1, 1, 2}, new int[]{1, 2, 4, 2, 1, 1}, new int[]{4, 1, 1, 2, 1, 2}, new int[]{4, 2, 1, 1, 1, 2},
			new int[]{4, 2, 1, 2, 1, 1}, new int[]{2, 1, 2, 1, 4, 1}, new int[]{2, 1, 4, 1, 2, 1}, new int[]{4, 1, 2, 1, 2, 1},
			new int[]{1, 1, 1, 1, 4, 3}, new int[]{1, 1, 1, 3, 4, 1}, new int[]{1, 3, 1, 1, 4, 1}, new int[]{1, 1, 4, 1, 1, 3},
			new int[]{1, 1, 4, 3, 1, 1}, new int[]{4, 1, 1, 1, 1, 3}, new int[]{4, 1, 1, 3, 1, 1}, new int[]{1, 1, 3, 1, 4, 1},
			new int[]{1, 1, 4, 1, 3, 1}, new int[]{3, 1, 1, 1, 4, 1}, new int[]{4, 1, 1, 1, 3, 1}, new int[]{2, 1, 1, 4, 1, 2},
			new int[]{2, 1, 1, 2, 1, 4}, new int[]{2, 1, 1, 2, 3, 2}, new int[]{2, 3, 3, 1, 1, 1}
		};

		public Code128Decoder()
		{
			type = BarcodeProcessor.CODE128;
		}

		/// <summary>
		/// A start pattern with the quiet zone before it is a left edge; the stop pattern with
		/// the quiet zone after it is a right edge.
		/// </summary>
		public override System.Collections.ArrayList getEdgesFromScanLine(ScanLine currScanLine)
		{
			System.Collections.ArrayList edges = new System.Collections.ArrayList();
			int sectionNum = currScanLine.getSectionNum();
			for (int index = currScanLine.isBlackFirst() ? 0 : 1; index + CharBarNum <= sectionNum; index += 2)
			{
				// Each bar position is tried both as a start and as a stop pattern, so one index
				// can yield a left and a right edge; both checks demand a quiet zone.
				int moduleWidth = checkStart(currScanLine.getWidths(), index, true);
				if (moduleWidth > 0)
				{
					ScanEdge leftEdge = new ScanEdge(type, ScanEdge.EDGE_TYPE_LEFT, currScanLine, moduleWidth);
					leftEdge.addPoint(currScanLine.getSectionStartPoint(index), currScanLine.getSectionStopPoint(index + CharBarNum - 1));
					edges.Add(leftEdge);
				}
				moduleWidth = checkStop(currScanLine.getWidths(), index, true);
				if (moduleWidth > 0)
				{
					ScanEdge rightEdge = new ScanEdge(type, ScanEdge.EDGE_TYPE_RIGHT, currScanLine, moduleWidth);
					// The outer end comes first here too: the end of the stop pattern's last bar,
					// then the start of its first bar.
					rightEdge.addPoint(currScanLine.getSectionStopPoint(index + StopBarNum - 1), currScanLine.getSectionStartPoint(index));
					edges.Add(rightEdge);
				}
			}
			return edges;
		}

		/// <summary>
		/// Returns the module width if a Start A, B or C pattern begins at startIndex, else 0.
		/// </summary>
		private int checkStart(int[] widths, int startIndex, bool checkQuietZone)
		{
			// With a quiet zone required, a pattern at index 0 has no element before it to serve
			// as one.
			if (checkQuietZone && startIndex == 0)
			{
				return 0;
			}
			// Start A, B and C are tried in turn, and the first that matches is used.
			for (int value = StartA; value <= StartC; value++)
			{
				double module = matchPattern(widths, startIndex, CharPatterns[value], CharModuleNum);
				if (module > 0)
				{
					// The element just before the pattern must be at least 5 modules wide, e.g. 15
					// px at 3 px per module.
					if (checkQuietZone && widths[startIndex - 1] < module * QuietZoneModuleNum)
					{
						return 0;
					}
					return roundModule(module);
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns the module width if the stop pattern begins at startIndex, else 0.
		/// </summary>
		private int checkStop(int[] widths, int startIndex, bool checkQuietZone)
		{
			// The quiet zone is the element right after the 7 stop elements, so that element must
			// exist.
			if (checkQuietZone && startIndex + StopBarNum >= widths.Length)
			{
				return 0;
			}
			double module = matchPattern(widths, startIndex, StopPattern, StopModuleNum);
			if (module <= 0)
			{
				return 0;
			}
			if (checkQuietZone && widths[startIndex + StopBarNum] < module * QuietZoneModuleNum)
			{
				return 0;
			}
			return roundModule(module);
		}

		/// <summary>
		/// Returns the module width if every element at offset is within half a module of the
		/// pattern, else 0.
		/// </summary>
		private double matchPattern(int[] widths, int offset, int[] pattern, int moduleNum)
		{
			if (offset + pattern.Length > widths.Length)
			{
				return 0;
			}
			int total = 0;
			for (int i = 0; i < pattern.Length; i++)
			{
				total += widths[offset + i];
			}
			// The module is the average over the pattern's modules, e.g. start widths totalling 33
			// px over 11 modules give 3.0.
			double module = (double) total / moduleNum;
			for (int i = 0; i < pattern.Length; i++)
			{
				// Each element may miss its expected width by half a module plus half a pixel: at
				// a 3.0 px module an expected 6 px element passes from 4 to 8 px.
				if (System.Math.Abs(widths[offset + i] - pattern[i] * module) > module * 0.5 + 0.5)
				{
					return 0;
				}
			}
			return module;
		}

		private int roundModule(double module)
		{
			// Rounds to the nearest pixel with a floor of 1: 2.4 gives 2, 2.5 gives 3 and 0.3
			// gives 1.
			int moduleWidth = (int) (module + 0.5);
			if (moduleWidth <= 1)
			{
				return 1;
			}
			return moduleWidth;
		}

		public override int[] filterInvalidBars(ScanLine currScanLine)
		{
			return null;
		}

		/// <summary>
		/// Returns the start value, the values of the characters up to the check character and
		/// the stop value; -1 for a character that can't be matched.
		/// </summary>
		public override System.Collections.ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			int[] codeWidths = findCodeBoundary(currScanLine);
			if (codeWidths == null || codeWidths.Length == 0)
			{
				return null;
			}
			// The widths hold whole characters plus the 7 stop elements, so this counts start,
			// data and check characters together; e.g. 31 widths give 4.
			int charCount = (codeWidths.Length - StopBarNum) / CharBarNum;
			double charWidth = 0;
			for (int i = 0; i < codeWidths.Length; i++)
			{
				charWidth += codeWidths[i];
			}
			// Estimates one character's width from the total, e.g. 4 characters and the stop make
			// 4*11+13 = 57 modules, so 171 px gives 171*11/57 = 33 px.
			charWidth = charWidth * CharModuleNum / (charCount * CharModuleNum + StopModuleNum);
			for (int charIndex = 0; charIndex < charCount; charIndex++)
			{
				// A character that fails the width check adds -1, which parseEncodedMessage
				// rejects.
				result.Add(getValue(codeWidths, CharBarNum * charIndex, charWidth));
			}
			// The stop pattern was already matched by findCodeBoundary, so its value is added
			// without matching.
			result.Add(StopId);
			return result;
		}

		/// <summary>
		/// Returns the widths from the first start pattern to the last stop pattern, or null
		/// if they don't hold whole characters.
		/// </summary>
		private int[] findCodeBoundary(ScanLine scanLine)
		{
			int[] widths = scanLine.getWidths();
			int sectionNum = scanLine.getSectionNum();
			int start = -1;
			int stop = -1;
			int index = scanLine.isBlackFirst() ? 0 : 1;
			// Only bars are tried, from the first one, and no quiet zone is required; the first
			// start pattern found is used.
			for (; index + CharBarNum <= sectionNum; index += 2)
			{
				if (checkStart(widths, index, false) > 0)
				{
					start = index;
					break;
				}
			}
			if (start < 0)
			{
				return null;
			}
			// The scan goes on from the start position and keeps the last stop pattern found, so
			// the code spans as far as it can.
			for (; index + StopBarNum <= sectionNum; index += 2)
			{
				if (checkStop(widths, index, false) > 0)
				{
					stop = index;
				}
			}
			// At least two characters (start and check) must come before the stop, and the span
			// must be whole characters, e.g. start 1 and stop 19 hold 3.
			if (stop < start + CharBarNum * 2 || (stop - start) % CharBarNum != 0)
			{
				return null;
			}
			int codeBarNum = stop + StopBarNum - start;
			int[] codeWidths = new int[codeBarNum];
			int codeWidth = 0;
			for (int i = 0; i < codeBarNum; i++)
			{
				codeWidths[i] = widths[start + i];
				codeWidth += codeWidths[i];
			}
			int outsideWidth = 0;
			for (int i = 0; i < start; i++)
			{
				outsideWidth += widths[i];
			}
			for (int i = start + codeBarNum; i < widths.Length; i++)
			{
				outsideWidth += widths[i];
			}
			// Rejects the line if the widths outside the code sum to more than one character
			// width; e.g. 171 px over 57 modules allows at most 33 px outside.
			if (outsideWidth * ((stop - start) / CharBarNum * CharModuleNum + StopModuleNum) > codeWidth * CharModuleNum)
			{
				return null;
			}
			return codeWidths;
		}

		/// <summary>
		/// Returns the value whose pattern is nearest, in least squares, to the 6 widths at
		/// offset, or -1 if their total is far from the character width.
		/// </summary>
		private int getValue(int[] widths, int offset, double charWidth)
		{
			int value = -1;
			int total = 0;
			for (int i = offset; i < offset + CharBarNum; i++)
			{
				total += widths[i];
			}
			// A group more than 25% off the estimated width, e.g. outside 24.75 to 41.25 px for 33
			// px, counts as unreadable.
			if (total < charWidth * 0.75 || total > charWidth * 1.25)
			{
				return -1;
			}
			double module = (double) total / CharModuleNum;
			// The initial bound is far above any sum of squared differences these widths can
			// reach, so the first pattern replaces it; ties keep the lower value.
			double minDistance = 10000.0 * total * total;
			// Every row is compared, start and stop values included, so a data position can yield
			// 103 to 106; parseEncodedMessage rejects those.
			for (int patternIndex = 0; patternIndex < CharPatterns.Length; patternIndex++)
			{
				double distance = 0;
				for (int i = 0; i < CharBarNum; i++)
				{
					double diff = widths[offset + i] - CharPatterns[patternIndex][i] * module;
					distance += diff * diff;
				}
				if (distance < minDistance)
				{
					minDistance = distance;
					value = patternIndex;
				}
			}
			return value;
		}

		/// <summary>
		/// Checks the mod-103 check character and turns the values into characters through
		/// code sets A, B and C; returns null if the check fails.
		/// </summary>
		public override int[] parseEncodedMessage(int[] encodedMsgVals)
		{
			// A start, a check and a stop value are the minimum; with only these three no
			// characters come out and the result is null.
			if (encodedMsgVals == null || encodedMsgVals.Length < 3)
			{
				return null;
			}
			int last = encodedMsgVals.Length - 1;
			if (encodedMsgVals[0] < StartA || encodedMsgVals[0] > StartC || encodedMsgVals[last] != StopId)
			{
				return null;
			}
			int checkSum = encodedMsgVals[0];
			// Data values are weighted by position, e.g. Start B (104) with values 33 and 34 gives
			// 104 + 33*1 + 34*2 = 205, and 205 % 103 = 102 must be the check value.
			for (int i = 1; i < last - 1; i++)
			{
				// A -1 from an unmatched character, or a start or stop value in a data position,
				// fails the whole read.
				if (encodedMsgVals[i] < 0 || encodedMsgVals[i] > FNC1)
				{
					return null;
				}
				checkSum += encodedMsgVals[i] * i;
			}
			if (checkSum % 103 != encodedMsgVals[last - 1])
			{
				return null;
			}
			System.Collections.ArrayList chars = new System.Collections.ArrayList();
			int codeSet = encodedMsgVals[0] - StartA;
			bool shift = false;
			for (int i = 1; i < last - 1; i++)
			{
				int value = encodedMsgVals[i];
				int set = codeSet;
				// A shift applies to this one value only, swapping sets A and B; the lasting code
				// set stays.
				if (shift)
				{
					set = codeSet == CodeSetA ? CodeSetB : CodeSetA;
					shift = false;
				}
				if (set == CodeSetC)
				{
					// In set C each value below 100 is a digit pair, e.g. 7 gives '0' then '7';
					// these adds store int codes, not chars.
					if (value < 100)
					{
						chars.Add('0' + value / 10);
						chars.Add('0' + value % 10);
					}
					else if (value == 100)
					{
						// In set C, 100 and 101 change the lasting code set; 102 adds nothing.
						codeSet = CodeSetB;
					}
					else if (value == 101)
					{
						codeSet = CodeSetA;
					}
				}
				else if (value < 64 || (set == CodeSetB && value < 96))
				{
					chars.Add(value + 32);
				}
				else if (value < 96)
				{
					// In set A, values 64 to 95 give control codes 0 to 31.
					chars.Add(value - 64);
				}
				else if (value == 98)
				{
					// 98 sends only the next value through the other of sets A and B.
					shift = true;
				}
				else if (value == 99)
				{
					codeSet = CodeSetC;
				}
				else if (value == 100 && set == CodeSetA)
				{
					// 100 switches A to B and 101 switches B to A; 96, 97 and 102, and 100 or 101
					// in the other set, add nothing.
					codeSet = CodeSetB;
				}
				else if (value == 101 && set == CodeSetB)
				{
					codeSet = CodeSetA;
				}
			}
			if (chars.Count == 0)
			{
				return null;
			}
			int[] result = new int[chars.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (int) chars[i];
			}
			return result;
		}
	}
}
