using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;

namespace AlleLio.Data
{
	/// <summary>
	/// Summary description for CommandText.
	/// </summary>
	public class CommandText
	{
		/// <summary>
		/// OleDb and Odbc commands get named parameters replaced by positional "?". Any other
		/// command, SqlCommand included, keeps the text as given.
		/// </summary>
		public static void Set( IDbCommand command , string commandString )
		{
			if( command == null )
			{
				throw new ArgumentNullException("command");
			}

			if( commandString == null )
			{
				throw new ArgumentNullException("commandString");
			}

			if( command is OleDbCommand )
			{
				command.CommandText = ConvertToOleDb( commandString );
			}
			else if( command is OdbcCommand )
			{
				command.CommandText = ConvertToOdbc( commandString );
			}
			else
			{
				command.CommandText = commandString;
			}
		}

		public static string ConvertToOleDb( string commandString )
		{
			if( commandString == null )
			{
				return null;
			}

			string analyse = commandString;

			int start = 0;
			do
			{
				// Each pass replaces the first "@" up to the next space, comma, ")", ";" or the
				// end with "?", then searches again from the start. Every pass removes one "@", so
				// the loop ends. Example: "WHERE a=@x AND b=@y)" becomes "WHERE a=? AND b=?)". The
				// names are lost, so parameters must be added in the order they appear in the
				// text. A line break or a tab ends a name as a space does.
				start = analyse.IndexOf( "@" );
				if( 0 <= start )
				{
					int end = analyse.IndexOfAny( new char[] {' ', '\r', '\n', '\t', ',', ')',';' }, start );
					if( -1 == end )
					{
						end = analyse.Length;
					}
					analyse = analyse.Substring( 0 , start ) + "?" + analyse.Substring( end );
				}
			}
			while( 0 <= start );
			
			return analyse;
		}

		public static string ConvertToOdbc( string commandString )
		{
			if( commandString == null )
			{
				return null;
			}

			string analyse = commandString;

			int start = 0;
			do
			{
				// This follows the same rule as ConvertToOleDb, and produces the same output.
				start = analyse.IndexOf( "@" );
				if( 0 <= start )
				{
					int end = analyse.IndexOfAny( new char[] {' ', '\r', '\n', '\t', ',', ')', ';' }, start );
					if( -1 == end )
					{
						end = analyse.Length;
					}
					analyse = analyse.Substring( 0 , start ) + "?" + analyse.Substring( end );
				}
			}
			while( 0 <= start );
			
			return analyse;
		}
		
		public static string ConvertToOracle( string commandString )
		{
			if( commandString == null )
			{
				return null;
			}
			
			// Trailing semicolons and whitespace are removed, then every "@" becomes ":". Example:
			// "SELECT * FROM t WHERE id=@id; " becomes "SELECT * FROM t WHERE id=:id".
			string analyse = commandString.Trim();
			while( analyse.EndsWith( ";" ) )
			{
				analyse = analyse.Substring( 0, analyse.Length-1 ).TrimEnd();
			}
				 
			analyse = analyse.Replace( "@", ":" );
			
			return analyse;
		}
	}
}
