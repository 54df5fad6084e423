/*
 * Lists the connection kinds; DbConfigView gives each one except Unknown its own radio button.
 */
namespace AlleLio.Data
{	
	public enum ConnectionType
	{
		OleDb,
		SqlNative,
		Odbc,
        Oracle,
		Unknown
	}
}
