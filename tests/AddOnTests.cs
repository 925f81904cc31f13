using System.Collections;
using System.Drawing;
using Xunit;
using ZXing.OneD;
using BarcodeReader = OnBarcode.BarcodeReader.BarcodeReader;

public class AddOnTests
{
    /// <summary>
    /// Seven-module patterns for digits 0 to 9 in L and G parity; the add-on's parity string picks
    /// one per digit.
    /// </summary>
    static string[] LCodes = { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
    static string[] GCodes = { "0100111", "0110011", "0011011", "0100001", "0011101", "0111001", "0000101", "0010001", "0001001", "0010111" };

    /// <summary>Draws a main symbol's modules, a gap of 10 modules and an add-on in the given parity ('L' or 'G' a digit).</summary>
    static Bitmap Draw(bool[] main, string digits, string parity)
    {
        // Every add-on begins with the guard 1011, and 01 separates adjacent digits.
        string addOn = "1011";
        for (int i = 0; i < digits.Length; i++)
        {
            if (i > 0) addOn += "01";
            int digit = digits[i] - '0';
            addOn += parity[i] == 'L' ? LCodes[digit] : GCodes[digit];
        }
        ArrayList modules = new ArrayList(main);
        // This leaves ten blank modules between the main symbol and the add-on guard.
        for (int i = 0; i < 10; i++) modules.Add(false);
        foreach (char c in addOn) modules.Add(c == '1');
        return ReaderTests.Draw(modules);
    }

    [Fact]
    public void AppendsFiveDigitAddOnToEan13()
    {
        // 52495: checksum (5+4+5)*3 + (2+9)*9 = 141, parity pattern of 1 is GLGLL
        Bitmap image = Draw(new EAN13Writer().encode("5901234123457"), "52495", "GLGLL");
        string[] result = BarcodeReader.read(image, BarcodeReader.EAN13);
        // The first character is skipped as in AssertRead; the add-on digits follow the main
        // digits directly.
        Assert.Equal("90123412345752495", result[0].Substring(1));
        // type 0 scans with every decoder: the add-on is still read with the EAN-13's own spec
        result = BarcodeReader.read(image, 0);
        Assert.Equal("90123412345752495", result[0].Substring(1));
        // 53999: checksum (5+9+9)*3 + (3+9)*9 = 177, parity pattern of 7 is LGLGL
        image = Draw(new EAN13Writer().encode("5901234123457"), "53999", "LGLGL");
        result = BarcodeReader.read(image, BarcodeReader.EAN13);
        Assert.Equal("90123412345753999", result[0].Substring(1));
    }

    [Fact]
    public void AppendsTwoDigitAddOnToUpcA()
    {
        // 12 mod 4 = 0: parity LL
        Bitmap image = Draw(new EAN13Writer().encode("0036000291452"), "12", "LL");
        string[] result = BarcodeReader.read(image, BarcodeReader.UPCA);
        Assert.Equal("360002914512", result[0].Substring(1));
    }

    [Fact]
    public void IgnoresFiveDigitAddOnWithWrongParity()
    {
        // GGLLL is not the parity of 52495's checksum, so the add-on must be dropped while the
        // EAN-13 is still read.
        Bitmap image = Draw(new EAN13Writer().encode("5901234123457"), "52495", "GGLLL");
        string[] result = BarcodeReader.read(image, BarcodeReader.EAN13);
        Assert.Equal("901234123457", result[0].Substring(1));
    }
}
