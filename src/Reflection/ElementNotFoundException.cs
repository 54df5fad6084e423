/*
 * An exception that carries the name of an element that could not be found. The name appears in
 * the message and is also kept in its own field. The field survives runtime serialization through
 * the "ElementName" entry, which GetObjectData writes and the protected constructor reads back.
 */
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
			this.i_ElementName = info.GetString("ElementName");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ElementName", this.i_ElementName);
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
