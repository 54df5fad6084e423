using System;

namespace AlleLio.Base
{
	public class XiConvert
	{
		/// <summary>
		/// To the GUID.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public static Guid ToGuid(string value)
		{
			return new Guid(value);
		}

		/// <summary>
		/// To the GUID.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public static Guid ToGuid(Guid value)
		{
			return value;
		}

		/// <summary>
		/// To the GUID.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public static Guid ToGuid(byte[] value)
		{
			// The array must hold exactly 16 bytes, or the Guid constructor throws
			// ArgumentException.
			return new Guid(value);
		}

		/// <summary>
		/// To the GUID.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public static Guid ToGuid(object value)
		{
			// Accepts a Guid, a string or a byte array. null and every other type throw
			// InvalidCastException.
			if (value is Guid)
			{
				return (Guid)value;
			}
			if (value is string)
			{
				return ToGuid((string)value);
			}
			if (value is byte[])
			{
				return ToGuid((byte[])value);
			}
			throw new InvalidCastException();
		}

	}
}
