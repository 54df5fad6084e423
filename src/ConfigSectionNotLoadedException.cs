using System;
using System.Runtime.Serialization;

namespace AlleLio
{
	/// <summary>
	/// Die angeforderte Konfigurationssektion liegt nicht vor.
	/// </summary>
	[Serializable()]
	public class ConfigSectionNotLoadedException : Exception
	{
		/// <summary>
		/// Der syntakstische Zucker dieses Konstruktors ist in .NET bereits enthalten.
		/// </summary>
		protected ConfigSectionNotLoadedException(SerializationInfo info, StreamingContext context) : base (info, context)	{}

		/// <summary>
		/// Konstruktor mit einfacher Fehlermeldung
		/// </summary>
		public ConfigSectionNotLoadedException(string message) : base(message)	{}

		/// <summary>
		/// Konstruktor mit einfacher Fehlermeldung und innerer Ausnahme
		/// </summary>
		public ConfigSectionNotLoadedException(string message, Exception ex) : base(message, ex)	{}
	}
}
