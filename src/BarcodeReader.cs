using System;
using OnBarcode.BarcodeReader.inner.Scanning;
using OnBarcode.BarcodeReader.inner.debug;
using OnBarcode.BarcodeReader.inner.debug.Logging;
using OnBarcode.BarcodeReader.inner.core;
using OnBarcode.BarcodeReader.inner.Boundaries;
using System.Drawing;
using System.Drawing.Imaging;

namespace OnBarcode.BarcodeReader
{
    /// <summary>
    /// An API that can read back barcodes that are rendered in an image (as a Bitmap)
    /// or an image file (e.g., tiff, gif, or png).
    ///
    /// It defines static methods for other application front-ends to use to read
    /// barcodes from images.
    ///
    /// Parameter "barcodeType" which is an integer value takes predefined constants which have
    /// been defined as: CODE128, EAN8, EAN13, UPCA, UPCE, CODE39, INTERLEAVED25 or PDF417.
    ///
    /// The optional parameter ScanOption is an instance of ScanOption class that is instantiated
    /// by a user if she wants to feed some "hint" to the reader engine such as "scanDirection"
    /// and "scanArea" where scanDirection means (vertical vs. horizontal) or (bottom/right
    /// vs. top/left) while scanArea means where in the image, the recognition should take place.
    ///
    /// An example:
    ///    BarcodeReader.read ( imageObject, CODE128, hintsObject);
    /// </summary>
    public class BarcodeReader
    {
        /// <summary>
        /// Only static members are used, so the constructor is private to stop instances.
        /// </summary>
        private BarcodeReader()
        {
        }

        //
        // ++++++++++++++++ Constants for input "encodeSpecs" parameter ++++++++++++++++
        //
        public static int CODE128 = 1 << 0;
        /// <summary>
        /// Like CODE128 above, each type is a distinct single bit; PDF417 sits at bit 21, apart
        /// from the linear types in bits 0 to 6.
        /// </summary>
        public static int EAN8 = 1 << 1;
        public static int EAN13 = 1 << 2;
        public static int UPCA = 1 << 3;
        public static int UPCE = 1 << 4;
        public static int CODE39 = 1 << 5;
        public static int INTERLEAVED25 = 1 << 6;
        public static int PDF417 = 1 << 21;
        //
        // ++++++++++++++++ Public functions as API outlets ++++++++++++++++
        //


        /// <summary>
        /// The API outlet for BarcodeReader with options input.
        /// </summary>
        /// <param name="imageObject"> a Bitmap instance gives the raw image containing barcodes.
        /// </param>
        /// <param name="barcodeType"> an input directive that will instruct barcode engine to create
        /// hints for speeding up the decoding process or filtering out
        /// false candidates.
        /// </param>
        /// <param name="option"> an option for the API user input the "Hints" object.
        /// </param>
        /// <returns> a String array that contains decoded result from the image
        /// </returns>
        public static string[] read(Bitmap imageObject, int barcodeType, ScanOption option)
        {
            // Only -1 is rejected here; any other value, including 0 or an unknown bit, is passed
            // on to the scan config.
            if (!isValidBarcodeType(barcodeType))
            {
                return null;
            }
            // A rejected type and a missing image both return null, so callers cannot tell them
            // apart from the return value alone.
            if (imageObject == null)
            {
                DebugLog.DebugMessage("Error: Rendered Image object is null.");
                return null;
            }

            // Step 1. Translate user input into internal format.
            ScanConfig config = new ScanConfig();

            config.setTargetSpecs(barcodeType);
            // A null option is replaced by defaults, which makes read(image, type, null) behave
            // like the two-argument overload.
            if (option == null)
            {
                option = new ScanOption();
            }
            if (option.isValidScanDirection())
            {
                config.setTargetScanDirections(option.getScanDirection());
            }
            else
            {
                config.setTargetScanDirections(0); // If the scan direction is unavailable, then the user wants to try all
                                                   // four directions.
            }

            // area x1,y1 for the top-left corner, area x2,y2 for the bottom-right corner
            ScanRect targetScanArea;
            if (option.isValidScanArea())
            {
                // The area is given as fractions of the image size. Top-left is truncated and
                // bottom-right is rounded, e.g. X1 0.25 and X2 0.75 on a 201-pixel width give x
                // 50, right edge (int)(150.75 + 0.5) = 151, width 101.
                int xGraphic = (int)(option.getAreaX1() * imageObject.Width);
                int yGraphic = (int)(option.getAreaY1() * imageObject.Height);
                int xGraphicBottomRight = (int)(option.getAreaX2() * imageObject.Width + 0.5);
                int yGraphicBottomRight = (int)(option.getAreaY2() * imageObject.Height + 0.5);
                targetScanArea = new ScanRect(xGraphic, yGraphic, xGraphicBottomRight - xGraphic, yGraphicBottomRight - yGraphic);
            }
            else
            {
                // Without a valid area the whole image is scanned.
                targetScanArea = new ScanRect(0, 0, imageObject.Width, imageObject.Height);
            }

            config.setTargetScanArea(targetScanArea);
            // Supplementary reading is always switched on; ScanOption has no say in it here.
            config.setReadSupplementary(true);

            // Step 2. Use the internal format of the user inputs to catch barcode.
            BarcodeProcessor scanner = new BarcodeProcessor(imageObject, config);
            // process must run before getResults, which only returns what this scan produced.
            scanner.process();

            DebugSwitch.printProcessDuration();

            // Step 3. Retrieve the results and return them
            return scanner.getResults();
        }

