using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using AlleLio.Delegates;
using AlleLio.Processing;
using AlleLio.Xml;

namespace AlleLio.IO
{
	/// <summary>
	/// A file name, its bytes and its settings, serializable to XML with Content written as base64.
	/// </summary>
	[XmlType(Namespace = "http://schemas.company.example/IO")]	
	[XmlRoot(Namespace = "http://schemas.company.example/IO", IsNullable = false)]
	public class File
	{
		#region "Public Members"

		public string Name;
		
		[XmlElement(DataType = "base64Binary")]
		public byte[] Content;

		/// <summary>
		/// Each setting becomes a repeated Configuration element directly under File, with no
		/// wrapping element.
		/// </summary>
		[XmlElement("Configuration")]
		public Configuration[] Configuration;				
		#endregion
			
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="File"/> class.
		/// </summary>
		public File()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="File"/> class.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		public File(string fileName)
		{
			Name = fileName;
			Content = GetContent(fileName); 
		}
		#endregion

		#region "Public Statics"	
		private static System.Xml.Serialization.XmlSerializer s_XmlSerializer;
		private static System.Xml.Serialization.XmlSerializer Serializer
		{
			get
			{
				// Built once on first use and reused, since constructing an XmlSerializer is
				// costly.
				if (s_XmlSerializer == null)
				{
					s_XmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(AlleLio.IO.File));
				}
				return s_XmlSerializer;
			}
		}

		/// <summary>
		/// Gets the outer XML.
		/// </summary>
		/// <returns></returns>
		public string GetOuterXml()
		{
			return AlleLio.Xml.Serializer.GetOuterXml(this, Serializer);
		}

		/// <summary>
		/// Creates the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		public static AlleLio.IO.File Create(XmlNode node)
		{
			return (AlleLio.IO.File) Serializer.Deserialize(new XmlNodeReader (node));
		}

