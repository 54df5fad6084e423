using System;
using AlleLio.Delegates;

namespace AlleLio.Processing
{
	/// <summary>
	/// Invokes a method asynchronously and waits for it until a timeout elapses.
	/// </summary>
	public class SafeProcessor
	{
		#region Public Methods
		/// <summary>
		/// Processes the specified method.
		/// </summary>
		/// <param name="method">The method.</param>
		/// <param name="timeoutMilliseconds">The timeout milliseconds.</param>
		public static void Process(VoidEventHandler method, int timeoutMilliseconds)
		{
			Process(method, timeoutMilliseconds, true);
		}

		/// <summary>
		/// Processes the specified method.
		/// </summary>
		/// <param name="method">The method.</param>
		/// <param name="timeoutMilliseconds">The timeout milliseconds.</param>
		/// <param name="exitContext">if set to <c>true</c> [exit context].</param>
		public static void Process(VoidEventHandler method, int timeoutMilliseconds, bool exitContext)
		{
			// Runs the delegate on a thread-pool thread. A timeout only stops the wait; the
			// delegate is not cancelled and keeps running.
			IAsyncResult ar = method.BeginInvoke(null, null);
			ar.AsyncWaitHandle.WaitOne(new TimeSpan(0, 0, 0, 0, timeoutMilliseconds), exitContext);
			if (!ar.IsCompleted)
			{
				throw new TimeoutException();
			}
			// EndInvoke rethrows any exception the delegate raised, so failures reach the caller.
			method.EndInvoke(ar);
		}

		#endregion
	}
}
