// Stand-in support: loads the description of the simulated machine (stubs/SimulatedMachine.xml, copied beside
// the programs in bin/) that the hardware, driver and WMI stand-ins answer from. The environment variable
// PERFTUNE_MACHINE names another description file (tests use it for a second machine).
using System;
using System.IO;
using System.Xml.Linq;

namespace SimulatedMachine
{
    public static class Machine
    {
        public const string PathVariable = "PERFTUNE_MACHINE";

        private static readonly object s_lock = new object();
        private static XElement s_root;
        private static string s_loadedFrom;

        public static string DescriptionPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PathVariable);
                if (!string.IsNullOrEmpty(path))
                    return path;
                // The code base, not the location, so a shadow-copied assembly (test runners) still finds the file.
                return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(typeof(Machine).Assembly.CodeBase).LocalPath), "SimulatedMachine.xml");
            }
        }

        /// <summary>The root element of the description; loaded again when the path setting changes.</summary>
        public static XElement Root
        {
            get
            {
                lock (s_lock)
                {
                    string path = DescriptionPath;
                    if (s_root == null || s_loadedFrom != path)
                    {
                        s_root = XElement.Load(path);
                        s_loadedFrom = path;
                    }
                    return s_root;
                }
            }
        }

        /// <summary>The named section of the description, or an empty one when the machine has none.</summary>
        public static XElement Section(string name)
        {
            return Root.Element(name) ?? new XElement(name);
        }

        /// <summary>
        /// The named section as the description file holds it at this moment (read again at each call,
        /// not kept): for what changes while the machine runs, such as its power line (edit the file to
        /// unplug the machine).
        /// </summary>
        public static XElement CurrentSection(string name)
        {
            return XElement.Load(DescriptionPath).Element(name) ?? new XElement(name);
        }
    }
}
