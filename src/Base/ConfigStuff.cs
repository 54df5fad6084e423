/*
 * Declares the ConfigChanged delegate and two IConfig extensions: one with a change event and
 * flag, one with Store and Restore.
 */
namespace AlleLio.Base
{
	public delegate void ConfigChanged(IConfig config);

	public interface IVerboseConfig : IConfig
	{	
		event ConfigChanged ContentChanged;

		bool Changed
		{
			get;
		}
	}

	public interface IRestorableConfig : IConfig
	{							
		void Store();

		void Restore();
	}
}
