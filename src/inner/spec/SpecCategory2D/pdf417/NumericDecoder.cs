namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417
{
	using BigNumber = OnBarcode.BarcodeReader.inner.math.Arithmetic.BigNumber;
	using System.Collections;
	
	internal class NumericDecoder
	{
		public static ArrayList decode(int[] data, int startIdx, int stopIdx)
		{
			int nData = stopIdx - startIdx + 1;
			int[] dataValue = new int[nData];
			for (int i = startIdx; i <= stopIdx; i++)
				dataValue[i - startIdx] = data[i];
			
			int nDataValue = dataValue.Length;
			int nBlocks = nDataValue / 15;
			int nRemaining = nDataValue - nBlocks * 15;
			
			ArrayList malResult = new ArrayList();
			
			//decode the block datapart
			for (int i = 0; i < nBlocks; i++)
			{
				BigNumber bi4Temp = new BigNumber("0");
				for (int j = 0; j < 15; j++)
				{
					bi4Temp = BigNumber.mul(bi4Temp, new BigNumber(900L));
                    bi4Temp = BigNumber.add(bi4Temp, new BigNumber((long)dataValue[i * 15 + j]));
				}
				
				int[] intTemp = new int[45];
				for (int j = 0; j < 45; j++)
				{
					intTemp[j] = BigNumber.mod(bi4Temp, 10);
					bi4Temp = BigNumber.div(bi4Temp, 10);
				}
				if (intTemp[44] != 1)
				{
					return null;
				}
				for (int j = 1; j < 45; j++)
				{
					malResult.Add(intTemp[44 - j] + 48);
				}
			}
			
			//decode the remaining datapart
			if (nRemaining > 0)
			{
				BigNumber bi4Temp = new BigNumber("0");
				
				for (int j = 0; j < nRemaining; j++)
				{
					bi4Temp = BigNumber.mul(bi4Temp, new BigNumber(900L));
					bi4Temp = BigNumber.add(bi4Temp, new BigNumber((long)dataValue[nBlocks * 15 + j]));
				}
				
				int[] intTemp = new int[45];
				for (int j = 0; j < 45; j++)
				{
					intTemp[j] = BigNumber.mod(bi4Temp, 10);
					bi4Temp = BigNumber.div(bi4Temp, 10);
				}
				
				int end = 44;
				for (int i = 0; i < 45; i++)
				{
					if (intTemp[44 - i] != 0)
					{
						end = i;
						break;
					}
				}
				for (int j = end + 1; j < 45; j++)
				{
					malResult.Add(intTemp[44 - j] + 48);
				}
			}
			return malResult;
		}
	}
}
