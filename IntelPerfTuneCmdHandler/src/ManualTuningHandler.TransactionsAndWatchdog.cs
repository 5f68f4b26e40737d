/*
 * Tracks apply and commit transactions, turns discrete set operations into concrete values for
 * tuning messages, and keeps a hardware watchdog alive while clients are registered. SetValue
 * checks the caller's context, resolves the target value through TranslateSetOperation, stores it
 * as the parameter's proposed value and hands it to _SendTuningMessage. If nothing was sent,
 * SetValue calls the callback itself. Watchdog state is m_Wdt, m_WdtTimer and
 * m_RegisteredWdtObjects, always changed while holding the lock on m_Wdt: the first registration
 * starts the device, each timer tick pings every registered client and then the device, and
 * removing the last client stops it. DependencyLink works out which supported index of an
 * independent setting keeps it at or above a dependent setting's new value.
 */
namespace Intel.PerfTune.CmdHandler
{

    #region Using directives

    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    
    using Intel.Utilities;
    using Intel.GenericParameters.ReadOnly;
    using Intel.GenericParameters.FullControl;
    using Intel.GenericParameters.Input;
    using Intel.PerfTune.CommonDefs;
    using Intel.PerfTune.VirtualDevices;
    using Intel.PerfTune.Public;
    using Intel.PerfTune.FullControl;

    #endregion

