/*
 * Moves change notifications from a parameter or meter onto the thread that owns a Windows Forms
 * control, then passes them on to listeners there. Each override packs the sender and new value
 * into an argument array and queues a matching ContextSwitch_ method with Control.BeginInvoke,
 * returning without waiting. When the queued call runs on the control's thread, it first calls the
 * matching callback held by the base class with the original sender. It then raises this class's
 * own event with this handler as the sender. The constructors differ only in which base overload,
 * and so which callbacks, they pass along, and every one rejects a null control.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// T is the value type of the parameter or meter: range events carry it for minimum and
    /// maximum, and discrete events wrap it in a read-only collection.
    /// </summary>
    public class ParameterEventHandlerWinForm<T> : ParameterEventHandler<T> where T : IComparable
    {
        /// <summary>
        /// Every queued notification goes to this control's thread; it is readonly and set once per
        /// constructor, so one handler always marshals to the same control.
        /// </summary>
        public readonly Control Control;

        /// <summary>
        /// These delegates pass this handler rather than the underlying parameter as sender, so a
        /// subscriber can reach the bound Control through it; value and proposed-value events share
        /// one delegate type.
        /// </summary>
        public delegate void DelegateValueChanged(ParameterEventHandlerWinForm<T> sender, T new_value);
        public delegate void DelegateMaximumChanged(ParameterEventHandlerWinForm<T> sender, T new_value);
        public delegate void DelegateMinimumChanged(ParameterEventHandlerWinForm<T> sender, T new_value);
        public delegate void DelegateSupportedValuesChanged(ParameterEventHandlerWinForm<T> sender, ReadOnlyCollection<T> new_value);
        public delegate void DelegateIsValueWritableChanged(ParameterEventHandlerWinForm<T> sender, bool is_writable);

        /// <summary>
        /// Events fire only on the control's thread, after the matching base callback; meter
        /// changes have no event here and reach only the base callback.
        /// </summary>
        public event DelegateIsValueWritableChanged OnIsValueWritableChanged;
        public event DelegateValueChanged OnProposedValueChanged;
        public event DelegateValueChanged OnValueChanged;
        public event DelegateMaximumChanged OnMaximumChanged;
        public event DelegateMinimumChanged OnMinimumChanged;
        public event DelegateSupportedValuesChanged OnSupportedValuesChanged;

        /// <summary>
        /// Reader-only form: only a value-change callback is forwarded to the base.
        /// </summary>
        public ParameterEventHandlerWinForm(PerfTuneClient client, IParameterReader<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, Control control)
            : base(client, parameter, value_change_callback)
        {
            // A null control would make every later BeginInvoke fail, so it is rejected here; each
            // constructor repeats the same check.
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }
        /// <summary>
        /// Continuous-numeric form adds proposed-value, writability, minimum and maximum callbacks.
        /// </summary>
        public ParameterEventHandlerWinForm(PerfTuneClient client, IParameterInputContinuousNumeric<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback, DelegatePropertyChanged<IParameterInput, bool> iswritable_change_callback, DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> minimum_change_callback, DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> maximum_change_callback, Control control)
            : base(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback, minimum_change_callback, maximum_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }
        /// <summary>
        /// Discrete form swaps the minimum and maximum callbacks for one on the list of supported
        /// values.
        /// </summary>
        public ParameterEventHandlerWinForm(PerfTuneClient client, IParameterInputDiscrete<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback, DelegatePropertyChanged<IParameterInput, bool> iswritable_change_callback, DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> supported_values_change_callback, Control control)
            : base(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback, supported_values_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }


        /// <summary>
        /// Reader form with value and proposed-value callbacks but no writability callback.
        /// </summary>
        public ParameterEventHandlerWinForm(PerfTuneClient client, IParameterReader<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback, Control control)
            : base(client, parameter, value_change_callback, proposedvalue_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }

        /// <summary>
        /// Writable-input form: value, proposed-value and writability callbacks, with no range or
        /// supported-value callbacks.
        /// </summary>
        public ParameterEventHandlerWinForm(PerfTuneClient client, IParameterInput<T> parameter, DelegatePropertyChanged<IParameterReader<T>, T> value_change_callback, DelegatePropertyChanged<IParameterReader<T>, T> proposedvalue_change_callback, DelegatePropertyChanged<IParameterInput, bool> iswritable_change_callback, Control control)
            : base(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }

        /// <summary>
        /// Meter form: a single callback receives the whole MeterState rather than a plain value.
        /// </summary>
        public ParameterEventHandlerWinForm(PerfTuneClient client, IMeterReader<T> meter, DelegatePropertyChanged<IMeterReader<T>, MeterState<T>> meterchanged_callback, Control control)
            : base(client, meter, meterchanged_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
        }



        /// <summary>
        /// Runs on whatever thread raised the change; BeginInvoke posts the call to the control's
        /// message loop and returns at once, so the raising thread is not blocked while the UI
        /// handles it.
        /// </summary>
        public override void ParameterReader_OnProposedValueChanged(IParameterReader<T> sender, T new_value)
        {
            // BeginInvoke passes these elements positionally, so they must follow the delegate's
            // parameter order, sender then value; new_value is captured now, so a handler may see
            // a value that has since changed again.
            object[] e = new object[] { sender, new_value };
            try
            {
                // The empty catch drops the notification when BeginInvoke throws, for example when
                // the control's window handle has not been created yet or the control has been
                // disposed.
                Control.BeginInvoke(new DelegatePropertyChanged<IParameterReader<T>, T>(ContextSwitch_OnProposedValueChanged), e);
            }
            catch { }
        }
        /// <summary>
        /// Same queuing as the proposed-value override, but for committed value changes.
        /// </summary>
        public override void ParameterReader_OnValueChanged(IParameterReader<T> sender, T new_value)
        {
            object[] e = new object[] { sender, new_value };
            try
            {
                Control.BeginInvoke(new DelegatePropertyChanged<IParameterReader<T>, T>(ContextSwitch_OnValueChanged), e);
            }
            catch { }
        }
        /// <summary>
        /// Queues minimum changes of a continuous-numeric parameter to
        /// ContextSwitch_OnMinimumChanged.
        /// </summary>
        public override void ParameterReaderContinuousNumeric_OnMinimumChanged(IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            object[] e = new object[] { sender, new_value };
            try
            {
                Control.BeginInvoke(new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(ContextSwitch_OnMinimumChanged), e);
            }
            catch { }
        }
        /// <summary>
        /// Queues maximum changes the same way, to ContextSwitch_OnMaximumChanged.
        /// </summary>
        public override void ParameterReaderContinuousNumeric_OnMaximumChanged(IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            object[] e = new object[] { sender, new_value };
            try
            {
                Control.BeginInvoke(new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(ContextSwitch_OnMaximumChanged), e);
            }
            catch { }
        }
        /// <summary>
        /// Queues the new list of supported values for a discrete parameter.
        /// </summary>
        public override void ParameterReaderDiscrete_OnSupportedValuesChanged(IParameterReaderDiscrete<T> sender, ReadOnlyCollection<T> new_value)
        {
            object[] e = new object[] { sender, new_value };
            try
            {
                Control.BeginInvoke(new DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>>(ContextSwitch_OnSupportedValuesChanged), e);
            }
            catch { }
        }
        /// <summary>
        /// Writability changes arrive with the non-generic IParameterInput as sender, so the
        /// delegate type here has no T in its sender.
        /// </summary>
        public override void ParameterInput_OnIsValueWritableChanged(IParameterInput sender, bool new_value)
        {
            object[] e = new object[] { sender, new_value };
            try
            {
                Control.BeginInvoke(new DelegatePropertyChanged<IParameterInput, bool>(ContextSwitch_OnIsValueWritableChanged), e);
            }
            catch { }
        }
        /// <summary>
        /// Meter updates carry a MeterState rather than a bare value and are queued to
        /// ContextSwitch_OnMeterChanged.
        /// </summary>
        public override void MeterReader_OnValueChanged(IMeterReader<T> sender, MeterState<T> new_value)
        {
            object[] e = new object[] { sender, new_value };
            try
            {
                Control.BeginInvoke(new DelegatePropertyChanged<IMeterReader<T>, MeterState<T>>(ContextSwitch_OnMeterChanged), e);
            }
            catch { }
        }





        /// <summary>
        /// Reached only through BeginInvoke, so it runs on the control's thread and its handlers
        /// can touch the control directly.
        /// </summary>
        protected void ContextSwitch_OnProposedValueChanged(IParameterReader<T> sender, T new_value)
        {
            // The base callback goes first and receives the original parameter as sender; it is
            // skipped when null.
            if (DelegateOnProposedValueChanged != null)
            {
                DelegateOnProposedValueChanged(sender, new_value);
            }
            // Event subscribers run second and get this handler as sender; the null check skips
            // raising when nobody has subscribed.
            if (OnProposedValueChanged != null)
            {
                OnProposedValueChanged(this, new_value);
            }
        }
        /// <summary>
        /// Same order for committed values: base callback first, then OnValueChanged.
        /// </summary>
        protected void ContextSwitch_OnValueChanged(IParameterReader<T> sender, T new_value)
        {
            if (DelegateOnValueChanged != null)
            {
                DelegateOnValueChanged(sender, new_value);
            }
            if (OnValueChanged != null)
            {
                OnValueChanged(this, new_value);
            }
        }
        protected void ContextSwitch_OnMinimumChanged(IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            if (DelegateOnMinimumChanged != null)
            {
                DelegateOnMinimumChanged(sender, new_value);
            }
            if (OnMinimumChanged != null)
            {
                OnMinimumChanged(this, new_value);
            }
        }
        protected void ContextSwitch_OnMaximumChanged(IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            if (DelegateOnMaximumChanged != null)
            {
                DelegateOnMaximumChanged(sender, new_value);
            }
            if (OnMaximumChanged != null)
            {
                OnMaximumChanged(this, new_value);
            }
        }
        protected void ContextSwitch_OnSupportedValuesChanged(IParameterReaderDiscrete<T> sender, ReadOnlyCollection<T> new_value)
        {
            if (DelegateOnSupportedValuesChanged != null)
            {
                DelegateOnSupportedValuesChanged(sender, new_value);
            }
            if (OnSupportedValuesChanged != null)
            {
                OnSupportedValuesChanged(this, new_value);
            }
        }
        /// <summary>
        /// Same two-step dispatch for writability: base callback, then OnIsValueWritableChanged.
        /// </summary>
        protected void ContextSwitch_OnIsValueWritableChanged(IParameterInput sender, bool new_value)
        {
            if (DelegateOnIsValueWritableChanged != null)
            {
                DelegateOnIsValueWritableChanged(sender, new_value);
            }
            if (OnIsValueWritableChanged != null)
            {
                OnIsValueWritableChanged(this, new_value);
            }
        }
        /// <summary>
        /// Meter changes stop at the base callback, since this class declares no meter event.
        /// </summary>
        protected void ContextSwitch_OnMeterChanged(IMeterReader<T> sender, MeterState<T> new_value)
        {
            if (DelegateOnMeterChanged != null)
            {
                DelegateOnMeterChanged(sender, new_value);
            }
        }
    }
}
