namespace OnBarcode.BarcodeReader
{
    /// <summary>
    /// This class collects the user's scan hints into a
    /// ScanOption instance for BarcodeReader invocation.
    ///
    /// Typical usage of this class is:
    /// 1. To specify the hints, user uses "setter" methods on this instance;
    /// 2. To input the ScanOption instance into BarcodeReader.
    /// Example:
    ///    BarcodeReader.read ( anImageInstance, BarcodeReader.CODE128, anOptionInstance);
    /// </summary>
    public class ScanOption
    {
        /// <summary>
        /// Sentinel for "not set". Being negative, it also keeps isValidScanArea false until a real
        /// area is given, since every coordinate must lie in [0,1].
        /// </summary>
        private static readonly int Unset = -1;

        /// <summary>
        /// Each direction is its own bit so they can be OR-ed, e.g. LEFT_TO_RIGHT | RIGHT_TO_LEFT =
        /// 5. ScanConfig treats the low four bits (mask 15) as the direction set.
        /// </summary>
        public static int SCAN_FROM_LEFT_TO_RIGHT = 1 << 0;
        public static int SCAN_FROM_TOP_TO_BOTTOM = 1 << 1;
        public static int SCAN_FROM_RIGHT_TO_LEFT = 1 << 2;
        public static int SCAN_FROM_BOTTOM_TO_TOP = 1 << 3;

        private int direction;
        private float areaX1;
        private float areaY1;
        private float areaX2;
        private float areaY2;

        /// <summary>
        /// Constructor for no parameters.
        /// </summary>
        public ScanOption()
        {
            // All fields start at Unset, so neither validity check passes until the matching
            // setter has been called.
            direction = Unset;
            areaX1 = (float)Unset;
            areaY1 = (float)Unset;
            areaX2 = (float)Unset;
            areaY2 = (float)Unset;
        }

        /// <summary>
        /// Check the validness of the specified scan direction.
        /// </summary>
        /// <returns> true if the specified scan direction is valid.
        /// </returns>
        public bool isValidScanDirection()
        {
            // Only the sentinel is rejected. Any other int, including 0 or bits outside the four
            // flags, counts as valid here.
            return direction != Unset;
        }

        /// <summary>
        /// Check the validness of the specified scan area.
        /// </summary>
        /// <returns> true if the specified scan area is valid.
        /// </returns>
        public bool isValidScanArea()
        {
            // Each coordinate must lie in [0,1], with both ends inclusive, so (0,0,1,1) passes.
            if (areaX1 < 0 || areaX1 > 1)
            {
                return false;
            }
            if (areaY1 < 0 || areaY1 > 1)
            {
                return false;
            }
            if (areaX2 < 0 || areaX2 > 1)
            {
                return false;
            }
            if (areaY2 < 0 || areaY2 > 1)
            {
                return false;
            }
            // Corner order matters: x1 must be strictly less than x2 and y1 strictly less than y2.
            // A swapped or zero-width area such as (0.5,0,0.5,1) is rejected.
            if (areaX1 >= areaX2)
            {
                return false;
            }
            if (areaY1 >= areaY2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Defined as an area for the reader. Only barcodes inside the area can be found.
        /// </summary>
        /// <param name="x1">Defines the point located in top-left
        /// corner of the scan area.
        /// </param>
        /// <param name="y1">Defines the point located in top-left
        /// corner of the scan area.
        /// </param>
        /// <param name="x2">Defines the point located in bottom-right
        /// corner of the scan area.
        /// </param>
        /// <param name="y2">Defines the point located in bottom-right
        /// corner of the scan area.
        /// </param>
        public void setBarcodeArea(float x1, float y1, float x2, float y2)
        {
            // Values are stored unchecked; isValidScanArea reports whether they form a usable
            // area.
            areaX1 = x1;
            areaY1 = y1;
            areaX2 = x2;
            areaY2 = y2;
        }

        /// <summary>
        /// Get the directions in which the barcode scanning cycles are run.
        /// </summary>
        /// <returns> the barcode scan directions.
        /// </returns>
        public int getScanDirection()
        {
            // Returns Unset (-1) until setScanDirection is called.
            return direction;
        }

        /// <summary>
        /// Set the directions in which the barcode scanning cycles are run.
        /// </summary>
        /// <param name="scanDirection">the barcode scan directions</param>
        public void setScanDirection(int scanDirection)
        {
            direction = scanDirection;
        }

        public float getAreaX1()
        {
            return areaX1;
        }

        public float getAreaX2()
        {
            return areaX2;
        }

        public float getAreaY1()
        {
            return areaY1;
        }

        public float getAreaY2()
        {
            return areaY2;
        }
    }
}
//...............EOF.................
