using System;
using System.Diagnostics;
using System.Net.Mail;
using System.Text;
using AlleLio.Security;

namespace AlleLio
{
	/// <summary>
	/// Logt einfache Nachrichten oder detaillierte Ausnahmen in den Event-Log
	/// </summary>
	public class EventLogger
	{
		/// <summary>
		/// The arrays are indexed by EventType cast to int, so EventType values must be 0 to 3.
		/// </summary>
		private const int EVENTTYPE_COUNT = 4;

		//-----------------------------------------------------------
		// Interne Klasse
		//-----------------------------------------------------------
		/// <summary>
		/// Sammelt alle zeitgleichen Nachrichten zur Verschickung per Mail
		/// </summary>
		private class MailAccumulator
		{
			/// <summary> 
			/// Konstruktor
			/// </summary>
			public MailAccumulator()
			{
				// Defaults before any config is read: info is batched for 24 h, warnings 2 h,
				// errors 30 min, critical errors 5 min.
				i_MailSpan[(int) EventType.Information] = new TimeSpan(24, 0, 0);
				i_MailSpan[(int) EventType.Warning] = new TimeSpan(2, 0, 0);
				i_MailSpan[(int) EventType.Error]	= new TimeSpan(0, 30, 0);
				i_MailSpan[(int) EventType.CriticalError] = new TimeSpan(0, 5, 0);
			}

			/// <summary>
			/// Liest die Konfiguration des Eventloggers zur Mailverschickung ein
			/// </summary>
			/// <param name="config"></param>
			public void ReadConfig(EventLoggerConfig config)
			{
				if (config != null)
				{
					i_MailSpan[(int) EventType.Information] = config.InfoMailTimeSpan;
					i_MailSpan[(int) EventType.Warning] =config.WarningMailTimeSpan;
					i_MailSpan[(int) EventType.Error] =config.ErrorMailTimeSpan;
					i_MailSpan[(int) EventType.CriticalError] = config.CriticalErrorMailTimeSpan;
				}
			}
			
			/// <summary>
			/// Sammelt die Nachricht des gegebenen Typs.
			/// </summary>
			/// <param name="type"></param>
			/// <param name="message"></param>
			/// <returns>null, wenn Nachricht gesammelt wird oder die gesammelten Nachrichten
			/// nebst der neu hinzugekommen.</returns>
			public string SendMail(EventType type, string message)
			{
				return SendMail(type, message, false);
			}
			
			/// <summary>
			/// Sammelt die Nachricht des gegebenen Typs.
			/// </summary>
			/// <param name="type"></param>
			/// <param name="message"></param>
			/// <returns>null, wenn Nachricht gesammelt wird oder die gesammelten Nachrichten
			/// nebst der neu hinzugekommen.</returns>
			public string SendMail(EventType type, string message, bool immediately)
			{
				if ((int) type >= EVENTTYPE_COUNT || (int) type < 0) 
					throw new ArgumentException("type has to be 0..3");

				int i = (int) type;

				Append(i, message);
				// i_LastMail starts at DateTime.MinValue, so the first message of each type is
				// returned at once; later ones collect until the span has passed since the last
				// one returned.
				if (immediately || DateTime.Now.Subtract(i_LastMail[i]) > i_MailSpan[i])
				{
					string ret = i_Mail[i].ToString();
					// Clearing the buffer starts a new batch; Append recreates it on the next
					// message.
					i_Mail[i] = null;
					i_LastMail[i] = DateTime.Now;
					return ret;
				}
				else
					return null;
			}
		
			private void Append(int i, string message)
			{
				// Ensure it's not null.
				if ( i_Mail[i] == null) 
				{
					i_Mail[i] = new StringBuilder();
				}

				// Each message gets a time header line; the message itself has no line end
				// appended, so the next header follows its text directly.
				i_Mail[i].AppendLine("--- " + DateTime.Now.ToLongTimeString() + " ------------");
				i_Mail[i].Append(message);
			}

