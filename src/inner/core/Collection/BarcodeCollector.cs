/*
 * Decodes candidate barcode boundaries into BarcodeResult objects and keeps the accepted results
 * in one shared list. process picks a decode path from the spec's category. The 1D and PDF417
 * paths read each scan line of the boundary's quadrilateral through the Binarizer at each colour
 * threshold, turn the samples into bar widths with readScanLine, let a MessageVoter settle the
 * codewords, and parse them with the BarcodeSpec. The PDF417 path first votes on a row count and
 * then decodes each row band on its own. processSupplementary reads an add-on area beside an
 * accepted result and appends its text.
 */
using System.Collections;

using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.algo.b;
using OnBarcode.BarcodeReader.inner.algo.c;
using OnBarcode.BarcodeReader.inner.algo.LineFitting;
using OnBarcode.BarcodeReader.inner.algo.ScanAnalysis;
using OnBarcode.BarcodeReader.inner.spec;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory2D;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417;

namespace OnBarcode.BarcodeReader.inner.core.Collection
{
    /// <summary>
    /// Barcode Collector. 
    /// 
    /// Decodes the candidate barcode boundaries and collects the decoded barcodes.
    /// A new barcode is only added when no collected barcode with a shared edge already contains it.
    /// </summary>
    internal class BarcodeCollector
    {
        /// <summary>
        /// Type code compared with the spec's getType in decode2D; only this type is routed to a
        /// decoder.
        /// </summary>
        private const int TYPE_PDF417 = 101;

        /// <summary>
        /// Accumulates across process calls; getBarcodes hands out this same list, and setBarcodes
        /// replaces it.
        /// </summary>
        private ArrayList barcodes;
        private Binarizer imageManager;
        private ScanParameters cycleConfig;

        /// <summary>
        /// Leaves the Binarizer and configuration null, so only the list methods work. process and
        /// processSupplementary need the two-argument constructor.
        /// </summary>
        public BarcodeCollector()
        {
            barcodes = new ArrayList();
            imageManager = null;
            cycleConfig = null;
        }

        public BarcodeCollector(Binarizer imageManager, ScanParameters cycleConfig)
        {
            barcodes = new ArrayList();
            this.imageManager = imageManager;
            this.cycleConfig = cycleConfig;
        }

        /// <summary>
        /// Process list of Barcode Boundaries
        ///
        /// process each candidate area of barcode boundaries
        /// 
        /// </summary>
        /// <param name="boundarys">list of barcode boundaries</param>
        public void process(ArrayList boundarys)
        {
            if (boundarys == null || boundarys.Count == 0)
                return;

            for (int i = 0; i < boundarys.Count; i++)
            {
                CandidateBoundary boundary = (CandidateBoundary)boundarys[i];

                // The category is read from the configuration on each iteration. A category that
                // matches none of the three branches leaves the boundary undecoded.
                int category = cycleConfig.getBarcodeSpec().getCategory();
                if (category == BarcodeSpec.CATEGORY_1D)
                {
                    decode1D(boundary);
                }
                else if (category == BarcodeSpec.CATEGORY_MULTITRACK)
                {
                    decodeMultiTrack(boundary);
                }
                else if (category == BarcodeSpec.CATEGORY_2D)
                {
                    decode2D(boundary);
                }
            }
        }

