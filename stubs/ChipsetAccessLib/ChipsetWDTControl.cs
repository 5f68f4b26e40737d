// Stand-in for the watchdog timer part of the chipset access COM library (IChipsetWDTControl,
// ChipsetWDTControl, ChipsetWDTControlClass). Presence, capabilities and the state at start (running,
// fired, BIOS-to-OS support) come from the <Watchdog> section of the simulated machine.
// A watchdog left without a ping past its timeout does not reset this machine: it stops and is marked
// fired, which WdtTimeoutOccurred reports (as after a reboot by the watchdog). Timeouts are milliseconds.
using System;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using SimulatedMachine;

namespace ChipsetAccessLib
{
    public interface IChipsetWDTControl
    {
        void WdtIsPresent(out int present);
        void WdtGetTimeOutCapabilities(out uint minimum, out uint maximum, out uint resolution);
        void WdtGetBiosToOsSupport(ref int supported);
        void WdtIsRunning(out int running, out uint timeout, out uint pings);
        void WdtStart(uint timeout, uint pings);
        void WdtPing();
        void WdtStop();
        void WdtTimeoutOccurred(out int occurred, int clear);
        void ClaimWdtControl();
        void RequestBiosToOsWdt(uint seconds);
    }

    public interface ChipsetWDTControl : IChipsetWDTControl
    {
    }

    public class ChipsetWDTControlClass : ChipsetWDTControl
    {
        private static readonly object s_lock = new object();
        private static XElement s_root;
        private static bool s_running;
        private static bool s_fired;
        private static uint s_timeout;
        private static uint s_pings;
        private static DateTime s_deadline;
        private static uint s_bootRequestSeconds;

        /// <summary>The description's section; loads the state at start and marks a watchdog past its timeout as fired.</summary>
        private static XElement Update()
        {
            XElement section = Machine.Section("Watchdog");
            if (s_root != Machine.Root)
            {
                s_root = Machine.Root;
                s_running = Values.Flag(section, "running");
                s_fired = Values.Flag(section, "fired");
                s_timeout = (uint)Values.Number(section, "timeout", Values.Number(section, "maxTimeout"));
                s_pings = 0;
                s_deadline = DateTime.UtcNow.AddMilliseconds(s_timeout);
                s_bootRequestSeconds = 0;
            }
            if (!Values.Flag(section, "present"))
                throw new COMException("No watchdog timer on this machine.");
            if (s_running && DateTime.UtcNow > s_deadline)
            {
                s_running = false;
                s_fired = true;
            }
            return section;
        }

        public void WdtIsPresent(out int present)
        {
            lock (s_lock)
                present = Values.Flag(Machine.Section("Watchdog"), "present") ? 1 : 0;
        }

        public void WdtGetTimeOutCapabilities(out uint minimum, out uint maximum, out uint resolution)
        {
            lock (s_lock)
            {
                XElement section = Update();
                minimum = (uint)Values.Number(section, "minTimeout");
                maximum = (uint)Values.Number(section, "maxTimeout");
                resolution = (uint)Values.Number(section, "resolution");
            }
        }

        public void WdtGetBiosToOsSupport(ref int supported)
        {
            lock (s_lock)
                supported = Values.Flag(Update(), "biosToOs") ? 1 : 0;
        }

        public void WdtIsRunning(out int running, out uint timeout, out uint pings)
        {
            lock (s_lock)
            {
                Update();
                running = s_running ? 1 : 0;
                timeout = s_timeout;
                pings = s_pings;
            }
        }

        public void WdtStart(uint timeout, uint pings)
        {
            lock (s_lock)
            {
                XElement section = Update();
                if (timeout < Values.Number(section, "minTimeout") || timeout > Values.Number(section, "maxTimeout"))
                    throw new COMException(string.Format("Watchdog timeout {0} ms is out of range.", timeout));
                s_timeout = timeout;
                s_pings = pings;
                s_deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                s_running = true;
            }
        }

        public void WdtPing()
        {
            lock (s_lock)
            {
                Update();
                if (!s_running)
                    throw new COMException("The watchdog timer is not running.");
                s_pings++;
                s_deadline = DateTime.UtcNow.AddMilliseconds(s_timeout);
            }
        }

        public void WdtStop()
        {
            lock (s_lock)
            {
                Update();
                s_running = false;
            }
        }

        public void WdtTimeoutOccurred(out int occurred, int clear)
        {
            lock (s_lock)
            {
                Update();
                occurred = s_fired ? 1 : 0;
                if (clear != 0)
                    s_fired = false;
            }
        }

        /// <summary>Takes over a watchdog the BIOS started at boot: it keeps running and is pinged from now on.</summary>
        public void ClaimWdtControl()
        {
            lock (s_lock)
            {
                Update();
                s_deadline = DateTime.UtcNow.AddMilliseconds(s_timeout);
            }
        }

        /// <summary>Asks the BIOS to start the watchdog at the next boot (kept; this machine never reboots).</summary>
        public void RequestBiosToOsWdt(uint seconds)
        {
            lock (s_lock)
            {
                if (!Values.Flag(Update(), "biosToOs"))
                    throw new COMException("The BIOS cannot start the watchdog timer at boot.");
                s_bootRequestSeconds = seconds;
            }
        }
    }
}
