using System;
using System.Collections.Generic;
using System.Management;

namespace AlleLio
{
	public class Processors
	{
		public static Dictionary<string, int> LoadPercentage()
		{
			ManagementObjectSearcher searcher =
				new ManagementObjectSearcher("SELECT * FROM CIM_Processor");

			Dictionary<string, int> resourceInfo = new Dictionary<string, int>();

			foreach (ManagementObject resource in searcher.Get())
			{
				Object loadPercentage = resource["LoadPercentage"];
				string name = (resource["Name"] as string);

				int count = 1;
				
				if (resourceInfo.ContainsKey(name))
				{
					while (resourceInfo.ContainsKey(name + Convert.ToString(count)))
					{
						count += 1;
					}
					resourceInfo.Add(name + Convert.ToString(count), int.Parse(loadPercentage.ToString()));
				}
				else
				{
					resourceInfo.Add(name, int.Parse(loadPercentage.ToString()));
				}
			}

			return resourceInfo;
		}
	}
}
