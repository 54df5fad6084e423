/*
 * Contract pairing an Add method with an AddMe event that passes an object.
 */
namespace AlleLio
{
	public delegate void AddMeDelegate(object me);

	public interface IAddable
	{					
		event AddMeDelegate AddMe;

		void Add();
	}
}