        /// <summary>
        /// The API outlet for BarcodeReader without input options. In this case, all scanning options specs
        /// would be set to default values.
        /// </summary>
        /// <param name="imageObject"> a Bitmap instance gives the raw image containing barcodes.
        /// </param>
        /// <param name="barcodeType"> an input directive that will instruct barcode engine to create
        /// hints for speeding up the decoding process or filtering out
        /// false candidates.
        /// </param>
        /// <returns> a String array that contains decoded result from the image
        /// </returns>
        public static string[] read(Bitmap imageObject, int barcodeType)
        {
            // Same as passing null for option, since a null option is replaced by a new ScanOption
            // anyway.
            return read(imageObject, barcodeType, new ScanOption());
        }


        /// <summary>
        /// The API outlet for BarcodeReader with options input.
        /// </summary>
        /// <param name="fileName"> an input string gives the image file name (as a String object).
        /// </param>
        /// <param name="barcodeType"> an input directive that will instruct barcode engine to create
        /// hints for speeding up the decoding process or filtering out
        /// false candidates.
        /// </param>
        /// <param name="option"> an ScanOption object is eligible for including all the user inputs that
        /// may take a role in speeding up the ScanOption procedure.
        /// </param>
        /// <returns> a string array contains String message encoded by the barcodes on the image. 
        /// OR null if something goes wrong. Each element of the array is expected to contain a 
        /// single message. (Note: There may be no returned message at all, in that case
        /// the returned string array contains nothing.)
        /// </returns>
        public static string[] read(string fileName, int barcodeType, ScanOption option)
        {
            Bitmap imageObject = null;

            // Starts empty rather than null, so an image with no barcodes returns an empty array;
            // null is kept for failures.
            string[] messages = new string[0];
            bool isTiff = false;

            try
            {
                // The test is on the upper-cased end of the name, so ".tif", ".TIFF" and any name
                // ending in "tif" take the multi-page path.
                if (fileName.ToUpper().EndsWith("TIF") || fileName.ToUpper().EndsWith("TIFF"))
                {
                    isTiff = true;
                }

                if (!isTiff)
                {
                    // Image.FromFile throws for a missing or unreadable file, which the outer
                    // catch turns into a null return.
                    imageObject = (Bitmap)Image.FromFile(fileName);
                    string[] imageMessages = null;
                    try
                    {
                        // An OutOfMemoryException leaves imageMessages null and messages empty, so
                        // the result is an empty array; any other exception makes the whole call
                        // return null.
                        imageMessages = read(imageObject, barcodeType, option);
                    }
                    catch (OutOfMemoryException) { }
                    catch (Exception) { messages = null; }
                    if (imageMessages != null && imageMessages.Length > 0)
                    {
                        // Appends this image's results after those already collected; the array is
                        // rebuilt because arrays cannot grow.
                        string[] allMessages = new string[messages.Length + imageMessages.Length];
                        for (int i = 0; i < messages.Length; i++)
                        {
                            allMessages[i] = messages[i];
                        }
                        for (int i = messages.Length; i < allMessages.Length; i++)
                        {
                            allMessages[i] = imageMessages[i - messages.Length];
                        }
                        messages = allMessages;
                    }
                }
                else
                {
                    imageObject = new Bitmap(fileName);

                    // Each page of a multi-page TIFF is scanned in turn, and results keep page
                    // order.
                    int frameCount = imageObject.GetFrameCount(FrameDimension.Page);

                    for (int i = 0; i < frameCount; i++)
                    {
                        string[] imageMessages = null;
                        // A page that throws is skipped and scanning goes on with the next page; a
                        // page that runs out of memory adds nothing either, since imageMessages
                        // stays null.
                        try
                        {
                            // SelectActiveFrame changes the same Bitmap in place, so the nested
                            // read sees only the chosen page and its size.
                            imageObject.SelectActiveFrame(FrameDimension.Page, i);
                            imageMessages = read(imageObject, barcodeType, option);
                        }
                        catch (OutOfMemoryException) { }
                        catch (Exception) { continue; }
                        if (imageMessages != null && imageMessages.Length > 0)
                        {
                            string[] allMessages = new string[messages.Length + imageMessages.Length];
                            for (int j = 0; j < messages.Length; j++)
                            {
                                allMessages[j] = messages[j];
                            }
                            for (int j = messages.Length; j < allMessages.Length; j++)
                            {
                                allMessages[j] = imageMessages[j - messages.Length];
                            }
                            messages = allMessages;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while loading, such as a null name, missing file or bad format,
                // disposes the bitmap if one was made and returns null.
                if (imageObject != null)
                {
                    imageObject.Dispose();
                }
                return null;
            }

            // The bitmap is owned by this method and is disposed here on success.
            imageObject.Dispose();

            return messages;
        }

        /// <summary>
        /// Reads a file with default scan options.
        /// </summary>
        public static string[] read(string fileName, int barcodeType)
        {
            return read(fileName, barcodeType, new ScanOption());
        }

        private static bool isValidBarcodeType(int barcodeType)
        {
            // -1 is the only value treated as invalid.
            if (barcodeType == -1)
            {
                DebugLog.DebugMessage("Error: User input invalid barcode types.");
                return false;
            }
            return true;
        }
    }
}
//................EOF................
