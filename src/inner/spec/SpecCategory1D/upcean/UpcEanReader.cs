/*
 * Decodes an 8-digit UPC/EAN layout of 43 elements: a three-element start guard, four left digits,
 * a five-element middle guard, four right digits and a three-element stop guard. Each digit is
 * matched by scaling stored module-ratio tables to the digit's measured width and picking the
 * nearest. The decoded list is bracketed by start/stop markers, and parseEncodedMessage only
 * returns text once the weighted check digit agrees.
 */
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.upcean
{
	using OnBarcode.BarcodeReader.inner.Boundaries;
	using OnBarcode.BarcodeReader.inner.core;

	internal class UpcEanReader : UpcEanSpec
	{
		private static int StartGuardBarNum = 3;
		private static int StopGuardBarNum = 3;
		private static int MiddleGuardBarNum = 5;
		private static int TotalBarCount = 43;
		private static int TotalModuleCount = 67;
		/// <summary>
		/// Per-digit element widths as fractions of one character, from ENCODE_CHAR_A for the left
		/// half and ENCODE_CHAR_C for the right; built once here and read by getDigit.
		/// </summary>
		private double[][] leftRatios;
		private double[][] rightRatios;

		public UpcEanReader()
		{
			type = BarcodeProcessor.EAN8;
			edgeStartPatternBarNum = StartGuardBarNum;
			edgeStopPatternBarNum = StopGuardBarNum;
			totalBarNum = TotalBarCount;
			totalModuleNum = TotalModuleCount;
			leftRatios = new double[UpcEanSpec.ENCODE_CHAR_A.Length][];
			for (int charIndex = 0; charIndex < UpcEanSpec.ENCODE_CHAR_A.Length; charIndex++)
			{
				leftRatios[charIndex] = new double[UpcEanSpec.BAR_PER_CHAR];
				for (int barIndex = 0; barIndex < UpcEanSpec.BAR_PER_CHAR; barIndex++)
				{
					leftRatios[charIndex][barIndex] = (double) UpcEanSpec.ENCODE_CHAR_A[charIndex][barIndex] / UpcEanSpec.MODULE_PER_CHAR;
				}
			}
			rightRatios = new double[UpcEanSpec.ENCODE_CHAR_C.Length][];
			for (int charIndex = 0; charIndex < UpcEanSpec.ENCODE_CHAR_C.Length; charIndex++)
			{
				rightRatios[charIndex] = new double[UpcEanSpec.BAR_PER_CHAR];
				for (int barIndex = 0; barIndex < UpcEanSpec.BAR_PER_CHAR; barIndex++)
				{
					rightRatios[charIndex][barIndex] = (double) UpcEanSpec.ENCODE_CHAR_C[charIndex][barIndex] / UpcEanSpec.MODULE_PER_CHAR;
				}
			}
		}

		public override System.Collections.ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			int[] barWidths = getBarWidthesFromScanLine(currScanLine);
			if (barWidths == null || barWidths.Length == 0)
			{
				return null;
			}
			result.Add(UpcEanSpec.ENCODE_START_STOP_ID);
			for (int i = 0; i < 4; i++)
			{
				int digit = getDigit(barWidths, StartGuardBarNum + UpcEanSpec.BAR_PER_CHAR * i, true);
				result.Add(digit);
			}
			for (int i = 0; i < 4; i++)
			{
				// Right-half offsets also skip the middle guard and the four left digits.
				int digit = getDigit(barWidths, StartGuardBarNum + MiddleGuardBarNum + UpcEanSpec.BAR_PER_CHAR * (i + 4), false);
				result.Add(digit);
			}
			result.Add(UpcEanSpec.ENCODE_START_STOP_ID);
			return result;
		}

		/// <summary>
		/// Scales each ratio row by the digit's total width and returns the row with the least
		/// squared error, or -1 if none is below 10000.
		/// </summary>
		private int getDigit(int[] barWidths, int offset, bool isLeftHalf)
		{
			int digit = -1;
			int total = 0;
			for (int i = offset; i < offset + UpcEanSpec.BAR_PER_CHAR; i++)
			{
				total += barWidths[i];
			}
			double[] expected = new double[UpcEanSpec.BAR_PER_CHAR];
			double minDistance = 10000.0;
			double[][] ratios = isLeftHalf ? leftRatios : rightRatios;
			for (int charIndex = 0; charIndex < ratios.Length; charIndex++)
			{
				double distance = 0;
				for (int barIndex = 0; barIndex < UpcEanSpec.BAR_PER_CHAR; barIndex++)
				{
					expected[barIndex] = ratios[charIndex][barIndex] * total;
					double diff = barWidths[barIndex + offset] - expected[barIndex];
					distance += diff * diff;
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
			if (!checkCheckSum(encodedMsgVals))
			{
				return null;
			}
			System.Collections.ArrayList chars = new System.Collections.ArrayList();
			for (int i = 1; i < encodedMsgVals.Length - 1; i++)
			{
				// Adding 48 turns digits 0 to 9 into the character codes '0' to '9'.
				chars.Add(encodedMsgVals[i] + 48);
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

		/// <summary>
		/// values holds a marker, the digits and a marker; the check digit sits at values[Length -
		/// 2]. Walking leftward from the digit before it, weights alternate 3, 1, 3, and any digit
		/// outside 0 to 9 fails. Example 9638507 with check 4: 7*3 + 0 + 5*3 + 8 + 3*3 + 6 + 9*3 =
		/// 86, and (10 - 6) % 10 = 4.
		/// </summary>
		private bool checkCheckSum(int[] values)
		{
			int sum = 0;
			for (int i = 1; i < values.Length - 2; i++)
			{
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
	}
}
