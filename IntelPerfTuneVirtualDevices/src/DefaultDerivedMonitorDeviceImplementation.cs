/*
 * Answers reads of derived monitor items by sending one dependency read per source item, gathering
 * the answers under m_Lock, and calculating the value once the last answer is in.
 * _AddDerivedItemDependency fills both direction maps, and _RegisterDerivedItems binds handlers
 * for each item in m_OverridesDerived. A read starts in _DerivedMonitorRead, which records the
 * pending command, its completion set and every dependency event before sending anything.
 * _DerivedDependencyResponse counts the answers down and gathers errors. On the last answer it has
 * the subclass finalize the value and answers the original command, filling the item data for an
 * initialize.
 */
using System;
using System.Collections.Generic;
using Intel.GenericParameters.Input;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.DeviceData;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// A virtual device whose derived items are calculated from other items (its dependencies): a
    /// read of a derived item reads each dependency through the command processor, whichever device
    /// owns it, and answers with the value calculated from their answers.
    /// </summary>
    internal abstract class DefaultDerivedMonitorDeviceImplementation : DefaultVirtualDeviceImpl
    {
        /// <summary>
        /// Handler set per derived item. Each key gets six command registrations in
        /// _RegisterDerivedItems, and _GetDerivedOverride answers from it before falling back to
        /// the base.
        /// </summary>
        protected Dictionary<ItemId, OverrideHandlers> m_OverridesDerived = new Dictionary<ItemId, OverrideHandlers>();

        /// <summary>
        /// Derived item -> the items it is calculated from.
        /// </summary>
        protected Dictionary<ItemId, List<ItemId>> m_ItemsToDerived = new Dictionary<ItemId, List<ItemId>>();

        /// <summary>
        /// Dependency -> the derived items calculated from it.
        /// </summary>
        public Dictionary<ItemId, List<ItemId>> DerivedFromItems = new Dictionary<ItemId, List<ItemId>>();

        /// <summary>
        /// Returns the m_ItemsToDerived instance itself, so changes through either name are shared.
        /// </summary>
        public Dictionary<ItemId, List<ItemId>> DerivedToDependencies { get { return m_ItemsToDerived; } }

        /// <summary>
        /// The dependency answers gathered so far for each derived read.
        /// </summary>
        protected Dictionary<CommandTrackingKey, DerivedMonitorCommandCompletionSet> m_DerivedMonitorReadCommandDictionary = new Dictionary<CommandTrackingKey, DerivedMonitorCommandCompletionSet>();

        /// <summary>
        /// Event of a dependency read -> the derived read it belongs to.
        /// </summary>
        private Dictionary<EventId, CommandTrackingKey> m_DependencyReads = new Dictionary<EventId, CommandTrackingKey>();

        public DefaultDerivedMonitorDeviceImplementation(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
            : base(hwCommandProcessor, vdCommandProcessor)
        {
        }

        /// <summary>
        /// Called under m_Lock only when the command's status is still success after the last
        /// dependency answer. A null FinalizedReturnValue leaves an initialized item's value
        /// unchanged.
        /// </summary>
        protected abstract void _DerivedMonitorFinalizeResult(CommandTrackingKey CompletedItemIdAndEventId, out IComparable FinalizedReturnValue);

        /// <summary>
        /// Used by the calculate command, whose caller supplies the inputs keyed by item.
        /// </summary>
        protected abstract IComparable _CalculateDerivedValue(IVirtualDeviceCommandProcessing vdcmdproc, ItemId derivedItem, IDictionary<ItemId, IComparable> inputList);

        /// <summary>
        /// Fills both maps in one call. A repeated pair is added again rather than ignored, so a
        /// dependency listed twice is read twice for each derived read.
        /// </summary>
        protected void _AddDerivedItemDependency(ItemId derived, ItemId dependency)
        {
            if (!m_ItemsToDerived.ContainsKey(derived))
                m_ItemsToDerived.Add(derived, new List<ItemId>());
            m_ItemsToDerived[derived].Add(dependency);
            if (!DerivedFromItems.ContainsKey(dependency))
                DerivedFromItems.Add(dependency, new List<ItemId>());
            DerivedFromItems[dependency].Add(derived);
        }

        /// <summary>
        /// Only items in m_OverridesDerived get handlers; an item known only through
        /// _AddDerivedItemDependency gets none here.
        /// </summary>
        protected override void _RegisterDerivedItems()
        {
            foreach (KeyValuePair<ItemId, OverrideHandlers> entry in m_OverridesDerived)
            {
                // Initialize and calculate use this class's own handlers, while the four read
                // kinds go to the item's override handlers.
                _Register(entry.Key, VirtualDeviceCommandType.INITIALIZE_ITEM, _DerivedMonitorProcessInitializeCommand, false);
                _Register(entry.Key, VirtualDeviceCommandType.READ_ITEM, entry.Value.ProcessRead, false);
                _Register(entry.Key, VirtualDeviceCommandType.READ_DERIVED_DEPENDENCY, entry.Value.ProcessReadDerivedDependency, false);
                _Register(entry.Key, VirtualDeviceCommandType.READ_ITEM_DEFAULT, entry.Value.ProcessReadDefault, false);
                _Register(entry.Key, VirtualDeviceCommandType.READ_ITEM_VALUE_AT_BOOT, entry.Value.ProcessReadValueAtBoot, false);
                _Register(entry.Key, VirtualDeviceCommandType.CALCULATE_DERIVED_VALUE, _ProcessCalculateDerivedValueCommand, false);
            }
        }

        protected override OverrideHandlers _GetDerivedOverride(ItemId item)
        {
            OverrideHandlers handlers;
            if (m_OverridesDerived.TryGetValue(item, out handlers))
                return handlers;
            return base._GetDerivedOverride(item);
        }

        /// <summary>
        /// The caller supplies the dependency values: calculate at once.
        /// </summary>
        protected void _ProcessCalculateDerivedValueCommand(IVirtualDeviceCommandProcessing cmdMsg)
        {
            // The cast requires a BaseVirtualDeviceCommandMessage, whose parameter list supplies
            // the inputs; the answer is given with SUCCESS and whatever the calculation returns.
            BaseVirtualDeviceCommandMessage cmd = (BaseVirtualDeviceCommandMessage)cmdMsg;
            _Respond(cmdMsg, ErrorTypes.SUCCESS, _CalculateDerivedValue(cmdMsg, cmd.IdOfItem, cmd.m_ParameterList), null);
        }

        /// <summary>
        /// An init answers the item data holding the value calculated from the dependencies, as
        /// another device's init answers its item data holding the value read; a derived item
        /// the device detection does not know is not present.
        /// </summary>
        protected void _DerivedMonitorProcessInitializeCommand(IVirtualDeviceCommandProcessing cmdMsg)
        {
            // The item data is fetched again in _DerivedDependencyResponse once the last
            // dependency answers.
            _GetItemData(((IVirtualDeviceCommandMessage)cmdMsg).IdOfItem);
            _DerivedMonitorProcessReadCommand(cmdMsg);
        }

        protected void _DerivedMonitorProcessReadCommand(IVirtualDeviceCommandProcessing cmdMsg)
        {
            // Dependencies of a read or an init are read with the derived-dependency command.
            _DerivedMonitorRead(cmdMsg, delegate(ItemId item, VirtualDeviceResponse response) { return new VirtualDeviceReadDerivedDependencyCommand(item, response); });
        }

        protected void _DerivedMonitorProcessReadDefaultCommand(IVirtualDeviceCommandProcessing cmdMsg)
        {
            _DerivedMonitorRead(cmdMsg, delegate(ItemId item, VirtualDeviceResponse response) { return new VirtualDeviceReadDefaultCommand(item, response); });
        }

        protected void _DerivedMonitorProcessReadValueAtBootCommand(IVirtualDeviceCommandProcessing cmdMsg)
        {
            _DerivedMonitorRead(cmdMsg, delegate(ItemId item, VirtualDeviceResponse response) { return new VirtualDeviceReadBootValueCommand(item, response); });
        }

        /// <summary>
        /// Sends one read (of the kind makeRead builds) per dependency of the derived item.
        /// </summary>
        private void _DerivedMonitorRead(IVirtualDeviceCommandProcessing cmdMsg, Func<ItemId, VirtualDeviceResponse, IVirtualDeviceCommandMessage> makeRead)
        {
            // key pairs the derived item with the command's event. m_ItemsToDerived must hold the
            // item, or the lookup throws KeyNotFoundException before anything is recorded.
            CommandTrackingKey key = _KeyOf(cmdMsg);
            // Example: a derived item with dependencies A and B builds two reads, sets
            // eventCounter to 2, and records both event ids against the same key.
            DerivedMonitorCommandCompletionSet completion = new DerivedMonitorCommandCompletionSet();
            completion.eventHandler = ((IVirtualDeviceCommandMessage)cmdMsg).ResponseHandler;
            completion.eventIdItemIdValues = new List<DerivedMonitorEventIdItemIdAndValue>();
            List<IVirtualDeviceCommandMessage> reads = new List<IVirtualDeviceCommandMessage>();
            foreach (ItemId dependency in m_ItemsToDerived[key.KeyItemId])
            {
                IVirtualDeviceCommandMessage read = makeRead(dependency, _DerivedDependencyResponse);
                DerivedMonitorEventIdItemIdAndValue entry = new DerivedMonitorEventIdItemIdAndValue();
                entry.localEvent = read.IdOfEvent;
                entry.localItemId = dependency;
                completion.eventIdItemIdValues.Add(entry);
                reads.Add(read);
            }
            completion.eventCounter = reads.Count;
            // Everything is recorded before the first send, because a response arriving before
            // that would find no entry in m_DependencyReads and be dropped.
            lock (m_Lock)
            {
                // Dictionary.Add throws on a key already present, so a second pending command with
                // the same event id is refused.
                m_CommandMessageList.Add(key.KeyEventId, cmdMsg);
                m_DerivedMonitorReadCommandDictionary.Add(key, completion);
                foreach (IVirtualDeviceCommandMessage read in reads)
                    m_DependencyReads.Add(read.IdOfEvent, key);
            }
            // A read that SendMessage does not accept, or that throws ApplicationException, is
            // answered locally as DeviceNotAvailable so the countdown still reaches zero; other
            // exceptions propagate.
            foreach (IVirtualDeviceCommandMessage read in reads)
            {
                Exception error = null;
                try
                {
                    if (m_VdCommandProcessor.SendMessage(read))
                        continue;
                }
                catch (ApplicationException e)
                {
                    error = e;
                }
                _DerivedDependencyResponse(read, read.IdOfEvent, read.IdOfItem, ErrorTypes.DeviceNotAvailable, null, error == null ? null : new List<Exception> { error });
            }
        }

        /// <summary>
        /// One dependency answered; after the last one the derived value is calculated and the
        /// derived read answered.
        /// </summary>
        private void _DerivedDependencyResponse(IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem, ErrorTypes status, object ReturnValue, List<Exception> ErrorInfo)
        {
            CommandTrackingKey key;
            IVirtualDeviceCommandProcessing cmdMsg;
            bool complete;
            lock (m_Lock)
            {
                // An event not in the map is ignored, so a second answer for the same read counts
                // only once.
                if (!m_DependencyReads.TryGetValue(IdOfEvent, out key))
                    return;
                m_DependencyReads.Remove(IdOfEvent);
                // The answer is stored on the entry with the matching event; a value that is not
                // IComparable is stored as null.
                DerivedMonitorCommandCompletionSet completion = m_DerivedMonitorReadCommandDictionary[key];
                foreach (DerivedMonitorEventIdItemIdAndValue entry in completion.eventIdItemIdValues)
                {
                    if (entry.localEvent == IdOfEvent)
                        entry.value = ReturnValue as IComparable;
                }
                completion.eventCounter--;
                complete = completion.eventCounter == 0;
                cmdMsg = m_CommandMessageList[key.KeyEventId];
            }
            // Errors are added outside the lock: a non-success status adds one error without an
            // exception, and each reported exception adds another, all on the derived command.
            if (status != ErrorTypes.SUCCESS)
                _AddError(cmdMsg, status, null);
            if (ErrorInfo != null)
            {
                foreach (Exception error in ErrorInfo)
                    _AddError(cmdMsg, status, error);
            }
            // Example: with two reads pending, the first answer takes eventCounter from 2 to 1 and
            // returns; the second brings it to 0 and completes the command.
            if (!complete)
                return;
            IComparable result = null;
            // Success is judged from the command's accumulated status, so one failed dependency
            // skips finalizing and leaves result null.
            bool success = _StatusOf(cmdMsg) == ErrorTypes.SUCCESS;
            lock (m_Lock)
            {
                if (success)
                    _DerivedMonitorFinalizeResult(key, out result);
                // Both entries are removed whether or not a value was finalized, so the event id
                // can be added again later.
                m_DerivedMonitorReadCommandDictionary.Remove(key);
                m_CommandMessageList.Remove(key.KeyEventId);
            }
            // An initialize completes with its item data, whose value is set only when a result
            // was calculated. Any other command goes through _Respond, with a null result after a
            // failure.
            if (cmdMsg.MessageCommandType == VirtualDeviceCommandType.INITIALIZE_ITEM)
            {
                IItemData data = _GetItemData(key.KeyItemId);
                if (result != null)
                    data.Value = result;
                _CompleteCommand(cmdMsg, data, new List<object>());
                return;
            }
            _Respond(cmdMsg, ErrorTypes.SUCCESS, result, null);
        }
    }
}
