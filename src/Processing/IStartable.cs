/*
 * Contract for a parameterless Start method plus a read-only Started flag.
 */
namespace AlleLio.Processing
{
	public interface IStartable
	{
		void Start();

		bool Started
		{
			get;
		}
	}
}
