/*
 * Collects pairs of edge points found along scan lines into one candidate barcode edge, fits a
 * line through each of the two point lists, and decides whether two such edges belong together. A
 * caller adds pairs with addPoint, calls process to fit the lines and set validity, then compares
 * edges with isSimilarTo, hasContain, isPartOfEdge and hasSamePosition and combines them with
 * mergeEdge or mergeSinglePixelEdge. isPartOfEdge, hasSamePosition, reconstructPattern and
 * toString read the fitted lines, so process or mergeEdge must run first. Index i of points and
 * points2 comes from the same addPoint call.
 */
namespace OnBarcode.BarcodeReader.inner.core
{
	using OnBarcode.BarcodeReader.inner.algo.LineFitting;
	using OnBarcode.BarcodeReader.inner.algo.ScanAnalysis;
	using OnBarcode.BarcodeReader.inner.algo.c;
	using System;
	using System.Collections;

	internal class ScanEdge
	{
		/// <summary>
		/// Edge-side codes compared by the matching methods; toString prints "(L)" only for
		/// EDGE_TYPE_LEFT and "(R)" for every other value.
		/// </summary>
		public static int EDGE_TYPE_LEFT = 0;
		public static int EDGE_TYPE_RIGHT = 1;
		public static int EDGE_TYPE_TOP = 2;
		public static int EDGE_TYPE_BOTTOM = 3;
		/// <summary>
		/// Largest allowed ratio between two edges' module widths in isPartOfEdge; isSimilarTo
		/// applies the same factor 2 as a literal.
		/// </summary>
		private static int MAX_MODULE_WIDTH_RATIO = 2;

		// Edge's relational parameters
		private bool isValidEdge; // Valid edge or not
		private int barcodeType;
		private int edgeType;
		private int scanDirection;
		/// <summary>
		/// Copied from the scan line; isSimilarTo requires an exact match, while hasContain and
		/// isPartOfEdge do not compare it.
		/// </summary>
		private int scanColorThrd;

		// Related parameters for edge calculation
		private int moduleWidth;

		// Line fit
		private FittedLine lineSegment;
		/// <summary>
		/// lineSegment is fitted through points and lineSegment2 through points2, the second point
		/// of each pair; both stay null until process or mergeEdge runs.
		/// </summary>
		private FittedLine lineSegment2;
		private ArrayList points; // Candidate edge points
		private ArrayList points2;


		/// <summary>
		/// Direction and color threshold are read from the scan line once, so later changes to that
		/// scan line do not reach this edge.
		/// </summary>
		public ScanEdge(int barcodeType, int edgeType, ScanLine scanLine, int moduleWidth)
		{
			this.barcodeType = barcodeType;
			this.edgeType = edgeType;
			scanDirection = scanLine.getScanDirection();
			scanColorThrd = scanLine.getScanColorThrd();

			lineSegment = null;
			lineSegment2 = null;

			this.moduleWidth = moduleWidth;

			points = new ArrayList();
			points2 = new ArrayList();
		}

		public void addPoint(EdgePoint pt, EdgePoint pt2)
		{
			if (points == null)
			{
				points = new ArrayList();
			}
			points.Add(pt);
			// Both lists grow together so each pair stays aligned by index.
			points2.Add(pt2);
		}

		public bool isSimilarTo(ScanEdge anEdge)
		{
			// Check basic properties
			if (barcodeType != anEdge.barcodeType)
			{
				return false;
			}

			if (edgeType != anEdge.edgeType)
			{
				return false;
			}

			if (scanDirection != anEdge.scanDirection)
			{
				return false;
			}

			if (scanColorThrd != anEdge.scanColorThrd)
			{
				return false;
			}

			// Module width
			if (moduleWidth > anEdge.moduleWidth * 2)
			{
				// Rejects widths more than a factor of 2 apart: with moduleWidth 3, another width
				// of 6 passes both checks but 7 fails the next one.
				return false;
			}

			if (moduleWidth * 2 < anEdge.moduleWidth)
			{
				return false;
			}

			// Check curvatures of 2 edges
			bool isSimilar = false;

			// Only the other edge's first pair is tested, so anEdge must hold at least one pair;
			// indexing an empty ArrayList throws.
			EdgePoint start = (EdgePoint) anEdge.points[0];
			EdgePoint stop = (EdgePoint) anEdge.points2[0];

			for (int i = 0; i < points.Count; i++)
			{
				EdgePoint s = (EdgePoint) points[i];
				EdgePoint t = (EdgePoint) points2[i];

				double edistance1 = LineGeometry.distance(start, s);
				double edistance2 = LineGeometry.distance(stop, t);

				// Similar when both points of some pair here lie within five module widths of the
				// other edge's first pair; with moduleWidth 4 both distances must be under 20.
				if ((edistance1 < moduleWidth * 5) && (edistance2 < moduleWidth * 5))
				{
					isSimilar = true;
					break;
				}
			}

			return isSimilar;
		}

