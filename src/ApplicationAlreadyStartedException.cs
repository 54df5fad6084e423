using System;
using System.Runtime.Serialization;

namespace AlleLio
{
	/// <summary>
	/// Eintrittsausnahme, falls bereits eine Instanz dieser Anwendung aktiv ist.
	/// </summary>
	[Serializable()]
	public class ApplicationAlreadyStartedException : Exception
	{
		/// <summary>
		/// Serialisierung - in .NET enthalten
		/// </summary>
		protected ApplicationAlreadyStartedException(SerializationInfo info, StreamingContext context) : base (info, context)	{}

		/// <summary>
		/// Konstruktor einfacher textlicher Fehlermeldungen
		/// </summary>
		/// <param name="message">die eigentliche Fehlermeldung</param>
		public ApplicationAlreadyStartedException(string message) : base(message)	{}
	}
}
