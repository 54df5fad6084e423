/*
 * Maps a ConnectionType to the matching provider connection, and maps a connection back to its
 * type. CreateOpen builds on Create.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace AlleLio.Data
{
	/// <summary>
	/// Summary description for Connection.
	/// </summary>
	public class Connection
	{
		public static IDbConnection Create( string connectionString , ConnectionType type )
		{
			if( type == ConnectionType.OleDb )
			{
				return new OleDbConnection( connectionString );
			}
			else if( type == ConnectionType.SqlNative )
			{
				return new SqlConnection( connectionString );
			}
			else if( type == ConnectionType.Odbc )
			{
				return new OdbcConnection( connectionString );
			}
			else
			{
				// Any other value, Unknown included, throws instead of returning null.
				throw new ApplicationException("Unknown ConnectionType!");
			}
		}

		public static IDbConnection CreateOpen( string connectionString , ConnectionType type )
		{
			IDbConnection connection = Connection.Create( connectionString , type );
			// The caller owns the open connection and must close it; if Open throws, the
			// connection is not returned.
			connection.Open();
			return connection;
		}

		public static ConnectionType GetConnectionType( IDbConnection connection )
		{
			if( connection == null )
			{
				throw new ArgumentNullException("connection");
			}

			if( connection is OleDbConnection )
			{
				return ConnectionType.OleDb;
			}
			if( connection is SqlConnection )
			{
				return ConnectionType.SqlNative;
			}
			if( connection is OdbcConnection )
			{
				return ConnectionType.Odbc;
			}
			// A provider connection of any other kind yields Unknown instead of throwing.
			return ConnectionType.Unknown;
		}
	}
}
