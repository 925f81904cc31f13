/*
 * Base class for a barcode symbology. It holds the type, category and module width, which default
 * to -1, -1 and 0. Subclasses turn a ScanLine into edges, encoded values and parsed message
 * values.
 */
using System.Collections;
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.spec {
    internal abstract class BarcodeSpec {
        protected int type;
        protected int category;
        protected int moduleWidth;

        public abstract ArrayList getEdgesFromScanLine(ScanLine currScanLine);

        public abstract int[] filterInvalidBars(ScanLine currScanLine);

        public abstract ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine);

        /// <summary>
        /// The add-on hooks return null unless a subclass overrides them, so callers must handle
        /// null.
        /// </summary>
        public virtual ArrayList getEncodeSupplementaryMessageFromScanLine(ScanLine currScanLine) {
            return null;
        }

        public abstract int[] parseEncodedMessage(int[] encodedMsgVals);

        public virtual int[] parseAddOnEncodedMessage(int[] encodedMsgVals) {
            return null;
        }

        public BarcodeSpec() {
            type = -1;
            category = -1;
            moduleWidth = 0;
        }

        public int getType() {
            return type;
        }

        public void setType(int type) {
            this.type = type;
        }

        public int getCategory() {
            return category;
        }

        public void setCategory(int category) {
            this.category = category;
        }

        public int getModuleWidth() {
            return moduleWidth;
        }

        public void setModuleWidth(int moduleWidth) {
            this.moduleWidth = moduleWidth;
        }

        /// <summary>
        /// The category values are public static fields that are not read-only.
        /// </summary>
        public static int CATEGORY_1D = 1;
        public static int CATEGORY_MULTITRACK = 2;
        public static int CATEGORY_2D = 3;
    }
}
