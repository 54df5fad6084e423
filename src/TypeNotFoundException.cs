using System;
using System.Runtime.Serialization;

namespace AlleLio
{
	/// <summary>
	/// TypeNotFoundException wird geworfen, wenn z.B. in der zentralen Datenbasis ein in der Executable fehlender Typ angefordert wird.
	/// </summary>
	[Serializable()]
	public class TypeNotFoundException : Exception
	{
		/// <summary>
		/// protected, da Deserialize vom Framework geleistet wird.
		/// </summary>
		/// <param name="info">Framework-Klasse</param>
		/// <param name="context">Framework-Klasse</param>
		protected TypeNotFoundException(SerializationInfo info, StreamingContext context) : base (info, context)	{}

		/// <summary>
		/// Dieser Konstruktor setzt die Ausnahme auf einen bestimmten Fehlergrund.
		/// </summary>
		/// <param name="typeName">der Typ, der nicht gefunden wurde</param>
		public TypeNotFoundException(String typeName) : base(GetMessage(typeName)){}

		/// <summary>
		/// A null name gives "Der Typ '' wurde nicht gefunden.", since string concatenation treats
		/// null as empty.
		/// </summary>
		private static String GetMessage(String typeName)
		{
			return "Der Typ '" + typeName + "' wurde nicht gefunden.";
		}
	}
}
