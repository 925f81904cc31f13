using System.Collections;

using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.algo.ScanAnalysis;
using OnBarcode.BarcodeReader.inner.core.Collection;
using OnBarcode.BarcodeReader.inner.spec;

namespace OnBarcode.BarcodeReader.inner.core
{
    /// <summary>
    /// Barcode Boundary Extractor. 
    /// 
    /// Extract Barcode Boundary from detected candidate edges.
    /// </summary>
    internal class EdgeScanner
    {
        private ArrayList edges;
        private Binarizer imageManager;
        private ScanParameters cycleConfig;


        public EdgeScanner()
        {
            edges = new ArrayList();
            imageManager = null;
            cycleConfig = null;
        }

        public EdgeScanner(Binarizer imageManager, ScanParameters cycleConfig)
        {
            edges = new ArrayList();
            this.imageManager = imageManager;
            this.cycleConfig = cycleConfig;
        }

        /// <summary>
        /// Process
        /// 
        /// Locate Candidate Edges Pattern on the scan lines of the image.
        /// </summary>
        public void process()
        {
            BarcodeSpec spec = cycleConfig.getBarcodeSpec();

            // 1) Loop on each Scan Direction Line. All Scan Lines should be orthogonal to Scan Direction
            // 2) If a Scan Result is not null, extract the Edges from the Scan Line, add them to List
            // 3) Process these List of Edges

            int[] thresholds = imageManager.getColorThresholds(cycleConfig.getPureBWImage());

            // In the X direction the line index counts up to the image height; otherwise it counts
            // up to the width.
            int maxScanRange = cycleConfig.isXDirection() ? imageManager.getHeight() : imageManager.getWidth();

            ScanLineTracker cycle = new ScanLineTracker();
            int vLine = 0; // Vertical Line      
            // The index advances only through ScanLineTracker, so the loop ends only when the
            // tracker returns a line at or past maxScanRange.
            while (vLine < maxScanRange)
            {
                bool bufferStored = false;

                ArrayList vLineCandidateEdgeBuf = new ArrayList();

                // Edges from all thresholds of one line are pooled, so the same edge can appear
                // several times; addEdge merges such copies later.
                for (int i = 0; i < thresholds.Length; i++)
                {
                    int globalThreshold = thresholds[i];
                    ScanLine sw = readScanLine(cycleConfig.getDirection(), vLine, globalThreshold);

                    ArrayList candidateEdges = spec.getEdgesFromScanLine(sw);

                    try
                    {
                        if (candidateEdges != null && candidateEdges.Count > 0)
                        {
                            vLineCandidateEdgeBuf.AddRange(candidateEdges);
                        }
                    }
                    catch (System.Exception)
                    {
                        // ignore
                    }
                }

                if (vLineCandidateEdgeBuf != null && vLineCandidateEdgeBuf.Count > 0)
                {
                    // Candidate Edge FOUND
                    // Check if already got some Scan Lines
                    if (cycle.isNormalState())
                    {
                        // Normal State, Store
                        cycle.setCandidateEdgeBuf(vLineCandidateEdgeBuf);
                    }
                    else
                    {
                        // Buffer full state, ignore, Process it later
                        bufferStored = true;
                    }

                    vLine = cycle.getNextScanLine(true);
                }
                else
                {
                    // No Candidate Found
                    vLine = cycle.getNextScanLine(false);
                }


                // SCAN_LINE_IN_BUF is a signal, not a line. The tracker's buffered edges replace
                // this line's buffer and are added, and then the real next line is requested.
                if (vLine == ScanLineTracker.SCAN_LINE_IN_BUF)
                {
                    // Buffer is full, process first
                    bufferStored = true;
                    vLineCandidateEdgeBuf = cycle.getCandidateEdgeBuf();
                    // Calculate the Next Scan Line and Continue
                    vLine = cycle.getNextScanLine(true);
                }

                // Process Candidate Buf
                if (bufferStored)
                {
                    for (int i = 0; i < vLineCandidateEdgeBuf.Count; i++)
                    {
                        addEdge((ScanEdge)vLineCandidateEdgeBuf[i]);
                    }
                }
            } // End while


            processEdges();
        }



        private ScanLine readScanLine(int direction, int vLine, int globalThreshold)
        {
            ScanRect imageCropPreference = cycleConfig.getScanArea();

            int[] colors = imageManager.getLineColorInBW(direction, vLine, globalThreshold, imageCropPreference);

            ScanLine sw = new ScanLine(direction, globalThreshold, vLine);
            sw.setWidths(LineGeometry.convertScanLineToWidthArray(colors, Binarizer.STANDARD_COLOR_THRD));
            sw.setBlackFirst(colors[0] < Binarizer.STANDARD_COLOR_THRD);

            return sw;
        }

        /// <summary>
        /// A new edge is merged into the first similar edge already held, so the order in which
        /// lines are read decides which edge collects the points.
        /// </summary>
        private void addEdge(ScanEdge currentEdge)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                ScanEdge existedEdge = (ScanEdge)edges[i];

