// Stand-in for WMI (the framework's System.Management): the queries the program makes (Win32_Processor,
// Win32_PhysicalMemory, Win32_PnPEntity, MSSMBios_RawSMBiosTables) are answered with the instances of the
// <Wmi> section of the simulated machine's description; power events come from the system's power-mode
// notices and from changes of the <Power> section of the description file (the simulated machine unplugged
// or plugged in). Only the members the program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;

namespace System.Management
{
    public class ConnectionOptions
    {
    }

    public class ManagementScope
    {
        internal readonly string Path;

        public ManagementScope(string path, ConnectionOptions options)
        {
            Path = path;
        }
    }

    public class ObjectQuery
    {
        internal readonly string QueryString;

        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        /// <summary>The class named after "from" in a "select * from Class" query.</summary>
        internal string ClassName
        {
            get
            {
                string[] words = QueryString.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                int from = Array.FindIndex(words, w => string.Equals(w, "from", StringComparison.OrdinalIgnoreCase));
                if (from < 0 || from + 1 >= words.Length)
                    throw new ManagementException("Invalid query: " + QueryString);
                return words[from + 1];
            }
        }
    }

    public class WqlEventQuery
    {
        internal readonly string EventClassName;

        public WqlEventQuery(string eventClassName)
        {
            EventClassName = eventClassName;
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    /// <summary>One instance: its properties as the description gives them, typed by their Type attribute.</summary>
    public class ManagementObject
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(XElement instance)
        {
            foreach (XElement property in instance.Elements())
                m_properties[property.Name.LocalName] = PropertyValue(property);
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!m_properties.TryGetValue(propertyName, out value))
                    throw new ManagementException("Not found: " + propertyName);
                return value;
            }
        }

        private static object PropertyValue(XElement property)
        {
            string type = (string)property.Attribute("Type") ?? "String";
            string text = property.Value.Trim();
            if (type == "Byte[]")
            {
                string hex = string.Concat(text.Where(c => !char.IsWhiteSpace(c)));
                byte[] bytes = new byte[hex.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
                return bytes;
            }
            return Convert.ChangeType(text, Type.GetType("System." + type, true), CultureInfo.InvariantCulture);
        }

        /// <summary>The instances of a class in a WMI namespace (root\cimv2 when none is given).</summary>
        internal static ManagementObjectCollection Instances(string wmiNamespace, string className)
        {
            string name = (wmiNamespace ?? @"root\cimv2").TrimStart('\\');
            XElement ns = SimulatedMachine.Machine.Section("Wmi").Elements("Namespace")
                .FirstOrDefault(n => string.Equals((string)n.Attribute("Path"), name, StringComparison.OrdinalIgnoreCase));
            if (ns == null)
                throw new ManagementException("Invalid namespace: " + wmiNamespace);
            return new ManagementObjectCollection(ns.Elements().Where(e => string.Equals(e.Name.LocalName, className, StringComparison.OrdinalIgnoreCase))
                .Select(e => new ManagementObject(e)).ToList());
        }
    }

    public class ManagementClass
    {
        private readonly string m_path;

        public ManagementClass(string path)
        {
            m_path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return ManagementObject.Instances(null, m_path);
        }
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

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope m_scope;
        private readonly ObjectQuery m_query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            m_scope = scope;
            m_query = query;
        }

        public ManagementObjectCollection Get()
        {
            return ManagementObject.Instances(m_scope.Path, m_query.ClassName);
        }
    }

    public class EventArrivedEventArgs : EventArgs
    {
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// Watches Win32_PowerManagementEvent: each power-mode notice of the system (AC/battery change,
    /// suspend, resume) arrives as one event between Start and Stop, and so does each change of the
    /// simulated machine's power supply (the <Power> section of its description file, looked at once a
    /// second).
    /// </summary>
    public class ManagementEventWatcher
    {
        private readonly WqlEventQuery m_query;
        private Timer m_powerTimer;
        private string m_power;

        public event EventArrivedEventHandler EventArrived;

        public ManagementEventWatcher(WqlEventQuery query)
        {
            m_query = query;
        }

        public void Start()
        {
            if (m_query.EventClassName != "Win32_PowerManagementEvent")
                throw new ManagementException("Unsupported event class: " + m_query.EventClassName);
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            m_power = SimulatedMachine.Machine.CurrentSection("Power").ToString();
            m_powerTimer = new Timer(OnPowerSupplyLooked, null, 1000, 1000);
        }

        public void Stop()
        {
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            m_powerTimer.Dispose();
        }

        private void OnPowerSupplyLooked(object state)
        {
            string power;
            try
            {
                power = SimulatedMachine.Machine.CurrentSection("Power").ToString();
            }
            catch (Exception)
            {
                return; // the file is being written: looked at again in a second
            }
            if (power != Interlocked.Exchange(ref m_power, power))
                OnPowerModeChanged(this, new PowerModeChangedEventArgs(PowerModes.StatusChange));
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            EventArrivedEventHandler handler = EventArrived;
            if (handler != null)
                handler(this, new EventArrivedEventArgs());
        }
    }
}