        private void decode1D(CandidateBoundary boundary)
        {
            BarcodeResult barcode = new BarcodeResult(imageManager);
            barcode.setBoundary(boundary);

            BarcodeSpec spec = cycleConfig.getBarcodeSpec();

            MessageVoter consensusDecoder = new MessageVoter();

            // Each scan line is read once per threshold, so 12 scan lines with 3 thresholds give
            // up to 36 readings for the voter. Readings that fail or yield no message are not
            // added.
            int[] thresholds = imageManager.getColorThresholds(cycleConfig.getPureBWImage());
            ArrayList scanLines = barcode.getBoundary().getPolygon4().getScanLines(true);
            for (int i = 0; i < scanLines.Count; i++)
            {
                LineSegment scanLine = (LineSegment)scanLines[i];
                for (int j = 0; j < thresholds.Length; j++)
                {
                    int globalThreshold = thresholds[j];
                    ScanLine scanLineWidth = readScanLine(cycleConfig.getDirection(), scanLine.getEndPoints()[0], scanLine
             .getEndPoints()[1], globalThreshold);
                    if (scanLineWidth != null)
                    {
                        ArrayList encodedMessage = spec.getEncodeMessageFromScanLine(scanLineWidth);
                        if (encodedMessage != null && encodedMessage.Count > 0)
                        {
                            consensusDecoder.@add(encodedMessage);
                        }
                    }
                }
            }

            // The voter must be processed before getMsgs is called. The resulting codewords go to
            // the spec for parsing, and a null parse result means nothing is recorded.
            consensusDecoder.process();
            int[] msgs = consensusDecoder.getMsgs();

            int[] decodedData = spec.parseEncodedMessage(msgs);
            if (decodedData != null)
            {
                // Each parsed value becomes one char, so the values are treated as character
                // codes.
                string decodedMsg = "";
                for (int i = 0; i < decodedData.Length; i++)
                {
                    decodedMsg += (char)decodedData[i];
                }
                barcode.setEncodedMsg(decodedMsg);

                barcode.setBarcodeSpec(cycleConfig.getBarcodeSpec());
                barcode.setScanDirection(cycleConfig.getDirection());
                barcode.setNoiseImage(imageManager.isFilterNoiseFlag());

                // The new result is dropped if a stored result both shares a start or stop edge
                // object with it and contains it. A result that overlaps a stored one without a
                // shared edge is still added.
                bool added = true;
                for (int i = 0; i < barcodes.Count; i++)
                {
                    BarcodeResult parentBarcode = (BarcodeResult)barcodes[i];
                    if (parentBarcode.getBoundary().hasSameEdge(barcode.getBoundary())
                        && parentBarcode.contains(barcode))
                    {
                        added = false;
                    }
                }
                if (added)
                    barcodes.Add(barcode);
            }
        }

        private void decodeMultiTrack(CandidateBoundary boundary)
        {
        }

        private void decode2D(CandidateBoundary boundary)
        {
            int type = this.cycleConfig.getBarcodeSpec().getType();
            if (type == TYPE_PDF417)
            {
                decodePdf417(boundary);
            }
        }

