/*
 * Turns the user's proposed tuning values into apply or commit requests sent to a virtual device
 * command processor, grouped into transactions whose IDs are returned to the caller.
 * OnManualTuneApply and OnManualTuneCommit each wait for pending affected work, save
 * last-known-good settings, open an ApplyCommitTransaction under the m_Transactions lock, and run
 * _CompareAndApplyOrCommit for each item. That method asks _NeedsApplyOrCommit whether the
 * proposed value differs from the active or last committed value; if it does, it sends a message
 * through _SendApplyOrCommitMessage and raises the transaction's pending count. Apply visits items
 * in the order given by _GetApplyOrder, which puts voltage items first when the first changing
 * voltage rises and last when it falls. Each sent request is recorded in m_Requests under m_Lock
 * and registered with the watchdog, whose _OnWdtPing fails requests that stay outstanding too
 * long.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Management;
using Intel.PerfTune.Client;
using Intel.PerfTune.Config;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.VirtualDevices;
using Intel.Utilities;
using static Intel.Utilities.ExceptionHandling;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters;
using ChipsetAccessLib;

namespace Intel.PerfTune.CmdHandler
{
    public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions, IDisposable, IProcThrottleEventDispatch
    {
        public event DelegateUnhandledErrors OnUnhandledError;
        public event DelegatePropertyChanged<IPerfTuneInput, IApplyCommitTransaction> OnTransactionComplete;

        /// <summary>
        /// Commits every item whose proposed value differs from its last committed value and
        /// returns the new transaction's ID. Unlike apply, it walks m_ItemParameterList in key
        /// order and does not skip items that are not value-writable; an item is still only sent
        /// when its setting reports CommitSupported.
        /// </summary>
        public long OnManualTuneCommit()
        {
            long retval = -1;

            //
            // Lock the machine until all apply/commits are complete. This prevents user from
            // tweaking something while other stressors/tuning/cpumon are trying to make
            // decisions... because those guys may rely on what was applied earlier.
            //
            ExceptionHandling.Log(EventLogEntryType.Information, "COMMIT... ENTER/WAIT-ENTER");
            _StallUntilNothingAffectedIsPending();
            ExceptionHandling.Log(EventLogEntryType.Information, "COMMIT... WAIT-EXIT");

            // Commit always saves last-known-good settings first; the private apply overload does
            // so only when doSave is true.
            SaveLastKnownGoodSettings();
            
            ApplyCommitTransaction transaction = null;
            bool isTransactionPending = false;

            // m_Transactions stays locked for the whole build, so WaitOnOutstandingTransactions
            // cannot read the list count until the messages are sent and, if nothing is pending,
            // the completion tasks have run.
            lock (m_Transactions) {
                // false marks this transaction as a commit; the apply path passes true.
                transaction = new ApplyCommitTransaction(false);
                isTransactionPending = false;

                // Holding the transaction's own lock while the messages go out makes any other
                // thread that locks it wait until every pending count has been incremented;
                // Monitor locks are reentrant, so the same thread can lock it again.
                lock (transaction)
                {
                    m_Transactions.Add(transaction);
                    retval = transaction.TransactionID;

                    // send a Commit
                    foreach (ItemId id in m_ItemParameterList.Keys)
                    {
                        // Each call may send one message and increment the transaction's pending
                        // count; failures are logged inside the call and do not stop the loop.
                        _CompareAndApplyOrCommit(id, false, transaction);
                    }

                    // let this go outside of the recursive lock scope
                    isTransactionPending = transaction.IsPending;
                }
                
                // process the closure now
                if (!isTransactionPending) {
                    // Reached when no message was sent because every item was unchanged,
                    // unsupported or failed; the transaction is closed here at once, still under
                    // the m_Transactions lock.
                    _IfTransactionCompleteTasks(transaction);
                }
            }

            ExceptionHandling.Log(EventLogEntryType.Information, String.Format("COMMIT... EXIT: new TransactionID={0}", retval));

            return retval;
        }

        /// <summary>
        /// Wrap members of the configuration using the read-only IManualTune interface.
        /// </summary>
        public long OnManualTuneApply()
        {
            // The public apply always saves last-known-good settings before sending.
            return OnManualTuneApply(true);
        }

        /// <summary>
        /// Wrap members of the configuration using the read-only IManualTune interface.
        /// </summary>
        private long OnManualTuneApply(bool doSave)
        {
            long retval = -1;

            //
            // Lock the machine until all apply/commits are complete. This prevents user from
            // tweaking something while other stressors/tuning/cpumon are trying to make
            // decisions... because those guys may rely on what was applied earlier.
            //
            ExceptionHandling.Log(EventLogEntryType.Information, "APPLY... ENTER/WAIT-EXIT");
            _StallUntilNothingAffectedIsPending();
            ExceptionHandling.Log(EventLogEntryType.Information, "APPLY... WAIT-EXIT");

            // Callers passing false skip the snapshot, which leaves the previously saved
            // last-known-good settings in place.
            if (doSave) {
                SaveLastKnownGoodSettings();
            }

            ApplyCommitTransaction transaction = null;
            bool isTransactionPending = false;

            lock (m_Transactions)
            {
                // true marks this transaction as an apply.
                transaction = new ApplyCommitTransaction(true);
                isTransactionPending = false;

                lock (transaction)
                {
                    m_Transactions.Add(transaction);
                    retval = transaction.TransactionID;

                    //
                    // SAPP - CPU Power Policy ordering based on voltage up/down currently
                    // implemented, need to check of ICC sequence requirements in turbo context too.
                    //
                    List<ItemId> application_order = _GetApplyOrder();

                    // Items whose setting is not value-writable are skipped entirely, even if
                    // their proposed value differs from the active one.
                    foreach (ItemId item_id in application_order)
                    {
                        if (m_InitializedSettings[item_id].IsValueWritable)
                        {
                            _CompareAndApplyOrCommit(item_id, true, transaction);
                        }
                    }

                    // let this go outside of the recursive lock scope
                    isTransactionPending = transaction.IsPending;
                }
                
                // process the closure now
                if (!isTransactionPending)
                {
                    _IfTransactionCompleteTasks(transaction);
                }
            }

            ExceptionHandling.Log(EventLogEntryType.Information, String.Format("APPLY... EXIT: new TransactionID={0}", retval));

            return retval;
        }

        /// <summary>
        /// Builds the apply order so that, when voltages change, they go before the other items if
        /// the first changed voltage rises and after them if it falls. Only the first voltage in
        /// VoltagePriorityList that has a parameter and needs an apply decides the direction. For
        /// example, with VoltagePriorityList [V1, V2] and keys [A, V2, B], if V1 is absent and V2
        /// goes from 1.1 to 1.2 the result is [V2, A, B]; if it goes from 1.2 to 1.1 the result is
        /// [A, B, V2].
        /// </summary>
        private List<ItemId> _GetApplyOrder()
        {
            List<ItemId> output = new List<ItemId>();

            // find voltage change dominance by checking the voltage ItemIds in order
            foreach (ItemId voltageItem in VoltagePriorityList)
            {
                // if this ItemId exists, get its values and do the comparison
                if (m_ItemParameterList.ContainsKey(voltageItem))
                {
                    IParameter affected_parameter = null;
                    IComparable active_value = null;
                    IComparable proposed_value = null;
                    IComparable last_committed_value = null;

                    bool need_change = false;
                    try
                    {
                        // Only the apply check is made here, so when this returns true the active
                        // and proposed values are non-null and of the same type, which the
                        // CompareTo below relies on.
                        need_change = _NeedsApplyOrCommit(voltageItem, true, false /* check_for_commit */,
                            out affected_parameter, out active_value, out proposed_value, out last_committed_value);
                    }
                    catch (ArgumentException ex)
                    {
                        // A voltage that fails validation is logged and treated as unchanged, so
                        // the loop moves on to the next voltage in priority order.
                        ExceptionHandling.Log(EventLogEntryType.Warning,
                            String.Format("GetApplyOrder: _NeedsApplyOrCommit failed when querying voltageItem = {0}.",
                                voltageItem.ToString()), ex);
                    }

                    // perform the apply as necessary
                    if (need_change)
                    {
                        List<ItemId> voltagePriorityOutput = new List<ItemId>(VoltagePriorityList);

                        // Equal values never reach this point, because need_change requires a
                        // difference; any decrease takes the else branch.
                        if (proposed_value.CompareTo(active_value) > 0)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Information,
                                String.Format("GetApplyOrder: Voltage increase detected (ItemId: {0}), scheduling voltage changes first.", voltageItem));

                            // add all the available voltages first to enforce guaranteed voltage setting order
                            foreach (ItemId id in voltagePriorityOutput)
                            {
                                // Priority order is kept, and voltages with no parameter entry are
                                // left out.
                                if (m_ItemParameterList.ContainsKey(id))
                                {
                                    output.Add(id);
                                }
                            }

                            // add all the remaining vids
                            foreach (ItemId id in m_ItemParameterList.Keys)
                            {
                                // Voltages already placed are skipped, so each key appears only
                                // once.
                                if (!output.Contains(id))
                                {
                                    output.Add(id);
                                }
                            }
                        }
                        else
                        {
                            ExceptionHandling.Log(EventLogEntryType.Information,
                                String.Format("GetApplyOrder: Voltage decrease detected (ItemId: {0}), scheduling voltage changes last.", voltageItem));

                            // add the non-voltages first
                            foreach (ItemId id in m_ItemParameterList.Keys)
                            {
                                // skip the voltages
                                if (!voltagePriorityOutput.Contains(id))
                                {
                                    output.Add(id);
                                }
                            }

                            // now add the prioritized voltages last
                            foreach (ItemId id in voltagePriorityOutput)
                            {
                                // Voltages are added in VoltagePriorityList order rather than key
                                // order, and only those that have parameters.
                                if (m_ItemParameterList.ContainsKey(id))
                                {
                                    output.Add(id);
                                }
                            }
                        }

                        // break out of voltage comparison loop
                        break;
                    }
                } // end: if (m_ItemParameterList.ContainsKey(voltageItem))
            } // end: foreach (ItemId voltageItem in VoltagePriorityList)

            // the output is should be empty if nothing is being changed
            if (output.Count == 0)
            {
                // No voltage needs an apply, or none could be checked, so the items keep the
                // dictionary's key order.
                foreach (ItemId id in m_ItemParameterList.Keys)
                {
                    output.Add(id);
                }
            }

            return output;
        }

        /// <summary>
        /// Overload for callers that need only the yes/no answer; the looked-up values are
        /// discarded.
        /// </summary>
        private bool _NeedsApplyOrCommit(ItemId item, bool check_for_apply, bool check_for_commit)
        {
            IParameter affected_parameter;
            IComparable active_value;
            IComparable proposed_value;
            IComparable last_committed_value;

            return _NeedsApplyOrCommit(item, check_for_apply, check_for_commit,
                out affected_parameter, out active_value, out proposed_value, out last_committed_value);
        }
        
        /// <summary>
        /// Returns true when the proposed value differs from the active value (apply check) or from
        /// the last committed value (commit check); with both checks off it returns false once the
        /// null checks pass. Invalid input raises ArgumentException instead of returning false, and
        /// the out values keep whatever was read before the throw, which callers log. On the commit
        /// path the out values may come back converted to float.
        /// </summary>
        private bool _NeedsApplyOrCommit(ItemId item, bool check_for_apply, bool check_for_commit, out IParameter affected_parameter, out IComparable active_value, out IComparable proposed_value, out IComparable last_committed_value)
        {
            bool need_change = false;

            affected_parameter = (IParameter)m_ItemParameterList[item];
            proposed_value = affected_parameter.ProposedValue;
            active_value = affected_parameter.Value;
            last_committed_value = m_ManualTune.GetLastCommittedValue(affected_parameter);

            //
            // check for nulls
            //
            if (affected_parameter == null)
            {
                throw (new ArgumentException(String.Format("{0} maps to a null IParameter.)", item)));
            }

            if (proposed_value == null)
            {
                throw (new ArgumentException(String.Format("IParameter.ProposedValue==null for {0}.", item)));
            }

            // The active value is required only for the apply check, and the last committed value
            // only for the commit check.
            if (check_for_apply && active_value == null)
            {
                throw (new ArgumentException(String.Format("IParameter.Value==null for {0} and is_apply==true.", item)));
            }

            if (check_for_commit && last_committed_value == null)
            {
                throw (new ArgumentException(String.Format("LastCommittedValue==null for {0} and is_apply==false.", item)));
            }

            //
            // check for mixmatched types
            //
            {
                Type active_type = active_value != null ? active_value.GetType() : null;
                Type proposed_type = proposed_value.GetType();
                Type lastcommitted_type = last_committed_value != null ? last_committed_value.GetType() : null;

                // Apply requires identical runtime types and allows no numeric conversion.
                if (check_for_apply && active_type != proposed_type)
                {
                    throw (new ArgumentException(String.Format("mismatched types: active_value.GetType()=={0} && proposed_value.GetType()=={1}",
                        active_type.FullName, proposed_type.FullName)));
                }

                // For commits, an int/float pair is reconciled by passing the non-float side
                // through ConvertNumericIComparable with the float type. Any other pairing of
                // different types throws.
                if (check_for_commit && lastcommitted_type != proposed_type)
                {
                    // the exception in this case is for floats and ints, because they're the same input format to the GUI,
                    // so we allow them to be handled appropriately
                    Type float_type = typeof(float);
                    if (proposed_type == float_type)
                    {
                        last_committed_value = TypeHelperFunctions.ConvertNumericIComparable(float_type, last_committed_value);
                        lastcommitted_type = last_committed_value.GetType();
                    }
                    else if (lastcommitted_type == float_type)
                    {
                        // NOTE: We need to cast the 'proposed_type' variable to 'lastcommitted_type'.
                        //       Since 'lastcommitted_type' is equal to 'float_type'
                        //       then we cast the values 'proposed_value' and 'proposed_type'.
                        proposed_value = TypeHelperFunctions.ConvertNumericIComparable(float_type, proposed_value);
                        proposed_type = last_committed_value.GetType();
                    }
                    else
                    {
                        throw (new ArgumentException(
                            String.Format("proposed_value.GetType()=={0} and last_committed_value.GetType()=={1} " +
                            "are different but neither are of type={2}.",
                            proposed_type.FullName, lastcommitted_type.FullName, float_type.FullName)));
                    }

                    // in case we didn't fix the mismatch above
                    if (lastcommitted_type != proposed_type)
                    {
                        // Reached when the conversion above did not yield matching types.
                        throw (new ArgumentException(String.Format("mismatched types: active_value.GetType()=={0} && proposed_value.GetType()=={1}",
                            active_type.FullName, proposed_type.FullName)));
                    }
                }
            }

            //
            // if applying now
            //
            if ((check_for_apply && (proposed_value.CompareTo(active_value) != 0)) ||
                (check_for_commit && (proposed_value.CompareTo(last_committed_value) != 0)))
            {
                // A difference in either requested check is enough; equality is decided only by
                // CompareTo.
                need_change = true;
            }

            return need_change;
        }

        /// <summary>
        /// Picks the value to send in the type ItemIdUtil reports for the item. A proposed value
        /// that already has that type is used as is. Otherwise, for float or int items, the
        /// parameter's typed ProposedValue is read again, which drops the float conversion made for
        /// a commit comparison on an int item. Any other mismatch returns null, and the caller logs
        /// that as an unidentified value.
        /// </summary>
        private IComparable _GetRequestedValueAsUnderlyingType(ItemId item, IComparable proposed_value)
        {
            IComparable requestedValue = null;

            Type proposed_type = proposed_value.GetType();
            Type itemid_type = ItemIdUtil.GetType(item);

            if (proposed_type == itemid_type)
            {
                requestedValue = proposed_value;
            }
            else if (itemid_type == typeof(float))
            {
                requestedValue = ((IParameter<float>)m_ItemParameterList[item]).ProposedValue;
            }
            else if (itemid_type == typeof(int))
            {
                requestedValue = ((IParameter<int>)m_ItemParameterList[item]).ProposedValue;
            }

            return requestedValue;
        }

        /// <summary>
        /// Runs one item through the check-and-send path for apply (is_apply true) or commit
        /// (false). ArgumentException from validation and VirtualDeviceException from sending are
        /// logged rather than rethrown, so the caller's loop continues. Only a message accepted by
        /// _SendApplyOrCommitMessage increments the transaction's pending count, and the
        /// transaction is passed along in the message context.
        /// </summary>
        private void _CompareAndApplyOrCommit(ItemId item, bool is_apply, ApplyCommitTransaction transaction)
        {
            IParameter affected_parameter = null;
            IComparable active_value = null;
            IComparable proposed_value = null;
            IComparable last_committed_value = null;
            bool need_change = false;

            IComparable requested_value = null;

            try
            {
                // Passing !is_apply makes the choice exclusive, so exactly one of the two checks
                // runs.
                need_change = _NeedsApplyOrCommit(
                    item, is_apply, !is_apply /* check_for_commit */,
                    out affected_parameter, out active_value, out proposed_value, out last_committed_value);
            }
            catch (ArgumentException ex)
            {
                ExceptionHandling.Log(
                    EventLogEntryType.Warning, String.Format(
                        "{0}({1}): Prerequisite value is null or something is of the wrong type. " +
                        "ProposedValue={2} CurrentActiveValue={3} LastCommitedValue={4}",
                        item, is_apply ? "APPLY" : "COMMIT",
                        proposed_value != null ? proposed_value.ToString() : "null",
                        active_value != null ? active_value.ToString() : "null",
                        last_committed_value != null ? last_committed_value.ToString() : "null"),
                    ex);
            }

            // need_change stays false if validation threw, so such an item is skipped.
            if (need_change)
            {
                requested_value = _GetRequestedValueAsUnderlyingType(item, proposed_value);

                // apply if identified a reasonable requested value
                if (requested_value != null)
                {
                    bool isMessageSent = false;

                    try
                    {
                        if (is_apply)
                        {
                            // An unsupported operation is skipped without logging here, and
                            // isMessageSent stays false.
                            if (m_InitializedSettings[item].ApplySupported)
                            {
                                isMessageSent = _SendApplyMessage(item,
                                    requested_value, new WaitCallback(_OnApplyCommitMessageComplete),
                                    new ApplyCommitMessageContext(item, requested_value, affected_parameter, transaction));
                            }
                        }
                        else
                        {
                            if (m_InitializedSettings[item].CommitSupported)
                            {
                                isMessageSent = _SendCommitMessage(item,
                                    requested_value, new WaitCallback(_OnApplyCommitMessageComplete),
                                    new ApplyCommitMessageContext(item, requested_value, affected_parameter, transaction));
                            }
                        }
                    }
                    catch (VirtualDeviceException ex)
                    {
                        // _SendApplyOrCommitMessage throws this when the processor refuses the
                        // message, after undoing its own request bookkeeping, so the pending count
                        // is left unchanged.
                        ExceptionHandling.Log(
                            EventLogEntryType.Error,
                            String.Format("{0}: Failed to send message. " +
                                "ProposedValue={1} CurrentActiveValue={2} LastCommitedValue={3}",
                            is_apply ? "APPLY" : "COMMIT",
                            proposed_value != null ? proposed_value.ToString() : "null",
                            active_value != null ? active_value.ToString() : "null",
                            last_committed_value != null ? last_committed_value.ToString() : "null"),
                            ex);
                    }

                    if (isMessageSent)
                    {
                        // The count rises only after a successful send.
                        transaction.PendingACCountIncrement(item);
                    }
                }
                else
                {
                    ExceptionHandling.Log(
                        EventLogEntryType.Error,
                        String.Format("{0}: Change requested but value not identified. " +
                            "ProposedValue={1} CurrentActiveValue={2} LastCommitedValue={3}",
                        is_apply ? "APPLY" : "COMMIT",
                        proposed_value != null ? proposed_value.ToString() : "null",
                        active_value != null ? active_value.ToString() : "null",
                        last_committed_value != null ? last_committed_value.ToString() : "null"));
                }
            }
        }

        /// <summary>
        /// Merely a helper function.
        /// </summary>
        public void WaitOnOutstandingTransactions()
        {
            // Spins until m_Transactions is empty, reading the count under the same lock the apply
            // and commit paths hold while building a transaction. There is no timeout, so it
            // returns only once the list has emptied.
            int transactioncount = 0;

            lock (m_Transactions)
            {
                transactioncount = m_Transactions.Count;
            }
            while (transactioncount > 0)
            {
                // Sleep(0) gives up the rest of the time slice to other ready threads without a
                // fixed delay, so this loop keeps polling while it waits.
                Thread.Sleep(0);

                lock (m_Transactions)
                {
                    transactioncount = m_Transactions.Count;
                }
            }
        }

        /// <summary>
        /// Watchdog check for registered objects. It returns false, telling the watchdog to abort,
        /// only for a RequestInfo still present in m_Requests whose request is at least six
        /// WdtStabilityTimeout periods old; with a 5-second timeout that is 30 seconds. Any other
        /// object, including the handler itself registered in _SendApplyOrCommitMessage, always
        /// passes.
        /// </summary>
        protected bool _OnWdtPing(ITuningFunctions sender, object obj)
        {
            //
            // TRUE if ok, FALSE if watchdog should abort
            //
            bool ping_ok = true;

            if (ping_ok)
            {
                RequestInfo request_info = obj as RequestInfo;
                if (request_info != null)
                {
                    lock (m_Lock)
                    {
                        // A request already removed from m_Requests passes regardless of its age.
                        if ((m_Requests.ContainsKey(request_info.EventId) &&
                                ((DateTime.Now - request_info.TimeOfRequest) >= TimeSpan.FromTicks(2 * 3 * WdtStabilityTimeout.Ticks))))
                        {
                            ping_ok = false;
                        }
                    }
                }
            }

            return ping_ok;
        }

        /// <summary>
        /// Sends one apply or commit request for an item and returns whether the command processor
        /// accepted it. It returns false without sending when the setting does not support the
        /// operation. It throws VirtualDeviceException when the send fails, after removing the
        /// request from m_Requests and from the watchdog. In every case the outer finally logs the
        /// outcome, at Error level for false.
        /// </summary>
        protected bool _SendApplyOrCommitMessage(RequestTypes request_type, ItemId item, IComparable settingvalue, WaitCallback callback, IReturnValue<bool> callback_context)
        {
            bool retVal = false;

            try
            {
                IInitializedSetting setting = RetrieveParameter(item);
                if ((request_type == RequestTypes.Apply && setting.ApplySupported) ||
                    (request_type == RequestTypes.Commit && setting.CommitSupported))
                {
                    BaseVirtualDeviceCommandMessage bvcm = null;
                    RequestInfo ri = new RequestInfo();

                    // _OnWdtPing measures the request's age from TimeOfRequest.
                    ri.TimeOfRequest = DateTime.Now;
                    ri.ItemId = item;
                    ri.RequestType = request_type;
                    ri.Value = settingvalue;

                    switch (ri.RequestType)
                    {
                        case RequestTypes.Apply:
                            {
                                // _ChangeRequestResponse is the response handler given to the
                                // command; the request is registered with the watchdog before its
                                // EventId is set below.
                                bvcm = ri.ApplyCommand = new VirtualDeviceApplyCommand(item, _ChangeRequestResponse, settingvalue);
                                RegisterWatchdogTimerObject(ri, _OnWdtPing);
                            }
                            break;

                        case RequestTypes.Commit:
                            {
                                bvcm = ri.CommitCommand = new VirtualDeviceCommitCommand(item, _ChangeRequestResponse, settingvalue);
                                RegisterWatchdogTimerObject(ri, _OnWdtPing);
                            }
                            break;

                        default:
                            {
                                throw new ApplicationException("Unknown request type");
                            }
                    }

                    if (bvcm != null && null != ri)
                    {
                        // EventId becomes the m_Requests key, so it must be set before the entry
                        // is added below.
                        ri.EventId = bvcm.IdOfEvent;
                        m_VdCommandProcessor.AddErrorInfo(bvcm.IdOfEvent);
                    }

                    if (m_Wdt != null)
                    {
                        lock (m_Wdt)
                        {
                            // The handler registers itself only if m_RegisteredWdtObjects has no
                            // entry for it yet, and the check is made under m_Wdt's lock.
                            if ((!m_RegisteredWdtObjects.ContainsKey(this)))
                            {
                                RegisterWatchdogTimerObject(this, _OnWdtPing);
                            }
                        }
                    }

                    if (callback != null)
                    {
                        // Without a callback, as in the convenience overloads, no CallbackContext
                        // is attached.
                        ri.CallbackContext = new WaitCallbackContext(callback, callback_context);
                    }

                    lock (m_Lock)
                    {
                        // The request is recorded before sending, so its entry already exists
                        // while the message is in flight.
                        m_Requests.Add(ri.EventId, ri);
                    }

                    // update now that we've populated the fields
                    try
                    {
                        retVal = m_VdCommandProcessor.SendMessage(bvcm);
                    }
                    finally
                    {
                        // Runs both when SendMessage returns false and when it throws; in the
                        // second case, the VirtualDeviceException thrown here replaces the
                        // original exception.
                        if (!retVal)
                        {
                            lock (m_Lock)
                            {
                                if (m_Requests.ContainsKey(ri.EventId))
                                {
                                    // remove the request association
                                    m_Requests.Remove(ri.EventId);
                                }
                            }

                            UnregisterWatchdogTimerObject(ri);

                            throw new VirtualDeviceException(
                                VirtualDeviceException.GetMessageFailedToSend(bvcm.IdOfItem, bvcm));
                        }
                    }
                }
            }
            finally
            {
                // Logged on every exit, including the unsupported case and the thrown failure.
                ExceptionHandling.Log(retVal ? EventLogEntryType.Information : EventLogEntryType.Error,
                    String.Format("Send apply/commit msg (request_type={0}, item_id={1}, value={2}) == {3}",
                        request_type, item, settingvalue != null ? settingvalue.ToString() : "null", retVal));
            }

            return retVal;
        }

        /// <summary>
        /// Convenience function for non-callback-related use.
        /// </summary>
        protected bool _SendApplyMessage(ItemId item, IComparable value)
        {
            // A null callback and context mean no completion callback is attached to the request.
            return _SendApplyMessage(item, value, null, null);
        }

        /// <summary>
        /// From refactored _HandleApplyCmd(...). Manual requests are submitted with sendResponse=true to
        /// generate ChangeResponse events, which are correlated as "automatic" requests. When auto
        /// requests are completed, the generate WmiChangeRequest events as a notification to the client.
        /// 
        /// So, because this function is re-used for manual request issuing, just use sendResponse=true
        /// so that _ChangeRequestResponse(...) gets the triggered event from the VirtualDevice called
        /// to the driver.
        /// </summary>
        protected bool _SendApplyMessage(ItemId item, IComparable value, WaitCallback callback, IReturnValue<bool> callback_context)
        {
            return _SendApplyOrCommitMessage(RequestTypes.Apply, item, value, callback, callback_context);
        }

        /// <summary>
        /// Convenience function for non-callback-related use.
        /// </summary>
        protected bool _SendCommitMessage(ItemId item, IComparable value)
        {
            // A null callback and context mean no completion callback is attached to the request.
            return _SendCommitMessage(item, value, null, null);
        }

        /// <summary>
        /// From refactored _HandleApplyCmd(...). Manual requests are submitted with sendResponse=true to
        /// generate ChangeResponse events, which are correlated as "automatic" requests. When auto
        /// requests are completed, the generate WmiChangeRequest events as a notification to the client.
        /// 
        /// So, because this function is re-used for manual request issuing, just use sendResponse=true
        /// so that _ChangeRequestResponse(...) gets the triggered event from the VirtualDevice called
        /// to the driver.
        /// </summary>
        protected bool _SendCommitMessage(ItemId item, IComparable value, WaitCallback callback, IReturnValue<bool> callback_context)
        {
            return _SendApplyOrCommitMessage(RequestTypes.Commit, item, value, callback, callback_context);
        }
    }
/* </ManualTuningHandler> */
}
