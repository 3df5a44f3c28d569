// Stand-in for System.Management (WMI) on a machine without it: "select * from Win32_OperatingSystem"
// gives one object whose FreeVirtualMemory and TotalVirtualMemorySize (kilobytes, physical plus swap, as
// WMI gives them) are read from /proc/meminfo at each Get. Other classes give no objects.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ObjectQuery
	{
		public ObjectQuery(string queryString)
		{
			QueryString = queryString;
		}

		public string QueryString { get; private set; }
	}

	public class SelectQuery : ObjectQuery
	{
		public SelectQuery(string queryString) : base(queryString)
		{
		}
	}

	public class ManagementObject
	{
		private readonly IDictionary<string, object> m_Properties;

		internal ManagementObject(IDictionary<string, object> properties)
		{
			m_Properties = properties;
		}

		public object this[string propertyName]
		{
			get
			{
				object value;
				if (!m_Properties.TryGetValue(propertyName, out value))
					throw new ManagementException("Not found");
				return value;
			}
		}
	}

	public class ManagementException : SystemException
	{
		public ManagementException(string message) : base(message)
		{
		}
	}

	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		private readonly List<ManagementObject> m_Objects;

		internal ManagementObjectCollection(List<ManagementObject> objects)
		{
			m_Objects = objects;
		}

		public int Count
		{
			get { return m_Objects.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Objects.GetEnumerator();
		}

		public void Dispose()
		{
		}
	}

	public class ManagementObjectSearcher : IDisposable
	{
		private readonly ObjectQuery m_Query;

		public ManagementObjectSearcher(ObjectQuery query)
		{
			m_Query = query;
		}

		public ManagementObjectCollection Get()
		{
			List<ManagementObject> objects = new List<ManagementObject>();
			// Only the bare form "select * from Class" passes this pattern, so a property list, a
			// WHERE clause or other WQL makes Get throw "Invalid query" here, whereas WMI accepts
			// those WQL forms.
			Match match = Regex.Match(m_Query.QueryString, @"^\s*select\s+\*\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
			if (!match.Success)
				throw new ManagementException("Invalid query");
			if (string.Equals(match.Groups[1].Value, "Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
				objects.Add(OperatingSystem());
			return new ManagementObjectCollection(objects);
		}

		private static ManagementObject OperatingSystem()
		{
			Dictionary<string, ulong> meminfo = new Dictionary<string, ulong>();
			foreach (string line in File.ReadAllLines("/proc/meminfo"))
			{
				Match field = Regex.Match(line, @"^(\w+):\s+(\d+)");
				if (field.Success)
					meminfo[field.Groups[1].Value] = ulong.Parse(field.Groups[2].Value);
			}
			Dictionary<string, object> properties = new Dictionary<string, object>();
			properties["FreeVirtualMemory"] = meminfo["MemAvailable"] + meminfo["SwapFree"];
			properties["TotalVirtualMemorySize"] = meminfo["MemTotal"] + meminfo["SwapTotal"];
			return new ManagementObject(properties);
		}

		public void Dispose()
		{
		}
	}
}
