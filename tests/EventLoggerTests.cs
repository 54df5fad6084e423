/*
 * Drives the static EventLogger against Mono's file-backed event log and a local SMTP server, then
 * reads back what arrived. A config takes effect once it is placed in AppManager.Config and
 * RefreshConfig is called; UseConfig does both, in that order. Tests that change the config put a
 * default one back afterwards. Log entries are found by their exact message, so each message
 * carries a fresh GUID. Mails are picked up as .eml files from the server's folder, and a shared
 * set of seen names limits each check to the mails sent since the previous one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using AlleLio.Security;
using Xunit;

namespace AlleLio.Tests
{
	/// <summary>
	/// The event log is Mono's file-backed one (MONO_EVENTLOG_TYPE), the mail goes to the SMTP
	/// server that test.sh starts (ALLELIO_TEST_SMTP, kept in ALLELIO_TEST_MAILDIR).
	/// </summary>
	public class EventLoggerTests
	{
		/// <summary>
		/// Assigns first and refreshes second, because the refresh reads AppManager.Config. It
		/// returns the config the logger now holds, so callers see what EventLogger actually took.
		/// </summary>
		private static EventLoggerConfig UseConfig(EventLoggerConfig config)
		{
			AppManager.Config.EventLoggerConfig = config;
			EventLogger.RefreshConfig();
			return EventLogger.Config;
		}

		/// <summary>
		/// Scans the named log entry by entry and returns the first entry whose message equals the
		/// text exactly, or null when none does.
		/// </summary>
		private static EventLogEntry FindEntry(string log, string message)
		{
			foreach (EventLogEntry l_Entry in new EventLog(log).Entries)
			{
				if (l_Entry.Message == message)
					return l_Entry;
			}
			return null;
		}

		[Fact]
		public void EntriesGoToTheEventLogWhenTheirFlagIsSet()
		{
			UseConfig(new EventLoggerConfig());
			// Format N gives 32 hex digits without dashes, so entries from other runs or tests
			// cannot match these messages.
			string l_Id = Guid.NewGuid().ToString("N");
			// The messages of a chain are joined outer to inner with " >> ", giving "außen >>
			// innen" here. As the expected messages below show, that text is appended in
			// parentheses directly after the logged text.
			Exception l_Chain = new InvalidOperationException("außen", new ArgumentException("innen"));

			EventLogger.WriteInfo("Info " + l_Id);
			EventLogger.WriteWarning("Warning " + l_Id);
			EventLogger.WriteWarning("Warning " + l_Id, l_Chain);
			EventLogger.WriteError("Error " + l_Id);
			// A null exception must be accepted without throwing.
			EventLogger.WriteError("Error " + l_Id, null);
			EventLogger.WriteError("Error " + l_Id, l_Chain);
			EventLogger.WriteCriticalError("Critical " + l_Id, l_Chain);

			Assert.Equal(EventLogEntryType.Information, FindEntry("Application", "Info " + l_Id).EntryType);
			Assert.Equal(EventLogEntryType.Warning, FindEntry("Application", "Warning " + l_Id).EntryType);
			Assert.Equal(EventLogEntryType.Warning, FindEntry("Application", "Warning " + l_Id + "(außen >> innen)").EntryType);
			Assert.Equal(EventLogEntryType.Error, FindEntry("Application", "Error " + l_Id).EntryType);
			EventLogEntry l_Error = FindEntry("Application", "Error " + l_Id + "(außen >> innen)");
			Assert.Equal(EventLogEntryType.Error, l_Error.EntryType);
			// Entries written before any SetLog carry the default source name.
			Assert.Equal("AlleLio EventLogger", l_Error.Source);
			Assert.Equal(EventLogEntryType.Error, FindEntry("Application", "Critical " + l_Id + "(außen >> innen)").EntryType);

			EventLoggerConfig l_Silent = new EventLoggerConfig();
			// The chained assignment turns all four event-log flags off at once; the mail flags
			// stay as the default config has them.
			l_Silent.InfoToEventLog = l_Silent.WarningToEventLog = l_Silent.ErrorToEventLog = l_Silent.CriticalErrorToEventLog = false;
			UseConfig(l_Silent);
			EventLogger.WriteInfo("Silent " + l_Id);
			EventLogger.WriteWarning("Silent " + l_Id);
			EventLogger.WriteError("Silent " + l_Id);
			EventLogger.WriteCriticalError("Silent " + l_Id);
			// Once its flag is off, none of the four severities may have written the entry.
			Assert.Null(FindEntry("Application", "Silent " + l_Id));
			UseConfig(new EventLoggerConfig());

			// Without an exception, a fixed German placeholder is returned rather than an empty
			// string.
			Assert.Equal("keine Details verfügbar", EventLogger.GetErrorMessage(null));
			Assert.Equal("außen >> innen", EventLogger.GetErrorMessage(l_Chain));
		}

		[Fact]
		public void SetLogMovesLaterEntriesToAnotherLogAndSource()
		{
			UseConfig(new EventLoggerConfig());
			string l_Id = Guid.NewGuid().ToString("N");
			try
			{
				// SetLog registers the source for the log, so the source exists before anything is
				// written.
				EventLogger.SetLog("AlleLioTests", "AlleLio Tests " + l_Id);
				Assert.True(EventLog.SourceExists("AlleLio Tests " + l_Id));
				EventLogger.WriteWarning("Moved " + l_Id);
				EventLogEntry l_Entry = FindEntry("AlleLioTests", "Moved " + l_Id);
				Assert.Equal("AlleLio Tests " + l_Id, l_Entry.Source);
				// Later entries go only to the new log, not to Application.
				Assert.Null(FindEntry("Application", "Moved " + l_Id));

				// Passing an already registered source with another log name moves that source's
				// registration to the new log.
				EventLogger.SetLog("AlleLioOther", "AlleLio Tests " + l_Id);
				Assert.Equal("AlleLioOther", EventLog.LogNameFromSourceName("AlleLio Tests " + l_Id, "."));
				EventLogger.WriteWarning("Moved again " + l_Id);
				Assert.NotNull(FindEntry("AlleLioOther", "Moved again " + l_Id));
			}
			finally
			{
				// Restores the default log and source whatever failed, so other tests find their
				// entries in Application again.
				EventLogger.SetLog("Application", "AlleLio EventLogger");
			}
			// An empty log name counts as missing and throws ArgumentNullException, as a null
			// source does.
			Assert.Throws<ArgumentNullException>(() => EventLogger.SetLog("", "Quelle"));
			Assert.Throws<ArgumentNullException>(() => EventLogger.SetLog("Application", null));
		}

		/// <summary>
		/// The mails the server received since the given ones: recipient, subject, body.
		/// </summary>
		private static List<string[]> NewMails(HashSet<string> seen)
		{
			// The half-second wait gives the server time to write the files for mails just sent.
			Thread.Sleep(500);
			List<string[]> l_Mails = new List<string[]>();
			string[] l_Files = Directory.GetFiles(Environment.GetEnvironmentVariable("ALLELIO_TEST_MAILDIR"), "*.eml");
			// Sorting by name keeps the mails in send order for the index-based checks, which
			// relies on the server naming its files in arrival order.
			Array.Sort(l_Files);
			foreach (string l_File in l_Files)
			{
				// HashSet.Add returns false for a name already recorded, so each file is reported
				// once across calls.
				if (!seen.Add(l_File))
					continue;
				string l_Text = File.ReadAllText(l_File);
				// The first blank line (CRLF CRLF) ends the header. The body after it, four
				// characters on, is base64-encoded UTF-8 text.
				int l_Split = l_Text.IndexOf("\r\n\r\n");
				string l_Head = l_Text.Substring(0, l_Split);
				string l_Body = Encoding.UTF8.GetString(Convert.FromBase64String(l_Text.Substring(l_Split + 4)));
				// Besides the three fields the summary names, a fourth element holds the X-Login
				// header, which carries user:password as the mail test checks.
				l_Mails.Add(new string[] { Header(l_Head, "X-Rcpt"), Header(l_Head, "Subject"), l_Body, Header(l_Head, "X-Login") });
			}
			return l_Mails;
		}

		/// <summary>
		/// Returns the value of the first header line that starts with the exact name, a colon and
		/// a space; for example, "Subject: INFO on host" gives "INFO on host". The match is
		/// case-sensitive, and a missing header gives an empty string.
		/// </summary>
		private static string Header(string head, string name)
		{
			foreach (string l_Line in head.Split(new string[] { "\r\n" }, StringSplitOptions.None))
			{
				if (l_Line.StartsWith(name + ": "))
					return l_Line.Substring(name.Length + 2);
			}
			return string.Empty;
		}

		[Fact]
		public void MailGoesToTheAddressOfEachSeverity()
		{
			EventLoggerConfig l_Config = new EventLoggerConfig();
			// With internal mail off, mail goes through the relay server taken from
			// ALLELIO_TEST_SMTP.
			l_Config.UseInternalMail = false;
			l_Config.FromAddress = "app@example.com";
			l_Config.RelayServer = Environment.GetEnvironmentVariable("ALLELIO_TEST_SMTP");
			l_Config.InfoToMail = l_Config.WarningToMail = l_Config.ErrorToMail = l_Config.CriticalErrorToMail = true;
			l_Config.ToInfoAddress = "info@example.com";
			l_Config.ToWarningAddress = "warning@example.com";
			l_Config.ToErrorAddress = "error@example.com";
			l_Config.ToCriticalErrorAddress = "critical@example.com";
			l_Config.UserName = "logger";
			// The config holds the password encoded, yet the server receives it in plain form, as
			// the login check shows.
			l_Config.Password = SimpleTripleDes.Encode("geheim");
			UseConfig(l_Config);
			HashSet<string> l_Seen = new HashSet<string>();
			// This first call only marks files already in the folder as seen, so later counts hold
			// this test's mails alone.
			NewMails(l_Seen);

			EventLogger.WriteInfo("Info");
			EventLogger.WriteWarning("Warning");
			EventLogger.WriteError("Error");
			EventLogger.WriteCriticalError("Critical");
			List<string[]> l_Mails = NewMails(l_Seen);
			Assert.Equal(4, l_Mails.Count);
			string l_Machine = Environment.MachineName;
			// Each mail goes to its severity's address, with a subject made of the severity in
			// capitals, " on " and the machine name.
			Assert.Equal(new string[] { "info@example.com", "INFO on " + l_Machine }, new string[] { l_Mails[0][0], l_Mails[0][1] });
			Assert.Equal(new string[] { "warning@example.com", "WARNING on " + l_Machine }, new string[] { l_Mails[1][0], l_Mails[1][1] });
			Assert.Equal(new string[] { "error@example.com", "ERROR on " + l_Machine }, new string[] { l_Mails[2][0], l_Mails[2][1] });
			Assert.Equal(new string[] { "critical@example.com", "CRITICAL ERROR on " + l_Machine }, new string[] { l_Mails[3][0], l_Mails[3][1] });
			Assert.EndsWith("Error", l_Mails[2][2]);
			Assert.Equal("logger:geheim", l_Mails[2][3]);

			// The spans read back from the stored settings are empty (XmlSerializer writes no
			// TimeSpan), so the collector gets a span of its own here.
			EventLoggerConfig l_Spans = new EventLoggerConfig();
			l_Spans.ErrorMailTimeSpan = TimeSpan.FromSeconds(2);
			// Reflection reaches the private static mail collector and gives it a config whose
			// span for errors is two seconds.
			object l_Collector = typeof(EventLogger).GetField("s_MailAccumulator", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			l_Collector.GetType().GetMethod("ReadConfig").Invoke(l_Collector, new object[] { l_Spans });
			EventLogger.WriteError("Second");
			EventLogger.WriteError("Third");
			// Errors written within the span are held back, so no mail has arrived yet.
			Assert.Empty(NewMails(l_Seen));
			// Sleeping past the two-second span lets the next error send a single mail that holds
			// the held-back texts, with the newest last.
			Thread.Sleep(2000);
			EventLogger.WriteError("Fourth");
			l_Mails = NewMails(l_Seen);
			Assert.Single(l_Mails);
			Assert.Equal("error@example.com", l_Mails[0][0]);
			Assert.Contains("Second", l_Mails[0][2]);
			Assert.Contains("Third", l_Mails[0][2]);
			Assert.EndsWith("Fourth", l_Mails[0][2]);

			// A null recipient or a null text throws instead of sending.
			Assert.Throws<ArgumentNullException>(() => EventLogger.SendMail(null, "Text", "INFO"));
			Assert.Throws<ArgumentNullException>(() => EventLogger.SendMail("info@example.com", null, "INFO"));
			UseConfig(new EventLoggerConfig());
		}

		[Fact]
		public void LoggerSettingsSurviveTheirXml()
		{
			EventLoggerConfig l_Config = new EventLoggerConfig();
			l_Config.InfoToEventLog = false;
			l_Config.ErrorToMail = true;
			l_Config.UseInternalMail = false;
			l_Config.ToErrorAddress = "error@example.com";
			l_Config.RelayServer = "ssl!mail.example.com:465";
			l_Config.Password = SimpleTripleDes.Encode("geheim");

			EventLoggerConfig l_Copy = EventLoggerConfig.Create(l_Config.GetOuterXml());
			// Round-tripping through GetOuterXml and Create reproduces the same XML.
			Assert.Equal(l_Config.GetOuterXml(), l_Copy.GetOuterXml());

			AppManagerConfig l_Store = new AppManagerConfig();
			l_Store.EventLoggerConfig = l_Config;
			// Storing the config in AppManagerConfig and reading it back keeps both changed and
			// default values. The relay keeps its ssl!host:port form, and the password stays
			// encoded.
			EventLoggerConfig l_Stored = l_Store.EventLoggerConfig;
			Assert.False(l_Stored.InfoToEventLog);
			Assert.True(l_Stored.WarningToEventLog);
			Assert.True(l_Stored.ErrorToMail);
			Assert.False(l_Stored.UseInternalMail);
			Assert.Equal("error@example.com", l_Stored.ToErrorAddress);
			Assert.Equal("ssl!mail.example.com:465", l_Stored.RelayServer);
			Assert.Equal("geheim", SimpleTripleDes.Decode(l_Stored.Password));

			// A view closed and disposed is replaced by a new one.
			System.Windows.Forms.Control l_View = (System.Windows.Forms.Control)l_Config.GetView();
			l_View.Dispose();
			Assert.False(((System.Windows.Forms.Control)l_Config.GetView()).IsDisposed);

			EventLoggerConfig l_Current = new EventLoggerConfig();
			l_Current.FromAddress = "current@example.com";
			AppManager.Config.EventLoggerConfig = l_Current;
			// RefreshConfig picks up whatever config AppManager.Config now holds.
			EventLogger.RefreshConfig();
			Assert.Equal("current@example.com", EventLogger.Config.FromAddress);
			UseConfig(new EventLoggerConfig());
		}
	}
}
