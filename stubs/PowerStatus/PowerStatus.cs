// Stand-in for SystemInformation.PowerStatus of the framework's Windows Forms (PowerStatus, BatteryChargeStatus,
// PowerLineStatus), which Mono does not implement: the battery and the power line of the simulated machine,
// read from the <Power> section of its description file each time they are asked for (an edit of the file
// unplugs or plugs in the machine).
using System;
using System.Xml.Linq;
using SimulatedMachine;

namespace System.Windows.Forms
{
    public static class SystemInformation
    {
        public static PowerStatus PowerStatus
        {
            get { return new PowerStatus(); }
        }
    }

    public class PowerStatus
    {
        public BatteryChargeStatus BatteryChargeStatus
        {
            get { return (BatteryChargeStatus)Enum.Parse(typeof(BatteryChargeStatus), (string)Machine.CurrentSection("Power").Attribute("battery") ?? "NoSystemBattery"); }
        }

        public PowerLineStatus PowerLineStatus
        {
            get { return (PowerLineStatus)Enum.Parse(typeof(PowerLineStatus), (string)Machine.CurrentSection("Power").Attribute("line") ?? "Online"); }
        }
    }

    public enum BatteryChargeStatus
    {
        High = 1,
        NoSystemBattery = 128
    }

    public enum PowerLineStatus
    {
        Offline = 0,
        Online = 1
    }
}
