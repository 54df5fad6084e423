/*
 * Contract for bracketing work between paired BeginUpdate and EndUpdate calls.
 */
using System.Windows.Forms;
namespace AlleLio.Base
{
	public interface IControlledUpdater
	{		
		void BeginUpdate();
		void EndUpdate();
	}
}
