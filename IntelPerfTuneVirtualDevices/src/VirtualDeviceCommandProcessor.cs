using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Config;
using Intel.PerfTune.DeviceData;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.ItemPrioritization;
using Intel.PerfTune.ServerUtilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Intel.Utilities;

namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// Lookup key for a handler; two keys are equal when both item and command type match.
    /// </summary>
    public struct CommandKey
    {
        public ItemId item;
        public VirtualDeviceCommandType commandType;

        public CommandKey(ItemId myItem, VirtualDeviceCommandType myType)
        {
            item = myItem;
            commandType = myType;
        }

        public void Assign(ItemId myItem, VirtualDeviceCommandType myType)
        {
            item = myItem;
            commandType = myType;
        }
    }

    public class VirtualDeviceCommandProcessor
    {
        protected EventId m_CurrentEventId;
        protected ReaderWriterLock m_EventIdRwl = new ReaderWriterLock();
        protected int m_Timeout = 250;

        /// <summary>
        /// Errors and Status are keyed by event and guarded by ErrorStatusLock, which callers must
        /// hold when reading them directly.
        /// </summary>
        public readonly Dictionary<EventId, List<Exception>> Errors = new Dictionary<EventId, List<Exception>>();
        public readonly Dictionary<EventId, ErrorTypes> Status = new Dictionary<EventId, ErrorTypes>();
        public readonly ReaderWriterLock ErrorStatusLock = new ReaderWriterLock();

        public event VirtualDeviceUnsupportedResponse OnItemNotSupported;

        protected HardwareCommandProcessor m_HwCommandProcessor;
        protected DeviceDetection m_DeviceDetection;

        protected PrioritizedQueue<IVirtualDeviceCommandMessage> m_VdAbstractionQueue;
        protected Thread m_MessageProcessorThread = null;
        protected bool m_Shutdown = false;

        protected bool m_FatalError = false;
        public bool FatalError { get { return m_FatalError; } }

        protected ExceptionHandler m_ExceptionHandler;

        internal VirtualClockDevice m_VirtualClockDevice;
        internal VirtualVoltageDevice m_VirtualVoltageDevice;
        internal VirtualProcessorDevice m_VirtualProcessorDevice;
        internal VirtualBiosDevice m_VirtualBiosDevice;
        internal VirtualDiskStoreDevice m_VirtualDiskStoreDevice;
        internal VirtualThermalDevice m_VirtualThermalDevice;

        internal Dictionary<CommandKey, ProcessVirtualDeviceCommand> m_ProcessCommandDictionary;

        /// <summary>
        /// This keeps track of the Derived <--> Dependency relation that are aggregated across all Virtual Devices.
        /// </summary>
        protected Dictionary<ItemId, List<ItemId>> m_AggregatedDerivedToDependencies = new Dictionary<ItemId, List<ItemId>>();
        protected Dictionary<ItemId, List<ItemId>> m_AggregatedItemsToDerived = new Dictionary<ItemId, List<ItemId>>();

        internal List<BaseVirtualDevice> m_VirtualDeviceList = new List<BaseVirtualDevice>();

        /// <summary>
        /// Registers a new, error free status entry for the given event.
        /// </summary>
        public void AddErrorInfo(EventId eventId)
        {
            // Throws if the event is already registered, so each event must be added once and
            // removed before reuse.
            ErrorStatusLock.AcquireWriterLock(int.MaxValue);
            try
            {
                Status.Add(eventId, ErrorTypes.SUCCESS);
                Errors.Add(eventId, new List<Exception>());
            }
            finally
            {
                ErrorStatusLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Merges the given status into the event's status and records the error, if any.
        /// </summary>
        public void UpdateErrorInfo(EventId eventId, ErrorTypes status, Exception error)
        {
            ErrorStatusLock.AcquireWriterLock(int.MaxValue);
            try
            {
                // Status values are combined bitwise, so once an error bit is set for an event it
                // stays set until the entry is removed. The event must have been added first or
                // the lookup throws.
                Status[eventId] = Status[eventId] | status;
                if (error != null)
                {
                    Errors[eventId].Add(error);
                }
            }
            finally
            {
                ErrorStatusLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Removes the status and error entries of the given event.
        /// </summary>
        public void RemoveErrorInfo(EventId eventId)
        {
            ErrorStatusLock.AcquireWriterLock(int.MaxValue);
            try
            {
                // Removing an event that was never added does nothing.
                Status.Remove(eventId);
                Errors.Remove(eventId);
            }
            finally
            {
                ErrorStatusLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// This allows the a new VirtualDeviceCommandProcessor to be created, which opens all the necessary
        /// input/output drivers.
        /// </summary>
        public VirtualDeviceCommandProcessor(PerfTuneConfig perfTuneConfigObject)
        {
            // Created before the hardware processor because that processor reports its exceptions
            // through this handler.
            m_ExceptionHandler = new ExceptionHandler(_VirtualDeviceExceptionHandler);

            // First initialize the hardware command processor and virtual devices...
            m_HwCommandProcessor = new HardwareCommandProcessor(m_ExceptionHandler);
            m_DeviceDetection = new DeviceDetection(perfTuneConfigObject);
            
            // ... then put the commands...
            m_ProcessCommandDictionary = new Dictionary<CommandKey, ProcessVirtualDeviceCommand>();
            
            // ... then the virtual devices.
            // This will register all its process commands with the command processor...
            m_VirtualClockDevice = new VirtualClockDevice(m_HwCommandProcessor, this);
            // Devices register their handlers in construction order; without forced ownership the
            // first device to register a key keeps it, so this order decides ownership.
            m_VirtualDeviceList.Add(m_VirtualClockDevice);
            
            m_VirtualVoltageDevice = new VirtualVoltageDevice(m_HwCommandProcessor, this);
            m_VirtualDeviceList.Add(m_VirtualVoltageDevice);
            
            m_VirtualProcessorDevice = new VirtualProcessorDevice(m_HwCommandProcessor, this);
            m_VirtualDeviceList.Add(m_VirtualProcessorDevice);

            m_VirtualThermalDevice = new VirtualThermalDevice(m_HwCommandProcessor, this);
            m_VirtualDeviceList.Add(m_VirtualThermalDevice);
            
            m_VirtualBiosDevice = new VirtualBiosDevice(m_HwCommandProcessor, this);
            m_VirtualDeviceList.Add(m_VirtualBiosDevice);
            
            m_VirtualDiskStoreDevice = new VirtualDiskStoreDevice(m_HwCommandProcessor, this);
            m_VirtualDeviceList.Add(m_VirtualDiskStoreDevice);

            // Once all commands are registered create all the internal data dependency list...
            foreach (BaseVirtualDevice virtualDevice in m_VirtualDeviceList)
            {
                // Derived items are set up only after every device exists, so dependencies may
                // point at items owned by any device.
                virtualDevice.InitializeDerivedItems();
            }

            // ... then do the startup initialization.
            m_VdAbstractionQueue = new PrioritizedQueue<IVirtualDeviceCommandMessage>();

            // This is the thread that processes all incoming messages
            m_MessageProcessorThread = new Thread(this._VdMessageProcessor);
            m_MessageProcessorThread.Name = "VirtualDeviceCommandProcessorThread";
            m_Shutdown = false;
            // The queue must exist before the thread starts, since the thread reads it on its
            // first pass.
            m_MessageProcessorThread.Start();
        }

        /// <summary>
        /// Forcibly shuts down the VirtualDeviceCommandProcessor object.
        /// </summary>
        public void Shutdown()
        {
            const int retryDelayInMs = 250;
            bool joinSuccessful = false;

            // First tell the thread to stop processing...
            m_Shutdown = true;

            // ... then wait a quarter of a second...
            joinSuccessful = m_MessageProcessorThread.Join(retryDelayInMs);

            // ... kill the thread if it hasn't shut down by then...
            if (!joinSuccessful)
            {
                // The thread checks the shutdown flag only between messages and after its 50 ms
                // sleep, so a long-running handler can outlast the wait and be aborted.
                m_MessageProcessorThread.Abort();
            }

            // ...then shut down the HardwareCommandProcessor object (where applicable).
            m_HwCommandProcessor.Shutdown();

            return;
        }

        /// <summary>
        /// This sends a new message to the virtual device command queue.
        /// </summary>
        /// <param name="message">Message to send to the queue.</param>
        public bool SendMessage(IVirtualDeviceCommandMessage message)
        {
            // Command and event registration happen on the calling thread; only the handler call
            // runs on the processor thread.
            EventId localEvent = message.IdOfEvent;
            CommandKey commandKey;
            bool successfulProcessed = false;

            try
            {
                ((IVirtualDeviceCommandProcessing)message).IdOfEvent = localEvent;

                commandKey = new CommandKey(message.IdOfItem, ((IVirtualDeviceCommandProcessing)message).MessageCommandType);
                // An item with no exact handler falls back for the two read types only; every
                // other type is reported as unsupported by returning false.
                if (m_ProcessCommandDictionary.ContainsKey(commandKey))
                {
                    ((IVirtualDeviceCommandProcessing)message).ProcessCommand = m_ProcessCommandDictionary[commandKey];
                }
                else if (commandKey.commandType.Equals(VirtualDeviceCommandType.READ_ITEM))
                {
                    // Default to loading the oem value if the user config values have not been initialized for this itemId yet.
                    commandKey.commandType = VirtualDeviceCommandType.READ_COMMITTED_ITEM;
                    ((IVirtualDeviceCommandProcessing)message).ProcessCommand = m_ProcessCommandDictionary[commandKey];
                }
                else if (commandKey.commandType.Equals(VirtualDeviceCommandType.READ_DERIVED_DEPENDENCY))
                {
                    // Default to loading the committed oem value if the application has not been processed yet.
                    commandKey.commandType = VirtualDeviceCommandType.READ_ITEM_VALUE_AT_BOOT;
                    ((IVirtualDeviceCommandProcessing)message).ProcessCommand = m_ProcessCommandDictionary[commandKey];
                }
                else
                {
                    // If the device is not present, then we just return the false value.
                    return false;
                }
                    

                // The message carries its handler from here on, so later changes to registration
                // do not affect queued messages.
                m_VdAbstractionQueue.SendMessage(message, ((IVirtualDeviceCommandProcessing)message).PriorityLevel);
                successfulProcessed = true;
            }
            catch (Exception e)
            {
                throw new ApplicationException("Not able to send the message to the Virtual Device command queue.", e);
            }

            return successfulProcessed;
        }
 
        /// <summary>
        /// This calculates and reports all the items that are derived from the input itemId.
        /// 
        /// Cached resulted is not currently used.
        /// </summary>
        /// <param name="itemId">Monitor Command's ItemId</param>
        /// <returns>
        /// Returns the list of ItemIds that are affected if the input monotor itemId changes.
        /// </returns>
        public List<ItemId> GetItemsDerivedFrom(ItemId itemId)
        {
            List<ItemId> derivedItems = new List<ItemId>();

            foreach (BaseVirtualDevice virtualDevice in m_VirtualDeviceList)
            {
                DefaultDerivedMonitorDeviceImplementation deviceImpl = virtualDevice as DefaultDerivedMonitorDeviceImplementation;

                if (deviceImpl != null)
                {
                    // Results from all devices are combined, so an item used by several devices
                    // yields every derived item that depends on it.
                    foreach (ItemId local_itemId in deviceImpl.DerivedFromItems.Keys)
                    {
                        if (local_itemId == itemId)
                        {
                            derivedItems.AddRange(deviceImpl.DerivedFromItems[local_itemId]);
                        }
                    }
                }
            }

            return derivedItems;
        }

        /// <summary>
        /// This calculates and reports all the items that are dependencies (read from, but
        /// not changed) to the input itemId.
        /// 
        /// Caching results is not currently used.
        /// </summary>
        /// <param name="itemId">Derived Command's ItemId</param>
        /// <returns>
        /// Returns the list of ItemIds that are dependencies of the input derived itemId.
        /// </returns>
        public List<ItemId> GetDerivedItemDependencies(ItemId itemId)
        {
            List<ItemId> dependencyItems = new List<ItemId>();

            foreach (BaseVirtualDevice virtualDevice in m_VirtualDeviceList)
            {
                DefaultDerivedMonitorDeviceImplementation deviceImpl = virtualDevice as DefaultDerivedMonitorDeviceImplementation;

                if (deviceImpl != null)
                {
                    foreach (ItemId local_itemId in deviceImpl.DerivedToDependencies.Keys)
                    {
                        if (local_itemId == itemId)
                        {
                            // Returns the device's own list, so callers share it with the device;
                            // only the first device that lists the item is consulted.
                            return deviceImpl.DerivedToDependencies[local_itemId];
                        }
                    }
                }
            }

            return dependencyItems;
        }

        /// <summary>
        /// This checks if a command is registered as a process command, is handled and implemented by the application.
        /// </summary>
        /// <param name="itemId">Command's ItemId</param>
        /// <returns>
        /// Returns whether the command is registered as a process command.
        /// </returns>
        public bool CheckDevicePresence(ItemId itemId)
        {
            // Check if the item is supported by a Virtual Device...
            CommandKey monitorCommandKey = new CommandKey(itemId, VirtualDeviceCommandType.READ_ITEM);
            CommandKey committedCommandKey = new CommandKey(itemId, VirtualDeviceCommandType.READ_COMMITTED_ITEM);

            // An item counts as present if it has either a live read or a committed read handler.
            if (this.m_ProcessCommandDictionary.ContainsKey(monitorCommandKey)
                  || this.m_ProcessCommandDictionary.ContainsKey(committedCommandKey))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first registration wins unless a later one forces ownership; a duplicate without
        /// force is logged but ignored.
        /// </summary>
        internal void RegisterProcessCommand(CommandKey commandKey, ProcessVirtualDeviceCommand commandToRegister, bool forceOwnership)
        {
            Utilities.ExceptionHandling.Log(EventLogEntryType.Information, string.Format("Virtual Device Command Supported ({0}, {1}) forceownership={2}.", commandKey.item, commandKey.commandType, forceOwnership));

            if (!m_ProcessCommandDictionary.ContainsKey(commandKey))
            {
                m_ProcessCommandDictionary.Add(commandKey, commandToRegister);
            }
            else
            {
                if (forceOwnership)
                {
                    m_ProcessCommandDictionary[commandKey] = commandToRegister;
                }
            }
        }

        /// <summary>
        /// This processes the commands as stored in the queue.  By using the Priority Queues, this
        /// should process in the deserviced order.
        /// </summary>
        protected void _VdMessageProcessor()
        {
            // Only one message is handled at a time, so handlers never run concurrently with each
            // other on this thread.
            IVirtualDeviceCommandMessage msg = null;
            ProcessVirtualDeviceCommand msgProcessor;

            List<Exception> exceptionList = new List<Exception>();

            try
            {
                while (m_Shutdown == false)
                {
                    msg = null;

                    // If there is something to process...
                    if (m_VdAbstractionQueue.Count > 0)
                    {
                        try
                        {
                            // ... get the oldest highest priority message...
                            msg = m_VdAbstractionQueue.RetrieveMessage();

                            // ... make sure it is fully initialized...
                            if (((IVirtualDeviceCommandProcessing)msg).MessageReady == true)
                            {
                                // ... retrieve its processing routine...
                                msgProcessor = ((IVirtualDeviceCommandProcessing)msg).ProcessCommand;

                                // ... process the it...
                                msgProcessor((IVirtualDeviceCommandProcessing)msg);
                            }
                            else
                            {
                                // Any other exception, including this one, ends the processing
                                // loop for good through the outer handler.
                                throw new Exception("Virtual Device Command Message not fully initialized");
                            }
                        }
                        catch (DeviceNotPresentException eDeviceNotPresent)
                        {
                            // Unsupported items are tolerated only when someone listens for them;
                            // otherwise the exception is rethrown and becomes fatal.
                            if (this.OnItemNotSupported != null)
                            {
                                StringBuilder sb = new StringBuilder();

                                this.OnItemNotSupported(msg.IdOfItem);

                                exceptionList.Add(eDeviceNotPresent);
                                sb.AppendFormat(Properties.Resources.FAIL_DeviceNotPresent, msg.IdOfItem.GetLocalizedItemIdString());
                                ExceptionHandling.Log(EventLogEntryType.Warning, sb.ToString(), exceptionList);
                            }
                            else
                            {
                                throw eDeviceNotPresent;
                            }
                        }
                        catch (Exception e)
                        {
                            if (msg != null)
                            {
                                throw new ApplicationException("No associated CommandHandler with Virtual Device Command Message.  ItemId: " +
                                                                msg.IdOfItem.ToString() + ", EventId: " + msg.IdOfEvent.ToString(), e);
                            }
                            else
                            {
                                throw new ApplicationException("No associated CommandHandler with Virtual Device Command Message.", e);
                            }
                        }
                    }

                    // Polls every 50 ms, even right after processing, which caps throughput at
                    // about 20 messages a second.
                    Thread.Sleep(50);
                }
            }
            catch (Exception eFatal)
            {
                // After a fatal error no more messages are processed and the hardware processor is
                // shut down; callers can only learn of it through FatalError.
                m_FatalError = true;
                m_HwCommandProcessor.Shutdown();

                exceptionList.Add(eFatal);
                ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.FAIL_UnexpectedError, exceptionList);
            }
        }

        protected void _VirtualDeviceExceptionHandler(Exception e, object vdCmd)
        {
            // Only device-not-present reports are handled here; every other exception passed in is
            // dropped.
            if (e is DeviceNotPresentException)
            {
                if (this.OnItemNotSupported != null)
                {
                    this.OnItemNotSupported(((IVirtualDeviceCommandMessage)vdCmd).IdOfItem);
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Properties.Resources.FAIL_DeviceNotPresent, ((IVirtualDeviceCommandMessage)vdCmd).IdOfItem.GetLocalizedItemIdString());
                    Utilities.ExceptionHandling.Log(EventLogEntryType.Error, sb.ToString(), e);
                }
            }
        }

        #region Utlity routines
        public virtual DeviceDetection DeviceDetectionAccess { get { return m_DeviceDetection; } }
        #endregion

        #region Context Switch utility routines
        /// <summary>
        /// This structure defines all the values required to message back the callback method, from the queue.
        /// </summary>
        private struct _RespondWithContextSwitch
        {
            public VirtualDeviceResponse Callback;
            public IVirtualDeviceCommandMessage Sender;
            public EventId IdOfEvent;
            public ItemId IdOfItem;
            public ErrorTypes status;
            public object ReturnValue;
            public List<Exception> ErrorInfo;

            public _RespondWithContextSwitch(VirtualDeviceResponse callback, IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem, ErrorTypes status, object ReturnValue, List<Exception> ErrorInfo)
            {
                this.Callback = callback;
                this.Sender = sender;
                this.IdOfEvent = IdOfEvent;
                this.IdOfItem = IdOfItem;
                this.status = status;
                this.ReturnValue = ReturnValue;
                this.ErrorInfo = ErrorInfo;
            }
        }

        /// <summary>
        /// Shared by all instances, so responses from every command processor go through one queue
        /// in order.
        /// </summary>
        private static Queue<_RespondWithContextSwitch> _ResponseQueue = new Queue<_RespondWithContextSwitch>();
        private static ReaderWriterLock _ResponseQueueLock = new ReaderWriterLock();
        private static bool _ResponseWorkerActive = false;

        /// <summary>
        /// Respond with a context switch.
        /// </summary>
        public static void RespondWithContextSwitch(VirtualDeviceResponse callback,
                                                    IVirtualDeviceCommandMessage sender,
                                                    EventId IdOfEvent,
                                                    ItemId IdOfItem,
                                                    ErrorTypes status,
                                                    object ReturnValue,
                                                    List<Exception> ErrorInfo)
        {
            if (callback == null)
            {
                // A successful result with no callback is simply discarded, but an error without a
                // callback throws.
                if ((status != ErrorTypes.SUCCESS) ||
                    (ErrorInfo != null))
                {
                    throw new VirtualDeviceException("No callback specified for reporting an error");
                }
            }
            else
            {
                _ResponseQueueLock.AcquireWriterLock(int.MaxValue);

                try
                {
                    // A worker is queued only when none is active; the running worker drains
                    // anything added while it runs, so one worker at a time serves the queue.
                    bool firstInQueue = !_ResponseWorkerActive;

                    _ResponseQueue.Enqueue(new _RespondWithContextSwitch(callback, sender, IdOfEvent, IdOfItem, status, ReturnValue, ErrorInfo));

                    if (firstInQueue)
                    {
                        _ResponseWorkerActive = true;
                        ThreadPool.QueueUserWorkItem(_ContextSwitchAndRespond);
                    }
                }
                finally
                {
                    _ResponseQueueLock.ReleaseWriterLock();
                }
            }

            return;
        }

        /// <summary>
        /// Runs on a thread-pool thread so callbacks never run on the processor thread or while the
        /// caller holds its own locks.
        /// </summary>
        private static void _ContextSwitchAndRespond(Object ignored)
        {
            try
            {

                // Concurrent calls: block until we're done with the previous call.
                _ResponseQueueLock.AcquireWriterLock(int.MaxValue);
                try
                {
                    while (_ResponseQueue.Count > 0)
                    {
                        _RespondWithContextSwitch item = new _RespondWithContextSwitch();

                        try
                        {
                            // A failed dequeue leaves a default item whose callback is cleared, so
                            // it is skipped instead of called.
                            item = _ResponseQueue.Dequeue();
                        }
                        catch (Exception exception)
                        {
                            item.Callback = null; // suppress the callback call
                            Utilities.ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.FAIL_DequeueResponse, exception);
                        }

                        // The lock is released around the callback so producers can enqueue
                        // meanwhile and a callback that responds again does not deadlock.
                        _ResponseQueueLock.ReleaseWriterLock();
                        try
                        {
                            try
                            {
                                // Caller doesn't want to be notified at this time: error or not.
                                // Well, we already dequeued the item thanks to the "try" above.

                                if (item.Callback != null)
                                    item.Callback(item.Sender, item.IdOfEvent, item.IdOfItem, item.status, item.ReturnValue, item.ErrorInfo);
                                // log any exception: either PerfTune's fault, or unhandled error in the caller
                            }
                            catch (Exception callbackException)
                            {
                                string resultType;
                                if (item.ReturnValue != null)
                                {
                                    resultType = "IdOfEvent: " + item.IdOfEvent + " | IdOfItem: " + item.IdOfItem + " | Status: " + item.status + " | Return Value: " + item.ReturnValue.ToString();
                                }
                                else
                                {
                                    resultType = "IdOfEvent: " + item.IdOfEvent + " | IdOfItem: " + item.IdOfItem + " | Status: " + item.status + " | Return Value: NULL";
                                }

                                if (item.ErrorInfo != null)
                                {
                                    // The callback's exception is appended to the caller's own
                                    // error list, which mutates the list the caller handed in.
                                    item.ErrorInfo.Add(callbackException);
                                    Utilities.ExceptionHandling.Log(EventLogEntryType.Error,
                                                 Properties.Resources.UnhandledException + ": " + resultType,
                                                 item.ErrorInfo); // include any info we have about the internal error that's being returned
                                }
                                else
                                {
                                    Utilities.ExceptionHandling.Log(EventLogEntryType.Error,
                                                 Properties.Resources.UnhandledException + ": " + resultType,
                                                 callbackException); // log the exception generated by the callback
                                }
                            }
                        }
                        finally
                        {
                            // Whether or not there's an exception, this thread must grab the lock again.
                            _ResponseQueueLock.AcquireWriterLock(int.MaxValue);
                        }
                    }
                }
                finally
                {
                    _ResponseWorkerActive = false;
                    _ResponseQueueLock.ReleaseWriterLock();
                }
            }
            catch (Exception e)
            {
                // There's no one to send it out to, so just log it.
                Utilities.ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.UnhandledException, e);
            }
            return;
        }
        #endregion
    }
}
