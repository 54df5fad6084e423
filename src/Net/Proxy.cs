/*
 * Returns the system default proxy for a URI as "host:port", or null when no proxy applies or any
 * failure occurs, which is logged.
 */
using System;

namespace AlleLio.Net
{
	class Proxy  
	{
		#region "Public Functions"		
		public static string CalculatedProxy(string uri)
		{
			string proxy = null;
			try
			{
				Uri baseUri = new Uri(uri);
				Uri proxyUri = System.Net.WebProxy.GetDefaultProxy().GetProxy(baseUri);

				// GetProxy returns the URI itself when no proxy applies.
				if (proxyUri != baseUri)
				{
					proxy = proxyUri.Host + ":" + proxyUri.Port;
				}
			}
			catch (Exception ex)
			{
				EventLogger.WriteInfo( "CalculatedProxy:Exception:" + ex.ToString());
			}

			return proxy;
		}	
		#endregion
	}
}
