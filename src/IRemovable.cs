/*
 * Contract pairing a Remove method with a RemoveMe event that passes an object.
 */
namespace AlleLio
{
	public delegate void RemoveMeDelegate(object me);

	public interface IRemovable
	{						
		event RemoveMeDelegate RemoveMe;

		void Remove();
	}
}
