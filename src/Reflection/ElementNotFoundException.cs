using System;
using System.Runtime.Serialization;

namespace AlleLio.Reflection
{
	[Serializable]
	public class ElementNotFoundException : Exception
	{
		private string i_ElementName; 
   
		protected ElementNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public ElementNotFoundException(string elementName) : base("The element " + elementName + " is not available.") 
		{
			this.i_ElementName = elementName;
		}

		public string ElementName
		{
			get { return i_ElementName; }
			set { this.i_ElementName = value; }
		}
	}
}
