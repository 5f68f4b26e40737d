using System;
using System.Collections.Generic;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.DeviceData;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.ItemPrioritization;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// Device detection getter of one value type: null item data means the hardware is absent.
    /// </summary>
    internal delegate void DelegateGetItemData<T>(ItemId item, out IItemData<T> itemData) where T : IComparable;

    /// <summary>
    /// Handler that replaces the default apply of an item (e.g. a stepped apply).
    /// </summary>
    internal delegate void DelegateProcessApplyItem(IVirtualDeviceCommandProcessing cmdMsg);

    /// <summary>
    /// Common behaviour of the virtual devices: each item listed in m_Overrides is served through the
    /// device detection getter of its value type; commands become hardware command messages of the
    /// item data, and the command is answered once every hardware reply has come back.
    /// </summary>
    internal abstract class DefaultVirtualDeviceImpl : BaseVirtualDevice
    {
        /// <summary>
        /// Getters and handlers of one item; a handler left null means the default one.
        /// </summary>
        public class OverrideHandlers
        {
            public DelegateGetItemData<float> GetItemDataFloat;
            public DelegateGetItemData<int> GetItemDataInt;
            public DelegateGetItemData<bool> GetItemDataBool;
            public DelegateGetItemData<ushort> GetItemDataUShort;
            public DelegateGetItemData<ThermalControlMode> GetItemDataTcm;
            public DelegateProcessApplyItem ProcessApply;
            public ProcessVirtualDeviceCommand ProcessRead;
            public ProcessVirtualDeviceCommand ProcessReadDerivedDependency;
            public ProcessVirtualDeviceCommand ProcessReadDefault;
            public ProcessVirtualDeviceCommand ProcessReadValueAtBoot;
        }

        protected Dictionary<ItemId, OverrideHandlers> m_Overrides = new Dictionary<ItemId, OverrideHandlers>();

        /// <summary>
        /// Hardware replies whose values the item data decodes (the read messages of a command), per
        /// command.
        /// </summary>
        private Dictionary<CommandTrackingKey, MessageCount> m_ReadMessages = new Dictionary<CommandTrackingKey, MessageCount>();

        /// <summary>
        /// The item data each command in progress works on.
        /// </summary>
        private Dictionary<CommandTrackingKey, IItemData> m_CommandItemData = new Dictionary<CommandTrackingKey, IItemData>();

        public DefaultVirtualDeviceImpl(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
        }

        /// <summary>
        /// Registers the commands of every item in m_Overrides: init, read, apply, read default and
        /// read value at boot, served live from the hardware. Input: the device is the live source of
        /// its items and takes them over from a device registered earlier. Output: the device also
        /// keeps what is committed (commit, read of the committed value). Derived: the derived items
        /// of m_OverridesDerived are registered too.
        /// </summary>
        protected void _DefaultInit(bool Input, bool Output, bool Derived)
        {
            foreach (KeyValuePair<ItemId, OverrideHandlers> entry in m_Overrides)
            {
                OverrideHandlers handlers = entry.Value;
                _Register(entry.Key, VirtualDeviceCommandType.INITIALIZE_ITEM, null, Input);
                _Register(entry.Key, VirtualDeviceCommandType.READ_ITEM, handlers.ProcessRead, Input);
                _Register(entry.Key, VirtualDeviceCommandType.APPLY_ITEM, handlers.ProcessApply == null ? null : new ProcessVirtualDeviceCommand(handlers.ProcessApply), Input);
                _Register(entry.Key, VirtualDeviceCommandType.READ_ITEM_DEFAULT, handlers.ProcessReadDefault, Input);
                _Register(entry.Key, VirtualDeviceCommandType.READ_ITEM_VALUE_AT_BOOT, handlers.ProcessReadValueAtBoot, Input);
                if (handlers.ProcessReadDerivedDependency != null)
                {
                    _Register(entry.Key, VirtualDeviceCommandType.READ_DERIVED_DEPENDENCY, handlers.ProcessReadDerivedDependency, Input);
                }
                if (Output)
                {
                    _Register(entry.Key, VirtualDeviceCommandType.COMMIT_ITEM, null, false);
                    _Register(entry.Key, VirtualDeviceCommandType.READ_COMMITTED_ITEM, null, false);
                }
            }
            if (Derived)
            {
                _RegisterDerivedItems();
            }
        }

        /// <summary>
        /// Registers the derived items; only a device that has them overrides this.
        /// </summary>
        protected virtual void _RegisterDerivedItems()
        {
        }

        protected void _Register(ItemId item, VirtualDeviceCommandType type, ProcessVirtualDeviceCommand handler, bool forceOwnership)
        {
            m_VdCommandProcessor.RegisterProcessCommand(new CommandKey(item, type), handler ?? new ProcessVirtualDeviceCommand(_ProcessCommandRequest), forceOwnership);
        }

        /// <summary>
        /// Default handling of every command type, on the virtual device thread.
        /// </summary>
        protected override void _ProcessCommandRequest(IVirtualDeviceCommandProcessing cmdMsg)
        {
            ItemId item = ((IVirtualDeviceCommandMessage)cmdMsg).IdOfItem;
            try
            {
                IItemData data = _GetItemData(item);
                bool initialized;
                lock (m_Lock)
                {
                    initialized = m_ItemData.ContainsKey(item);
                }
                switch (cmdMsg.MessageCommandType)
                {
                    case VirtualDeviceCommandType.APPLY_ITEM:
                        _SendHardwareMessages(cmdMsg, data, ((ISettingItemData)data).GetApplyMessage(_ParameterOf(cmdMsg, data), _HardwareCommandResponse, cmdMsg), null);
                        break;
                    case VirtualDeviceCommandType.COMMIT_ITEM:
                        _SendHardwareMessages(cmdMsg, data, ((ISettingItemData)data).GetCommitMessage(_ParameterOf(cmdMsg, data), _HardwareCommandResponse, cmdMsg), null);
                        break;
                    case VirtualDeviceCommandType.READ_ITEM_DEFAULT:
                    case VirtualDeviceCommandType.READ_ITEM_VALUE_AT_BOOT:
                        // Known once the item has been read; otherwise read it first.
                        if (initialized)
                        {
                            _Respond(cmdMsg, ErrorTypes.SUCCESS, _ResultOf(cmdMsg, data), null);
                            break;
                        }
                        goto default;
                    default:
                        List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();
                        if (!initialized)
                        {
                            messages.AddRange(data.GetInitializationMessage(_HardwareCommandResponse, cmdMsg));
                        }
                        List<IHardwareCommandMessage> readMessages = data.GetReadMessage(_HardwareCommandResponse, cmdMsg);
                        messages.AddRange(readMessages);
                        _SendHardwareMessages(cmdMsg, data, messages, readMessages);
                        break;
                }
            }
            catch (DeviceNotPresentException)
            {
                // The processor answers this one: it reports the item as not supported.
                throw;
            }
            catch (Exception e)
            {
                _Respond(cmdMsg, ErrorTypes.ErrorUnexpected, null, e);
            }
        }

        /// <summary>
        /// The item data of an item, from the getter of its value type on first use; an item the
        /// device detection does not know or finds no hardware for is not present.
        /// </summary>
        protected IItemData _GetItemData(ItemId item)
        {
            IItemData data;
            lock (m_Lock)
            {
                if (m_ItemData.TryGetValue(item, out data))
                {
                    return data;
                }
            }
            OverrideHandlers handlers = m_Overrides.ContainsKey(item) ? m_Overrides[item] : _GetDerivedOverride(item);
            try
            {
                Type type = ItemIdUtil.GetType(item);
                if (type == typeof(float))
                    data = _Get(handlers.GetItemDataFloat, item);
                else if (type == typeof(int))
                    data = _Get(handlers.GetItemDataInt, item);
                else if (type == typeof(bool))
                    data = _Get(handlers.GetItemDataBool, item);
                else if (type == typeof(ushort))
                    data = _Get(handlers.GetItemDataUShort, item);
                else if (type == typeof(ThermalControlMode))
                    data = _Get(handlers.GetItemDataTcm, item);
            }
            catch (DeviceNotPresentException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DeviceNotPresentException("No hardware for " + item, e);
            }
            if (data == null)
            {
                throw new DeviceNotPresentException("No hardware for " + item);
            }
            return data;
        }

        /// <summary>
        /// The handlers of a derived item; only a device that has derived items overrides this.
        /// </summary>
        protected virtual OverrideHandlers _GetDerivedOverride(ItemId item)
        {
            throw new DeviceNotPresentException("Item not served by this device: " + item);
        }

        private static IItemData _Get<T>(DelegateGetItemData<T> getter, ItemId item) where T : IComparable
        {
            IItemData<T> data = null;
            if (getter != null)
            {
                getter(item, out data);
            }
            return data;
        }

        /// <summary>
        /// The value an apply or commit carries, in the value type of the item.
        /// </summary>
        private static object _ParameterOf(IVirtualDeviceCommandProcessing cmdMsg, IItemData data)
        {
            BaseVirtualDeviceCommandMessage cmd = (BaseVirtualDeviceCommandMessage)cmdMsg;
            return TypeHelperFunctions.ConvertNumericIComparable(data.DataType, cmd.m_ParameterList[cmd.IdOfItem]);
        }

        /// <summary>
        /// Sends the messages of a command to the hardware; the command is answered when the last
        /// reply arrives (at once when there are none). readMessages: those whose replies give the
        /// value of the item.
        /// </summary>
        protected void _SendHardwareMessages(IVirtualDeviceCommandProcessing cmdMsg, IItemData data, List<IHardwareCommandMessage> messages, List<IHardwareCommandMessage> readMessages)
        {
            CommandTrackingKey key = _KeyOf(cmdMsg);
            HwCommandCompletionSet completion = new HwCommandCompletionSet();
            completion.eventCounter = messages.Count;
            completion.eventidValues = new List<HardwareEventIdAndValue>();
            MessageCount reads = new MessageCount(cmdMsg);
            foreach (IHardwareCommandMessage message in messages)
            {
                HardwareEventIdAndValue entry = new HardwareEventIdAndValue();
                entry.localEvent = message.Id;
                completion.eventidValues.Add(entry);
            }
            if (readMessages != null)
            {
                foreach (IHardwareCommandMessage message in readMessages)
                {
                    reads.eventIdList.Add(message.Id);
                }
            }
            if (messages.Count == 0)
            {
                _CompleteCommand(cmdMsg, data, new List<object>());
                return;
            }
            lock (m_Lock)
            {
                m_CommandMessageList.Add(cmdMsg.IdOfEvent, cmdMsg);
                m_HwCommandCompletionDictionary.Add(key, completion);
                m_ReadMessages.Add(key, reads);
                m_CommandItemData.Add(key, data);
            }
            MessagePriority priority = Prioritization.GetPriority(key.KeyItemId);
            foreach (IHardwareCommandMessage message in messages)
            {
                m_HwCommandProcessor.SendMessage(message, priority);
            }
        }

        /// <summary>
        /// One hardware reply; the command it belongs to travels as its exception context.
        /// </summary>
        protected override void _HardwareCommandResponse(IHardwareCommandMessage sender, ErrorTypes status, object ReturnValue, Exception ErrorInfo)
        {
            IVirtualDeviceCommandProcessing cmdMsg = (IVirtualDeviceCommandProcessing)sender.ExceptionContext;
            HwEventIdAndUpdate update = new HwEventIdAndUpdate();
            update.CurrentCommandTrackingKey = _KeyOf(cmdMsg);
            List<object> values = new List<object>();
            IItemData data = null;
            lock (m_Lock)
            {
                HwCommandCompletionSet completion;
                if (m_HwCommandCompletionDictionary.TryGetValue(update.CurrentCommandTrackingKey, out completion))
                {
                    foreach (HardwareEventIdAndValue entry in completion.eventidValues)
                    {
                        if (entry.localEvent == sender.Id)
                        {
                            entry.value = ReturnValue;
                            update.EventIdFound = true;
                            completion.eventCounter--;
                        }
                    }
                    if (update.EventIdFound && completion.eventCounter == 0)
                    {
                        update.UpdateComplete = true;
                        foreach (HardwareEventIdAndValue entry in completion.eventidValues)
                        {
                            if (m_ReadMessages[update.CurrentCommandTrackingKey].eventIdList.Contains(entry.localEvent))
                            {
                                values.Add(entry.value);
                            }
                        }
                        data = m_CommandItemData[update.CurrentCommandTrackingKey];
                        m_HwCommandCompletionDictionary.Remove(update.CurrentCommandTrackingKey);
                        m_ReadMessages.Remove(update.CurrentCommandTrackingKey);
                        m_CommandItemData.Remove(update.CurrentCommandTrackingKey);
                        m_CommandMessageList.Remove(cmdMsg.IdOfEvent);
                    }
                }
            }
            if (status != ErrorTypes.SUCCESS || ErrorInfo != null)
            {
                _AddError(cmdMsg, status, ErrorInfo);
            }
            if (update.UpdateComplete)
            {
                _CompleteCommand(cmdMsg, data, values);
            }
        }

        /// <summary>
        /// All replies are in: decode the value (reads), keep the item data up to date and answer.
        /// </summary>
        protected void _CompleteCommand(IVirtualDeviceCommandProcessing cmdMsg, IItemData data, List<object> values)
        {
            ItemId item = ((IVirtualDeviceCommandMessage)cmdMsg).IdOfItem;
            ErrorTypes status = _StatusOf(cmdMsg);
            object result = null;
            try
            {
                IParameterInput input = data;
                switch (cmdMsg.MessageCommandType)
                {
                    case VirtualDeviceCommandType.APPLY_ITEM:
                    case VirtualDeviceCommandType.COMMIT_ITEM:
                        if (status == ErrorTypes.SUCCESS)
                        {
                            input.Value = (IComparable)_ParameterOf(cmdMsg, data);
                        }
                        result = status == ErrorTypes.SUCCESS;
                        break;
                    default:
                        if (status == ErrorTypes.SUCCESS && values.Count > 0)
                        {
                            input.Value = data.GetValueFromData(values.Count == 1 ? values[0] : values.ToArray());
                        }
                        if (status == ErrorTypes.SUCCESS)
                        {
                            // The first value read stands for the default and boot value where the
                            // item data has none of its own.
                            if (data.SystemDefaultValue == null)
                                data.SystemDefaultValue = input.Value;
                            if (data.ValueOnBoot == null)
                                data.ValueOnBoot = input.Value;
                            data.ApplySupported = data is ISettingItemData && data.IsValueWritable;
                            data.CommitSupported = data is ISettingItemData && m_VdCommandProcessor.m_ProcessCommandDictionary.ContainsKey(new CommandKey(item, VirtualDeviceCommandType.COMMIT_ITEM));
                            lock (m_Lock)
                            {
                                m_ItemData[item] = data;
                            }
                        }
                        result = _ResultOf(cmdMsg, data);
                        break;
                }
            }
            catch (Exception e)
            {
                _AddError(cmdMsg, ErrorTypes.ErrorUnexpected, e);
            }
            _Respond(cmdMsg, _StatusOf(cmdMsg), result, null);
        }

        /// <summary>
        /// What a read-type command answers with: the item data itself for an init, else a value.
        /// </summary>
        private static object _ResultOf(IVirtualDeviceCommandProcessing cmdMsg, IItemData data)
        {
            switch (cmdMsg.MessageCommandType)
            {
                case VirtualDeviceCommandType.INITIALIZE_ITEM: return data;
                case VirtualDeviceCommandType.READ_ITEM_DEFAULT: return data.SystemDefaultValue;
                case VirtualDeviceCommandType.READ_ITEM_VALUE_AT_BOOT: return data.ValueOnBoot;
                default: return ((IParameterReader)data).Value;
            }
        }

        /// <summary>
        /// Applies a value in steps of at most stepSize from the present value, through the supported
        /// values in between for a discrete item, all as one command. An item not read yet goes to
        /// the value at once.
        /// </summary>
        protected void _ProcessApplySteppedItem(IVirtualDeviceCommandProcessing cmdMsg, IComparable stepSize)
        {
            ItemId item = ((IVirtualDeviceCommandMessage)cmdMsg).IdOfItem;
            try
            {
                IItemData data = _GetItemData(item);
                double target = Convert.ToDouble(_ParameterOf(cmdMsg, data));
                double step = Convert.ToDouble(stepSize) + 1e-6;
                double last = target;
                lock (m_Lock)
                {
                    if (m_ItemData.ContainsKey(item))
                        last = Convert.ToDouble(((IParameterReader)data).Value);
                }
                IParameterReaderDiscrete discrete = data.ConstraintType == ParameterConstraintTypes.Discrete ? data as IParameterReaderDiscrete : null;
                List<double> stops = new List<double>();
                while (Math.Abs(target - last) > step)
                {
                    double next = last + (target > last ? step : -step);
                    if (discrete != null)
                    {
                        // The supported value between here and the target farthest within one step.
                        double best = last;
                        foreach (IComparable value in discrete.SupportedValues)
                        {
                            double v = Convert.ToDouble(value);
                            if ((v - last) * (target - v) > 0 && Math.Abs(v - last) <= step && Math.Abs(v - last) > Math.Abs(best - last))
                                best = v;
                        }
                        if (best == last)
                            break;
                        next = best;
                    }
                    stops.Add(next);
                    last = next;
                }
                stops.Add(target);
                List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();
                foreach (double stop in stops)
                {
                    messages.AddRange(((ISettingItemData)data).GetApplyMessage(TypeHelperFunctions.ConvertNumericIComparable(data.DataType, stop), _HardwareCommandResponse, cmdMsg));
                }
                _SendHardwareMessages(cmdMsg, data, messages, null);
            }
            catch (DeviceNotPresentException)
            {
                throw;
            }
            catch (Exception e)
            {
                _Respond(cmdMsg, ErrorTypes.ErrorUnexpected, null, e);
            }
        }

        #region Answers and errors of a command
        protected static CommandTrackingKey _KeyOf(IVirtualDeviceCommandProcessing cmdMsg)
        {
            CommandTrackingKey key = new CommandTrackingKey();
            key.KeyItemId = ((IVirtualDeviceCommandMessage)cmdMsg).IdOfItem;
            key.KeyEventId = cmdMsg.IdOfEvent;
            return key;
        }

        /// <summary>
        /// Records an error of a command, in the processor's error table where the sender opened an
        /// entry for its event, else with the command until it is answered.
        /// </summary>
        protected void _AddError(IVirtualDeviceCommandProcessing cmdMsg, ErrorTypes status, Exception error)
        {
            if (_HasErrorInfo(cmdMsg.IdOfEvent))
            {
                m_VdCommandProcessor.UpdateErrorInfo(cmdMsg.IdOfEvent, status, error);
                return;
            }
            lock (m_Lock)
            {
                ErrorTypes old;
                m_UntrackedStatus.TryGetValue(cmdMsg.IdOfEvent, out old);
                m_UntrackedStatus[cmdMsg.IdOfEvent] = old | status;
                if (!m_UntrackedErrors.ContainsKey(cmdMsg.IdOfEvent))
                    m_UntrackedErrors[cmdMsg.IdOfEvent] = new List<Exception>();
                if (error != null)
                    m_UntrackedErrors[cmdMsg.IdOfEvent].Add(error);
            }
        }

        private Dictionary<EventId, ErrorTypes> m_UntrackedStatus = new Dictionary<EventId, ErrorTypes>();
        private Dictionary<EventId, List<Exception>> m_UntrackedErrors = new Dictionary<EventId, List<Exception>>();

        private bool _HasErrorInfo(EventId eventId)
        {
            m_VdCommandProcessor.ErrorStatusLock.AcquireReaderLock(int.MaxValue);
            try
            {
                return m_VdCommandProcessor.Status.ContainsKey(eventId);
            }
            finally
            {
                m_VdCommandProcessor.ErrorStatusLock.ReleaseReaderLock();
            }
        }

        protected ErrorTypes _StatusOf(IVirtualDeviceCommandProcessing cmdMsg)
        {
            m_VdCommandProcessor.ErrorStatusLock.AcquireReaderLock(int.MaxValue);
            try
            {
                if (m_VdCommandProcessor.Status.ContainsKey(cmdMsg.IdOfEvent))
                    return m_VdCommandProcessor.Status[cmdMsg.IdOfEvent];
            }
            finally
            {
                m_VdCommandProcessor.ErrorStatusLock.ReleaseReaderLock();
            }
            lock (m_Lock)
            {
                ErrorTypes status;
                m_UntrackedStatus.TryGetValue(cmdMsg.IdOfEvent, out status);
                return status;
            }
        }

        /// <summary>
        /// Answers a command through the processor's response queue, with the errors gathered for it.
        /// </summary>
        protected void _Respond(IVirtualDeviceCommandProcessing cmdMsg, ErrorTypes status, object result, Exception error)
        {
            IVirtualDeviceCommandMessage cmd = (IVirtualDeviceCommandMessage)cmdMsg;
            if (status != ErrorTypes.SUCCESS || error != null)
            {
                _AddError(cmdMsg, status, error);
            }
            List<Exception> errors;
            m_VdCommandProcessor.ErrorStatusLock.AcquireReaderLock(int.MaxValue);
            try
            {
                m_VdCommandProcessor.Errors.TryGetValue(cmdMsg.IdOfEvent, out errors);
            }
            finally
            {
                m_VdCommandProcessor.ErrorStatusLock.ReleaseReaderLock();
            }
            ErrorTypes finalStatus = _StatusOf(cmdMsg);
            lock (m_Lock)
            {
                if (errors == null && !m_UntrackedErrors.TryGetValue(cmdMsg.IdOfEvent, out errors))
                    errors = new List<Exception>();
                m_UntrackedErrors.Remove(cmdMsg.IdOfEvent);
                m_UntrackedStatus.Remove(cmdMsg.IdOfEvent);
            }
            VirtualDeviceCommandProcessor.RespondWithContextSwitch(cmd.ResponseHandler, cmd, cmd.IdOfEvent, cmd.IdOfItem, finalStatus, result, errors);
        }
        #endregion
    }
}
