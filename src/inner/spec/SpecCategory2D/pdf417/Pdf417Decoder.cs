/*
 * Turns the codewords read from a PDF417 symbol into one flat array of decoded values. decode
 * reads the length from the first element, strips trailing 900 padding, then walks the codewords
 * and cuts them into segments at the mode codewords 900, 901, 924, 902 and 913. Each segment goes
 * through decodeSegment to the text, byte or numeric decoder, and the results are joined in order.
 * Any codeword above 928, or an empty overall result, makes decode return null.
 */
using System;
using System.Collections;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417.c;

namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417
{
    internal class Pdf417Decoder
    {
        private static int textMode = 1;
        private static int byteMode = 2;
        private static int numericMode = 3;

        private static int maxCodeword = 928;

        /// <param name="encodeCodewords">integer value array of codewords encoded in PDF417</param>
        public static int[] decode(int[] encodeCodewords)
        {
            // The first element counts itself plus the data codewords, so {4, 10, 20, 30} yields
            // three data codewords.
            int count = encodeCodewords[0];

            // A count of zero or less returns early, before count - 1 could become a negative
            // array length.
            if (count <= 0)
            {
                return null;
            }

            // Proceeds the raw codewords by truncating the first element.
            int[] codewords = new int[count - 1];
            int i;
            for (i = 0; i < count - 1; i++)
            {
                codewords[i] = encodeCodewords[i + 1];
            }
            // Trailing padding is removed first so it is not decoded as an empty text segment at
            // the end.
            codewords = trimPadding(codewords);

            ArrayList decoded = new ArrayList();
            // Decoding starts in text mode with 900 as the implied latch. cellValue carries the
            // latch of the current segment, so byte decoding can tell 924 from 901.
            int resultMode = textMode;
            int cellValue = 900;
            // preIndex is the first index of the segment not yet decoded. curIndex is its
            // inclusive last index.
            int preIndex = 0;
            int curIndex = 0;
            int cellValueIndex;
            ArrayList segment;
            for (cellValueIndex = 0; cellValueIndex < codewords.Length; cellValueIndex++)
            {
                int codeword = codewords[cellValueIndex];
                // A single codeword above 928 makes the whole decode return null.
                if (codeword > maxCodeword)
                {
                    // Not a valid codeword
                    return null;
                }
                // A latch first flushes the pending segment, which ends just before the latch.
                // preIndex <= curIndex skips empty segments. For example, a latch at index 0 gives
                // curIndex -1 with preIndex 0, so nothing is decoded.
                if (codeword == 900)
                {
                    curIndex = cellValueIndex - 1;
                    if (preIndex <= curIndex)
                    {
                        segment = decodeSegment(codewords, preIndex, curIndex, resultMode, cellValue);
                        if (segment != null && segment.Count > 0)
                        {
                            decoded.AddRange(segment);
                        }
                    }
                    resultMode = textMode;
                    cellValue = codeword;
                    preIndex = cellValueIndex + 1;
                }
                else if (codeword == 901 || codeword == 924)
                {
                    curIndex = cellValueIndex - 1;
                    if (preIndex <= curIndex)
                    {
                        segment = decodeSegment(codewords, preIndex, curIndex, resultMode, cellValue);
                        if (segment != null && segment.Count > 0)
                        {
                            decoded.AddRange(segment);
                        }
                    }
                    resultMode = byteMode;
                    cellValue = codeword;
                    preIndex = cellValueIndex + 1;
                }
                else if (codeword == 902)
                {
                    curIndex = cellValueIndex - 1;
                    if (preIndex <= curIndex)
                    {
                        segment = decodeSegment(codewords, preIndex, curIndex, resultMode, cellValue);
                        if (segment != null && segment.Count > 0)
                        {
                            decoded.AddRange(segment);
                        }
                    }
                    resultMode = numericMode;
                    cellValue = codeword;
                    preIndex = cellValueIndex + 1;
                }
                else if (codeword == 913)
                {
                    curIndex = cellValueIndex - 1;
                    if (preIndex <= curIndex)
                    {
                        segment = decodeSegment(codewords, preIndex, curIndex, resultMode, cellValue);
                        if (segment != null && segment.Count > 0)
                        {
                            decoded.AddRange(segment);
                        }
                    }
                    // 913 decodes only the next codeword as a one-codeword byte segment with latch
                    // 913, so the byte decoder's 924 flag is false. The increment then skips that
                    // codeword. resultMode and cellValue stay unchanged, so the earlier mode
                    // resumes after it.
                    segment = decodeSegment(codewords, cellValueIndex + 1, cellValueIndex + 1, byteMode, codeword);
                    if (segment != null && segment.Count > 0)
                    {
                        decoded.AddRange(segment);
                    }
                    cellValueIndex++;
                    preIndex = cellValueIndex + 1;
                }
            }
            // Flushes the codewords after the last latch, or all of them if there was none.
            curIndex = codewords.Length - 1;
            if (preIndex <= curIndex)
            {
                segment = decodeSegment(codewords, preIndex, curIndex, resultMode, cellValue);
                if (segment != null && segment.Count > 0)
                {
                    decoded.AddRange(segment);
                }
            }

            if (decoded.Count == 0)
            {
                return null;
            }

            int[] results = new int[decoded.Count];
            for (int index = 0; index < decoded.Count; index++)
            {
                results[index] = (int)decoded[index];
            }
            return results;
        }

        /// <param name="codewords">the codewords being decoded</param>
        /// <param name="index1">(integer) index of start element in array codewords</param>
        /// <param name="index2">(integer) index of last element in array codewords</param>
        /// <param name="mode">the compaction mode of the segment</param>
        /// <param name="latch">the latch codeword that opened the segment</param>
        private static ArrayList decodeSegment(int[] codewords, int index1, int index2, int mode, int latch)
        {

            // index1 and index2 are both inclusive bounds into codewords.
            if (mode == textMode)
            {
                return TextDecoder.decode(codewords, index1, index2);
            }

            else if (mode == byteMode)
            {
                return Pdf417ByteDecoder.decode(codewords, index1, index2, (latch == 924));
            }

            else if (mode == numericMode)
            {
                return NumericDecoder.decode(codewords, index1, index2);
            }

            // Modes other than the three known ones decode to nothing.
            return null;
        }

        /// <summary>
        /// Removes the "padding" of several 900 ( Text Compaction Latch ) codewords
        /// at the very end of the data.
        /// </summary>
        private static int[] trimPadding(int[] codewords)
        {
            // Counts 900s backward from the end and stops at the first other value. For example,
            // {5, 900, 900} gives padding 2 and trims to {5}, and an array made only of 900s trims
            // to empty.
            int padding = 0;
            for (int i = 0; i < codewords.Length; i++)
            {
                if (codewords[codewords.Length - 1 - i] == 900)
                {
                    padding++;
                }
                else
                {
                    break;
                }
            }
            if (padding == 0)
            {
                // With no padding the same array is returned, not a copy.
                return codewords;
            }

            int[] trimmed = new int[codewords.Length - padding];
            Array.Copy(codewords, 0, trimmed, 0, trimmed.Length);
            return trimmed;
        }
    }
}
//.......EOF.......
