/*
 * Pairs a start edge with a stop edge and tests whether their two fitted lines can be the outer
 * sides of one barcode. If they pass every geometric test for the configured scan direction, it
 * builds the four-corner Quadrilateral that later supplies the scan lines for decoding. All tests
 * run once, in the constructor, through build. Any failed test leaves polygon4 null, and isValid
 * then reports false, so callers must check it before using getScanLines or getPolygon4.
 * hasSameEdge lets the collector recognise boundaries built from a shared edge object.
 */
using System.Collections;

using OnBarcode.BarcodeReader.inner.algo.LineFitting;
using OnBarcode.BarcodeReader.inner.algo.b;
using OnBarcode.BarcodeReader.inner.algo.c;
using OnBarcode.BarcodeReader.inner.core;
using OnBarcode.BarcodeReader.inner.algo.ScanAnalysis;

namespace OnBarcode.BarcodeReader.inner.Boundaries
{
    /// <summary>
    /// Candidate Barcode Boundary
    ///
    /// Properties： 
    ///   polygon4, the polygon with 4 edges, 4 outside edges of the barcode.
    ///    1) leftEdge,rightEdge consist of two edges - left and right.
    ///    2) these four edges forms the barcode boundary.
    /// </summary>
    internal class CandidateBoundary
    {
        /// <summary>
        /// Supplies the scan direction, which every orientation test and the corner ordering in
        /// build depend on.
        /// </summary>
        private ScanParameters cycleConfig;
        /// <summary>
        /// Kept by reference so hasSameEdge can tell whether two boundaries were built from the
        /// same ScanEdge object.
        /// </summary>
        private ScanEdge startEdge;
        private ScanEdge stopEdge;
        /// <summary>
        /// Stays null when build rejects the edge pair; it is set only at the end of a build that
        /// passes every test.
        /// </summary>
        private Quadrilateral polygon4;

        /// <summary>
        /// Largest allowed angle between the two edge lines: PI/20 radians, which is 9 degrees.
        /// </summary>
        private static double ANGLE_THRESHOLD = LineGeometry.PI / 20;

        /// <summary>
        /// The start pattern becomes the left side of the quadrilateral and the stop pattern the
        /// right side. Construction always runs build, so a rejected pair still yields an object,
        /// and its isValid returns false.
        /// </summary>
        public CandidateBoundary(ScanEdge startPattern, ScanEdge stopPattern,
          ScanParameters cycleConfig)
        {
            this.cycleConfig = cycleConfig;
            this.startEdge = startPattern;
            this.stopEdge = stopPattern;
            this.polygon4 = null;
            this.build();
        }

