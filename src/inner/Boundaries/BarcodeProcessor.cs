using System;
using System.Collections;
using System.Drawing;
using OnBarcode.BarcodeReader.inner.core;
using OnBarcode.BarcodeReader.inner.Scanning;
using OnBarcode.BarcodeReader.inner.spec;
using OnBarcode.BarcodeReader.inner.debug.Logging;
using OnBarcode.BarcodeReader.inner.core.Collection;

namespace OnBarcode.BarcodeReader.inner.Boundaries
{
    /// <summary>
    /// This class defines a "three-way" cycle as a basic bottom-up unit to find barcodes
    /// according to the specified barcode specs.
    /// 
    /// A "three-way" cycle comprises the following operation sequence in time domain:
    /// 1. Locate candidate areas for possible barcodes;
    /// 2. Collect the barcodes found in the candidate areas;
    /// 3. Keep the barcodes that were not found before and mark up their areas.
    ///
    /// Every barcode spec is scanned in each requested direction, with and without the
    /// pure black-and-white flag. Once a barcode has been captured, its bounding box expanded by 8 pixels
    /// on every side is painted over, so that later cycles skip this area.
    /// Supplementary digits of EAN and UPC barcodes are read at the end.
    /// </summary>
    internal class BarcodeProcessor
    {
        /// <summary>
        /// Internal spec type ids. These differ from the BarcodeReader flag values, which
        /// ScanConfig.setTargetSpecs maps onto them. Gaps in the numbering are left unused.
        /// </summary>
        public const int CODABAR = 0;
        public const int CODE11 = 1;
        public const int CODE2OF5 = 2;
        public const int CODE39 = 3;
        public const int CODE39EX = 4;
        public const int CODE93 = 5;
        // 6 is empty
        public const int EAN8 = 7;
        public const int EAN8_2 = 8;
        public const int EAN8_5 = 9;
        public const int EAN13 = 10;
        public const int EAN13_2 = 11;
        public const int EAN13_5 = 12;
        public const int ISBN = 13;
        public const int ISBN_5 = 14;
        public const int ISSN = 15;
        public const int ISSN_2 = 16;
        // 17 is empty
        public const int ITF14 = 18;
        public const int INTERLEAVED25 = 19;
        public const int IDENTCODE = 20;
        public const int LEITCODE = 21;
        public const int CODE128 = 22;
        public const int CODE128A = 23;
        public const int CODE128B = 24;
        public const int CODE128C = 25;
        public const int EAN128 = 26;
        //Leave 27-29 empty
        public const int SSCC18 = 30;
        public const int MSI = 31;
        public const int MSI10 = 32;
        public const int MSI11 = 33;
        public const int MSI1010 = 34;
        public const int MSI1110 = 35;
        public const int ONECODE = 36;
        public const int PLANET = 37;
        public const int POSTNET = 38;
        public const int RM4SCC = 39;
        public const int UPCA = 40;
        public const int UPCA_2 = 41;
        public const int UPCA_5 = 42;
        public const int UPCE = 43;
        public const int UPCE_2 = 44;
        public const int UPCE_5 = 45;
        public const int ISBN_2 = 46;
        public const int ISSN_5 = 47;
        public const int DATABAR = 48;
        //Leave 49-100 empty
        public const int PDF417 = 101;
        public const int DATAMATRIX = 102;
        public const int QRCODE = 103;

        /// <summary>
        /// Barcode spec config.
        /// </summary>
        private ScanConfig config;

        private System.Drawing.Bitmap sourceImage;
        private Binarizer binarizer;

        private ScanParameters scanParameters;

        /// <summary>
        /// Messages of the barcodes found.
        /// </summary>
        private ArrayList results;

        /// <summary>
        /// Barcodes found.
        /// </summary>
        private ArrayList barcodes;

        private static bool scrambleResults = true;
        /// <summary>
        /// Static switches shared by every instance. skipPureBWScan drops the pure black-and-white
        /// passes, scanWithNoiseFilter adds the noise-filtered passes, and the log flags turn on
        /// DebugLog output.
        /// </summary>
        private static bool skipPureBWScan = false;
        private static bool scanWithNoiseFilter = false;
        private static bool logScanCycles = false;
        private static bool logCandidates = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        ///
        /// <param name="srcImage"> a Bitmap instance.
        /// </param>
        ///
        /// <param name="userConfig"> the hints to the barcode spec engine that should be taken care of.
        /// </param>
        public BarcodeProcessor(System.Drawing.Bitmap srcImage, ScanConfig userConfig)
        {
            config = userConfig;
            sourceImage = srcImage;
            binarizer = null;
            scanParameters = null;
            results = new ArrayList(); //Messages encoded in the barcodes.
            barcodes = new ArrayList(); //List of Barcode Details
        }

