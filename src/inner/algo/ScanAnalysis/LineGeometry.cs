using System;
using OnBarcode.BarcodeReader.inner.core;
using OnBarcode.BarcodeReader.inner.algo.c;
using OnBarcode.BarcodeReader.inner.algo.LineFitting;
namespace OnBarcode.BarcodeReader.inner.algo.ScanAnalysis
{
	/// <summary>
	/// calculate, comparation methods on barcode image
	/// </summary>
	internal class LineGeometry
	{
		/// <summary>
		/// Approximation of pi used by calculateAngle.
		/// </summary>
		public static double PI = 3.1415926;

		/// <summary>
		/// get columns colorRun array according to color data array and color threshold
		/// </summary>
		/// <param name="colorVals">color data array </param>
		/// <returns>colors runs array</returns>
		public static int[] convertScanLineToWidthArray(int[] colorVals, int colorThrd)
		{
			// Converts samples to alternating run lengths of dark (below colorThrd) and bright
			// pixels, starting with the colour of the first sample. Example with threshold 128:
			// [10, 20, 200, 200, 200, 30] gives [2, 3, 1]. The runs always sum to the input
			// length.
			if (colorVals == null || colorVals.Length == 0)
			{
				return null;
			}
			// At most one run per sample, so the input length is enough before trimming.
			int[] colorRuns = new int[colorVals.Length];
			int count = 0;

			// initialize
			colorRuns[0] = 0;
			bool currentColorDark = colorVals[0] < colorThrd;

			// calculate the array
			for (int i = 0; i < colorVals.Length; i++)
			{
				if (currentColorDark)
				{
					// last color is dark
					if (colorVals[i] < colorThrd)
					{
						colorRuns[count] = colorRuns[count] + 1;
					}
					else
					{
						// color transition have takes place
						count++;
						colorRuns[count] = colorRuns[count] + 1;
						currentColorDark = !currentColorDark;
					}
				}
				else
				{
					// last color is bright
					if (colorVals[i] < colorThrd)
					{
						// color transition have takes place
						count++;
						colorRuns[count] = colorRuns[count] + 1;
						currentColorDark = !currentColorDark;
					}
					else
					{
						colorRuns[count] = colorRuns[count] + 1; // add 1
					}
				}
			}

			// cut the array
			int[] result = new int[count + 1];
			for (int j = 0; j < result.Length; j++)
			{
				result[j] = colorRuns[j];
			}
			return result;
		}

		/// <summary>
		/// whether two arrays is similar
		/// </summary>
		public static bool isSimilarPattern(int[] data, int[] target)
		{
			return false;
		}
		/// <summary>
		/// calculate distance between two point
		/// </summary>
		public static double distance(EdgePoint p1, EdgePoint p2)
		{
			return System.Math.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
		}

		/// <summary>
		/// calculate angle ABS(atan((k1 - k2)/(1+k1*k2)))
		/// </summary>
		public static double calculateAngle(double k1, double k2)
		{
			// Perpendicular slopes would divide by zero, so pi/2 is returned directly. Results lie
			// in [0, pi/2]; e.g. k1 = 1, k2 = 0 gives atan(1) = pi/4.
			if (k1 * k2 == - 1)
			{
				return PI / 2;
			}
			return System.Math.Atan(System.Math.Abs((k1 - k2) / (1 + k1 * k2)));
		}
		/// <summary>
		/// calculate pt's projection on line
		/// </summary>
		public static EdgePoint getProjectivePoint(FittedLine line, EdgePoint pt)
		{
			// aX+b-Y = 0
			double k = line.getSlope();
			double b = line.getIntercept();
			// Foot of the perpendicular from pt; horizontal and vertical-sentinel lines are
			// handled without dividing by k.
			if (k == 0)
			{
				return new EdgePoint(pt.x, (int) (b + 0.5));
			}
			else if (k == FittedLine.SLOPE_INFINITE)
			{
				return new EdgePoint(line.getStartPoint().x, pt.y);
			}

			// b1 is the intercept of the perpendicular through pt, slope -1/k. Example: line y = x
			// and pt (4,0) give b1 = 4, x = 4 / 2 = 2, y = 2.
			double b1 = pt.y + pt.x / k;

			double x = (k * (b1 - b)) / (k * k + 1);
			double y = k * x + b;
			return new EdgePoint((int) (x + 0.5), (int) (y + 0.5));
		}
		
		/// <summary>
		/// calculate the minimum distance between two line segment
		/// </summary>
		/// <param name="l1p1">start point of the first line</param>
		/// <param name="l1p2">end point of the first line</param>
		/// <param name="l2p1">start point of the second line</param>
		/// <param name="l2p2">end point of the second line</param>
		/// <returns>minimum distance between two line segment</returns>
		public static double getLineSegmentDistance(EdgePoint l1p1, EdgePoint l1p2, EdgePoint l2p1, EdgePoint l2p2)
		{
			// the final result
			double resultDist = 0;

			// length of the first line segment
			double len1 = distance(l1p1, l1p2);

			// distance between the four point
			double dis1 = distance(l2p1, l1p1);
			double dis2 = distance(l2p1, l1p2);
			double dis3 = distance(l2p2, l1p1);
			double dis4 = distance(l2p2, l1p2);

			// is overlap
			if ((dis1 + dis2 <= len1) || (dis3 + dis4 <= len1))
			{
				resultDist = 0;
			}
			else if ((dis1 - dis2) * (dis3 - dis4) < 0)
			{
				// vocational angle < 90
				resultDist = 0;
			}
			else
			{
				// min
				if (dis1 > dis2)
				{
					resultDist = System.Math.Min(dis2, dis4);
				}
				else
				{
					resultDist = System.Math.Min(dis1, dis3);
				}
			}
			return resultDist;
		}

		public static LineSegment mergeTwoLineSegment(EdgePoint l1p1, EdgePoint l1p2, EdgePoint l2p1, EdgePoint l2p2)
		{
			// Returns the segment between the two farthest-apart of the four points. At least two
			// points must differ, or max_i stays -1.
			EdgePoint[] pts = new EdgePoint[4];
			pts[0] = l1p1;
			pts[1] = l1p2;
			pts[2] = l2p1;
			pts[3] = l2p2;
			// distance between the four point
			double max = 0;
			int max_i = - 1;
			int max_j = - 1;
			for (int i = 0; i < 3; i++)
			{
				for (int j = i + 1; j < 4; j++)
				{
					double dis = distance(pts[i], pts[j]);
					if (dis > max)
					{
						max_i = i;
						max_j = j;
						max = dis;
					}
				}
			}
			return new LineSegment(pts[max_i], pts[max_j]);
		}
	}
}
