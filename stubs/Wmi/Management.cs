// Stand-in for WMI (System.Management), which Mono has only as unimplemented members: the
// classes the suite reads (Win32_Processor, Win32_LogicalDisk, Win32_VideoController), with
// their instances read from what Linux tells of this machine: /proc/cpuinfo, the mounted drives
// and the PCI display controllers under /sys/bus/pci/devices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> m_properties = new List<PropertyData>();

        internal PropertyDataCollection(IEnumerable<string> names, IDictionary<string, object> values)
        {
            foreach (string name in names)
            {
                object value;
                values.TryGetValue(name, out value);
                m_properties.Add(new PropertyData(name, value));
            }
        }

        /// <summary>
        /// The property of that name; an unknown name throws, as WMI's "not found".
        /// </summary>
        public PropertyData this[string propertyName]
        {
            get
            {
                PropertyData property = m_properties.FirstOrDefault(p => p.Name == propertyName);
                if (property == null)
                    throw new ManagementException("Not found");
                return property;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_properties.GetEnumerator();
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObject
    {
        internal ManagementObject(IEnumerable<string> names, IDictionary<string, object> values)
        {
            Properties = new PropertyDataCollection(names, values);
        }

        public PropertyDataCollection Properties { get; }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> m_objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_objects.GetEnumerator();
        }
    }

    /// <summary>
    /// A WMI class by its name: its properties (without values) and its instances.
    /// </summary>
    public class ManagementClass : ManagementObject
    {
        private static readonly Dictionary<string, string[]> ms_classes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "Win32_Processor", new[] { "DeviceID", "Name", "Manufacturer", "NumberOfCores", "NumberOfLogicalProcessors", "CurrentClockSpeed" } },
            { "Win32_LogicalDisk", new[] { "DeviceID", "DriveType", "FileSystem", "Size", "FreeSpace", "VolumeName" } },
            { "Win32_VideoController", new[] { "DeviceID", "Name", "PNPDeviceID" } },
        };

        private readonly string m_className;

        public ManagementClass(string path) : base(PropertyNames(path), new Dictionary<string, object>())
        {
            m_className = path;
        }

        private static string[] PropertyNames(string className)
        {
            string[] names;
            if (!ms_classes.TryGetValue(className, out names))
                throw new ManagementException("Invalid class");
            return names;
        }

        public ManagementObjectCollection GetInstances()
        {
            IEnumerable<Dictionary<string, object>> instances;
            switch (m_className.ToLowerInvariant())
            {
                case "win32_processor":
                    instances = Processors();
                    break;
                case "win32_logicaldisk":
                    instances = LogicalDisks();
                    break;
                default:
                    instances = VideoControllers();
                    break;
            }
            return new ManagementObjectCollection(instances.Select(values => new ManagementObject(ms_classes[m_className], values)).ToList());
        }

        /// <summary>
        /// One instance per physical processor in /proc/cpuinfo.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> Processors()
        {
            // Each logical processor is a block of "name : value" lines, blocks parted by a blank line.
            List<Dictionary<string, string>> logical = new List<Dictionary<string, string>>();
            Dictionary<string, string> block = null;
            foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    block = null;
                    continue;
                }
                if (block == null)
                {
                    block = new Dictionary<string, string>();
                    logical.Add(block);
                }
                block[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            foreach (var package in logical.GroupBy(b => Field(b, "physical id")))
            {
                Dictionary<string, string> first = package.First();
                double mhz;
                bool hasSpeed = double.TryParse(Field(first, "cpu MHz"), NumberStyles.Float, CultureInfo.InvariantCulture, out mhz);
                yield return new Dictionary<string, object>
                {
                    { "DeviceID", "CPU" + (package.Key.Length > 0 ? package.Key : "0") },
                    { "Name", Field(first, "model name") },
                    { "Manufacturer", Field(first, "vendor_id") },
                    { "NumberOfCores", Field(first, "cpu cores").Length > 0 ? (object)uint.Parse(Field(first, "cpu cores")) : null },
                    { "NumberOfLogicalProcessors", (uint)package.Count() },
                    { "CurrentClockSpeed", hasSpeed ? (object)(uint)mhz : null },
                };
            }
        }

        private static string Field(Dictionary<string, string> block, string name)
        {
            string value;
            return block.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>
        /// The mounted drives that are disks: removable, fixed, network or optical.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> LogicalDisks()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType < DriveType.Removable || drive.DriveType > DriveType.CDRom || !drive.IsReady)
                    continue;
                // DriveType numbers the kinds as WMI does (2 removable, 3 fixed, 4 network, 5 optical).
                yield return new Dictionary<string, object>
                {
                    { "DeviceID", drive.Name },
                    { "DriveType", (uint)drive.DriveType },
                    { "FileSystem", drive.DriveFormat },
                    { "Size", (ulong)drive.TotalSize },
                    { "FreeSpace", (ulong)drive.TotalFreeSpace },
                    { "VolumeName", drive.VolumeLabel },
                };
            }
        }

        /// <summary>
        /// The PCI devices of the display controller class (0x03....), named after their driver.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> VideoControllers()
        {
            const string devices = "/sys/bus/pci/devices";
            if (!Directory.Exists(devices))
                yield break;
            int number = 0;
            foreach (string device in Directory.GetDirectories(devices).OrderBy(d => d))
            {
                if (!ReadSys(device, "class").StartsWith("0x03"))
                    continue;
                string pnpId = string.Format("PCI\\VEN_{0}&DEV_{1}\\{2}",
                    ReadSys(device, "vendor").Substring(2).ToUpperInvariant(),
                    ReadSys(device, "device").Substring(2).ToUpperInvariant(),
                    Path.GetFileName(device));
                // The device's uevent names its driver in a "DRIVER=" line, where one is bound.
                string driver = ReadSys(device, "uevent").Split('\n').Where(l => l.StartsWith("DRIVER=")).Select(l => l.Substring(7)).FirstOrDefault();
                yield return new Dictionary<string, object>
                {
                    { "DeviceID", "VideoController" + (++number) },
                    { "Name", driver ?? pnpId },
                    { "PNPDeviceID", pnpId },
                };
            }
        }

        private static string ReadSys(string device, string file)
        {
            string path = Path.Combine(device, file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }
    }
}
