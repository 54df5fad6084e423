using System;
using System.Collections;
using System.Text;

namespace AlleLio.Base
{
	/// <summary>
	/// Static helpers that convert, compare, search and slice byte arrays.
	/// </summary>
	public class XiBinary
	{
		/// <summary>
		/// To hex string.
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		/// <returns></returns>
		public static string ToHexString(byte[] bytes)
		{
			return ToHexString(bytes, string.Empty);
		}

		/// <summary>
		/// To hex string.
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		/// <param name="space">The space.</param>
		/// <returns></returns>
		public static string ToHexString(byte[] bytes, string space)
		{
			if (bytes == null)
			{
				throw new ArgumentNullException("bytes");
			}
			StringBuilder builder = new StringBuilder();
			bool first = true;
			foreach (byte bt in bytes)
			{
				if (!first)
				{
					// The separator goes only between bytes; null or empty means none. Example:
					// {0x0A, 0xFF} with " " gives "0a ff".
					if (space != null && space != string.Empty)
					{
						builder.Append(space);
					}
				}
				else
				{
					first = false;
				}
				// 2 chars per byte
				builder.Append(Convert.ToString(bt, 16).PadLeft(2, '0'));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Froms the hex string.
		/// </summary>
		/// <param name="hexString">The hex string.</param>
		/// <returns></returns>
		public static byte[] FromHexString(string hexString)
		{
			if (hexString == null || hexString.Length == 0)
			{
				return new byte[0];
			}
			int digits = hexString.Length;
			// Rejects odd lengths: for 5 digits, 5/2 is 2 but 6/2 is 3. Any non-hex pair throws
			// FormatException.
			if (digits / 2 != (digits + 1) / 2)
			{
				throw new Exception("hexString not valid!");
			}
			digits /= 2;
			byte[] bytes = new byte[digits];
			for (int i = 0; i < digits; i++)
			{
				bytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
			}
			return bytes;
		}

		/// <summary>
		/// Converts an byte array to a oct string. Each byte represented by 4 characters
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public static string ToOctString(byte[] bytes)
		{
			return ToOctString(bytes, string.Empty);
		}
		
		/// <summary>
		/// Converts an byte array to a oct string. Each byte represented by 4 characters and
		/// seperated by the specified string
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="space"></param>
		/// <returns></returns>
		public static string ToOctString(byte[] bytes, string space)
		{
			// Each byte is written as 4 octal digits. Example: 255 gives "0377" and 8 gives
			// "0010".
			if (bytes == null)
			{
				throw new ArgumentNullException("bytes");
			}
			StringBuilder builder = new StringBuilder();
			bool first = true;
			foreach (byte bt in bytes)
			{
				if (!first)
				{
					if (space != null && space != string.Empty)
					{
						builder.Append(space);
					}
				}
				else
				{
					first = false;
				}
				// 4 chars per byte
				builder.Append(Convert.ToString(bt, 8).PadLeft(4, '0'));
			}
			return builder.ToString();
		}

		public static byte[] FromOctString(string octString)
		{
			if (octString == null || octString.Length == 0)
			{
				return new byte[0];
			}
			int digits = octString.Length;
			if (digits / 4 != (digits + 3) / 4)
			{
				throw new Exception("octString not valid!");
			}
			digits /= 4;
			byte[] bytes = new byte[digits];
			for (int i = 0; i < digits; i++)
			{
				// Each 4-character group is one byte; a group above 0377 throws OverflowException.
				bytes[i] = Convert.ToByte(octString.Substring(i * 4, 4), 8);
			}
			return bytes;
		}

		/// <summary>
		/// Determines whether the specified byte arrays are equal.
		/// </summary>
		/// <param name="a">First byte array.</param>
		/// <param name="b">Second byte array.</param>
		/// <returns>
		/// 	<c>true</c> if the specified byte arrays are equal; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsEqual(byte [] a, byte [] b)
		{
			// Two nulls are equal. A null never equals an array, even an empty one.
			if (a == null)
			{
				return b == null;
			}
			if (b == null)
			{
				return a == null;
			}			
			if (a.Length != b.Length)
			{
				return false;
			}
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Returns the bytes from 'from' to 'to', both included.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		public static byte [] SubSet(byte [] a, long from, long to)
		{
			// The range is inclusive. A reversed range, or a start past the end, gives an empty
			// array, and an end past the array is clamped. Example: {1,2,3} from 1 to 9 gives
			// {2,3}.
			if (to < from || a.GetUpperBound(0) < from)
			{
				return new byte[0];
			}
			// A negative start throws.
			if (a.GetLowerBound(0) > from)
			{
				throw new Exception("'from' must be within the boundaries!");
			}
			if (a.GetUpperBound(0) < to)
			{
				to = a.GetUpperBound(0);
			}
			byte [] result = new byte[to - from + 1];
			Array.Copy(a, from, result, 0, to - from + 1);
			return result;
		}

		/// <summary>
		/// Converts from left
		/// </summary>
		/// <param name="binary">The binary.</param>
		/// <param name="cutBits">The number of bits to be cut, if != 0</param> 
		/// <returns></returns>
		public static string ToBitString(byte [] binary, byte cutBits)
		{
			// Each byte gives 8 bits, most significant first, and cutBits characters are dropped
			// from the end. Example: {0xA0} with 4 gives "1010".
			if (binary == null || binary.Length == 0)
			{
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder();
			foreach(byte b in binary)
			{
				builder.Append(Convert.ToString(b, 2).PadLeft(8, '0')); 
			}						
			return builder.ToString(0, builder.Length - cutBits);
		}

		/// <summary>
		/// Converts a byte array to a bool array
		/// </summary>
		/// <param name="binary"></param>
		/// <param name="cutBits">The number of bits to be cut, if != 0</param> 
		/// <returns></returns>
		public static bool [] ToBoolArray(byte [] binary, byte cutBits)
		{
			// cutBits trims only the last byte, so it must stay below 8.
			if ( cutBits > 7 ) 
				throw new Exception("cutBits must be below 8");
			
			if (binary == null || binary.Length == 0)
			{
				return new bool[0];
			}
			
			bool [] result = new bool[binary.Length * 8 - cutBits];
			byte bits = 0;
			for (int i = 0; i < binary.Length; i++)
			{
				// Only the last byte is shortened; its lowest cutBits bits are dropped.
				if ( i == binary.Length - 1 )
				{
					bits = cutBits;
				}
				for (int j = 0; j < 8 - bits; j++)
				{
					// 128 >> j picks the bits from most significant to least.
					result[i*8+j] = (binary[i] & (byte)(128 >> j)) > 0;
				}				
			}			
			return result;
		}

		/// <summary>
		/// Determines whether the specified data contains text.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="text">The text.</param>
		/// <returns>
		/// 	<c>true</c> if the specified data contains text; otherwise, <c>false</c>.
		/// </returns>
		public static bool Contains(byte [] data, string text)
		{			
			if (FirstIndexOf(data, text) != -1)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// First index of.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		public static long FirstIndexOf(byte [] data, string text)
		{
			return FirstIndexOf(data, text, 0);
		}

		/// <summary>
		/// Text is matched as ASCII bytes, with non-ASCII characters turned into '?'. Unlike the
		/// byte[] overload, whitespace in data is skipped while matching.
		/// </summary>
		public static long FirstIndexOf(byte [] data, string text, long offset)
		{						
			byte [] toFind = System.Text.Encoding.ASCII.GetBytes(text);
			return FirstIndexOfIgnoreWhitespace(data, toFind, offset);
		}

		public static long FirstIndexOf(byte [] data, byte [] toFind, long offset)
		{
			if (data != null && toFind != null)
			{
				for (long j = offset; j <= data.Length-toFind.Length; j++)
				{
					long i = 0;
					bool isNotEqual = true;
					do
					{
						// isNotEqual stays true while the bytes match. It is still true at the end
						// only for a full match.
						if (data[j+i] != toFind[i++])
							isNotEqual = false;
					} while ( isNotEqual && i < toFind.Length );
					
					if (isNotEqual)
					{
						return j;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Whitespace in data is skipped before each compared byte, so "a b" in data matches "ab".
		/// toFind is compared byte for byte.
		/// </summary>
		public static long FirstIndexOfIgnoreWhitespace(byte [] data, byte [] toFind, long offset)
		{
			if (data != null && toFind != null)
			{
				for (long j = offset; j <= data.Length-toFind.Length; j++)
				{
					bool isNotEqual = true;
					bool eofsearchtext = false;
					long i = j;
					long n = 0;
					do
					{
						i = MoveToNonWhitespace(data, i, out eofsearchtext);
						
						if (eofsearchtext)
						{
							isNotEqual = false;
							break;
						}

						if (data[i++] != toFind[n++])
							isNotEqual = false;
					} while ( isNotEqual && n < toFind.Length );
					
					if (isNotEqual)
					{
						// Returns the first non-whitespace position at or after j, which is where
						// the match really starts.
						return MoveToNonWhitespace(data, j, out eofsearchtext);
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Whitespace here means NUL, tab, line feed, form feed, carriage return and space.
		/// </summary>
		private static bool IsWhiteSpace(byte bt)
		{
			switch (bt)
			{
				case 0x00:
				case 0x09:
				case 0x0A:
				case 0x0C:
				case 0x0D:
				case 0x20:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Stops at the first non-whitespace byte. If whitespace runs to the end, it returns
		/// array.Length and sets endOfArray, as it does for pos at array.Length.
		/// </summary>
		private static long MoveToNonWhitespace(byte [] array, long pos, out bool endOfArray)
		{			
			// A match that reaches past the last byte has reached the end as well.
			if (pos == array.Length)
			{
				endOfArray = true;
				return pos;
			}
			while (IsWhiteSpace(array[pos]))
			{
				pos++;
				// pos = array.Length-1 should not be a whitespace and so the search is over
				if (pos == array.Length)
				{
					endOfArray = true;
					return pos;
				}
			}
			endOfArray = false;			
			return pos;
		}
		
		/// <summary>
		/// The backward twin: when whitespace reaches the start, it returns -1 and sets endOfArray.
		/// </summary>
		private static long MoveBackToNonWhitespace(byte [] array, long pos, out bool endOfArray)
		{			
			if (pos == -1)
			{
				endOfArray = true;
				return pos;
			}
			while (IsWhiteSpace(array[pos]))
			{
				pos--;
				if (pos == -1)
				{
					endOfArray = true;
					return pos;
				}
			}
			endOfArray = false;			
			return pos;
		}

		public static long LastIndexOf(byte [] data, string text)
		{
			byte [] toFind = System.Text.Encoding.ASCII.GetBytes(text);
			return LastIndexOf(data, toFind);
		}

		public static long LastIndexOf(byte [] data, string text, long backOffset)
		{
			byte [] toFind = System.Text.Encoding.ASCII.GetBytes(text);
			return LastIndexOfIgnoreWhiteSpace(data, toFind, backOffset);
		}

		public static long LastIndexOf(byte [] data, byte [] toFind)
		{
			// Searches backwards from the last byte, skipping whitespace.
			return LastIndexOfIgnoreWhiteSpace(data, toFind, data.Length - 1);
		}

		public static long LastIndexOfIgnoreWhiteSpace(byte [] data, byte [] toFind, long backOffset)
		{			
			for (long j = backOffset; j >= toFind.Length - 1; j--)
			{
				bool isNotEqual = true;
				bool eofsearchtext = false;
				long n = j;
				long i = toFind.Length - 1;
				do
				{
					n = MoveBackToNonWhitespace(data, n, out eofsearchtext);
						
					if (eofsearchtext)
					{
						isNotEqual = false;
						break;
					}

					if (data[n--] != toFind[i--])
						isNotEqual = false;
				} while ( isNotEqual && i >= 0 );
					
				if (isNotEqual)
				{
					// Returns the position of the match's last non-whitespace byte, not its start.
					return MoveBackToNonWhitespace( data, j, out eofsearchtext);
				}
			}
			return -1;
		}

		/// <summary>
		/// Exact backward match with no whitespace skipping. The returned index is that of the
		/// match's last byte.
		/// </summary>
		public static long LastIndexOf(byte [] data, byte [] toFind, long backOffset)
		{
			for (long j = backOffset; j >= toFind.Length - 1; j--)
			{
				long i = 0;
				bool isNotEqual = true;
				do
				{
					if (data[j-i] != toFind[toFind.Length-1-i++])
						isNotEqual = false;
				} while ( isNotEqual && i < toFind.Length );
					
				if (isNotEqual)
				{
					return j;
				}
			}
			return -1;
		}

		/// <summary>
		/// Xors the specified data1.
		/// </summary>
		/// <param name="data1">The data1.</param>
		/// <param name="offset1">The offset1.</param>
		/// <param name="data2">The data2.</param>
		/// <param name="offset2">The offset2.</param>
		/// <param name="length">The length.</param>
		/// <returns></returns>
		public static byte [] Xor(byte [] data1, int offset1, byte [] data2, int offset2, int length)
		{
			// All arguments are checked before any byte is combined. Example: {1,2,3} at offset 1
			// with {7,7} at 0 and length 2 gives {5,4}.
			if (length <= 0)
			{
				throw new ArgumentOutOfRangeException("length", "length must be bigger 0");
			}
			if (data1 == null)
			{
				throw new ArgumentNullException("data1");
			}
			if (data2 == null)
			{
				throw new ArgumentNullException("data2");
			}
			if (offset1 < 0)
			{
				throw new ArgumentOutOfRangeException("offset1", "offset1 has to be bigger or equal to 0");
			}
			if (offset2 < 0)
			{
				throw new ArgumentOutOfRangeException("offset2", "offset2 has to be bigger or equal to 0");
			}
			if (data1.GetLowerBound(0) > offset1 || data1.GetUpperBound(0) < offset1 + length - 1)
			{
				throw new ArgumentOutOfRangeException("data1", "array elements index not available");
			}
			if (data2.GetLowerBound(0) > offset2 || data2.GetUpperBound(0) < offset2 + length - 1)
			{
				throw new ArgumentOutOfRangeException("data2", "array elements index not available");
			}
			byte [] result = new byte [length];
			for (int i = 0; i < length; i++)
			{
				result[i] = (byte)(data1[i+offset1] ^ data2[i+offset2]);
			}
			return result;
		}		

		/// <summary>
		/// Splits the specified encryption dictionary.
		/// </summary>
		/// <param name="encryptionDictionary">The encryption dictionary.</param>
		/// <param name="splitter">The splitter.</param>
		/// <returns></returns>
		public static byte[][] Split(byte[] encryptionDictionary, byte splitter)
		{
			// Each splitter ends one part, and bytes after the last splitter are not returned.
			// Adjacent splitters give an empty part. Example: {1,0,2,0,3} split on 0 gives {1} and
			// {2}.
			if (encryptionDictionary == null)
			{
				return null;
			}
			ArrayList parts = new ArrayList();
			long splitStart = -1;
			for (long i = 0; i < encryptionDictionary.Length; i++)
			{
				if (encryptionDictionary[i] == splitter)
				{
					parts.Add(SubSet(encryptionDictionary, splitStart + 1, i - 1));
					splitStart = i;
				}
			}
			return parts.ToArray(typeof(byte[])) as byte[][];
		}
	}
}
