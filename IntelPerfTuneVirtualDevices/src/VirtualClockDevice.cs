/*
 * Computes clock-related values and steps clock settings during apply. The constructor routes
 * float data and apply requests for three items (EndSockState, AppliedSocketCoreRatio, the host
 * clock) to shared override handlers. InitializeDerivedItems then asks the command processor which
 * input items exist, registers each derived item only when its inputs are present, and logs both
 * the presence flags and the resulting dependency lists. When the dependency reads for a request
 * finish, _DerivedMonitorFinalizeResult gathers the values and passes them to
 * _CalculateDerivedValue. That method picks a formula from the same presence flags, so
 * InitializeDerivedItems must run before any derived read.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.ItemPrioritization;
using Intel.PerfTune.VirtualDevices.Properties;
using Intel.Utilities;

namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// (A) This class is responsible for translating Processing Thread read and write commands of clock items to settings on hardware devices.<para></para>
    /// (B) This device understands many items because it is derived from the DefaultDerivedMonitorDeviceImplementation class<para></para>
    /// (D) Hardware Devices - since the IDevice component model has a 1:1 relationship between Virtual Device and Hardware devices, there is at most 1 Hardware device to be used.<para></para>
    /// (E) Derived Monitors - calculates core clock, qpi freq, etc.<para></para>
    /// 
    /// Methodology for Item Data Range Update: Uses Setting / Commit Values
    /// </summary>
    internal class VirtualClockDevice : DefaultDerivedMonitorDeviceImplementation
    {
        /// <summary>
        /// Divisor that turns the QPI product into the returned value, e.g. 133.33 * 24 = 3199.92,
        /// divided by 1000 gives about 3.2.
        /// </summary>
        private const int Mhz2GhzRatio = 1000;
        /// <summary>
        /// Fixed factor for DerivedSystemBusSpeed, e.g. a host clock of 100 gives 400.
        /// </summary>
        protected const int m_SystemBusSpeedMultiplicand = 4;
        /// <summary>
        /// These three PCI clock fields are written only through the out parameters of
        /// GetDerivedClockData in InitializeDerivedItems. They are read only in the DerivedPciClock
        /// case, which is registered only when that call returned true.
        /// </summary>
        protected float m_DerivedPciClockRatio;
        protected int m_DerivedPciClockPrecision;
        protected ItemId m_DerivedPciClockSource;
        /// <summary>
        /// Dictionary that determines if certain items this device supports exist on
        /// this hardware platform.  This allows us to determine at runtime what
        /// the dependencies are for this device.
        /// </summary>
        protected Dictionary<ItemId, bool> m_ItemPresenceDictionary;

        /// <summary>
        /// Only creates the presence dictionary and the non-derived handlers here; derived items
        /// are set up later in InitializeDerivedItems.
        /// </summary>
        public VirtualClockDevice(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
            // Must exist before InitializeDerivedItems fills it. Because Dictionary.Add throws on
            // a duplicate key, InitializeDerivedItems can run only once per instance.
            m_ItemPresenceDictionary = new Dictionary<ItemId, bool>();
            //Register DefaultVirtualDeviceImpl Handlers
            DefaultVirtualDeviceImpl.OverrideHandlers vdOverrides = new DefaultVirtualDeviceImpl.OverrideHandlers();
            // One handler object serves all three items registered below, so changing a field on
            // it changes the behaviour of every one of them.
            vdOverrides.GetItemDataFloat = m_DeviceDetection.GetClockData;
            // Apply requests for these items go through _ProcessApplyClockItem, which sets the
            // step size before handing off to the stepped apply.
            vdOverrides.ProcessApply = _ProcessApplyClockItem;
            m_Overrides.Add(ItemId.EndSockState, vdOverrides);
            m_Overrides.Add(ItemId.AppliedSocketCoreRatio, vdOverrides);
            m_Overrides.Add(ItemId.HostClockNominalFrequencyMHz, vdOverrides);
            // Runs with every flag false; InitializeDerivedItems calls _DefaultInit again at its
            // end with the first and third flags true, after all derived registrations exist.
            _DefaultInit(/*OverrideDefaultMethods =*/false, /*InitializeReadItems =*/false, /*InitializeIsDerivedItemsList =*/false);
        }

        /// <summary>
        /// Initialization of derived items.
        /// </summary>
        public override void InitializeDerivedItems()
        {
            //Register Derived Method Handlers
            DefaultVirtualDeviceImpl.OverrideHandlers vdOverridesDerived = new DefaultVirtualDeviceImpl.OverrideHandlers();
            // One handler set is shared by every derived item registered below. Plain reads and
            // dependency reads both go to the same derived-monitor read handler.
            vdOverridesDerived.ProcessRead = _DerivedMonitorProcessReadCommand;
            vdOverridesDerived.ProcessReadDerivedDependency = _DerivedMonitorProcessReadCommand;
            vdOverridesDerived.ProcessReadDefault = _DerivedMonitorProcessReadDefaultCommand;
            vdOverridesDerived.ProcessReadValueAtBoot = _DerivedMonitorProcessReadValueAtBootCommand;
            vdOverridesDerived.GetItemDataFloat = m_DeviceDetection.GetClockData;

            //Register which items are available for a given platform at runtime
            m_ItemPresenceDictionary.Add(ItemId.HostClockNominalFrequencyMHz, m_VdCommandProcessor.CheckDevicePresence(ItemId.HostClockNominalFrequencyMHz));
            // Each flag records whether the command processor reports the item as present. Every
            // later registration and formula choice depends on these eleven flags.
            m_ItemPresenceDictionary.Add(ItemId.ProcessorCoreRatio, m_VdCommandProcessor.CheckDevicePresence(ItemId.ProcessorCoreRatio));
            m_ItemPresenceDictionary.Add(ItemId.MemoryReferenceFrequency, m_VdCommandProcessor.CheckDevicePresence(ItemId.MemoryReferenceFrequency));
            m_ItemPresenceDictionary.Add(ItemId.DerivedMemoryClockMultiplier, m_VdCommandProcessor.CheckDevicePresence(ItemId.DerivedMemoryClockMultiplier));
            m_ItemPresenceDictionary.Add(ItemId.Ratio8CoreTurboFrequency, m_VdCommandProcessor.CheckDevicePresence(ItemId.Ratio8CoreTurboFrequency));
            m_ItemPresenceDictionary.Add(ItemId.Ratio7CoreTurboFrequency, m_VdCommandProcessor.CheckDevicePresence(ItemId.Ratio7CoreTurboFrequency));
            m_ItemPresenceDictionary.Add(ItemId.Ratio6CoreTurboFrequency, m_VdCommandProcessor.CheckDevicePresence(ItemId.Ratio6CoreTurboFrequency));
            m_ItemPresenceDictionary.Add(ItemId.Ratio5CoreTurboFrequency, m_VdCommandProcessor.CheckDevicePresence(ItemId.Ratio5CoreTurboFrequency));
            m_ItemPresenceDictionary.Add(ItemId.MemoryFrequencyStepping, m_VdCommandProcessor.CheckDevicePresence(ItemId.MemoryFrequencyStepping));
            m_ItemPresenceDictionary.Add(ItemId.QuickPathInterconnectMultiplier, m_VdCommandProcessor.CheckDevicePresence(ItemId.QuickPathInterconnectMultiplier));
            m_ItemPresenceDictionary.Add(ItemId.UserMaximumUncoreMultiplierLimit, m_VdCommandProcessor.CheckDevicePresence(ItemId.UserMaximumUncoreMultiplierLimit));

            // Logs every presence flag, which makes it possible to see from the log why a derived
            // item was or was not registered.
            foreach (ItemId item in m_ItemPresenceDictionary.Keys)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("INIT DERIVED ITEMS: ITEM_PRESENCE[{0}]={1}", item, m_ItemPresenceDictionary[item]));
            }
            
            // DerivedPciClock has one dependency, and its source item comes from device detection
            // instead of being fixed here. When detection returns false, the item is not
            // registered and the PCI fields stay unset.
            if (m_DeviceDetection.GetDerivedClockData(ItemId.DerivedPciClock, out m_DerivedPciClockSource, out m_DerivedPciClockRatio, out m_DerivedPciClockPrecision))
            {
                _AddDerivedItemDependency(ItemId.DerivedPciClock, m_DerivedPciClockSource);
                m_OverridesDerived.Add(ItemId.DerivedPciClock, vdOverridesDerived);
            }

            // DerivedCoreClock needs both the host clock and the core ratio; if either is missing,
            // the item is simply not offered.
            if (m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz] && m_ItemPresenceDictionary[ItemId.ProcessorCoreRatio])
            {
                m_OverridesDerived.Add(ItemId.DerivedCoreClock, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.DerivedCoreClock, ItemId.HostClockNominalFrequencyMHz); // Host clock
                _AddDerivedItemDependency(ItemId.DerivedCoreClock, ItemId.ProcessorCoreRatio); // Core Multiplier
            }

            // DerivedQuickPathInterconnectFrequency is registered only when both the host clock
            // and the QPI multiplier exist.
            if (m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz] && m_ItemPresenceDictionary[ItemId.QuickPathInterconnectMultiplier])
            {
                m_OverridesDerived.Add(ItemId.DerivedQuickPathInterconnectFrequency, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.DerivedQuickPathInterconnectFrequency, ItemId.HostClockNominalFrequencyMHz); // Host clock
                _AddDerivedItemDependency(ItemId.DerivedQuickPathInterconnectFrequency, ItemId.QuickPathInterconnectMultiplier); // QPI Multiplier
            }

            // DerivedUncoreFrequency needs the host clock and the user maximum uncore multiplier
            // limit.
            if (m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz] && m_ItemPresenceDictionary[ItemId.UserMaximumUncoreMultiplierLimit])
            {
                m_OverridesDerived.Add(ItemId.DerivedUncoreFrequency, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.DerivedUncoreFrequency, ItemId.HostClockNominalFrequencyMHz); // Host clock
                _AddDerivedItemDependency(ItemId.DerivedUncoreFrequency, ItemId.UserMaximumUncoreMultiplierLimit); // Maximum Uncore Multiplier
            }

            // AllCoreTurboFrequency needs the host clock and all four turbo ratios (8, 7, 6 and 5
            // core), because the formula takes the maximum of all four.
            if (m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz] && m_ItemPresenceDictionary[ItemId.Ratio8CoreTurboFrequency] &&
                m_ItemPresenceDictionary[ItemId.Ratio7CoreTurboFrequency] && m_ItemPresenceDictionary[ItemId.Ratio6CoreTurboFrequency] &&
                m_ItemPresenceDictionary[ItemId.Ratio5CoreTurboFrequency])
            {
                m_OverridesDerived.Add(ItemId.AllCoreTurboFrequency, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.AllCoreTurboFrequency, ItemId.HostClockNominalFrequencyMHz);
                _AddDerivedItemDependency(ItemId.AllCoreTurboFrequency, ItemId.Ratio8CoreTurboFrequency);
                _AddDerivedItemDependency(ItemId.AllCoreTurboFrequency, ItemId.Ratio7CoreTurboFrequency);
                _AddDerivedItemDependency(ItemId.AllCoreTurboFrequency, ItemId.Ratio6CoreTurboFrequency);
                _AddDerivedItemDependency(ItemId.AllCoreTurboFrequency, ItemId.Ratio5CoreTurboFrequency);
            }

            // DerivedSystemBusSpeed is offered only on non-desktop platforms and only when the
            // host clock is present.
            if (m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz] && PlatformDetection.GetPlatformType() != PlatformDetection.Platform.DesktopPlatform)
            {
                m_OverridesDerived.Add(ItemId.DerivedSystemBusSpeed, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.DerivedSystemBusSpeed, ItemId.HostClockNominalFrequencyMHz); // Host clock
            }

            // DerivedMemoryFrequency has three registration paths. With the multiplier present,
            // the multiplier plus any present host clock, reference frequency and stepping are
            // added as dependencies. Without it, stepping plus host clock are used, or else
            // stepping alone. If neither multiplier nor stepping exists, the item is not
            // registered.
            if (m_ItemPresenceDictionary[ItemId.DerivedMemoryClockMultiplier])
            {
                m_OverridesDerived.Add(ItemId.DerivedMemoryFrequency, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.DerivedMemoryFrequency, ItemId.DerivedMemoryClockMultiplier);

                // Try to get the memory frequency from the host clock and reference frequency as well.
                if (m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz])
                {
                    _AddDerivedItemDependency(ItemId.DerivedMemoryFrequency, ItemId.HostClockNominalFrequencyMHz); // Host clock
                }
                if (m_ItemPresenceDictionary[ItemId.MemoryReferenceFrequency])
                {
                    _AddDerivedItemDependency(ItemId.DerivedMemoryFrequency, ItemId.MemoryReferenceFrequency);
                }
                if (m_ItemPresenceDictionary[ItemId.MemoryFrequencyStepping])
                {
                    _AddDerivedItemDependency(ItemId.DerivedMemoryFrequency, ItemId.MemoryFrequencyStepping);
                }
            }
            else if (m_ItemPresenceDictionary[ItemId.MemoryFrequencyStepping] && m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz])
            {
                m_OverridesDerived.Add(ItemId.DerivedMemoryFrequency, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.DerivedMemoryFrequency, ItemId.HostClockNominalFrequencyMHz);
                _AddDerivedItemDependency(ItemId.DerivedMemoryFrequency, ItemId.MemoryFrequencyStepping);
            }
            else if (m_ItemPresenceDictionary[ItemId.MemoryFrequencyStepping])
            {
                m_OverridesDerived.Add(ItemId.DerivedMemoryFrequency, vdOverridesDerived);
                _AddDerivedItemDependency(ItemId.DerivedMemoryFrequency, ItemId.MemoryFrequencyStepping);
            }

            // Builds a list such as "(HostClockNominalFrequencyMHz, ProcessorCoreRatio)" for each
            // derived item. The closing parenthesis is written when nPos reaches the list count,
            // so an empty list would log only "(".
            StringBuilder b;
            int nPos;
            foreach (ItemId item in m_ItemsToDerived.Keys)
            {
                b = new StringBuilder();
                b.AppendFormat("(");
                nPos = 0;
                foreach (ItemId i in m_ItemsToDerived[item])
                {
                    nPos++;
                    b.AppendFormat("{0}{1}", i, nPos == m_ItemsToDerived[item].Count ? ")" : ", ");
                }
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("INIT DERIVED ITEMS: DERIVED_ITEM_MAPPINGS[{0}]={1}", item, b.ToString()));
            }

            // Runs only after every derived item and dependency above has been registered.
            _DefaultInit(/*OverrideDefaultMethods =*/true, /*InitializeReadItems =*/false, /*InitializeIsDerivedItemsList =*/true);
        }

        /// <summary>
        /// Virtual device responsible for calculating derived values of clock data
        /// </summary>
        protected override void _DerivedMonitorFinalizeResult(CommandTrackingKey CompletedItemIdAndEventId, out IComparable FinalizedReturnValue)
        {
            // Turns the collected (localItemId, value) pairs of the completed request into a map
            // keyed by item. Dictionary.Add throws if the same item was collected twice.
            IDictionary<ItemId, IComparable> inputValues = new Dictionary<ItemId, IComparable>();
            for (int x = 0; x < m_DerivedMonitorReadCommandDictionary[CompletedItemIdAndEventId].eventIdItemIdValues.Count; x++)
            {
                inputValues.Add(m_DerivedMonitorReadCommandDictionary[CompletedItemIdAndEventId].eventIdItemIdValues[x].localItemId, m_DerivedMonitorReadCommandDictionary[CompletedItemIdAndEventId].eventIdItemIdValues[x].value);
            }
            // Passes the original command message, looked up by the event id, so the calculation
            // log can show the command type and event.
            FinalizedReturnValue = _CalculateDerivedValue(m_CommandMessageList[CompletedItemIdAndEventId.KeyEventId], CompletedItemIdAndEventId.KeyItemId, inputValues);
        }

        /// <summary>
        /// Calculation Device Method CalculateDerivedValue;  This device calculates values based
        /// on items preset at runtime.  Any missing items will cause the device calculation
        /// to use an altenative value or first preference dependency values.
        /// </summary>
        /// <param name="vdcmdproc">the command message which the consumer used to request the item</param>
        /// <param name="derivedItem">Id of item containing the data to calculate</param>
        /// <param name="inputList">Id of item to be used when computing the derived value</param>
        /// <returns>the derived value</returns>
        protected override IComparable _CalculateDerivedValue(IVirtualDeviceCommandProcessing vdcmdproc, ItemId derivedItem, IDictionary<ItemId, IComparable> inputList)
        {
            // Stays null only if a switch branch ends without assigning it. Every branch shown
            // either assigns it or throws, and the catch sets it to 0.
            IComparable derivedValue = null;
            float tmpValue, clockSpeed, multiplier, denominator, numerator, frequency, fqClock;

            //--------------- LOG ------------------
            StringBuilder logMessage = new StringBuilder();
            // Prints "null" for a missing command message, so the log line can still be built when
            // vdcmdproc is null.
            logMessage.AppendFormat("CDV({0}, {1}, {2}) : Inputs=[ ", vdcmdproc != null ? vdcmdproc.MessageCommandType.ToString() : "null", vdcmdproc != null ? vdcmdproc.IdOfEvent.ToString() : "null", derivedItem);
            foreach (ItemId value in inputList.Keys)
            {
                logMessage.AppendFormat("({0},{1}) ", value, inputList[value]);
            }
            logMessage.AppendFormat("] := ");
            //--------------------------------------
            try
            {
                // Each (float) cast unboxes an IComparable, so a value boxed as another type
                // throws InvalidCastException. A missing input key throws KeyNotFoundException.
                // Both are caught below, logged, and give a result of 0.
                switch (derivedItem)
                {
                    case ItemId.DerivedCoreClock:
                        clockSpeed = (float)inputList[ItemId.HostClockNominalFrequencyMHz]; // Host clock
                        multiplier = (float)inputList[ItemId.ProcessorCoreRatio]; // Core Multiplier
                        derivedValue = multiplier * clockSpeed;
                        logMessage.AppendFormat("{0} = HOST_CLOCK_FREQUENCY({1}) * PROCESSOR_MULTIPLIER({2})", derivedValue, clockSpeed, multiplier);
                        break;
                    case ItemId.AllCoreTurboFrequency:
                        // Use the highest of the turbo ratios for our multiplier, and multiply it by the host clock.
                        tmpValue = (float)Math.Max((float)inputList[ItemId.Ratio8CoreTurboFrequency], (float)inputList[ItemId.Ratio7CoreTurboFrequency]);
                        tmpValue = (float)Math.Max((float)tmpValue, (float)inputList[ItemId.Ratio6CoreTurboFrequency]);
                        tmpValue = (float)Math.Max((float)tmpValue, (float)inputList[ItemId.Ratio5CoreTurboFrequency]);
                        clockSpeed = (float)inputList[ItemId.HostClockNominalFrequencyMHz];
                        derivedValue = (float)tmpValue * (float)clockSpeed;
                        logMessage.AppendFormat("{0} = HOST_CLOCK_FREQUENCY({1}) * MAX_RATIO({2})", derivedValue, clockSpeed, tmpValue);
                        break;
                    case ItemId.DerivedSystemBusSpeed:
                        clockSpeed = (float)inputList[ItemId.HostClockNominalFrequencyMHz]; // Host clock
                        derivedValue = (float)clockSpeed * m_SystemBusSpeedMultiplicand;
                        logMessage.AppendFormat("{0} = HOST_CLOCK_FREQUENCY({1}) * SBS_MUL({2})", derivedValue, clockSpeed, m_SystemBusSpeedMultiplicand);
                        break;
                    case ItemId.DerivedMemoryFrequency:
                        // The branch order repeats the registration order in
                        // InitializeDerivedItems. Example for this first branch: host clock 100,
                        // reference 100 and multiplier 16 give 16 * (100 / 100) = 1600.
                        if (m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz] && m_ItemPresenceDictionary[ItemId.MemoryReferenceFrequency] && m_ItemPresenceDictionary[ItemId.DerivedMemoryClockMultiplier])
                        {
                            clockSpeed = (float)inputList[ItemId.HostClockNominalFrequencyMHz];
                            denominator = (float)inputList[ItemId.MemoryReferenceFrequency];
                            tmpValue = clockSpeed / denominator;
                            multiplier = (float)inputList[ItemId.DerivedMemoryClockMultiplier]; // Memory Multiplier Reported
                            derivedValue = multiplier * tmpValue;
                            logMessage.AppendFormat("{0} = MEMORY_FREQUENCY({1}) * HOST_CLOCK_FREQUENCY({2}) / REFERENCE_FREQUENCY({3})", derivedValue, multiplier, clockSpeed, denominator);
                        }
                        else if (m_ItemPresenceDictionary[ItemId.MemoryFrequencyStepping] && m_ItemPresenceDictionary[ItemId.HostClockNominalFrequencyMHz])
                        {
                            multiplier = (float)inputList[ItemId.MemoryFrequencyStepping]; // Memory Multiplier Reported
                            clockSpeed = (float)inputList[ItemId.HostClockNominalFrequencyMHz];
                            derivedValue = tmpValue = clockSpeed * multiplier;
                            logMessage.AppendFormat("{0} = HOST_CLOCK_FREQUENCY({1}) * MEMORY_MULTIPLIER({2})", derivedValue, clockSpeed, multiplier);
                        }
                        else if(m_ItemPresenceDictionary[ItemId.MemoryFrequencyStepping])
                        {
                            // Without a host clock, a fixed 133.33333 takes its place, so stepping
                            // 8 gives about 1066.67 no matter what the platform clock is.
                            clockSpeed = 133.33333f; // bclk frequency
                            multiplier = (float)inputList[ItemId.MemoryFrequencyStepping]; // Memory Multiplier Reported
                            derivedValue = tmpValue = clockSpeed * multiplier ;
                            logMessage.AppendFormat("{0} = BLMF_DEF_CLK({1}) * MEMORY_MULTIPLIER({2})", derivedValue, clockSpeed, multiplier);
                        }
                        else
                        {
                            // Reached only when the multiplier is present but the first branch
                            // failed and stepping is absent. The multiplier is then returned as
                            // the result, without scaling.
                            derivedValue = (float)inputList[ItemId.DerivedMemoryClockMultiplier];
                            logMessage.AppendFormat("{0}", derivedValue);
                        }
                        break;
                    case ItemId.DerivedPciClock:
                        // Example: source value 133.33 with ratio 0.25 gives 33.3325, and rounding
                        // to a precision of 2 gives 33.33. Math.Round works on the value widened
                        // to double, and the result is cast back to float.
                        multiplier = m_DerivedPciClockRatio;
                        fqClock = (float)inputList[m_DerivedPciClockSource];
                        frequency = fqClock * multiplier;
                        derivedValue = (float)Math.Round(frequency, m_DerivedPciClockPrecision);
                        logMessage.AppendFormat("{0}<-{1} = DER_PCI_CLK_SRC({2}) * DER_PCI_CLK_RATIO({3})", derivedValue, frequency, fqClock, multiplier);
                        break;
                    case ItemId.DerivedQuickPathInterconnectFrequency:
                        clockSpeed = (float)inputList[ItemId.HostClockNominalFrequencyMHz]; // Host clock
                        multiplier = (float)inputList[ItemId.QuickPathInterconnectMultiplier]; // QPI Multiplier
                        tmpValue = clockSpeed * multiplier;
                        // Dividing by the int constant keeps the result a float, e.g. 3199.92 /
                        // 1000 = 3.19992.
                        derivedValue = tmpValue / Mhz2GhzRatio;
                        logMessage.AppendFormat("{0}<-{1} = HOST_CLOCK_FREQUENCY({2}) * QPI_MULTIPLIER({3})", derivedValue, tmpValue, clockSpeed, multiplier);
                        break;
                    case ItemId.DerivedUncoreFrequency:
                        clockSpeed = (float)inputList[ItemId.HostClockNominalFrequencyMHz]; // Host clock
                        multiplier = (float)inputList[ItemId.UserMaximumUncoreMultiplierLimit]; // Maximum Uncore Multiplier
                        derivedValue = multiplier * clockSpeed;
                        logMessage.AppendFormat("{0} = HOST_CLOCK_FREQUENCY({1}) * UNCORE_MULTIPLIER({2})", derivedValue, clockSpeed, multiplier);
                        break;
                    default:
                        // An item with no case lands here; the catch below logs it and the method
                        // returns 0 instead of throwing.
                        throw new VirtualDeviceException("No matching derived monitor command found");
                }
                // Written only on success; on failure the same partly built message goes into the
                // error log entry instead.
                ExceptionHandling.Log(EventLogEntryType.Information, logMessage.ToString());
            }
            catch (Exception ex)
            {
                logMessage.AppendFormat("Error calculating derived value!");
                // Adds the current call stack, which shows which caller asked for the calculation.
                logMessage.AppendFormat("\r\nCalling StackTrace: {0}", new StackTrace());
                ExceptionHandling.Log(EventLogEntryType.Error, Resources.UnhandledException + ": " + logMessage.ToString(), ex, ExceptionHandling.DefaultAppName);
                // This boxes an int 0, not a float, so a caller that unboxes the result as float
                // will throw on this failure value.
                derivedValue = 0;
            }
            return derivedValue;
        }
        /// <summary>
        /// This function is a clock device specific handler that uses the ItemId to choose the granularity of computation steps.
        /// </summary>
        /// <param name="cmdMsg">Command Message containing item to be processed</param>
        protected void _ProcessApplyClockItem(IVirtualDeviceCommandProcessing cmdMsg)
        {
            // The cast assumes the handler is reached only for apply commands, as set up in the
            // constructor's ProcessApply override; any other message type throws
            // InvalidCastException.
            VirtualDeviceApplyCommand applyCmdMsg = (VirtualDeviceApplyCommand)cmdMsg;
            IComparable stepSize;
            switch (applyCmdMsg.IdOfItem)
            {
                case ItemId.AppliedSocketCoreRatio:
                case ItemId.EndSockState:
                case ItemId.HostClockNominalFrequencyMHz:
                    // All three items use the same step of 3, boxed as a float IComparable before
                    // it is passed on.
                    float stepSizeFloat = 3;
                    stepSize = stepSizeFloat;
                    break;
                default:
                    // Only the three items registered in the constructor reach this handler
                    // through the override, so this throw guards against any other item.
                    throw new VirtualDeviceException("Unknown ItemId is requesting to be stepped during Apply processing: " + applyCmdMsg.IdOfItem.ToString());
            }
            // The actual stepped write is done by the shared base routine, using the step size
            // chosen above.
            _ProcessApplySteppedItem(cmdMsg, stepSize);
        }
    }
}
