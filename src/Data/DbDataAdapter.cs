/*
 * Converts a SqlDataAdapter for use with the provider that matches a ConnectionInfo or a
 * ConnectionType. Each of the four commands is converted through DbCommand. The ConnectionInfo
 * overload also gives every present command its own new, unopened connection.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace AlleLio.Data
{
	/// <summary>
	/// Summary description for DbDataAdapter.
	/// </summary>
	public class DbDataAdapter
	{
        public static IDbDataAdapter Create( SqlDataAdapter adapter , ConnectionInfo connection )
		{
			if( adapter == null || connection == null )
			{
				return null;
			}

			// For SqlNative the caller's adapter itself is returned, and its commands' connections
			// are replaced below.
			IDbDataAdapter target = adapter;
			
			if( connection.Type == ConnectionType.OleDb )
			{
				target = ConvertToOleDb( adapter );
			}
			else if( connection.Type == ConnectionType.Odbc )
			{
				target = ConvertToOdbc( adapter );
			}
			else if( connection.Type != ConnectionType.SqlNative )
			{
				// Unknown or any other type throws here, before any connection is created.
				throw new DataException( "unknown connection type" );
			}

			if( target.SelectCommand != null )
			{
				// Each command gets a separate connection object from Create, so the four commands
				// share no connection.
				target.SelectCommand.Connection = connection.Create();
			}

			if( target.InsertCommand != null )
			{
				target.InsertCommand.Connection = connection.Create();
			}

			if( target.DeleteCommand != null )
			{
				target.DeleteCommand.Connection = connection.Create();
			}

			if( target.UpdateCommand != null )
			{
				target.UpdateCommand.Connection = connection.Create();
			}

			return target;
		}

		public static IDbDataAdapter Create( SqlDataAdapter adapter, ConnectionType type )
		{
			if( type == ConnectionType.SqlNative )
			{
				// A null adapter with SqlNative returns null, as the converters do.
				return adapter;
			}
			
			if( type == ConnectionType.OleDb )
			{
				return ConvertToOleDb( adapter );
			}

			if( type == ConnectionType.Odbc )
			{
				return ConvertToOdbc( adapter );
			}
			// An unknown type returns null here instead of throwing, and no connections are set.
			return null;
		}

		public static OleDbDataAdapter ConvertToOleDb( SqlDataAdapter adapter )
		{
			if( adapter == null )
			{
				return null;
			}

			OleDbDataAdapter target = new OleDbDataAdapter();

			// A command that is null is left unset on the new adapter.
			if( adapter.DeleteCommand != null )
			{
				target.DeleteCommand = DbCommand.ConvertToOleDb( adapter.DeleteCommand );
			}
			if( adapter.InsertCommand != null )
			{
				target.InsertCommand = DbCommand.ConvertToOleDb( adapter.InsertCommand );
			}
			if( adapter.SelectCommand != null)
			{
				target.SelectCommand = DbCommand.ConvertToOleDb( adapter.SelectCommand );
			}
			if( adapter.UpdateCommand != null )
			{
				target.UpdateCommand = DbCommand.ConvertToOleDb( adapter.UpdateCommand );
			}

			return target;
		}

		public static OdbcDataAdapter ConvertToOdbc( SqlDataAdapter adapter )
		{
			if( adapter == null )
			{
				return null;
			}

			OdbcDataAdapter target = new OdbcDataAdapter();

			if( adapter.DeleteCommand != null )
			{
				target.DeleteCommand = DbCommand.ConvertToOdbc( adapter.DeleteCommand );
			}
			if( adapter.InsertCommand != null )
			{
				target.InsertCommand = DbCommand.ConvertToOdbc( adapter.InsertCommand );
			}
			if( adapter.SelectCommand != null)
			{
				target.SelectCommand = DbCommand.ConvertToOdbc( adapter.SelectCommand );
			}
			if( adapter.UpdateCommand != null )
			{
				target.UpdateCommand = DbCommand.ConvertToOdbc( adapter.UpdateCommand );
			}

			return target;
		}
	}
}
