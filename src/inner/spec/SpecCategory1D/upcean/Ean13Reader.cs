using System.Collections;
using OnBarcode.BarcodeReader.inner.core;
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.upcean
{
	internal class Ean13Reader : UpcEanSpec
	{
		public Ean13Reader()
		{
			type = 40;
			edgeStartPatternBarNum = StartGuardBarCount;
			edgeStopPatternBarNum = EndGuardBarCount;
			totalBarNum = TotalBarCount;
			totalModuleNum = TotalModuleCount;
			setAPatterns = new double[UpcEanSpec.ENCODE_CHAR_A.Length][];
			for (int i = 0; i < UpcEanSpec.ENCODE_CHAR_A.Length; i++)
			{
				setAPatterns[i] = new double[UpcEanSpec.BAR_PER_CHAR];
				for (int j = 0; j < UpcEanSpec.BAR_PER_CHAR; j++)
				{
					setAPatterns[i][j] = (double)UpcEanSpec.ENCODE_CHAR_A[i][j] / (double)UpcEanSpec.MODULE_PER_CHAR;
				}
			}
			setCPatterns = new double[UpcEanSpec.ENCODE_CHAR_C.Length][];
			for (int k = 0; k < UpcEanSpec.ENCODE_CHAR_C.Length; k++)
			{
				setCPatterns[k] = new double[UpcEanSpec.BAR_PER_CHAR];
				for (int m = 0; m < UpcEanSpec.BAR_PER_CHAR; m++)
				{
					setCPatterns[k][m] = (double)UpcEanSpec.ENCODE_CHAR_C[k][m] / (double)UpcEanSpec.MODULE_PER_CHAR;
				}
			}
		}
		public override ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine)
		{
			ArrayList arrayList = new ArrayList();
			int[] array = getBarWidthesFromScanLine(currScanLine);
			if (array == null || array.Length == 0)
			{
				return null;
			}
			int num = 0;
			int num2;
			for (num2 = 0; num2 < array.Length; num2++)
			{
				num += array[num2];
			}
			double num3 = (double)num * (double)UpcEanSpec.MODULE_PER_CHAR / TotalModuleCount;
			arrayList.Add((object)UpcEanSpec.ENCODE_START_STOP_ID);
			for (int k = 0; k < 6; k++)
			{
				int num4 = this.MatchCharacter(array, StartGuardBarCount + UpcEanSpec.BAR_PER_CHAR * k, true, num3);
				arrayList.Add((object)num4);
			}
			for (int m = 0; m < 6; m++)
			{
				int num5 = this.MatchCharacter(array, StartGuardBarCount + MiddleGuardBarCount + UpcEanSpec.BAR_PER_CHAR * (m + 6), false, num3);
				arrayList.Add((object)num5);
			}
			arrayList.Add((object)UpcEanSpec.ENCODE_START_STOP_ID);
			return arrayList;
		}
		private int MatchCharacter(int[] barWidths, int startIndex, bool useSetA, double expectedCharWidth)
		{
			int num = -1;
			int num2 = 0;
			int num3;
			for (num3 = startIndex; num3 < startIndex + UpcEanSpec.BAR_PER_CHAR; num3++)
			{
				num2 += barWidths[num3];
			}
			if ((double)(num2 * 2) < expectedCharWidth)
			{
				return -1;
			}
			if ((double)num2 > expectedCharWidth * 2.0)
			{
				return -1;
			}
			double[] array = new double[UpcEanSpec.BAR_PER_CHAR];
			double num4 = 10000.0;
			double[][] array2 = useSetA ? setAPatterns : setCPatterns;
			for (int i = 0; i < array2.Length; i++)
			{
				double num5 = 0.0;
				for (int j = 0; j < UpcEanSpec.BAR_PER_CHAR; j++)
				{
					array[j] = array2[i][j] * (double)num2;
					double num6 = (double)barWidths[j + startIndex] - array[j];
					num5 += num6 * num6;
				}
				if (num5 < num4)
				{
					num4 = num5;
					num = i;
				}
			}
			return num;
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
			ArrayList arrayList = new ArrayList();
			for (int i = 1; i < encodedMsgVals.Length - 2; i++)
			{
				arrayList.Add((object)(encodedMsgVals[i] + 48));
			}
			if (arrayList.Count == 0)
			{
				return null;
			}
			int[] array = new int[arrayList.Count];
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = (int)arrayList[j];
			}
			return array;
		}
		private bool HasValidCheckDigit(int[] values)
		{
			int num = 0;
			for (int i = 1; i < values.Length - 2; i++)
			{
				int num2 = values[values.Length - 2 - i];
				int num3 = i % 2 == 1 ? 3 : 1;
				if (num2 < 0 || num2 > 9)
				{
					return false;
				}
				num += num2 * num3;
			}
			return values[values.Length - 2] == (10 - num % 10) % 10;
		}
		private static readonly int StartGuardBarCount = 3;
		private static readonly int EndGuardBarCount = 3;
		private static readonly int MiddleGuardBarCount = 5;
		private static readonly int TotalBarCount = 59;
		private static readonly int TotalModuleCount = 95;
		private double[][] setAPatterns;
		private double[][] setCPatterns;
	}
}