                if (existedEdge.isSimilarTo(currentEdge))
                {
                    existedEdge.mergeSinglePixelEdge(currentEdge);
                    return;
                }
            }
            edges.Add(currentEdge);
        }

        /// <summary>
        /// Order matters here. Points are processed before edges are merged, and merging comes
        /// before the 20-point minimum, so pieces that are too short alone can pass together.
        /// </summary>
        private void processEdges()
        {
            if (edges == null || edges.Count == 0)
                return;

            // Process Single Pixel Edge's Points
            for (int i = 0; i < edges.Count; i++)
            {
                ((ScanEdge)edges[i]).process();
            }

            // Fix invalid edges, introduced from interference.
            // In one scan direction , we could have at most two edges. ( Left Edge of Start Character and Right Edge of Stop Character)
            fixPartOfEdge();

            // Remove Invalid Edges
            for (int i = 0; i < edges.Count; i++)
            {
                ScanEdge e = (ScanEdge)edges[i];
                if (e.isValid() && e.getPoints().Count < 20)
                {
                    e.setValid(false);
                }
            }
            cleanInvalidEdges();
        }

        /// <summary>
        /// fix edges:
        ///  for each valid edge, compare it with the following valid edges:
        ///  1) if it is part of another edge, merge it into the other edge and invalidate it;
        ///  2) if it has the same position as another edge, invalidate it;
        ///  3) otherwise keep it.
        /// </summary>
        private void fixPartOfEdge()
        {
            // Only the earlier edge of a pair is ever invalidated, and its inner loop stops once
            // that happens, so each edge is merged into at most one later edge.
            for (int i = 0; i < edges.Count; i++)
            {
                ScanEdge currentEdge = (ScanEdge)edges[i];
                if (currentEdge.isValid())
                {
                    for (int j = i + 1; j < edges.Count && currentEdge.isValid(); j++)
                    {
                        ScanEdge otherEdge = (ScanEdge)edges[j];
                        if (otherEdge.isValid())
                        {
                            if (currentEdge.isPartOfEdge(otherEdge))
                            {
                                //mine 和 oneEdge 是可以合并在一起的，
                                otherEdge.mergeEdge(currentEdge);
                                currentEdge.setValid(false);
                            }
                            else if (currentEdge.hasSamePosition(otherEdge))
                            {
                                currentEdge.setValid(false);
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// The list is rebuilt with only the valid edges, keeping their original order.
        /// </summary>
        private void cleanInvalidEdges()
        {
            ArrayList validEdges = new ArrayList();
            for (int i = 0; i < edges.Count; i++)
            {
                ScanEdge aEdge = (ScanEdge)edges[i];
                if (aEdge.isValid())
                {
                    validEdges.Add(aEdge);
                }
            }

            edges = validEdges;
        }



        /// <summary>
        /// Every left edge is paired with every right edge, so one edge can belong to several
        /// boundaries. Returns null when there are no edges or none of either type; otherwise
        /// returns a possibly empty list.
        /// </summary>
        public ArrayList getCandidateBarcodeAreas()
        {
            if (edges == null || edges.Count == 0)
                return null;

            ArrayList leftEdges = this.getEdgesByType(ScanEdge.EDGE_TYPE_LEFT);
            ArrayList rightEdges = this.getEdgesByType(ScanEdge.EDGE_TYPE_RIGHT);

            if (leftEdges.Count == 0 || rightEdges.Count == 0)
            {
                return null;
            }

            ArrayList barcodeCandidateAreas = new ArrayList();

            for (int i = 0; i < leftEdges.Count; i++)
            {
                ScanEdge leftEdge = (ScanEdge)leftEdges[i];


                for (int j = 0; j < rightEdges.Count; j++)
                {
                    ScanEdge rightEdge = (ScanEdge)rightEdges[j];

                    CandidateBoundary barcodeBoundaryCandidate = new CandidateBoundary(leftEdge, rightEdge, cycleConfig);

                    if (barcodeBoundaryCandidate.isValid())
                    {
                        barcodeCandidateAreas.Add(barcodeBoundaryCandidate);
                    }
                }
            }
            return barcodeCandidateAreas;
        }

        private ArrayList getEdgesByType(int type)
        {
            ArrayList foundEdges = new ArrayList();
            for (int i = 0; i < edges.Count; i++)
            {
                ScanEdge edge = (ScanEdge)edges[i];
                if (edge.getEdgeType() == type)
                {
                    foundEdges.Add(edge);
                }
            }

            return foundEdges;
        }

        public string toString()
        {
            if (edges == null || edges.Count == 0)
                return "";

            string str = "";

            str += "Candidate Edges: " + edges.Count + "\n";
            for (int i = 0; i < edges.Count; i++)
            {
                // Entries are numbered from 1.
                str = str + (i + 1) + ": " + ((ScanEdge)edges[i]).toString() + "\n";
            }

            return str;
        }

        public ArrayList getEdges()
        {
            return edges;
        }

        public void setEdges(ArrayList edges)
        {
            this.edges = edges;
        }
    }
}
