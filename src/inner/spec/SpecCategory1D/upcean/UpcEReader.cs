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
		private static int[] CHECK_DIGIT_PARITY = new int[] {56, 52, 50, 49, 44, 38, 35, 42, 41, 37};

		private double[][] charPatterns;

		public UpcEReader()
		{
			type = BarcodeProcessor.UPCE;
			edgeStartPatternBarNum = EDGE_START_PATTERN_BAR_NUM;
			edgeStopPatternBarNum = EDGE_STOP_PATTERN_BAR_NUM;
			totalBarNum = TOTAL_BAR_NUM;
			totalModuleNum = TOTAL_MODULE_NUM;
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
				int tmpResult = this.decodeCharacter(barWidthes, EDGE_START_PATTERN_BAR_NUM + BAR_PER_CHAR*resultCount, true);
				buffer.Add(tmpResult);
			}

			buffer.Add(ENCODE_START_STOP_ID);

			return buffer;
		}

		private int decodeCharacter(int[] barWidthes, int startIndex, bool isLeftHalf)
		{
			int res = -1;
			int sum = 0;

			int j;
			for (j = startIndex; j < startIndex + BAR_PER_CHAR; j++)
			{
				sum += barWidthes[j];
			}

			double[] r = new double[BAR_PER_CHAR];

			double min = 10000;
			for (int kk = 0; kk < charPatterns.Length; kk++)
			{
				double sqr = 0;
				for (j = 0; j < BAR_PER_CHAR; j++)
				{
					r[j] = charPatterns[kk][j]*sum;
					double rr = barWidthes[j + startIndex] - r[j];
					sqr += rr*rr;
				}

				if (sqr < min)
				{
					min = sqr;
					res = kk;
				}
			}

			return res;
		}

		public override int[] parseEncodedMessage(int[] encodedMsgVals)
		{
			if (encodedMsgVals == null || encodedMsgVals.Length == 0)
			{
				return null;
			}

			int[] val = new int[7];
			int val2 = 0;

			int k;
			for (k = 1; k < 7; k++)
			{
				val2 <<= 1;
				val[k - 1] = encodedMsgVals[k]%10;
				val2 += encodedMsgVals[k]/10;
			}

			val[6] = this.getCheckDigit(val2);
			if (val[6] == -1)
			{
				return null;
			}

			int[] ean13Char = this.expandToUpcA(val);

			if (!verifyChecksum(ean13Char))
			{
				return null;
			}

			int[] outVal = new int[8];
			outVal[0] = 48;
			for (int t = 0; t < 7; t++)
			{
				outVal[t + 1] = val[t] + 48;
			}

			return outVal;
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
			int[] res = new int[12];

			res[0] = 0;
			res[1] = digits[0];
			res[2] = digits[1];
			res[11] = digits[6];

			switch (digits[5])
			{
				case 0:
				case 1:
				case 2:
					res[3] = digits[5];
					res[8] = digits[2];
					res[9] = digits[3];
					res[10] = digits[4];
					break;
				case 3:
					res[3] = digits[2];
					res[9] = digits[3];
					res[10] = digits[4];
					break;
				case 4:
					res[3] = digits[2];
					res[4] = digits[3];
					res[10] = digits[4];
					break;
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					res[3] = digits[2];
					res[4] = digits[3];
					res[5] = digits[4];
					res[10] = digits[5];
					break;
			}

			return res;
		}

		private bool verifyChecksum(int[] digits)
		{
			int sum = 0;

			for (int i = 1; i < digits.Length; i++)
			{
				int x = digits[digits.Length - 1 - i];

				int r = i%2 == 1 ? 3 : 1;

				if (x < 0 || x > 9)
				{
					return false;
				}
				sum += x*r;
			}

			return (digits[digits.Length - 1] == (10 - sum%10)%10);
		}
	}
}