        /// <summary>
        /// Decodes in two passes. The first estimates the number of rows from cluster changes along
        /// the scan lines. The second decodes each row's band of scan lines and joins the inner
        /// codewords of all rows into one message for the spec.
        /// </summary>
        private void decodePdf417(CandidateBoundary boundary)
        {
            BarcodeResult barcode = new BarcodeResult(imageManager);
            barcode.setBoundary(boundary);

            BarcodeSpec spec = cycleConfig.getBarcodeSpec();

            int[] thresholds = imageManager.getColorThresholds(cycleConfig.getPureBWImage());
            ArrayList scanLines = barcode.getBoundary().getPolygon4().getScanLines(true);

            // Collects one row-count estimate per threshold, and only for thresholds whose band
            // sizes look even.
            VoteCounter rowCountVote = new VoteCounter();
            for (int i = 0; i < thresholds.Length; i++)
            {
                int clusterCount = 0;
                // Cluster tracking restarts at cluster 0 and index 0 for every threshold, so the
                // first band counted runs from the first scan line up to the first change.
                int lastClusterScanLineIndex = 0;
                int lastCluster = 0;
                ArrayList subClusterCounts = new ArrayList();
                int globalThreshold = thresholds[i];
                for (int j = 0; j < scanLines.Count; j++)
                {
                    LineSegment scanLine = (LineSegment)scanLines[j];
                    ScanLine scanLineWidth = readScanLine(cycleConfig.getDirection(), scanLine.getEndPoints()[0], scanLine
             .getEndPoints()[1], globalThreshold);
                    if (scanLineWidth != null)
                    {
                        int[] clusters = spec.filterInvalidBars(scanLineWidth);
                        if (clusters != null && clusters.Length > 0)
                        {
                            // The spec picks a cluster number for the line, given the previous
                            // one. A result of -1 means none was found, and the line then neither
                            // opens nor closes a band.
                            int cluster = ((Pdf417ScanLineDecoder)spec).getClusterNumber(clusters, lastCluster);
                            if (cluster != -1)
                            {
                                if (lastCluster != cluster)
                                {
                                    subClusterCounts.Add(j - lastClusterScanLineIndex);
                                    lastClusterScanLineIndex = j;
                                    lastCluster = cluster;
                                    clusterCount++;
                                }
                            }
                        }
                    }
                }
                //handle the last sub cluster count
                subClusterCounts.Add(scanLines.Count - lastClusterScanLineIndex);
                clusterCount++;

                // Only 3 to 90 bands are accepted, and only if every band lies between half and
                // twice the average. With 60 lines and 20 bands the average is 3, so a band of 7
                // lines or of 1 line discards this threshold's estimate.
                if (subClusterCounts.Count >= 3 && subClusterCounts.Count <= 90)
                {//3*30 to 90*1 (row * col), average line count is 3
                    bool irregular = false;
                    double avg = scanLines.Count / ((double)subClusterCounts.Count);
                    for (int k = 0; k < subClusterCounts.Count; k++)
                    {
                        double lineCount = (int)subClusterCounts[k];
                        if (lineCount > avg * 2 || lineCount < avg * 0.5)
                        {
                            irregular = true;
                            break; //exception cluster count
                        }
                    }
                    if (!irregular)
                        rowCountVote.@add(subClusterCounts.Count);
                }
            }
            // No threshold gave an acceptable estimate, so nothing is decoded for this boundary.
            if (rowCountVote.getWinner() == null)
            {
                return;
            }
            int rowCount = (int)rowCountVote.getWinner();//row count
            double linesPerRow = scanLines.Count / (double)rowCount;

            int[][] theDecodedData = new int[rowCount][];
            for (int i = 0; i < rowCount; i++)
            {
                MessageVoter consensusDecoder = new MessageVoter();
                int src = (int)(linesPerRow * i);
                int dest = (int)(linesPerRow * (i + 1));

                // The cluster assigned to each row cycles through 0, 3 and 6 down the rows. It is
                // set on the ScanLine before the spec extracts codewords.
                int targetCluster = (i % 3) * 3;

                for (int j = src; j < dest; j++)
                {
                    LineSegment scanLine = (LineSegment)scanLines[j];

                    for (int t = 0; t < thresholds.Length; t++)
                    {
                        int globalThreshold = thresholds[t];
                        ScanLine scanLineWidth = readScanLine(cycleConfig.getDirection(), scanLine.getEndPoints()[0], scanLine
                 .getEndPoints()[1], globalThreshold);
                        if (scanLineWidth != null)
                        {
                            scanLineWidth.setCluster(targetCluster);
                            ArrayList encodedMessage = spec.getEncodeMessageFromScanLine(scanLineWidth);
                            if (encodedMessage != null && encodedMessage.Count > 0)
                            {
                                consensusDecoder.@add(encodedMessage);
                            }
                        }
                    }
                }

                consensusDecoder.process();
                int[] msgs = consensusDecoder.getMsgs();

                // Stores one voted codeword array per row; a null or short row is rejected below.
                theDecodedData[i] = msgs;
            }

            //loop row
            if (theDecodedData[0] == null || theDecodedData[0].Length < 4)
            {
                return;
            }
            // The first row must hold at least 4 codewords, and each row must have the same
            // length. The first two and last two codewords of each row are dropped. Rows of 7
            // codewords keep indices 2 to 4, so 20 rows give 60 codewords in row order.
            int[] allEncodedMessages = new int[theDecodedData.Length * (theDecodedData[0].Length - 4)];
            for (int i = 0; i < theDecodedData.Length; i++)
            {
                // A missing row, or a row of a different length, abandons the whole boundary.
                if (theDecodedData[i] == null || theDecodedData[i].Length != theDecodedData[0].Length)
                {
                    return;
                }
                for (int j = 0; j < theDecodedData[0].Length - 4; j++)
                {
                    allEncodedMessages[i * (theDecodedData[0].Length - 4) + j] = theDecodedData[i][j + 2];
                }
            }
            // The joined codewords are parsed once, and a non-null result is stored under the same
            // duplicate rule as in decode1D.
            int[] decodedData = spec.parseEncodedMessage(allEncodedMessages);

            if (decodedData != null)
            {
                string decodedMsg = "";
                for (int i = 0; i < decodedData.Length; i++)
                {
                    decodedMsg += (char)decodedData[i];
                }
                barcode.setEncodedMsg(decodedMsg);

                barcode.setBarcodeSpec(cycleConfig.getBarcodeSpec());
                barcode.setScanDirection(cycleConfig.getDirection());
                barcode.setNoiseImage(imageManager.isFilterNoiseFlag());

                bool added = true;
                for (int i = 0; i < barcodes.Count; i++)
                {
                    BarcodeResult parentBarcode = (BarcodeResult)barcodes[i];
                    if (parentBarcode.getBoundary().hasSameEdge(barcode.getBoundary())
                        && parentBarcode.contains(barcode))
                    {
                        added = false;
                    }
                }
                if (added)
                    barcodes.Add(barcode);
            }
        }

