using System.Collections;
using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.Scanning
{
    /// <summary>
    /// This class defines the rules for how the barcodes requested by a user will be
    /// dealt with. Hints on barcode type, scanning direction, and area to
    /// focus will cut the search down on limited cycles.
    /// </summary>
    internal class ScanConfig
    {
        private ArrayList targetSpecs;
        private int scanDirections;
        private ScanRect scanArea;
        private bool supplementary;

        /// <summary>
        /// Constructor for no parameters.
        /// </summary>
        public ScanConfig()
        {
            // Defaults: no target specs, all four directions, no area (the whole image) and no
            // supplementary reading.
            targetSpecs = new ArrayList();
            scanDirections = ScanOption.SCAN_FROM_LEFT_TO_RIGHT | ScanOption.SCAN_FROM_TOP_TO_BOTTOM | ScanOption.SCAN_FROM_RIGHT_TO_LEFT | ScanOption.SCAN_FROM_BOTTOM_TO_TOP;
            scanArea = null;
            supplementary = false;
        }

        /// <summary>
        /// Set the target barcode type as the search spec. Only the first matching type is taken.
        /// </summary>
        /// <param name="encodeSpecs">a user friendly encode spec input like BarcodeReader.EAN13</param>
        public void setTargetSpecs(int encodeSpecs)
        {
            // Replaces the previous list. Flags are checked in fixed priority: CODE128, CODE39,
            // INTERLEAVED25, EAN13, EAN8, UPCA, UPCE, PDF417. Only the first match is kept, so
            // EAN13|CODE39 yields CODE39 alone. With no matching flag the list stays empty and
            // nothing is scanned.
            targetSpecs = new ArrayList();
            // Maps public BarcodeReader flags onto BarcodeProcessor type ids, which are different
            // numbers.
            if ((encodeSpecs & BarcodeReader.CODE128) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.CODE128);
                return;
            }

            if ((encodeSpecs & BarcodeReader.CODE39) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.CODE39);
                return;
            }

            if ((encodeSpecs & BarcodeReader.INTERLEAVED25) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.INTERLEAVED25);
                return;
            }

            if ((encodeSpecs & BarcodeReader.EAN13) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.EAN13);
                return;
            }

            if ((encodeSpecs & BarcodeReader.EAN8) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.EAN8);
                return;
            }

            if ((encodeSpecs & BarcodeReader.UPCA) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.UPCA);
                return;
            }

            if ((encodeSpecs & BarcodeReader.UPCE) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.UPCE);
                return;
            }

            if ((encodeSpecs & BarcodeReader.PDF417) > 0)
            {
                targetSpecs.Add(BarcodeProcessor.PDF417);
            }
        }

        /// <summary>
        /// Get the target barcode specs as an ArrayList instance.
        /// </summary>
        /// <returns> the array list instance which contains the barcode spec types.
        /// </returns>
        public ArrayList getTargetBarcodeSpecs()
        {
            return targetSpecs;
        }

        public int getTargetScanDirections()
        {
            return scanDirections;
        }

        public void setTargetScanDirections(int targetScanDirections)
        {
            int directions = targetScanDirections;
            // 15 is the four direction bits together (1|2|4|8). A value with none of them set,
            // e.g. 0 or 16, is ignored and the previous set is kept. Otherwise the value is stored
            // whole, including any bits above 15.
            int allDirections = 15;
            if ((directions & allDirections) != 0)
            {
                scanDirections = targetScanDirections;
            }
        }

        public ScanRect getTargetScanArea()
        {
            return scanArea;
        }

        public void setTargetScanArea(ScanRect targetScanArea)
        {
            // null means the whole image is scanned.
            scanArea = targetScanArea;
        }

        public bool isReadSupplementary()
        {
            return supplementary;
        }

        public void setReadSupplementary(bool readSupplementary)
        {
            supplementary = readSupplementary;
        }
    }
}
//...................EOF..........
