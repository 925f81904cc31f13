/*
 * Turns a run of numeric-compaction codewords into decimal digit character codes. Each group of 15
 * codewords is read as a base-900 number and expanded to 45 decimal digits, and the leading 1
 * digit is dropped before the remaining digits are emitted. Returns null when a full group lacks
 * that leading 1.
 */
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417
{
	using BigNumber = OnBarcode.BarcodeReader.inner.math.Arithmetic.BigNumber;
	using System.Collections;
	
	internal class NumericDecoder
	{
		public static ArrayList decode(int[] data, int startIdx, int stopIdx)
		{
			int count = stopIdx - startIdx + 1;
			int[] dataValue = new int[count];
			for (int i = startIdx; i <= stopIdx; i++)
				dataValue[i - startIdx] = data[i];
			
			int length = dataValue.Length;
			// For example, 17 codewords give one full block of 15 and 2 remaining codewords.
			int nBlocks = length / 15;
			int nRemaining = length - nBlocks * 15;
			
			ArrayList result = new ArrayList();
			
			//decode the block datapart
			for (int i = 0; i < nBlocks; i++)
			{
				BigNumber value = new BigNumber("0");
				for (int j = 0; j < 15; j++)
				{
					value = BigNumber.mul(value, new BigNumber(900L));
					value = BigNumber.add(value, new BigNumber(dataValue[i * 15 + j]));
				}
				
				int[] digits = new int[45];
				// Digits are stored lowest first; 900^15 is below 10^45, so 45 digits always hold
				// a full block.
				for (int j = 0; j < 45; j++)
				{
					digits[j] = BigNumber.mod(value, 10);
					value = BigNumber.div(value, 10);
				}
				if (digits[44] != 1)
				{
					return null;
				}
				for (int j = 1; j < 45; j++)
				{
					// Adding 48 turns each digit into its ASCII character code.
					result.Add(digits[44 - j] + 48);
				}
			}
			
			//decode the remaining datapart
			if (nRemaining > 0)
			{
				BigNumber value = new BigNumber("0");
				
				for (int j = 0; j < nRemaining; j++)
				{
					value = BigNumber.mul(value, new BigNumber(900L));
					value = BigNumber.add(value, new BigNumber(dataValue[nBlocks * 15 + j]));
				}
				
				int[] digits = new int[45];
				for (int j = 0; j < 45; j++)
				{
					digits[j] = BigNumber.mod(value, 10);
					value = BigNumber.div(value, 10);
				}
				
				int end = 44;
				// Scans from the top for the first nonzero digit and skips it as the leading
				// marker. For example, the single codeword 11 gives the digits 1,1, so only "1" is
				// emitted. A zero value leaves end at 44, and nothing is emitted.
				for (int i = 0; i < 45; i++)
				{
					if (digits[44 - i] != 0)
					{
						end = i;
						break;
					}
				}
				for (int j = end + 1; j < 45; j++)
				{
					result.Add(digits[44 - j] + 48);
				}
			}
			return result;
		}
	}
}