        /// <summary>
        /// Decodes the area beside an accepted result and appends any add-on text to that result's
        /// message. The message is unchanged when parsing returns null.
        /// </summary>
        public void processSupplementary(BarcodeResult primeBarcode)
        {
            ArrayList boundarys = getSupplementaryBoundaries(primeBarcode);
            for (int i = 0; i < boundarys.Count; i++)
            {
                // adding the following message
                MessageVoter consensusDecoder = new MessageVoter();
                BarcodeSpec spec = primeBarcode.getBarcodeSpec();

                // Only the fixed standard threshold is used here, not the Binarizer's list of
                // thresholds.
                int[] thresholds = { Binarizer.STANDARD_COLOR_THRD };
                ArrayList scanLines = ((Quadrilateral)boundarys[i]).getScanLines(true);

                // ( ScanLine count ) X ( Threshold count ) = ( Try Count )
                long tryCount = 0; // total try count
                long failCount = 0; // total fail count

                for (int j = 0; j < scanLines.Count; j++)
                {
                    for (int t = 0; t < thresholds.Length; t++)
                    {
                        int globalThreshold = thresholds[t];
                        LineSegment scanLine = (LineSegment)scanLines[j];
                        // The scan direction and the spec come from the prime result, not from
                        // cycleConfig.
                        ScanLine scanLineWidth = readScanLine(primeBarcode.getScanDirection(), scanLine
                 .getEndPoints()[0], scanLine.getEndPoints()[1], globalThreshold);

                        if (scanLineWidth != null)
                        {
                            tryCount++;
                            ArrayList encodedMessage = spec.getEncodeSupplementaryMessageFromScanLine(scanLineWidth);
                            if (encodedMessage != null && encodedMessage.Count > 0)
                            {
                                consensusDecoder.@add(encodedMessage);
                            }
                            else
                            {
                                failCount++;
                            }
                        }
                    }
                }

                consensusDecoder.process();
                int[] msgs = consensusDecoder.getMsgs();
                // Add-on codewords go through their own parser, parseAddOnEncodedMessage.
                int[] decodedData = spec.parseAddOnEncodedMessage(msgs);
                if (decodedData != null)
                {
                    string decodedMsg = "";
                    for (int j = 0; j < decodedData.Length; j++)
                    {
                        decodedMsg += (char)decodedData[j];
                    }
                    System.Console.WriteLine("Message: " + decodedMsg);
                    primeBarcode.setEncodedMsg(primeBarcode.getEncodedMsg() + decodedMsg);
                }
            }
        }

