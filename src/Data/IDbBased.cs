/*
 * Contract for a readable and writable ConnectionInfo property; DbConfigView implements it.
 */
namespace AlleLio.Data
{
	public interface IDbBased
	{
		ConnectionInfo ConnectionInfo{get;set;}
	}
}
