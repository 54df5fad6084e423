/*
 * Contract with a single GetOuterXml method that returns a string.
 */
namespace AlleLio.Xml
{
	public interface ISerializableAsXml
	{
		string GetOuterXml();
	}
}
