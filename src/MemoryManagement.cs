/*
 * Forces a full garbage collection and waits for finalizers. On NT-based Windows it then asks the
 * system to trim the process working set, which releases physical pages the freed memory had held.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace AlleLio
{
	public class MemoryManagement
	{
		[DllImport("KERNEL32.DLL", EntryPoint = "SetProcessWorkingSetSize",
			SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		internal static extern int SetProcessWorkingSetSize(
			IntPtr process,
			IntPtr minimumWorkingSetSize, IntPtr maximumWorkingSetSize);

		public static void FlushMemory()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();

			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				// Setting both sizes to -1 tells Windows to remove as many pages as it can from
				// the working set.
				SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle,
					(IntPtr)(-1), (IntPtr)(-1));
			}
		}
	}
}
