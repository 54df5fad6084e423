/*
 * Contract with a single parameterless Stop method.
 */
namespace AlleLio.Processing
{
	public interface IStopable
	{							
		void Stop();		
	}
}
