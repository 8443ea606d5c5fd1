// Stand-in for Windows Management Instrumentation (WMI): serves the devices listed in the file named by
// the environment variable WMI_DEVICES, one device a line, its properties as Name=Value separated by tabs.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string scope, string queryString)
        {
        }

        /// <summary>
        /// Every listed device is served, whatever the query. A value written as nothing is null.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            List<ManagementBaseObject> devices = new List<ManagementBaseObject>();
            string path = Environment.GetEnvironmentVariable("WMI_DEVICES");
            if (!string.IsNullOrEmpty(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    if (line.Length == 0) continue;
                    Dictionary<string, object> properties = new Dictionary<string, object>();
                    foreach (string field in line.Split('\t'))
                    {
                        string[] pair = field.Split(new[] { '=' }, 2);
                        properties[pair[0]] = pair[1].Length == 0 ? null : pair[1];
                    }
                    devices.Add(new ManagementBaseObject(properties));
                }
            }
            return new ManagementObjectCollection(devices);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// Throws for a property the device lacks, as WMI does for one its class lacks.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName];
        }
    }
}
