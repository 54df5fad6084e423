/*
 * Declares two IView extensions carrying one XmlElement or an array of them, plus a delegate
 * taking a position object.
 */
namespace AlleLio.Base
{
	using System.Xml;
	
	public interface IXmlView : IView
	{
		XmlElement Data
		{
			get;
			set;
		}
	}

	public interface IXmlViewCollection : IView
	{
		XmlElement[] Data
		{
			get;
			set;
		}
	}

	public delegate void DynamicResultChanged(object position);
}