			StringBuilder[] i_Mail = new StringBuilder[EVENTTYPE_COUNT];		// gesammelter Nachrichten-Mail-Text
			TimeSpan[] i_MailSpan = new TimeSpan[EVENTTYPE_COUNT];				// akzeptierter Zeitenabstand bis nächste Nachricht
			DateTime[] i_LastMail = new DateTime[EVENTTYPE_COUNT];				// Zeitpunkt, an dem die letzte Mail verschickt wurde
		}

		private static MailAccumulator s_MailAccumulator = new MailAccumulator();
		
		#region Nicht publizierbare Member
		/// <summary>
		/// Loggt die Meldungen.
		/// </summary>
		private static EventLog Log
		{
			get
			{
				if (s_Log == null)
				{
					try
					{
						// The source name is used when writing; if creating the log object fails,
						// s_Log stays null and the next access tries again.
						s_Log = new EventLog("Application", ".", "AlleLio EventLogger");
					}
					catch(Exception ex)
					{
						EventLog.WriteEntry("AlleLio EventLogger", "Fehler bei der Einrichtung er Ereignisprotokollierung: " + GetErrorMessage(ex), EventLogEntryType.Error);
					}
				}
				return s_Log;
			}
		}

		/// <summary>
		/// Liefert die Konfiguration des Eventloggers.
		/// </summary>
		public static EventLoggerConfig Config
		{
			get
			{
				if (s_Config == null)
					RefreshConfig();
				return s_Config;
			}
		}

		/// <summary>
		/// Refreshed die util. Konfiguration.
		/// </summary>
		public static void RefreshConfig()
		{
			// This reads AppManager.Config, which may load the main config store, so logging
			// during config loading can re-enter here.
			s_Config = AppManager.Config.EventLoggerConfig;
			if (s_Config == null)
				s_Config = new EventLoggerConfig();

			s_MailAccumulator.ReadConfig(s_Config);
		}

        /// <summary>
        /// Sets the event log source.
        /// </summary>
        /// <param name="logName">Name of the log.</param>
        /// <param name="source">The source.</param>
		public static void SetLog(string logName, string source)
		{
			if (String.IsNullOrEmpty(logName))
				throw new ArgumentNullException("logName");
			if (String.IsNullOrEmpty(source))
				throw new ArgumentNullException("source");

			// Source registration and removal need administrative rights; failures are logged and
			// the log is still bound below.
			if (EventLog.SourceExists(source))
			{
				try
				{
					string curLog = EventLog.LogNameFromSourceName(source, ".");
					if (logName != curLog)
					{
						// A source can belong to only one log, so it is deleted and recreated to
						// move it to logName.
						EventLog.DeleteEventSource(source, ".");
						EventLog.CreateEventSource(new EventSourceCreationData(source, logName));
						s_Log = new EventLog(logName, ".", source);
						return;
					}
				}
				catch (Exception ex)
				{
					EventLog.WriteEntry("AlleLio EventLogger", String.Format("Entfernen der Log-Quelle {0} fehlgeschlagen. {1}", logName, ex.Message));
				}

				foreach (EventLog log in EventLog.GetEventLogs("."))
				{
					if (log.Log == logName && log.Source == source)
					{
						s_Log = log;
						return;
					}
				}
			}
			else
			{
				try
				{
					EventLog.CreateEventSource(new EventSourceCreationData(source, logName));
				}
				catch (Exception ex)
				{
					EventLog.WriteEntry("AlleLio EventLogger", String.Format("Erstellung des Logs {0} fehlgeschlagen. {1}", logName, ex.Message));
				}
			}
			s_Log = new EventLog(logName, ".", source);
		}
		#endregion

#region public Member
		/// <summary>
		/// Ermittelt anhand der Exceptiondaten eine vollständige Fehlerbeschreibung.
		/// </summary>
		/// <param name="ex">die Exceptiondaten.</param>
		/// <returns>die Fehlerbeschreibung</returns>
		public static string GetErrorMessage(Exception ex)
		{
			if (ex == null)	// just to make sure
				return "keine Details verfügbar";
				
			StringBuilder message = new StringBuilder(ex.Message);
			
			for (Exception innerEx = ex.InnerException; innerEx != null; innerEx = innerEx.InnerException)
			{
				message.Append(" >> ");
				message.Append(innerEx.Message);
			}
			
			return message.ToString();
		}
		
