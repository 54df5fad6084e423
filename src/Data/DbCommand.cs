/*
 * Copies a SqlCommand into an OleDb or Odbc command. It rewrites the @names in the text into
 * positional ? markers and copies each parameter's name, value, DbType and source mapping in their
 * existing order. The new command has no connection; DbDataAdapter.Create assigns one.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;

using AlleLio.Data;

namespace AlleLio.Data
{
	/// <summary>
	/// Summary description for DbCommand.
	/// </summary>
	public class DbCommand
	{
		public static OleDbCommand ConvertToOleDb( SqlCommand command )
		{
			if( command == null )
			{
				return null;
			}

			OleDbCommand target = new OleDbCommand();
            
			target.CommandText = CommandText.ConvertToOleDb( command.CommandText );

			// Order matters here: the ? markers are positional, so the parameters must stay in the
			// order the names appear in the text.
			for( int i = 0; i < command.Parameters.Count; i++ )
			{
				// Because the value is passed as object, this uses the DbType overload and not the
				// Guid overload, so no Guid-to-text conversion happens here.
				IDbDataParameter parameter = AlleLio.Data.Parameter.Create( target , 
					command.Parameters[i].ParameterName ,
					command.Parameters[i].Value ,
					command.Parameters[i].DbType );
				parameter.SourceColumn = command.Parameters[i].SourceColumn;
				parameter.SourceVersion = command.Parameters[i].SourceVersion;
				target.Parameters.Add( parameter );
			}

			return target;
		}

		public static OdbcCommand ConvertToOdbc( SqlCommand command )
		{
			if( command == null )
			{
				return null;
			}

			OdbcCommand target = new OdbcCommand();

			target.CommandText = CommandText.ConvertToOdbc( command.CommandText );

			for( int i = 0; i < command.Parameters.Count; i++ )
			{
				IDbDataParameter parameter = AlleLio.Data.Parameter.Create( target , 
					command.Parameters[i].ParameterName ,
					command.Parameters[i].Value ,
					command.Parameters[i].DbType );
				parameter.SourceColumn = command.Parameters[i].SourceColumn;
				parameter.SourceVersion = command.Parameters[i].SourceVersion;
				target.Parameters.Add( parameter );
			}

			return target;
		}
	}
}
