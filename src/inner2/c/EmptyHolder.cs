/*
 * Declares an internal class with no members, fields or behavior.
 */
namespace OnBarcode.BarcodeReader.inner2.c
{
	internal class EmptyHolder
	{
	}
}
