using System.Text;

namespace AlleLio.Base
{
	public class XiString
	{
		/// <summary>
		/// Converts to string.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <returns></returns>
		public static string ToString(string [] array)
		{ 
			if (array == null || array.Length == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				sb.Append(array[i]);
				// Every item, the last included, is followed by a space: {"a","b"} gives "a b ".
				sb.Append(" ");
			}
			return sb.ToString();
		}
	}
}
