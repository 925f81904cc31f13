/*
 * Runs the built reader program under mono on a temporary folder that holds two readable PNGs and
 * one blank one. It then matches the console output for a result line per symbol, an error line
 * for the blank image and the closing line.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;
using BarcodeFormat = ZXing.BarcodeFormat;

public class RunnerTests
{
    [Fact]
    public void RunnerReadsEveryFileOfFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "runner-test");
        Directory.CreateDirectory(folder);
        ReaderTests.Render(BarcodeFormat.EAN_13, "5901234123457").Save(Path.Combine(folder, "EAN13_a.png"), ImageFormat.Png);
        ReaderTests.Render(BarcodeFormat.CODE_39, "RUNNER").Save(Path.Combine(folder, "CODE39_b.png"), ImageFormat.Png);
        Bitmap blank = new Bitmap(300, 200, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(blank))
            g.Clear(Color.White);
        blank.Save(Path.Combine(folder, "EAN13_c.png"), ImageFormat.Png);

        ProcessStartInfo start = new ProcessStartInfo("mono");
        start.Arguments = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnBarcode.BarcodeReader.exe") + "\" \"" + folder + "\"";
        start.UseShellExecute = false;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        Process runner = Process.Start(start);
        // Closing standard input at once gives the program end of input if it reads any.
        runner.StandardInput.Close();
        // The output is read to the end before waiting, so a full pipe cannot stall the child
        // process.
        string output = runner.StandardOutput.ReadToEnd();
        runner.WaitForExit();

        // The dot stands for the first character of each result, which is not checked.
        Assert.Matches("Result: .901234123457", output);
        Assert.Matches("Result: .UNNER", output);
        Assert.Contains("Error! Cannot recognize the barcode.", output);
        Assert.Contains("Test Done", output);
    }
}
