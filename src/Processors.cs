/*
 * Queries WMI for every CIM_Processor instance and returns each one's current load percentage,
 * keyed by its name. Processors that share a name get a numeric suffix, so no reading is lost.
 */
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

			ManagementObjectCollection resources = searcher.Get();
			foreach (ManagementObject resource in resources)
			{
				Object loadPercentage = resource["LoadPercentage"];
				string name = (resource["Name"] as string);
				// Both values are read before the object is disposed.
				resource.Dispose();
				// A processor that reports no load (as on some virtual machines) is left out.
				if (loadPercentage == null)
					continue;

				int count = 1;
				
				// A repeated name takes the lowest free suffix, starting at 1. With three
				// processors named "CPU0", the keys are "CPU0", "CPU01" and "CPU02".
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
			resources.Dispose();
			searcher.Dispose();

			return resourceInfo;
		}
	}
}
