namespace AlleLio.Data
{
	using System.Collections;
	

	/// <summary>
	/// Interface für Klassen, welche eine Liste von Constraints zur Verfügung stellen.
	/// </summary>
	public interface IConstraintList
	{
		/// <summary>
		/// An untyped list, so callers must cast each constraint themselves.
		/// </summary>
		ArrayList Constraints{get;}
	}

}
