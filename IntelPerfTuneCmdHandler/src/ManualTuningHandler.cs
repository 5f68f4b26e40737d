/*
 * Sets up and runs the manual-tuning command handler: the constructor stores the tuning,
 * monitoring and virtual-device interfaces, reads memory profile data and turns on AC/battery
 * switching only on battery systems. InitManualTuningHandler must follow construction. It probes
 * the watchdog driver, derives a hardware timeout and ping period, builds a repeating timer, and
 * registers a ping callback if the watchdog is already running. It also records whether a watchdog
 * reboot happened, fills the item-init list and dependency map, and calls _CommonInitHandler.
 * Apply/commit results arrive per item in _OnApplyCommitMessageComplete, which files them on their
 * transaction; once none are pending it raises OnTransactionComplete and notifies the power-event
 * switcher. FinalizePowerEventSwitchingInit starts a WMI watcher whose events push the current
 * AC/battery state into that switcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Management;

using Intel.Utilities;
using Intel.Utilities.Smbios;
using ChipsetAccessLib;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.CommonDefs;
using Intel.GenericParameters;
using Intel.PerfTune.ServerUtilities;
using Intel.PerfTune.ServerUtilities.XMP;
using Intel.PerfTune.VirtualDevices;
using Intel.PerfTune.Config;
using Intel.PerfTune.Client;
using Intel.PerfTune.Profile;
using Intel.PerfTune.ServerUtilities.ProcessorDetails;
using Intel.PerfTune.CmdHandler.Properties;


namespace Intel.PerfTune.CmdHandler
{
    public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions, IDisposable, IProcThrottleEventDispatch
    {
        /// <summary>
        /// Milliseconds _StallUntilNothingAffectedIsPending sleeps between scans of the outstanding
        /// transactions.
        /// </summary>
        public const int _PendingACSleep = 50;

        /// <summary>
        /// Makes SaveLastKnownGoodSettings write the profile at most once per handler. It is set
        /// only after both the file save and the UI update return, so a failed attempt leaves it
        /// false and a later call tries again.
        /// </summary>
        bool m_LastKnownGoodSaved = false;
        /// <summary>
        /// WMI watcher created by FinalizePowerEventSwitchingInit and stopped and cleared by
        /// UnRegisterFromSystemEvents; it stays null when power-event switching is not enabled.
        /// </summary>
        ManagementEventWatcher _watcher = null;

        // Hardware access
        protected IManualTune m_ManualTune = null;
        protected IHardwareMonitor m_HardwareMonitor = null;
        // Queued requests
        protected Dictionary<EventId, RequestInfo> m_Requests = null;

        // Memory timings enable flag
        protected bool m_MemoryTimingsEnabled = false;
        protected IMemoryStick[] m_MemoryStickArray = null;

        //Memory config XML
        protected SmbiosData m_SmbiosStructure = null;
        protected List<SmbiosTypeData> m_SmbiosMemoryData = null;

        // Basic config items
        protected ManualTuneConfig m_Config = null;

        // Watchdog timer caps/settings
        protected uint m_WdtTimeoutMin = 0;
        /// <summary>
        /// With m_WdtTimeoutMin above, holds the driver-reported watchdog range and step in
        /// milliseconds, as the log lines label them. All stay 0 when no watchdog is present or the
        /// capability query throws.
        /// </summary>
        protected uint m_WdtTimeoutMax = 0;
        protected uint m_WdtTimeoutResolution = 0;
        /// <summary>
        /// Target that _CalculateTimeout rounds onto the hardware grid; 30 s becomes 30000 ms. Only
        /// InitManualTuningHandler reads it, so a change must be made before that call to take
        /// effect.
        /// </summary>
        public TimeSpan WdtStabilityTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Null means no usable watchdog, and IsWatchdogTimerEnabled tests exactly that. Init
        /// creates it disabled, auto-resetting, with Interval set to m_WdtPing, and sets it back to
        /// null if the watchdog setup throws past its inner catches.
        /// </summary>
        protected HighPriorityTimer m_WdtTimer = null;
        /// <summary>
        /// Runtime watchdog timeout in ms chosen by _CalculateTimeout; 0 until capabilities are
        /// read.
        /// </summary>
        protected uint m_WdtTimeout = 0;
        /// <summary>
        /// Boot-time timeout in ms, taken from the config value in seconds times 1000. It is forced
        /// to 0 when that falls outside [min, max], and left 0 when the BIOS reports it cannot
        /// enable the watchdog at boot.
        /// </summary>
        protected uint m_WdtRebootTimeout = 0;
        /// <summary>
        /// Ping period in ms, half of m_WdtTimeout with a floor of 1, so the timer fires twice per
        /// timeout window. Example: timeout 30000 gives ping 15000; timeout 1 gives 0, raised to 1.
        /// </summary>
        protected uint m_WdtPing = 0;

        // Load line calibration setting and mapping
        private readonly ItemId[] VoltagePriorityList = new ItemId[] {
            ItemId.ProcessorIoLoadLineCalibration, 
            ItemId.PllOvLoadLineCalibration, 
            ItemId.ImcVdd,
            ItemId.NBVoltageAdjust,
            ItemId.GVVoltageAdjust,
            ItemId.IccSaLoadLineCalibration,
            ItemId.EdramVoltageAdjust
        };

        // Item dependency list
        protected Dictionary<ItemId, List<ItemId>> m_ItemDepedentDictionary = new Dictionary<ItemId, List<ItemId>>();
        /// <summary>
        /// Field initializers run before this body, so m_Xmp and m_PowerEventSwitching already hold
        /// instances when they are used here. The handler is not usable for tuning until
        /// InitManualTuningHandler has also run.
        /// </summary>
        public ManualTuningHandler(IManualTune manualTune,
            IHardwareMonitor hardwareMonitor, VirtualDeviceCommandProcessor vdCmdProcessor, ManualTuneConfig config, ManualResetEvent synchEvent)
            : base(synchEvent)
        {
            m_ManualTune = manualTune;
            m_HardwareMonitor = hardwareMonitor;
            m_VdCommandProcessor = vdCmdProcessor;
            m_Config = config;
            m_Xmp.ReadXmpData();
            // Switching is enabled only if all three hold: the config allows it, a battery is
            // reported, and ServiceInitShutdownNotice.NotificationRequired() returns false.
            // Desktops without a battery therefore never start the power-event watcher.
            m_PowerEventSwitching.SetEnabled(config.EnablePowerEventSwitching && _BatteryIsPresent() && !ServiceInitShutdownNotice.NotificationRequired());
            // Publishes the processor brand string as a property on the tuning interface so it can
            // be read through m_ManualTune.Properties.
            manualTune.Properties.SetProperty("CPUBrandString", ProcessorDetails.GetProcessorBrandString());
        }
        /// <summary>
        /// Reports whether the timer object exists, not whether it is running. Init creates it with
        /// Enabled set to false, so this can be true while no pings are being sent.
        /// </summary>
        public bool IsWatchdogTimerEnabled
        {
            get
            {
                return !Object.ReferenceEquals(null, m_WdtTimer);
            }
        }
        /// <summary>
        /// Walks up from min in steps of res and stops before passing max or target. The result is
        /// the largest min + k*res within both bounds, or min itself when even one step is too
        /// large. Example: min 1000, max 60000, res 7000, target 30000 goes 1000, 8000, 15000,
        /// 22000, 29000; 36000 exceeds target, so it returns 29000. If target is below min, min is
        /// returned anyway.
        /// </summary>
        private uint _CalculateTimeout(uint min, uint max, uint res, uint target)
        {
            uint retval = min;
            bool loop = true;
            while (loop)
            {
                uint nextval = retval + res;
                if ((nextval <= max) && (nextval <= target))
                {
                    retval = nextval;
                }
                else
                {
                    loop = false;
                }
            }
            return retval;
        }

        // Creator Must call this immediately after construction or worse bad things happen.
        public virtual void InitManualTuningHandler()
        {
            // Read once up front; it only decides whether MemorySVPcloseddIMM is added to the init
            // list.
            PlatformDetection.ProcessorType processorType = PlatformDetection.GetProcessorType();
            int wdtPresent = 0;
            int wdtIsRunning = 0;
            bool boolResult;
            int biosToOsSupport;
            uint requestedRebootTimeout;
            uint tmpReadCounter;
            uint tmpDisableWaitTime;
            Exception exception;
            try
            {
                // Starting from 0 means a throwing driver call leaves the flags at "absent" and
                // "not running". This is what makes the later wdtIsRunning test fall through when
                // WdtIsRunning fails.
                wdtPresent = 0;
                wdtIsRunning = 0;
                try
                {
                    // Each driver call has its own try, so a failure is logged with that call's
                    // name and the flow continues with a conservative default instead of reaching
                    // the outer catch.
                    m_Wdt.WdtIsPresent(out wdtPresent); // See if the Watchdog Timer is present
                }
                catch (Exception Ex)
                {
                    ExceptionHandling.Log(EventLogEntryType.Error,
                        string.Format(Resources.FailedCallToXtuServiceDriver, "WdtIsPresent"),
                        Ex,
                        ExceptionHandling.DefaultAppName,
                        ExceptionHandling.DefaultFileName);
                    wdtPresent = 0;
                }
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: presence = {0}", wdtPresent != 0));

                // If the Watchdog Timer is present...
                if (wdtPresent != 0)
                {
                    try
                    {
                        // The capabilities are written straight into the fields, and boolResult
                        // gates every later watchdog step, so a failed query skips timer creation
                        // entirely and m_WdtTimer stays null.
                        m_Wdt.WdtGetTimeOutCapabilities(out m_WdtTimeoutMin, out m_WdtTimeoutMax, out m_WdtTimeoutResolution); // Get its capabilities
                        boolResult = true;
                    }
                    catch (Exception Ex)
                    {
                        ExceptionHandling.Log(EventLogEntryType.Error,
                            string.Format(Resources.FailedCallToXtuServiceDriver, "WdtGetTimeOutCapabilities"),
                            Ex,
                            ExceptionHandling.DefaultAppName,
                            ExceptionHandling.DefaultFileName);
                        boolResult = false;
                    }
                    if (boolResult == true)
                    {
                        // The TimeSpan becomes 30000 ms and is cast to uint before it is rounded
                        // onto the hardware's min/step grid.
                        m_WdtTimeout = _CalculateTimeout(m_WdtTimeoutMin, m_WdtTimeoutMax, m_WdtTimeoutResolution, (uint)WdtStabilityTimeout.TotalMilliseconds);
                        // Halve the timeout for the ping period, then raise a 0 result (from a
                        // timeout of 0 or 1) to 1 ms so the timer interval is never zero.
                        m_WdtPing = m_WdtTimeout / 2;
                        m_WdtPing = m_WdtPing == 0 ? 1 : m_WdtPing;
                        // Dump its capabilities to the log file.
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: Timeout Min (ms) = {0}", m_WdtTimeoutMin));
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: Timeout Max (ms) = {0}", m_WdtTimeoutMax));
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: Timeout Resolution (ms) = {0}", m_WdtTimeoutResolution));
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: Configured Timeout (ms) = {0}", m_WdtTimeout));
                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: Ping Period (ms) = {0}", m_WdtPing));

                        // Reset before the by-ref call so a throw leaves "BIOS cannot enable at
                        // boot", which skips the boot-timeout handling and the ClaimWdtControl
                        // path.
                        biosToOsSupport = 0;
                        try
                        {
                            m_Wdt.WdtGetBiosToOsSupport(ref biosToOsSupport); // Can request to have it enabled a boot
                        }
                        catch (Exception Ex)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Error,
                                string.Format(Resources.FailedCallToXtuServiceDriver, "WdtGetBiosToOsSupport"),
                                Ex,
                                ExceptionHandling.DefaultAppName,
                                ExceptionHandling.DefaultFileName);
                            biosToOsSupport = 0;
                        }

                        ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: BIOS can enable WDT at boot = {0}", biosToOsSupport != 0));
                        if (biosToOsSupport != 0)
                        {
                            // The config value is treated as seconds: 120 becomes 120000 ms.
                            // requestedRebootTimeout keeps that unadjusted number for the warning
                            // message.
                            requestedRebootTimeout = m_WdtRebootTimeout = m_Config.DefaultWdtBootTimeout * 1000;
                            // Values outside the hardware range are zeroed rather than clamped.
                            // Example: range [1000, 60000] with 120000 requested fails the max
                            // test, becomes 0, and the warning below reports both the range and
                            // 120000.
                            if (m_WdtRebootTimeout < m_WdtTimeoutMin)
                            {
                                // quiety adjust to an acceptable vallue
                                m_WdtRebootTimeout = 0;
                            }
                            if (m_WdtRebootTimeout > m_WdtTimeoutMax)
                            {
                                // quiety adjust to an acceptable vallue
                                m_WdtRebootTimeout = 0;
                            }
                            if (m_WdtRebootTimeout > 0)
                            {
                                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: BIOS will use a reboot-scenario timeout of {0} ms.", m_WdtRebootTimeout));
                            }
                            else
                            {
                                // we tell the user that we can't persistently set the system to a customer-chosen reboot-scenario,
                                // because the requested timeout is outside the supported hardware range
                                ExceptionHandling.Log(EventLogEntryType.Warning, string.Format("WDT_INFO: BIOS is able to enable WDT at boot-time, but the supported timeout range of [{0}, {1}] cannot support the requested timeout of {2}.",
                                    m_WdtTimeoutMin, m_WdtTimeoutMax, requestedRebootTimeout));
                            }
                        }
                        // Create the timer
                        m_WdtTimer = new HighPriorityTimer();
                        // Each elapsed tick runs _WdtTimer_Elapsed. The timer is left disabled
                        // here; nothing in this method turns it on.
                        m_WdtTimer.Elapsed += new HighPriorityTimer.HighPriorityElapsedEventHandler(_WdtTimer_Elapsed);
                        m_WdtTimer.AutoReset = true; // We want it to "continue" to reset itself.
                        // Set to Disabled
                        m_WdtTimer.Enabled = false;
                        // Set the ping period
                        m_WdtTimer.Interval = m_WdtPing;
                        // Check to see if the timer is already running.
                        try
                        {
                            // Only the running flag is used; the counter and disable wait time
                            // returned with it are discarded. On a throw, wdtIsRunning keeps its 0
                            // and the watchdog is treated as stopped.
                            m_Wdt.WdtIsRunning(out wdtIsRunning, out tmpReadCounter, out tmpDisableWaitTime);
                        }
                        catch (Exception Ex)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Error,
                                string.Format(Resources.FailedCallToXtuServiceDriver, "WdtIsRunning"),
                                Ex,
                                ExceptionHandling.DefaultAppName,
                                ExceptionHandling.DefaultFileName);
                        }
                        // A watchdog already running at startup was either enabled by the BIOS, in
                        // which case the driver is asked to hand control back, or started
                        // unexpectedly, which is only warned about. Either way a ping callback is
                        // registered under WdtObjectBootedWithWdtEnabled.
                        if (wdtIsRunning != 0)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Information, string.Format("WDT_INFO: Watchdog Timer is already running."));
                            if (biosToOsSupport != 0)
                            {
                                try
                                {
                                    m_Wdt.ClaimWdtControl(); // Tell the driver that we want control back

                                    // The caught exception doubles as the outcome flag: null logs
                                    // at Information with success=True, non-null logs at Error
                                    // with the exception attached.
                                    exception = null;
                                }
                                catch (Exception Ex)
                                {
                                    ExceptionHandling.Log(EventLogEntryType.Error,
                                        string.Format(Resources.FailedCallToXtuServiceDriver, "ClaimWdtControl"),
                                        Ex,
                                        ExceptionHandling.DefaultAppName,
                                        ExceptionHandling.DefaultFileName);
                                    exception = Ex;
                                }
                                ExceptionHandling.Log(exception != null ? EventLogEntryType.Error : EventLogEntryType.Information, string.Format("WDT_INFO: ClaimWdtControl returned with a success={0}.", exception == null), exception, null, ExceptionHandling.DefaultFileName);
                            }
                            else
                            {
                                ExceptionHandling.Log(EventLogEntryType.Warning, Resources.SystemBootedWithWdtEnabledUnexpectedly, null, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                            }
                            // Since it is enabled, and the software hasn't started, start pinging it until it's turned back on by user-mode software
                            // Make sure to run.
                            RegisterWatchdogTimerObject(WdtObjectBootedWithWdtEnabled, new DelegatePingWatchdogTimer(_OnWdtPing));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Reached only when something outside the per-call try blocks throws, for example
                // timer construction or registration. The timer is dropped so
                // IsWatchdogTimerEnabled reports false, and item initialization below still runs.
                ExceptionHandling.Log(EventLogEntryType.Warning, Resources.AutoTuning_Warning_WatchdogTimerNotAvailable, Ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                // Just bury any re-thrown exceptions (especially if they didn't get thrown from the dispatch thread. 
                // Nothing that can be done at this point, and no reason to disable the CPU.
                m_WdtTimer = null;
            }
            // Check to see if since the last boot, the Watchdog has fired.
            int recoveryOccurred;
            try
            {
                // Runs even when watchdog setup failed. A nonzero result sets the WDTRecover
                // property to true; a zero result leaves the property untouched here.
                m_Wdt.WdtTimeoutOccurred(out recoveryOccurred, 1);
                if (recoveryOccurred != 0)
                {
                    ExceptionHandling.Log(EventLogEntryType.Information, "System reports that the Watchdog timer has fired, causing a reboot", null, null, ExceptionHandling.DefaultFileName);
                    m_ManualTune.Properties.SetProperty("WDTRecover", true);
                }
            }
            catch (Exception Ex)
            {
                ExceptionHandling.Log(EventLogEntryType.Warning, "Could not determine if the system is recovering from instability.", Ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }

            // Fill the dictionaries
            m_Requests = new Dictionary<EventId, RequestInfo>();
            // Every tunable item begins as NOT_INITIALIZED. Dictionary.Add throws on a repeated
            // key, so each ItemId may appear once across these calls and the two range loops
            // below.
            m_ItemInitList.Add(ItemId.CpuRatio, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.CpuPllVoltageOverride, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.LlcShareRatio, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ProcessorIoLoadLineCalibration, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.SvpOptimizedTimings, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GVVoltageAdjust, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.IccSaLoadLineCalibration, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.PllOvLoadLineCalibration, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ImcVdd, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.EdramVoltageAdjust, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.NBVoltageAdjust, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GVVF0, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GVVF1, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GVVF2, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GVVF3, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GtMaxRatio, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.EdramMode, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.EdramRatio, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.VccApClampingLevel, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.VccApVrm, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.VccAtomSvidProgram, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ExtremeMemoryProfileFrequency, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ExtremeMemoryProfileVPPVoltage, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.Xmp, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.XmpProfile, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GtExtraTurboVoltage, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.CpuFiveOhmLoadline, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.DynamicMemoryScaling, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GTVoltageOverride, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.IsaHangFix, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.MemoryRatio, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.MemoryLatencyFastMode, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GTVoltageMode, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GTVoltageOffset, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.MemorySVPlowerCAC, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.Ctc, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.MemorySVPlowerDimm, InitStatus.NOT_INITIALIZED);
            // Server processors never get an init entry for MemorySVPcloseddIMM.
            if (processorType != PlatformDetection.ProcessorType.Server)
            {
                m_ItemInitList.Add(ItemId.MemorySVPcloseddIMM, InitStatus.NOT_INITIALIZED);
            }
            m_ItemInitList.Add(ItemId.ScheduledTurboMode, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.MemorySVPsClosedCAC, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GtOcMode, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GtOcVoltageOffset, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.GtOcVoltageFixed, InitStatus.NOT_INITIALIZED);

            // Add virtual device item
            for (ItemId i = ItemId.VDFIRST; i <= ItemId.VDLAST; i++)
            {
                // The loop is inclusive at both ends and steps through every integer value from
                // VDFIRST to VDLAST, whether or not each value has a named member.
                m_ItemInitList.Add(i, InitStatus.NOT_INITIALIZED);
            }

            // Add code injection item.
            for (ItemId ci = ItemId.CodeInjectionFirst; ci <= ItemId.CodeInjectionLast; ci++)
            {
                 // Same inclusive walk for the code-injection range; an overlap with the
                 // virtual-device range or a named item above would throw on Add.
                 m_ItemInitList.Add(ci, InitStatus.NOT_INITIALIZED);
            }

            // Item dependency list
            List<ItemId> fsbList = new List<ItemId>();
            // These seven items are stored as the dependency list of CpuFiveOhmLoadline, the key
            // used at the Add below.
            fsbList.Add(ItemId.MemoryRatio);
            fsbList.Add(ItemId.MemoryLatencyFastMode);
            fsbList.Add(ItemId.GTVoltageMode);
            fsbList.Add(ItemId.GTVoltageOffset);
            fsbList.Add(ItemId.GTVoltageOverride);
            fsbList.Add(ItemId.DynamicMemoryScaling);
            fsbList.Add(ItemId.IsaHangFix);

            m_ItemDepedentDictionary.Add(ItemId.CpuFiveOhmLoadline, fsbList);

            // Item dependency list
            List<ItemId> ctcList = new List<ItemId>();
            // Ctc and ScheduledTurboMode each list the other as their only dependent, so the
            // mapping is symmetric between the two.
            ctcList.Add(ItemId.ScheduledTurboMode);
            m_ItemDepedentDictionary.Add(ItemId.Ctc, ctcList);
            List<ItemId> itsList = new List<ItemId>();
            itsList.Add(ItemId.Ctc);
            m_ItemDepedentDictionary.Add(ItemId.ScheduledTurboMode, itsList);

            // Runs last, after the request table, init list and dependency map are all populated.
            _CommonInitHandler();
        }

        /// <summary>
        /// Maps the Windows power-line status: Offline gives Battery and Online gives AC. Any other
        /// value, such as Unknown, logs a warning and is treated as AC.
        /// </summary>
        private Intel.PerfTune.Public.PowerState _GetCurrentPowerState()
        {
            PowerState currentPowerState = PowerState.AC;
            System.Windows.Forms.PowerLineStatus pls = System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus;
            switch(pls)
            {
                case System.Windows.Forms.PowerLineStatus.Offline:
                    currentPowerState = PowerState.Battery;
                    break;
                case System.Windows.Forms.PowerLineStatus.Online:
                    currentPowerState = PowerState.AC;
                    break;
                default:
                    ExceptionHandling.Log(EventLogEntryType.Warning, "Unknown power-line status encountered. Assuming AC power.");
                    currentPowerState = PowerState.AC;
                    break;
            }
            return currentPowerState;
        }

        /// <summary>
        /// Fires on the watcher's thread for every Win32_PowerManagementEvent, whatever its event
        /// type. The event arguments are ignored and the power status is re-read, and any exception
        /// is written to the console and swallowed inside the callback.
        /// </summary>
        private void watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                if (!Object.ReferenceEquals(null, m_PowerEventSwitching) && m_PowerEventSwitching.IsEnabled)
                {
                    m_PowerEventSwitching.SignalChangeInPowerState(_GetCurrentPowerState());
                }
            }
            catch (Exception failed)
            {
                Console.WriteLine(failed.Message);
            }
        }

        /// <summary>
        /// Only acts when switching is enabled. PerformInitialAlignment runs before the watcher
        /// starts, so the initial alignment happens before any forwarded power event.
        /// </summary>
        public void FinalizePowerEventSwitchingInit()
        {
            if (!object.ReferenceEquals(null, m_PowerEventSwitching) && m_PowerEventSwitching.IsEnabled)
            {
                m_PowerEventSwitching.PerformInitialAlignment();

                WqlEventQuery pmQuery = new WqlEventQuery("Win32_PowerManagementEvent");
                _watcher = new ManagementEventWatcher(pmQuery);
                _watcher.EventArrived += new EventArrivedEventHandler(watcher_EventArrived);
                _watcher.Start();
            }
        }

        /// <summary>
        /// Stops and drops the watcher, and does nothing when none was created.
        /// </summary>
        public void UnRegisterFromSystemEvents()
        {
            if (_watcher != null)
            {
                _watcher.Stop();
                _watcher = null;
            }
        }

        #region Utilities
        /// <summary>
        /// Returns true for every charge status except NoSystemBattery, Unknown included. The
        /// constructor uses it to decide whether power-event switching can be enabled.
        /// </summary>
        public bool _BatteryIsPresent()
        {
            bool retval = false;
            if (System.Windows.Forms.SystemInformation.PowerStatus.BatteryChargeStatus != 
                System.Windows.Forms.BatteryChargeStatus.NoSystemBattery)
            {
                retval = true;
            }
            return retval;
        }
        #endregion Utilities
        /// <summary>
        /// Snapshots the boot-time state, not the current settings, into LastKnownGoodSettings.xml
        /// under the application directory, then hands the same profile to m_ManualTune. Errors are
        /// logged and never rethrown.
        /// </summary>
        public void SaveLastKnownGoodSettings()
        {
            try
            {
                if (!m_LastKnownGoodSaved)
                {
                    // Save into the file
                    Intel.PerfTune.Profile.ManualTuneProfile p = new ManualTuneProfile();
                    string profileFileName = DirectoryLookup.ApplicationDirectory() + "LastKnownGoodSettings.xml";

                    // CloneAsStateAtBoot provides the values, and ProfileSource.InternalFile tags
                    // where the profile came from.
                    p.CopyInputFromEx(m_ManualTune.CloneAsStateAtBoot(), ProfileSource.InternalFile);
                    p.SaveProfile(profileFileName);

                    // Save in UI
                    m_ManualTune.UpdateLastKnownGoodSettings(p);
                    m_LastKnownGoodSaved = true;
                }
            }
            catch (Exception Ex)
            {
                ExceptionHandling.Log(EventLogEntryType.Error, "Unable to save Last Known Good Settings profile.", Ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
        }

        #region Transaction Management
        protected IDictionary<ItemId, IInitializedSettingDeferred> m_Deferred = new Dictionary<ItemId, IInitializedSettingDeferred>();
        protected Dictionary<ConstraintTypes, Object> m_Constraints = new Dictionary<ConstraintTypes, object>();
        
        #region WDT
        protected Dictionary<Object, DelegatePingWatchdogTimer> m_RegisteredWdtObjects = new Dictionary<Object, DelegatePingWatchdogTimer>();

        // Interfaces
        protected ChipsetWDTControl m_Wdt = new ChipsetWDTControlClass(); // Watchdog timer driver interface
        #endregion WDT

        protected Intel.PerfTune.ServerUtilities.XMP.IXmpSupport m_Xmp = new XmpSupport(); // XMP Interface.
        /// <summary>
        /// Created at declaration, so the constructor's SetEnabled call always has an instance to
        /// work on.
        /// </summary>
        protected IPowerEventSwitching m_PowerEventSwitching = new PowerEventSwitching(); // Battery / AC awareness.
        
        // Outstanding apply/commit transactions
        protected List<ApplyCommitTransaction> m_Transactions = new List<ApplyCommitTransaction>();

        /// <summary>
        /// Called once per item message. The context must be an ApplyCommitMessageContext whose
        /// Context is the ApplyCommitTransaction, or the casts throw. A result counts as failed if
        /// ReturnValue is false or any exception was collected, even when ReturnValue is true.
        /// </summary>
        private void _OnApplyCommitMessageComplete(Object acm_context)
        {
            // Update transaction counter
            ApplyCommitMessageContext message_context = (ApplyCommitMessageContext)acm_context;
            ApplyCommitTransaction transaction = (ApplyCommitTransaction)message_context.Context;
            bool isComplete;
            // Locking the transaction serializes concurrent item callbacks, so the decrement, the
            // result filing and the IsPending read form one step.
            lock (transaction)
            {
                transaction.PendingACCountDecrement(message_context.Item);
                // Dictionary.Add throws if the same item reports twice in one transaction, or if
                // two items share a localized name.
                if ((message_context.ReturnValue == false) || (message_context.Exceptions.Count > 0))
                {
                    // Failed or errors encountered
                    transaction.FailedValues.Add(message_context.Item, message_context.RequestedValue);
                    transaction.FailedValuesLocalizedItems.Add(message_context.Item.GetLocalizedItemIdString(), message_context.RequestedValue);
                    // A new list is made so later changes to the message's exception list do not
                    // alter the stored error details.
                    transaction.ErrorDetails.Add(message_context.Item, new List<Exception>(message_context.Exceptions));
                    transaction.ErrorDetailsLocalizedItems.Add(message_context.Item.GetLocalizedItemIdString(),
                        ExceptionHandling.BuildLogMessage(EventLogEntryType.Error, "Errors during apply/commit.", message_context.Exceptions, (null != ExceptionHandling.DefaultFileName)));
                }
                else
                {
                    // Success
                    transaction.SuccessValues.Add(message_context.Item, message_context.RequestedValue);
                    transaction.SuccessValuesLocalizedItems.Add(message_context.Item.GetLocalizedItemIdString(), message_context.RequestedValue);
                }
                // Completion is read under the lock but handled after release, so the completion
                // work never holds the transaction lock.
                isComplete = !transaction.IsPending;
            }
            // If work left, do NOT pass go.
            if (isComplete)
            {
                // The transaction is removed and its event raised before the power-event switcher
                // hears that an apply finished.
                _IfTransactionCompleteTasks(transaction);
                // Let the power-event switcher know that an apply just completed
                if (!Object.ReferenceEquals(null, m_PowerEventSwitching) && m_PowerEventSwitching.IsEnabled)
                {
                    m_PowerEventSwitching.SignalApplyCommitCompleted();
                }
            }
        }

        /// <summary>
        /// Re-checks IsPending under the m_Transactions lock before removing the transaction and
        /// raising OnTransactionComplete. Handlers get a copy from CopyToRemotedACTransWrapper with
        /// a null sender, and they run while that lock is still held.
        /// </summary>
        private void _IfTransactionCompleteTasks(ApplyCommitTransaction transaction)
        {
            // Make sure this is not invoked twice.
            lock (m_Transactions)
            {
                if (!transaction.IsPending)
                {
                    // If this transaction is complete, remove it from the transaction list
                    ExceptionHandling.Log(EventLogEntryType.Information, string.Format("TRANSACTION_COMPLETE: TransactionID={0} is_apply={1} completed with {2} errors.", transaction.TransactionID, transaction.IsApply, transaction.FailedValues.Count));
                    m_Transactions.Remove(transaction);

                    // Raise the transaction complete event
                    if (!Object.ReferenceEquals(null, OnTransactionComplete))
                    {
                        IApplyCommitTransaction actTrans = transaction.CopyToRemotedACTransWrapper();
                        // Transaction done, raise the event
                        OnTransactionComplete(null, actTrans);
                    }
                }
            }
        }
        /// <summary>
        /// Polls until no item that _NeedsApplyOrCommit(item, true, true) flags still has a pending
        /// count in any outstanding transaction. Each overlap found causes a 50 ms sleep and a full
        /// rescan from the first key. The method has no exit other than the overlap clearing.
        /// </summary>
        private void _StallUntilNothingAffectedIsPending()
        {
            bool waitLonger = true;
            while (waitLonger)
            {
                waitLonger = false;
                // Check to see if there is anything that any outstanding transaction is interested in.
                System.Collections.Generic.IEnumerator<ItemId> itemEnumerator = m_ItemParameterList.Keys.GetEnumerator();
                while (itemEnumerator.MoveNext())
                {
                    ItemId item = itemEnumerator.Current;
                    if (_NeedsApplyOrCommit(item, true, true))
                    {
                        // It needs apply/commit, so see if any outstanding transactions are affected.
                        IEnumerator<ApplyCommitTransaction> transactionEnumerator = m_Transactions.GetEnumerator();
                        while (transactionEnumerator.MoveNext())
                        {
                            ApplyCommitTransaction transaction = transactionEnumerator.Current;
                            // The flag is overwritten per transaction, but the break on the first
                            // positive count keeps a true result.
                            waitLonger = transaction.PendingACCountRead(item) > 0;
                            if(waitLonger)
                            {
                                break;
                            }
                        }
                    }
                    // An overlap ends the item scan too, so the sleep and rescan happen at once.
                    if( waitLonger)
                    {
                        break;
                    }
                }
                if (waitLonger)
                {
                    // Sleep for a while
                    Thread.Sleep(_PendingACSleep);
                }
            }
        }
        #endregion Transaction Management

        // Custom processing when a thermal event occurs (no synthesized events permitted)
        private ProcThrottleMonitor m_ProcThrottleMonitor = new ProcThrottleMonitor();
        /// <summary>
        /// Starts null; no member here assigns it.
        /// </summary>
        private DelegateProcThermalThrottle m_DelegateProcThermalThrottle = null;

        private DelegateUnhandledErrors m_DelegateUnhandledErrors = null;
        private DelegateCurrentStateChanged m_DelegateCurrentStateChanged = null;
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<ManualTuningHandler, IDictionary<string, IComparable>> m_DelegateValuesApplied = null;
        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<ManualTuningHandler, IDictionary<string, IComparable>> m_DelegateValuesCommitted = null;

        private Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneInput, IApplyCommitTransaction> m_DelegateTransactionComplete = null;
    }
}
