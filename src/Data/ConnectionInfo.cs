/*
 * Pairs a connection string with a ConnectionType and keeps a process-wide flag that says whether
 * that connection takes native Guid parameters. The flag is keyed by a string built from both
 * values. The constructor and both setters add the key with a default of true, so the getter finds
 * it. CheckGuidAbility can correct the flag by running a query, and Parameter reads the flag to
 * choose between a Guid value and a text value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace AlleLio.Data
{
	/// <summary>
	/// Summary description for ConnectionInfo.
	/// </summary>
	public class ConnectionInfo
	{
		/// <summary>
		/// This field is static, so every instance with the same string and type shares one entry,
		/// and the entries last for the whole process.
		/// </summary>
		private static SortedDictionary<string, bool> s_ConnectionIsGuidAble = new SortedDictionary<string, bool>();
		private string i_ConnectionString;
		private ConnectionType i_ConnectionType;
	
		public ConnectionInfo( string connectionString, ConnectionType connectionType )
		{
			i_ConnectionString = connectionString;
			i_ConnectionType = connectionType;
			UpdateDictionary();
		}

		public static ConnectionInfo GetFromCommand( IDbCommand command )
		{
			if( command == null )
			{
				return null;
			}
			
			IDbConnection connection = null;
			ConnectionType type = ConnectionType.Unknown;
			if( command is OleDbCommand )
			{
				connection = (command as OleDbCommand).Connection;
				type = ConnectionType.OleDb;
			}
			else if( command is OdbcCommand )
			{
				connection = (command as OdbcCommand).Connection;
				type = ConnectionType.Odbc;
			}
			else if( command is SqlCommand )
			{
				connection = (command as SqlCommand).Connection;
				type = ConnectionType.SqlNative;
			}
			
			if( connection != null )
			{
				return new ConnectionInfo( connection.ConnectionString, type );
			}
			return null;
		}
		
		public ConnectionType Type
		{
			get { return i_ConnectionType; }
			set
			{
				i_ConnectionType = value;
				UpdateDictionary();
			}
		}

		public string String
		{
			get { return i_ConnectionString; }
			set
			{
				i_ConnectionString = value;
				UpdateDictionary();
			}
		}

		public bool ConnectionIsGuidAble
		{
			// The getter depends on UpdateDictionary having added the key; the setter adds the key
			// or overwrites it.
			get { return s_ConnectionIsGuidAble[ ToConnectionXml() ]; }
			set { s_ConnectionIsGuidAble[ ToConnectionXml() ] = value; }
		}

		public void CheckGuidAbility( string commandText )
		{
			// Opens a new connection; the finally block closes it whether the query succeeds or
			// fails.
			IDbCommand command = this.CreateOpen().CreateCommand();
			CommandText.Set( command, commandText );
			IDataReader reader = null;
			try
			{
				reader = command.ExecuteReader();
				// The type of the first column of the first row decides the flag: string gives
				// false, Guid or byte[] gives true. When no row comes back, the column has another
				// type, or an exception is swallowed, the flag keeps its earlier value.
				if( reader.Read() )
				{
					if( reader.GetValue( 0 ) is string )
					{
						ConnectionIsGuidAble = false;
					}
					else if( reader.GetValue( 0 ) is Guid )
					{
						ConnectionIsGuidAble = true;
					}
					else if( reader.GetValue( 0 ) is byte[] )
					{
						ConnectionIsGuidAble = true;
					}
				}
			}
			catch( Exception )
			{
			}
			finally
			{
				if( reader != null )
				{
					reader.Close();
				}
				if( command.Connection != null )
				{
					command.Connection.Close();
				}
			}
		}

		public IDbConnection Create()
		{
			return Connection.Create( i_ConnectionString , i_ConnectionType );
		}

		public IDbConnection CreateOpen()
		{
			return Connection.CreateOpen( i_ConnectionString , i_ConnectionType );
		}
		
		private string ToConnectionXml()
		{
			// For example, the string "Data Source=x" with type Odbc gives
			// "<ConnectionInfo><ConnectionString>Data
			// Source=x</ConnectionString><ConnectionType>Odbc</ConnectionType></ConnectionInfo>".
			return "<ConnectionInfo>" +
				"<ConnectionString>" + i_ConnectionString + "</ConnectionString>" +
				"<ConnectionType>" + Enum.GetName( typeof( ConnectionType ), i_ConnectionType ) + "</ConnectionType>" +
				"</ConnectionInfo>";
		}
		
		private void UpdateDictionary()
		{
			string key = ToConnectionXml();
			if( !s_ConnectionIsGuidAble.ContainsKey( key ) )
			{
				// New keys start as Guid-capable; a key that already exists keeps its current
				// value.
				s_ConnectionIsGuidAble.Add( key, true );
			}
		}
	}
}
