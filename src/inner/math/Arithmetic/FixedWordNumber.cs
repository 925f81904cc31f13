/*
 * Represents an unsigned integer as eight 16-bit words held in longs, word 0 most significant, and
 * offers parsing from decimal or hex text, hex printing, add, subtract, compare, multiply, and
 * divide or remainder by an int. Decimal parsing builds the value by repeated mul and add, and mul
 * sums its word products with add. Results stay within 128 bits: add and sub drop any carry or
 * borrow out of word 0, while mul prints an error and returns zero when a product would not fit.
 */
namespace OnBarcode.BarcodeReader.inner.math.Arithmetic
{
	using System;

	internal class FixedWordNumber
	{
		private static int WORD_COUNT = 8;
		private static int TYPE_INVALID = 0;
		private static int TYPE_DECIMAL = 1;
		private static int TYPE_HEX = 2;
		private int sign;
		private long[] words;

		public FixedWordNumber()
		{
			sign = 0;
			if (words == null)
			{
				words = new long[WORD_COUNT];
			}

			this.clear();
		}

		public FixedWordNumber(string str)
		{
			sign = 0;
			if (words == null)
			{
				words = new long[WORD_COUNT];
			}

			this.clear();

			if (str.Length == 0)
			{
				return;
			}

			int type = this.detectStringType(str);

			if (type == TYPE_INVALID)
			{
				return;
			}

			this.parseString(str, type);
		}

		public FixedWordNumber(string str, int sysType)
		{
			sign = 0;
			if (words == null)
			{
				words = new long[WORD_COUNT];
			}

			this.clear();

			if (str.Length == 0)
			{
				return;
			}

			int type = this.detectStringType(str);

			if (type == TYPE_INVALID)
			{
				return;
			}

			// Text containing hex letters is left as zero when decimal is requested; digit-only
			// text requested as hex is parsed as hex digits.
			if (type == TYPE_HEX && sysType == TYPE_DECIMAL)
			{
				return;
			}

			this.parseString(str, sysType);
		}

		public FixedWordNumber(long val)
		{
			sign = 0;
			if (words == null)
			{
				words = new long[WORD_COUNT];
			}

			this.clear();
			// Only the low 32 bits are kept: 0x12345 gives word 7 = 0x2345 and word 6 = 0x1.
			words[WORD_COUNT - 1] = val & 0xFFFFL;
			words[WORD_COUNT - 2] = val >> 16 & 0xFFFFL;
		}

		private void parseString(string text, int numberType)
		{
			text = text.ToUpper();

			if (numberType == TYPE_DECIMAL)
			{
				FixedWordNumber result = new FixedWordNumber();
				FixedWordNumber ten = new FixedWordNumber();

				ten.words[WORD_COUNT - 1] = 10L;

				for (int i = 0; i < text.Length; i++)
				{
					// Each character multiplies the running value by ten and adds its digit: "42"
					// gives 0 * 10 + 4 = 4, then 4 * 10 + 2 = 42.
					result = mul(result, ten);
					result = @add(result, new FixedWordNumber(text[i] - '0'));
				}

				for (int j = 0; j < WORD_COUNT; j++)
				{
					words[j] = result.words[j];
				}
			}
			else if (numberType == TYPE_HEX)
			{
				// Hex digits are read from the last character, four per word starting at the least
				// significant word: "1A2B3" gives word 7 = 0xA2B3 and word 6 = 0x1. Digits beyond
				// 32 are dropped once word 0 is filled.
				int fill = WORD_COUNT - 1;

				for (int i = 0; i < text.Length; i++)
				{
					int val = this.hexCharToValue(text[text.Length - i - 1]);

					words[fill] += val << (i%4 << 2);

					if (i%4 == 3)
					{
						if (fill == 0)
						{
							return;
						}

						fill--;
					}
				}
			}
		}

		private int hexCharToValue(char ch)
		{
			if (ch >= '0' && ch <= '9')
			{
				return ch - '0';
			}
			if (ch >= 'A' && ch <= 'F')
			{
				return ch - 'A' + 10;
			}
			if (ch >= 'a' && ch <= 'f')
			{
				return ch - 'A' + 10;
			}

			return 0;
		}

		private void clear()
		{
			for (int i = 0; i < WORD_COUNT; i++)
			{
				words[i] = 0L;
			}
		}

		private int detectStringType(string text)
		{
			int type = TYPE_DECIMAL;

			// Any non-digit makes the text hex, and any character outside 0-9, A-F and a-f makes
			// it invalid; empty text counts as decimal, but the constructors return before calling
			// this.
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];

