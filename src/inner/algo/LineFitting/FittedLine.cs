using System;
using System.Collections;
using OnBarcode.BarcodeReader.inner.core;
using OnBarcode.BarcodeReader.inner.algo.c;
namespace OnBarcode.BarcodeReader.inner.algo.LineFitting
{
	/// <summary>
	/// line segment
	/// </summary>
	internal class FittedLine
	{
		/// <summary>
		/// slope of line
		/// </summary>
		private System.Double k;
		/// <summary>
		/// offset of line
		/// </summary>
		private double b;
		/// <summary>
		/// two end of line
		/// </summary>
		private EdgePoint start;
		private EdgePoint stop;
		private ArrayList fitPoints;
		/// <summary>
		/// Marks the undefined slope of a vertical line; code tests for it with ==, so it is a flag
		/// rather than a steepness bound.
		/// </summary>
		public static double SLOPE_INFINITE = 10000;
		/// <summary>
		/// Threshold below which a denominator or parameter is treated as zero in distance.
		/// </summary>
		private static double SMALL_NUM = 1e-08;
		public FittedLine() 
		{
			k = 0;
			b = 0;
            start = null;
            stop = null;
            fitPoints = null;
		}
		
		/// <summary>
		/// Example: start (2,3), stop (6,11) gives k = (3 - 11) / (2 - 6) = 2 and b = 3 - 2 * 2 =
		/// -1.
		/// </summary>
		public FittedLine(LineSegment line)
		{
			EdgePoint[] endpoints = line.getEndPoints();
			start = endpoints[0];
			stop = endpoints[1];

			// Equal x would divide by zero, so vertical lines get the sentinel slope and b = 0.
			if (start.x == stop.x)
			{
				k = SLOPE_INFINITE;
				b = 0.0;
				return ;
			}
			k = (double) (start.y - stop.y) / (start.x - stop.x);
			b = start.y - start.x * k;
            return;		
		}
		
		public static FittedLine lineFit(ArrayList points, bool reverseXY)
		{
			// Fewer than five points gives no line.
			if (points == null || points.Count < 5)
			{
				// not enought points
				return null;
			}

			FittedLine res = new FittedLine();
			res.fitPoints = points;
			res.fit(reverseXY);
			if (res.start == null || res.stop == null)
			{
				return null;
			}
			return res;
		}

		/// <summary>
		/// fit a line to set of points
		/// </summary>
		/// <param name="reverseXY">true if point.x is corresponded with slope : k = (y1 y2) / (x1 x2)</param>
		private void fit(bool reverseXY)
		{
			// Sums are long because x*x and x*y are added over every point.
			long sigmaX = 0, sigmaY = 0, sigmaXY = 0, sigmaXX = 0;
			long n = fitPoints.Count;
			// Minima start at 65535, so coordinates are expected to be no larger.
			long xmin = System.UInt16.MaxValue, ymin = System.UInt16.MaxValue, xmax = 0, ymax = 0;
            EdgePoint pt;

			double meanX = 0, meanY = 0;
			int i;
			long x, y;
			for (i = 0; i < n; i++)
			{
                pt = (EdgePoint)fitPoints[i];
                x = reverseXY ? pt.y : pt.x;
				y = reverseXY ? pt.x : pt.y;
				sigmaX += x;
				sigmaY += y;
				sigmaXX += x * x;
				sigmaXY += x * y;
				xmin = (xmin > x)?x:xmin;
				ymin = (ymin > y)?y:ymin;
				xmax = (xmax < x)?x:xmax;
				ymax = (ymax < y)?y:ymax;
			}
			double slope = 0, intercept = 0;
			// Least squares with numerator and denominator both negated; the denominator is zero
			// only when every x is equal, i.e. a vertical line. Example:
			// (0,1),(1,3),(2,5),(3,7),(4,9) give (250 - 350) / (100 - 150) = 2 and intercept (25 -
			// 20) / 5 = 1.
			if ((sigmaX * sigmaX - sigmaXX * n) != 0)
			{
				slope = (double) (sigmaY * sigmaX - sigmaXY * n) / (sigmaX * sigmaX - sigmaXX * n);
                intercept = (sigmaY - sigmaX * slope) / n ;
			}
			else
			{
				slope = SLOPE_INFINITE;
				intercept = 0;
			}
			meanX = (double) sigmaX / n;
			meanY = (double) sigmaY / n;

            // With reverseXY the fit was x = m*y + c; inverting gives y = x/m - c/m. m = 0 means
            // constant x, so vertical; the sentinel means constant y, so horizontal.
            if (reverseXY)
            {
                if (slope == 0)
                {
                    slope = SLOPE_INFINITE;
                    intercept = 0;
                }
                else if (slope == SLOPE_INFINITE)
                {
                    slope = 0;
                    intercept = 0;
                }
                else
                {
                    intercept = -intercept / slope;
                    slope = 1 / slope;
                }

                // Swap bounds and means back so they match the real x and y axes.
                long xx = xmin;
                xmin = ymin;
                ymin = xx;
                xx = xmax;
                xmax = ymax;
                ymax = xx;
                double tt = meanX;
                meanX = meanY;
                meanY = tt;
            }
            k = slope;
            b = intercept;

            // Horizontal lines use the mean y and the x range; vertical lines use the mean x and
            // the y range.
            if (k == 0)
            {
                //also positive zero 
                b = meanY;
                start = new EdgePoint((int)xmin, (int)(b + 0.5));
                stop = new EdgePoint((int)xmax, (int)(b + 0.5));
            }
            else if (k == SLOPE_INFINITE)
            {
                start = new EdgePoint((int)(meanX + 0.5), (int)ymin);
                stop = new EdgePoint((int)(meanX + 0.5), (int)ymax);
            }
            else if (reverseXY)
            {
                start = new EdgePoint((int)((ymin - b) / k + 0.5), (int)ymin);
                stop = new EdgePoint((int)((ymax - b) / k + 0.5), (int)ymax);
            }
            else
            {
                start = new EdgePoint((int)xmin, (int)(xmin * k + b + 0.5));
                stop = new EdgePoint((int)xmax, (int)(xmax * k + b + 0.5));
            }
            return;
		}
		
