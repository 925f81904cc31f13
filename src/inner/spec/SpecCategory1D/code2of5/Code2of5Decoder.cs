/*
 * Finds start and stop guard patterns in a scan line's run widths, cuts out the symbol between
 * them, and reads it as digits. getEdgesFromScanLine reports guard positions as left or right
 * edges, but only where a wide quiet run lies outside. getEncodeMessageFromScanLine uses
 * findCodeWidths, which skips the quiet-zone checks and then tests the run count and outside width
 * instead. decodeDigit then reads each ten-run pair as two digits, and the list is bracketed by
 * guardValue markers. parseEncodedMessage strips those markers and turns the digit values into
 * character codes.
 */
using System.Collections;
using OnBarcode.BarcodeReader.inner;
using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code2of5 {
internal class Code2of5Decoder : OneDimensionalSpec {
	private static int narrowUnit = 1;
	private static int wideUnit = 2;
	private static int startLength = 4;
	private static int stopLength = 3;
	/// <summary>
	/// Total runs taken by both guards, so a valid symbol has 7 + 10 × pairs runs.
	/// </summary>
	private static int guardLength = startLength + stopLength;
	private static int pairLength = 10;
	private static int digitLength = 5;
	private static int guardValue = 65535;
	/// <summary>
	/// Row k gives the five element widths of digit k, with 1 for narrow and 2 for wide; every row
	/// has exactly two wide elements.
	/// </summary>
	private static int[][] digitPatterns = new int[][] {new int[] {narrowUnit, narrowUnit, wideUnit, wideUnit, narrowUnit}, new int[] {wideUnit, narrowUnit, narrowUnit, narrowUnit, wideUnit}, new int[] {narrowUnit, wideUnit, narrowUnit, narrowUnit, wideUnit}, new int[] {wideUnit, wideUnit, narrowUnit, narrowUnit, narrowUnit}, new int[] {narrowUnit, narrowUnit, wideUnit, narrowUnit, wideUnit}, new int[] {wideUnit, narrowUnit, wideUnit, narrowUnit, narrowUnit}, new int[] {narrowUnit, wideUnit, wideUnit, narrowUnit, narrowUnit}, new int[] {narrowUnit, narrowUnit, narrowUnit, wideUnit, wideUnit}, new int[] {wideUnit, narrowUnit, narrowUnit, wideUnit, narrowUnit}, new int[] {narrowUnit, wideUnit, narrowUnit, wideUnit, narrowUnit}};

	public Code2of5Decoder()
	{
		// Tags every ScanEdge this decoder creates.
		type = BarcodeProcessor.INTERLEAVED25;
	}

	public override ArrayList getEdgesFromScanLine(ScanLine currScanLine) {
		ArrayList edges = new ArrayList();
		int sectionNum = currScanLine.getSectionNum();
		// The start index depends on isBlackFirst and the step is 2, so every candidate has the
		// same run color, which is black if runs alternate.
		for(int i = currScanLine.isBlackFirst() ? 0 : 1; i < sectionNum - stopLength; i += 2) {
			int moduleWidth = measureStartPattern(currScanLine.getWidths(), i, true);
			if(moduleWidth > 0) {
				ScanEdge leftEdge = new ScanEdge(this.type, ScanEdge.EDGE_TYPE_LEFT, currScanLine, moduleWidth);
				leftEdge.addPoint(currScanLine.getSectionStartPoint(i), currScanLine.getSectionStopPoint(i + startLength - 1));
				edges.Add(leftEdge);
			}
			moduleWidth = measureStopPattern(currScanLine.getWidths(), i, true);
			if(moduleWidth > 0) {
				ScanEdge rightEdge = new ScanEdge(this.type, ScanEdge.EDGE_TYPE_RIGHT, currScanLine, moduleWidth);
				// Both edges list the outer end of the guard first; here that is the stop of the
				// last stop run.
				rightEdge.addPoint(currScanLine.getSectionStopPoint(i + stopLength - 1), currScanLine.getSectionStartPoint(i));
				edges.Add(rightEdge);
			}
		}
		return edges;
	}

	private int measureStartPattern(int[] widths, int startIndex, bool checkQuietZone) {
		if(checkQuietZone && (startIndex == 0 || startIndex + startLength > widths.Length)) {
			return 0;
		}
		int totalWidth = 0;
		int[] pattern = new int[startLength];
		for(int i = 0; i < startLength; i++) {
			totalWidth += widths[startIndex + i];
			pattern[i] = widths[startIndex + i];
		}
		// The start guard is treated as four one-unit runs; the unit is clamped to at least 1. For
		// example, 3,3,3,3 gives unit 3 and returns 3, and the preceding run must then exceed 24.
		double unitWidth = (double)totalWidth / 4;
		unitWidth = ((!(unitWidth < 1.0)) ? unitWidth : 1.0);
		// This is reached only when startIndex ≥ 1, so index startIndex - 1 exists.
		if(checkQuietZone && widths[startIndex - 1] <= unitWidth * 8) {
			return 0;
		}
		for(int j = 0; j < startLength; j++) {
			double ratio = pattern[j] / unitWidth;
			if(ratio < 0.25 || ratio > 3.0) {
				return 0;
			}
		}
		int roundedWidth = (int)(unitWidth + 0.5);
		if(roundedWidth <= 1) {
			return 1;
		}
		return roundedWidth;
	}

	private int measureStopPattern(int[] widths, int startIndex, bool checkQuietZone) {
		if(checkQuietZone && (startIndex == 0 || startIndex + stopLength > widths.Length)) {
			return 0;
		}
		int totalWidth = 0;
		int[] pattern = new int[stopLength];
		for(int i = 0; i < stopLength; i++) {
			totalWidth += widths[startIndex + i];
			pattern[i] = widths[startIndex + i];
		}
		// Expects one wide run followed by two narrow runs. For example, 6,2,3 gives narrow 2.5
		// and ratio 2.4, so it returns 3, provided the following run exceeds 24.
		double wideWidth = pattern[0];
		double narrowWidth = (pattern[1] + pattern[2]) / 2.0;
		double ratio = wideWidth / narrowWidth;
		if(checkQuietZone && widths[startIndex + stopLength] <= wideWidth * 4) {
			return 0;
		}
		if(ratio > 4.0 || ratio < 1.5) {
			return 0;
		}
		if(pattern[0] < pattern[1] || pattern[0] < pattern[2]) {
			return 0;
		}
		// The two narrow runs must be within a factor of two of each other.
		if(pattern[1] * 2 < pattern[2] || pattern[1] > pattern[2] * 2) {
			return 0;
		}
		int roundedWidth = (int)(narrowWidth + 0.5);
		if(roundedWidth <= 1) {
			return 1;
		}
		return roundedWidth;
	}

	public override int[] filterInvalidBars(ScanLine currScanLine) {
		return null;
	}

	public override ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine) {
		ArrayList result = new ArrayList();
		int[] codeWidths = findCodeWidths(currScanLine);
		if(codeWidths == null || codeWidths.Length == 0) {
			return null;
		}
		// Integer division, with findCodeWidths already requiring an exact fit. For example, 27
		// runs give two pairs.
		int pairCount = (codeWidths.Length - guardLength) / pairLength;
		if(pairCount <= 0) {
			return null;
		}
		int dataWidth = 0;
		for(int i = startLength; i < codeWidths.Length - stopLength; i++) {
			dataWidth += codeWidths[i];
		}
		// Average width of one digit's five runs, since each ten-run pair carries two digits. For
		// example, data runs summing to 40 in one pair give 20, and any run wider than 40 rejects
		// the line.
		double charWidth = (double)dataWidth / (pairCount * 2);
		for(int j = startLength; j < codeWidths.Length - stopLength; j++) {
			if(codeWidths[j] > charWidth * 2) {
				return null;
			}
		}
		result.Add(guardValue);
		for(int k = 0; k < pairCount; k++) {
			int digit = decodeDigit(codeWidths, startLength + pairLength * k, true, charWidth);
			// A -1 from decodeDigit is still added, not rejected.
			result.Add(digit);
			digit = decodeDigit(codeWidths, startLength + pairLength * k, false, charWidth);
			result.Add(digit);
		}
		result.Add(guardValue);
		return result;
	}

	private int[] findCodeWidths(ScanLine scanLine) {
		int sectionNum = scanLine.getSectionNum();
		int startIndex = 0;
		int stopIndex = 0;
		int patternWidth;
		int i = scanLine.isBlackFirst() ? 0 : 1;
		// Takes the first start match; if none matches, startIndex keeps the last index tried.
		for(; i < sectionNum - startLength; i += 2) {
			startIndex = i;
			patternWidth = measureStartPattern(scanLine.getWidths(), i, false);
			if(patternWidth > 0) {
				break;
			}
		}
		// Scans on from the start and keeps the last stop match, so the symbol reaches the
		// farthest stop guard. If none matches, stopIndex stays 0 and barCount falls below
		// guardLength.
		while(i < sectionNum - stopLength) {
			int moduleWidth = measureStopPattern(scanLine.getWidths(), i, false);
			if(moduleWidth > 0) {
				stopIndex = i + stopLength - 1;
			}
			i += 2;
		}
		int barCount = stopIndex - startIndex + 1;
		if(barCount < guardLength) {
			return null;
		}
		if((barCount - guardLength) % pairLength != 0) {
			return null;
		}
		int[] codeWidths = new int[barCount];
		for(int j = 0; j < barCount; j++) {
			codeWidths[j] = scanLine.getWidths()[startIndex + j];
		}
		patternWidth = 0;
		// The reference width is the four start runs plus the first data run.
		for(int k = 0; k < digitLength; k++) {
			patternWidth += codeWidths[k];
		}
		int outsideWidth = 0;
		for(int l = 0; l < startIndex; l++) {
			outsideWidth += scanLine.getWidths()[l];
		}
		for(int m = stopIndex + 1; m < scanLine.getWidths().Length; m++) {
			outsideWidth += scanLine.getWidths()[m];
		}
		// Rejects the line when the runs outside the symbol add up to more than twice that width.
		if(outsideWidth > patternWidth * 2) {
			return null;
		}
		return codeWidths;
	}

	private int decodeDigit(int[] widths, int offset, bool isBar, double charWidth) {
		int digit = -1;
		int total = 0;
		int shift = (isBar ? 0 : 1);
		int[] digitWidths = new int[digitLength];
		// Takes every second run of the pair: offsets 0,2,4,6,8 for the bar digit and 1,3,5,7,9
		// for the space digit.
		for(int i = offset + shift; i < offset + pairLength - 1 + shift; i += 2) {
			total += widths[i];
			digitWidths[(i - offset - shift) / 2] = widths[i];
		}
		if(total * 1.5 < charWidth) {
			return -1;
		}
		if(total > charWidth * 1.5) {
			return -1;
		}
		// Each pair comparison credits the wider run, and ties go to the later one, so the ranks
		// are 0–4 with no repeats and ranks 3 and 4 mark the two widest runs.
		int[] rank = new int[digitLength];
		for(int i = 0; i < digitLength; i++) {
			for(int j = i + 1; j < digitLength; j++) {
				if(digitWidths[i] > digitWidths[j]) {
					rank[i]++;
				}
				else {
					rank[j]++;
				}
			}
		}
		int wideTotal = 0;
		int narrowTotal = 0;
		for(int i = 0; i < digitLength; i++) {
			if(rank[i] < 3) {
				narrowTotal += digitWidths[i];
			}
			else {
				wideTotal += digitWidths[i];
			}
		}
		double narrowAvg = (double)narrowTotal / 3;
		double wideAvg = (double)wideTotal / 2;
		double ratio = wideAvg / narrowAvg;
		if(ratio < 1.5 || ratio > 4.0) {
			return -1;
		}
		// Nearest pattern by squared distance, with ties keeping the lower digit. For example,
		// 4,4,9,8,4 gives narrowAvg 4 and wideAvg 8.5; pattern 0 scores 0.5, so the result is 0.
		double minDistance = 10000;
		for(int k = 0; k < digitPatterns.Length; k++) {
			double distance = 0.0;
			for(int l = 0; l < digitLength; l++) {
				double expected = ((digitPatterns[k][l] == narrowUnit) ? narrowAvg : wideAvg);
				double diff = digitWidths[l] - expected;
				distance += diff * diff;
			}
			if(distance < minDistance) {
				minDistance = distance;
				digit = k;
			}
		}
		return digit;
	}

	public override int[] parseEncodedMessage(int[] encodedMsgVals) {
		if(encodedMsgVals == null || encodedMsgVals.Length == 0) {
			return null;
		}
		ArrayList chars = new ArrayList();
		// Skips the first and last entries, which are the guard markers, and adds 48 to map 0–9 to
		// the character codes '0'–'9'. A -1 digit becomes 47.
		for(int i = 1; i < encodedMsgVals.Length - 1; i++) {
			chars.Add(encodedMsgVals[i] + 48);
		}
		if(chars.Count == 0) {
			return null;
		}
		int[] result = new int[chars.Count];
		for(int j = 0; j < result.Length; j++) {
			result[j] = (int)chars[j];
		}
		return result;
	}
}
}
