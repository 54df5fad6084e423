/*
 * Exception type with the usual four ApplicationException constructors; the Serializable attribute
 * together with the protected SerializationInfo constructor lets instances be serialized and
 * rebuilt during deserialization.
 */
namespace AlleLio.Data
{
	using System;

	[Serializable]
	public class ServiceUrlMissingException : System.ApplicationException
	{
		#region Constructors and Serialization

		protected ServiceUrlMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public ServiceUrlMissingException()
		{
		}

		public ServiceUrlMissingException(string message) : base(message)
		{
		}

		public ServiceUrlMissingException(string message, Exception inner) : base(message, inner)
		{
		}

		#endregion
	}
}
