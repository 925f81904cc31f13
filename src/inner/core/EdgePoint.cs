/*
 * Holds one integer pixel position; the parameterless constructor gives (0, 0).
 */
namespace OnBarcode.BarcodeReader.inner.core
{
	internal class EdgePoint
	{
		public int x;
		public int y;

		public EdgePoint()
		{
			this.x = 0;
			this.y = 0;
		}

		public EdgePoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
