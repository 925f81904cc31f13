/*
 * Decodes a UPC-E symbol of six data characters from one scan line's bar widths.
 * getEncodeMessageFromScanLine matches each character to the nearest normalized pattern and frames
 * the six indexes with markers. parseEncodedMessage splits the indexes into digits and table bits,
 * derives the check digit from the six bits, expands the result to a twelve-digit UPC-A number to
 * test the checksum, and returns ASCII codes for number system 0, the six digits and the check
 * digit.
 */
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.upcean
{
	using OnBarcode.BarcodeReader.inner.Boundaries;
	using OnBarcode.BarcodeReader.inner.core;
	using System.Collections;

	internal class UpcEReader : UpcEanSpec
	{
		private static int EDGE_START_PATTERN_BAR_NUM = 3;
		private static int EDGE_STOP_PATTERN_BAR_NUM = 5;
		private static int TOTAL_BAR_NUM = 33;
		private static int TOTAL_MODULE_NUM = 51;
		/// <summary>
		/// Index i holds the six-bit table pattern that stands for check digit i.
		/// </summary>
		private static int[] CHECK_DIGIT_PARITY = new int[] {56, 52, 50, 49, 44, 38, 35, 42, 41, 37};

		private double[][] charPatterns;

		public UpcEReader()
		{
			type = BarcodeProcessor.UPCE;
			edgeStartPatternBarNum = EDGE_START_PATTERN_BAR_NUM;
			edgeStopPatternBarNum = EDGE_STOP_PATTERN_BAR_NUM;
			totalBarNum = TOTAL_BAR_NUM;
			totalModuleNum = TOTAL_MODULE_NUM;
			// First-table patterns fill the indexes below ENCODE_CHAR_A.Length and second-table
			// patterns follow, so parseEncodedMessage reads index / 10 as the table and index % 10
			// as the digit. Each width is divided by MODULE_PER_CHAR.
			charPatterns = new double[ENCODE_CHAR_A.Length + ENCODE_CHAR_B.Length][];
			for (int i = 0; i < ENCODE_CHAR_A.Length; i++)
			{
				charPatterns[i] = new double[BAR_PER_CHAR];
				for (int k = 0; k < BAR_PER_CHAR; k++)
				{
					charPatterns[i][k] = (double) ENCODE_CHAR_A[i][k]/MODULE_PER_CHAR;
				}
			}
			for (int j = ENCODE_CHAR_A.Length; j < ENCODE_CHAR_A.Length + ENCODE_CHAR_B.Length; j++)
			{
				charPatterns[j] = new double[BAR_PER_CHAR];
				for (int k = 0; k < BAR_PER_CHAR; k++)
				{
					charPatterns[j][k] = (double) ENCODE_CHAR_B[j - ENCODE_CHAR_A.Length][k]/MODULE_PER_CHAR;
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
				// Characters start after the three start-guard bars; the five stop bars are not
				// read, and the buffer holds eight entries.
				int digit = this.decodeCharacter(barWidthes, EDGE_START_PATTERN_BAR_NUM + BAR_PER_CHAR*resultCount, true);
				buffer.Add(digit);
			}

			buffer.Add(ENCODE_START_STOP_ID);

			return buffer;
		}

		/// <summary>
		/// Nearest-pattern match by summed squared difference against patterns scaled to the
		/// character's total width; returns -1 when no score is below 10000.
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
			for (int charIndex = 0; charIndex < charPatterns.Length; charIndex++)
			{
				double distance = 0;
				for (j = 0; j < BAR_PER_CHAR; j++)
				{
					expected[j] = charPatterns[charIndex][j]*sum;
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

			int[] digits = new int[7];
			int parity = 0;

			int k;
			for (k = 1; k < 7; k++)
			{
				// Each character shifts in its table bit, first character highest, giving six
				// bits; the digits go to indexes 0 to 5.
				parity <<= 1;
				digits[k - 1] = encodedMsgVals[k]%10;
				parity += encodedMsgVals[k]/10;
			}

			// The check digit is not read as a character; it is the index at which the six table
			// bits appear in CHECK_DIGIT_PARITY.
			digits[6] = this.getCheckDigit(parity);
			if (digits[6] == -1)
			{
				return null;
			}

			int[] upcADigits = this.expandToUpcA(digits);

			if (!verifyChecksum(upcADigits))
			{
				return null;
			}

			// Output is ASCII: '0' for the number system, then the six digits and the check digit.
			int[] result = new int[8];
			result[0] = 48;
			for (int t = 0; t < 7; t++)
			{
				result[t + 1] = digits[t] + 48;
			}

			return result;
		}

		private int getCheckDigit(int parity)
		{
			for (int i = 0; i < 10; i++)
			{
				if (CHECK_DIGIT_PARITY[i] == parity)
				{
					return i;
				}
			}
			return -1;
		}

		private int[] expandToUpcA(int[] digits)
		{
			int[] upcADigits = new int[12];

			upcADigits[0] = 0;
			upcADigits[1] = digits[0];
			upcADigits[2] = digits[1];
			upcADigits[11] = digits[6];

			// The last data digit chooses the layout, and unset positions stay zero. Data
			// 1,2,3,4,5,0 with check digit c expand to 0 1 2 0 0 0 0 0 3 4 5 c.
			switch (digits[5])
			{
				case 0:
				case 1:
				case 2:
					upcADigits[3] = digits[5];
					upcADigits[8] = digits[2];
					upcADigits[9] = digits[3];
					upcADigits[10] = digits[4];
					break;
				case 3:
					// Case 3 places the first three data digits at positions 1 to 3 and the next
					// two at 9 and 10.
					upcADigits[3] = digits[2];
					upcADigits[9] = digits[3];
					upcADigits[10] = digits[4];
					break;
				case 4:
					// Case 4 places four data digits at positions 1 to 4 and the fifth at 10.
					upcADigits[3] = digits[2];
					upcADigits[4] = digits[3];
					upcADigits[10] = digits[4];
					break;
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					// Cases 5 to 9 place the first five data digits at positions 1 to 5 and the
					// last data digit itself at 10.
					upcADigits[3] = digits[2];
					upcADigits[4] = digits[3];
					upcADigits[5] = digits[4];
					upcADigits[10] = digits[5];
					break;
			}

			return upcADigits;
		}

		private bool verifyChecksum(int[] digits)
		{
			int sum = 0;

			// For twelve digits the weights from position 10 down to 0 run 3, 1, ..., 3, and the
			// last position must equal (10 - sum % 10) % 10.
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