    public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions, IDisposable, IProcThrottleEventDispatch
    {
        
        #region Protected/Internal Type

        /// <summary>
        /// Serializable record of one apply or commit transaction: per-item success and failure
        /// values, their string-keyed localized forms, and a per-item count of outstanding
        /// operations.
        /// </summary>
        [Serializable]
        protected class ApplyCommitTransaction : IApplyCommitTransaction
        {
            #region Private Static data member

			/// <summary>
			/// Shared by all instances and starts at -1, so the first Interlocked.Increment in the
			/// constructor hands out ID 0.
			/// </summary>
			private static long TheTransactionId = -1;

			#endregion // Private Static data member

			#region Core/required ApplyCommitTransaction implementation
            public readonly bool IsApply;
            /// <summary>
            /// The constructor always overwrites this, so MinValue is never seen on a constructed
            /// transaction.
            /// </summary>
            public Int64 TransactionID = Int64.MinValue;
            public readonly SerializableDictionary<ItemId, IComparable> FailedValues = new SerializableDictionary<ItemId, IComparable>();
            public readonly SerializableDictionary<ItemId, IComparable> SuccessValues = new SerializableDictionary<ItemId, IComparable>();
            /// <summary>
            /// Excluded from serialization, so a serialized copy carries no Exception objects;
            /// ErrorDetailsLocalizedItems holds error details as plain strings instead.
            /// </summary>
            [ NonSerialized ]
            public readonly SerializableDictionary<ItemId, IList<Exception>> ErrorDetails = new SerializableDictionary<ItemId,IList<Exception>>();            
            public readonly SerializableDictionary<String, IComparable> FailedValuesLocalizedItems = new SerializableDictionary<String, IComparable>();
            public readonly SerializableDictionary<String, IComparable> SuccessValuesLocalizedItems = new SerializableDictionary<String, IComparable>();
            public readonly SerializableDictionary<String, String> ErrorDetailsLocalizedItems = new SerializableDictionary<String, String>();
            /// <summary>
            /// Outstanding apply/commit count per item, kept at 0 or 1 by the increment and
            /// decrement methods. The dictionary is also the lock object for every access to it.
            /// </summary>
            private Dictionary<ItemId, Int64> m_PendingACDictionary = new Dictionary<ItemId, Int64>();

            public ApplyCommitTransaction(bool is_apply)
            {
                 // Interlocked makes the read-increment-write atomic, so transactions built on
                 // different threads get distinct IDs.
                 TransactionID = System.Threading.Interlocked.Increment( ref TheTransactionId );
                 IsApply = is_apply;
            }

            /// <summary>
            /// Builds the client-side wrapper from the transaction ID, the apply flag and the three
            /// localized dictionaries only. The ItemId-keyed dictionaries and the pending counts
            /// are not carried over.
            /// </summary>
            public IApplyCommitTransaction CopyToRemotedACTransWrapper()
            {
                PerfTune.Client.RemotedACTransWrapper remotedTransWrapper = null;
                remotedTransWrapper = new Intel.PerfTune.Client.RemotedACTransWrapper();
                remotedTransWrapper.TransactionId = TransactionID;
                remotedTransWrapper.IsApply = IsApply;
                remotedTransWrapper.FailedValuesLocalized = FailedValuesLocalizedItems;
                remotedTransWrapper.SuccessValuesLocalized = SuccessValuesLocalizedItems;
                remotedTransWrapper.ErrorDetailsLocalized = ErrorDetailsLocalizedItems;

                return remotedTransWrapper;
            }

			/// <summary>
			/// Allows at most one outstanding operation per item. A first call adds the entry with
			/// 1, a call after a decrement back to 0 raises it to 1, and a call while it is already
			/// 1 throws ApplicationException.
			/// </summary>
			public void PendingACCountIncrement(ItemId Item)
			{
				lock( m_PendingACDictionary )
				{
					if( m_PendingACDictionary.ContainsKey(Item) )
					{
						if( m_PendingACDictionary[Item] >= 1 )
						{
							throw new System.ApplicationException("Illegal apply/commit count increment: > 1");
						}

						m_PendingACDictionary[Item] += 1;
					}
					else
					{
						m_PendingACDictionary.Add(Item, 1);
					}
				}
			}
			
			/// <summary>
			/// Returns 0 both for an item that was never incremented and for one whose count has
			/// been decremented back to 0.
			/// </summary>
			public long PendingACCountRead(ItemId Item)
			{
				long retVal;
				lock( m_PendingACDictionary )
				{
					if( m_PendingACDictionary.ContainsKey(Item) )
					{
						retVal = m_PendingACDictionary[Item];
					}
					else
					{
						retVal = 0;
					}
				}
					return retVal;
			}

			/// <summary>
			/// Throws ApplicationException if the item was never incremented or its count is
			/// already 0. For example, Increment then Decrement twice makes the second Decrement
			/// throw. The entry stays in the dictionary at 0 rather than being removed.
			/// </summary>
			public void PendingACCountDecrement(ItemId Item)
			{
				lock( m_PendingACDictionary )
				{
					if( m_PendingACDictionary.ContainsKey(Item) )
					{
						if (m_PendingACDictionary[Item] == 0)
						{
							throw new System.ApplicationException("Illegal apply/commit count decrement: less than 0");
						}

						m_PendingACDictionary[Item] -= 1;
					}
					else
					{
						throw new System.ApplicationException("Illegal apply/commit count decrement: non-existing entry");
					}
				}
			}

			/// <summary>
			/// True as soon as any item has a count above 0; an empty dictionary or all-zero counts
			/// give false.
			/// </summary>
			public bool IsPending
			{
				get
                {
                    bool retVal = false;

                    lock (m_PendingACDictionary)
                    {
                        foreach (Int64 accnt in m_PendingACDictionary.Values)
                        {
                            if (accnt > 0)
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }
                    return retVal;
                }
			}
            #endregion // Core/required ApplyCommitTransaction implementation

		    #region Core/IApplyCommitTransactions Property set
            /// <summary>
            /// The explicit interface members expose the string-keyed localized dictionaries rather
            /// than the ItemId-keyed ones, so interface callers see only
            /// SuccessValuesLocalizedItems, FailedValuesLocalizedItems and
            /// ErrorDetailsLocalizedItems.
            /// </summary>
            Int64 IApplyCommitTransaction.TransactionID { get { return TransactionID; } }
            bool IApplyCommitTransaction.IsApply { get { return IsApply; } }
            IDictionary<String, IComparable> IApplyCommitTransaction.SuccessValues { get { return SuccessValuesLocalizedItems; } }
            IDictionary<String, IComparable> IApplyCommitTransaction.FailedValues { get { return FailedValuesLocalizedItems; } }
            IDictionary<String, String> IApplyCommitTransaction.ErrorDetails { get { return ErrorDetailsLocalizedItems; } }
            #endregion // Core/IApplyCommitTransactions Property set
        }

        /// <summary>
        /// Carries one item's requested value, its parameter and an opaque caller context through a
        /// tuning message. It implements the same two result interfaces that SetValue requires of
        /// its user_context.
        /// </summary>
        protected class ApplyCommitMessageContext : IReturnValue<bool>, IReturnExceptions
        {
            public readonly ItemId Item;
            public readonly IComparable RequestedValue;
            public readonly IParameter Parameter;
            /// <summary>
            /// Defaults to false, so a context whose result is never set reads as a failure.
            /// </summary>
            private bool m_ReturnValue = false;
            public Object Context;
            private List<Exception> m_Exceptions = new List<Exception>();

            public ApplyCommitMessageContext(ItemId item_id, IComparable requested_value, IParameter parameter, Object context)
            {
                Item = item_id;
                RequestedValue = requested_value;
                Parameter = parameter;
                Context = context;
            }

            public bool ReturnValue 
            {
                get { return m_ReturnValue; }
                set { m_ReturnValue = value; }
            }

            public IList<Exception> Exceptions
            {
                get { return m_Exceptions; }
            }
        }
        
        /// <summary>
        /// One outstanding apply or commit request. When such an object is registered with the
        /// watchdog and its ping fails, _WdtTimer_Elapsed logs its EventId, ItemId and RequestType.
        /// </summary>
        protected class RequestInfo
        {
            public DateTime TimeOfRequest;
            public EventId EventId;
            public ItemId ItemId;
            public IComparable Value;
            public RequestTypes RequestType;
            public WaitCallbackContext CallbackContext;
            public VirtualDeviceApplyCommand ApplyCommand;
            public VirtualDeviceCommitCommand CommitCommand;
        }

        #endregion // Protected/Internal Type

        #region Public ITuningFunctions implementation

        /// <summary>
        /// Returns null when the item is unknown or its constraint is not discrete; only discrete
        /// settings are translated. Min and Max are positional and take the first and last
        /// supported entries. Absolute treats offset as an index into the supported list.
        /// </summary>
        public IComparable TranslateSetOperation(ItemId item_id, SetOperations operation, int? offset)
        {
            IInitializedSetting setting = null;
            IComparable value = null;
            if (m_InitializedSettings.TryGetValue(item_id, out setting) == true)
            {
                if (setting.ConstraintType == ParameterConstraintTypes.Discrete)
                {
                    ReadOnlyCollection<IComparable> supported_values = ((IInitializedDiscreteSetting)setting).SupportedValues;
                    int theIndex;
                    switch (operation)
                    {
                        case SetOperations.Min:
                            value = supported_values[0];
                            break;
                        case SetOperations.Max:
                            value = supported_values[supported_values.Count - 1];
                            break;
                        case SetOperations.ValueOnBoot:
                            value = setting.ValueOnBoot;
                            break;
                        case SetOperations.Absolute:
                            if (offset.HasValue == false)
                            {
                                throw new InvalidOperationException("Offset must be defined for an absolute set operation."); 
                            }
                            // An offset outside the supported list makes the collection indexer
                            // throw ArgumentOutOfRangeException.
                            value = supported_values[offset.Value];
                            break;
                        case SetOperations.Relative:
                            if (offset.HasValue == false)
                            {
                                throw new InvalidOperationException("Offset must be defined for an relative set operation.");
                            }
                            // When a reboot is required the base is the boot value, otherwise the
                            // current value. Example: supported {100, 200, 300}, base 200 and
                            // offset +1 give index 1 + 1 = 2, so 300. A base value not in the list
                            // makes IndexOf return -1, and the offset is counted from there.
                            if (setting.IsRebootRequired == true)
                            {
                                theIndex = supported_values.IndexOf(setting.ValueOnBoot);
                            }
                            else
                            {
                                theIndex = supported_values.IndexOf(setting.Value);
                            }
                            value = supported_values[theIndex + offset.Value];
                            break;
                        case SetOperations.RelativeToBoot:
                            // Unlike the other offset cases, offset is not checked first here. A
                            // null offset makes offset.Value throw InvalidOperationException.
                            theIndex = supported_values.IndexOf(setting.ValueOnBoot);
                            value = supported_values[theIndex + offset.Value];
                            break;
                        default:
                            throw new Exception(string.Format("Unhandled set operation: {0}", operation.ToString()));
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Validates that user_context implements IReturnExceptions with a non-null list and also
        /// IReturnValue&lt;bool&gt;, then sends the translated value. The finally block calls
        /// callback once whenever no message was sent, including when an exception is being thrown,
        /// so a caller waiting on it still resumes. After that callback, any exception still
        /// propagates. When a message is sent, this method does not call callback itself.
        /// </summary>
        public void SetValue(ItemId item_id, bool apply, SetOperations operation, int? offset, WaitCallback callback, Object user_context)
        {
            bool retValue = false;
            try 
            {
                ExceptionHandling.Log(EventLogEntryType.Information, string.Format("ITuningFunctions.SetValue(item_id={0} apply={1} operation={2} offset={3}): ENTER", item_id, apply, operation, (offset != null ? offset.ToString() : "(null)")));
                // The same user_context object serves both roles and is passed on as the outermost
                // result holder.
                IReturnValue<bool> outerMostCallback = user_context as IReturnValue<bool>;
                IReturnExceptions errorCallback = user_context as IReturnExceptions;

                if (errorCallback == null)
                {
                    throw new ArgumentException("user_context must implement IReturnExceptions", "user_context");
                }
                else if (errorCallback.Exceptions == null)
                {
                    throw new ArgumentException("IReturnExceptions.Exceptions must be non-null", "user_context");
                }
                if (outerMostCallback == null)
                {
                    throw new ArgumentException("user_context must implement IReturnValue<bool>", "user_context");
                }

                ReadOnlyCollection<IComparable> supported_values = null;
                // Only discrete settings have supported values, so any other constraint type
                // leaves supported_values null and ends in the exception below.
                if (m_InitializedSettings[item_id].ConstraintType == ParameterConstraintTypes.Discrete)
                {
                    supported_values = ((IParameterReaderDiscrete)m_InitializedSettings[item_id]).SupportedValues;
                }

                if (supported_values != null)
                {
                    IComparable value_to_set = TranslateSetOperation(item_id, operation, offset);

                    // TranslateSetOperation returns null for unknown or non-discrete items.
                    if (value_to_set != null)
                    {
                        IParameterReader parameter = null;
                        // The proposed value is stored on the parameter before the message is
                        // sent. An item with a setting but no parameter entry fails here with
                        // AutoTuneException.
                        if (m_ItemParameterList.TryGetValue(item_id, out parameter) == true)
                        {
                            ((IParameter)parameter).ProposedValue = value_to_set;
                        }
                        else
                        {
                            throw new AutoTuneException("Could not send the tuning message. Item ID not Present: "+item_id);
                        }
                        retValue = _SendTuningMessage(item_id, apply, value_to_set, callback, outerMostCallback);
                    }
                    else
                    {
                        throw new AutoTuneException("Could not properly translate the set operation or the setting is not correctly initialized.");
                    }
                }
                else
                {
                    throw new Exception("Specified item_id does not have a constraint type for a discrete set.");
                }
            }
            finally
            {
                // The inner try/catch logs and swallows callback failures so they cannot replace
                // an exception already leaving the try block. The outer finally makes the exit log
                // line appear in every case.
                try
                {
                    if (retValue == false)
                    {
                        try
                        {
                            callback(user_context);
                        }
                        catch (Exception e)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Information, string.Format("ITuningFunctions.SetValue : callback failure"), e);
                        }
                    }
                }
                finally
                {
                    ExceptionHandling.Log(EventLogEntryType.Information, string.Format("ITuningFunctions.SetValue(item_id={0} apply={1} operation={2} offset={3}): EXIT, MessageSent={4}", item_id, apply, operation, (offset != null ? offset.ToString() : "(null)"), retValue));
                }
            }
        }

        /// <summary>
        /// Returns null rather than throwing for unknown items; DependencyLink relies on this to
        /// skip missing independent settings.
        /// </summary>
        public IInitializedSetting RetrieveParameter(ItemId item_id)
        {
            if (m_InitializedSettings.ContainsKey(item_id))
            {
                return m_InitializedSettings[item_id];
            }
            else
            {
                return null;
            }
        }
		#endregion // Public ITuningFunctions implementation

        #region AutoTuneV1 compliance functions ?

        /// <summary>
        /// Copies the keys while holding m_Lock, so the caller gets a snapshot it can use after the
        /// lock is released.
        /// </summary>
        public IList<ItemId> GetSupportedItemIds()
        {
            List<ItemId> rtnItems = new List<ItemId>(m_InitializedSettings.Count);
            lock (m_Lock)
            {
                foreach (ItemId id in m_InitializedSettings.Keys)
                {
                    rtnItems.Add(id);
                }
            }
            return rtnItems;
        }

        /// <summary>
        /// Inserts or overwrites, so storing the same constraint twice keeps only the last value.
        /// </summary>
        public void StoreConstraint(ConstraintTypes constraint, object value)
        {
            if (m_Constraints.ContainsKey(constraint))
            {
                m_Constraints[constraint] = value;
            }
            else
            {
                m_Constraints.Add(constraint, value);
            }
        }

        #endregion // AutoTuneV1 compliance functions ?

        #region WDT Support

        /// <summary>
        /// Runs on each timer tick while holding the m_Wdt lock, so registration changes cannot
        /// happen mid-loop. Each registered delegate is called in turn. The first one that returns
        /// false or throws is logged and ends the loop, leaving retVal false so the hardware
        /// watchdog is not pinged on that tick. The failing object stays registered. With no
        /// registered objects, retVal stays true and the device is pinged.
        /// </summary>
        private void _WdtTimer_Elapsed(object sender, DateTime signal_time)
        {
            bool retVal = true;
            
            lock (m_Wdt)
            {
                //
                // Notify registered objects.
                //
                foreach (object obj in m_RegisteredWdtObjects.Keys)
                {
                    // Reset before each call, so an exception from the delegate also counts as a
                    // failed ping.
                    retVal = false;
                    
                    // protection
                    try { retVal = m_RegisteredWdtObjects[obj](this, obj); }
                    catch { retVal = false; }
                    
                    if (retVal == false)
                    {
                        //
                        // The client is gone (app crash or sudden termination).
                        // Stop sending WDT references.
                        //
                        string objString = obj.ToString();
                        // The break sits inside try so the finally block still writes the
                        // RETURN_FAIL log line before the loop ends.
                        try
                        {
                            // RequestInfo objects get a descriptive string; any other object is
                            // described by its ToString.
                            RequestInfo ri = obj as RequestInfo;
                            if (ri != null)
                            {
                                objString = string.Format("EventID={0}, ItemId={1}, RequestType={2}", ri.EventId, ri.ItemId, ri.RequestType);
                            }
                            break; // Kill the WDT
                        }
                        finally
                        {
                            ExceptionHandling.Log(
                                EventLogEntryType.Error,
                                string.Format("WDT PING({0}): RETURN_FAIL", objString)
                                );
                        }
                    }
                }

                //
                // Ping the WDT.
                //
                if (retVal == true)
                {
                    // A ping failure is logged only if the device still reports itself running, so
                    // failures after a stop stay silent. If reading the running state also throws,
                    // both exceptions are logged together.
                    try
                    {
                       m_Wdt.WdtPing();
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // Only report the ping failure while the WDT is running.
                            int wdtRunning; uint wdtTimeout, wdtPings;
                            m_Wdt.WdtIsRunning(out wdtRunning, out wdtTimeout, out wdtPings);
                            if (wdtRunning != 0)
                            {
                                ExceptionHandling.Log(
                                    EventLogEntryType.Error,
                                    string.Format("WDT PING_ERROR"),
                                    e,
                                    ExceptionHandling.DefaultAppName,
                                    ExceptionHandling.DefaultFileName);
                            }
                        }
                        catch (Exception x)
                        {
                            List<Exception> exceptions = new List<Exception>();
                            exceptions.Add(e);
                            exceptions.Add(x);
                            ExceptionHandling.Log(
                                EventLogEntryType.Error,
                                string.Format("WDT PING_ERROR/IS_RUNNING_READ_ERROR"),
                                exceptions,
                                ExceptionHandling.DefaultAppName,
                                ExceptionHandling.DefaultFileName);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Adapter for the System.Timers.Timer Elapsed event; forwards the signal time to the
        /// overload that does the work.
        /// </summary>
        private void _WdtTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _WdtTimer_Elapsed(sender, e.SignalTime);
        }

        /// <summary>
        /// Registers obj with the delegate the timer calls on each tick. The first registration,
        /// when the count is 0, starts the device with m_WdtTimeout and enables the timer, first
        /// stopping a device that is already running so the timeout is reapplied. With m_Wdt null,
        /// nothing is registered. Registering an object already present replaces its delegate.
        /// </summary>
        public void RegisterWatchdogTimerObject(
            object obj, 
            DelegatePingWatchdogTimer wdt_ping_method 
            )
        {
            bool isWdtAtBootSet = false;
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (wdt_ping_method == null)
            {
                throw new ArgumentNullException("wdt_ping_method");
            }
            if (obj != null && wdt_ping_method != null)
            {
                if (m_Wdt != null)
                {
                    lock (m_Wdt)
                    {
                        if (m_RegisteredWdtObjects.Count == 0)
                        {
                            bool alreadyRunning = false;

                            ExceptionHandling.Log(
                                EventLogEntryType.Information,
                                string.Format("WDT_REQUEST_START: ENTER (timeout={0})", m_WdtTimeout)
                                );

                            // Without a timer the device is left untouched; only the log lines and
                            // the registration happen.
                            if (m_WdtTimer != null)
                            {
                                int wdtRunning = 0;
                                uint wdtTimeout, wdtPings;

                                m_Wdt.WdtIsRunning(
                                    out wdtRunning,
                                     out wdtTimeout,
                                     out wdtPings
                                     );
                                
                                if (wdtRunning != 0)
                                {
                                    alreadyRunning = true;
                                    ExceptionHandling.Log(
                                        EventLogEntryType.Information,
                                        string.Format("WDT_REQUEST_START: WDT is already active. About to stop WDT.")
                                        );

                                    // _StopWdt also disables the timer; the two lines below
                                    // restart the device and re-enable the timer.
                                    _StopWdt();
                                }
                                m_Wdt.WdtStart(m_WdtTimeout, 0);
                                m_WdtTimer.Enabled = true;
                            }

                            ExceptionHandling.Log(
                                EventLogEntryType.Information,
                                string.Format("WDT_REQUEST_START: EXIT (Timer was {0} to use timeout={1}ms.)", (alreadyRunning ? "changed" : "started"), m_WdtTimeout)
                                );
                        }
                        if (isWdtAtBootSet == false)
                        {
                            // Any real registration displaces the boot sentinel, so from then on
                            // the watchdog runs only for real clients. Registering the sentinel
                            // itself keeps it.
                            if (m_RegisteredWdtObjects.ContainsKey(WdtObjectBootedWithWdtEnabled) &&
                                obj != WdtObjectBootedWithWdtEnabled)
                            {
                                m_RegisteredWdtObjects.Remove(WdtObjectBootedWithWdtEnabled);
                            }

                            if (m_RegisteredWdtObjects.ContainsKey(obj))
                            {
                                m_RegisteredWdtObjects[obj] = wdt_ping_method;
                            }
                            else
                            {
                                m_RegisteredWdtObjects.Add(obj, wdt_ping_method);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null object, a null m_Wdt or an object that was never registered is ignored. Removing
        /// the last registration stops the device and timer.
        /// </summary>
        public void UnregisterWatchdogTimerObject(object obj)
        {
            if (obj != null)
            {
                if (m_Wdt != null)
                {
                    lock (m_Wdt)
                    {
                        if (m_RegisteredWdtObjects.ContainsKey(obj) == true)
                        {
                            m_RegisteredWdtObjects.Remove(obj);
                            if( m_RegisteredWdtObjects.Count == 0 )
                            {
                                _StopWdt();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts m_WdtRebootTimeout from milliseconds to whole seconds before passing it on.
        /// Integer division truncates, so 90500 ms becomes 90 s and 999 ms becomes 0 s. A failure
        /// is logged at Error level and not rethrown.
        /// </summary>
        public void EnableSystemBootWithWdtEnabled()
        {
            ExceptionHandling.Log(
                EventLogEntryType.Information,
                string.Format("WDT_REQUEST_ENABLE_AT_BOOT: ENTER (NonNullTimer={0} Timeout={1}ms)", m_WdtTimer != null, m_WdtRebootTimeout)
                );

            if (m_WdtTimer != null && m_WdtRebootTimeout > 0)
            {
                uint seconds = m_WdtRebootTimeout / 1000; // convert to seconds for BIOS
                lock (m_Wdt)
                {
                    Exception e = null;
                    try
                    {
                        m_Wdt.RequestBiosToOsWdt(seconds);
                    }
                    catch (Exception x)
                    {
                        e = x;
                    }
                    finally
                    {
                        ExceptionHandling.Log(
                            (e != null ? EventLogEntryType.Error : EventLogEntryType.Information),
                            string.Format("WDT_REQUEST_ENABLE_AT_BOOT: Requesting BIOS to enable WDT at boot. Timeout={0} seconds.", seconds),
                            e
                            );
                    }
                }
            }
            else
            {
                ExceptionHandling.Log(
                    EventLogEntryType.Information, 
                    string.Format("WDT_REQUEST_ENABLE_AT_BOOT: Unable to request BIOS to enable WDT at boot. presence={0} timeout={1}.", m_WdtTimer != null, m_WdtRebootTimeout)
                    );
            }
            ExceptionHandling.Log(
                EventLogEntryType.Information,
                string.Format("WDT_REQUEST_ENABLE_AT_BOOT: EXIT")
                );

        }

        /// <summary>
        /// Takes no lock itself; each caller here holds the m_Wdt lock. The device is stopped and
        /// the timer disabled only when the device reports itself running, so calling this on a
        /// stopped device only logs.
        /// </summary>
        private void _StopWdt()
        {
            ExceptionHandling.Log(
                EventLogEntryType.Information,
                string.Format("WDT_REQUEST_STOP: ENTER"),
                e : null, 
                fileName : ExceptionHandling.DefaultFileName
                );

            if (m_WdtTimer != null)
            {
                int wdtRunning = 0; uint wdtTimeout, wdtPings;
                m_Wdt.WdtIsRunning(out wdtRunning, out wdtTimeout, out wdtPings);
                ExceptionHandling.Log(
                    EventLogEntryType.Information,
                    string.Format("WDT_REQUEST_STOP: status (wdtrunning={0}, timeout={1} ping={2}", wdtRunning, wdtTimeout, wdtPings),
                    e: null,
                    fileName: ExceptionHandling.DefaultFileName
                    );

                if (wdtRunning != 0)
                {
                    ExceptionHandling.Log(
                        EventLogEntryType.Information,
                        string.Format("WDT_REQUEST_STOP: stopping timer"),
                        e : null, 
                        fileName : ExceptionHandling.DefaultFileName
                        );

                    m_Wdt.WdtStop();
                    m_WdtTimer.Enabled = false;
                }
            }
            ExceptionHandling.Log(
                EventLogEntryType.Information,
                string.Format("WDT_REQUEST_STOP: EXIT"),
                e : null,
                fileName : ExceptionHandling.DefaultFileName
                );
        }

        /// <summary>
        /// Drops every registration, the boot sentinel included, then stops the device. The count
        /// in the entry log is read before the lock is taken.
        /// </summary>
        public void ForceWdtStop()
        {
            ExceptionHandling.Log(
                EventLogEntryType.Information,
                string.Format("WDT_REQUEST_FORCE_STOP: ENTER (registeredobjects={0})", m_RegisteredWdtObjects.Count),
                e : null, fileName : ExceptionHandling.DefaultFileName
                );

            lock (m_Wdt)
            {
                if( m_RegisteredWdtObjects.Count > 0 )
                {
                    m_RegisteredWdtObjects.Clear();
                }
                _StopWdt();
            }

            ExceptionHandling.Log(
                EventLogEntryType.Information,
                string.Format("WDT_REQUEST_FORCE_STOP: EXIT"),
                e : null, fileName : ExceptionHandling.DefaultFileName
                );
        }

        #endregion // WDT Support

        #region other functions     (ie Dispose, event management)

		/// <summary>
		/// Returns a copy made through ICloneable.Clone instead of the live m_ManualTune object.
		/// </summary>
		public IManualTuneReader GetCurrentState()
		{
			return (IManualTuneReader)((ICloneable)m_ManualTune).Clone();
		}

		//-----------------------------------------------------
		// Protected/Internal Types
		//
        protected enum RequestTypes { Apply, Commit };

		#endregion // other functions             (ie Dispose, event management)

		#region Private/protected data members
        
		/// <summary>
		/// Identity-only key that stands for the boot-enabled watchdog state in
		/// m_RegisteredWdtObjects. It is static, so every handler instance uses the same sentinel.
		/// </summary>
		private static Object WdtObjectBootedWithWdtEnabled = new Object();
        private static Object TheLock = new Object();
        private static bool SeenVdInit = false;
        
		#endregion // Private/protected data members

		#region Event Skeleton
        /// <summary>
        /// MethodImplOptions.Synchronized on these instance accessors locks on this object, so
        /// concurrent subscribe and unsubscribe calls do not lose updates to the delegate field.
        /// </summary>
        public event DelegateProcThermalThrottle OnProcessorThermalThrottle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_DelegateProcThermalThrottle += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_DelegateProcThermalThrottle -= value;
            }
        }
        #endregion // Event Skeleton

		#region Event Supports
        /// <summary>
        /// Steps run in a fixed order under the m_Wdt lock. When DirtyFlags has bit value 8 set,
        /// the boot-time watchdog request is made first, while m_WdtTimer still exists. Then the
        /// watchdog is stopped, system events are unregistered, and the throttle monitor and tuning
        /// state are disposed and set to null. The nested lock(m_Wdt) calls inside ForceWdtStop and
        /// EnableSystemBootWithWdtEnabled do not block, because Monitor locks are reentrant on the
        /// same thread.
        /// </summary>
        public void Dispose()
        {
            lock (m_Wdt)
            {
                ExceptionHandling.Log(
                    EventLogEntryType.Information,
                    String.Format("Disposing Manual Tuning Subsystem. DirtyFlags={0}.", m_ManualTune.DirtyFlags)
                    );

                if (((int)m_ManualTune.DirtyFlags & 8) != 0)
                {
                    EnableSystemBootWithWdtEnabled();
                }
                ForceWdtStop();
                UnRegisterFromSystemEvents();

                m_ProcThrottleMonitor.Dispose();
                m_ProcThrottleMonitor = null;

                ((IDisposable)m_ManualTune).Dispose();
                m_ManualTune = null;
            }
        }

        /// <summary>
        /// Raises OnProcessorThermalThrottle with this handler as the argument; with no subscribers
        /// it does nothing.
        /// </summary>
        void IProcThrottleEventDispatch.DispatchProcThrottleEvent()
        {
            if (m_DelegateProcThermalThrottle != null)
            {
                m_DelegateProcThermalThrottle(this);
            }
        }
		#endregion // Event Supports
    }

    /// <summary>
    /// Links a dependent setting to the setting it depends on, together with the rule that keeps
    /// them consistent. Only IndependentValueGTETDependentValue is supported; any other type throws
    /// InvalidOperationException in the constructor.
    /// </summary>
    internal class DependencyLink
    {
        /// <summary>
        /// Returns an index into the independent setting's supported values, or null when no change
        /// to the independent setting is needed or none can be found.
        /// </summary>
        public delegate int? EvaluateDependency(ITuningFunctions tuningFuncitons, IComparable newValue, bool isApply);

        private readonly ItemId m_DependsUpon;
        private readonly ItemId m_Dependent;
        private readonly EvaluateDependency m_DepDelegate;

        public DependencyLink(ItemId dependent, ItemId independent, AutoTuneDependencyType type)
        {
            m_DependsUpon = independent;
            m_Dependent = dependent;

            switch (type)
            {
                case AutoTuneDependencyType.IndependentValueGTETDependentValue:
                    m_DepDelegate = DelegateIndepValGTETDepVal;
                    break;

                default:
                    throw new InvalidOperationException(
                        string.Format(
                        "Unexpected dependency type encountered: {0}.", 
                        type.ToString()
                        )
                        );
            }
        }

        /// <summary>
        /// Reads the sort direction from the first two entries, then returns the index of the last
        /// entry reached before one lies past value in that direction. Ascending {1, 2, 4, 8} with
        /// value 5 gives 2, which is 4. Descending {8, 4, 2, 1} with value 5 gives 0, which is 8.
        /// It returns -1 for lists shorter than two or when the first entry is already past value,
        /// such as ascending with value 0.
        /// </summary>
        private int FindNearestIndexTo(
            ReadOnlyCollection<IComparable> supportedValues,
            IComparable value
            )
        {
            int rtnIndex = -1;

            if (supportedValues.Count > 1)
            {
                bool asc = (supportedValues[0].CompareTo(supportedValues[1]) < 0);
                int i;
                for (i = 0; i < supportedValues.Count; i++)
                {
                    if( (asc && supportedValues[i].CompareTo(value) > 0) ||
                        (!asc && supportedValues[i].CompareTo(value) < 0) )
                    {
                        break;
                    }
                    rtnIndex = i;
                }
            }
            return rtnIndex;
        }

        /// <summary>
        /// Keeps the independent setting at or above the dependent's new value. If the current
        /// independent value is already at or above it, the result is null. Otherwise the nearest
        /// index is found, moved one step toward larger values unless it is an exact match, and
        /// clamped to the list. Ascending {1, 2, 4, 8} with 5: index 2 (4), stepped to 3, so 8.
        /// </summary>
        private int? DelegateIndepValGTETDepVal(
            ITuningFunctions tuningFunctions,
            IComparable newValue,
            bool isApply
            )
        {
            if (tuningFunctions == null)
            {
                throw new ArgumentNullException("tuningFunctions");
            }

            IInitializedDiscreteSetting independentSetting = (IInitializedDiscreteSetting)tuningFunctions.RetrieveParameter(m_DependsUpon);
            int? rtnValue = null;

            if (independentSetting != null)
            {
                IComparable currentValue = null;
                if (isApply)
                {
                    // Current independent value is the new value.
                    currentValue = independentSetting.Value;
                }
                else
                {
                    // Current independent value is the last known value.
                    currentValue = tuningFunctions.GetLastCommittedValue(m_DependsUpon);
                }

                if (currentValue.CompareTo(newValue) < 0)
                {
                    // Independent setting's value is currently less than the proposed
                    // value of the dependent setting... so squash the independent value
                    // downward based on the supported values of the independent setting.
                    int index = FindNearestIndexTo(independentSetting.SupportedValues, newValue);
                    // An index of -1 means no usable entry was found, so the result stays null and
                    // only a log line records it.
                    if (index >= 0)
                    {
                        if (independentSetting.SupportedValues[index].CompareTo(newValue) != 0)
                        {
                            // make sure the independent value >= dependent's new value
                            if( independentSetting.SupportedValues[0].CompareTo(independentSetting.SupportedValues[1]) < 0 )
                            {
                                index++;
                            }
                            else
                            {
                                index--;
                            }
                        }
                        
                        // Clamping covers a step past either end. Descending {8, 4, 2, 1} with 5:
                        // index 0 (8) steps to -1 and is clamped back to 0, so 8.
                        if (index < 0)
                        {
                            index = 0;
                        }
                        else if (index >= independentSetting.SupportedValues.Count)
                        {
                            index = independentSetting.SupportedValues.Count - 1;
                        }
                        
                        rtnValue = index;
                    }
                    else
                    {
                        ExceptionHandling.Log(
                            EventLogEntryType.Information,
                            string.Format(
                            "Dependency Link Delegate: Unable to find a suitable value for independent item {0} with a proposed value of {1}.",
                            m_DependsUpon.ToString(),
                            newValue.ToString()
                            )
                            );
                    }
                }
            }

            return rtnValue;
        }

        public EvaluateDependency DependencyRelationshipDelegate
        {
            get
            {
                return m_DepDelegate;
            }
        }

        public ItemId DependentSetting
        {
            get
            {
                return m_Dependent;
            }
        }

        public ItemId DependsUponSetting
        {
            get
            {
                return m_DependsUpon;
            }
        }
    }

    /// <summary>
    /// Bundles a setting with a value offset and a fresh SetValueContext per instance. The offset
    /// and setting are fixed at construction.
    /// </summary>
    public class DependencyApplyCommitContext
    {
        private readonly ItemId m_ItemId;
        private readonly int m_ValueOffset;
        private readonly SetValueContext m_Context;

        public DependencyApplyCommitContext(ItemId setting, int valueOffset)
        {
            m_ItemId = setting;
            m_ValueOffset = valueOffset;
            m_Context = new SetValueContext();
        }

        public ItemId Setting
        {
            get { return m_ItemId; }
        }

        public int ValueOffset
        {
            get { return m_ValueOffset; }
        }

        public SetValueContext Context
        {
            get
            {
                return m_Context;
            }
        }
    }
}
