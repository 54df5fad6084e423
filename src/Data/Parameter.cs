/*
 * Creates provider-specific parameters through command.CreateParameter. Each typed overload sets
 * the DbType that matches the CLR type of the value. A Guid on an Odbc or OleDb command goes
 * through the connection's ConnectionIsGuidAble flag, which decides between a native Guid and a
 * VarChar text value. Set writes a Guid into an existing parameter in the form its DbType expects.
 * None of these methods adds the parameter to the command.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;

namespace AlleLio.Data
{
	/// <summary>
	/// Summary description for Parameter.
	/// </summary>
	public class Parameter
	{
		/// <summary>
		/// Each typed overload only fixes the DbType and then forwards to the general Create.
		/// </summary>
		public static IDbDataParameter Create( IDbCommand command , string parameterName , byte[] parameterValue )
		{
			return Create( command , parameterName , parameterValue , DbType.Binary );
		}

		public static IDbDataParameter Create( IDbCommand command , string parameterName , short parameterValue )
		{
			return Create( command , parameterName , parameterValue , DbType.Int16 );
		}

		public static IDbDataParameter Create( IDbCommand command , string parameterName , int parameterValue )
		{
			return Create( command , parameterName , parameterValue , DbType.Int32 );
		}

		public static IDbDataParameter Create( IDbCommand command , string parameterName , double parameterValue )
		{
			return Create( command , parameterName , parameterValue , DbType.Double );
		}

		public static IDbDataParameter Create( IDbCommand command , string parameterName , string parameterValue )
		{
			return Create( command , parameterName , parameterValue , DbType.String );
		}
		
		public static IDbDataParameter Create( IDbCommand command , string parameterName , bool parameterValue )
		{
			return Create( command , parameterName , parameterValue , DbType.Boolean );
		}

		public static IDbDataParameter Create( IDbCommand command , string parameterName , DateTime parameterValue )
		{
			return Create( command , parameterName , parameterValue , DbType.DateTime );
		}

		/// <summary>
		/// Odbc is checked first and OleDb second; any other command, such as a SqlCommand, gets a
		/// plain DbType.Guid parameter.
		/// </summary>
		public static IDbDataParameter Create( IDbCommand command , string parameterName , Guid parameterValue )
		{
			if( command is OdbcCommand )
			{
				return CreateOdbc( command as OdbcCommand , parameterName , parameterValue );
			}
			if( command is OleDbCommand )
			{
				return CreateOleDb( command as OleDbCommand , parameterName , parameterValue );
			}
			return Create( command , parameterName , parameterValue , DbType.Guid );
		}
		
		public static IDbDataParameter Create( IDbCommand command , string parameterName , object parameterValue , DbType type )
		{
			if( command == null )
			{
				throw new ArgumentNullException("command");
			}

			if( parameterName == null )
			{
				throw new ArgumentNullException("parameterName");
			}

			// The parameter is created but not added; the caller adds it, as DbCommand does.
			IDbDataParameter param = command.CreateParameter();
			param.ParameterName = parameterName;
			param.DbType = type;
			param.Value = parameterValue;

			return param;
		}

		private static OdbcParameter CreateOdbc( OdbcCommand command , string parameterName , Guid parameterValue )
		{
			if( command == null )
			{
				throw new ArgumentNullException("command");
			}

			if( parameterName == null )
			{
				throw new ArgumentNullException("parameterName");
			}

			OdbcParameter param = command.CreateParameter();
			param.ParameterName = parameterName;
			// The command must already have a Connection, because GetFromCommand returns null
			// without one. For a connection that has not been checked, the flag defaults to true.
			if( ConnectionInfo.GetFromCommand( command ).ConnectionIsGuidAble )
			{
				param.DbType = DbType.Guid;
				param.Value = parameterValue;
			}
			else
			{
				param.OdbcType = OdbcType.VarChar;
				// Format "D" gives 36 characters: 32 hex digits in groups of 8, 4, 4, 4 and 12,
				// joined by hyphens.
				param.Value = parameterValue.ToString( "D" );
			}

			return param;
		}
        
		private static OleDbParameter CreateOleDb( OleDbCommand command , string parameterName , Guid parameterValue )
		{
			if( command == null )
			{
				throw new ArgumentNullException("command");
			}

			if( parameterName == null )
			{
				throw new ArgumentNullException("parameterName");
			}

			OleDbParameter param = command.CreateParameter();
			param.ParameterName = parameterName;
			if( ConnectionInfo.GetFromCommand( command ).ConnectionIsGuidAble )
			{
				param.DbType = DbType.Guid;
				param.Value = parameterValue;
			}
			else
			{
				param.OleDbType = OleDbType.VarChar;
				// The same text form as the Odbc case, so both providers store a Guid the same way
				// when the flag is false.
				param.Value = parameterValue.ToString( "D" );
			}

			return param;
		}

		public static void Set( IDataParameter parameter , Guid value )
		{
			if( parameter == null )
			{
				return;
			}

			// Text types receive the "D" string and Guid receives the value; any other DbType
			// leaves Value unchanged, and a null parameter is ignored.
			if( parameter.DbType == DbType.AnsiString || parameter.DbType == DbType.String )
			{
				parameter.Value = value.ToString( "D" );
			}
			else if( parameter.DbType == DbType.Guid )
			{
				parameter.Value = value;
			}
		}
	}
}
