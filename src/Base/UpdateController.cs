namespace AlleLio.Base
{
	/// <summary>
	/// Updatecontroller controls updating by two methods:<br/>
	/// BeginUpdate() and EndUpdate() these methods control the updating of objects.
	/// updating can be found at gui and document object updates.
	/// </summary>
	public class UpdateController
	{
		/// <summary>
		/// Nesting depth: it goes up with each BeginUpdate and down with each EndUpdate, and it
		/// never drops below zero.
		/// </summary>
		private int i_UpdateProcess = 0;

		/// <summary>
		/// This method starts the Updating process. All calls to BeginUpdate() will result in incrementing an
		/// internal counter. EndUpdate() will decrement this counter.
		/// </summary>
		/// <seealso cref="EndUpdate()">related function for ending the Update procedure</seealso>
		public void BeginUpdate()
		{
			this.i_UpdateProcess ++;
		}

		/// <summary>
		/// This method is the counterpart of BeginUpdate.
		/// Every EndUpdate will decrease the internal counter for the
		/// updat procedure by one.
		/// </summary>
		/// <seealso cref="BeginUpdate()">related function for beginning the Update procedure</seealso>
		public void EndUpdate()
		{
			i_UpdateProcess --;
			// An EndUpdate without a matching BeginUpdate is clamped here, so extra calls cannot
			// leave the counter negative.
			if (i_UpdateProcess < 0)
				i_UpdateProcess = 0;
		}

		/// <summary>
		/// Gets a value indicating if the updating process is still in is value
		/// (increased by one) or not (0).
		/// </summary>
		public bool Updating
		{
			get
			{
				// True for any depth other than zero; for example two BeginUpdate calls and one
				// EndUpdate still count as updating.
				return this.i_UpdateProcess != 0;
			}
		}
	}
}
