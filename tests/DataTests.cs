/*
 * Checks AlleLio.Data against a live ODBC database: creating connections by ConnectionType,
 * rewriting "@name" parameter marks for ODBC and Oracle, converting SqlClient commands and
 * adapters to ODBC ones that then read and write rows, and building parameters whose DbType
 * follows the value and, for a Guid, whether the connection takes GUIDs. Each ODBC test takes its
 * connection string from the environment; Execute opens a fresh connection for every statement
 * used to set up tables.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Linq;
using AlleLio.Data;
using Xunit;

namespace AlleLio.Tests
{
	/// <summary>
	/// ODBC runs against the PostgreSQL that test.sh starts (ALLELIO_TEST_ODBC); SQL Server has no
	/// server here and is run without opening a connection. Mono implements no OLE DB (every
	/// OleDb type throws NotImplementedException), so only its text conversion runs.
	/// </summary>
	public class DataTests
	{
		/// <summary>
		/// Null when the variable is unset, in which case every ODBC test fails at connecting.
		/// </summary>
		private static readonly string s_Odbc = Environment.GetEnvironmentVariable("ALLELIO_TEST_ODBC");

		private static void Execute(string sql)
		{
			// The connection is disposed after the one statement, so setup statements leave no
			// open connection behind.
			using (IDbConnection l_Connection = Connection.CreateOpen(s_Odbc, ConnectionType.Odbc))
			{
				IDbCommand l_Command = l_Connection.CreateCommand();
				l_Command.CommandText = sql;
				l_Command.ExecuteNonQuery();
			}
		}

		[Fact]
		public void ConnectionsAreCreatedByType()
		{
			// CreateOpen returns an opened connection; Create below returns a closed one, and
			// Unknown or Oracle types throw ApplicationException.
			using (IDbConnection l_Open = Connection.CreateOpen(s_Odbc, ConnectionType.Odbc))
			{
				Assert.Equal(ConnectionState.Open, l_Open.State);
				IDbCommand l_Command = l_Open.CreateCommand();
				l_Command.CommandText = "SELECT 6 * 7";
				Assert.Equal(42, Convert.ToInt32(l_Command.ExecuteScalar()));
			}

			Assert.IsType<SqlConnection>(Connection.Create("Server=db;", ConnectionType.SqlNative));
			OdbcConnection l_Odbc = Assert.IsType<OdbcConnection>(Connection.Create(s_Odbc, ConnectionType.Odbc));
			Assert.Equal(ConnectionState.Closed, l_Odbc.State);
			Assert.Throws<ApplicationException>(() => Connection.Create("x", ConnectionType.Unknown));
			Assert.Throws<ApplicationException>(() => Connection.Create("x", ConnectionType.Oracle));

			// The type is taken from the connection's class: Oracle maps to Unknown and null
			// throws ArgumentNullException.
			Assert.Equal(ConnectionType.SqlNative, Connection.GetConnectionType(new SqlConnection()));
			Assert.Equal(ConnectionType.Odbc, Connection.GetConnectionType(l_Odbc));
			Assert.Equal(ConnectionType.Unknown, Connection.GetConnectionType(new OracleConnection()));
			Assert.Throws<ArgumentNullException>(() => Connection.GetConnectionType(null));

			ConnectionInfo l_Info = new ConnectionInfo(s_Odbc, ConnectionType.Odbc);
			using (IDbConnection l_Connection = l_Info.CreateOpen())
				Assert.Equal(ConnectionState.Open, l_Connection.State);
			// GetFromCommand reads string and type back from the command's connection; a command
			// with no connection, or null, gives null.
			ConnectionInfo l_FromCommand = ConnectionInfo.GetFromCommand(l_Info.Create().CreateCommand());
			Assert.Equal(s_Odbc, l_FromCommand.String);
			Assert.Equal(ConnectionType.Odbc, l_FromCommand.Type);
			Assert.Equal(ConnectionType.SqlNative, ConnectionInfo.GetFromCommand(new SqlConnection("Server=db;").CreateCommand()).Type);
			Assert.Null(ConnectionInfo.GetFromCommand(new OdbcCommand()));
			Assert.Null(ConnectionInfo.GetFromCommand(null));
		}

		[Fact]
		public void CommandTextTakesTheProvidersParameterMarks()
		{
			const string l_Text = "SELECT * FROM t WHERE a=@a AND b IN (@b,@c);";
			// Each "@name" becomes "?" whatever follows it: comma, bracket, semicolon, newline,
			// tab or end of text, so "a=@a AND" gives "a=? AND".
			Assert.Equal("SELECT * FROM t WHERE a=? AND b IN (?,?);", CommandText.ConvertToOleDb(l_Text));
			Assert.Equal("SELECT a FROM t WHERE a=?\nAND b=?\tORDER BY a", CommandText.ConvertToOleDb("SELECT a FROM t WHERE a=@a\nAND b=@b\tORDER BY a"));
			IDbCommand l_Odbc = new OdbcCommand();
			// Set rewrites the marks only for ODBC commands; a SqlCommand keeps the text as given.
			CommandText.Set(l_Odbc, "UPDATE t SET a=@a WHERE id=@id");
			Assert.Equal("UPDATE t SET a=? WHERE id=?", l_Odbc.CommandText);
			CommandText.Set(l_Odbc, "UPDATE t SET a=@a\r\nWHERE id=@id");
			Assert.Equal("UPDATE t SET a=?\r\nWHERE id=?", l_Odbc.CommandText);
			IDbCommand l_Sql = new SqlCommand();
			CommandText.Set(l_Sql, l_Text);
			Assert.Equal(l_Text, l_Sql.CommandText);
			Assert.Throws<ArgumentNullException>(() => CommandText.Set(null, l_Text));
			Assert.Throws<ArgumentNullException>(() => CommandText.Set(l_Odbc, null));

			// Oracle takes ":name" marks, and trailing semicolons and spaces are cut off.
			Assert.Equal("SELECT * FROM t WHERE id=:id", CommandText.ConvertToOracle("SELECT * FROM t WHERE id=@id; ; "));
			Assert.Null(CommandText.ConvertToOracle(null));
		}

		[Fact]
		public void AdaptersAreConvertedAndWorkAgainstTheDatabase()
		{
			// Dropping and recreating the table gives every run an empty table.
			Execute("DROP TABLE IF EXISTS allelio_rows");
			Execute("CREATE TABLE allelio_rows (id integer PRIMARY KEY, name varchar(40))");

			SqlDataAdapter l_Adapter = new SqlDataAdapter();
			l_Adapter.SelectCommand = new SqlCommand("SELECT id, name FROM allelio_rows WHERE id >= @from");
			l_Adapter.SelectCommand.Parameters.AddWithValue("@from", 1);
			l_Adapter.InsertCommand = new SqlCommand("INSERT INTO allelio_rows (id, name) VALUES (@id, @name)");
			l_Adapter.InsertCommand.Parameters.AddWithValue("@id", 7).SourceColumn = "id";
			l_Adapter.InsertCommand.Parameters.AddWithValue("@name", "sieben").SourceColumn = "name";
			l_Adapter.UpdateCommand = new SqlCommand("UPDATE allelio_rows SET name=@name WHERE id=@id");
			l_Adapter.UpdateCommand.Parameters.Add("@name", SqlDbType.VarChar, 40, "name");
			// Update and delete bind id from the Original row version, so a changed key still
			// finds its row.
			l_Adapter.UpdateCommand.Parameters.Add("@id", SqlDbType.Int, 4, "id").SourceVersion = DataRowVersion.Original;
			l_Adapter.DeleteCommand = new SqlCommand("DELETE FROM allelio_rows WHERE id=@id");
			l_Adapter.DeleteCommand.Parameters.Add("@id", SqlDbType.Int, 4, "id").SourceVersion = DataRowVersion.Original;

			// "?" marks are positional, so the converted parameters keep the order, name, value
			// and DbType of the originals.
			OdbcCommand l_Insert = DbCommand.ConvertToOdbc(l_Adapter.InsertCommand);
			Assert.Equal("INSERT INTO allelio_rows (id, name) VALUES (?, ?)", l_Insert.CommandText);
			Assert.Equal(new object[] { "@id", 7, DbType.Int32, "@name", "sieben", DbType.String },
				new object[] { l_Insert.Parameters[0].ParameterName, l_Insert.Parameters[0].Value, l_Insert.Parameters[0].DbType,
					l_Insert.Parameters[1].ParameterName, l_Insert.Parameters[1].Value, l_Insert.Parameters[1].DbType });
			Assert.Null(DbCommand.ConvertToOdbc(null));

			ConnectionInfo l_Info = new ConnectionInfo(s_Odbc, ConnectionType.Odbc);
			// Every command of the adapter is converted, and each gets its own connection built
			// from the info's string.
			OdbcDataAdapter l_Odbc = Assert.IsType<OdbcDataAdapter>(DbDataAdapter.Create(l_Adapter, l_Info));
			Assert.Equal("UPDATE allelio_rows SET name=? WHERE id=?", l_Odbc.UpdateCommand.CommandText);
			Assert.Equal("DELETE FROM allelio_rows WHERE id=?", l_Odbc.DeleteCommand.CommandText);
			Assert.NotSame(l_Odbc.SelectCommand.Connection, l_Odbc.InsertCommand.Connection);
			Assert.Equal(s_Odbc, l_Odbc.InsertCommand.Connection.ConnectionString);

			// The insert command's connection is not opened for it, so it is opened and closed
			// around the call here.
			l_Odbc.InsertCommand.Connection.Open();
			Assert.Equal(1, l_Odbc.InsertCommand.ExecuteNonQuery());
			l_Odbc.InsertCommand.Connection.Close();
			DataSet l_Rows = new DataSet();
			l_Odbc.Fill(l_Rows);
			DataRow l_Row = Assert.Single(l_Rows.Tables[0].Rows.Cast<DataRow>());
			Assert.Equal(7, Convert.ToInt32(l_Row["id"]));
			Assert.Equal("sieben", l_Row["name"]);

			// The converted commands bind the rows' values: insert, then update and delete.
			l_Rows.Tables[0].Rows.Add(8, "acht");
			l_Rows.Tables[0].Rows.Add(9, "neun");
			l_Odbc.Update(l_Rows);
			l_Row["name"] = "Sieben";
			l_Rows.Tables[0].Rows[2].Delete();
			l_Odbc.Update(l_Rows);
			DataSet l_Read = new DataSet();
			l_Odbc.Fill(l_Read);
			Assert.Equal(new[] { "7 Sieben", "8 acht" },
				l_Read.Tables[0].Rows.Cast<DataRow>().Select(r => r["id"] + " " + r["name"]).OrderBy(t => t));

			ConnectionInfo l_Sql = new ConnectionInfo("Server=db;Database=x;", ConnectionType.SqlNative);
			// A SQL Server target returns the same adapter with new connections set on its
			// commands; Oracle throws DataException and a null info gives null.
			Assert.Same(l_Adapter, DbDataAdapter.Create(l_Adapter, l_Sql));
			Assert.IsType<SqlConnection>(l_Adapter.SelectCommand.Connection);
			Assert.Equal("Server=db;Database=x;", l_Adapter.DeleteCommand.Connection.ConnectionString);
			Assert.Throws<DataException>(() => DbDataAdapter.Create(l_Adapter, new ConnectionInfo("x", ConnectionType.Oracle)));
			Assert.Null(DbDataAdapter.Create(l_Adapter, (ConnectionInfo)null));

			Assert.Same(l_Adapter, DbDataAdapter.Create(l_Adapter, ConnectionType.SqlNative));
			Assert.IsType<OdbcDataAdapter>(DbDataAdapter.Create(l_Adapter, ConnectionType.Odbc));
			Assert.Null(DbDataAdapter.Create(l_Adapter, ConnectionType.Unknown));
		}

		[Fact]
		public void ParametersTakeTheirTypeAndGuidsTheConnectionsForm()
		{
			IDbCommand l_Command = new SqlCommand();
			// The DbType follows the value's CLR type, and Create does not add the parameter to
			// the command.
			Assert.Equal(DbType.Binary, Parameter.Create(l_Command, "@p", new byte[] { 1 }).DbType);
			Assert.Equal(DbType.Int16, Parameter.Create(l_Command, "@p", (short)1).DbType);
			Assert.Equal(DbType.Int32, Parameter.Create(l_Command, "@p", 1).DbType);
			Assert.Equal(DbType.Double, Parameter.Create(l_Command, "@p", 1.5).DbType);
			Assert.Equal(DbType.String, Parameter.Create(l_Command, "@p", "x").DbType);
			Assert.Equal(DbType.Boolean, Parameter.Create(l_Command, "@p", true).DbType);
			Assert.Equal(DbType.DateTime, Parameter.Create(l_Command, "@p", DateTime.Now).DbType);
			IDbDataParameter l_Guid = Parameter.Create(l_Command, "@g", Guid.Empty);
			Assert.Equal(DbType.Guid, l_Guid.DbType);
			Assert.Equal("@g", l_Guid.ParameterName);
			Assert.Empty(l_Command.Parameters);
			Assert.Throws<ArgumentNullException>(() => Parameter.Create(null, "@p", 1));
			Assert.Throws<ArgumentNullException>(() => Parameter.Create(l_Command, null, 1));

			Execute("DROP TABLE IF EXISTS allelio_ids");
			// Both columns get a random UUID, one stored as uuid and one as text.
			Execute("CREATE TABLE allelio_ids (uid uuid, text_id varchar(36))");
			Execute("INSERT INTO allelio_ids VALUES (gen_random_uuid(), gen_random_uuid()::text)");
			ConnectionInfo l_Info = new ConnectionInfo(s_Odbc, ConnectionType.Odbc);
			Guid l_Value = Guid.NewGuid();
			try
			{
				// CheckGuidAbility reads a column through the query and sets ConnectionIsGuidAble:
				// true for the uuid column, false for the text one.
				l_Info.CheckGuidAbility("SELECT uid FROM allelio_ids");
				Assert.True(l_Info.ConnectionIsGuidAble);
				OdbcParameter l_AsGuid = (OdbcParameter)Parameter.Create(l_Info.Create().CreateCommand(), "@g", l_Value);
				Assert.Equal(DbType.Guid, l_AsGuid.DbType);
				Assert.Equal(l_Value, l_AsGuid.Value);

				l_Info.CheckGuidAbility("SELECT text_id FROM allelio_ids");
				Assert.False(l_Info.ConnectionIsGuidAble);
				// A new ConnectionInfo for the same string also reads false, so the flag is not
				// held per instance; the finally block sets it back to true for later tests.
				Assert.False(new ConnectionInfo(s_Odbc, ConnectionType.Odbc).ConnectionIsGuidAble);
				// When the connection is not GUID-able, a Guid becomes a VarChar parameter holding
				// its hyphenated "D" text.
				OdbcParameter l_AsText = (OdbcParameter)Parameter.Create(l_Info.Create().CreateCommand(), "@g", l_Value);
				Assert.Equal(OdbcType.VarChar, l_AsText.OdbcType);
				Assert.Equal(l_Value.ToString("D"), l_AsText.Value);

				l_Info.CheckGuidAbility("SELECT uid FROM allelio_ids");
				Assert.True(l_Info.ConnectionIsGuidAble);
			}
			finally
			{
				l_Info.ConnectionIsGuidAble = true;
			}

			IDataParameter l_Text = new OdbcParameter();
			l_Text.DbType = DbType.String;
			// Set converts a Guid by the parameter's DbType: String takes the "D" text, Guid keeps
			// the value, and Int32 keeps its old value 5.
			Parameter.Set(l_Text, l_Value);
			Assert.Equal(l_Value.ToString("D"), l_Text.Value);
			IDataParameter l_Id = new OdbcParameter();
			l_Id.DbType = DbType.Guid;
			Parameter.Set(l_Id, l_Value);
			Assert.Equal(l_Value, l_Id.Value);
			IDataParameter l_Number = new OdbcParameter();
			l_Number.DbType = DbType.Int32;
			l_Number.Value = 5;
			Parameter.Set(l_Number, l_Value);
			Assert.Equal(5, l_Number.Value);
		}
	}
}