		/// <summary>
		/// distance with another line segment, if have overlap return 0 
		/// </summary>
		public double distance(FittedLine aLineSegment)
		{
			// Closest distance between the two segments, found by clamping the parameters s (this
			// segment) and t (the other) to [0, 1]. Crossing or touching segments give 0.
			EdgePoint startPoint = getStartPoint();
			EdgePoint endPoint = getStopPoint();
			EdgePoint startPoint2 = aLineSegment.getStartPoint();
			EdgePoint endPoint2 = aLineSegment.getStopPoint();
			EdgePoint v1 = new EdgePoint(endPoint.x - startPoint.x, endPoint.y - startPoint.y);
			EdgePoint v2 = new EdgePoint(endPoint2.x - startPoint2.x, endPoint2.y - startPoint2.y);
			EdgePoint v3 = new EdgePoint(startPoint.x - startPoint2.x, startPoint.y - startPoint2.y);
            
			double vv1 = v1.x * v1.x + v1.y * v1.y;
			double v12 = v1.x * v2.x + v1.y * v2.y;
			double v22 = v2.x * v2.x + v2.y * v2.y;
			double v13 = v1.x * v3.x + v1.y * v3.y;
			double v23 = v2.x * v3.x + v2.y * v3.y;
			// This is |v1|^2 |v2|^2 - (v1·v2)^2, never negative; with integer endpoints it is a
			// whole number, so below SMALL_NUM means exactly parallel or a zero-length segment.
			double denominator = vv1 * v22 - v12 * v12;
			double sN, sD = denominator;
			double tN, tD = denominator;

			if (denominator < SMALL_NUM)
			{
				// the lines are almost parallel
				sN = 0.0; // force using point P0 on segment S1
				sD = 1.0; // to prevent possible division by 0.0 later
				tN = v23;
				tD = v22;
			}
			else
			{
				// get the closest points on the infinite lines
				sN = (v12 * v23 - v22 * v13);
				tN = (vv1 * v23 - v12 * v13);
				if (sN < 0.0)
				{
					// sc < 0 = > the s=0 edge is visible
					sN = 0.0;
					tN = v23;
					tD = v22;
				}
				else if (sN > sD)
				{
					// sc > 1 = > the s=1 edge is visible
					sN = sD;
					tN = v23 + v12;
					tD = v22;
				}
			}

			if (tN < 0.0)
			{
				// tc < 0 = > the t=0 edge is visible
				tN = 0.0;
				// recompute sc for this edge
				if (- v13 < 0.0)
				{
					sN = 0.0;
				}
				else if (- v13 > vv1)
				{
					sN = sD;
				}
				else
				{
					sN = - v13;
					sD = vv1;
				}
			}
			else if (tN > tD)
			{
				// tc > 1 = > the t=1 edge is visible
				tN = tD;
				// recompute sc for this edge
				if ((- v13 + v12) < 0.0)
				{
					sN = 0;
				}
				else if ((- v13 + v12) > vv1)
				{
					sN = sD;
				}
				else
				{
					sN = (- v13 + v12);
					sD = vv1;
				}
			}
			// finally do the division to get sc and tc
			double sc = (System.Math.Abs(sN) < SMALL_NUM)?0.0:(sN / sD);
			double tc = (System.Math.Abs(tN) < SMALL_NUM)?0.0:(tN / tD);

			// get the difference of the two closest points
			double v4x = v3.x + sc * v1.x - tc * v2.x;
			double v4y = v3.y + sc * v1.y - tc * v2.y;
			return System.Math.Sqrt(v4x * v4x + v4y * v4y);
		}
		
		/// <summary>
		/// whether overlap with the specified line segment  
		/// </summary>
		public bool isOverlap(FittedLine aLineSegment)
		{
			// very simple ,only consider that the startPoint and stopPoint equal
			if (start.x == aLineSegment.start.x && start.y == aLineSegment.start.y && stop.x == aLineSegment.stop.x && stop.y == aLineSegment.stop.y)
			{
				return true;
			}
			else if (start.x == aLineSegment.stop.x && start.y == aLineSegment.stop.y && stop.x == aLineSegment.start.x && stop.y == aLineSegment.start.y)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Not an override of ToString.
		/// </summary>
		public System.String toString()
		{
			System.String res = "";
			res = res + getStartPoint().ToString() + " - ";
			res += getStopPoint().ToString();
			return res;
		}
		/* get&set methods */
		public double getSlope()
		{
			return k;
		}

		public void setSlope(double slope)
		{
			k = slope;
		}

		public double getIntercept()
		{
			return b;
		}

		public void setIntercept(double intercept)
		{
			b = intercept;
		}

		public EdgePoint getStartPoint()
		{
			return start;
		}

		public void setStartPoint(EdgePoint startPoint)
		{
			start = startPoint;
		}

		public EdgePoint getStopPoint()
		{
			return stop;
		}

		public void setStopPoint(EdgePoint stopPoint)
		{
			stop = stopPoint;
		}
	}
}
