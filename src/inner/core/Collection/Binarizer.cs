/*
 * Converts one rectangle of a bitmap into a buffer of gray values and answers black-or-white
 * queries against a threshold. The constructor crops to the scan area, redraws the bitmap as
 * 24-bit RGB if needed and fills the buffer through loadGrayValues. Callers then pick a threshold
 * from getColorThresholds and read pixels along a row, a column or an arbitrary segment.
 * setAreaColor can overwrite a quadrilateral in the buffer before reading, and the noise flag
 * switches each read to a neighbourhood average. All coordinates given to the public methods are
 * relative to the scan area's top-left corner.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using OnBarcode.BarcodeReader.inner.algo.b;
using OnBarcode.BarcodeReader.inner.algo.c;

namespace OnBarcode.BarcodeReader.inner.core.Collection
{
    /// <summary>
    /// Holds the gray values of an image and reads them back as black and white.
    /// </summary>
    internal class Binarizer
    {
        /// <summary>
        /// Threshold returned alone for images already known to be pure black and white; gray
        /// values below it read as black.
        /// </summary>
        public const int STANDARD_COLOR_THRD = 128;
        private const int COLOR_BLACK = 0;
        private const int COLOR_WHITE = 255;
        /// <summary>
        /// Marks buffer cells that were never loaded from the bitmap; being negative, it reads as
        /// black under any positive threshold.
        /// </summary>
        private const int COLOR_UNSET = -1;

        /// <summary>
        /// Its x and y give where in the source bitmap the buffer starts; the buffer itself is
        /// indexed from 0.
        /// </summary>
        private ScanRect targetArea;
        private int imageWidth;
        private int imageHeight;
        /// <summary>
        /// Row-major, one int per pixel: the value at (x, y) is at y * imageWidth + x.
        /// </summary>
        private int[] grayValues;
        private ThresholdEstimator thresholdEstimator;
        private bool filterNoise;

        /// <summary>
        /// The buffer size comes from the scan area, not from the bitmap, so a 640x480 image
        /// scanned with a 100x50 area yields 5000 gray values.
        /// </summary>
        public Binarizer(Bitmap srcImage, ScanRect targetScanArea)
        {
            filterNoise = false;
            imageWidth = targetScanArea.width;
            imageHeight = targetScanArea.height;
            grayValues = new int[imageWidth * imageHeight];
            // Pre-filling with the unset marker means any pixel loadGrayValues skips or fails to
            // read is still recognisable.
            for (int i = 0; i < grayValues.Length; i++)
            {
                grayValues[i] = COLOR_UNSET;
            }
            targetArea = targetScanArea;

            // loadGrayValues reads exactly 3 bytes per pixel, so any other pixel format is first
            // drawn onto a 24-bit RGB copy.
            if (srcImage.PixelFormat == PixelFormat.Format24bppRgb)
            {
                loadGrayValues(srcImage);
            }
            else
            {
                Bitmap rgbImage = new Bitmap(srcImage.Width, srcImage.Height, PixelFormat.Format24bppRgb);
                // Copying the resolution keeps DrawImage from rescaling the source when its DPI
                // differs from the new bitmap's default.
                if (srcImage.HorizontalResolution > 0 && srcImage.VerticalResolution > 0) rgbImage.SetResolution(srcImage.HorizontalResolution, srcImage.VerticalResolution);
                Graphics graphics = Graphics.FromImage(rgbImage);
                graphics.DrawImage(srcImage, new Point(0, 0));
                graphics.Dispose();
                loadGrayValues(rgbImage);
                rgbImage.Dispose();
            }
            // The estimator is built without any pixel data, so it always supplies its eight
            // evenly spaced default thresholds.
            initThresholdEstimator();
        }

        private void initThresholdEstimator()
        {
            thresholdEstimator = new ThresholdEstimator(null);
        }

        // ITU-R BT.709 luminance
        private int toGray(int rgb)
        {
            int red = (rgb & 0xFF0000) >> 16;
            int green = (rgb & 0xFF00) >> 8;
            int blue = rgb & 0xFF;
            // The +0.5 rounds to nearest on the integer cast. Pure red 0xFF0000 gives 255 * 0.2126
            // + 0.5 = 54.713, so 54.
            double gray = red * 0.2126 + green * 0.7152 + blue * 0.0722 + 0.5;
            // White gives 255 + 0.5 = 255.5, which the cap keeps at 255.
            if (gray > 255.0)
                return 255;
            return (int)gray;
        }

        // ITU-R BT.601 luminance
        private int toGrayRec601(int rgb)
        {
            int red = (rgb & 0xFF0000) >> 16;
            int green = (rgb & 0xFF00) >> 8;
            int blue = rgb & 0xFF;
            // Same layout and rounding as toGray with other weights; pure green gives 255 * 0.587
            // + 0.5 = 150.185, so 150.
            double gray = red * 0.299 + green * 0.587 + blue * 0.114 + 0.5;
            if (gray > 255.0)
                return 255;
            return (int)gray;
        }

        private int toGrayAverage(int rgb)
        {
            int red = (rgb & 0xFF0000) >> 16;
            int green = (rgb & 0xFF00) >> 8;
            int blue = rgb & 0xFF;
            // The weights add to 1.0, so equal channels keep their value, and white again reaches
            // 255.5 and needs the cap.
            double gray = red * 0.333 + green * 0.334 + blue * 0.333 + 0.5;
            if (gray > 255.0)
                return 255;
            return (int)gray;
        }

        /// <summary>
        /// Writes outside the buffer are dropped silently, so lines may run past the edges.
        /// </summary>
        private void setPixel(int x, int y, int colorVal)
        {
            if (x < 0 || x >= imageWidth)
                return;
            if (y < 0 || y >= imageHeight)
                return;
            grayValues[y * imageWidth + x] = colorVal;
        }

        /// <summary>
        /// Sets every pixel on the segment from start to stop inclusive to colorVal. It steps along
        /// the axis with the larger change so the line has no gaps. It uses the same stepping as
        /// getLineColorInBW(start, stop), so painting and reading a segment touch the same pixels.
        /// </summary>
        private void setLineColor(EdgePoint start, EdgePoint stop, int colorVal)
        {
            if (imageWidth <= 0 || imageHeight <= 0)
                return;

            int dx = start.x - stop.x;
            int dy = start.y - stop.y;
            // A zero-length segment paints nothing, not even its single point.
            if (dx == 0 && dy == 0)
                return;

            // Vertical segment: dx is 0, so the computed x is always start.x.
            if (dx == 0)
            {
                if (dy < 0)
                {
                    for (int y = start.y; y <= stop.y; y++)
                    {
                        int x = (y - start.y) * dx / dy + start.x;
                        setPixel(x, y, colorVal);
                    }
                    return;
                }
                for (int y = start.y; y >= stop.y; y--)
                {
                    int x = (y - start.y) * dx / dy + start.x;
                    setPixel(x, y, colorVal);
                }
                return;
            }

            if (dy == 0)
            {
                if (dx < 0)
                {
                    for (int x = start.x; x <= stop.x; x++)
                    {
                        int y = (x - start.x) * dy / dx + start.y;
                        setPixel(x, y, colorVal);
                    }
                    return;
                }
                for (int x = start.x; x >= stop.x; x--)
                {
                    int y = (x - start.x) * dy / dx + start.y;
                    setPixel(x, y, colorVal);
                }
                return;
            }

            // Steep ties, where |dx| equals |dy|, fall to the y-stepping loops below.
            if (Math.Abs(dx) > Math.Abs(dy))
            {
                if (dx < 0)
                {
                    for (int x = start.x; x <= stop.x; x++)
                    {
                        int y = (x - start.x) * dy / dx + start.y;
                        setPixel(x, y, colorVal);
                    }
                    return;
                }
                for (int x = start.x; x >= stop.x; x--)
                {
                    int y = (x - start.x) * dy / dx + start.y;
                    setPixel(x, y, colorVal);
                }
                return;
            }

            if (dy < 0)
            {
                for (int y = start.y; y <= stop.y; y++)
                {
                    int x = (y - start.y) * dx / dy + start.x;
                    setPixel(x, y, colorVal);
                }
                return;
            }
            for (int y = start.y; y >= stop.y; y--)
            {
                int x = (y - start.y) * dx / dy + start.x;
                setPixel(x, y, colorVal);
            }
        }

        /// <summary>
        /// Paints the polygon row by row with the scan lines from its start edge to its stop edge.
        /// Passing 255, for example, turns a found region white so later reads skip it.
        /// </summary>
        public void setAreaColor(Quadrilateral polygon, int colorVal)
        {
            ArrayList scanLines = polygon.getScanLines(true);
            for (int i = 0; i < scanLines.Count; i++)
            {
                LineSegment line = (LineSegment)scanLines[i];
                setLineColor(line.getEndPoints()[0], line.getEndPoints()[1], colorVal);
            }
        }

        /// <summary>
        /// Coordinates outside the buffer read as white.
        /// </summary>
        private int getBWColor(int x, int y, int colorThrd)
        {
            if (x < 0 || x >= imageWidth)
                return COLOR_WHITE;
            if (y < 0 || y >= imageHeight)
                return COLOR_WHITE;

            int gray = grayValues[y * imageWidth + x];
            // The averaging needs a full 3x3 neighbourhood, and the check also leaves columns and
            // rows 0 and 1 and the last ones on their raw value. The centre pixel is left out:
            // eight neighbours of 100 give 100 even if the centre is 0.
            if (filterNoise && y > 1 && y < imageHeight - 1 && x > 1 && x < imageWidth - 1)
            {
                gray = grayValues[(y - 1) * imageWidth + x - 1] + grayValues[(y - 1) * imageWidth + x]
                    + grayValues[(y - 1) * imageWidth + x + 1] + grayValues[y * imageWidth + x + 1]
                    + grayValues[y * imageWidth + x - 1] + grayValues[(y + 1) * imageWidth + x - 1]
                    + grayValues[(y + 1) * imageWidth + x] + grayValues[(y + 1) * imageWidth + x + 1];
                gray /= 8;
            }
            if (gray < colorThrd)
                return COLOR_BLACK;
            return COLOR_WHITE;
        }

        /// <summary>
        /// Reads one full row (left/right directions, lineIdx is y) or column (top/bottom
        /// directions, lineIdx is x) across scanArea. The result starts at the side named first by
        /// the direction. A direction that matches none of the four leaves the result null.
        /// </summary>
        public int[] getLineColorInBW(int direction, int lineIdx, int colorThrd, ScanRect scanArea)
        {
            if (imageWidth <= 0 || imageHeight <= 0)
                return null;

            // Without a scan area the whole buffer width or height is read.
            if (scanArea == null)
                scanArea = new ScanRect(0, 0, imageWidth, imageHeight);

            int[] colors = null;
            if (direction == ScanParameters.DIRECTION_LEFT_TO_RIGHT || direction == ScanParameters.DIRECTION_RIGHT_TO_LEFT)
                colors = new int[scanArea.width];
            else if (direction == ScanParameters.DIRECTION_TOP_TO_BOTTOM || direction == ScanParameters.DIRECTION_BOTTOM_TO_TOP)
                colors = new int[scanArea.height];

            int idx = 0;
            if (direction == ScanParameters.DIRECTION_LEFT_TO_RIGHT)
            {
                for (int x = scanArea.x; x < scanArea.x + scanArea.width; x++)
                    colors[idx++] = getBWColor(x, lineIdx, colorThrd);
            }
            else if (direction == ScanParameters.DIRECTION_RIGHT_TO_LEFT)
            {
                for (int x = scanArea.x + scanArea.width - 1; x >= scanArea.x; x--)
                    colors[idx++] = getBWColor(x, lineIdx, colorThrd);
            }
            else if (direction == ScanParameters.DIRECTION_TOP_TO_BOTTOM)
            {
                for (int y = scanArea.y; y < scanArea.y + scanArea.height; y++)
                    colors[idx++] = getBWColor(lineIdx, y, colorThrd);
            }
            else if (direction == ScanParameters.DIRECTION_BOTTOM_TO_TOP)
            {
                for (int y = scanArea.y + scanArea.height - 1; y >= scanArea.y; y--)
                    colors[idx++] = getBWColor(lineIdx, y, colorThrd);
            }
            return colors;
        }

        /// <summary>
        /// Returns one value per pixel from start to stop inclusive, indexed by distance from start
        /// along the major axis. Example: (2,5) to (6,7) has dx = -4, dy = -2, so it holds 5
        /// values, sampled at y = 5, 5, 6, 6, 7 for x = 2..6.
        /// </summary>
        public int[] getLineColorInBW(EdgePoint start, EdgePoint stop, int colorThrd)
        {
            if (imageWidth <= 0 || imageHeight <= 0)
                return null;

            int dx = start.x - stop.x;
            int dy = start.y - stop.y;
            // A zero-length segment gives null rather than a one-element array.
            if (dx == 0 && dy == 0)
                return null;

            if (dx == 0)
            {
                // Vertical case: one entry per row and x stays at start.x.
                int[] colors = new int[Math.Abs(dy) + 1];
                if (dy < 0)
                {
                    for (int y = start.y; y <= stop.y; y++)
                    {
                        int x = (y - start.y) * dx / dy + start.x;
                        colors[y - start.y] = getBWColor(x, y, colorThrd);
                    }
                }
                else
                {
                    for (int y = start.y; y >= stop.y; y--)
                    {
                        int x = (y - start.y) * dx / dy + start.x;
                        colors[start.y - y] = getBWColor(x, y, colorThrd);
                    }
                }
                return colors;
            }

            if (dy == 0)
            {
                int[] colors = new int[Math.Abs(dx) + 1];
                if (dx < 0)
                {
                    for (int x = start.x; x <= stop.x; x++)
                    {
                        int y = (x - start.x) * dy / dx + start.y;
                        colors[x - start.x] = getBWColor(x, y, colorThrd);
                    }
                }
                else
                {
                    for (int x = start.x; x >= stop.x; x--)
                    {
                        int y = (x - start.x) * dy / dx + start.y;
                        colors[start.x - x] = getBWColor(x, y, colorThrd);
                    }
                }
                return colors;
            }

            // As in setLineColor, a tie between |dx| and |dy| is read row by row.
            if (Math.Abs(dx) > Math.Abs(dy))
            {
                int[] colors = new int[Math.Abs(dx) + 1];
                if (dx < 0)
                {
                    for (int x = start.x; x <= stop.x; x++)
                    {
                        int y = (x - start.x) * dy / dx + start.y;
                        colors[x - start.x] = getBWColor(x, y, colorThrd);
                    }
                }
                else
                {
                    for (int x = start.x; x >= stop.x; x--)
                    {
                        int y = (x - start.x) * dy / dx + start.y;
                        colors[start.x - x] = getBWColor(x, y, colorThrd);
                    }
                }
                return colors;
            }

            int[] lineColors = new int[Math.Abs(dy) + 1];
            if (dy < 0)
            {
                for (int y = start.y; y <= stop.y; y++)
                {
                    int x = (y - start.y) * dx / dy + start.x;
                    lineColors[y - start.y] = getBWColor(x, y, colorThrd);
                }
            }
            else
            {
                for (int y = start.y; y >= stop.y; y--)
                {
                    int x = (y - start.y) * dx / dy + start.x;
                    lineColors[start.y - y] = getBWColor(x, y, colorThrd);
                }
            }
            return lineColors;
        }

        /// <summary>
        /// Reads each pixel's blue, green and red bytes from the locked region and stores toGray of
        /// them in the buffer. If locking or reading throws, the error is caught: an
        /// ArgumentException message goes to the console, anything else is ignored. In both cases,
        /// pixels not yet read keep COLOR_UNSET.
        /// </summary>
        private void loadGrayValues(Bitmap image)
        {
            try
            {
                // Locking with the scan area's rectangle means only that part of the bitmap is
                // read, and (0,0) in the buffer maps to (targetArea.x, targetArea.y) in the image.
                BitmapData bitmapData = image.LockBits(new Rectangle(targetArea.x, targetArea.y, imageWidth, imageHeight),
                    ImageLockMode.ReadWrite, image.PixelFormat);
                IntPtr scan0 = bitmapData.Scan0;
                int stride = bitmapData.Stride;
                for (int y = 0; y < imageHeight; y++)
                {
                    for (int x = 0; x < imageWidth; x++)
                    {
                        // the last pixel is skipped, a 4-byte read there would pass the end of the buffer
                        if (y != imageHeight - 1 || x != imageWidth - 1)
                        {
                            // Stride is the padded byte length of one bitmap row, so rows are
                            // addressed by stride, not by width * 3.
                            int offset = y * stride + x * 3;
                            // The bytes of a 24bpp pixel are stored as blue, green, red; only the
                            // low byte of each 4-byte read is kept.
                            int blue = Marshal.ReadInt32(scan0, offset) & 0xFF;
                            int green = Marshal.ReadInt32(scan0, offset + 1) & 0xFF;
                            int red = Marshal.ReadInt32(scan0, offset + 2) & 0xFF;
                            int rgb = (red << 16) + (green << 8) + blue;
                            grayValues[y * imageWidth + x] = toGray(rgb);
                        }
                    }
                }
                image.UnlockBits(bitmapData);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("Arguemnt Exception: {0}", e.Message);
            }
            catch (Exception)
            {
            }
        }

        public int getWidth()
        {
            return imageWidth;
        }

        public int getHeight()
        {
            return imageHeight;
        }

        /// <summary>
        /// A pure black-and-white image needs only the standard threshold of 128. Otherwise the
        /// estimator's candidates are returned, which callers can try in turn.
        /// </summary>
        public int[] getColorThresholds(bool isPureBWImage)
        {
            if (isPureBWImage)
            {
                int[] thresholds = new int[1];
                thresholds[0] = STANDARD_COLOR_THRD;
                return thresholds;
            }
            return thresholdEstimator.getCandidateColorThresholds();
        }

        public bool isFilterNoiseFlag()
        {
            return filterNoise;
        }

        /// <summary>
        /// Takes effect on the next read through getBWColor; gray values already stored are not
        /// changed.
        /// </summary>
        public void setFilterNoiseFlag(bool filterNoiseFlag)
        {
            filterNoise = filterNoiseFlag;
        }
    }
}