        /// <summary>
        /// Runs the tests in a fixed order: steepness for the scan direction, near-parallel angle,
        /// the side and squareness of the offset to the stop edge, non-zero lengths, and overlap of
        /// each edge with the other's projection. The first failure returns with polygon4 still
        /// null.
        /// </summary>
        private void build()
        {
            FittedLine lLine = startEdge.getLineSegment();
            FittedLine rLine = stopEdge.getLineSegment();

            //比较两者的 直线

            //判断两条直线是否平行，同时判断是否符合输入的方向，比如输入的读码方向是“自左向右”，那么两条直线应该是垂直的情况才行；
            if(cycleConfig.getDirection() == ScanParameters.DIRECTION_LEFT_TO_RIGHT ||
                cycleConfig.getDirection() == ScanParameters.DIRECTION_RIGHT_TO_LEFT)
            {//两条直线应该垂直
                // Horizontal scanning needs edges steeper than 45 degrees, so an edge with an
                // absolute slope under 1 is rejected. A slope of 0.5 fails here, and a slope of 3
                // passes.
                if (System.Math.Abs(lLine.getSlope()) < 1)
                {
                    return;
                }
                if (System.Math.Abs(rLine.getSlope()) < 1)
                {
                    return;
                }
            }
            else if(cycleConfig.getDirection() == ScanParameters.DIRECTION_TOP_TO_BOTTOM ||
                cycleConfig.getDirection() == ScanParameters.DIRECTION_BOTTOM_TO_TOP)
            {//两条直线应该水平
                // This is the mirror case for vertical scanning: an edge with an absolute slope
                // above 1 is rejected.
                if (System.Math.Abs(lLine.getSlope()) > 1)
                {
                    return;
                }
                if (System.Math.Abs(rLine.getSlope()) > 1)
                {
                    return;
                }
            }

            //判断两条直线的角度，是否适合阈值范围ANGLE_THRESHOLD；
            double angle = LineGeometry.calculateAngle(lLine.getSlope(), rLine.getSlope());
            if (System.Math.Abs(angle) > ANGLE_THRESHOLD)
            { //对于条码而言 这些边缘必须基本平行的
                return;
            }

            // Projects the start point of the left edge onto the right edge's line. The offset
            // from the original point shows in which direction the stop edge lies, and how
            // squarely.
            EdgePoint proLStart = LineGeometry.getProjectivePoint(rLine, lLine.getStartPoint());

            int minXDiffer = proLStart.x - lLine.getStartPoint().x;
            int minYDiffer = proLStart.y - lLine.getStartPoint().y;
            // if the scan direction is LEFT_TO_RIGHT, then the proLStart value must be on the right of lLine
            if (cycleConfig.getDirection() == ScanParameters.DIRECTION_LEFT_TO_RIGHT)
            {
                // The offset must point right and be mainly horizontal: x times 1.2 must be at
                // least the absolute y. From a start at (10,50), a projection at (110,60) gives
                // offsets 100 and 10 and is kept, since 120 >= 10. A projection at (30,90) gives
                // 20 and 40 and is rejected, since 24 < 40.
                if (minXDiffer < 0 || minXDiffer * 1.2 < System.Math.Abs(minYDiffer))
                {
                    return;
                }
            }
            // if the scan direction is TOP_TO_BOTTOM, then the proLStart value must be below the lLine
            else if (cycleConfig.getDirection() == ScanParameters.DIRECTION_TOP_TO_BOTTOM)
            {
                // This is the same test turned by 90 degrees: the projection must lie at a larger
                // y, and the y offset times 1.2 must cover the absolute x offset.
                if (minYDiffer < 0 || minYDiffer * 1.2 < System.Math.Abs(minXDiffer))
                {
                    return;
                }
            }
            else if (cycleConfig.getDirection() == ScanParameters.DIRECTION_RIGHT_TO_LEFT)
            {
                // For right to left, the x offset must not be positive, and its size times 1.2
                // must still cover the absolute y offset.
                if (minXDiffer > 0 || System.Math.Abs(minXDiffer * 1.2) < System.Math.Abs(minYDiffer))
                {
                    return;
                }
            }
            // if the scan direction is BOTTOM_TO_TOP, then the proLStart value must be above the lLine
            else if (cycleConfig.getDirection() == ScanParameters.DIRECTION_BOTTOM_TO_TOP)
            {
                // This mirrors the previous case for bottom to top, requiring a y offset that is
                // not positive.
                if (minYDiffer > 0 || System.Math.Abs(minYDiffer * 1.2) < System.Math.Abs(minXDiffer))
                {
                    return;
                }
            }

            //得到当前边缘的长度
            EdgePoint lStartPt = lLine.getStartPoint();
            EdgePoint lStopPt = lLine.getStopPoint();
            double lLength = LineGeometry.distance(lStartPt, lStopPt);
            // An edge whose endpoints coincide has zero length and is rejected before the overlap
            // test compares distances against that length.
            if (lLength == 0)
            {
                return;
            }

            //得到另外一个边缘的长度
            EdgePoint rStartPt = rLine.getStartPoint();
            EdgePoint rStopPt = rLine.getStopPoint();
            double rLength = LineGeometry.distance(rStartPt, rStopPt);
            if (rLength == 0)
            {
                return;
            }

            // Check their with regarding to the line direction
            // if the minumum distance between left line and right line is larger than one of their line 's total length, then invalid
            EdgePoint proMRStart = LineGeometry.getProjectivePoint(lLine, rStartPt);
            // Each edge's endpoints are projected onto the other edge's line, so both lines carry
            // the span of both edges.
            EdgePoint proMRStop = LineGeometry.getProjectivePoint(lLine, rStopPt);
            EdgePoint proMLStart = LineGeometry.getProjectivePoint(rLine, lStartPt);
            EdgePoint proMLStop = LineGeometry.getProjectivePoint(rLine, lStopPt);
            double lToBaseW = LineGeometry.getLineSegmentDistance(lStartPt, lStopPt, proMRStart, proMRStop);
            if (lToBaseW > lLength)
            {
                return;
            }
            double rToBaseW = LineGeometry.getLineSegmentDistance(rStartPt, rStopPt, proMLStart, proMLStop);
            if (rToBaseW > rLength)
            {
                return;
            }

            // merge each edge with the projection of the other edge onto it
            LineSegment lCurrLeftLine = LineGeometry
              .mergeTwoLineSegment(lStartPt, lStopPt, proMRStart, proMRStop);
            // Each merged segment becomes one side of the quadrilateral. The left side comes from
            // lLine plus the projected right endpoints, and the right side from the projected left
            // endpoints plus rLine.
            LineSegment lCurrRightLine = LineGeometry.mergeTwoLineSegment(proMLStart, proMLStop, rStartPt, rStopPt);

            // We have to check the start-stop points if they are as the origin vector line do.
            EdgePoint[] validPoints = new EdgePoint[4];

            // Orders the corners so that 0 and 1 lie on the left side and 2 and 3 on the right
            // side, with 0 facing 3 and 1 facing 2. Which end of a side counts as first depends on
            // the direction.
            int direction = cycleConfig.getDirection();
            if (direction == ScanParameters.DIRECTION_LEFT_TO_RIGHT)
            {
                // For left to right, the end with the smaller y comes first on each side, so
                // corners 0 and 3 are the smaller-y ends and 1 and 2 the larger-y ends.
                if (lCurrLeftLine.getEndPoints()[0].y < lCurrLeftLine.getEndPoints()[1].y)
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[0];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[1];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[0];
                }
                if (lCurrRightLine.getEndPoints()[0].y < lCurrRightLine.getEndPoints()[1].y)
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[0];
                    validPoints[2] = lCurrRightLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[1];
                    validPoints[2] = lCurrRightLine.getEndPoints()[0];
                }
            }
            else if (direction == ScanParameters.DIRECTION_TOP_TO_BOTTOM)
            {
                // For top to bottom, the end with the larger x comes first on each side.
                if (lCurrLeftLine.getEndPoints()[0].x > lCurrLeftLine.getEndPoints()[1].x)
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[0];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[1];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[0];
                }
                if (lCurrRightLine.getEndPoints()[0].x > lCurrRightLine.getEndPoints()[1].x)
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[0];
                    validPoints[2] = lCurrRightLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[1];
                    validPoints[2] = lCurrRightLine.getEndPoints()[0];
                }
            }
            else if (direction == ScanParameters.DIRECTION_RIGHT_TO_LEFT)
            {
                // For right to left, the end with the larger y comes first, the reverse of left to
                // right.
                if (lCurrLeftLine.getEndPoints()[0].y > lCurrLeftLine.getEndPoints()[1].y)
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[0];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[1];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[0];
                }
                if (lCurrRightLine.getEndPoints()[0].y > lCurrRightLine.getEndPoints()[1].y)
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[0];
                    validPoints[2] = lCurrRightLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[1];
                    validPoints[2] = lCurrRightLine.getEndPoints()[0];
                }
            }
            else if (direction == ScanParameters.DIRECTION_BOTTOM_TO_TOP)
            {
                // For bottom to top, the end with the smaller x comes first.
                if (lCurrLeftLine.getEndPoints()[0].x < lCurrLeftLine.getEndPoints()[1].x)
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[0];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[0] = lCurrLeftLine.getEndPoints()[1];
                    validPoints[1] = lCurrLeftLine.getEndPoints()[0];
                }
                if (lCurrRightLine.getEndPoints()[0].x < lCurrRightLine.getEndPoints()[1].x)
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[0];
                    validPoints[2] = lCurrRightLine.getEndPoints()[1];
                }
                else
                {
                    validPoints[3] = lCurrRightLine.getEndPoints()[1];
                    validPoints[2] = lCurrRightLine.getEndPoints()[0];
                }
            }

            // Reached only after all tests pass; from here on, isValid depends on the side lengths
            // alone.
            polygon4 = new Quadrilateral(
                validPoints[0], validPoints[1], validPoints[2], validPoints[3]);
        }

        /// <summary>
        /// A boundary is accepted only if build produced a polygon and both of its sides are at
        /// least 10 long.
        /// </summary>
        public bool isValid()
        {
            if (polygon4 == null)
            {
                return false;
            }
            // Endpoints 0 and 1 are measured as one side and 2 and 3 as the other; in build, these
            // pairs were the corners taken from the start edge and from the stop edge.
            EdgePoint[] endpoints = polygon4.getEndPoints();

            // check the bar's short edge length, e.g. minimum height in 2D barcode
            if (LineGeometry.distance(endpoints[0],
                    endpoints[1]) < 10)
            {
                return false;
            }

            // A side of length 9.9 fails here even if the other side passes.
            if (LineGeometry.distance(endpoints[2],
                    endpoints[3]) < 10)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares ScanEdge references, not geometry, and matches start only with start and stop
        /// only with stop. The collector drops a duplicate result when this returns true together
        /// with BarcodeResult.contains.
        /// </summary>
        public bool hasSameEdge(CandidateBoundary aBoundary)
        {
            if (this.startEdge == aBoundary.startEdge)
            {
                return true;
            }
            if (this.stopEdge == aBoundary.stopEdge)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delegates to the quadrilateral, so it needs a boundary whose polygon4 was built, which
        /// isValid confirms.
        /// </summary>
        public ArrayList getScanLines(bool startToStop)
        {
            return polygon4.getScanLines(startToStop);
        }

        public ScanEdge getStartEdge()
        {
            return startEdge;
        }

        public ScanEdge getStopEdge()
        {
            return stopEdge;
        }

        public Quadrilateral getPolygon4()
        {
            return polygon4;
        }
    }
}
