/*
 * Holds the event logger's settings and converts them to and from XML through one shared
 * XmlSerializer. For each severity the settings say whether to write to the event log and whether
 * to send mail, and give a time span. Mail also uses addresses, a relay server and credentials.
 * Create builds an instance from an XmlNode or a string, and GetOuterXml writes it back out.
 * GetView hands out one editing view per instance and makes a new one once the old one is
 * disposed.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using AlleLio.Base;
using AlleLio.Xml;

namespace AlleLio
{
	[XmlTypeAttribute(Namespace="http://schemas.allelio.com/EventLogger.xsd")]
	[XmlRootAttribute(Namespace="http://schemas.allelio.com/EventLogger.xsd", IsNullable=false)]
	public class EventLoggerConfig : AlleLio.Xml.ISerializableAsXml, AlleLio.Base.IViewable
	{
		private static System.Xml.Serialization.XmlSerializer s_XmlSerializer;

		/// <summary>
		/// The serializer is built on first use and then reused, because constructing an
		/// XmlSerializer for a type is costly.
		/// </summary>
		private static System.Xml.Serialization.XmlSerializer Serializer
		{
			get 
			{
				if(s_XmlSerializer == null)
				{
					s_XmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(EventLoggerConfig));
				}
				return EventLoggerConfig.s_XmlSerializer;
			}
		}

		public string GetOuterXml()
		{
			return AlleLio.Xml.Serializer.GetOuterXml(this, EventLoggerConfig.Serializer);
		}

		public static EventLoggerConfig Create(System.Xml.XmlNode node)
		{
			return (EventLoggerConfig)EventLoggerConfig.Serializer.Deserialize(new XmlNodeReader(node));
		}

		public static EventLoggerConfig Create(string data)
		{
			return (EventLoggerConfig)EventLoggerConfig.Serializer.Deserialize(new StringReader(data));
		}

		//
		// IViewable methods
		//

		private AlleLio.Controls.EventLoggerConfigView i_View;

		public AlleLio.Base.IView GetView()
		{
			// A disposed view is replaced by a new one bound to this config, so the caller never
			// gets a disposed view back.
			if (i_View == null || i_View.IsDisposed)
			{
				
				i_View = new AlleLio.Controls.EventLoggerConfigView();
				i_View.Viewable = this;
			}

			return this.i_View;
		}

		public bool InfoToMail;
		public bool WarningToMail;
		public bool ErrorToMail;
		public bool CriticalErrorToMail;

		public string RelayServer;
		public string FromAddress;
		public string ToInfoAddress;
		public string ToWarningAddress;
		public string ToErrorAddress;
		public string ToCriticalErrorAddress;

		public string UserName;
		public string Password;

		/// <summary>
		/// Event-log output defaults to on for every severity, while the mail flags default to
		/// false. XmlSerializer runs the constructor, so a config whose XML leaves out these
		/// elements still logs locally and sends no mail.
		/// </summary>
		public bool InfoToEventLog = true;
		public bool WarningToEventLog = true;
		public bool ErrorToEventLog = true;
		public bool CriticalErrorToEventLog = true;

		public bool UseInternalMail = true;

		/// <summary>
		/// The defaults are one day for info and warning, one hour for errors and three minutes for
		/// critical errors.
		/// </summary>
		public TimeSpan InfoMailTimeSpan = new TimeSpan(24, 0, 0);
		public TimeSpan WarningMailTimeSpan = new TimeSpan(24, 0, 0);
		public TimeSpan ErrorMailTimeSpan = new TimeSpan(1, 0, 0);
		public TimeSpan CriticalErrorMailTimeSpan = new TimeSpan(0, 3, 0);

	}
}
