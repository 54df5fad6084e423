using System;
using System.Runtime.Serialization;

namespace AlleLio
{
	/// <summary>
	/// Fehlerhafte Initialisierung des Config-Section-Handlers
	/// </summary>
	[Serializable()]
	public class ConfigSectionHandlerCreateException : Exception
	{
		/// <summary>
		/// Der syntaktische Zucker dieses Konstruktors ist in .NET enthalten.
		/// </summary>
		protected ConfigSectionHandlerCreateException(SerializationInfo info, StreamingContext context) : base (info, context)	{}
		
		/// <summary>
		/// Konstruktor mit einfacher Textnachricht
		/// </summary>
		public ConfigSectionHandlerCreateException(string message) : base(message)	{}

		/// <summary>
		/// Konstruktor mit einfacher Textnachricht und innerer Ausnahme
		/// </summary>
		public ConfigSectionHandlerCreateException(string message, Exception ex) : base(message, ex)	{}
	}
}
