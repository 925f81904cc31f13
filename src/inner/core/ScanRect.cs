/*
 * A rectangle given by its top-left corner plus width and height, used for scan areas and for
 * regions cropped from a bitmap.
 */
namespace OnBarcode.BarcodeReader.inner.core
{
    internal class ScanRect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public ScanRect()
        {
            x = 0;
            y = 0;
            width = 0;
            height = 0;
        }

        public ScanRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return "Rect: " + x + ", " + y + ", " + width + ", " + height;
        }
    }
}
