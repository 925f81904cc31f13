/*
 * Runs the barcode reader over every file in one folder and prints what it finds. Main picks the
 * folder, collects the file names and hands each name to ReadFile. ReadFile guesses the symbology
 * from the name via GetBarcodeType, calls BarcodeReader.read on the full path, and prints the
 * results and the elapsed time. The static folder path is set by Main before any ReadFile call,
 * because ReadFile rebuilds each full path from it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace OnBarcode.BarcodeReader.inner
{

	internal class BarcodeTestRunner
	{
		private static void Main(string[] args)
		{
			Initialize();

			// Only the first argument is used, and any further arguments are ignored.
			if (args != null && args.Length >= 1)
			{
				imageFolderPath = args[0];
			}

			BarcodeTestRunner runner = new BarcodeTestRunner();
			Console.WriteLine(imageFolderPath);
			try
			{
				DirectoryInfo folder = new DirectoryInfo(imageFolderPath);

				ArrayList fileNames = new ArrayList();
				// A missing or unreadable folder throws here and lands in the catch below, so no
				// file is read.
				foreach (FileInfo fileInfo in folder.GetFiles("*.*"))
				{
					if (fileInfo.Name.CompareTo("Thumbs.db") != 0)
					{
						fileNames.Add(fileInfo.Name);
					}
				}
				for (int i = 0; i < fileNames.Count; i++)
				{
					runner.ReadFile((string)fileNames[i]);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			Console.WriteLine("Test Done: press ANY key to exit ... ");
			Console.Read();
		}

		private static void Initialize()
		{
		}


		private void ReadFile(string fileName)
		{
			// Errors are caught per file, so one bad image does not stop the rest of the run.
			try
			{
				Stopwatch s = Stopwatch.StartNew();
				Console.WriteLine("");
				Console.WriteLine("Start reading file: " + fileName);

				String[] result = BarcodeReader.read(Path.Combine(imageFolderPath, fileName), GetBarcodeType(fileName));
				if (result == null || result.Length == 0)
				{
					Console.WriteLine("Error! Cannot recognize the barcode.");
				}
				else
				{
					for (int i = 0; i < result.Length; i++)
					{
						Console.WriteLine("Result: " + result[i]);
					}
				}
				s.Stop();
				// Milliseconds divided by 1000.0 give seconds; for example, 1530 ms prints as
				// 1.53.
				Console.WriteLine("Duration: " + (s.ElapsedMilliseconds / 1000.0));
				Console.WriteLine("");
				Console.WriteLine("");
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		private int GetBarcodeType(string fileName)
		{
			// Prefix matching ignores case, so "upca_01.png" becomes "UPCA_01.PNG" and returns
			// UPCA. A name that matches no prefix falls back to CODE128.
			fileName = fileName.ToUpper();
			if (fileName.StartsWith("CODE128"))
				return BarcodeReader.CODE128;
			else if (fileName.StartsWith("EAN8"))
				return BarcodeReader.EAN8;
			else if (fileName.StartsWith("EAN13"))
				return BarcodeReader.EAN13;
			else if (fileName.StartsWith("UPCA"))
				return BarcodeReader.UPCA;
			else if (fileName.StartsWith("UPCE"))
				return BarcodeReader.UPCE;
			else if (fileName.StartsWith("CODE39EX"))
				return BarcodeReader.CODE39;
			else if (fileName.StartsWith("CODE39"))
				return BarcodeReader.CODE39;
			else if (fileName.StartsWith("INTERLEAVED25"))
				return BarcodeReader.INTERLEAVED25;
			else if (fileName.StartsWith("PDF417"))
				return BarcodeReader.PDF417;
			else
				return BarcodeReader.CODE128;
		}

		/// <summary>
		/// Default folder, replaced by the first command-line argument in Main before any file is
		/// read.
		/// </summary>
		public static String imageFolderPath = "E:\\Barcodes";

	}

}