        /// <summary>
        /// Builds one quadrilateral by mirroring the prime barcode's start-side corners across the
        /// line through corners 2 and 3. The new area lies on the far side of that line and spans
        /// the same distance as the barcode.
        /// </summary>
        private ArrayList getSupplementaryBoundaries(BarcodeResult primeBarcode)
        {

            ArrayList boundarys = new ArrayList();

            EdgePoint[] boundary = primeBarcode.getBoundary().getPolygon4().getEndPoints();
            LineSegment baseLine = new LineSegment(
              boundary[2], boundary[3]);

            EdgePoint newRightStartPoint = LineGeometry.getProjectivePoint(new FittedLine(baseLine),
              boundary[0]);
            EdgePoint newRightStopPoint = LineGeometry.getProjectivePoint(new FittedLine(baseLine),
              boundary[1]);

            // Reflects each corner through its projection, so the new point is 2 * projection -
            // original. A corner at (10,20) that projects to (110,22) gives (210,24).
            EdgePoint newLeftStartPoint = new EdgePoint(newRightStartPoint.x * 2 - boundary[0].x,
              newRightStartPoint.y * 2 - boundary[0].y);
            EdgePoint newLeftStopPoint = new EdgePoint(newRightStopPoint.x * 2 - boundary[1].x,
              newRightStopPoint.y * 2 - boundary[1].y);

            Quadrilateral polygon4 = new Quadrilateral(newRightStartPoint, newRightStopPoint, newLeftStartPoint, newLeftStopPoint);
            boundarys.Add(polygon4);

            return boundarys;
        }

        /// <summary>
        /// Samples the pixels between the two points at the given threshold. It returns null when
        /// nothing was sampled, and callers skip such readings.
        /// </summary>
        private ScanLine readScanLine(int direction, EdgePoint startPoint, EdgePoint stopPoint, int globalThreshold)
        {
            int[] colors = imageManager.getLineColorInBW(startPoint, stopPoint, globalThreshold);
            if (colors == null || colors.Length == 0)
            {
                return null;
            }

            ScanLine sw = new ScanLine(direction, globalThreshold, -1);
            // The threshold is passed to the sampling call and stored in the ScanLine, while the
            // width split and the first-run colour test both use STANDARD_COLOR_THRD.
            sw.setWidths(LineGeometry.convertScanLineToWidthArray(colors, Binarizer.STANDARD_COLOR_THRD));
            sw.setBlackFirst(colors[0] < Binarizer.STANDARD_COLOR_THRD);

            return sw;
        }

        /// <summary>
        /// Detects duplicates with IsSameTo, unlike the shared-edge-and-contains test in the decode
        /// paths; the first match ends the search.
        /// </summary>
        public void AddCandidateBarcode(BarcodeResult aBarcode)
        {
            for (int i = 0; i < barcodes.Count; i++)
            {
                BarcodeResult aCandidateBarcode = (BarcodeResult)barcodes[i];

                if (aCandidateBarcode.IsSameTo(aBarcode))
                {
                    return;
                }
            }
            // This is a new Barcode
            barcodes.Add(aBarcode);
        }

        public bool hasBarcodes()
        {
            return (barcodes != null && barcodes.Count > 0);
        }

        /// <summary>
        /// Returns the live list, so any changes the caller makes affect later duplicate checks.
        /// </summary>
        public ArrayList getBarcodes()
        {
            return barcodes;
        }

        public void setBarcodes(ArrayList barcodes)
        {
            this.barcodes = barcodes;
        }
    }
}
