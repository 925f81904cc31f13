/*
 * Decodes text-compaction codewords into character codes. Each codeword is split into two base-30
 * values, which drive a state machine with four sub-modes: Alpha for upper case, Lower, Mixed for
 * digits and symbols, and Punctuation. A latch changes the mode until the next switch. A shift
 * sets shift and saves previousMode, so the prior mode returns after one character. Decoding
 * starts in Alpha, returns ints rather than chars, and yields null on any value above 29.
 */
using System.Collections;

namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417.c
{
	internal class TextDecoder
	{

		/// <summary>
		/// The mode values are distinct bit flags, but decode only tests them for equality.
		/// </summary>
		private static int ModeAlpha = 1;
		private static int ModeLower = 2;
		private static int ModeMixed = 4;
		private static int ModePunctuation = 8;
		/// <summary>
		/// These are character codes and latch/shift markers used in CharacterTable; the markers
		/// start at 257, so they cannot clash with a byte-sized character code.
		/// </summary>
		private static int Tab = 9;
		private static int LineFeed = 10;
		private static int CarriageReturn = 13;
		private static int AlphaLatch = 257;
		private static int AlphaShift = 258;
		private static int LowerLatch = 259;
		private static int MixedLatch = 260;
		private static int PunctuationLatch = 261;
		private static int PunctuationShift = 262;
		private static int MaxSubModeValue = 29;

		/// <summary>
		/// There is one row per sub-mode, in the order Alpha, Lower, Mixed, Punctuation, with 30
		/// entries for the sub-mode values 0 to 29.
		/// </summary>
		private static int[][] CharacterTable = new int[][]
		{
			new int[] {65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 32, LowerLatch, MixedLatch, PunctuationShift},
			new int[] {97, 98, 99, 100, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120, 121, 122, 32, AlphaShift, MixedLatch, PunctuationShift},
			new int[] {48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 38, CarriageReturn, Tab, 44, 58, 35, 45, 46, 36, 47, 43, 37, 42, 61, 94, PunctuationLatch, 32, LowerLatch, AlphaLatch, PunctuationShift},
			new int[] {59, 60, 62, 64, 91, 92, 93, 95, 96, 126, 33, CarriageReturn, Tab, 44, 58, LineFeed, 45, 46, 36, 47, 34, 124, 42, 40, 41, 63, 123, 125, 39, AlphaLatch}
		};

		public static ArrayList decode(int[] data, int startIdx, int stopIdx)
		{
			int dataSize = stopIdx - startIdx + 1;
			// The high value (codeword / 30) comes first. For example, codeword 817 becomes 27
			// then 7, which in Alpha latches to Lower and then yields 7 + 97, the code of 'h'.
			int[] dataValue = new int[dataSize * 2];
			for (int i = startIdx; i <= stopIdx; i++)
			{
				dataValue[(i - startIdx) * 2] = data[i] / 30;
				dataValue[(i - startIdx) * 2 + 1] = data[i] % 30;
			}

			ArrayList result = new ArrayList();
			int mode = ModeAlpha; //begin with Alpha Code 
			bool shift = false; //Indicate one character shift 
			int previousMode = ModeAlpha;

			for (int i = 0; i < dataValue.Length; i++)
			{
				int current = dataValue[i];
				// A codeword of 900 or more yields a high value above 29 and aborts the whole
				// decode.
				if (current > 29)
				{
					return null;
				}
				if (mode == ModeAlpha)
				{
					// Here 27 latches to Lower and 28 latches to Mixed, while 29 is only a
					// one-character shift to Punctuation.
					if (current == 27)
					{
						mode = ModeLower;
					}
					else if (current == 28)
					{
						mode = ModeMixed;
					}
					else if (current == 29)
					{
						previousMode = mode;
						mode = ModePunctuation;
						shift = true;
					}
					else if (current < 26)
					{
						result.Add(current + 65);
						// Ends a one-character shift into Alpha and restores the mode saved in
						// previousMode.
						if (shift)
						{
							shift = false;
							mode = previousMode;
						}
					}
					else if (current == 26)
					{
						result.Add(0x20);
						if (shift)
						{
							shift = false;
							mode = previousMode;
						}
					}
				}
				else if (mode == ModeLower)
				{
					if (current == 27) //Shift 
					{
						previousMode = mode;
						mode = ModeAlpha;
						shift = true;
					}
					else if (current == 28)
					{
						mode = ModeMixed; //switch to Mixed 
					}
					else if (current == 29)
					{
						previousMode = mode;
						mode = ModePunctuation;
						shift = true;
					}
					else if (current < 26)
					{
						// Lower mode never checks shift, because only Alpha and Punctuation are
						// shift targets.
						result.Add(current + 97);
					}
					else if (current == 26)
					{
						result.Add(0x20);
					}
				}
				else if (mode == ModeMixed) //Mixed 
				{
					if (current == 27)
					{
						mode = ModeLower;
					}
					else if (current == 28)
					{
						mode = ModeAlpha;
					}
					else if (current == 29)
					{
						previousMode = mode;
						mode = ModePunctuation;
						shift = true;
					}
					else if (current == 25)
					{
						// Unlike 29, the value 25 latches to Punctuation, which then lasts until a
						// 29 moves to Alpha.
						mode = ModePunctuation;
					}
					else if (current < 10)
					{
						// For example, codeword 841 splits into 28 and 1; in Alpha this latches to
						// Mixed and then emits 49, the code of '1'.
						result.Add(current + 48); //numerical [0-9]
					}
					else if (current == 10)
					{
						result.Add(0x26);
					}
					else if (current == 11)
					{
						result.Add(0x0D);
					}
					else if (current == 12)
					{
						result.Add(0x09);
					}
					else if (current == 13)
					{
						result.Add(44);
					}
					else if (current == 14)
					{
						result.Add(0x3A);
					}
					else if (current == 15)
					{
						result.Add(0x23);
					}
					else if (current == 16)
					{
						result.Add(0x2D);
					}
					else if (current == 17)
					{
						result.Add(46);
					}
					else if (current == 18)
					{
						result.Add(0x24);
					}
					else if (current == 19)
					{
						result.Add(0x2F);
					}
					else if (current == 20)
					{
						result.Add(0x2B);
					}
					else if (current == 21)
					{
						result.Add(0x25);
					}
					else if (current == 22)
					{
						result.Add(0x2A);
					}
					else if (current == 23)
					{
						result.Add(61);
					}
					else if (current == 24)
					{
						result.Add(0x5E);
					}
					else if (current == 26)
					{
						result.Add(0x20);
					}
				}
				else if (mode == ModePunctuation) //Punctuation 
				{
					// A 29 here always moves to Alpha, even during a shift, rather than going back
					// to previousMode.
					if (current == 29)
					{ //Return to Alpha Code 
						mode = ModeAlpha;
						shift = false;
					}
					else
					{
						if (current == 0)
						{
							result.Add(59);
						}
						else if (current == 1)
						{
							result.Add(60);
						}
						else if (current == 2)
						{
							result.Add(62);
						}
						else if (current == 3)
						{
							result.Add(64);
						}
						else if (current == 4)
						{
							result.Add(91);
						}
						else if (current == 5)
						{
							result.Add(92);
						}
						else if (current == 6)
						{
							result.Add(93);
						}
						else if (current == 7)
						{
							result.Add(95);
						}
						else if (current == 8)
						{
							result.Add(96);
						}
						else if (current == 9)
						{
							result.Add(126);
						}
						else if (current == 10)
						{
							result.Add(33);
						}
						else if (current == 11)
						{
							result.Add(0x0D);
						}
						else if (current == 12)
						{
							result.Add(0x09);
						}
						else if (current == 13)
						{
							result.Add(0x2c);
						}
						else if (current == 14)
						{
							result.Add(0x3A);
						}
						else if (current == 15)
						{
							result.Add(0x0A);
						}
						else if (current == 16)
						{
							result.Add(0x2D);
						}
						else if (current == 17)
						{
							result.Add(0x2E);
						}
						else if (current == 18)
						{
							result.Add(0x24);
						}
						else if (current == 19)
						{
							result.Add(0x2F);
						}
						else if (current == 20)
						{
							result.Add(0x22);
						}
						else if (current == 21)
						{
							result.Add(0x7C);
						}
						else if (current == 22)
						{
							result.Add(0x2A);
						}
						else if (current == 23)
						{
							result.Add(0x28);
						}
						else if (current == 24)
						{
							result.Add(0x29);
						}
						else if (current == 25)
						{
							result.Add(0x3F);
						}
						else if (current == 26)
						{
							result.Add(0x7B);
						}
						else if (current == 27)
						{
							result.Add(0x7D);
						}
						else if (current == 28)
						{
							result.Add(39);
						}
						// After one punctuation character, a shift restores previousMode, while a
						// latch stays in Punctuation.
						if (shift)
						{
							shift = false;
							mode = previousMode;
						}
					}
				}
			}
			// A latch or shift as the final value adds nothing to the result.
			return result;
		}
	}

}
