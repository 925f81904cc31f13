using System;
namespace OnBarcode.BarcodeReader.inner.math.Arithmetic
{
	/// <summary>
	/// some basic math operations with high bit integer
	/// </summary>
	class BigNumber
	{
		/// <summary>
		/// sign of the number
		/// </summary>
		private int sign;
		/// <summary>
		/// 16-bit words, the last one is the lowest
		/// </summary>
		private long[] num;
		/// <summary>
		/// A value is 16 words of 16 bits, with num[0] most significant: 256 bits in all. Add, sub
		/// and mul keep only those bits.
		/// </summary>
		private static int marr_size = 16;
		/// <summary>
		/// types of input string
		/// </summary>
		private static int errorType = 0;
		private static int sys10Type = 1;
		private static int sys16Type = 2;
		public BigNumber()
		{
			sign = 0;
			if (num == null)
			{
				num = new long[marr_size];
			}
			clear();
		}
		/// <summary>
		/// input value string
		/// </summary>
		public BigNumber(System.String str)
		{
			sign = 0;
			if (num == null)
			{
				num = new long[marr_size];
			}
			clear();
			//uninitialized   
			int type;

			// An empty or invalid string leaves the value 0.
			if (str.Length == 0)
				return;
			// input a empty string the return value is 0
			// check the type  
			type = checkType(str);
			if (type == errorType)
				return;
			convert(str, type);
		}
		/// <summary>
		/// input value string & type of input string
		/// </summary>
		public BigNumber(System.String str, int sysType)
		{
			sign = 0;
			if (num == null)
			{
				num = new long[marr_size];
			}
			clear();
			//uninitialized   
			int type;

			if (str.Length == 0)
				return;
			// input a empty string the return value is 0
			// check the type  
			type = checkType(str);
			if (type == errorType)
				return;
			// A string holding hex letters leaves the value 0 when decimal is requested.
			if (type == sys16Type && sysType == sys10Type)
				return;
			convert(str, sysType);
		}
		/// <summary>
		/// input a long integer
		/// </summary>
		public BigNumber(long val)
		{
			sign = 0;
			if (num == null)
			{
				num = new long[marr_size];
			}
			clear();
			// Only the low 32 bits of val are kept, and sign stays 0. For example, 0x12345 gives
			// num[15]=0x2345 and num[14]=0x1.
			num[marr_size - 1] = val & 0xffffL;
			num[marr_size - 2] = val >> 16 & 0xffffL;
		}
		private void convert(System.String str, int sysType)
		{
			str = str.ToUpper();
			// convert str to 10 system
			if (sysType == sys10Type)
			{
				BigNumber result = new BigNumber(); // result
				BigNumber t10 = new BigNumber(); // unit
				t10.num[marr_size - 1] = 10;

				// Multiply by ten, then add the digit. For "42", the result is 4 and then
				// 4*10+2=42.
				for (int i = 0; i < str.Length; i++)
				{
					result = mul(result, t10);
					result = add(result, new BigNumber(str[i] - '0'));
				}

				for (int i = 0; i < marr_size; i++)
				{
					num[i] = result.num[i];
				}
				return;
			}

			//sys16_type 16 system        
			if (sysType == sys16Type)
			{
				int wordIndex = marr_size - 1;
				// Digits are read from the right, four per word. For example, "12345" gives
				// num[15]=0x2345 and num[14]=0x1. Digits beyond the 64th are dropped.
				for (int i = 0; i < str.Length; i++)
				{
					int digit = charToDigit(str[str.Length - i - 1]);
					num[wordIndex] += digit << (i % 4) * 4;
					if (i % 4 == 3)
					{
						if (wordIndex == 0)
						{
							return;
						}
						wordIndex--;
					}
				}
				return;
			}

		}
		/// <summary>
		/// convert a char c to it's equivalent digit
		/// </summary>
		private int charToDigit(char c)
		{
			if (c >= '0' && c <= '9')
			{
				return c - '0';
			}
			else if (c >= 'A' && c <= 'F')
			{
				return c - 'A' + 10;
			}
			else if (c >= 'a' && c <= 'f')
			{
				return c - 'A' + 10;
			}
			return 0;
		}
		/// <summary>
		/// Initialize value 
		/// </summary>
		private void clear()
		{
			for (int i = 0; i < marr_size; i++)
			{
				num[i] = 0L;
			}
		}
		/// <summary>
		/// check the type of input string : decimal, hexadecimal or error
		/// </summary>
		private int checkType(System.String str)
		{
			// Only decimal digits means decimal. Any letter A-F or a-f means hex. Anything else,
			// including a leading '-', is an error.
			int type = sys10Type;
			for (int i = 0; i < str.Length; i++)
			{
				char ch = str[i];
				if (ch < '0' || ch > '9')
				{
					type = sys16Type;
					if (ch < 'A' || (ch > 'F' && ch < 'a') || ch > 'f')
					{
						return errorType;
					}
				}
			}
			return type;
		}
		/// <summary>
		/// output as a hex-string
		/// </summary>
		public System.String toString()
		{
			// Always prints 64 hex digits, leading zeros included. The minus prefix appears only
			// when sign is negative.
			System.String sHexStr = sign >= 0?"0x":"-0x";

			for (int i = 0; i < marr_size; i++)
			{
				long temp;
				temp = (num[i] & 0xf000) >>12;
				sHexStr += (char) (temp < 10?(char) ('0' + temp):(char) ('A' + temp - 10));
				temp = (num[i] & 0x0f00) >> 8;
				sHexStr += (char) (temp < 10?(char) ('0' + temp):(char) ('A' + temp - 10));
				temp = (num[i] & 0x00f0) >> 4;
				sHexStr += (char) (temp < 10?(char) ('0' + temp):(char) ('A' + temp - 10));
				temp = (num[i] & 0x000f);
				sHexStr += (char) (temp < 10?(char) ('0' + temp):(char) ('A' + temp - 10));
			}
			return sHexStr;
		}
		/// <summary>
		/// num1 + num2
		/// </summary>
		public static BigNumber add(BigNumber num1, BigNumber num2)
		{
			// calculate two bottom
			BigNumber result = new BigNumber();
			long carry = 0;
			// The carry moves from the low word upward. A carry out of num[0] is dropped, so the
			// sum wraps at 2^256.
			for (int i = marr_size - 1; i > 0; i--)
			{
				long dSum = num1.num[i] + num2.num[i] + carry;
				result.num[i] = (dSum & 0xffff);
				carry = (dSum >> 16) & 0xffff;
			}
			long dTopSum = num1.num[0] + num2.num[0] + carry;
			result.num[0] = (dTopSum & 0xffff);
			return result;
		}
		/// <summary>
		/// num1 - num2
		/// </summary>
		public static BigNumber sub(BigNumber num1, BigNumber num2)
		{
			// calculate two bottom
			BigNumber result = new BigNumber();
			long borrow = 0;
			// When num2 exceeds num1, the result wraps at 2^256 and the sign is not set.
			for (int i = marr_size - 1; i > 0; i--)
			{
				long dSum = num1.num[i] - num2.num[i] - borrow;
				result.num[i] = dSum >= 0?dSum:dSum + 65536;
				borrow = dSum >= 0?0:1;
			}
			long dTopSum = num1.num[0] - num2.num[0] - borrow;
			result.num[0] = dTopSum >= 0?dTopSum:dTopSum + 65536;
			return result;
		}
		/// <summary>
		/// compare M and N, if M > N return 1, if M < N return -1, if m = n return 0
		/// </summary>
		public static int compare(BigNumber num1, BigNumber num2)
		{
			// Compares magnitudes from the most significant word; sign is not consulted.
			for (int i = 0; i < marr_size; i++)
			{
				if (num1.num[i] > num2.num[i])
					return 1;
				if (num1.num[i] < num2.num[i])
					return - 1;
			}
			return 0;
		}
		/// <summary>
		/// num1 * num2
		/// </summary>
		public static BigNumber mul(BigNumber num1, BigNumber num2)
		{
			BigNumber result = new BigNumber();

			for (int i = 0; i < marr_size; i++)
			{
				if (num1.num[i] == 0)
					continue;
				for (int j = 0; j < marr_size; j++)
				{
					if (num2.num[j] == 0)
						continue;
					// Word i weighs 2^(16*(15-i)), so the product of words i and j belongs at
					// index i+j-15. Below that index it would pass 256 bits, and zero is returned.
					if (i + j < marr_size - 1)
					{
						System.Console.Error.WriteLine("ERROR: number out of range! - " + i + ", " + j);
						return new BigNumber();
					}
					// partial product placed at word (idx1 + idx2)
					long dSum = num1.num[i] * num2.num[j];
					BigNumber part = new BigNumber();
					part.num[i + j - (marr_size - 1)] = dSum & 0xffff;
					// At i+j == 15 the product lands in num[0]. A high half there would pass the
					// top word, so zero is returned.
					if (i + j < marr_size && dSum > 0xffffL)
					{
						System.Console.Error.WriteLine("ERROR: number out of range! - " + i + ", " + j);
						return new BigNumber();
					}
					if (i + j >= marr_size)
						part.num[i + j - marr_size] = ((dSum >> 16) & 0xffff);
					result = add(result, part);
				}
			}
			return result;
		}
		/// <summary>
		/// num1 / num2
		/// </summary>
		public static BigNumber div(BigNumber num1, int num2)
		{
			// Long division from the top word, with the remainder carried into the next word.
			// Since n is an int, num2 must be at most 32768. A num2 of 0 throws
			// DivideByZeroException.
			BigNumber result = new BigNumber();

			int remain = 0;
			for (int i = 0; i < marr_size; i++)
			{
				int n = (int) (num1.num[i] & 0xffff) + (remain << 16); // n = 16-bit number + remain * 2^16
				result.num[i] = n / num2;
				remain = n % num2;
			}
			return result;
		}
		/// <summary>
		/// num1 % num2
		/// </summary>
		public static int mod(BigNumber num1, int num2)
		{
			// Same walk as div, keeping only the final remainder.
			BigNumber result = new BigNumber();
			int remain = 0;
			for (int i = 0; i < marr_size; i++)
			{
				int n = (int) (num1.num[i] & 0xffff) + (remain << 16); // n = 16-bit number + remain * 2^16
				result.num[i] = n / num2;
				remain = n % num2;
			}
			return remain;
		}
		/// <summary>
		/// returns the 16-bit long integer num[idx] in bn
		/// </summary>
		public int getInt(int idx)
		{
			// The cast binds before the mask, so this returns the low 16 bits of the word.
			return (int) num[idx] & 0xffff;
		}
	}
}
