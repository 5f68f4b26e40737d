/*
 * Forwards each change event of one remote parameter or meter to a callback supplied by the
 * caller. The parameter constructors form a chain. The reader level subscribes value and proposed
 * value, the input level adds writability, and the continuous-numeric or discrete level adds
 * minimum and maximum or supported values. Each level stores one callback per event it subscribes.
 * The meter constructor stands apart and subscribes only the meter-state event. Each virtual
 * handler calls its stored callback when one is set, and Dispose undoes the subscriptions and
 * clears every callback under SyncRoot.
 */
using System;
using System.Collections.ObjectModel;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// Subscribes to the events of one remote parameter or meter and hands each change to the
    /// callbacks given. Deriving from MarshalByRefObject lets the service call back into this
    /// instance. The handlers here call the callbacks on the notifying thread; the WinForms and WPF
    /// subclasses override them to move the call onto their UI thread.
    /// </summary>
    public class ParameterEventHandler<T> : MarshalByRefObject, IDisposable where T : IComparable
    {
        /// <summary>
        /// Taken only by Dispose; the event handlers never lock it, so they can run while Dispose
        /// is in progress.
        /// </summary>
        protected readonly object SyncRoot = new object();
        /// <summary>
        /// Becomes true on the first Dispose call, and any later call returns at once.
        /// </summary>
        protected bool m_IsDisposed;
        /// <summary>
        /// Read only by Dispose to decide whether to unsubscribe; it may be null, and then
        /// unsubscribing is skipped.
        /// </summary>
        protected readonly PerfTuneClient m_Client;

        /// <summary>
        /// Each source field stays null unless the matching constructor set it. The chained
        /// constructors store one parameter object under several of these interfaces, and Dispose
        /// detaches events only from the fields that are non-null.
        /// </summary>
        protected IParameterReader<T> ParameterReader;
        protected IParameterInput ParameterInput;
        protected IParameterReaderContinuousNumeric<T> ParameterReaderContinuousNumeric;
        protected IParameterReaderDiscrete<T> ParameterReaderDiscrete;
        /// <summary>
        /// Set only by the meter constructor, which leaves every parameter field above null; the
        /// parameter constructors leave this one null in turn.
        /// </summary>
        protected IMeterReader<T> MeterReader;

        /// <summary>
        /// Any of these callbacks may be null, and the handlers then drop the event; Dispose sets
        /// all seven to null.
        /// </summary>
        protected DelegatePropertyChanged<IParameterReader<T>, T> DelegateOnValueChanged;
        protected DelegatePropertyChanged<IParameterReader<T>, T> DelegateOnProposedValueChanged;
        protected DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> DelegateOnMinimumChanged;
        protected DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> DelegateOnMaximumChanged;
        protected DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> DelegateOnSupportedValuesChanged;
        protected DelegatePropertyChanged<IParameterInput, bool> DelegateOnIsValueWritableChanged;
        protected DelegatePropertyChanged<IMeterReader<T>, MeterState<T>> DelegateOnMeterChanged;

        /// <summary>
        /// Value and proposed value are always subscribed, even with null callbacks, so that
        /// subclasses can raise their own events from the handlers.
        /// </summary>
        public ParameterEventHandler(PerfTuneClient client, IParameterReader<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback)
        {
            m_Client = client;
            // The parameter must be non-null, because the subscriptions below dereference it;
            // m_Client has no such requirement.
            ParameterReader = parameter;
            DelegateOnValueChanged = value_change_callback;
            DelegateOnProposedValueChanged = proposedvalue_change_callback;
            ParameterReader.OnValueChanged += new DelegatePropertyChanged<IParameterReader<T>, T>(ParameterReader_OnValueChanged);
            ParameterReader.OnProposedValueChanged += new DelegatePropertyChanged<IParameterReader<T>, T>(ParameterReader_OnProposedValueChanged);
        }

        /// <summary>
        /// Subscribes the same two events with no proposed-value callback, so proposed-value
        /// changes reach the base handler and stop there.
        /// </summary>
        public ParameterEventHandler(PerfTuneClient client, IParameterReader<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback)
            : this(client, parameter, value_change_callback, null)
        {
        }

        /// <summary>
        /// The chained call subscribes value and proposed value on this same object through its
        /// reader interface, and this body adds the writability event.
        /// </summary>
        public ParameterEventHandler(PerfTuneClient client, IParameterInput<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback, DelegatePropertyChanged<IParameterInput, bool> iswritable_change_callback)
            : this(client, parameter, value_change_callback, proposedvalue_change_callback)
        {
            // Storing the object again under IParameterInput lets Dispose find and detach the
            // writability handler.
            ParameterInput = parameter;
            DelegateOnIsValueWritableChanged = iswritable_change_callback;
            ParameterInput.OnIsValueWritableChanged += new DelegatePropertyChanged<IParameterInput, bool>(ParameterInput_OnIsValueWritableChanged);
        }

        /// <summary>
        /// Chains through the input constructor, so one continuous-numeric parameter ends up with
        /// five subscriptions: value, proposed value, writability, minimum and maximum.
        /// </summary>
        public ParameterEventHandler(PerfTuneClient client, IParameterInputContinuousNumeric<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback, DelegatePropertyChanged<IParameterInput, bool> iswritable_change_callback, DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> minimum_change_callback, DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> maximum_change_callback)
            : this(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback)
        {
            ParameterReaderContinuousNumeric = parameter;
            DelegateOnMinimumChanged = minimum_change_callback;
            DelegateOnMaximumChanged = maximum_change_callback;
            ParameterReaderContinuousNumeric.OnMinimumChanged += new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(ParameterReaderContinuousNumeric_OnMinimumChanged);
            ParameterReaderContinuousNumeric.OnMaximumChanged += new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(ParameterReaderContinuousNumeric_OnMaximumChanged);
        }

        /// <summary>
        /// Chains through the input constructor and adds supported values, giving four
        /// subscriptions in all; the minimum and maximum fields stay null.
        /// </summary>
        public ParameterEventHandler(PerfTuneClient client, IParameterInputDiscrete<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback, DelegatePropertyChanged<IParameterInput, bool> iswritable_change_callback, DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> supported_values_change_callback)
            : this(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback)
        {
            ParameterReaderDiscrete = parameter;
            DelegateOnSupportedValuesChanged = supported_values_change_callback;
            ParameterReaderDiscrete.OnSupportedValuesChanged += new DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>>(ParameterReaderDiscrete_OnSupportedValuesChanged);
        }

        /// <summary>
        /// Does not chain, so only the meter-state event is subscribed; the meter must be non-null.
        /// </summary>
        public ParameterEventHandler(PerfTuneClient client, IMeterReader<T> meter, DelegatePropertyChanged<IMeterReader<T>, MeterState<T>> meterchanged_callback)
        {
            m_Client = client;
            MeterReader = meter;
            DelegateOnMeterChanged = meterchanged_callback;
            // The handler wired here is MeterReader_OnValueChanged, and Dispose removes that same
            // method, so the two lines have to name the same handler.
            MeterReader.OnMeterStateChanged += new DelegatePropertyChanged<IMeterReader<T>, MeterState<T>>(MeterReader_OnValueChanged);
        }

        /// <summary>
        /// Runs on whichever thread raised the event and passes sender and value through unchanged;
        /// the null test is its only check.
        /// </summary>
        public virtual void ParameterReader_OnValueChanged(IParameterReader<T> sender, T new_value)
        {
            if (DelegateOnValueChanged != null)
            {
                DelegateOnValueChanged(sender, new_value);
            }
        }

        /// <summary>
        /// Same pattern for the proposed value, which the one-callback constructor leaves without a
        /// callback.
        /// </summary>
        public virtual void ParameterReader_OnProposedValueChanged(IParameterReader<T> sender, T new_value)
        {
            if (DelegateOnProposedValueChanged != null)
            {
                DelegateOnProposedValueChanged(sender, new_value);
            }
        }

        /// <summary>
        /// Subscribed only by the continuous-numeric constructor, so with the other constructors
        /// this handler never runs.
        /// </summary>
        public virtual void ParameterReaderContinuousNumeric_OnMinimumChanged(IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            if (DelegateOnMinimumChanged != null)
            {
                DelegateOnMinimumChanged(sender, new_value);
            }
        }

        public virtual void ParameterReaderContinuousNumeric_OnMaximumChanged(IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            if (DelegateOnMaximumChanged != null)
            {
                DelegateOnMaximumChanged(sender, new_value);
            }
        }

        /// <summary>
        /// Subscribed only by the discrete constructor and receives the whole new list of supported
        /// values.
        /// </summary>
        public virtual void ParameterReaderDiscrete_OnSupportedValuesChanged(IParameterReaderDiscrete<T> sender, ReadOnlyCollection<T> new_value)
        {
            if (DelegateOnSupportedValuesChanged != null)
            {
                DelegateOnSupportedValuesChanged(sender, new_value);
            }
        }

        /// <summary>
        /// Subscribed by the input constructor and by both constructors that chain through it.
        /// </summary>
        public virtual void ParameterInput_OnIsValueWritableChanged(IParameterInput sender, bool new_value)
        {
            if (DelegateOnIsValueWritableChanged != null)
            {
                DelegateOnIsValueWritableChanged(sender, new_value);
            }
        }

        /// <summary>
        /// Receives the whole MeterState for every change of the meter state.
        /// </summary>
        public virtual void MeterReader_OnValueChanged(IMeterReader<T> sender, MeterState<T> new_value)
        {
            if (DelegateOnMeterChanged != null)
            {
                DelegateOnMeterChanged(sender, new_value);
            }
        }

        /// <summary>
        /// Unsubscribes from the parameter while the client is still connected (a lost server
        /// needs no unsubscribing) and drops the callbacks, so that late events reach nobody.
        /// </summary>
        public virtual void Dispose()
        {
            // The lock makes the test and set of m_IsDisposed one step, so two threads disposing
            // at once unsubscribe only once.
            lock (SyncRoot)
            {
                if (m_IsDisposed)
                {
                    return;
                }
                // The flag is set before unsubscribing, so an exception below still leaves the
                // object marked as disposed and a repeat call does nothing.
                m_IsDisposed = true;
                // With no client, or with the connection down, the remote events are left alone,
                // but the callbacks are still cleared below.
                if (m_Client != null && m_Client.IsConnected)
                {
                    try
                    {
                        // Removal builds new delegates over the same instance methods; delegate
                        // equality compares target and method, so each one matches the delegate
                        // added in the constructor.
                        if (ParameterReader != null)
                        {
                            ParameterReader.OnValueChanged -= new DelegatePropertyChanged<IParameterReader<T>, T>(ParameterReader_OnValueChanged);
                            ParameterReader.OnProposedValueChanged -= new DelegatePropertyChanged<IParameterReader<T>, T>(ParameterReader_OnProposedValueChanged);
                        }
                        // For a continuous-numeric parameter the reader, input and
                        // continuous-numeric blocks all run against the same object, each under a
                        // different interface.
                        if (ParameterInput != null)
                        {
                            ParameterInput.OnIsValueWritableChanged -= new DelegatePropertyChanged<IParameterInput, bool>(ParameterInput_OnIsValueWritableChanged);
                        }
                        if (ParameterReaderContinuousNumeric != null)
                        {
                            ParameterReaderContinuousNumeric.OnMinimumChanged -= new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(ParameterReaderContinuousNumeric_OnMinimumChanged);
                            ParameterReaderContinuousNumeric.OnMaximumChanged -= new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(ParameterReaderContinuousNumeric_OnMaximumChanged);
                        }
                        if (ParameterReaderDiscrete != null)
                        {
                            ParameterReaderDiscrete.OnSupportedValuesChanged -= new DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>>(ParameterReaderDiscrete_OnSupportedValuesChanged);
                        }
                        if (MeterReader != null)
                        {
                            MeterReader.OnMeterStateChanged -= new DelegatePropertyChanged<IMeterReader<T>, MeterState<T>>(MeterReader_OnValueChanged);
                        }
                    }
                    catch { }
                }
                // This runs whether unsubscribing was skipped, succeeded or threw inside the empty
                // catch.
                DelegateOnValueChanged = null;
                DelegateOnProposedValueChanged = null;
                DelegateOnMinimumChanged = null;
                DelegateOnMaximumChanged = null;
                DelegateOnSupportedValuesChanged = null;
                DelegateOnIsValueWritableChanged = null;
                DelegateOnMeterChanged = null;
            }
        }

        /// <summary>
        /// A null lease keeps this callback target alive for as long as the client needs it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
