/*
 * Holds the two end points of a straight segment, as produced by Quadrilateral.getScanLines and
 * read back by Binarizer when it paints or samples along a line.
 */
using OnBarcode.BarcodeReader.inner.core;

namespace OnBarcode.BarcodeReader.inner.algo.c
{
    internal class LineSegment
    {
        private EdgePoint[] endPoints;

        public LineSegment()
        {
            endPoints = null;
        }

        public LineSegment(EdgePoint pt1, EdgePoint pt2)
        {
            endPoints = new EdgePoint[2];
            endPoints[0] = pt1;
            endPoints[1] = pt2;
        }

        /// <summary>
        /// Lower-case name, so it does not override object.ToString and string concatenation will
        /// not call it.
        /// </summary>
        public string toString()
        {
            string text = "";
            text = text + endPoints[0].ToString() + " - ";
            text += endPoints[1].ToString();
            return text;
        }

        /// <summary>
        /// Returns the internal two-element array, not a copy; it is null after the default
        /// constructor.
        /// </summary>
        public EdgePoint[] getEndPoints()
        {
            return endPoints;
        }
    }
}
