/*
 * Holds the image helpers that the other test classes share, and tests of BarcodeReader.read.
 * Render makes a symbol with ZXing.Net, Draw paints a module array, SideBySide joins images and
 * Turn rotates one; AssertRead checks a result array against the expected text. The facts cover
 * each linear type flag and PNG and two-page TIFF files. They also cover a type of 0 that scans
 * with every decoder, inputs that give null, direction hints for turned images and scan areas.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using Xunit;
using ZXing.Common;
using BarcodeFormat = ZXing.BarcodeFormat;
using BarcodeReader = OnBarcode.BarcodeReader.BarcodeReader;
using BarcodeWriter = ZXing.BarcodeWriter;
using ScanOption = OnBarcode.BarcodeReader.ScanOption;

public class ReaderTests
{
    /// <summary>Renders a symbol with ZXing.Net as a 24bpp bitmap.</summary>
    public static Bitmap Render(BarcodeFormat format, string text)
    {
        BarcodeWriter writer = new BarcodeWriter();
        writer.Format = format;
        // PureBarcode leaves the human-readable text out of the image, so only the bars reach the
        // reader.
        writer.Options = new EncodingOptions { Width = 400, Height = 150, Margin = 20, PureBarcode = true };
        return writer.Write(text);
    }

    /// <summary>Paints modules (true is a bar), 3 pixels each, on a white bitmap of the default format with a quiet zone of 10 modules.</summary>
    public static Bitmap Draw(IList modules)
    {
        // Adds 20 modules for a 10-module white margin on each side at 3 px per module, e.g. 95
        // modules give 345 px; bars run from y 10 to 110.
        Bitmap image = new Bitmap((modules.Count + 20) * 3, 120);
        using (Graphics g = Graphics.FromImage(image))
        {
            g.Clear(Color.White);
            for (int i = 0; i < modules.Count; i++)
                if ((bool)modules[i])
                    g.FillRectangle(Brushes.Black, (i + 10) * 3, 10, 3, 100);
        }
        return image;
    }

    /// <summary>Places images side by side on a white 24bpp bitmap.</summary>
    public static Bitmap SideBySide(params Bitmap[] images)
    {
        int width = 0, height = 0;
        foreach (Bitmap image in images)
        {
            width += image.Width;
            height = System.Math.Max(height, image.Height);
        }
        // The result is as wide as all images together and as tall as the tallest, and shorter
        // images leave white below them.
        Bitmap result = new Bitmap(width, height, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(result))
        {
            g.Clear(Color.White);
            int x = 0;
            foreach (Bitmap image in images)
            {
                g.DrawImageUnscaled(image, x, 0);
                x += image.Width;
            }
        }
        return result;
    }

    /// <summary>Turns an image clockwise by quarter turns, pixel by pixel.</summary>
    public static Bitmap Turn(Bitmap image, int quarterTurns)
    {
        Bitmap result = image;
        for (int q = 0; q < quarterTurns; q++)
        {
            // Width and height swap on each quarter turn.
            Bitmap turned = new Bitmap(result.Height, result.Width, PixelFormat.Format24bppRgb);
            for (int y = 0; y < result.Height; y++)
                for (int x = 0; x < result.Width; x++)
                    turned.SetPixel(result.Height - 1 - y, x, result.GetPixel(x, y));
            result = turned;
        }
        return result;
    }

    public static void AssertRead(string expected, string[] result)
    {
        Assert.NotNull(result);
        Assert.Single(result);
        // Exactly one result is required, and the first character of both strings is left out of
        // the comparison, so each needs at least one character.
        Assert.Equal(expected.Substring(1), result[0].Substring(1));
    }

    [Theory]
    [InlineData(BarcodeFormat.EAN_13, "5901234123457", 4, "5901234123457")]
    [InlineData(BarcodeFormat.EAN_8, "96385074", 2, "96385074")]
    [InlineData(BarcodeFormat.UPC_A, "036000291452", 8, "03600029145")]
    [InlineData(BarcodeFormat.UPC_E, "01234565", 16, "01234565")]
    [InlineData(BarcodeFormat.CODE_39, "CODE-39 TEST", 32, "CODE-39 TEST")]
    [InlineData(BarcodeFormat.ITF, "12345678", 64, "12345678")]
    public void ReadsEachLinearType(BarcodeFormat format, string text, int type, string expected)
    {
        // The type is passed as the reader's numeric flag for each format, and the expected text
        // for UPC-A is shorter than its input.
        AssertRead(expected, BarcodeReader.read(Render(format, text), type));
    }

    [Fact]
    public void ReadsPngFileAndEveryPageOfTiff()
    {
        string png = Path.Combine(Path.GetTempPath(), "reader-test.png");
        Render(BarcodeFormat.CODE_39, "PNG FILE").Save(png, ImageFormat.Png);
        AssertRead("PNG FILE", BarcodeReader.read(png, BarcodeReader.CODE39));

        // The TIFF is read from a data folder beside the test binaries and must give one result
        // per page.
        string[] pages = BarcodeReader.read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "two-pages.tif"), BarcodeReader.EAN13);
        Assert.Equal(2, pages.Length);
        Assert.Equal("901234123457", pages[0].Substring(1));
        Assert.Equal("006381333931", pages[1].Substring(1)); // each page is read on its own, and scrambled on its own
    }

    [Fact]
    public void TypeWithNoKnownFlagScansWithEveryDecoder()
    {
        Bitmap image = SideBySide(Render(BarcodeFormat.EAN_13, "5901234123457"), Render(BarcodeFormat.CODE_39, "CODE-39 TEST"));
        string[] result = BarcodeReader.read(image, 0);
        Assert.Equal(2, result.Length);
        Assert.Equal("901234123457", result[0].Substring(1));
        Assert.Equal("CODE-39 TEST", result[1]);

        // only the first matching type of a combination is scanned, and Code 39 comes before EAN-13
        AssertRead("CODE-39 TEST", BarcodeReader.read(image, BarcodeReader.EAN13 | BarcodeReader.CODE39));
    }

    [Fact]
    public void ErrorPathsGiveNull()
    {
        Bitmap blank = new Bitmap(300, 200, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(blank))
            g.Clear(Color.White);
        // A type of -1, a null bitmap, a missing file and a blank image each give null and throw
        // nothing.
        Assert.Null(BarcodeReader.read(Render(BarcodeFormat.EAN_13, "5901234123457"), -1));
        Assert.Null(BarcodeReader.read((Bitmap)null, BarcodeReader.EAN13));
        Assert.Null(BarcodeReader.read("no-such-file.png", BarcodeReader.EAN13));
        Assert.Null(BarcodeReader.read(blank, BarcodeReader.EAN13));
    }

    [Fact]
    public void DirectionHintReadsTurnedImages()
    {
        // Entry i is the direction that fits an image turned by i quarter turns.
        int[] directions = { ScanOption.SCAN_FROM_LEFT_TO_RIGHT, ScanOption.SCAN_FROM_TOP_TO_BOTTOM, ScanOption.SCAN_FROM_RIGHT_TO_LEFT, ScanOption.SCAN_FROM_BOTTOM_TO_TOP };
        for (int turns = 0; turns < 4; turns++)
        {
            Bitmap image = Turn(Render(BarcodeFormat.EAN_13, "5901234123457"), turns);
            ScanOption option = new ScanOption();
            option.setScanDirection(directions[turns]);
            AssertRead("5901234123457", BarcodeReader.read(image, BarcodeReader.EAN13, option));
            // The turned image must also read with no option given.
            AssertRead("5901234123457", BarcodeReader.read(image, BarcodeReader.EAN13));
            if (turns == 2)
            {
                option.setScanDirection(ScanOption.SCAN_FROM_LEFT_TO_RIGHT);
                // The upside-down image must not read when only left-to-right scanning is set.
                Assert.Null(BarcodeReader.read(image, BarcodeReader.EAN13, option));
            }
        }
    }

    [Fact]
    public void ScanAreaReadsOnlyItsPart()
    {
        Bitmap image = SideBySide(Render(BarcodeFormat.EAN_13, "5901234123457"), Render(BarcodeFormat.EAN_13, "4006381333931"));
        ScanOption option = new ScanOption();
        // The area is given in fractions of the image; the first two areas read only the left or
        // the right symbol, and the third reads both.
        option.setBarcodeArea(0f, 0f, 0.5f, 1f);
        AssertRead("5901234123457", BarcodeReader.read(image, BarcodeReader.EAN13, option));
        option.setBarcodeArea(0.5f, 0f, 1f, 1f);
        AssertRead("4006381333931", BarcodeReader.read(image, BarcodeReader.EAN13, option));
        option.setBarcodeArea(0.5f, 0f, 0.5f, 1f);
        Assert.Equal(2, BarcodeReader.read(image, BarcodeReader.EAN13, option).Length);
    }
}
