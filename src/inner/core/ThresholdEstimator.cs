/*
 * Proposes threshold values for separating black from white in an image of a few gray levels, or
 * falls back to fixed, evenly spaced defaults. With a matrix, it builds a histogram and groups the
 * gray levels that are present. It then places a threshold midway between the ends of neighbouring
 * groups. Without a matrix, or when more than eight levels are present, it uses the defaults.
 */
using System.Collections;

namespace OnBarcode.BarcodeReader.inner.core
{
    /// <summary>
    /// Proposes candidate black/white thresholds from a matrix of gray values.
    /// </summary>
    internal class ThresholdEstimator
    {
        /// <summary>
        /// Both the cap on distinct gray levels before defaults are used and the number of default
        /// thresholds.
        /// </summary>
        private static int maxThresholdCount = 8;
        /// <summary>
        /// Used levels more than this apart start a new group; levels 3 apart stay in one group.
        /// </summary>
        private static int minLevelGap = 3;
        private static int colorLevels = 256;
        /// <summary>
        /// A level counts as used when its histogram count is above this, that is, at least one
        /// pixel.
        /// </summary>
        private static int minLevelCount = 0;

        private int[][] colorValues;
        private int[] thresholds;

        public ThresholdEstimator(int[][] colorValMatrix)
        {
            colorValues = colorValMatrix;
            if (colorValMatrix == null)
            {
                setDefaultThresholds();
                return;
            }
            computeThresholds();
        }

        /// <summary>
        /// Example: pixels only at gray 10 and 200 are stored as levels 11 and 201. Their gap of
        /// 190 splits them into two groups ending at 11 and 201, giving one threshold (11 + 201) /
        /// 2 + 0.5 = 106.5, cast to 106. A single used level yields no thresholds.
        /// </summary>
        private void computeThresholds()
        {
            long[] histogram = buildHistogram();
            int usedLevels = 0;
            for (int i = 0; i < histogram.Length; i++)
            {
                if (histogram[i] > minLevelCount)
                    usedLevels++;
            }
            if (usedLevels > maxThresholdCount)
            {
                setDefaultThresholds();
                return;
            }

            ArrayList levels = new ArrayList();
            for (int i = 0; i < colorLevels; i++)
            {
                if (histogram[i] > minLevelCount)
                    levels.Add(i + 1);
            }

            ArrayList groupEnds = new ArrayList();
            for (int i = 0; i < levels.Count - 1; i++)
            {
                if ((int)levels[i + 1] - (int)levels[i] > minLevelGap)
                    groupEnds.Add(levels[i]);
            }
            groupEnds.Add(levels[levels.Count - 1]);

            thresholds = new int[groupEnds.Count - 1];
            for (int i = 0; i < groupEnds.Count - 1; i++)
            {
                // Each threshold uses the last level of two neighbouring groups, not the gap
                // between them; the + 0.5 rounds half up.
                thresholds[i] = (int)(((int)groupEnds[i] + (int)groupEnds[i + 1]) / 2.0 + 0.5);
            }
        }

        /// <summary>
        /// Spreads eight thresholds evenly over the 256 levels: 28, 56, 85, 113, 142, 170, 199,
        /// 227.
        /// </summary>
        private void setDefaultThresholds()
        {
            thresholds = new int[maxThresholdCount];
            for (int i = 0; i < maxThresholdCount; i++)
            {
                thresholds[i] = (i + 1) * colorLevels / (maxThresholdCount + 1);
            }
        }

        /// <summary>
        /// Each matrix value is used as an index, so values must lie in 0..255.
        /// </summary>
        private long[] buildHistogram()
        {
            long[] histogram = new long[colorLevels];
            for (int row = 0; row < colorValues.Length; row++)
            {
                for (int col = 0; col < colorValues[row].Length; col++)
                {
                    histogram[colorValues[row][col]]++;
                }
            }
            return histogram;
        }

        public string toString()
        {
            string text = "Candidate Color Threshold: ";
            for (int i = 0; i < thresholds.Length; i++)
            {
                text = text + "[" + thresholds[i] + "], ";
            }
            return text;
        }

        public int[] getCandidateColorThresholds()
        {
            return thresholds;
        }
    }
}
