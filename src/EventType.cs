/*
 * Four severity levels, declared in ascending order from Information to CriticalError.
 */
namespace AlleLio
{
	public enum EventType
	{
		Information,
		Warning,
		Error,
		CriticalError
	};
}
