/*
 * Loads and saves the auto- and manual-tuning settings as one XML document, through XmlSerializer,
 * and holds shared constants for a channel count and an IPC address format.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Intel.PerfTune;

// config file specification
namespace Intel.PerfTune.Config
{
    [Serializable()]
    public class PerfTuneConfig
    {
        /// <summary>
        /// XmlSerializer runs these initializers before reading, so a file that omits a section
        /// keeps its default object instead of null.
        /// </summary>
        public  AutoTuneConfig AutoTune = new AutoTuneConfig();
        public  ManualTuneConfig ManualTune = new ManualTuneConfig();

        /// <summary>
        /// Static and const members are not written to or read from the XML file.
        /// </summary>
        public static int MaxChannels = 48;
        public const string IpcUrlFormat = "ipc://{0}{1}{2}/{3}";
        public const string PortNameValue = "PerfTuneServicePort";
        public const string PortNameSeparator = ":";

        public static PerfTuneConfig LoadConfiguration(string file_name)
        {
            PerfTuneConfig ptc;
            XmlSerializer ser = new XmlSerializer(typeof(PerfTuneConfig));
            FileStream fs = new FileStream(file_name, FileMode.Open);
            ptc = (PerfTuneConfig)ser.Deserialize(fs);
            fs.Close();
            return ptc;
        }

        public static void SaveConfiguration(string file_name, PerfTuneConfig ptc)
        {
            XmlSerializer ser = new XmlSerializer(typeof(PerfTuneConfig));
            // CreateNew throws an IOException if the file already exists, so an existing
            // configuration is never overwritten.
            FileStream fs = new FileStream(file_name, FileMode.CreateNew);
            ser.Serialize(fs, ptc);
            fs.Close();
        }
    }

    [Serializable]
    public struct UsageRangeData
    {
        public float RangeMin, RangeMax, NominalMin, NominalMax, HighWarningThreshold;
    }

    [Serializable]
    public struct ZoneTemperatureRangeData
    {
        public float RangeMin, RangeMax, NominalMin, NominalMax, HighWarningThreshold;
    }

}