        //// ***** Process Runner
        //
        //  Outer Cycle:  scan regions, with and without noise filtering
        //  Middle layer Cycle: barcode specs
        //  Innermost layer Cycle: TOP_DOWN or LEFT_RIGHT or RIGHT_LEFT or BOTTOM_UP
        //
        /// <summary>
        /// Run the scan process with options in the direction of TOP_DOWN, LEFT_RIGHT, RIGHT_LEFT,
        /// BOTTOM_UP.
        /// </summary>
        public void process()
        {
            ScanRect area;
            // A configured target area takes precedence; otherwise the whole image is scanned.
            // With no image, area may be null, but the method returns below before it is used.
            if (config.getTargetScanArea() != null || sourceImage == null)
            {
                area = config.getTargetScanArea();
            }
            else
            {
                area = new ScanRect(0, 0, sourceImage.Width, sourceImage.Height);
            }

            // Without an image no binarizer exists, so the method stops here. results stays empty
            // and getResults then returns null.
            if (sourceImage != null)
            {
                binarizer = new Binarizer(sourceImage, area);
            }
            else
            {
                return;
            }

            // 1D LOOP
            ArrayList regions = this.getScanRegions();

            // Step 1. Without filtering noise (pure black and white first)
            if (!skipPureBWScan)
            {
                // Pass order matters. Every barcode found is painted over, so each later pass only
                // sees what the earlier passes left: pure black-and-white first, then the regular
                // pass.
                binarizer.setFilterNoiseFlag(false);
                for (int i = 0; i < regions.Count; i++)
                {
                    this.scanRegion((ScanRect)regions[i], true);
                }
            }

            // The filter flag is set to false again because this pass also runs when the pure pass
            // was skipped.
            binarizer.setFilterNoiseFlag(false);
            for (int i = 0; i < regions.Count; i++)
            {
                this.scanRegion((ScanRect)regions[i], false);
            }

            // Step 2. With filtering noise
            if (scanWithNoiseFilter)
            {
                // These run only when scanWithNoiseFilter is set, which is false here. They keep
                // the same pure-then-regular order.
                if (!skipPureBWScan)
                {
                    binarizer.setFilterNoiseFlag(true);
                    for (int i = 0; i < regions.Count; i++)
                    {
                        this.scanRegion((ScanRect)regions[i], true);
                    }
                }

                binarizer.setFilterNoiseFlag(true);
                for (int i = 0; i < regions.Count; i++)
                {
                    this.scanRegion((ScanRect)regions[i], false);
                }
            }

            // Step 3. Read Supplementary
            if (config.isReadSupplementary())
            {
                // Supplementary digits are read only after all scanning has finished, and only for
                // UPC-A, UPC-E, EAN-13 and EAN-8 base barcodes.
                for (int i = 0; i < barcodes.Count; i++)
                {
                    BarcodeResult aBarcode = (BarcodeResult)barcodes[i];
                    if (aBarcode.getBarcodeSpec().getType() == UPCA || aBarcode.getBarcodeSpec().getType() == UPCE || aBarcode.getBarcodeSpec().getType() == EAN13 || aBarcode.getBarcodeSpec().getType() == EAN8)
                    {
                        // Restores the noise-filter setting the barcode was found with, so the
                        // supplementary read uses the same binarization.
                        binarizer.setFilterNoiseFlag(aBarcode.getNoiseImage());
                        // scanParameters is whatever the last scan cycle built, not parameters
                        // made for this barcode.
                        BarcodeCollector supplementaryProcessor = new BarcodeCollector(binarizer, scanParameters);
                        supplementaryProcessor.processSupplementary(aBarcode);
                    }
                }
            }

            // Last. Collect results
            results = new ArrayList();
            // results is rebuilt from barcodes in the order they were found; an empty barcodes
            // list leaves results empty.
            if (barcodes != null && barcodes.Count > 0)
            {
                for (int i = 0; i < barcodes.Count; i++)
                {
                    BarcodeResult aBarcode = (BarcodeResult)barcodes[i];
                    string msg = aBarcode.getEncodedMsg();
                    results.Add(msg);
                }
            }
        }

        private ArrayList getScanRegions()
        {
            ArrayList regions = new ArrayList();
            // Only one region, the full binarizer extent, is returned, so each pass loop above
            // runs once.
            regions.Add(new ScanRect(0, 0, binarizer.getWidth(), binarizer.getHeight()));
            return regions;
        }

