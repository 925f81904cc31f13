using Xunit;
using BarcodeReader = OnBarcode.BarcodeReader.BarcodeReader;
using Code128Writer = ZXing.OneD.Code128Writer;

public class Code128Tests
{
    [Theory]
    [InlineData("Code-128 0123456789 abc")] // start B, CODE C, CODE B
    [InlineData("TAB\tSEP")] // start B, CODE A for the tab
    public void ReadsCodeSets(string text)
    {
        ReaderTests.AssertRead(text, BarcodeReader.read(ReaderTests.Draw(new Code128Writer().encode(text)), BarcodeReader.CODE128));
    }

    [Fact]
    public void WrongCheckCharacterReadsAsNothing()
    {
        bool[] modules = new Code128Writer().encode("CHECK-128");
        // Overwrite the check character (before the 13-module stop) with the first data character, which differs.
        int check = modules.Length - 13 - 11;
        // Modules 11 to 21 hold the first data character, right after the 11-module start
        // character.
        for (int i = 0; i < 11; i++)
            modules[check + i] = modules[11 + i];
        // A bad check character has to yield null, never text with a wrong character.
        Assert.Null(BarcodeReader.read(ReaderTests.Draw(modules), BarcodeReader.CODE128));
    }
}
