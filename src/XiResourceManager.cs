/*
 * A ResourceManager whose string lookups never fail. Get returns the resource text for a code, or
 * the code itself when there is no such resource or the lookup throws, and GetString goes through
 * Get. The constructors that take no assembly use the calling assembly's resources.
 */
using System.Resources;
using System.Reflection;
using System.Text;

namespace AlleLio
{
	public class XiResourceManager : ResourceManager
	{
		public XiResourceManager(string resourceName, Assembly assembly)
			: base (resourceName, assembly)
		{
		}

		public XiResourceManager(string resourceName)
			: base(resourceName, Assembly.GetCallingAssembly())
		{
		}

		public XiResourceManager()
			: base("AlleLio.Text", Assembly.GetCallingAssembly())
		{
		}

		public string Get(string code)
		{
			try
			{
				// base.GetString is called explicitly, because a plain GetString would come back
				// through the override below and recurse without end.
				if (base.GetString(code) != null)
				{
					return base.GetString(code);
				}
			}
			catch
			{
			}
			return code;
		}

		public override string GetString(string name)
		{
			return Get(name);
		}

	}
}