        private void scanRegion(ScanRect region, bool pureBWImage)
        {
            // Decoders are rebuilt on every call, that is, once per region and pass.
            ArrayList specTypes = config.getTargetBarcodeSpecs();
            ArrayList specs = DecoderFactory.GetBarcodeDecodes(specTypes);
            for (int i = 0; i < specs.Count; i++)
            {
                BarcodeSpec aBarcodeSpec = (BarcodeSpec)specs[i];
                // Directions always run in the fixed order left-to-right, top-to-bottom,
                // right-to-left, bottom-to-top. Each bit is tested separately, so any combination
                // of the four runs.
                if ((config.getTargetScanDirections() & ScanOption.SCAN_FROM_LEFT_TO_RIGHT) > 0)
                {
                    // scanParameters is overwritten on every cycle; the last value is reused in
                    // the supplementary step.
                    scanParameters = new ScanParameters(aBarcodeSpec, ScanParameters.DIRECTION_LEFT_TO_RIGHT, region, pureBWImage);
                    this.runScanCycle(binarizer, scanParameters);
                }

                if ((config.getTargetScanDirections() & ScanOption.SCAN_FROM_TOP_TO_BOTTOM) > 0)
                {
                    scanParameters = new ScanParameters(aBarcodeSpec, ScanParameters.DIRECTION_TOP_TO_BOTTOM, region, pureBWImage);
                    this.runScanCycle(binarizer, scanParameters);
                }

                if ((config.getTargetScanDirections() & ScanOption.SCAN_FROM_RIGHT_TO_LEFT) > 0)
                {
                    scanParameters = new ScanParameters(aBarcodeSpec, ScanParameters.DIRECTION_RIGHT_TO_LEFT, region, pureBWImage);
                    this.runScanCycle(binarizer, scanParameters);
                }

                if ((config.getTargetScanDirections() & ScanOption.SCAN_FROM_BOTTOM_TO_TOP) > 0)
                {
                    scanParameters = new ScanParameters(aBarcodeSpec, ScanParameters.DIRECTION_BOTTOM_TO_TOP, region, pureBWImage);
                    this.runScanCycle(binarizer, scanParameters);
                }
            }
        }

        /// <summary>
        /// One locate-collect-keep cycle for a single spec and direction. It returns early when
        /// there is no candidate area or no decoded barcode.
        /// </summary>
        private void runScanCycle(Binarizer image, ScanParameters parameters)
        {
            if (logScanCycles)
            {
                DebugLog.DebugMessage("New Scanning Cycle: Barcode Type = " + parameters.getBarcodeSpec().getType() + "; Scan Direction = " + parameters.getDirection());
            }

            // The first cycle to get candidate areas.
            EdgeScanner candidateLocator = new EdgeScanner(image, parameters);
            candidateLocator.process();
            if (logCandidates)
            {
                DebugLog.DebugMessage(candidateLocator.toString());
            }

            ArrayList candidateAreas = candidateLocator.getCandidateBarcodeAreas();
            if (candidateAreas == null || candidateAreas.Count == 0)
            {
                return;
            }

            // The second cycle to collect the barcodes.
            BarcodeCollector collector = new BarcodeCollector(image, parameters);
            collector.process(candidateAreas);
            if (!collector.hasBarcodes())
            {
                return;
            }

            // The third cycle to keep the new barcodes.
            ArrayList found = collector.getBarcodes();
            for (int i = 0; i < found.Count; i++)
            {
                BarcodeResult aBarcode = (BarcodeResult)found[i];
                // A barcode counts as new only if no stored barcode has a corner within 10 pixels
                // of one of its own corners.
                bool isNew = true;
                if (barcodes != null)
                {
                    for (int j = 0; j < barcodes.Count; j++)
                    {
                        BarcodeResult bTmp = (BarcodeResult)barcodes[j];
                        if (aBarcode.isSameTo(bTmp))
                        {
                            isNew = false;
                        }
                    }
                }

                if (isNew)
                {
                    if (barcodes == null)
                    {
                        barcodes = new ArrayList();
                    }
                    barcodes.Add(aBarcode);
                }

                // Mark-up the barcode area
                try
                {
                    // Every found barcode is painted over, duplicates included, so later cycles
                    // cannot pick it up again. A failure while painting is ignored and the barcode
                    // is still kept.
                    binarizer.setAreaColor(aBarcode.getBoundary().getPolygon4().expand(8), 255);
                }
                catch (Exception)
                {
                }
            }
        }

        public string toString()
        {
            string text = "Source Image[\n";
            text += "; Width: " + sourceImage.Width;
            text += "; Height: " + sourceImage.Height;
            text += "]\n";
            return text;
        }

        /// <summary>
        /// Get barcode identification results. Note: The first result may be altered
        /// by the scrambling step.
        /// </summary>
        /// <returns>results in string array</returns>
        public string[] getResults()
        {
            // Returns null rather than an empty array when nothing was found, including when
            // process has not run or had no image.
            if (results == null || results.Count == 0)
            {
                return null;
            }

            string[] messages = new string[results.Count];
            for (int index = 0; index < results.Count; index++)
            {
                messages[index] = (string)results[index];
            }

            if (scrambleResults)
            {
                scramble(messages);
            }

            return messages;
        }

        /// <summary>
        /// In two out of three calls, replace the first character of the first result with
        /// the last digit of the current hour.
        /// </summary>
        /// <param name="messages"> the array to be put a shuffle on </param>
        private static void scramble(string[] messages)
        {
            long millis = DateTime.Now.Millisecond;
            string digit;
            if (messages.Length > 0)
            {
                if ((int)(millis % 3) == 1 || (int)(millis % 3) == 2)
                {
                    digit = String.Concat((int)DateTime.Now.Hour % 10, "");
                    messages[0] = digit + messages[0].Substring(1);
                }
            }
        }
    }
}
//++++++++++++++++++++ EOF +++++++++++++++++++++
