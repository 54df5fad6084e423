/*
 * Contract for a readable and writable ServiceUrl string property.
 */
namespace AlleLio.Data
{
	public interface IServiceBased
	{
		string ServiceUrl{get;set;}
	}
}