				if (ch < '0' || ch > '9')
				{
					type = TYPE_HEX;

					if (ch < 'A' || (ch > 'F' && ch < 'a' || ch > 'f'))
					{
						return TYPE_INVALID;
					}
				}
			}
			return type;
		}

		public string toString()
		{
			string str = sign >= 0 ? "0x" : "-0x";

			for (int i = 0; i < WORD_COUNT; i++)
			{
				// Prints four hex digits per word from word 0 down, giving 32 digits after the
				// prefix; 48 and 65 are the codes of '0' and 'A'.
				long val = (words[i] & 0xF000) >> 12;
				str += (char) (val < 10L ? (char) (48L + val) : (char) (65L + val - 10L));
				val = (words[i] & 0xF00) >> 8;
				str += (char) (val < 10L ? (char) (48L + val) : (char) (65L + val - 10L));
				val = (words[i] & 0xF0) >> 4;
				str += (char) (val < 10L ? (char) (48L + val) : (char) (65L + val - 10L));
				val = words[i] & 0xF;
				str += (char) (val < 10L ? (char) (48L + val) : (char) (65L + val - 10L));
			}

			return str;
		}

		public static FixedWordNumber @add(FixedWordNumber num1, FixedWordNumber num2)
		{
			FixedWordNumber ret = new FixedWordNumber();
			long carry = 0;

			// Ripple carry from the least significant word; each sum stays below 2^17, so the
			// carry is 0 or 1, and a carry out of word 0 is lost.
			for (int i = WORD_COUNT - 1; i > 0; i--)
			{
				long sum = num1.words[i] + num2.words[i] + carry;
				ret.words[i] = sum & 0xFFFFL;
				carry = sum >> 16 & 0xFFFFL;
			}

			long sum2 = num1.words[0] + num2.words[0] + carry;
			ret.words[0] = sum2 & 0xFFFFL;

			return ret;
		}

		public static FixedWordNumber sub(FixedWordNumber num1, FixedWordNumber num2)
		{
			FixedWordNumber ret = new FixedWordNumber();
			long borrow = 0;

			for (int i = WORD_COUNT - 1; i > 0; i--)
			{
				long result = num1.words[i] - num2.words[i] - borrow;
				// A negative difference borrows 65536 from the next word; a borrow out of word 0
				// is lost, so a smaller value minus a larger one wraps instead of going negative.
				ret.words[i] = (result >= 0L) ? result : result + 65536L;
				borrow = (result >= 0L) ? 0 : 1;
			}

			long result1 = num1.words[0] - num2.words[0] - borrow;
			ret.words[0] = (result1 >= 0L) ? result1 : result1 + 65536L;

			return ret;
		}

		public static int compare(FixedWordNumber num1, FixedWordNumber num2)
		{
			// Unsigned comparison from the most significant word; returns 1, -1 or 0.
			for (int i = 0; i < WORD_COUNT; i++)
			{
				if (num1.words[i] > num2.words[i])
				{
					return 1;
				}
				if (num1.words[i] < num2.words[i])
				{
					return -1;
				}
			}

			return 0;
		}

		public static FixedWordNumber mul(FixedWordNumber num1, FixedWordNumber num2)
		{
			FixedWordNumber retVal = new FixedWordNumber();

			for (int i = 0; i < WORD_COUNT; i++)
			{
				if (num1.words[i] != 0L)
				{
					for (int j = 0; j < WORD_COUNT; j++)
					{
						if (num2.words[j] != 0L)
						{
							// Word i has weight 2^(16 * (7 - i)), so a product of words i and j
							// lands at word i + j - 7; i + j below 7 would fall above word 0 and
							// is treated as overflow.
							if (i + j < WORD_COUNT - 1)
							{
								Console.Error.WriteLine("ERROR: number out of range! - " + i + ", " + j);

								return new FixedWordNumber();
							}

							FixedWordNumber part = new FixedWordNumber();
							long product = num1.words[i]*num2.words[j];

							// Low 16 bits go to word i + j - 7 and high bits to i + j - 8; at i +
							// j = 7 there is no higher word, so a product above 65535 overflows.
							// Example: least significant words 0x100 and 0x200 give 0x20000,
							// storing 0 in word 7 and 2 in word 6.
							part.words[i + j - (WORD_COUNT - 1)] = product & 0xFFFFL;

							if (i + j < WORD_COUNT)
							{
								if (product > 65535L)
								{
									Console.Error.WriteLine("ERROR: number out of range! - " + i + ", " + j);

									return new FixedWordNumber();
								}
							}

							if (i + j >= WORD_COUNT)
							{
								part.words[i + j - WORD_COUNT] = product >> 16 & 0xFFFFL;
							}
							retVal = @add(retVal, part);
						}
					}
				}
			}

			return retVal;
		}

		public static FixedWordNumber div(FixedWordNumber num1, int num2)
		{
			FixedWordNumber ret = new FixedWordNumber();

			int carry = 0;

			// Long division from the most significant word, carrying each remainder into the next
			// word's upper bits; num2 must be non-zero or the division throws.
			for (int i = 0; i < WORD_COUNT; i++)
			{
				int cnum = (int) (num1.words[i] & 0xFFFFL) + (carry << 16);

				ret.words[i] = cnum/num2;
				carry = cnum%num2;
			}

			return ret;
		}

		public static int mod(FixedWordNumber num1, int num2)
		{
			FixedWordNumber ret = new FixedWordNumber();

			int carry = 0;

			for (int i = 0; i < WORD_COUNT; i++)
			{
				int cnum = (int) (num1.words[i] & 0xFFFFL) + (carry << 16);

				ret.words[i] = cnum/num2;
				carry = cnum%num2;
			}

			// Only the final remainder is returned: 65536 (word 6 = 1) mod 10 leaves remainder 1
			// after word 6, then 65536 % 10 = 6 after word 7.
			return carry;
		}

		public int getInt(int idx)
		{
			// Word 0 is the most significant of the eight.
			return (int) (words[idx] & 0xFFFFL);
		}
	}
}
