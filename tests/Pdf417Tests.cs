/*
 * Renders PDF417 symbols with ZXing.Net's BarcodeWriter and checks that BarcodeReader returns the
 * encoded text, through AssertRead from ReaderTests. The cases cover text, numeric and byte
 * compaction and reading from a saved PNG file. Images with rows painted over must give null, and
 * an image turned a quarter turn must still read.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BarcodeReader = OnBarcode.BarcodeReader.BarcodeReader;
using Xunit;
using BarcodeFormat = ZXing.BarcodeFormat;
using BarcodeWriter = ZXing.BarcodeWriter;
using ZXing.PDF417;
using ZXing.PDF417.Internal;

public class Pdf417Tests
{
    const string Text = "Hello World, PDF417 reads 42 items: a+b=c! (test) #1";
    const string Digits = "ABC 12345678901234567890123456 xyz";
    const string Bytes = "Byte compaction: 100% {ok}";

    static Bitmap Render(string text, Compaction compaction)
    {
        BarcodeWriter writer = new BarcodeWriter();
        writer.Format = BarcodeFormat.PDF_417;
        // Limits the symbol to 4 to 6 columns and 3 to 40 rows, with error correction level 2.
        writer.Options = new PDF417EncodingOptions
        {
            Width = 600, Height = 300, Margin = 20,
            Compaction = compaction, ErrorCorrection = PDF417ErrorCorrectionLevel.L2,
            Dimensions = new Dimensions(4, 6, 3, 40)
        };
        return writer.Write(text);
    }

    [Theory]
    [InlineData(Text, Compaction.AUTO)]
    [InlineData(Digits, Compaction.AUTO)]
    [InlineData(Bytes, Compaction.BYTE)]
    public void ReadsMessage(string text, Compaction compaction)
    {
        ReaderTests.AssertRead(text, BarcodeReader.read(Render(text, compaction), BarcodeReader.PDF417));
    }

    [Fact]
    public void ReadsFromPngFile()
    {
        // A GUID in the name gives each run its own file, and the finally block deletes it even
        // when the assertion fails.
        string path = Path.Combine(Path.GetTempPath(), "pdf417-" + System.Guid.NewGuid() + ".png");
        Render(Text, Compaction.TEXT).Save(path, ImageFormat.Png);
        try
        {
            ReaderTests.AssertRead(Text, BarcodeReader.read(path, BarcodeReader.PDF417));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void DamagedRowsGiveNull()
    {
        // white marks over the first rows, over a later row, and over the left ends of the rows
        int[][] marks = { new int[] { 150, 0, 10, 40 }, new int[] { 150, 100, 10, 15 }, new int[] { 0, 100, 80, 15 } };
        foreach (int[] mark in marks)
        {
            Bitmap image = Render(Text, Compaction.AUTO);
            using (Graphics g = Graphics.FromImage(image))
                g.FillRectangle(Brushes.White, mark[0], mark[1], mark[2], mark[3]);
            Assert.Null(BarcodeReader.read(image, BarcodeReader.PDF417));
        }
    }

    [Fact]
    public void ReadsTurnedBy90Degrees()
    {
        // A Turn count of 1 rotates the render by one clockwise quarter turn.
        ReaderTests.AssertRead(Digits, BarcodeReader.read(ReaderTests.Turn(Render(Digits, Compaction.AUTO), 1), BarcodeReader.PDF417));
    }
}
