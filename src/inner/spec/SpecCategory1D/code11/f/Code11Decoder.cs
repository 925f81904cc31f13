/*
 * Declares the Code 11 decoder and sets its type to BarcodeProcessor.CODE11. Edge finding, bar
 * filtering and message extraction return empty lists or null. getStopMarkStartPos judges whether
 * a run of bar and gap widths looks like a stop mark and returns the estimated narrow-element
 * width.
 */
using System;
using System.Collections;
using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code11.f
{
	/// <summary>
	/// Barcode spec for Code 11; scanning and decoding return no results yet.
	/// </summary>
	internal class Code11Decoder : OneDimensionalSpec
	{
		/// <summary>
		/// Number of alternating bars and gaps examined as one stop mark.
		/// </summary>
		private static int STOP_MARK_BAR_NUM = 5;

		public Code11Decoder()
            : base()
		{
            this.type = BarcodeProcessor.CODE11;
		}

        public override ArrayList getEdgesFromScanLine(ScanLine currScanLine)
        {
            ArrayList edges = new ArrayList();

            return edges;
        }

        /// <summary>
        /// Takes five widths at pos; elements 2 and 3 must be the wide ones and 0, 1 and 4 narrow.
        /// It returns the rounded narrow width, at least 1, or 0 when the pattern does not fit. pos
        /// must leave one width before it and one after the five for the surrounding-space check.
        /// </summary>
        private int getStopMarkStartPos(int[] candidateBarLengths, int pos)
        {
            if (pos == 0 || pos + STOP_MARK_BAR_NUM >= candidateBarLengths.Length)
                return 0;

            int totalWidth = 0;
            int[] gapsAndBars = new int[STOP_MARK_BAR_NUM];

            for (int i = 0; i < STOP_MARK_BAR_NUM; i++)
            {
                totalWidth += candidateBarLengths[pos + i];
                gapsAndBars[i] = candidateBarLengths[pos + i];
            }

            // Both wide elements must be at least as wide as each of the three narrow ones.
            if (gapsAndBars[2] < gapsAndBars[0] || gapsAndBars[2] < gapsAndBars[1]
                || gapsAndBars[2] < gapsAndBars[4])
                return 0;

            if (gapsAndBars[3] < gapsAndBars[0] || gapsAndBars[3] < gapsAndBars[1]
                || gapsAndBars[3] < gapsAndBars[4])
                return 0;

            double wideGap = (gapsAndBars[2] + gapsAndBars[3]) / 2.0;
            double narrowBar = (gapsAndBars[0] + gapsAndBars[1] + gapsAndBars[4]) / 3.0;
            double ratio = wideGap / narrowBar;
            if (ratio > 3.5 || ratio < 1.5)  // 宽窄间隙比不合法
                return 0;

            // The two wide elements may differ by a quarter of their mean plus one pixel; for a
            // mean of 6 that is 2.
            int deviation = (int)(wideGap * 0.25) + 1;
            if (Math.Abs(gapsAndBars[2] - gapsAndBars[3]) > deviation)
                return 0;

            // Each narrow pair may differ by up to the narrow mean, which tolerates large relative
            // variation in thin elements.
            if (Math.Abs(gapsAndBars[0] - gapsAndBars[1]) > narrowBar)
                return 0;

            if (Math.Abs(gapsAndBars[0] - gapsAndBars[4]) > narrowBar)
                return 0;

            if (Math.Abs(gapsAndBars[1] - gapsAndBars[4]) > narrowBar)
                return 0;

            // At least one neighbour of the pattern must be twice the integer wide width or more.
            // With widths 2, 2, 6, 6, 2 that is 12, and the result is then 2.
            if (candidateBarLengths[pos - 1] < (int)wideGap * 2
                && candidateBarLengths[pos + STOP_MARK_BAR_NUM] <
                        (int)wideGap * 2)
                return 0;

            int modulus = (int)(narrowBar + 0.5);
            return modulus > 1 ? modulus : 1;
        }

        public override int[] filterInvalidBars(ScanLine currScanLine)
        {
            return null;
        }

        public override ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine)
        {
            ArrayList encodeMessageVals = new ArrayList();

            return encodeMessageVals;
        }

        public override int[] parseEncodedMessage(int[] encodedMsgVals)
        {
            return null;
        }
	}
}
