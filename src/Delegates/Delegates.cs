/*
 * Declares three delegate types: parameterless, taking a changed object, and taking a selected
 * string.
 */
namespace AlleLio.Delegates
{
	public delegate void VoidEventHandler();
	public delegate void ObjectChangedEventHandler(object changedOject);
	public delegate void StringSelected(string selectedValue);
}
