/*
 * Finds and decodes UPC/EAN-style bar patterns, plus 2- or 5-digit add-ons, from the section
 * widths of a ScanLine. getEdgesFromScanLine tries the guard-pattern matchers at every other
 * section; each matcher returns a rounded module width, or 0 for no match, and each hit becomes a
 * ScanEdge. getBarWidthesFromScanLine cuts out the main symbol's widths using counts that
 * subclasses must set. For add-ons, the widths are extracted and each digit is matched against 20
 * precomputed ratio rows. parseAddOnEncodedMessage then splits each row index into a digit and a
 * parity bit and checks them.
 */
using System.Collections;
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.upcean {
    internal abstract class UpcEanSpec : OneDimensionalSpec {
        /// <summary>
        /// In getBarWidthesFromScanLine, any section wider than this many estimated modules rejects
        /// the line.
        /// </summary>
        private static int MAX_BAR_MODULES = 10;

        /// <summary>
        /// Widths in modules used by the character tables. The bar and space constants share values
        /// and only make the tables readable.
        /// </summary>
        protected static int BAR_X = 1;

        protected static int BAR_2X = 2;

        protected static int BAR_3X = 3;

        protected static int BAR_4X = 4;

        protected static int SPACE_X = 1;

        protected static int SPACE_2X = 2;

        protected static int SPACE_3X = 3;

        protected static int SPACE_4X = 4;

        /// <summary>
        /// Each character is four sections that add up to seven modules.
        /// </summary>
        protected static int BAR_PER_CHAR = 4;

        protected static int MODULE_PER_CHAR = 7;

        protected static int ENCODE_START_STOP_ID = 65535;

        /// <summary>
        /// Rows are indexed by digit. Each row holds four widths starting with a space, and each
        /// row adds up to 7.
        /// </summary>
        protected static int[][] ENCODE_CHAR_A = new int[][] {
            new int[] {
                SPACE_3X,
                BAR_2X,
                SPACE_X,
                BAR_X
            },
            new int[] {
                SPACE_2X,
                BAR_2X,
                SPACE_2X,
                BAR_X
            },
            new int[] {
                SPACE_2X,
                BAR_X,
                SPACE_2X,
                BAR_2X
            },
            new int[] {
                SPACE_X,
                BAR_4X,
                SPACE_X,
                BAR_X
            },
            new int[] {
                SPACE_X,
                BAR_X,
                SPACE_3X,
                BAR_2X
            },
            new int[] {
                SPACE_X,
                BAR_2X,
                SPACE_3X,
                BAR_X
            },
            new int[] {
                SPACE_X,
                BAR_X,
                SPACE_X,
                BAR_4X
            },
            new int[] {
                SPACE_X,
                BAR_3X,
                SPACE_X,
                BAR_2X
            },
            new int[] {
                SPACE_X,
                BAR_2X,
                SPACE_X,
                BAR_3X
            },
            new int[] {
                SPACE_3X,
                BAR_X,
                SPACE_X,
                BAR_2X
            }
        };

        /// <summary>
        /// Each row has the same widths as the matching row of ENCODE_CHAR_A, in reverse order. For
        /// example, row 3 is 1,4,1,1 there and 1,1,4,1 here.
        /// </summary>
        protected static int[][] ENCODE_CHAR_B = new int[][] {
            new int[] {
                SPACE_X,
                BAR_X,
                SPACE_2X,
                BAR_3X
            },
            new int[] {
                SPACE_X,
                BAR_2X,
                SPACE_2X,
                BAR_2X
            },
            new int[] {
                SPACE_2X,
                BAR_2X,
                SPACE_X,
                BAR_2X
            },
            new int[] {
                SPACE_X,
                BAR_X,
                SPACE_4X,
                BAR_X
            },
            new int[] {
                SPACE_2X,
                BAR_3X,
                SPACE_X,
                BAR_X
            },
            new int[] {
                SPACE_X,
                BAR_3X,
                SPACE_2X,
                BAR_X
            },
            new int[] {
                SPACE_4X,
                BAR_X,
                SPACE_X,
                BAR_X
            },
            new int[] {
                SPACE_2X,
                BAR_X,
                SPACE_3X,
                BAR_X
            },
            new int[] {
                SPACE_3X,
                BAR_X,
                SPACE_2X,
                BAR_X
            },
            new int[] {
                SPACE_2X,
                BAR_X,
                SPACE_X,
                BAR_3X
            }
        };

        /// <summary>
        /// Each row has the same widths as the matching row of ENCODE_CHAR_A, but starts with a bar
        /// instead of a space.
        /// </summary>
        protected static int[][] ENCODE_CHAR_C = new int[][] {
            new int[] {
                BAR_3X,
                SPACE_2X,
                BAR_X,
                SPACE_X
            },
            new int[] {
                BAR_2X,
                SPACE_2X,
                BAR_2X,
                SPACE_X
            },
            new int[] {
                BAR_2X,
                SPACE_X,
                BAR_2X,
                SPACE_2X
            },
            new int[] {
                BAR_X,
                SPACE_4X,
                BAR_X,
                SPACE_X
            },
            new int[] {
                BAR_X,
                SPACE_X,
                BAR_3X,
                SPACE_2X
            },
            new int[] {
                BAR_X,
                SPACE_2X,
                BAR_3X,
                SPACE_X
            },
            new int[] {
                BAR_X,
                SPACE_X,
                BAR_X,
                SPACE_4X
            },
            new int[] {
                BAR_X,
                SPACE_3X,
                BAR_X,
                SPACE_2X
            },
            new int[] {
                BAR_X,
                SPACE_2X,
                BAR_X,
                SPACE_3X
            },
            new int[] {
                BAR_3X,
                SPACE_X,
                BAR_X,
                SPACE_2X
            }
        };

        /// <summary>
        /// parseAddOnValue returns the index of the entry that equals a five-bit parity pattern.
        /// parseAddOnEncodedMessage compares that index with the five-digit checksum.
        /// </summary>
        private static int[] ADDON5_PARITY_PATTERNS = new int[] {
            24,
            20,
            18,
            17,
            12,
            6,
            3,
            10,
            9,
            5
        };

        /// <summary>
        /// Subclasses must set these four counts, because none of the shown constructors assigns
        /// them: the section counts of the start and stop guards, and the section and module totals
        /// of the main symbol.
        /// </summary>
        protected int edgeStartPatternBarNum;

        protected int edgeStopPatternBarNum;

        protected int totalBarNum;

        protected int totalModuleNum;

        /// <summary>
        /// Add-on start is 3 sections spanning 4 modules, and the add-on stop is 5 sections
        /// spanning 8 modules. The module counts are the divisors that turn pattern widths into a
        /// unit width.
        /// </summary>
        private static int ADDON_START_BAR_NUM = 3;

        private static int ADDON_START_MODULE_NUM = 4;

        private static int ADDON_STOP_BAR_NUM = 5;

        private static int ADDON_STOP_MODULE_NUM = 8;

        /// <summary>
        /// Rows 0-9 come from ENCODE_CHAR_A and rows 10-19 from ENCODE_CHAR_B. Row index / 10 is
        /// the parity bit and row index % 10 is the digit.
        /// </summary>
        private double[][] charPatternRatios;

        /// <summary>
        /// Section counts of the whole add-on window: 3 + 4 + 2 + 4 = 13 for two digits and 3 + 5*4
        /// + 4*2 = 31 for five.
        /// </summary>
        private static int ADDON2_BAR_NUM = 13;

        private static int ADDON5_BAR_NUM = 31;

        /// <summary>
        /// Divides each module width by 7, so row 0 becomes 3/7, 2/7, 1/7, 1/7.
        /// </summary>
        public UpcEanSpec() {
            charPatternRatios = new double[ENCODE_CHAR_A.Length + ENCODE_CHAR_B.Length][];
            for (int i = 0; i < ENCODE_CHAR_A.Length; i++) {
                charPatternRatios[i] = new double[BAR_PER_CHAR];
                for (int j = 0; j < BAR_PER_CHAR; j++)
                    charPatternRatios[i][j] = (double)ENCODE_CHAR_A[i][j] / MODULE_PER_CHAR;
            }
            // Starts at ENCODE_CHAR_B.Length and subtracts it again. This fills rows 10-19 only
            // because both tables have ten rows.
            for (int i = ENCODE_CHAR_B.Length; i < ENCODE_CHAR_A.Length + ENCODE_CHAR_B.Length; i++) {
                charPatternRatios[i] = new double[BAR_PER_CHAR];
                for (int j = 0; j < BAR_PER_CHAR; j++)
                    charPatternRatios[i][j] = (double)ENCODE_CHAR_B[i - ENCODE_CHAR_B.Length][j] / MODULE_PER_CHAR;
            }
        }

        /// <summary>
        /// Returns a possibly empty list holding both left and right candidate edges. Each
        /// candidate carries the rounded module width its matcher returned.
        /// </summary>
        public override ArrayList getEdgesFromScanLine(ScanLine currScanLine) {
            ArrayList edges = new ArrayList();
            int sectionNum = currScanLine.getSectionNum();
            // Steps by two from the first bar section, so every tested offset is a bar.
            for (int i = currScanLine.isBlackFirst() ? 0 : 1; i < sectionNum - edgeStartPatternBarNum; i += 2) {
                int foundWidth = findEdgeStartPattern(currScanLine.getWidths(), i, true);
                if (foundWidth > 0) {
                    ScanEdge edge = new ScanEdge(type, ScanEdge.EDGE_TYPE_LEFT, currScanLine, foundWidth);
                    // A left edge runs from the start of the first guard section to the end of the
                    // last one.
                    edge.addPoint(currScanLine.getSectionStartPoint(i), currScanLine.getSectionStopPoint(i + edgeStartPatternBarNum - 1));
                    edges.Add(edge);
                }
                foundWidth = findEdgeStopPattern(currScanLine.getWidths(), i, true);
                if (foundWidth > 0) {
                    ScanEdge edge = new ScanEdge(type, ScanEdge.EDGE_TYPE_RIGHT, currScanLine, foundWidth);
                    // A right edge lists the guard's far end first, then the start of section i.
                    edge.addPoint(currScanLine.getSectionStopPoint(i + edgeStopPatternBarNum - 1), currScanLine.getSectionStartPoint(i));
                    edges.Add(edge);
                }
            }
            return edges;
        }

        /// <summary>
        /// Returns the rounded average section width when the sections at offset look like a start
        /// guard, and 0 otherwise. With checkQuietZone set, a preceding section and room for a
        /// character and a stop guard are also required.
        /// </summary>
        protected int findEdgeStartPattern(int[] widths, int offset, bool checkQuietZone) {
            if (checkQuietZone && (offset == 0 || offset + edgeStartPatternBarNum + BAR_PER_CHAR + edgeStopPatternBarNum >= widths.Length))
                return 0;
            int totalWidth = 0;
            int[] patternWidths = new int[edgeStartPatternBarNum];
            for (int i = 0; i < edgeStartPatternBarNum; i++) {
                totalWidth += widths[offset + i];
                patternWidths[i] = widths[offset + i];
            }
            // Averages over the section count, so each guard section is treated as one module.
            double unitWidth = (double)totalWidth / edgeStartPatternBarNum;
            if (checkQuietZone) {
                // The section before the guard must be wider than 8 units. For unit 2 it must be
                // at least 17.
                if (widths[offset - 1] <= unitWidth * 8.0) {
                    return 0;
                }
                int charWidth = 0;
                for (int j = 0; j < BAR_PER_CHAR; j++)
                    charWidth += widths[offset + edgeStartPatternBarNum + j];
                // The next four sections together must be strictly between 3 and 20 units wide.
                if (charWidth >= unitWidth * 20.0 || charWidth <= unitWidth * 3.0)
                    return 0;
            }
            // Each guard section must lie within a quarter to four times the average.
            for (int k = 0; k < edgeStartPatternBarNum; k++) {
                double ratio = patternWidths[k] / unitWidth;
                if (ratio < 0.25 || ratio > 4.0)
                    return 0;
            }
            // Rounds half up and never returns less than 1, so 0 can only mean "no match". A unit
            // of 2.4 gives 2, and 0.3 gives 1.
            int roundedWidth = (int)(unitWidth + 0.5);
            return roundedWidth > 1 ? roundedWidth : 1;
        }

        /// <summary>
        /// Mirror of findEdgeStartPattern. The quiet zone is the section right after the guard, and
        /// the character checked is the four sections before offset.
        /// </summary>
        protected int findEdgeStopPattern(int[] widths, int offset, bool checkQuietZone) {
            // Rejects offsets too close to the line's start to leave room for a start guard and a
            // character before this guard.
            if (checkQuietZone && (offset < edgeStartPatternBarNum + BAR_PER_CHAR || offset + edgeStopPatternBarNum >= widths.Length))
                return 0;
            int totalWidth = 0;
            int[] patternWidths = new int[edgeStopPatternBarNum];
            for (int i = 0; i < edgeStopPatternBarNum; i++) {
                totalWidth += widths[offset + i];
                patternWidths[i] = widths[offset + i];
            }
            double unitWidth = (double)totalWidth / edgeStopPatternBarNum;
            if (checkQuietZone) {
                if (widths[offset + edgeStopPatternBarNum] <= unitWidth * 8.0) {
                    return 0;
                }
                int charWidth = 0;
                for (int j = 0; j < BAR_PER_CHAR; j++)
                    charWidth += widths[offset - j - 1];
                if (charWidth >= unitWidth * 20.0 || charWidth <= unitWidth * 3.0)
                    return 0;
            }
            for (int k = 0; k < edgeStopPatternBarNum; k++) {
                double ratio = patternWidths[k] / unitWidth;
                if (ratio < 0.25 || ratio > 4.0)
                    return 0;
            }
            int roundedWidth = (int)(unitWidth + 0.5);
            return roundedWidth > 1 ? roundedWidth : 1;
        }

        public override int[] filterInvalidBars(ScanLine currScanLine) {
            return null;
        }

        /// <summary>
        /// Returns the main symbol's section widths, from the first start guard through the end of
        /// the last stop guard, or null. Null results when the section count differs from
        /// totalBarNum, a section exceeds 10 units, or the sections outside the symbol exceed 5
        /// units together.
        /// </summary>
        protected int[] getBarWidthesFromScanLine(ScanLine currScanLine) {
            int idx = 0;
            if (currScanLine == null) {
                return null;
            }
            int sectionNum = currScanLine.getSectionNum();
            int startIdx = 0;
            int stopIdx = 0;
            idx = (currScanLine.isBlackFirst() ? 0 : 1);
            // If no start guard matches, startIdx is left at the last offset tried.
            for (; idx < sectionNum - edgeStartPatternBarNum; idx += 2) {
                startIdx = idx;
                int foundWidth = findEdgeStartPattern(currScanLine.getWidths(), idx, false);
                if (foundWidth > 0)
                    break;
            }
            // Does not stop at the first hit, so stopIdx ends at the last stop guard on the line.
            // If none is found it stays 0, and the count check rejects the line.
            while (idx < sectionNum - edgeStopPatternBarNum) {
                int foundWidth = findEdgeStopPattern(currScanLine.getWidths(), idx, false);
                if (foundWidth > 0) {
                    stopIdx = idx + edgeStopPatternBarNum - 1;
                }
                idx += 2;
            }
            int barNum = stopIdx - startIdx + 1;
            if (barNum != totalBarNum) {
                return null;
            }
            int[] bars = new int[barNum];
            for (int i = 0; i < barNum; i++)
                bars[i] = currScanLine.getWidths()[startIdx + i];
            int totalWidth = 0;
            for (int i = 0; i < bars.Length; i++) {
                totalWidth += bars[i];
            }
            // The unit is the symbol's total width divided by its module count. For example, 190
            // pixels over 95 modules gives 2.0.
            double unitWidth = (double)totalWidth / totalModuleNum;
            for (int i = 0; i < bars.Length; i++) {
                if (bars[i] > unitWidth * MAX_BAR_MODULES) {
                    return null;
                }
            }
            // Everything before startIdx and after stopIdx counts as outside the symbol.
            int outsideWidth = 0;
            for (int i = 0; i < startIdx; i++)
                outsideWidth += currScanLine.getWidths()[i];
            for (int i = stopIdx + 1; i < currScanLine.getWidths().Length; i++)
                outsideWidth += currScanLine.getWidths()[i];
            if (outsideWidth > unitWidth * 5.0) {
                return null;
            }
            return bars;
        }

        /// <summary>
        /// Returns null when no add-on window is found. It returns 2 or 5 best-matching row indexes
        /// (0-19) for a window of 13 or 31 sections.
        /// </summary>
        public override ArrayList getEncodeSupplementaryMessageFromScanLine(ScanLine currScanLine) {
            ArrayList digits = new ArrayList();
            int[] widths = getEncodeSupplementaryWidthesFromScanLine(currScanLine);
            if (widths == null || widths.Length == 0) {
                return null;
            }
            if (widths.Length == ADDON2_BAR_NUM) {
                for (int i = 0; i < 2; i++) {
                    // Each digit starts after the 3-section start guard plus 6 sections per
                    // earlier digit (4 for the digit, 2 for the separator). The second digit
                    // starts at 3 + 6 = 9.
                    int digit = parseAddOnDigit(widths, ADDON_START_BAR_NUM + (BAR_PER_CHAR + 2) * i);
                    digits.Add(digit);
                }
            } else if (widths.Length == ADDON5_BAR_NUM) {
                for (int j = 0; j < 5; j++) {
                    int digit = parseAddOnDigit(widths, ADDON_START_BAR_NUM + (BAR_PER_CHAR + 2) * j);
                    digits.Add(digit);
                }
            }
            return digits;
        }

        /// <summary>
        /// Unlike the main symbol path, this applies no unit-width or outside-width checks. Only
        /// the section count must be 13 or 31.
        /// </summary>
        private int[] getEncodeSupplementaryWidthesFromScanLine(ScanLine currScanLine) {
            if (currScanLine == null) {
                return null;
            }
            int sectionNum = currScanLine.getSectionNum();
            int startIdx = 0;
            int stopIdx = 0;
            int idx = currScanLine.isBlackFirst() ? 0 : 1;
            for (; idx < sectionNum - ADDON_START_BAR_NUM; idx += 2) {
                startIdx = idx;
                int foundWidth = findAddOnEdgeStartPattern(currScanLine.getWidths(), idx, true);
                if (foundWidth > 0)
                    break;
            }
            // stopIdx is set before each test and the loop stops at the first match, so the window
            // ends four sections past that match. If nothing matches, it ends past the last offset
            // tried.
            while (idx < sectionNum - ADDON_STOP_BAR_NUM) {
                stopIdx = idx + ADDON_STOP_BAR_NUM - 1;
                int foundWidth = findAddOnEdgeStopPattern(currScanLine.getWidths(), idx, true);
                if (foundWidth > 0) {
                    break;
                }
                idx += 2;
            }
            int barNum = stopIdx - startIdx + 1;
            if (barNum != ADDON2_BAR_NUM && barNum != ADDON5_BAR_NUM) {
                return null;
            }
            int[] bars = new int[barNum];
            for (int i = 0; i < barNum; i++)
                bars[i] = currScanLine.getWidths()[startIdx + i];
            return bars;
        }

        /// <summary>
        /// Like findEdgeStartPattern, but the unit is the total width over 4 modules, and the shape
        /// is checked instead of each section's ratio.
        /// </summary>
        protected int findAddOnEdgeStartPattern(int[] widths, int offset, bool checkQuietZone) {
            if (checkQuietZone && (offset == 0 || offset + ADDON_START_BAR_NUM + BAR_PER_CHAR + 1 >= widths.Length))
                return 0;
            int totalWidth = 0;
            int[] patternWidths = new int[ADDON_START_BAR_NUM];
            for (int i = 0; i < ADDON_START_BAR_NUM; i++) {
                totalWidth += widths[offset + i];
                patternWidths[i] = widths[offset + i];
            }
            double unitWidth = (double)totalWidth / ADDON_START_MODULE_NUM;
            if (checkQuietZone) {
                if (widths[offset - 1] <= unitWidth * 8.0) {
                    return 0;
                }
                int charWidth = 0;
                for (int j = 0; j < BAR_PER_CHAR; j++)
                    charWidth += widths[offset + ADDON_START_BAR_NUM + j];
                if (charWidth >= unitWidth * 20.0 || charWidth <= unitWidth * 3.0)
                    return 0;
            }
            // The third section must be at least as wide as each of the first two.
            if (patternWidths[2] < patternWidths[0] || patternWidths[2] < patternWidths[1]) {
                return 0;
            }
            // The third section must measure 1 to 3 units, and the first two together must also
            // measure 1 to 3 units. Widths 3, 3, 6 give unit 3 and pass both checks with deviation
            // 0.
            double deviation = patternWidths[2] / unitWidth - 2.0;
            if (deviation < -1.0 || deviation > 1.0) {
                return 0;
            }
            deviation = (patternWidths[0] + patternWidths[1]) / unitWidth - 2.0;
            if (deviation < -1.0 || deviation > 1.0) {
                return 0;
            }
            int roundedWidth = (int)(unitWidth + 0.5);
            return roundedWidth > 1 ? roundedWidth : 1;
        }

        /// <summary>
        /// Like findEdgeStopPattern, but the unit is the total width over 8 modules and sections
        /// may reach 6 units.
        /// </summary>
        private int findAddOnEdgeStopPattern(int[] widths, int offset, bool checkQuietZone) {
            if (checkQuietZone && (offset < BAR_PER_CHAR + 1 || offset + ADDON_STOP_BAR_NUM >= widths.Length))
                return 0;
            int totalWidth = 0;
            int[] patternWidths = new int[ADDON_STOP_BAR_NUM];
            for (int i = 0; i < ADDON_STOP_BAR_NUM; i++) {
                totalWidth += widths[offset + i];
                patternWidths[i] = widths[offset + i];
            }
            double unitWidth = (double)totalWidth / ADDON_STOP_MODULE_NUM;
            if (checkQuietZone) {
                if (widths[offset + ADDON_STOP_BAR_NUM] <= unitWidth * 8.0) {
                    return 0;
                }
                int charWidth = 0;
                for (int j = 0; j < BAR_PER_CHAR; j++)
                    charWidth += widths[offset - j - 1];
                if (charWidth >= unitWidth * 20.0 || charWidth <= unitWidth * 3.0)
                    return 0;
            }
            for (int k = 0; k < ADDON_STOP_BAR_NUM; k++) {
                double ratio = patternWidths[k] / unitWidth;
                if (ratio < 0.25 || ratio > 6.0)
                    return 0;
            }
            int roundedWidth = (int)(unitWidth + 0.5);
            return roundedWidth > 1 ? roundedWidth : 1;
        }

        /// <summary>
        /// Finds the ratio row nearest to the four widths at offset by summed squared error,
        /// scaling each row to the character's actual width. Returns the row index, or -1 when no
        /// row scores below 10000.
        /// </summary>
        private int parseAddOnDigit(int[] widths, int offset) {
            int bestIdx = -1;
            int charWidth = 0;
            for (int i = offset; i < offset + BAR_PER_CHAR; i++)
                charWidth += widths[i];
            double[] expected = new double[BAR_PER_CHAR];
            double minError = 10000.0;
            for (int j = 0; j < charPatternRatios.Length; j++) {
                double error = 0.0;
                for (int i = 0; i < BAR_PER_CHAR; i++) {
                    // Widths 6, 4, 2, 2 add up to 14. Row 0 then expects 6, 4, 2, 2, the error is
                    // 0, and the result is 0.
                    expected[i] = charPatternRatios[j][i] * charWidth;
                    double diff = widths[i + offset] - expected[i];
                    error += diff * diff;
                }
                if (error < minError) {
                    minError = error;
                    bestIdx = j;
                }
            }
            return bestIdx;
        }

        /// <summary>
        /// Takes the 2 or 5 row indexes from the add-on path. It returns their digits as character
        /// codes, or null for another count or a failed check.
        /// </summary>
        public override int[] parseAddOnEncodedMessage(int[] encodedMsgVals) {
            if (encodedMsgVals == null || encodedMsgVals.Length == 0) {
                return null;
            }
            bool isTwoDigit = true;
            if (encodedMsgVals.Length == 2) {
                isTwoDigit = true;
            } else if (encodedMsgVals.Length == 5) {
                isTwoDigit = false;
            } else {
                return null;
            }
            int[] digits = new int[encodedMsgVals.Length];
            int parityPattern = 0;
            for (int i = 0; i < digits.Length; i++) {
                // Each digit comes from the value % 10. The value / 10 is appended as the next
                // lower bit of parityPattern, so the first digit ends up in the highest bit.
                digits[i] = encodedMsgVals[i] % 10;
                parityPattern <<= 1;
                parityPattern += encodedMsgVals[i] / 10;
            }
            // A two-digit add-on uses the parity bits directly. A five-digit add-on maps them to
            // an index through ADDON5_PARITY_PATTERNS.
            int checkValue = isTwoDigit ? parityPattern : parseAddOnValue(parityPattern);
            if (checkValue == -1) {
                return null;
            }
            if (isTwoDigit) {
                if (checkValue < 0 || checkValue > 3) {
                    return null;
                }
                // Example: values 13 and 4 give digits 3 and 4 with parity bits 1 and 0, so the
                // pattern is 2. Since 34 % 4 = 2, the check passes.
                if ((digits[0] * 10 + digits[1]) % 4 != checkValue) {
                    return null;
                }
            } else {
                // Digits 1, 2, 3, 4, 5 give (9 * 3 + 6 * 9) % 10 = 1, so the parity pattern must
                // equal the entry at index 1.
                int checksum = ((digits[0] + digits[2] + digits[4]) * 3 + (digits[1] + digits[3]) * 9) % 10;
                if (checksum != checkValue) {
                    return null;
                }
            }
            int[] result = new int[encodedMsgVals.Length];
            for (int j = 0; j < encodedMsgVals.Length; j++)
                result[j] = digits[j] + 48;
            return result;
        }

        /// <summary>
        /// Returns -1 when the pattern matches none of the ten entries.
        /// </summary>
        private int parseAddOnValue(int parityPattern) {
            for (int i = 0; i < 10; i++) {
                if (ADDON5_PARITY_PATTERNS[i] == parityPattern) {
                    return i;
                }
            }
            return -1;
        }
    }
}