		/// <summary>
		/// Loggt den Fehlerzustand in die Ereignisanzeige
		/// </summary>
		/// <param name="message">die Notiz</param>
		public static void WriteError(string message)
		{
			// Event in die Ereignisanzeige schreiben
			try
			{
				if (Config.ErrorToEventLog)
					Log.WriteEntry(message, EventLogEntryType.Error);
			}
			catch(Exception ex)
			{
				// Failures go to WriteCriticalError, which swallows its own errors, so logging
				// never throws to the caller.
				WriteCriticalError("EventLogger.WriteError in Ereignisanzeige fehlgeschlagen.", ex);
			}

			try
			{
				if (Config.ErrorToMail)
				{
					string mailMessage = s_MailAccumulator.SendMail(EventType.Error, message);
					if (mailMessage != null)
						SendMail(Config.ToErrorAddress, mailMessage, "ERROR");
				}
			}
			catch(Exception ex)
			{
				WriteCriticalError("EventLogger.WriteError an Email fehlgeschlagen.", ex);
			}
		}

		/// <summary>
		/// Loggt den Fehlerzustand mit detaillierter Ausnahme in die Ereignisanzeige
		/// </summary>
		/// <param name="message">die Notiz</param>
		/// <param name="ex">die Ausnahme</param>
		public static void WriteError(string message, Exception ex)
		{
			if (ex == null)
			{
				WriteError(message);
				return;
			}
			
			// The exception chain is appended as "message(outer >> inner)".
			WriteError(message + "(" + GetErrorMessage(ex) + ")");
		}
		
