using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using Intel.PerfTune.VirtualDevices;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;
using Intel.PerfTune.CmdHandler.Properties;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Handles the Initialization and Finalization of Hardware Monitors
    /// Works in conjuction with the VirtualDeviceCommandPrcessor and a Factory to initialize the Virtual Device Thread
    /// </summary>
    public class HwMonitorHandler : GenericCommandHandler, IDisposable
    {
        /// <summary>
        /// The Hardware Monitor Polling interface is
        /// designed to poll a register up to 1hz so this isn't
        /// configured to go any faster than that
        /// </summary>
        public static int PollingIntervalMs = 1000;

        /// <summary>
        /// One platform to one platform lookup for meter redirecting between MeterTypes on related platforms (so that one UI element can return information for the other platform lower memory utilization)
        /// </summary>
        private static HwMonitorRedirect HwmRedirect = new HwMonitorRedirect();

        /// <summary>
        /// This is the same object as PT_WAIT_OBJECT
        /// Constructed as a separate object so that it can be exposed
        /// through the TEmperatureHandler without needing to expose PT_WAIT_OBEJCT
        /// </summary>
        public static readonly object PollingLock = new object();

        /// <summary>
        /// A single instance of a HwMonitorHandler that can be refered to for polling and exposing static methods
        /// </summary>
        public static HwMonitorHandler TheHwMonitorHandler = null;

        /// <summary>
        /// Items whose update has been requested; the value becomes true once the update has been received
        /// </summary>
        public static Dictionary<ItemId, bool> TheUpdateWaitList = new Dictionary<ItemId, bool>();

        /// <summary>
        /// This enum is used to inform the UpdateHardwareMonitor static method of what is being updated
        /// </summary>
        [Flags]
        public enum UpdateHardwareMonitorFlags
        {
            /// <summary>
            /// Polls hardware monitors
            /// </summary>
            Monitors = 0,
            
            /// <summary>
            /// Polls linked derived setting in addition to
            /// the monitors
            /// </summary>
            DerivedSettings = 1
        };

        /// <summary>
        /// Redirects meter types per platform
        /// </summary>
        internal class HwMonitorRedirect
        {
            private Dictionary<PlatformDetection.Platform, Dictionary<MeterTypes, MeterTypes>> m_OrigToRedir = new Dictionary<PlatformDetection.Platform, Dictionary<MeterTypes, MeterTypes>>();
            private Dictionary<PlatformDetection.Platform, Dictionary<MeterTypes, MeterTypes>> m_RedirToOrig = new Dictionary<PlatformDetection.Platform, Dictionary<MeterTypes, MeterTypes>>();

            public HwMonitorRedirect()
            {
            }

            public void AddRedirect(PlatformDetection.Platform platform, MeterTypes original, MeterTypes redirectTo)
            {
                // Both maps get a platform entry together, so a platform key in m_OrigToRedir
                // implies one in m_RedirToOrig.
                if (!m_OrigToRedir.ContainsKey(platform))
                {
                    m_OrigToRedir.Add(platform, new Dictionary<MeterTypes, MeterTypes>());
                    m_RedirToOrig.Add(platform, new Dictionary<MeterTypes, MeterTypes>());
                }
                m_OrigToRedir[platform][original] = redirectTo;
                // The reverse map keeps only the last original for each target. If two originals
                // redirect to the same meter, the earlier one is overwritten here.
                m_RedirToOrig[platform][redirectTo] = original;
            }

            public MeterTypes GetRedirect(MeterTypes meter)
            {
                // The platform is queried on every call. Meters for platforms with no entry, or
                // with no mapping for this meter, come back unchanged.
                PlatformDetection.Platform platform = PlatformDetection.GetPlatformType();
                MeterTypes redirected;
                MeterTypes result = meter;
                if (m_OrigToRedir.ContainsKey(platform) && m_OrigToRedir[platform].TryGetValue(meter, out redirected))
                {
                    result = redirected;
                }
                return result;
            }
        }

        /// <summary>
        /// Polling state of a single item
        /// </summary>
        protected class _PollingInfo
        {
            public readonly ItemId ItemId;
            public DateTime LastUpdateRequested;
            public bool UpdateAgain;
            public Timer Timer;

            public _PollingInfo(ItemId id)
            {
                ItemId = id;
                // Set at creation because UpdateHardwareMonitors sends the first read right after
                // adding the entry.
                LastUpdateRequested = DateTime.Now;
            }
        }

        /// <summary>
        /// Given an ItemId, which is in the master list, or something derived from that list,
        /// finds the correct interface object to interface with remoting. 
        /// Should always be found, but if it isn't then still gracefully return
        /// </summary>
        /// <param name="item_id"></param>
        /// <param name="meter"></param>
        /// <param name="derived_setting"></param>
        /// <returns></returns>
        public static IParameter GetRemotedInterface(ItemId item_id, out IMeter meter, out IParameter derived_setting)
        {
            IParameter cur_param = null;
            meter = null;
            derived_setting = null;

            ItemType type = ItemIdUtil.GetItemType(item_id);
            if (type == ItemType.METER)
            {
                MeterTypes meter_type = ItemIdUtil.GetMeterType(item_id);

                // The redirect must be applied here exactly as in _InitializationResponse, because
                // the meter was created under the redirected type. Looking up the original type
                // would return a different meter.
                meter_type = HwmRedirect.GetRedirect(meter_type);

                // This dereferences TheHwMonitorHandler, so it requires the singleton to exist.
                // Only meters are redirected; settings are looked up directly below.
                cur_param = meter = (IMeter)TheHwMonitorHandler.m_HardwareMonitor.GetMeter(meter_type);
            }
            else if (type == ItemType.SETTING)
            {
                // Only these seven setting ids resolve. Any other setting, or an unknown item
                // type, returns null with both out values null.
                switch (item_id)
                {
                    case ItemId.pci_frequency:
                        cur_param = derived_setting = TheHwMonitorHandler.m_ManualTune.Bus.PciFrequency;
                        break;
                    case ItemId.ia_qpi_speed:
                        cur_param = derived_setting = TheHwMonitorHandler.m_ManualTune.Summary.QPISpeed;
                        break;
                    case ItemId.ia_uncore_speed:
                        cur_param = derived_setting = TheHwMonitorHandler.m_ManualTune.Summary.UncoreSpeed;
                        break;
                    case ItemId.ia_cpu_speed:
                        cur_param = derived_setting = TheHwMonitorHandler.m_ManualTune.Summary.CpuSpeed;
                        break;
                    case ItemId.ia_cpu_max_frequ:
                        cur_param = derived_setting = TheHwMonitorHandler.m_ManualTune.Summary.MaxTurboCpuSpeed;
                        break;
                    case ItemId.ia_bus_speed:
                        cur_param = derived_setting = TheHwMonitorHandler.m_ManualTune.Summary.SystemBusSpeed;
                        break;
                    case ItemId.mchbar_csr_ddr_mr4:
                        cur_param = derived_setting = TheHwMonitorHandler.m_ManualTune.Summary.SystemMemoryMhz;
                        break;
                }
            }

            return cur_param;
        }

        /// <summary>
        /// This sends messages to the Virtual Device Command Processor to update all hardware monitors that
        /// been previous registered to get updates
        /// </summary>
        /// <param name="flags">This specifies if monitors are returned, their derived settings (if any), or both</param>
        /// <param name="force_refresh">If true, the update will occur regardless of the KeepUpdated flag</param>
        /// <param name="wait_for_update">If true, will not return until the update has completed</param>
        public static void UpdateHardwareMonitors(UpdateHardwareMonitorFlags flags, bool force_refresh, bool wait_for_update)
        {
            if (wait_for_update)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("HwMonitor.UpdateHardwareMonitors: WAIT_WHILE (TheHwMonitorHandler==null)"));
                bool wait_for_init_complete = true;
                while (wait_for_init_complete)
                {
                    // Waits until the constructor has published the singleton, checking every 100
                    // ms.
                    wait_for_init_complete = (TheHwMonitorHandler == null);
                    if (wait_for_init_complete)
                        Thread.Sleep(100);
                }
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("HwMonitor.UpdateHardwareMonitors: WAIT_WHILE (TheHwMonitorHandler.m_ItemInitList.ContainsValue(InitStatus.NOT_INITIALIZED))"));
                wait_for_init_complete = true;
                while (wait_for_init_complete)
                {
                    lock (PollingLock)
                    {
                        // NOT_SUPPORTED counts as finished. The wait ends once every item has
                        // either initialized or failed.
                        wait_for_init_complete = TheHwMonitorHandler.m_ItemInitList.ContainsValue(InitStatus.NOT_INITIALIZED);
                    }
                    if (wait_for_init_complete)
                        Thread.Sleep(100);
                }
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("HwMonitor.UpdateHardwareMonitors: WAIT_WHILE (DONE)"));
            }

            lock (PollingLock)
            {
                if (TheHwMonitorHandler != null)
                {
                    foreach (ItemId item_id in new List<ItemId>(TheHwMonitorHandler.m_ItemInitList.Keys))
                    {
                        ItemType type = ItemIdUtil.GetItemType(item_id);
                        IParameter cur_param = null;

                        // Items that are NOT_INITIALIZED or NOT_SUPPORTED are never polled.
                        if (TheHwMonitorHandler.m_ItemInitList[item_id] == InitStatus.INITIALIZED)
                        {
                            IMeter m;
                            IParameter p;
                            GetRemotedInterface(item_id, out m, out p);
                            if (m != null)
                            {
                                // A meter is polled only while KeepUpdated is set, unless forced.
                                // The flags argument does not affect meters.
                                if (m.KeepUpdated || force_refresh)
                                {
                                    cur_param = m;
                                }
                            }
                            else if (p != null && (flags & UpdateHardwareMonitorFlags.DerivedSettings) == UpdateHardwareMonitorFlags.DerivedSettings)
                            {
                                cur_param = p;
                            }
                            else if (m == null && p == null)
                            {
                                ExceptionHandling.Log(EventLogEntryType.Warning, String.Format("HwMonitor.UpdateHardwareMonitors : cannot find remoting boundary parameter for {0}", item_id));
                            }
                        }

                        if (cur_param != null)
                        {
                            bool ItemIdWasNotPresent = false;

                            if (!TheHwMonitorHandler.m_LastPolled.ContainsKey(item_id))
                            {
                                _PollingInfo polling_info = new _PollingInfo(item_id);

                                TheHwMonitorHandler.m_LastPolled.Add(item_id, polling_info);
                                ItemIdWasNotPresent = true;
                            }
                            else
                            {
                                // An entry in m_LastPolled means a read for this item is already
                                // in flight. Rather than send a second read, set UpdateAgain so
                                // the response handler schedules the next one, keeping at most one
                                // outstanding read per item.
                                TheHwMonitorHandler.m_LastPolled[item_id].UpdateAgain = true;
                            }

                            // Only a newly added entry sends a read here. Existing entries are
                            // re-polled from _ReadRequestResponse once their current read
                            // completes.
                            if (ItemIdWasNotPresent)
                            {
                                TheHwMonitorHandler._RequestUpdate(item_id);
                            } //else it is already pending and will take care of itself

                            // add to update wait list
                            lock (TheUpdateWaitList)
                            {
                                // Existing entries are kept as they are, so concurrent callers
                                // waiting on the same item share one entry.
                                if (!TheUpdateWaitList.ContainsKey(item_id) && TheHwMonitorHandler.m_LastPolled.ContainsKey(item_id))
                                {
                                    TheUpdateWaitList.Add(item_id, false);
                                }
                            }
                        }
                    }
                }
            }

            if (wait_for_update)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, String.Format("HwMonitor.UpdateHardwareMonitors: WAIT-ENTER (item_count={0})", TheUpdateWaitList.Count));
                bool wait = true;
                while (wait)
                {
                    lock (TheUpdateWaitList)
                    {
                        wait = TheUpdateWaitList.ContainsValue(false);
                        if (!wait)
                        {
                            // The list is shared by every caller, so clearing only happens once
                            // all entries are true, and it empties entries added by other callers
                            // too. The loop has no time limit: it returns only after every listed
                            // item has been marked by a successful read.
                            TheUpdateWaitList.Clear();
                        }
                    }

                    if (wait)
                        Thread.Sleep(100);
                }

                ExceptionHandling.Log(EventLogEntryType.Information, "HwMonitor.UpdateHardwareMonitors: WAIT-EXIT");
            }
        }

        /// <summary>
        /// Calls UpdateHardwareMonitors using the method default for wait_for_update (false)
        /// </summary>
        /// <param name="flags"></param>
        public static void UpdateHardwareMonitors(UpdateHardwareMonitorFlags flags)
        {
            UpdateHardwareMonitors(flags, false, false);
        }


        /**********************
         * Instance Versions
         *********************/
        protected IManualTune m_ManualTune;
        protected IHardwareMonitor m_HardwareMonitor;
        protected bool m_Shutdown;

        protected Dictionary<ItemId, _PollingInfo> m_LastPolled = new Dictionary<ItemId, _PollingInfo>();

        /// <summary>
        /// </summary>
        /// <param name="manualTune">The Manual Tune interface that holds the derived settings</param>
        /// <param name="hardwareMonitor">The Hardware Monitor that holds the meters</param>
        /// <param name="vdCmdProcessor">The Virtual Device Command Processor</param>
        /// <param name="synch">Passed to the base handler</param>
        public HwMonitorHandler(IManualTune manualTune, IHardwareMonitor hardwareMonitor, VirtualDeviceCommandProcessor vdCmdProcessor, ManualResetEvent synch) : base (synch)
        {
            lock (PollingLock)
            {
                // Only one instance may exist. The check and the publication happen under
                // PollingLock so two constructors cannot both succeed.
                if (TheHwMonitorHandler != null)
                    throw new System.InvalidOperationException("Cannot instantiate multiple instances of HwMonitorHandler.");

                m_ManualTune = manualTune;
                m_HardwareMonitor = hardwareMonitor;
                m_VdCommandProcessor = vdCmdProcessor;
                TheHwMonitorHandler = this;
            }
        }
        public virtual void InitHardwareMonitoringHandler()
        {
            // The thread is created here but started only after every item is listed and
            // _CommonInitHandler has run.
            ThreadStart start = new ThreadStart(_StartHardwareMonitoring);
            Thread thread = new Thread(start);
            thread.Name = "HwMonitorHandlerThread";

            // these are the tachometer items listed in the master list
            m_ItemInitList.Add(ItemId.pci_frequency, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ia_qpi_speed, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ia_uncore_speed, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ia_cpu_speed, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ia_bus_speed, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.mchbar_csr_ddr_mr4, InitStatus.NOT_INITIALIZED);
            m_ItemInitList.Add(ItemId.ia_cpu_max_frequ, InitStatus.NOT_INITIALIZED);

            //Init the Kryptonite-specific tachometer redirect for LLC
            HwmRedirect.AddRedirect(PlatformDetection.Platform.Kryptonite, MeterTypes.N8GbltClock, MeterTypes.NCorePllClock);


            // these are the memory controller items listed in the master list
            // grab all of the DDR4 channels
            for (ItemId id = ItemId.hidden_first_ddr4_channel; id <= ItemId.hidden_last_ddr4_channel; ++id)
            {
                m_ItemInitList.Add(id, InitStatus.NOT_INITIALIZED);
            }
            // grab all of the DDR3 channels
            for (ItemId id = ItemId.hidden_mem_ctrl_first_ddr3_channel; id <= ItemId.hidden_mem_ctrl_last_ddr3_channel; ++id)
            {
                m_ItemInitList.Add(id, InitStatus.NOT_INITIALIZED);
            }
            // grab all of the shared channels
            for (ItemId id = ItemId.hidden_mem_ctrl_first_shared_channel; id <= ItemId.hidden_mem_ctrl_last_shared_channel; ++id)
            {
                m_ItemInitList.Add(id, InitStatus.NOT_INITIALIZED);
            }

            // grab all of the anything already on the list (there should be none) plus everything
            // that is in the list now.
            // note that the Guid is allocated sequentially
            _CommonInitHandler();

            // After the common initialization handler is called so that the m_ItemInitList object is ready the thread is allowed to start
            // Otherwise the Hardware Monitoring thread will complete before the device initialization is finished.
            thread.Start();
        }

        protected override void _InitializationResponse(IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem, ErrorTypes status, Object ReturnValue, List<Exception> ErrorInfo)
        {
            StringBuilder sb = new StringBuilder();
            // Interlocked.Increment returns the new total, so {10}/{11} reads as responses
            // completed out of initialization messages sent.
            if (ReturnValue != null)
                sb.AppendFormat("Virtual Device Initialization Response {10}/{11} (HardwareMonitor) (ItemId={0}, status={1}, Value={2}, Min={3}, LWT={4}, NormalMin={5}, NormalMax={6}, HWT={7}, Max={8}, ErrorCount={9}",
                    IdOfItem.ToString(), status, ((IMonitor)ReturnValue).Value, ((IMonitor)ReturnValue).Minimum, ((IMonitor)ReturnValue).LowWarningThreshold,
                    ((IMonitor)ReturnValue).NormalMin, ((IMonitor)ReturnValue).NormalMax, ((IMonitor)ReturnValue).HighWarningThreshold, ((IMonitor)ReturnValue).Maximum, ErrorInfo.Count,
                    Interlocked.Increment(ref m_TotalInitMsgCompleted), Interlocked.Read(ref m_TotalInitMsgSent));
            else
                sb.AppendFormat("Virtual Device Initialization Response {3}/{4} (HardwareMonitor) (ItemId={0}, status={1}, ErrorCount={2}",
                    IdOfItem.ToString(), status, ErrorInfo.Count,
                    Interlocked.Increment(ref m_TotalInitMsgCompleted), Interlocked.Read(ref m_TotalInitMsgSent));
            ExceptionHandling.Log(ErrorInfo.Count > 0 ? EventLogEntryType.Warning : EventLogEntryType.Information, sb.ToString(), ErrorInfo, (ErrorInfo.Count > 0) ? ExceptionHandling.DefaultAppName : null);

            if (status == ErrorTypes.Success)
            {
                try
                {
                    // DDR3 channels report ushort readings, which are widened into Int32 meters.
                    // Shared and DDR4 channels report float.
                    if (IdOfItem >= ItemId.hidden_mem_ctrl_first_ddr3_channel && IdOfItem <= ItemId.hidden_mem_ctrl_last_ddr3_channel)
                    {
                        IMonitor<ushort> o = (IMonitor<ushort>)ReturnValue;

                        MeterTypes meter = ItemIdUtil.GetMeterType(IdOfItem);
                        // The meter is created under the redirected type. GetRemotedInterface
                        // applies the same redirect when looking it up later, so both sides must
                        // agree.
                        meter = HwmRedirect.GetRedirect(meter);

                        m_HardwareMonitor.CreateMeter<Int32>(meter, o.Value, o.Minimum, o.Maximum, o.NormalMin, o.NormalMax, o.LowWarningThreshold, o.HighWarningThreshold);
                        _EnableHardwareMonitorFeature<Int32>(IdOfItem, (IParameter<Int32>)m_HardwareMonitor.GetMeter(meter), (IInitializedSetting)ReturnValue);
                    }
                    else if (IdOfItem >= ItemId.hidden_mem_ctrl_first_shared_channel && IdOfItem <= ItemId.hidden_mem_ctrl_last_shared_channel)
                    {
                        // A LOT OF THIS CODE IS UNTESTED AS OF 3/19/2013
                        IMonitor<float> o = (IMonitor<float>)ReturnValue;

                        MeterTypes meter = ItemIdUtil.GetMeterType(IdOfItem);
                        meter = HwmRedirect.GetRedirect(meter);

                        m_HardwareMonitor.CreateMeter<float>(meter, o.Value, o.Minimum, o.Maximum, o.NormalMin, o.NormalMax, o.LowWarningThreshold, o.HighWarningThreshold);
                        _EnableHardwareMonitorFeature<float>(IdOfItem, (IParameter<float>)m_HardwareMonitor.GetMeter(meter), (IInitializedSetting)ReturnValue);
                    }
                    else if (IdOfItem >= ItemId.hidden_first_ddr4_channel && IdOfItem <= ItemId.hidden_last_ddr4_channel)
                    {
                        IMonitor<float> o = (IMonitor<float>)ReturnValue;

                        MeterTypes meter = ItemIdUtil.GetMeterType(IdOfItem);
                        meter = HwmRedirect.GetRedirect(meter);

                        m_HardwareMonitor.CreateMeter<float>(meter, o.Value, o.Minimum, o.Maximum, o.NormalMin, o.NormalMax, o.LowWarningThreshold, o.HighWarningThreshold);
                        _EnableHardwareMonitorFeature<float>(IdOfItem, (IParameter<float>)m_HardwareMonitor.GetMeter(meter), (IInitializedSetting)ReturnValue);
                    }
                    else
                    {
                        switch (IdOfItem)
                        {
                            case ItemId.pci_frequency:
                                m_ManualTune.EnableFeature(ManualTuneFeatures.PciFrequency, true);
                                m_ManualTune.EnableFeature(ManualTuneFeatures.ExtendedBusRatios, true);
                                _EnableHardwareMonitorFeature(IdOfItem, m_ManualTune.Bus.PciFrequency, (IInitializedSetting)ReturnValue);
                                break;
                            case ItemId.ia_cpu_speed:
                                _EnableHardwareMonitorFeature(IdOfItem, m_ManualTune.Summary.CpuSpeed, (IInitializedSetting)ReturnValue);
                                break;
                            case ItemId.ia_qpi_speed:
                                _EnableHardwareMonitorFeature(IdOfItem, m_ManualTune.Summary.QPISpeed, (IInitializedSetting)ReturnValue);
                                break;
                            case ItemId.ia_uncore_speed:
                                _EnableHardwareMonitorFeature(IdOfItem, m_ManualTune.Summary.UncoreSpeed, (IInitializedSetting)ReturnValue);
                                break;
                            case ItemId.ia_cpu_max_frequ:
                                _EnableHardwareMonitorFeature(IdOfItem, m_ManualTune.Summary.MaxTurboCpuSpeed, (IInitializedSetting)ReturnValue);
                                break;
                            case ItemId.ia_bus_speed:
                                _EnableHardwareMonitorFeature(IdOfItem, m_ManualTune.Summary.SystemBusSpeed, (IInitializedSetting)ReturnValue);
                                break;
                            case ItemId.mchbar_csr_ddr_mr4:
                                _EnableHardwareMonitorFeature(IdOfItem, m_ManualTune.Summary.SystemMemoryMhz, (IInitializedSetting)ReturnValue);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // if some element doesn't match the data type that is returned
                    // it cannot be tracked (eg, hmmm offline HWMs). This is a Warning
                    // not an error

                    m_ItemInitList[IdOfItem] = InitStatus.NOT_SUPPORTED;
                    _FinalizeHwMonitorInit();

                    ExceptionHandling.Log(EventLogEntryType.Warning, Resources.VirtualDeviceException_HardwareMonitoring + ": " + IdOfItem.ToString(), ErrorInfo, ExceptionHandling.DefaultAppName);
                    // The item is marked NOT_SUPPORTED and finalization is re-checked before
                    // rethrowing, so waiters in UpdateHardwareMonitors are not left waiting on it.
                    throw new VirtualDeviceException(Resources.VirtualDeviceException_HardwareMonitoring + ": " + IdOfItem.ToString(), ErrorInfo.Count > 0 ? ErrorInfo[0] : ex);
                }
            }
            else
            {
                // A failed status is treated like a type mismatch: the item is excluded from
                // polling and counted as finished.
                m_ItemInitList[IdOfItem] = InitStatus.NOT_SUPPORTED;
                _FinalizeHwMonitorInit();
                ExceptionHandling.Log(EventLogEntryType.Warning, Resources.VirtualDeviceException_HardwareMonitoring + ": " + IdOfItem.ToString(), ErrorInfo, ExceptionHandling.DefaultAppName);
                throw new VirtualDeviceException(Resources.VirtualDeviceException_HardwareMonitoring + ": " + IdOfItem.ToString(), ErrorInfo[0]);
            }
        }

        private void _StartHardwareMonitoring()
        {
            try
            {
                // m_Shutdown is checked once per interval, so Dispose takes effect after at most
                // one more sleep and poll.
                while (!m_Shutdown)
                {
                    Thread.Sleep(PollingIntervalMs);
                    // With wait_for_update false, this call never blocks on initialization or on
                    // reads.
                    UpdateHardwareMonitors(UpdateHardwareMonitorFlags.Monitors);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop for good; after logging, the thread exits and
                // periodic polling stops.
                ExceptionHandling.Log(EventLogEntryType.Error, Resources.HardwareMonitoring_UnhandledExceptionInLoop, ex, ExceptionHandling.DefaultAppName);
            }
        }

        /// <summary>
        /// Request an update of a Hardware Monitor reading
        /// Does not care about current state/status of reading because this is a non-locking call
        /// </summary>
        /// <param name="item_id"></param>
        protected void _RequestUpdate(ItemId item_id)
        {
            try
            {
                VirtualDeviceReadCommand o = new VirtualDeviceReadCommand(item_id, new VirtualDeviceResponse(_ReadRequestResponse));

                // Errors while sending are logged, not thrown, so one failed item does not stop
                // the polling loop.
                m_VdCommandProcessor.AddErrorInfo(o.IdOfEvent);

                if (!m_VdCommandProcessor.SendMessage(o))
                    throw new VirtualDeviceException(VirtualDeviceException.GetMessageFailedToSend(o.IdOfItem, o));
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.HardwareMonitoring_UpdateReadFailed, item_id);
                ExceptionHandling.Log(EventLogEntryType.Warning, sb.ToString(), ex);
                lock (PollingLock)
                {
                    m_LastPolled.Remove(item_id);
                }
            }
        }
        private void _ReadRequestResponse(IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem, ErrorTypes status, Object ReturnValue, List<Exception> ErrorInfo)
        {
            if (status == ErrorTypes.Success)
            {
                ItemType type = ItemIdUtil.GetItemType(IdOfItem);
                IParameter iParameterItem = null;
                IMeter iMeterItem = null;
                IParameter iParameterDerived = null;

                // The initialized setting is updated first, then the meter or derived setting, so
                // both hold the same reading.
                if (!m_InitializedSettings.ContainsKey(IdOfItem))
                {
                    throw new VirtualDeviceException(VirtualDeviceException.GetMessage("Failed to find an initialized setting for Item Id ({0})", IdOfItem));
                }
                else
                {
                    m_InitializedSettings[IdOfItem].Value = (IComparable)ReturnValue;

                    iParameterItem = GetRemotedInterface(IdOfItem, out iMeterItem, out iParameterDerived);

                    if (iParameterItem == null)
                    {
                        // something is very wrong in this case
                        throw new VirtualDeviceException(VirtualDeviceException.GetMessage("Response is for an unknown Item Id ({0})", IdOfItem));
                    }
                    else
                    {
                        if (iMeterItem != null)
                        {
                            iMeterItem.Value = (IComparable)ReturnValue;
                        }
                        else if (iParameterDerived != null)
                        {
                            // int.MaxValue milliseconds is about 24.8 days, so this effectively
                            // waits until the writer lock is free.
                            m_ManualTune.AcquireWriterLock(int.MaxValue);
                            try
                            {
                                switch (iParameterItem.ConstraintType)
                                {
                                    case ParameterConstraintTypes.DISCRETE:
                                        {
                                            IInitializedDiscreteSetting o = m_InitializedSettings[IdOfItem] as IInitializedDiscreteSetting;

                                            if (o != null)
                                            {
                                                // Only a discrete initialized setting is rejected. A
                                                // discrete parameter backed by a non-discrete
                                                // setting has its supported values cleared and then
                                                // gets the value.
                                                throw new VirtualDeviceException(VirtualDeviceException.GetMessage("Discrete Settings are an unhandled constraint type when updating {0} from the Hardware Monitor.", IdOfItem));
                                            }
                                            else
                                            {
                                                ((IParameterDiscrete)iParameterItem).SupportedValues = null;
                                            }
                                            goto case ParameterConstraintTypes.NO_CONSTRAINTS;
                                        }
                                    // Minimum and maximum are both pinned to the read value,
                                    // collapsing the range to a single point, and then the value
                                    // itself is set in NO_CONSTRAINTS.
                                    case ParameterConstraintTypes.CONTINUOUS_NUMERIC:
                                        ((IParameterContinuousNumeric)iParameterItem).Minimum = (IComparable)ReturnValue;
                                        ((IParameterContinuousNumeric)iParameterItem).Maximum = (IComparable)ReturnValue;
                                        goto case ParameterConstraintTypes.NO_CONSTRAINTS;
                                    default:
                                        throw new VirtualDeviceException(VirtualDeviceException.GetMessage("Unhandled constraint type when updating {0} in _ReadRequestResponse().", IdOfItem));
                                    case ParameterConstraintTypes.NO_CONSTRAINTS:
                                        iParameterItem.Value = (IComparable)ReturnValue;
                                        break;
                                }
                            }
                            finally
                            {
                                m_ManualTune.ReleaseWriterLock();
                            }
                        }
                        else
                        {
                            throw new VirtualDeviceException(VirtualDeviceException.GetMessage("This monitoring response is for an ItemId ({0}) that is neither a monitor nor a derived setting.", IdOfItem));
                        }
                        // mark item as updated in the update wait list
                        lock (TheUpdateWaitList)
                        {
                            if (TheUpdateWaitList.ContainsKey(IdOfItem))
                            {
                                TheUpdateWaitList[IdOfItem] = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Read Requests are not supposed to fail, so if this occurs re-throw the exception.
                // The item can be polled again, and callers waiting for it stop waiting.
                lock (PollingLock)
                {
                    m_LastPolled.Remove(IdOfItem);
                    lock (TheUpdateWaitList)
                    {
                        TheUpdateWaitList.Remove(IdOfItem);
                    }
                }
                throw new VirtualDeviceException("Read request failed", ErrorInfo[0]);
            }

            /**
             * The following object manages whether or not to retry
             * polling
             * 
             * LastUpdateRequested:     This allows the correct amount of time to
             *                          always occur between observation requests
             * Timer:                   The Timer object that schedules the next
             *                          observation request
             * UpdateAgain:             This is the KeepUpdated flag, it indicates that time should
             *                          continue to repoll the item
             * 
             * The default behavior is to allow (PollingIntervalMs) time to transpire between eache polling of
             * a specific IHardwareMonitor
             */
            lock (PollingLock)
            {
                _PollingInfo pi = m_LastPolled[IdOfItem];

                // UpdateAgain is true only if UpdateHardwareMonitors flagged this item again while
                // its read was in flight. Otherwise the entry is dropped, and the next
                // UpdateHardwareMonitors call sends a fresh read immediately.
                if (m_LastPolled[IdOfItem].UpdateAgain)
                {
                    // if at least PollingIntervalMs hasnt transpired, then queue the next polling process
                    // to happen in a timer function.
                    // otherwise sleep so that the wait time is always at least PollingIntervalMs
                    // This design attempts to guarantee the inter-polling time is always constant, but may
                    // exceed PollingIntervalMs in the case of timer queuing/execution delays
                    TimeSpan elapsed = DateTime.Now - pi.LastUpdateRequested;
                    // Worked example with the 1000 ms default: a request sent at 0 ms whose
                    // response arrives at 300 ms gives elapsed 300, so the next read is scheduled
                    // 700 ms later; a response arriving at 1200 ms sends the next read at once.
                    // The interval is measured from request to request, not from response to
                    // request.
                    if (elapsed.TotalMilliseconds < PollingIntervalMs)
                    {
                        TimeSpan ts = TimeSpan.FromMilliseconds(PollingIntervalMs - elapsed.TotalMilliseconds);
                        // A period of -1 ms makes this a one-shot timer. Keeping it in pi.Timer
                        // holds a reference until it fires and lets the callback dispose it.
                        pi.Timer = new Timer(_OnPollingTimerCallback, pi, ts, TimeSpan.FromMilliseconds(-1));
                    }
                    else
                    {
                        // This runs while PollingLock is held. That is allowed because the lock
                        // taken again inside the callback is re-entrant on the same thread.
                        _OnPollingTimerCallback(pi);
                    }

                }
                else
                {
                    m_LastPolled.Remove(IdOfItem);
                }
            }
        }

        /// <summary>
        /// This is used to execute a new Read Request when a timer expires
        /// This approach ensures that the polling interval is always uniformaly PollingIntervalMs apart
        /// 
        /// It only guarantees the minimum interval is PollingIntervalMs
        /// </summary>
        /// <param name="state"></param>
        private void _OnPollingTimerCallback(Object state)
        {
            lock (PollingLock)
            {
                _PollingInfo pi = (_PollingInfo)state;

                // The timestamp is taken when the read is requested, not when it is answered, so
                // the elapsed check in _ReadRequestResponse measures request-to-request spacing.
                pi.LastUpdateRequested = DateTime.Now;

                if (pi.Timer != null)
                    pi.Timer.Dispose();

                pi.Timer = null;
                // Clearing UpdateAgain means this item gets one more read only. Continuous polling
                // depends on UpdateHardwareMonitors setting the flag again each cycle, which the
                // polling thread does once per interval.
                pi.UpdateAgain = false;

                _RequestUpdate(pi.ItemId);
            }
        }

        /// <summary>
        /// To encaspulate the duplicited logic required to enable things.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item_id"></param>
        /// <param name="parameter"></param>
        /// <param name="init_setting"></param>
        private void _EnableHardwareMonitorFeature<T>(ItemId item_id, IParameter<T> parameter, IInitializedSetting init_setting) where T : IComparable
        {
            if (parameter == null)
                throw new ArgumentNullException("parameter");
            if (init_setting == null)
                throw new ArgumentNullException("init_setting");

            switch (parameter.ConstraintType)
            {
                case ParameterConstraintTypes.CONTINUOUS_NUMERIC:
                    {
                        SettingModes mode = init_setting.Mode;

                        // Only ScalabilityBoundsOnly is accepted for continuous and discrete
                        // parameters. Other constraint types skip bound setup and just take the
                        // value.
                        if (mode == SettingModes.ScalabilityBoundsOnly)
                        {
                            ((IParameterContinuousNumeric)parameter).Minimum = ((IInitializedContinuousSetting)init_setting).Minimum;
                            ((IParameterContinuousNumeric)parameter).Maximum = ((IInitializedContinuousSetting)init_setting).Maximum;
                        }
                        else
                        {
                            throw new VirtualDeviceException("Attempting to enable a setting type in the Hardware Monitor.");
                        }
                        break;
                    }
                case ParameterConstraintTypes.DISCRETE:
                    {
                        SettingModes mode = init_setting.Mode;

                        if (mode == SettingModes.ScalabilityBoundsOnly)
                        {
                            ((IParameterDiscrete)parameter).SupportedValues = null;
                        }
                        else
                        {
                            throw new VirtualDeviceException("Attempting to enable a setting type in the Hardware Monitor.");
                        }
                        break;
                    }
            }

            ((IParameter)parameter).Value = init_setting.Value;

            // Only SETTING items get a proposed value; meters receive just Value.
            if (ItemIdUtil.GetItemType(item_id) == ItemType.SETTING)
                ((IParameter)parameter).ProposedValue = init_setting.Value;

            parameter.IsValueWritable = init_setting.IsValueWritable;

            // these ItemIds require special handling - to enable callbacks after these items are
            // changed and to notifiy the remoting system that these parameters were initialized
            switch (item_id)
            {
                // This deliberately overrides the writable flag copied from the initialized
                // setting just above, so the order of the two assignments matters.
                case ItemId.pci_frequency:
                    // overriding the value cached by the ILS
                    parameter.IsValueWritable = false;

                    m_ManualTune.AddParameterAsNoRebootRequired<T>(parameter, 250, new DelegatePropertyChanged<IParameterReader<T>, T>(_OnParameterValueChanged<T>));
                    m_ManualTune.SetParameterDefault(parameter, init_setting.SystemDefaultValue);
                    m_ManualTune.SetParameterValueAtBoot(parameter, init_setting.ValueOnBoot);
                    break;
                case ItemId.ia_bus_speed:
                case ItemId.ia_cpu_max_frequ:
                case ItemId.ia_cpu_speed:
                case ItemId.mchbar_csr_ddr_mr4:
                case ItemId.ia_qpi_speed:
                case ItemId.ia_uncore_speed:
                    m_ManualTune.SetParameterDefault(parameter, init_setting.SystemDefaultValue);
                    m_ManualTune.SetParameterValueAtBoot(parameter, init_setting.ValueOnBoot);
                    break;
            }
            _AddMappings(item_id, parameter, init_setting);

            // The item is marked INITIALIZED only after its parameter is fully set up, because
            // UpdateHardwareMonitors polls only INITIALIZED items.
            lock (m_InitObject)
            {
                m_ItemInitList[item_id] = InitStatus.INITIALIZED;
            }

            _FinalizeHwMonitorInit();
        }

        private void _FinalizeHwMonitorInit()
        {
            lock (m_InitObject)
            {
                // This is called after every item outcome. OnInitialized fires on the first call
                // that finds no NOT_INITIALIZED item, and again on any later call.
                if (!m_ItemInitList.ContainsValue(InitStatus.NOT_INITIALIZED))
                {
                    ExceptionHandling.Log(EventLogEntryType.Information, "Initialization/Finalization: Virtual Devices are Initialized (in Hardware Monitoring)", null);
                    m_Complete = InitStatus.INITIALIZED;
                    if (OnInitialized != null)
                        OnInitialized(this);
                }
            }
        }

        protected void _OnParameterValueChanged<T>(IParameterReader<T> sender, T new_value)
        {
        }

        /// <summary>
        /// This shutsdown the thread in the HwMonitorHandler
        /// </summary>
        public void Dispose()
        {
            // This only signals the polling thread. Pending timers are left to fire, and the
            // singleton is not cleared.
            m_Shutdown = true;
        }

        ~HwMonitorHandler()
        {
            // The finalizer only sets the shutdown flag.
            Dispose();
        }
    }
}