		/// <summary>
		/// True when the other edge's first point coincides exactly with any point here; module
		/// width and color threshold are not compared.
		/// </summary>
		public bool hasContain(ScanEdge anEdge)
		{
			// Check basic properties
			if (barcodeType != anEdge.barcodeType)
			{
				return false;
			}

			if (edgeType != anEdge.edgeType)
			{
				return false;
			}

			if (scanDirection != anEdge.scanDirection)
			{
				return false;
			}

			// Check curvatures of 2 edges
			EdgePoint start = (EdgePoint) anEdge.points[0];

			for (int i = 0; i < points.Count; i++)
			{
				EdgePoint s = (EdgePoint) points[i];

				if (start.x == s.x && start.y == s.y)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Absorbs the other edge only when it holds exactly one pair; larger and empty edges leave
		/// this edge unchanged, and no line is refitted.
		/// </summary>
		public void mergeSinglePixelEdge(ScanEdge anEdge)
		{
			if (anEdge.points == null || anEdge.points.Count == 0)
			{
				return;
			}

			if (anEdge.points.Count == 1)
			{
				addPoint((EdgePoint) anEdge.points[0], (EdgePoint) anEdge.points2[0]);
			}
		}

		public void process()
		{
			// Horizontal scans pass true to lineFit and vertical scans pass false; mergeEdge
			// repeats the same choice.
			if (scanDirection == ScanParameters.DIRECTION_LEFT_TO_RIGHT || scanDirection == ScanParameters.DIRECTION_RIGHT_TO_LEFT) // Horizontal
			{
				lineSegment = FittedLine.lineFit(points, true);
				lineSegment2 = FittedLine.lineFit(points2, true);
			}
			else // Vertical
			{
				lineSegment = FittedLine.lineFit(points, false);
				lineSegment2 = FittedLine.lineFit(points2, false);
			}

			// Validity depends only on the first fit; a null lineSegment2 still yields a valid
			// edge.
			isValidEdge = !(lineSegment == null); // Check if valid
		}

		public bool isPartOfEdge(ScanEdge anEdge)
		{
			// Check edge type
			if (barcodeType != anEdge.barcodeType)
			{
				return false;
			}

			if (edgeType != anEdge.edgeType)
			{
				return false;
			}

			if (scanDirection != anEdge.scanDirection)
			{
				return false;
			}

			// Check module width
			if (moduleWidth > anEdge.moduleWidth * MAX_MODULE_WIDTH_RATIO)
			{
				return false;
			}

			if (moduleWidth * MAX_MODULE_WIDTH_RATIO < anEdge.moduleWidth)
			{
				return false;
			}

			// Check number of points
			if (points.Count + anEdge.points.Count > 1000000)
			{
				// Rejects when the two edges together would exceed one million points.
				return false;
			}

			// Check distance
			int dist = Math.Min(moduleWidth, anEdge.moduleWidth) * 4;

			if (lineSegment.distance(anEdge.lineSegment) > dist)
			{
				return false;
			}

			if (lineSegment2.distance(anEdge.lineSegment2) > dist)
			{
				return false;
			}

			// Pass all the check
			return true;
		}

		public bool hasSamePosition(ScanEdge anEdge)
		{
			if (barcodeType != anEdge.barcodeType)
			{
				return false;
			}
			if (edgeType != anEdge.edgeType)
			{
				return false;
			}

			// Only overlap of the first fitted lines is tested; scan direction and module width
			// are not compared.
			return lineSegment.isOverlap(anEdge.lineSegment);
		}

		public void mergeEdge(ScanEdge anEdge)
		{
			if (anEdge.points == null || anEdge.points.Count == 0)
			{
				return;
			}

			if (anEdge.points2 == null || anEdge.points2.Count == 0)
			{
				return;
			}

			// Copies every pair, then refits both lines over the enlarged lists.
			for (int i = 0; i < anEdge.points.Count; i++)
			{
				addPoint((EdgePoint) anEdge.points[i], (EdgePoint) anEdge.points2[i]);
			}

			if (scanDirection == ScanParameters.DIRECTION_LEFT_TO_RIGHT || scanDirection == ScanParameters.DIRECTION_RIGHT_TO_LEFT) // Horizontal
			{
				lineSegment = FittedLine.lineFit(points, true);
				lineSegment2 = FittedLine.lineFit(points2, true);
			}
			else // Vertical
			{
				lineSegment = FittedLine.lineFit(points, false);
				lineSegment2 = FittedLine.lineFit(points2, false);
			}

			// The integer average truncates, so widths 3 and 4 give 3; the next line turns 0 into
			// 1 so thresholds built from it, such as moduleWidth * 5, stay positive, and adding
			// 0.5 to an int leaves it unchanged.
			moduleWidth = (moduleWidth + anEdge.moduleWidth) / 2;
			moduleWidth = moduleWidth == 0 ? 1 : (int)(moduleWidth + 0.5);
		}

		/// <summary>
		/// Extends each fitted segment to cover the other: the endpoints of each line are projected
		/// onto the other line and merged with its own endpoints.
		/// </summary>
		public void reconstructPattern()
		{
			try
			{
				EdgePoint pt1 = lineSegment.getStartPoint();
				EdgePoint pt2 = lineSegment.getStopPoint();
				EdgePoint pt3 = lineSegment2.getStartPoint();
				EdgePoint pt4 = lineSegment2.getStopPoint();

				Console.WriteLine("Line 1: " + lineSegment.toString());
				Console.WriteLine("Line 2: " + lineSegment2.toString());

				EdgePoint pr1 = LineGeometry.getProjectivePoint(lineSegment, pt3);
				EdgePoint pr2 = LineGeometry.getProjectivePoint(lineSegment, pt4);

				LineSegment ls1 = LineGeometry.mergeTwoLineSegment(pt1, pt2, pr1, pr2);

				EdgePoint pr3 = LineGeometry.getProjectivePoint(lineSegment2, pt1);
				EdgePoint pr4 = LineGeometry.getProjectivePoint(lineSegment2, pt2);

				LineSegment ls2 = LineGeometry.mergeTwoLineSegment(pt3, pt4, pr3, pr4);

				EdgePoint[] pts = ls1.getEndPoints();

				// An endpoint with negative x moves to x = 0, y = intercept, and one with negative
				// y to y = 0, x = -intercept / slope, the axis crossings of y = slope * x +
				// intercept.
				for (int k = 0; k < 2; k++)
				{
					if (pts[k].x < 0)
					{
						pts[k].x = 0;
						pts[k].y = (int)(lineSegment.getIntercept() + 0.5);
					}

					if (pts[k].y < 0)
					{
						pts[k].y = 0;
						pts[k].x = (int)(-lineSegment.getIntercept() / lineSegment.getSlope());
					}
				}

				// Same clamping for the second merged segment, using lineSegment2's slope and
				// intercept.
				pts = ls2.getEndPoints();

				for (int k = 0; k < 2; k++)
				{
					if (pts[k].x < 0)
					{
						pts[k].x = 0;
						pts[k].y = (int)(lineSegment2.getIntercept() + 0.5);
					}

					if (pts[k].y < 0)
					{
						pts[k].y = 0;
						pts[k].x = (int)(-lineSegment2.getIntercept() / lineSegment2.getSlope());
					}
				}

				// The fitted lines take the merged endpoints only after every projection and merge
				// has returned.
				lineSegment.setStartPoint(ls1.getEndPoints()[0]);
				lineSegment.setStopPoint(ls1.getEndPoints()[1]);
				lineSegment2.setStartPoint(ls2.getEndPoints()[0]);
				lineSegment2.setStopPoint(ls2.getEndPoints()[1]);
			}

			catch (Exception e2)
			{
				// Any exception from the geometry calls is printed rather than passed to the
				// caller.
				Console.WriteLine(e2.Message);
			}
		}

		public string toString()
		{
			string mesg = "";

			mesg += edgeType == EDGE_TYPE_LEFT ? "(L)" : "(R)";
			mesg += "D: " + scanDirection + "\t";
			mesg += "C: " + scanColorThrd + "\t";
			// Reads lineSegment, so it needs a fitted line.
			mesg += "k: " + ((float) lineSegment.getSlope()) + "\t";
			mesg += "; b: " + ((float) lineSegment.getIntercept()) + "\t";
			mesg += "; Pts: " + points.Count + "\t";
			mesg += "; From (" + lineSegment.getStartPoint().x + ", " + lineSegment.getStartPoint().y + ") to (" + lineSegment.getStopPoint().x + ", " + lineSegment.getStopPoint().y + ")";

			return mesg;
		}

		public bool isValid()
		{
			return isValidEdge;
		}

		public void setValid(bool valid)
		{
			isValidEdge = valid;
		}

		public int getBarcodeType()
		{
			return barcodeType;
		}

		public void setBarcodeType(int barcodeType)
		{
			this.barcodeType = barcodeType;
		}

		public int getScanDirection()
		{
			return scanDirection;
		}

		public int getEdgeType()
		{
			return edgeType;
		}

		public void setScanDirection(int scanDirection)
		{
			this.scanDirection = scanDirection;
		}

		public int getScanColorThrd()
		{
			return scanColorThrd;
		}

		public void setScanColorThrd(int scanColorThrd)
		{
			this.scanColorThrd = scanColorThrd;
		}

		public FittedLine getLineSegment()
		{
			return lineSegment;
		}

		public FittedLine getLineSegment2()
		{
			return lineSegment2;
		}

		/// <summary>
		/// Returns the list itself, not a copy, so changes made by the caller reach later fits.
		/// </summary>
		public ArrayList getPoints()
		{
			return points;
		}
	}

}
