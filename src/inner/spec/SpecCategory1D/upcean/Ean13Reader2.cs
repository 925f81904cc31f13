/*
 * Decodes an EAN-13 symbol from the bar widths of one scan line. getEncodeMessageFromScanLine
 * matches each of the twelve characters to the nearest normalized width pattern and returns the
 * pattern indexes framed by start/stop markers. parseEncodedMessage turns those indexes into
 * digits, recovers the leading digit from which table each left-half character matched, verifies
 * the checksum and returns ASCII digit codes.
 */
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.upcean
{
	using OnBarcode.BarcodeReader.inner.Boundaries;
	using OnBarcode.BarcodeReader.inner.core;
	using System.Collections;

	internal class Ean13Reader2 : UpcEanSpec
	{
		private static int EDGE_START_PATTERN_BAR_NUM = 3;
		private static int EDGE_STOP_PATTERN_BAR_NUM = 3;
		private static int MIDDLE_PATTERN_BAR_NUM = 5;
		private static int TOTAL_BAR_NUM = 59;
		private static int TOTAL_MODULE_NUM = 95;
		/// <summary>
		/// Index i holds the six-bit table pattern of the left half that gives leading digit i; a 1
		/// bit marks a character matched from the second table.
		/// </summary>
		private static int[] FIRST_DIGIT_PARITY = new int[] {0, 11, 13, 14, 19, 25, 28, 21, 22, 26};

		// To decode the content according to given scanlines
		private double[][] leftCharPatterns;

		private double[][] rightCharPatterns;

		public Ean13Reader2()
		{
			type = BarcodeProcessor.EAN13;
			edgeStartPatternBarNum = EDGE_START_PATTERN_BAR_NUM;
			edgeStopPatternBarNum = EDGE_STOP_PATTERN_BAR_NUM;
			totalBarNum = TOTAL_BAR_NUM;
			totalModuleNum = TOTAL_MODULE_NUM;
			// Left patterns hold the first table, then the second table from index
			// ENCODE_CHAR_B.Length; parseEncodedMessage reads index / 10 as the table and index %
			// 10 as the digit. Each width is divided by MODULE_PER_CHAR so patterns become
			// fractions of a character.
			leftCharPatterns = new double[ENCODE_CHAR_A.Length + ENCODE_CHAR_B.Length][];
			for (int i = 0; i < ENCODE_CHAR_A.Length; i++)
			{
				leftCharPatterns[i] = new double[BAR_PER_CHAR];
				for (int k = 0; k < BAR_PER_CHAR; k++)
				{
					leftCharPatterns[i][k] = (double) ENCODE_CHAR_A[i][k]/MODULE_PER_CHAR;
				}
			}
			for (int j = ENCODE_CHAR_B.Length; j < ENCODE_CHAR_A.Length + ENCODE_CHAR_B.Length; j++)
			{
				leftCharPatterns[j] = new double[BAR_PER_CHAR];
				for (int k = 0; k < BAR_PER_CHAR; k++)
				{
					leftCharPatterns[j][k] = (double) ENCODE_CHAR_B[j - ENCODE_CHAR_B.Length][k]/MODULE_PER_CHAR;
				}
			}
			rightCharPatterns = new double[ENCODE_CHAR_C.Length][];
			for (int j = 0; j < ENCODE_CHAR_C.Length; j++)
			{
				rightCharPatterns[j] = new double[BAR_PER_CHAR];
				for (int k = 0; k < BAR_PER_CHAR; k++)
				{
					rightCharPatterns[j][k] = (double) ENCODE_CHAR_C[j][k]/MODULE_PER_CHAR;
				}
			}
		}

		public override ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine)
		{
			ArrayList buffer = new ArrayList();

			int[] barWidthes = getBarWidthesFromScanLine(currScanLine);

			if (barWidthes == null || barWidthes.Length == 0)
			{
				return null;
			}

			buffer.Add(ENCODE_START_STOP_ID);

			for (int resultCount = 0; resultCount < 6; resultCount++)
			{
				// Left characters start after the three start-guard bars, each spanning
				// BAR_PER_CHAR bars.
				int digit = this.decodeCharacter(barWidthes, EDGE_START_PATTERN_BAR_NUM + BAR_PER_CHAR*resultCount, true);
				buffer.Add(digit);
			}

			for (int resultCount = 0; resultCount < 6; resultCount++)
			{
				// Right characters also skip the five middle-guard bars; the buffer ends with 14
				// entries, a marker at each end.
				int digit = this.decodeCharacter(barWidthes, EDGE_START_PATTERN_BAR_NUM + MIDDLE_PATTERN_BAR_NUM + BAR_PER_CHAR*(resultCount + 6), false);
				buffer.Add(digit);
			}

			buffer.Add(ENCODE_START_STOP_ID);

			return buffer;
		}

		/// <summary>
		/// Scales every pattern by the measured total width of the character's bars and picks the
		/// least summed squared difference; a fraction of 0.25 with a 20-pixel total expects 5
		/// pixels, and a measured 6 adds 1. Returns -1 when no pattern scores below 10000.
		/// </summary>
		private int decodeCharacter(int[] barWidthes, int startIndex, bool isLeftHalf)
		{
			int digit = -1;
			int sum = 0;

			int j;

			for (j = startIndex; j < startIndex + BAR_PER_CHAR; j++)
			{
				sum += barWidthes[j];
			}

			double[] expected = new double[BAR_PER_CHAR];

			double minDistance = 10000;
			double[][] patterns = isLeftHalf ? leftCharPatterns : rightCharPatterns;
			for (int charIndex = 0; charIndex < patterns.Length; charIndex++)
			{
				double distance = 0;
				for (j = 0; j < BAR_PER_CHAR; j++)
				{
					expected[j] = patterns[charIndex][j]*sum;
					double diff = barWidthes[j + startIndex] - expected[j];
					distance += diff*diff;
				}

				if (distance < minDistance)
				{
					minDistance = distance;
					digit = charIndex;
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

			int[] digits = new int[13];
			int parity = 0;

			int k;
			for (k = 1; k < 13; k++)
			{
				// Entry k holds a pattern index: % 10 gives the digit and, for the six left
				// characters, / 10 adds the table bit, first character highest. Tables 0,0,1,0,1,1
				// give 001011 = 11, found at index 1, so the leading digit is 1. A -1 character
				// stays -1 and fails verifyChecksum.
				digits[k] = encodedMsgVals[k]%10;
				if (k < 7)
				{
					parity <<= 1;
					parity += encodedMsgVals[k]/10;
				}
			}

			digits[0] = this.getFirstDigit(parity);
			if (digits[0] == -1)
			{
				return null;
			}

			bool isValidChecksum = this.verifyChecksum(digits);
			if (!isValidChecksum)
			{
				return null;
			}

			int[] result = new int[13];

			for (int t = 0; t < 13; t++)
			{
				// Adding 48 turns each digit into its ASCII code.
				result[t] = digits[t] + 48;
			}

			return result;
		}

		private int getFirstDigit(int parity)
		{
			for (int i = 0; i < 10; i++)
			{
				if (FIRST_DIGIT_PARITY[i] == parity)
				{
					return i;
				}
			}
			return -1;
		}

		private bool verifyChecksum(int[] digits)
		{
			int sum = 0;

			// Weights run 3, 1, 3, ... backwards from the digit before the check digit; the check
			// digit must equal (10 - sum % 10) % 10, so sums 57 and 60 need 3 and 0. Only the
			// other digits are range-checked.
			for (int i = 1; i < digits.Length; i++)
			{
				int digit = digits[digits.Length - 1 - i];

				int weight = i%2 == 1 ? 3 : 1;

				if (digit < 0 || digit > 9)
				{
					return false;
				}
				sum += digit*weight;
			}

			return (digits[digits.Length - 1] == (10 - sum%10)%10);
		}
	}
}
