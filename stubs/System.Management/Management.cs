// Stand-in for System.Management (WMI) under Mono: only the members that AlleLio calls. The two
// queries AlleLio sends are answered from this machine's own state: network adapters from
// /sys/class/net, processors from /proc/cpuinfo and /proc/stat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace System.Management
{
	/// <summary>
	/// Runs a WMI query; knows "win32_networkadapter" and "CIM_Processor".
	/// </summary>
	public class ManagementObjectSearcher : System.ComponentModel.Component
	{
		private string i_Query;

		public ManagementObjectSearcher(string queryString)
		{
			i_Query = queryString;
		}

		public ManagementObjectCollection Get()
		{
			string l_Class = i_Query.Substring(i_Query.ToLowerInvariant().LastIndexOf(" from ") + 6).Trim();
			if (String.Equals(l_Class, "win32_networkadapter", StringComparison.OrdinalIgnoreCase))
				return new ManagementObjectCollection(GetNetworkAdapters());
			if (String.Equals(l_Class, "CIM_Processor", StringComparison.OrdinalIgnoreCase))
				return new ManagementObjectCollection(GetProcessors());
			throw new NotSupportedException("Invalid class " + l_Class);
		}

		/// <summary>
		/// One adapter per interface; an interface without a hardware address has no MACAddress.
		/// </summary>
		private static List<ManagementObject> GetNetworkAdapters()
		{
			List<ManagementObject> l_Adapters = new List<ManagementObject>();
			foreach (string l_Interface in Directory.GetDirectories("/sys/class/net"))
			{
				string l_Address = ReadText(Path.Combine(l_Interface, "address"));
				if (l_Address == null || l_Address.Replace("0", "").Replace(":", "") == "")
					l_Address = null;
				ManagementObject l_Adapter = new ManagementObject();
				l_Adapter.Properties["MACAddress"] = l_Address == null ? null : l_Address.ToUpperInvariant();
				l_Adapters.Add(l_Adapter);
			}
			return l_Adapters;
		}

		/// <summary>
		/// One processor per "cpuN" line of /proc/stat; its load is the busy share of two readings
		/// taken a tenth of a second apart.
		/// </summary>
		private static List<ManagementObject> GetProcessors()
		{
			Dictionary<string, long[]> l_Before = ReadCpuTimes();
			Thread.Sleep(100);
			Dictionary<string, long[]> l_After = ReadCpuTimes();
			string l_Name = GetProcessorName();

			List<ManagementObject> l_Processors = new List<ManagementObject>();
			foreach (KeyValuePair<string, long[]> l_Cpu in l_After)
			{
				long l_Total = l_Cpu.Value[0] - l_Before[l_Cpu.Key][0];
				long l_Idle = l_Cpu.Value[1] - l_Before[l_Cpu.Key][1];
				ManagementObject l_Processor = new ManagementObject();
				l_Processor.Properties["Name"] = l_Name;
				l_Processor.Properties["LoadPercentage"] = (ushort)(l_Total > 0 ? 100 * (l_Total - l_Idle) / l_Total : 0);
				l_Processors.Add(l_Processor);
			}
			return l_Processors;
		}

		/// <summary>
		/// Total and idle (idle + iowait) jiffies of each processor.
		/// </summary>
		private static Dictionary<string, long[]> ReadCpuTimes()
		{
			Dictionary<string, long[]> l_Times = new Dictionary<string, long[]>();
			foreach (string l_Line in File.ReadAllLines("/proc/stat"))
			{
				string[] l_Fields = l_Line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (l_Fields.Length < 6 || !l_Fields[0].StartsWith("cpu") || l_Fields[0] == "cpu")
					continue;
				long l_Total = 0;
				for (int i = 1; i < l_Fields.Length; i++)
					l_Total += Int64.Parse(l_Fields[i]);
				l_Times[l_Fields[0]] = new long[] { l_Total, Int64.Parse(l_Fields[4]) + Int64.Parse(l_Fields[5]) };
			}
			return l_Times;
		}

		/// <summary>
		/// The "model name" of /proc/cpuinfo, or where it has none (ARM) the CPU part.
		/// </summary>
		private static string GetProcessorName()
		{
			string l_Part = null;
			foreach (string l_Line in File.ReadAllLines("/proc/cpuinfo"))
			{
				int l_Colon = l_Line.IndexOf(':');
				if (l_Colon < 0)
					continue;
				string l_Key = l_Line.Substring(0, l_Colon).Trim();
				if (l_Key == "model name")
					return l_Line.Substring(l_Colon + 1).Trim();
				if (l_Key == "CPU part" && l_Part == null)
					l_Part = "CPU part " + l_Line.Substring(l_Colon + 1).Trim();
			}
			return l_Part;
		}

		private static string ReadText(string fileName)
		{
			try
			{
				return File.ReadAllText(fileName).Trim();
			}
			catch (IOException)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// The objects a query found.
	/// </summary>
	public class ManagementObjectCollection : IDisposable
	{
		private List<ManagementObject> i_Objects;

		internal ManagementObjectCollection(List<ManagementObject> objects)
		{
			i_Objects = objects;
		}

		public ManagementObjectEnumerator GetEnumerator()
		{
			return new ManagementObjectEnumerator(i_Objects.GetEnumerator());
		}

		public void Dispose()
		{
		}

		public class ManagementObjectEnumerator : IDisposable
		{
			private List<ManagementObject>.Enumerator i_Enumerator;

			internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator enumerator)
			{
				i_Enumerator = enumerator;
			}

			public ManagementBaseObject Current
			{
				get { return i_Enumerator.Current; }
			}

			public bool MoveNext()
			{
				return i_Enumerator.MoveNext();
			}

			public void Dispose()
			{
			}
		}
	}

	/// <summary>
	/// A WMI object: its properties by name.
	/// </summary>
	public class ManagementBaseObject : System.ComponentModel.Component
	{
		internal Dictionary<string, object> Properties = new Dictionary<string, object>();

		public object this[string propertyName]
		{
			get
			{
				object l_Value;
				if (!Properties.TryGetValue(propertyName, out l_Value))
					throw new ArgumentException("Not found", "propertyName");
				return l_Value;
			}
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
	}
}
