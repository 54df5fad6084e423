/*
 * Declares a contract for objects initialized from an IConfig, plus a delegate taking an
 * Exception.
 */
namespace AlleLio.Base
{
	using System;
	using AlleLio;
	
	public interface IConfigurable
	{			
		IConfig Config
		{
			get;
		}

		void Init(IConfig config);
			
		bool Initialized
		{
			get;
		}
	}

	public delegate void ExceptionThrownDelegate(Exception ex);

}
