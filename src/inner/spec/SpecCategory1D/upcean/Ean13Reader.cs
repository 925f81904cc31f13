/*
 * Turns one scan line's bar widths into twelve digits, each matched against width patterns that
 * the constructor builds, with a marker at each end. It then checks the last digit as a modulo-10
 * check digit and returns the digits before it as character codes. parseEncodedMessage expects
 * that layout: a marker, then the digits with the check digit last, then a marker.
 */
using System.Collections;
using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.core;
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.upcean
{
	internal class Ean13Reader : UpcEanSpec
	{
		public Ean13Reader()
		{
			type = BarcodeProcessor.UPCA;
			edgeStartPatternBarNum = StartGuardBarCount;
			edgeStopPatternBarNum = EndGuardBarCount;
			totalBarNum = TotalBarCount;
			totalModuleNum = TotalModuleCount;
			// Each pattern entry is a bar's share of one character's width, so matching does not
			// depend on how large the symbol is printed.
			setAPatterns = new double[UpcEanSpec.ENCODE_CHAR_A.Length][];
			for (int i = 0; i < UpcEanSpec.ENCODE_CHAR_A.Length; i++)
			{
				setAPatterns[i] = new double[UpcEanSpec.BAR_PER_CHAR];
				for (int j = 0; j < UpcEanSpec.BAR_PER_CHAR; j++)
				{
					setAPatterns[i][j] = (double)UpcEanSpec.ENCODE_CHAR_A[i][j] / UpcEanSpec.MODULE_PER_CHAR;
				}
			}
			setCPatterns = new double[UpcEanSpec.ENCODE_CHAR_C.Length][];
			for (int k = 0; k < UpcEanSpec.ENCODE_CHAR_C.Length; k++)
			{
				setCPatterns[k] = new double[UpcEanSpec.BAR_PER_CHAR];
				for (int m = 0; m < UpcEanSpec.BAR_PER_CHAR; m++)
				{
					setCPatterns[k][m] = (double)UpcEanSpec.ENCODE_CHAR_C[k][m] / UpcEanSpec.MODULE_PER_CHAR;
				}
			}
		}
		public override ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine)
		{
			ArrayList result = new ArrayList();
			int[] barWidths = getBarWidthesFromScanLine(currScanLine);
			if (barWidths == null || barWidths.Length == 0)
			{
				return null;
			}
			int totalWidth = 0;
			int i;
			for (i = 0; i < barWidths.Length; i++)
			{
				totalWidth += barWidths[i];
			}
			// Scales the whole symbol width to one character, e.g. 190 pixels over 95 modules
			// gives 2 pixels per module, times MODULE_PER_CHAR.
			double charWidth = (double)totalWidth * UpcEanSpec.MODULE_PER_CHAR / TotalModuleCount;
			result.Add(UpcEanSpec.ENCODE_START_STOP_ID);
			for (int k = 0; k < 6; k++)
			{
				// Left-half digits sit just after the start guard and use set A.
				int digit = this.MatchCharacter(barWidths, StartGuardBarCount + UpcEanSpec.BAR_PER_CHAR * k, true, charWidth);
				result.Add(digit);
			}
			for (int m = 0; m < 6; m++)
			{
				// Right-half digits are offset past the middle guard and use set C.
				int digit = this.MatchCharacter(barWidths, StartGuardBarCount + MiddleGuardBarCount + UpcEanSpec.BAR_PER_CHAR * (m + 6), false, charWidth);
				result.Add(digit);
			}
			result.Add(UpcEanSpec.ENCODE_START_STOP_ID);
			return result;
		}
		private int MatchCharacter(int[] barWidths, int startIndex, bool useSetA, double expectedCharWidth)
		{
			int digit = -1;
			int total = 0;
			int barIndex;
			for (barIndex = startIndex; barIndex < startIndex + UpcEanSpec.BAR_PER_CHAR; barIndex++)
			{
				total += barWidths[barIndex];
			}
			// A character less than half or more than twice the expected width is rejected as -1,
			// which later fails the check-digit range test.
			if (total * 2 < expectedCharWidth)
			{
				return -1;
			}
			if (total > expectedCharWidth * 2.0)
			{
				return -1;
			}
			double[] expected = new double[UpcEanSpec.BAR_PER_CHAR];
			double minDistance = 10000.0;
			double[][] patterns = useSetA ? setAPatterns : setCPatterns;
			for (int i = 0; i < patterns.Length; i++)
			{
				double distance = 0.0;
				for (int j = 0; j < UpcEanSpec.BAR_PER_CHAR; j++)
				{
					// Scales each pattern to this character's own total width, then scores it by
					// summed squared differences; on a tie the lower digit wins.
					expected[j] = patterns[i][j] * total;
					double diff = barWidths[j + startIndex] - expected[j];
					distance += diff * diff;
				}
				if (distance < minDistance)
				{
					minDistance = distance;
					digit = i;
				}
			}
			return digit;
		}
		public override int[] parseEncodedMessage(int[] encodedMsgVals)
		{
			if (encodedMsgVals == null || encodedMsgVals.Length == 0)
			{
				return null;
			}
			if (!this.HasValidCheckDigit(encodedMsgVals))
			{
				return null;
			}
			ArrayList chars = new ArrayList();
			// Skips the leading marker and the last two entries, the check digit and the trailing
			// marker; adding 48 gives the character code for digits 0 to 9.
			for (int i = 1; i < encodedMsgVals.Length - 2; i++)
			{
				chars.Add(encodedMsgVals[i] + 48);
			}
			if (chars.Count == 0)
			{
				return null;
			}
			int[] result = new int[chars.Count];
			for (int j = 0; j < result.Length; j++)
			{
				result[j] = (int)chars[j];
			}
			return result;
		}
		private bool HasValidCheckDigit(int[] values)
		{
			int sum = 0;
			for (int i = 1; i < values.Length - 2; i++)
			{
				// Walks the digits right to left from the one before the check digit, weighting
				// them 3, 1, 3, and so on. A weighted sum of 57 needs a check digit of (10 - 7) %
				// 10 = 3.
				int digit = values[values.Length - 2 - i];
				int weight = i % 2 == 1 ? 3 : 1;
				if (digit < 0 || digit > 9)
				{
					return false;
				}
				sum += digit * weight;
			}
			return values[values.Length - 2] == (10 - sum % 10) % 10;
		}
		private static readonly int StartGuardBarCount = 3;
		private static readonly int EndGuardBarCount = 3;
		private static readonly int MiddleGuardBarCount = 5;
		/// <summary>
		/// Fifty-nine bars minus the eleven guard bars leaves forty-eight for the twelve digits.
		/// </summary>
		private static readonly int TotalBarCount = 59;
		private static readonly int TotalModuleCount = 95;
		private double[][] setAPatterns;
		private double[][] setCPatterns;
	}
}
