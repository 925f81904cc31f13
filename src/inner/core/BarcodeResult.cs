using System;
using System.Collections;
using OnBarcode.BarcodeReader.inner.spec;
using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.algo.b;
using OnBarcode.BarcodeReader.inner.algo.ScanAnalysis;
using OnBarcode.BarcodeReader.inner.core.Collection;

namespace OnBarcode.BarcodeReader.inner.core
{
    /// <summary>
    /// A barcode class containing getters and setters for various barcode characteristics:
    /// its boundary, encoded message, barcode spec, scan direction, color thresholds,
    /// noise flag and scan area.
    /// </summary>
    internal class BarcodeResult
    {
        private Binarizer imageManager;
        private CandidateBoundary barcodeBoundary;
        private string message;
        private BarcodeSpec spec;
        private int direction;
        private ArrayList colorThresholds;
        private bool noisy;
        private ScanRect area;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarcodeResult(Binarizer imageManager)
        {
            // Message starts empty, so hasEncodedMsg is false. direction, colorThresholds, noisy
            // and area keep their defaults 0, null, false and null until set.
            this.imageManager = imageManager;
            barcodeBoundary = null;
            message = "";
            spec = null;
        }

        //
        //
        // **********************
        // ***** Business Methods
        // **********************
        //
        public bool IsSameTo(BarcodeResult aBarcode)
        {
            return false;
        }

        public int Parse()
        {
            return 0;
        }

        /// <summary>
        /// Determine if one barcode is the same as the other by their content, e.g., 23958358209 vs. 38955395.
        /// </summary>
        /// <param name="aBarcode"> the test object.
        /// </param>
        /// <returns> check whether this barcode has the same message as the test object.
        /// </returns>
        public bool contains(BarcodeResult aBarcode)
        {
            // This is an exact ordinal comparison. aBarcode must not be null, and a null message
            // on this instance throws.
            string own = message;
            string other = aBarcode.message;
            if (own.Equals(other))
            {
                return true;
            }
            return false;
        }

        //
        // *****************************************
        // ***** Determine if a Barcode is the Same
        // *****************************************
        //
        /// <summary>
        /// Determine if one barcode is the same as the other by their polygon shape: true when
        /// any pair of their corner points is closer than 10 pixels.
        /// </summary>
        /// <param name="aBarcode"> the test object.
        /// </param>
        /// <returns> check whether this barcode is the same as the test object barcode.
        /// </returns>
        public bool isSameTo(BarcodeResult aBarcode)
        {
            // Both boundaries must be set, or this throws. BarcodeProcessor uses this check to
            // drop duplicates across scan cycles.
            Quadrilateral own = getBoundary().getPolygon4();
            Quadrilateral other = aBarcode.getBoundary().getPolygon4();

            for (int i = 0; i < own.getEndPoints().Length; i++)
            {
                for (int j = 0; j < other.getEndPoints().Length; j++)
                {
                    // One close corner pair is enough. Two boxes that share only one corner 9.9
                    // pixels apart count as the same barcode. The test is strict, so exactly 10
                    // pixels is not a match.
                    double aDistance = LineGeometry.distance(own.getEndPoints()[i], other.getEndPoints()[j]);
                    if (aDistance < 10)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string toString()
        {
            string text = "";
            text += "Barcode: Message = " + message;
            // Throws if no boundary has been set.
            text += "; Boundary = " + barcodeBoundary.getPolygon4().ToString();
            return text;
        }

        //
        // ***********************
        // ***** Accessor Methods
        // ***********************
        //
        /// <summary>
        /// Get the boundary of a barcode.
        /// </summary>
        /// <returns> The boundary area occupied by the barcode.
        /// </returns>
        public CandidateBoundary getBoundary()
        {
            return barcodeBoundary;
        }

        /// <summary>
        /// Set the boundary of a barcode.
        /// </summary>
        /// <param name="boundary"> "Barcode's boundary"
        /// </param>
        public void setBoundary(CandidateBoundary boundary)
        {
            barcodeBoundary = boundary;
        }

        /// <summary>
        /// Get the encode message of a barcode.
        /// </summary>
        /// <returns> The encode message held by the barcode.
        /// </returns>
        public string getEncodedMsg()
        {
            return message;
        }

        /// <summary>
        /// Set the encode message of a barcode.
        /// </summary>
        /// <param name="encodedMsg"> an encoded message read out from the barcode.
        /// </param>
        public void setEncodedMsg(string encodedMsg)
        {
            message = encodedMsg;
        }

        /// <summary>
        /// Check if the barcode has encoded message.
        /// </summary>
        /// <returns> a boolean value.
        /// </returns>
        public bool hasEncodedMsg()
        {
            // False for the initial empty message; throws if setEncodedMsg was given null.
            return message.Length > 0;
        }

        public BarcodeSpec getBarcodeSpec()
        {
            return spec;
        }

        public void setBarcodeSpec(BarcodeSpec barcodeSpec)
        {
            spec = barcodeSpec;
        }

        public int getScanDirection()
        {
            return direction;
        }

        public void setScanDirection(int scanDirection)
        {
            direction = scanDirection;
        }

        /// <summary>
        /// The array of color thresholds obtained for the barcode.
        /// </summary>
        public ArrayList getScanColorThrds()
        {
            // null until setScanColorThrds is called.
            return colorThresholds;
        }

        public void setScanColorThrds(ArrayList scanColorThrds)
        {
            colorThresholds = scanColorThrds;
        }

        public bool getNoiseImage()
        {
            // Records which noise-filter setting found the barcode. BarcodeProcessor restores that
            // setting before reading supplementary digits.
            return noisy;
        }

        public void setNoiseImage(bool noiseImage)
        {
            noisy = noiseImage;
        }

        public ScanRect getScanArea()
        {
            return area;
        }

        public void setScanArea(ScanRect scanArea)
        {
            area = scanArea;
        }
    }
}
//............ EOF ............
