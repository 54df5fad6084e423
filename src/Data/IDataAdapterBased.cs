/*
 * Contract for a readable and writable IDataAdapter property named DataAdapter.
 */
namespace AlleLio.Data
{
	using System.Data;

	public interface IDataAdapterBased{	

		IDataAdapter DataAdapter
		{
			get;
			set;
		}
	}
}
