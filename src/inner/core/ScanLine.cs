/*
 * Holds the widths of consecutive same-color sections found along one scan line, plus the line's
 * direction, color threshold and fixed row or column index. setWidths stores the widths and
 * derives each section's start and end offset and the total length. getSectionStartPoint and
 * getSectionStopPoint turn those offsets into image x/y points for the scan direction. setWidths
 * must be called with a non-empty array before the section count or the point methods give
 * meaningful results.
 */
namespace OnBarcode.BarcodeReader.inner.core {
    internal class ScanLine {
        /// <summary>
        /// Set by callers. UpcEanSpec starts its bar scans at section 0 when this is true and at
        /// section 1 otherwise, then steps by two.
        /// </summary>
        private bool blackFirst = false;

        /// <summary>
        /// Stays 0 until setWidths gets a non-empty array. After that it equals widths.Length.
        /// </summary>
        private int sectionNum = 0;

        /// <summary>
        /// setWidths keeps the caller's array itself, not a copy, so merge also changes that array.
        /// </summary>
        private int[] widths = null;

        /// <summary>
        /// Expected to be one of the ScanParameters direction constants. Any other value makes both
        /// point methods return (0, 0).
        /// </summary>
        private int scanDirection;

        private int scanColorThrd;

        private int lineIdx;

        private int totalWidth;

        /// <summary>
        /// sectionStops[i] always equals sectionStarts[i] + widths[i], so a stop is the exclusive
        /// end of its section.
        /// </summary>
        private int[] sectionStarts;

        private int[] sectionStops;

        private int cluster = 0;

        public ScanLine(int scanDirection, int scanColorThrd, int lineIdx) {
            this.scanDirection = scanDirection;
            this.scanColorThrd = scanColorThrd;
            this.lineIdx = lineIdx;
        }

        /// <summary>
        /// Builds running offsets. For example, widths {3, 5, 2} give starts {0, 3, 8}, stops {3,
        /// 8, 10} and totalWidth 10.
        /// </summary>
        private void computeSectionPositions() {
            sectionNum = widths.Length;
            sectionStarts = new int[sectionNum];
            sectionStops = new int[sectionNum];
            totalWidth = widths[0];
            sectionStarts[0] = 0;
            sectionStops[0] = widths[0];
            for (int i = 1; i < sectionNum; i++) {
                sectionStarts[i] = sectionStarts[i - 1] + widths[i - 1];
                sectionStops[i] = sectionStops[i - 1] + widths[i];
                totalWidth += widths[i];
            }
        }

        public EdgePoint getSectionStartPoint(int sectIdx) {
            int x = 0;
            int y = 0;
            if (scanDirection == ScanParameters.DIRECTION_LEFT_TO_RIGHT) {
                x = sectionStarts[sectIdx];
                y = lineIdx;
            } else if (scanDirection == ScanParameters.DIRECTION_TOP_TO_BOTTOM) {
                x = lineIdx;
                y = sectionStarts[sectIdx];
            } else if (scanDirection == ScanParameters.DIRECTION_RIGHT_TO_LEFT) {
                // Mirrors the offset against the sum of the widths. With totalWidth 10 and a start
                // of 3, x is 6. This matches image columns only when the widths cover the whole
                // line.
                x = totalWidth - 1 - sectionStarts[sectIdx];
                y = lineIdx;
            } else if (scanDirection == ScanParameters.DIRECTION_BOTTOM_TO_TOP) {
                x = lineIdx;
                y = totalWidth - 1 - sectionStarts[sectIdx];
            }
            return new EdgePoint(x, y);
        }

        public EdgePoint getSectionStopPoint(int sectIdx) {
            int x = 0;
            int y = 0;
            if (scanDirection == ScanParameters.DIRECTION_LEFT_TO_RIGHT) {
                x = sectionStops[sectIdx];
                y = lineIdx;
            } else if (scanDirection == ScanParameters.DIRECTION_TOP_TO_BOTTOM) {
                x = lineIdx;
                y = sectionStops[sectIdx];
            } else if (scanDirection == ScanParameters.DIRECTION_RIGHT_TO_LEFT) {
                x = totalWidth - 1 - sectionStops[sectIdx];
                y = lineIdx;
            } else if (scanDirection == ScanParameters.DIRECTION_BOTTOM_TO_TOP) {
                x = lineIdx;
                y = totalWidth - 1 - sectionStops[sectIdx];
            }
            return new EdgePoint(x, y);
        }

        /// <summary>
        /// Adds the other line's widths element by element, and only when both arrays have the same
        /// length. The section offsets and totalWidth are not recomputed.
        /// </summary>
        public void merge(ScanLine aScanLine) {
            if (widths.Length == aScanLine.widths.Length)
                for (int i = 0; i < widths.Length; i++) widths[i] += aScanLine.widths[i];
        }

        /// <summary>
        /// Returns an empty string when no widths are set. Otherwise it lists every width with a
        /// trailing comma.
        /// </summary>
        public string toString() {
            if (widths == null) return "";
            string s = "Widthes: ";
            for (int i = 0; i < widths.Length; i++)
                s = s + widths[i] + ", ";
            return s;
        }

        public bool isBlackFirst() {
            return blackFirst;
        }

        public void setBlackFirst(bool blackFirst) {
            this.blackFirst = blackFirst;
        }

        public int getSectionNum() {
            return sectionNum;
        }

        public int[] getWidths() {
            return widths;
        }

        public void setWidths(int[] widths) {
            this.widths = widths;
            // A null or empty array leaves sectionNum and the old offsets as they were.
            if (this.widths != null && widths.Length > 0) computeSectionPositions();
        }

        public int getScanDirection() {
            return scanDirection;
        }

        public int getScanColorThrd() {
            return scanColorThrd;
        }

        public int getCluster() {
            return cluster;
        }

        public void setCluster(int cluster) {
            this.cluster = cluster;
        }
    }
}