		/// <summary>
		/// Loggt einen schweren Fehlerzustand in die Ereignisanzeige
		/// </summary>
		/// <param name="message">die Notiz</param>
		public static void WriteCriticalError(string message)
		{
			try
			{
				if (Config.CriticalErrorToEventLog)
					Log.WriteEntry(message, EventLogEntryType.Error);
			}			
			catch
			{
			}

			try
			{
				if (Config.CriticalErrorToMail)
				{
					string mailMessage = s_MailAccumulator.SendMail(EventType.CriticalError, message);
					if (mailMessage != null)
						SendMail(Config.ToCriticalErrorAddress, mailMessage, "CRITICAL ERROR");
				}
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Loggt einen schweren Fehlerzustand mit detaillierter Ausnahme in die Ereignisanzeige
		/// </summary>
		/// <param name="message">die Notiz</param>
		/// <param name="ex">die Ausnahme</param>
		public static void WriteCriticalError(string message, Exception ex)
		{
			if (ex == null)
			{
				WriteCriticalError(message);
				return;
			}
			
			WriteCriticalError(message + "(" + GetErrorMessage(ex) + ")");
		}

		/// <summary>
		/// Loggt die Information in die Ereignisanzeige
		/// </summary>
		/// <param name="message">die Notiz</param>
		public static void WriteInfo(string message)
		{
			if (Config.InfoToEventLog)
			{
				try
				{
					Log.WriteEntry(message, EventLogEntryType.Information);
				}
				catch (Exception ex)
				{
					WriteCriticalError("EventLogger.WriteInfo in Ereignisanzeige fehlgeschlagen.", ex);
				}
			}
			
			if (Config.InfoToMail)
			{
				try
				{
					string mailMessage = s_MailAccumulator.SendMail(EventType.Information, message);
					if (mailMessage != null)
						SendMail(Config.ToInfoAddress, mailMessage, "INFO");
				}
				catch(Exception ex)
				{
					WriteCriticalError("EventLogger.WriteInfo an Email fehlgeschlagen.", ex);
				}
			}
		}
		
		/// <summary>
		/// Loggt die Warnung in die Ereignisanzeige
		/// </summary>
		/// <param name="message">die Notiz</param>
		public static void WriteWarning(string message)
		{
			if (Config.WarningToEventLog)
			{
				try
				{
					Log.WriteEntry(message, EventLogEntryType.Warning);
				}
				catch(Exception ex)
				{
					WriteCriticalError("EventLogger.WriteWarning in Ereignisanzeige fehlgeschlagen.", ex);
				}
			}

			if (Config.WarningToMail)
			{
				try
				{
					string mailMessage = s_MailAccumulator.SendMail(EventType.Warning, message);
					if (mailMessage != null)
						SendMail(Config.ToWarningAddress, mailMessage, "WARNING");
				}
				catch(Exception ex)
				{
					WriteCriticalError("EventLogger.WriteWarning an Email fehlgeschlagen.", ex);
				}
			}
		}
		
		/// <summary>
		/// Loggt die Warnung mit detaillierter Ausnahme in die Ereignisanzeige
		/// </summary>
		/// <param name="message">die Notiz</param>
		/// <param name="ex">die Ausnahme</param>
		public static void WriteWarning(string message, Exception ex)
		{
			if (ex == null)
			{
				WriteWarning(message);
				return;
			}
			
			WriteWarning(message + "(" + GetErrorMessage(ex) + ")");
		}
		
		/// <summary>
		/// Verschickt eine Mail-Nachricht, unterstützt SSL und Nutzer/Passwort-Authentifzierung.
		/// </summary>
		/// <param name="toAddress">E-Mail-Adresse</param>
		/// <param name="message">versendete Nachricht</param>
		/// <param name="messageType">die Art der Nachricht (Fehler, Information, Warnung, kritischer Fehler usw.)</param>
		public static void SendMail(string toAddress, string message, string messageType)
		{
			if (null == toAddress || null == message || null == messageType)
				throw new ArgumentNullException();

			// With UseInternalMail set, nothing is sent here.
			if(!Config.UseInternalMail)
			{
				MailMessage mailMessage = new MailMessage(Config.FromAddress, toAddress);
				mailMessage.Subject = messageType + " on " + Environment.MachineName;
				mailMessage.Body = message;
				mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
			
				System.Net.Mail.SmtpClient smtp = null;

				// anzuwendendes Serversetting parsen
				string servername = Config.RelayServer;
				string port;

				bool useSSL = false;

				// point out 465 Port which uses automatic SSL after connection
				if (servername.StartsWith("ssl!"))
				{
					useSSL = true;
					servername = servername.Replace("ssl!", "");
				}

				try
				{
					// look for value separator
					port = servername.Split(':')[1];
					servername = servername.Split(':')[0];
				}
				catch
				{
					port = useSSL ? "465" : "25"; // default smtp port ist port 25 / SSL:465
				}

				// A non-numeric port makes int.Parse throw, which reaches the caller's catch.
				smtp = new SmtpClient(servername, int.Parse(port));

				// evtl. eingestelltes SSL aktivieren
				smtp.EnableSsl = useSSL;

				// Nutzername und Passwort evtl. vorhanden? Dann den aktuellen Credentials übergeben und Standardcredentials ablehnen (überschreiben)
				if (Config.UserName != null && Config.UserName.Length > 0)
				{
					// The stored password is encrypted and decoded only here, when a user name is
					// set.
					System.Net.NetworkCredential networkCredential = new System.Net.NetworkCredential(Config.UserName, SimpleTripleDes.Decode(Config.Password));
					// Turned off first: setting it afterwards would drop the credentials just assigned.
					smtp.UseDefaultCredentials = false;
					smtp.Credentials = networkCredential;
				}

				try
				{
					smtp.Send(mailMessage);
				}
				finally
				{
					smtp.Dispose();
					mailMessage.Dispose();
				}
			}
		}
#endregion

		private static EventLog s_Log;
		private static EventLoggerConfig s_Config;
	}
}
