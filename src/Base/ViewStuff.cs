/*
 * Declares IView, holding a Viewable object with UpdateData and UpdateView, and IViewable, which
 * returns an IView.
 */
using System.Windows.Forms;

namespace AlleLio.Base
{	
	public interface IView
	{					
		object Viewable{get; set;}				
		void UpdateData();	
		void UpdateView();    						
	}

	public interface IViewable
	{			
		IView GetView();
	}
}
