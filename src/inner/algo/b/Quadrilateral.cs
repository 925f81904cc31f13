/*
 * Builds a four-cornered area from a start edge and a stop edge and turns it into scan lines, one
 * segment per integer step along one edge, each ending where it is projected onto the line through
 * the other edge. The constructor stores the corners and works out each edge's slope. getScanLines
 * walks the chosen edge pixel by pixel. expand returns a copy with every corner pushed outward
 * from the centre. Binarizer.setAreaColor uses getScanLines to paint the whole area into its gray
 * buffer.
 */
using System;
using System.Collections;
using OnBarcode.BarcodeReader.inner.algo.LineFitting;
using OnBarcode.BarcodeReader.inner.algo.ScanAnalysis;
using OnBarcode.BarcodeReader.inner.algo.c;
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.algo.b
{
    /// <summary>
    /// A four-cornered area given by a start edge (points 0, 1) and a stop edge (points 2, 3).
    /// </summary>
    internal class Quadrilateral
    {
        /// <summary>
        /// Corner order matters: indexes 0 and 1 are the start edge, 2 and 3 the stop edge, and
        /// getScanLines pairs them that way. The array stays null after the default constructor
        /// until expand fills it.
        /// </summary>
        private EdgePoint[] points;
        /// <summary>
        /// Slopes are rise over run of each edge, or FittedLine.SLOPE_INFINITE for a vertical edge;
        /// in this class they are read only by ToString.
        /// </summary>
        private double startSlope;
        private double stopSlope;

        public Quadrilateral()
        {
            points = null;
        }

        public Quadrilateral(EdgePoint pt1, EdgePoint pt2, EdgePoint pt3, EdgePoint pt4)
        {
            points = new EdgePoint[4];
            points[0] = pt1;
            points[1] = pt2;
            // Equal x means a vertical edge, where dividing by the x difference would be a
            // division by zero, so the infinite slope marker is stored instead.
            if (pt1.x == pt2.x)
                startSlope = FittedLine.SLOPE_INFINITE;
            else
                startSlope = (double)(pt1.y - pt2.y) / (pt1.x - pt2.x);

            points[2] = pt3;
            points[3] = pt4;
            if (pt3.x == pt4.x)
            {
                stopSlope = FittedLine.SLOPE_INFINITE;
                return;
            }
            stopSlope = (double)(pt3.y - pt4.y) / (pt3.x - pt4.x);
        }

        /// <summary>
        /// With startToStop true, steps along the start edge (corners 0 to 1) and projects each
        /// point onto the line through the stop edge; false swaps the roles. It steps along
        /// whichever axis the from-edge spans more, so there is one segment per pixel along that
        /// axis: |major delta| + 1 segments in all, in order from the first corner to the second.
        /// </summary>
        public ArrayList getScanLines(bool startToStop)
        {
            EdgePoint fromStart = startToStop ? points[0] : points[2];
            EdgePoint fromStop = startToStop ? points[1] : points[3];
            EdgePoint toStart = startToStop ? points[2] : points[0];
            EdgePoint toStop = startToStop ? points[3] : points[1];

            ArrayList scanLines = new ArrayList();
            // The deltas run first corner minus second corner, so a negative delta means the walk
            // must count upward to reach the second corner.
            int dx = fromStart.x - fromStop.x;
            int dy = fromStart.y - fromStop.y;

            // A tie such as dx = dy = 3 falls to the y branches, so a 45-degree edge is walked by
            // row.
            if (Math.Abs(dx) > Math.Abs(dy))
            {
                if (dx < 0)
                {
                    for (int x = fromStart.x; x <= fromStop.x; x++)
                    {
                        // Integer division truncates. For from-edge (0,0) to (10,4): dx = -10, dy
                        // = -4, x runs 0..10 and at x = 5, y = 5 * -4 / -10 = 2, giving 11
                        // segments.
                        int y = (x - fromStart.x) * dy / dx + fromStart.y;
                        EdgePoint point = new EdgePoint(x, y);
                        // The target line is the same for every step; only the point being
                        // projected changes.
                        FittedLine targetLine = new FittedLine(new LineSegment(toStart, toStop));
                        EdgePoint projected = LineGeometry.getProjectivePoint(targetLine, point);
                        scanLines.Add(new LineSegment(point, projected));
                    }
                }
                else
                {
                    for (int x = fromStart.x; x >= fromStop.x; x--)
                    {
                        int y = (x - fromStart.x) * dy / dx + fromStart.y;
                        EdgePoint point = new EdgePoint(x, y);
                        FittedLine targetLine = new FittedLine(new LineSegment(toStart, toStop));
                        EdgePoint projected = LineGeometry.getProjectivePoint(targetLine, point);
                        scanLines.Add(new LineSegment(point, projected));
                    }
                }
            }
            else if (dy < 0)
            {
                for (int y = fromStart.y; y <= fromStop.y; y++)
                {
                    int x = (y - fromStart.y) * dx / dy + fromStart.x;
                    EdgePoint point = new EdgePoint(x, y);
                    FittedLine targetLine = new FittedLine(new LineSegment(toStart, toStop));
                    EdgePoint projected = LineGeometry.getProjectivePoint(targetLine, point);
                    scanLines.Add(new LineSegment(point, projected));
                }
            }
            else
            {
                for (int y = fromStart.y; y >= fromStop.y; y--)
                {
                    // dy can be 0 here only when dx is also 0, so both corners coincide; the loop
                    // then runs once and yields a single segment from that point.
                    int x = dy == 0 ? fromStart.x : (y - fromStart.y) * dx / dy + fromStart.x;
                    EdgePoint point = new EdgePoint(x, y);
                    FittedLine targetLine = new FittedLine(new LineSegment(toStart, toStop));
                    EdgePoint projected = LineGeometry.getProjectivePoint(targetLine, point);
                    scanLines.Add(new LineSegment(point, projected));
                }
            }
            return scanLines;
        }

        /// <summary>
        /// Moves each corner size pixels away from the centre on each axis, so the result is larger
        /// by 2 * size in width and height. Example: square (0,0), (10,0), (10,10), (0,10) has
        /// centre (5,5); with size 2 it becomes (-2,-2), (12,-2), (12,12), (-2,12).
        /// </summary>
        public Quadrilateral expand(int size)
        {
            double centerX = 0.0;
            double centerY = 0.0;
            for (int i = 0; i < 4; i++)
            {
                centerX += points[i].x;
                centerY += points[i].y;
            }
            centerX /= 4.0;
            centerY /= 4.0;

            // The default constructor is used and points filled by hand, so the slopes of the
            // result are never computed and keep 0.
            Quadrilateral expanded = new Quadrilateral();
            expanded.points = new EdgePoint[4];
            for (int i = 0; i < 4; i++)
            {
                expanded.points[i] = new EdgePoint();
                // A coordinate exactly at the centre counts as not below it and moves in the +
                // direction.
                if (points[i].x < centerX)
                    expanded.points[i].x = points[i].x - size;
                else
                    expanded.points[i].x = points[i].x + size;

                if (points[i].y < centerY)
                    expanded.points[i].y = points[i].y - size;
                else
                    expanded.points[i].y = points[i].y + size;
            }
            return expanded;
        }

        public override string ToString()
        {
            string text = "";
            text = text + "Polygon4: [" + points[0].x + ", " + points[0].y;
            text = text + "], [" + points[1].x + ", " + points[1].y;
            text = text + "], [" + points[2].x + ", " + points[2].y;
            text = text + "], [" + points[3].x + ", " + points[3].y + "]";
            text = text + "; Slope: " + startSlope + ", " + stopSlope;
            return text;
        }

        /// <summary>
        /// Returns the internal array itself, so a caller that changes an element changes this
        /// quadrilateral.
        /// </summary>
        public EdgePoint[] getEndPoints()
        {
            return points;
        }
    }
}
