using System.Collections;
using OnBarcode.BarcodeReader.inner.math.Arithmetic;
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417
{
	/// <summary>
	/// we handle the byte compaction mode in this class 
	/// </summary>
	class Pdf417ByteDecoder
	{
		/// <summary>
		/// decode the codewords return the bytes in specified mode
		/// </summary>
		/// <param name="data">codewords array</param>
		/// <param name="startIdx">start index</param>
		/// <param name="stopIdx">stop index</param>
		/// <param name="mode924">whether the byte compaction mode is 924</param>
		public static ArrayList decode(int[] data, int startIdx, int stopIdx, bool mode924)
		{
			int totalCount = stopIdx - startIdx + 1;
			int[] source = new int[totalCount];
			
			for (int i = startIdx; i <= stopIdx; i++)
			{
				source[i - startIdx] = data[i];
			}
			
			int len = source.Length;
			int dataCount = len / 5; //24-codewords
			int tailCount = len - dataCount * 5; // tai-codewords
			// Outside mode 924, a full final group of five is still emitted as one byte per
			// codeword; for example, 10 codewords give one packed group plus five raw bytes.
			if (!mode924 && (tailCount == 0))
			{
				dataCount--;
				tailCount = 5;
			}
			ArrayList res = new ArrayList();

			for (int i = 0; i < dataCount; i++)
			{
				// Five base-900 codewords form one number, which is split into six base-256 digits
				// lowest first and then added highest first.
				BigNumber sum = new BigNumber("0");
				for (int j = 0; j < 5; j++)
				{
					sum = BigNumber.mul(sum, new BigNumber(900));
					sum = BigNumber.add(sum, new BigNumber(source[i * 5 + j]));
				}
				int[] byteArr = new int[6];
				for (int k = 0; k < 6; k++)
				{
					byteArr[k] = BigNumber.mod(sum, 256);
					sum = BigNumber.div(sum, 256);
				}
				for (int k = 0; k < 6; k++)
				{
					res.Add(byteArr[5 - k]);
				}
			}
			
			if (tailCount > 0)
			{
				for (int l = 0; l < tailCount; l++)
				{
					res.Add(source[dataCount * 5 + l]);
				}
			}
			
			return res;
		}
	}
}
