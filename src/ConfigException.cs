using System;
using System.Runtime.Serialization;


namespace AlleLio
{
	/// <summary>
	/// ConfigException
	/// </summary>
	[Serializable]
	public class ConfigException : ApplicationException
	{
		/// <summary>
		/// In den .NET-Framework integriert Deserialisierung
		/// </summary>
		protected ConfigException(SerializationInfo info, StreamingContext context) : base (info, context)	{}

		/// <summary>
		/// Erstellt eine einfache Konfigurationsausnahme
		/// </summary>
		public ConfigException() : base ("Die Konfiguration ist fehlerhaft.")	{}

		/// <summary>
		/// Erstellt eine mit Nachricht versehene Konfigurationsausnahme
		/// </summary>
		/// <param name="message">einfache Nachricht</param>
		public ConfigException(string message) : base (message)	{}

		/// <summary>
		/// Erstellt eine mit Nachricht und innerer Ausnahme versehene Konfigurationsausnahme
		/// </summary>
		/// <param name="message">einfache Nachricht</param>
		/// <param name="innerException">innere Ausnahme</param>
		public ConfigException(string message, Exception innerException) : base (message, innerException) {}

	}
}
