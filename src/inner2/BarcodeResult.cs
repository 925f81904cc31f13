/*
 * Holds one decoded barcode: its type code, its text value and its start and end slbar indexes,
 * each read and written through a paired Get and Set method.
 */
namespace OnBarcode.BarcodeReader.inner2
{
	internal class BarcodeResult
	{
		private int type;
		private string value;
		private int start_slbarIndex;
		// The start slbar index in the total pixel
		private int end_slbarIndex; // The end slbar index in the total pixel 


		/// <summary>
		/// A new result defaults to type CODE128, an empty value and both indexes at 0, so an
		/// unfilled result still reads as a CODE128 with no text.
		/// </summary>
		public BarcodeResult()
		{
			type = BarcodeReader.CODE128;
			value = "";
			start_slbarIndex = 0;
			end_slbarIndex = 0;
		}

		internal int GetBarcodeType()
		{
			return type;
		}

		internal void SetBarcodeType(int type)
		{
			this.type = type;
		}

		internal string GetValue()
		{
			return value;
		}

		internal void SetValue(string value)
		{
			this.value = value;
		}

		internal int GetStartIndex()
		{
			return start_slbarIndex;
		}

		internal void SetStartIndex(int start_slbarIndex)
		{
			this.start_slbarIndex = start_slbarIndex;
		}

		internal int GetEndIndex()
		{
			return end_slbarIndex;
		}

		internal void SetEndIndex(int end_slbarIndex)
		{
			this.end_slbarIndex = end_slbarIndex;
		}
	}
}
