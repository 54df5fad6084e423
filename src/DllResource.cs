/*
 * Reads every string-table entry of a Windows module once, when constructed, into a dictionary
 * keyed by resource id, and then frees the module. GetValue only looks ids up in that copy, so
 * later lookups make no native calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace AlleLio
{
	public class DllResource
	{
		[DllImport("user32.dll", SetLastError = true, CharSet=CharSet.Auto)]
		static extern int LoadString(IntPtr hInst, int id, StringBuilder buf, int buflen);

		[DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
		static extern IntPtr LoadLibrary(string path);

		[DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool FreeLibrary(IntPtr hInst);

		Dictionary<int, string> i_Resources = new Dictionary<int, string>();

		public DllResource(string fileName)
		{
			IntPtr hInstLibrary = LoadLibrary(fileName);

			StringBuilder sb = new StringBuilder(1024);
			// Ids 1 through 65535 cover the 16-bit range a string id can take. A string longer
			// than the 1024-character buffer comes back cut to fit it.
			for (int i = 1; i < 65536; i++)
			{
				// A missing id and an empty string both make LoadString return 0, so neither gets
				// an entry.
				if (LoadString(hInstLibrary, i, sb, sb.Capacity) > 0)
				{
					i_Resources.Add(i, sb.ToString());
				}
			}

			FreeLibrary(hInstLibrary);			
		}

		public string GetValue(int id)
		{
			if (i_Resources.ContainsKey(id))
			{
				return i_Resources[id]; 
			}
			// An unknown id gives null rather than an exception.
			return null;
		}
	}
}