		/// <summary>
		/// Creates the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public static AlleLio.IO.File Create(string data)
		{
			return (AlleLio.IO.File) Serializer.Deserialize(new StringReader(data));
		}
		
		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <param name="proxy">The proxy.</param>
		/// <returns></returns>
		public static byte[] GetContent(string url, string proxy)
		{
			if (url == null)
			{
				return null;
			}
			using (WebClient Client = new WebClient())
			{
				// Passing true bypasses the proxy for local addresses. The proxy is authenticated with
				// the current user's credentials.
				Client.Proxy = new WebProxy(proxy, true, null, CredentialCache.DefaultCredentials);
				return Client.DownloadData(url);
			}
		}
		
		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns></returns>
		public static byte[] GetContent(string fileName)
		{
			// Default timeout of 30000 ms, i.e. 30 seconds, which applies only to web downloads.
			return GetContent(fileName, 30000);
		}

		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="milliSecondsTimeout">The milli seconds timeout.</param>
		/// <returns></returns>
		public static byte[] GetContent(string fileName, int milliSecondsTimeout)
		{
			if (fileName == null)
			{
				return null;
			}
			if (fileName.ToLower().Replace("https://", "http://").StartsWith("http://"))
			{
				AsyncDownload ad = new AsyncDownload(fileName);
				// Throws TimeoutException when the download takes longer. The download is not
				// stopped, and its result is never returned.
				SafeProcessor.Process(new VoidEventHandler(ad.Download), milliSecondsTimeout, true);
				return ad.GetDownloadedData();
			}
			else
			{
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					byte[] content = new byte[fs.Length];
					fs.Read(content, 0, content.Length);
					return content;
				}
			}
		}

		/// <summary>
		/// Get content as string from different encoding
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public static string GetContentString(string fileName, string encoding)
		{
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				byte[] content = new byte[fs.Length];
				// Check for byte order mark
				if (fs.Read(content, 0, content.Length) >= 3 && 
					content[0] ==0xef && 
					content[1] == 0xbb && 
					content[2] == 0xbf)
				{
					// A UTF-8 byte order mark overrides the requested encoding, and its three
					// bytes are left out of the text.
					return Encoding.UTF8.GetString(content, 3, content.Length - 3);
				}
				// The encoding argument is a name accepted by Encoding.GetEncoding, such as
				// "utf-8".
				return Encoding.GetEncoding(encoding).GetString(content);
			}
		}

		/// <summary>
		/// Gets the content of an XML file.
		/// </summary>
		/// <param name="fileName"></param>		
		/// <returns></returns>
		public static string GetXmlContent(string fileName)
		{
			string sContent = string.Empty;
			// A null or empty name returns an empty string without touching the disk.
			if (fileName !=null && fileName.Length > 0)
			{				
				XmlDocument xmlDoc = new XmlDocument();
				XmlTextReader xmlr = null;
				try
				{
					xmlr = new XmlTextReader(fileName);
					// No resolver, so external DTDs and entities are not fetched while loading.
					xmlr.XmlResolver = null;
					xmlDoc.Load(xmlr);	
				}
				catch(Exception ex)
				{
					throw ex;
				}
				finally
				{
					if (xmlr != null)
					{
						xmlr.Close();
					}
				}		
				// Returns the document as reserialized by XmlDocument, not the raw file text, so
				// whitespace and formatting can differ.
				sContent = xmlDoc.OuterXml;
			}
			return sContent;
		}

		/// <summary>
		/// Writes the string.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="content">The content.</param>
		public static void WriteString(string fileName, string content)
		{
			// Overwrites any existing file. Encoding.UTF8 makes StreamWriter write a byte order
			// mark first.
			using (StreamWriter sw  = new StreamWriter(fileName, false, Encoding.UTF8))
			{
				sw.Write(content);
			}
		}

		/// <summary>
		/// Writes the content.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="content">The content.</param>
		public static void WriteContent(string fileName, byte[] content)
		{
			// A null content writes nothing and leaves any existing file unchanged.
			if (content == null)
			{
				return;
			}
			System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
			// Creates missing parent folders so that writing to a new path does not fail.
			if ( ! fi.Directory.Exists)
			{
				fi.Directory.Create();
			}
			using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				fs.Write(content, 0, content.Length);
			}
		}

		public static void WriteContent(string fileName, Stream content)
		{
			if (content == null)
			{
				return;
			}
			// Rewinds first so the whole stream is copied whatever its current position. The
			// stream must support seeking and Length.
			content.Seek(0, SeekOrigin.Begin);
			System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
			if (!fi.Directory.Exists)
			{
				fi.Directory.Create();
			}
			byte[] buffer = new byte[content.Length];
			content.Read(buffer, 0, buffer.Length);
			using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				fs.Write(buffer, 0, buffer.Length);
			}			
		}

		/// <summary>
		/// Writes the XML content.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="xmlContent">Content of the XML.</param>
		public static void WriteXmlContent(string fileName, string xmlContent)
		{			
			File.WriteString(fileName, xmlContent);
		}
		
		/// <summary>
		/// Writes the exception.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="ex">The ex.</param>
		public static void WriteException(string fileName, Exception ex)
		{
			File.WriteString(fileName, EventLogger.GetErrorMessage(ex));
		}
		#endregion
		
		#region "Access to Settings"
		/// <summary>
		/// Gets the config bool value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public bool GetConfigBoolValue(string key)
		{
			// Boolean.Parse accepts "true" or "false" in any case; any other text throws
			// FormatException.
			return System.Boolean.Parse(GetConfigValue(key));
		}

		/// <summary>
		/// Gets the config value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public string GetConfigValue(string key)
		{
			// An empty key is rejected as well, though the exception type names only null.
			if (key == null || key == string.Empty)
			{
				throw new ArgumentNullException("key");
			}

			if (this.Configuration != null)
			{
				foreach (Configuration config in this.Configuration)
				{
					// Case-sensitive, culture-aware comparison. The first entry with a matching
					// key wins.
					if (key.CompareTo(config.Key) == 0)
					{
						return config.Value;
					}
				}
			}

			// A missing key throws instead of returning null; the German message includes the key.
			throw new Exception("Das Konfigurationselement " + key + " existiert nicht.");
		}

		/// <summary>
		/// Sets the config bool value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void SetConfigBoolValue(string key, bool value)
		{
			// Writes lowercase text that GetConfigBoolValue parses back.
			SetConfigValue(key, value ? "true" : "false");
		}

		/// <summary>
		/// Sets the config value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public void SetConfigValue(string key, string value)
		{
			// An existing entry for the key takes the new value.
			if (this.Configuration != null)
			{
				foreach (Configuration existing in this.Configuration)
				{
					if (String.Compare(key, existing.Key) == 0)
					{
						existing.Value = value;
						return;
					}
				}
			}

			List<Configuration> configs;
			if (this.Configuration == null)
			{
				configs = new List<Configuration>();
			}
			else
			{
				configs = new List<Configuration>(this.Configuration);
			}
			Configuration config = new Configuration();
			config.Key = key;
			config.Value = value;
			configs.Add(config);
			this.Configuration = configs.ToArray();
		}
		#endregion


		#region "AsyncDonwload" 
		/// <summary>
		/// Holds a URL and the bytes fetched from it, so SafeProcessor can run the fetch as a
		/// parameterless delegate.
		/// </summary>
		public class AsyncDownload
		{
			private System.Net.DownloadDataCompletedEventArgs i_Download;
			private string i_Uri;
			private byte[] i_Data;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="AsyncDownload"/> class.
			/// </summary>
			/// <param name="uri">The URI.</param>
			public AsyncDownload(string uri)
			{
				i_Uri = uri;
			}

			/// <summary>
			/// Downloads the data completed.
			/// </summary>
			/// <param name="sender">The sender.</param>
			/// <param name="e">The <see cref="System.Net.DownloadDataCompletedEventArgs"/> instance containing the event data.</param>
			public void DownloadDataCompleted(Object sender, System.Net.DownloadDataCompletedEventArgs e)
			{
				i_Download = e;
			}
			
			/// <summary>
			/// Sets the URI.
			/// </summary>
			/// <param name="uri">The URI.</param>
			public void SetDownloadArguments(string uri)
			{
				i_Uri  = uri;
			}

			/// <summary>
			/// Downloads this instance.
			/// </summary>
			public void Download()
			{
				using (System.Net.WebClient MyWebClient = new System.Net.WebClient())
				{
					// i_Data stays null until this returns, so GetDownloadedData gives null for a
					// download that has not finished.
					i_Data = MyWebClient.DownloadData(new Uri(i_Uri));
				}
			}

			/// <summary>
			/// Gets the downloaded data.
			/// </summary>
			/// <returns></returns>
			public byte[] GetDownloadedData()
			{
				return i_Data;
			}
		}
		#endregion
	}
}
