// Stand-in support: reads the numbers of the simulated machine's description (decimal or 0x-hex
// attributes, and space-separated lists of them), for the hardware stand-ins.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SimulatedMachine
{
    public static class Values
    {
        public static ulong Number(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return ulong.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return ulong.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>The attribute as a number, or the fallback when the element has no such attribute.</summary>
        public static ulong Number(XElement element, string attribute, ulong fallback = 0)
        {
            XAttribute a = element == null ? null : element.Attribute(attribute);
            return a == null ? fallback : Number(a.Value);
        }

        public static float Float(XElement element, string attribute, float fallback = 0)
        {
            XAttribute a = element == null ? null : element.Attribute(attribute);
            return a == null ? fallback : float.Parse(a.Value, CultureInfo.InvariantCulture);
        }

        public static bool Flag(XElement element, string attribute)
        {
            return Number(element, attribute) != 0;
        }

        /// <summary>A space-separated list of numbers (e.g. device bytes), empty when the attribute is absent.</summary>
        public static ulong[] List(XElement element, string attribute)
        {
            XAttribute a = element == null ? null : element.Attribute(attribute);
            if (a == null)
                return new ulong[0];
            return a.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
        }

        public static byte[] Bytes(XElement element, string attribute)
        {
            return List(element, attribute).Select(v => (byte)v).ToArray();
        }

        /// <summary>A space-separated list of two-digit hex bytes (a device's registers), empty when the attribute is absent.</summary>
        public static byte[] HexBytes(XElement element, string attribute)
        {
            XAttribute a = element == null ? null : element.Attribute(attribute);
            if (a == null)
                return new byte[0];
            return a.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(b => byte.Parse(b, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>The first child element of that name whose attribute has the given number, or null.</summary>
        public static XElement Find(XElement parent, string name, string attribute, ulong value)
        {
            return parent.Elements(name).FirstOrDefault(e => e.Attribute(attribute) != null && Number(e, attribute) == value);
        }
    }
}
