using System;
using System.Threading;

namespace AlleLio.Base
{
	/// <summary>
	/// Wraps an IAsyncResult and notifies subscribers when its state changes.
	/// </summary>
	public class DynamicResult : IAsyncResult
	{
		/// <summary>
		/// The wrapped result; it stays null until Initialize is called, and the delegating
		/// properties then return null or false.
		/// </summary>
		private IAsyncResult i_Result;
		/// <summary>
		/// Completion is tracked here and not taken from the wrapped result, so IsCompleted only
		/// becomes true through SetCompleted.
		/// </summary>
		private bool i_IsCompleted = false;
		
		#region Events
		
		/// <summary>
		/// The Changed event is thrown when the IAsyncResult has changed.
		/// </summary>
		public event DynamicResultChanged Changed;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the DynamicResult class.
		/// </summary>
		public DynamicResult()
		{
		}

		#endregion

		#region IAsyncResult initialisation

		/// <summary>
		/// Initialize this instance with an IAsyncResult.
		/// </summary>
		/// <param name="result">The IAsyncResult object, this instance represents.</param>
		public void Initialize(IAsyncResult result)
		{
			this.i_Result = result;
		}

		#endregion

		#region public methods
		/// <summary>
		/// Updates all views of this Asynchronous result.
		/// </summary>
		public virtual void UpdateView()
		{
			// Subscribers receive this instance as the position argument.
			this.SetChanged(this);
		}

		/// <summary>
		/// USe this method to change the status of the object. This throws a Changed-Event 
		/// to notify all subscribers.
		/// </summary>
		/// <param name="position">The object passed to the subscribers.</param>
		public virtual void SetChanged(object position)
		{
			// Without subscribers the event field is null, so the call is skipped.
			if (this.Changed != null)
			{
				this.Changed(position);
			}
		}

		#endregion

		#region IAsyncResult members
		/// <summary>
		/// Delegiert mit der Get-Methode an den IAsyncResult.
		/// Gets a user-defined object that qualifies or contains information about an asynchronous operation.
		/// </summary>
		/// <value>Get: a user-defined object that qualifies or contains information about an asynchronous operation.</value>
		public object AsyncState
		{
			get
			{
				if (this.i_Result == null)
					return null;

				// AsyncState, CompletedSynchronously and AsyncWaitHandle all delegate to the
				// wrapped result once Initialize has supplied one.
				return this.i_Result.AsyncState;
			}
		}


		/// <summary>
		/// Delegiert mit der Get-Methode an den IAsyncResult.
		/// Gets an indication of whether the asynchronous operation completed synchronously.
		/// </summary>
		/// <value>Get: true if the asynchronous operation completed synchronously; otherwise, false.</value>
		public bool CompletedSynchronously
		{
			get
			{
				if (this.i_Result == null)
					return false;

				return this.i_Result.CompletedSynchronously;
			}
		}


		/// <summary>
		/// Delegiert mit der Get-Methode an den IAsyncResult.
		/// Gets a WaitHandle that is used to wait for an asynchronous operation to complete.
		/// </summary>
		/// <value>Get: a WaitHandle that is used to wait for an asynchronous operation to complete.</value>
		public WaitHandle AsyncWaitHandle
		{
			get
			{
				if (this.i_Result == null)
					return null;

				return this.i_Result.AsyncWaitHandle;
			}
		}


		/// <summary>
		/// Gets an indication whether the asynchronous operation has completed.
		/// </summary>
		/// <value>Get: true if the operation is complete; otherwise, false.</value>
		public bool IsCompleted
		{
			get
			{
				return this.i_IsCompleted;
			}
		}

		/// <summary>
		/// Sets the flag to true that shows that the task was completed.
		/// Inheriting classes should call SetChanged() if they override it.
		/// </summary>
		public void SetCompleted()
		{
			// The flag is set before UpdateView, so subscribers that read IsCompleted during the
			// notification already see true.
			this.i_IsCompleted = true;
			this.UpdateView ();
		}

		#endregion
	}


}
