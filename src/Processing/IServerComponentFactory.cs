/*
 * Contract for a factory whose parameterless Create method returns an IServerComponent.
 */
namespace AlleLio.Processing
{
	public interface IServerComponentFactory
	{
		IServerComponent Create();
	}
}
