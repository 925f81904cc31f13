using System.Collections;
using OnBarcode.BarcodeReader.inner;
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code2of5 {
internal class Code2of5Decoder : OneDimensionalSpec {
	private static int narrowUnit = 1;
	private static int wideUnit = 2;
	private static int startLength = 4;
	private static int stopLength = 3;
	private static int guardLength = startLength + stopLength;
	private static int pairLength = 10;
	private static int digitLength = 5;
	private static int guardValue = 65535;
	private static int[][] digitPatterns = new int[][] {new int[] {narrowUnit, narrowUnit, wideUnit, wideUnit, narrowUnit}, new int[] {wideUnit, narrowUnit, narrowUnit, narrowUnit, wideUnit}, new int[] {narrowUnit, wideUnit, narrowUnit, narrowUnit, wideUnit}, new int[] {wideUnit, wideUnit, narrowUnit, narrowUnit, narrowUnit}, new int[] {narrowUnit, narrowUnit, wideUnit, narrowUnit, wideUnit}, new int[] {wideUnit, narrowUnit, wideUnit, narrowUnit, narrowUnit}, new int[] {narrowUnit, wideUnit, wideUnit, narrowUnit, narrowUnit}, new int[] {narrowUnit, narrowUnit, narrowUnit, wideUnit, wideUnit}, new int[] {wideUnit, narrowUnit, narrowUnit, wideUnit, narrowUnit}, new int[] {narrowUnit, wideUnit, narrowUnit, wideUnit, narrowUnit}};

	public Code2of5Decoder()
	{
		type = 19;
	}

	public override ArrayList getEdgesFromScanLine(ScanLine currScanLine) {
		ArrayList arrayList = new ArrayList();
		int sectionNum = currScanLine.getSectionNum();
		for(int i = currScanLine.isBlackFirst() ? 0 : 1; i < sectionNum - stopLength; i += 2) {
			int num = measureStartPattern(currScanLine.getWidths(), i, true);
			if(num > 0) {
				ScanEdge edge = new ScanEdge(this.type, ScanEdge.EDGE_TYPE_LEFT, currScanLine, num);
				edge.addPoint(currScanLine.getSectionStartPoint(i), currScanLine.getSectionStopPoint(i + startLength - 1));
				arrayList.Add(edge);
			}
			num = measureStopPattern(currScanLine.getWidths(), i, true);
			if(num > 0) {
				ScanEdge edge2 = new ScanEdge(this.type, ScanEdge.EDGE_TYPE_RIGHT, currScanLine, num);
				edge2.addPoint(currScanLine.getSectionStopPoint(i + stopLength - 1), currScanLine.getSectionStartPoint(i));
				arrayList.Add(edge2);
			}
		}
		return arrayList;
	}

	private int measureStartPattern(int[] A_0, int A_1, bool A_2) {
		if(A_2 && (A_1 == 0 || A_1 + startLength > A_0.Length)) {
			return 0;
		}
		int num = 0;
		int[] array = new int[startLength];
		for(int i = 0; i < startLength; i++) {
			num += A_0[A_1 + i];
			array[i] = A_0[A_1 + i];
		}
		double num2 = (double)num / 4;
		num2 = ((!(num2 < 1.0)) ? num2 : 1.0);
		if(A_2 && (double)A_0[A_1 - 1] <= num2 * 8) {
			return 0;
		}
		for(int j = 0; j < startLength; j++) {
			double num3 = (double)array[j] / num2;
			if(num3 < 0.25 || num3 > 3.0) {
				return 0;
			}
		}
		int num4 = (int)(num2 + 0.5);
		if(num4 <= 1) {
			return 1;
		}
		return num4;
	}

	private int measureStopPattern(int[] A_0, int A_1, bool A_2) {
		if(A_2 && (A_1 == 0 || A_1 + stopLength > A_0.Length)) {
			return 0;
		}
		int num = 0;
		int[] array = new int[stopLength];
		for(int i = 0; i < stopLength; i++) {
			num += A_0[A_1 + i];
			array[i] = A_0[A_1 + i];
		}
		double num2 = array[0];
		double num3 = (array[1] + array[2]) / 2.0;
		double num4 = num2 / num3;
		if(A_2 && (double)A_0[A_1 + stopLength] <= num2 * 4) {
			return 0;
		}
		if(num4 > 4.0 || num4 < 1.5) {
			return 0;
		}
		if(array[0] < array[1] || array[0] < array[2]) {
			return 0;
		}
		if(array[1] * 2 < array[2] || array[1] > array[2] * 2) {
			return 0;
		}
		int num5 = (int)(num3 + 0.5);
		if(num5 <= 1) {
			return 1;
		}
		return num5;
	}

	public override int[] filterInvalidBars(ScanLine currScanLine) {
		return null;
	}

	public override ArrayList getEncodeMessageFromScanLine(ScanLine currScanLine) {
		ArrayList arrayList = new ArrayList();
		int[] array = findCodeWidths(currScanLine);
		if(array == null || array.Length == 0) {
			return null;
		}
		int sectionNum = (array.Length - guardLength) / pairLength;
		if(sectionNum <= 0) {
			return null;
		}
		int num2 = 0;
		for(int i = startLength; i < array.Length - stopLength; i++) {
			num2 += array[i];
		}
		double num3 = (double)num2 / (double)(sectionNum * 2);
		for(int j = startLength; j < array.Length - stopLength; j++) {
			if((double)array[j] > num3 * 2) {
				return null;
			}
		}
		arrayList.Add(guardValue);
		for(int k = 0; k < sectionNum; k++) {
			int value = decodeDigit(array, startLength + pairLength * k, true, num3);
			arrayList.Add(value);
			value = decodeDigit(array, startLength + pairLength * k, false, num3);
			arrayList.Add(value);
		}
		arrayList.Add(guardValue);
		return arrayList;
	}

	private int[] findCodeWidths(ScanLine A_0) {
		int sectionNum = A_0.getSectionNum();
		int num = 0;
		int num2 = 0;
		int num3;
		int i = A_0.isBlackFirst() ? 0 : 1;
		for(; i < sectionNum - startLength; i += 2) {
			num = i;
			num3 = measureStartPattern(A_0.getWidths(), i, false);
			if(num3 > 0) {
				break;
			}
		}
		while(i < sectionNum - stopLength) {
			int num4 = measureStopPattern(A_0.getWidths(), i, false);
			if(num4 > 0) {
				num2 = i + stopLength - 1;
			}
			i += 2;
		}
		int num5 = num2 - num + 1;
		if(num5 < guardLength) {
			return null;
		}
		if((num5 - guardLength) % pairLength != 0) {
			return null;
		}
		int[] array = new int[num5];
		for(int j = 0; j < num5; j++) {
			array[j] = A_0.getWidths()[num + j];
		}
		num3 = 0;
		for(int k = 0; k < digitLength; k++) {
			num3 += array[k];
		}
		int num6 = 0;
		for(int l = 0; l < num; l++) {
			num6 += A_0.getWidths()[l];
		}
		for(int m = num2 + 1; m < A_0.getWidths().Length; m++) {
			num6 += A_0.getWidths()[m];
		}
		if(num6 > num3 * 2) {
			return null;
		}
		return array;
	}

	private int decodeDigit(int[] A_0, int A_1, bool A_2, double A_3) {
		int num = -1;
		int num2 = 0;
		int num4 = (A_2 ? 0 : 1);
		int[] array = new int[digitLength];
		for(int i = A_1 + num4; i < A_1 + pairLength - 1 + num4; i += 2) {
			num2 += A_0[i];
			array[(i - A_1 - num4) / 2] = A_0[i];
		}
		if((double)num2 * 1.5 < A_3) {
			return -1;
		}
		if((double)num2 > A_3 * 1.5) {
			return -1;
		}
		int[] array2 = new int[digitLength];
		for(int i = 0; i < digitLength; i++) {
			for(int j = i + 1; j < digitLength; j++) {
				if(array[i] > array[j]) {
					array2[i]++;
				}
				else {
					array2[j]++;
				}
			}
		}
		int num3 = 0;
		int num5 = 0;
		for(int i = 0; i < digitLength; i++) {
			if(array2[i] < 3) {
				num5 += array[i];
			}
			else {
				num3 += array[i];
			}
		}
		double num6 = (double)num5 / 3;
		double num7 = (double)num3 / 2;
		double num8 = num7 / num6;
		if(num8 < 1.5 || num8 > 4.0) {
			return -1;
		}
		double num9 = 10000;
		for(int k = 0; k < digitPatterns.Length; k++) {
			double num10 = 0.0;
			for(int l = 0; l < digitLength; l++) {
				double num11 = ((digitPatterns[k][l] == narrowUnit) ? num6 : num7);
				double num12 = (double)array[l] - num11;
				num10 += num12 * num12;
			}
			if(num10 < num9) {
				num9 = num10;
				num = k;
			}
		}
		return num;
	}

	public override int[] parseEncodedMessage(int[] encodedMsgVals) {
		if(encodedMsgVals == null || encodedMsgVals.Length == 0) {
			return null;
		}
		ArrayList arrayList = new ArrayList();
		for(int i = 1; i < encodedMsgVals.Length - 1; i++) {
			arrayList.Add(encodedMsgVals[i] + 48);
		}
		if(arrayList.Count == 0) {
			return null;
		}
		int[] array = new int[arrayList.Count];
		for(int j = 0; j < array.Length; j++) {
			array[j] = (int)arrayList[j];
		}
		return array;
	}
}
}
