/*
 * Holds the settings for one scan pass: a barcode spec, one of four direction codes, a scan
 * rectangle and a flag for a pure black-and-white image. The constructor checks the direction
 * code, and isXDirection and isYDirection sort the stored code into a horizontal or vertical scan.
 */
using OnBarcode.BarcodeReader.inner.spec;

namespace OnBarcode.BarcodeReader.inner.core
{
    class ScanParameters
    {
        private BarcodeSpec barcodeSpec;
        private int direction;
        private ScanRect scanArea;
        private bool isPureBWImage;

        /// <summary>
        /// Direction codes run from 0 to 3; codes 0 and 2 scan along the x axis and codes 1 and 3
        /// along the y axis.
        /// </summary>
        public static int DIRECTION_LEFT_TO_RIGHT = 0;
        public static int DIRECTION_TOP_TO_BOTTOM = 1;
        public static int DIRECTION_RIGHT_TO_LEFT = 2;
        public static int DIRECTION_BOTTOM_TO_TOP = 3;

        public ScanParameters(BarcodeSpec barcodeSpec, int direction, ScanRect scanArea, bool isPureBWImage)
        {
            this.barcodeSpec = barcodeSpec;
            // A code outside 0 to 3, such as 7 or -1, becomes DIRECTION_LEFT_TO_RIGHT instead of
            // being rejected.
            if (isValidDirection(direction))
            {
                this.direction = direction;
            }
            else
            {
                this.direction = DIRECTION_LEFT_TO_RIGHT;
            }
            this.scanArea = scanArea;
            this.isPureBWImage = isPureBWImage;
        }

        public BarcodeSpec getBarcodeSpec()
        {
            return barcodeSpec;
        }

        public void setBarcodeSpec(BarcodeSpec barcodeSpec)
        {
            this.barcodeSpec = barcodeSpec;
        }

        public int getDirection()
        {
            return direction;
        }

        /// <summary>
        /// Stores the value as given; the isValidDirection check runs only in the constructor.
        /// </summary>
        public void setDirection(int direction)
        {
            this.direction = direction;
        }

        private bool isValidDirection(int value)
        {
            return value == DIRECTION_LEFT_TO_RIGHT || value == DIRECTION_TOP_TO_BOTTOM || value == DIRECTION_RIGHT_TO_LEFT || value == DIRECTION_BOTTOM_TO_TOP;
        }

        /// <summary>
        /// True only for codes 0 and 2.
        /// </summary>
        public bool isXDirection()
        {
            return direction == DIRECTION_LEFT_TO_RIGHT || direction == DIRECTION_RIGHT_TO_LEFT;
        }

        /// <summary>
        /// True only for codes 1 and 3.
        /// </summary>
        public bool isYDirection()
        {
            return direction == DIRECTION_TOP_TO_BOTTOM || direction == DIRECTION_BOTTOM_TO_TOP;
        }

        public ScanRect getScanArea()
        {
            return scanArea;
        }

        public void setScanArea(ScanRect scanArea)
        {
            this.scanArea = scanArea;
        }

        public bool getPureBWImage()
        {
            return isPureBWImage;
        }

        public void setPureBWImage(bool pureBWImage)
        {
            isPureBWImage = pureBWImage;
        }
    }
}
