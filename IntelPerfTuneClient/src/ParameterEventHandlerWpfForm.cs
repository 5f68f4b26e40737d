using System;

using System.Windows.Controls;
using System.Windows.Threading;

using System.Collections.ObjectModel;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

using Intel.PerfTune.Public;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// Context-switch parameter event handler class, for WPF controls
    /// </summary>
    /// <typeparam name="T">Type of data the parameter</typeparam>
    /// <para>
    /// Context Switching (marshaling callbacks into the WPF dispatcher): the WPF control's
    /// Control.Dispatcher.BeginInvoke() is what is required from specialized classes.
    /// </para> 
    public class ParameterEventHandlerWpfForm<T> : ParameterEventHandler<T> where T : IComparable
    {
        public delegate void DelegateIsValueWritableChanged(ParameterEventHandlerWpfForm<T> sender, bool is_writable);

        public event DelegateIsValueWritableChanged OnIsValueWritableChanged;
        protected DelegateIsValueWritableChanged m_WritableCallbackReference;


        public delegate void DelegateValueChanged(ParameterEventHandlerWpfForm<T> sender, T new_value);

        public event DelegateValueChanged OnValueChanged;
        public event DelegateValueChanged OnProposedValueChanged;

        protected DelegateValueChanged m_ValueCallbackReference;


        public delegate void DelegateMaximumChanged(ParameterEventHandlerWpfForm<T> sender, T new_value );
        public event DelegateMaximumChanged OnMaximumChanged;

        public delegate void DelegateMinimumChanged(ParameterEventHandlerWpfForm<T> sender, T new_value );
        public event DelegateMinimumChanged OnMinimumChanged;

        public delegate void DelegateSupportedValuesChanged(
            ParameterEventHandlerWpfForm<T> sender, 
            ReadOnlyCollection<T> new_value );
        
        public event DelegateSupportedValuesChanged OnSupportedValuesChanged;

        protected System.Windows.Controls.Control myControl;

        #region Constructors

        /// <summary>
        /// Every constructor rejects a null control, because each callback override later
        /// dereferences myControl to reach its dispatcher. The base constructor has already run by
        /// the time this check throws.
        /// </summary>
        public ParameterEventHandlerWpfForm(
            PerfTuneClient client,
            Intel.GenericParameters.ReadOnly.IParameterReader<T> parameter,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                T
            > value_change_callback,
            System.Windows.Controls.Control control 
        )
            : base(client, parameter, value_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.myControl = control;
        }


        public ParameterEventHandlerWpfForm(
            PerfTuneClient client,
            Intel.GenericParameters.Input.IParameterInputContinuousNumeric<T> parameter,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                T
            > value_change_callback,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                T
            > proposedvalue_change_callback,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                 Intel.GenericParameters.Input.IParameterInput,
                bool
            > iswritable_change_callback,

            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T>,
                T
            > minimum_change_callback,

            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T>,
                T
            > maximum_change_callback,
            System.Windows.Controls.Control control
             )
            : base(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback, minimum_change_callback, maximum_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.myControl = control;
        }


        public ParameterEventHandlerWpfForm(
            PerfTuneClient client,
            Intel.GenericParameters.Input.IParameterInputDiscrete<T> parameter,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                T
            > value_change_callback,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                 Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                 T
             > proposedvalue_change_callback,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                 Intel.GenericParameters.Input.IParameterInput,
                bool
            > iswritable_change_callback,

            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<T>,
                ReadOnlyCollection<T>
            > supported_values_change_callback,

            System.Windows.Controls.Control control
        )
            : base(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback, supported_values_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.myControl = control;
        }

        /// <summary>
        /// This overload passes null callbacks to the base. It subscribes the given handlers to
        /// this class's own events instead, so they receive this wrapper as sender rather than the
        /// underlying parameter.
        /// </summary>
        public ParameterEventHandlerWpfForm(
            PerfTuneClient client,
            Intel.GenericParameters.Input.IParameterInput<T> parameter,
            DelegateValueChanged value_change_callback,
            DelegateIsValueWritableChanged iswritable_change_callback,
            System.Windows.Controls.Control control
        )
            : base(client, parameter, null, null)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.myControl = control;

            // A null handler is skipped so that no empty subscription is added. With both handlers
            // null, no subscriber gets a value or writability change.
            if (value_change_callback != null)
            {
                OnValueChanged += value_change_callback;
            }

            if (iswritable_change_callback != null)
            {
                OnIsValueWritableChanged += iswritable_change_callback;
            }
        }

        /// <summary>
        /// Constructor used for General Input parameters
        /// </summary>
        /// <para>
        /// This overload of the constructor is intended for general input parameters, when the Input interface is 
        /// made-up from a string
        /// </para>
        public ParameterEventHandlerWpfForm(
            PerfTuneClient client,
            Intel.GenericParameters.Input.IParameterInput<T> parameter,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                 Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                 T
             > value_change_callback,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                 Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                 T
             > proposedvalue_change_callback,
            Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<
                 Intel.GenericParameters.Input.IParameterInput,
                bool
            > iswritable_change_callback,
            System.Windows.Controls.Control control
        )
            : base(client, parameter, value_change_callback, proposedvalue_change_callback, iswritable_change_callback)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.myControl = control;
        }

        /// <summary>
        /// Meter overload. Meter updates are forwarded only through the base meter delegate, since
        /// this class declares no meter event of its own.
        /// </summary>
        public ParameterEventHandlerWpfForm(
            PerfTuneClient client,
            Intel.PerfTune.Public.IMeterReader<T> meter,
            DelegatePropertyChanged
            <
                 IMeterReader<T>,
                 MeterState<T>
            >
            meterchanged_callback,
            System.Windows.Controls.Control control
            )
            : base(
            client,
            meter,
            meterchanged_callback
            )
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.myControl = control;
        }

        #endregion



        #region Callback processors of the underlying Parameter Input Interfaces


        #region Core Overloads
        /// <summary>
        /// The underlying parameter was changed
        /// </summary>
        public override void ParameterReader_OnValueChanged(Intel.GenericParameters.ReadOnly.IParameterReader<T> sender, T new_value)
        {
            //Catch all exceptions of the WinformForm,
            //whenever application is in the middle of the closing process
            //and the callbacks from old underlying parameters are comming too late (not synchronized)

            try
            {
                //using Dispatcher.BeginInvoke is the Context-Switch into the gui thread
                //dispatcher owned by the current Form (or Control)

                this.myControl.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DelegatePropertyChanged<
                    Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                    T
                    >(ContextSwitch_OnValueChanged), sender, new_value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The same pattern as the value callback. The notification is queued on the control's
        /// dispatcher at Normal priority and the caller returns without waiting for the handlers to
        /// run.
        /// </summary>
        public override void ParameterReader_OnProposedValueChanged(Intel.GenericParameters.ReadOnly.IParameterReader<T> sender, T new_value)
        {
            //Catch all exceptions of the WinformForm,
            //whenever application is in the middle of the closing process
            //and the callbacks from old underlying parameters are comming too late (not synchronized)

            try
            {
                //using Dispatcher.BeginInvoke is the Context-Switch into the gui thread
                //dispatcher owned by the current Form (or Control)

                this.myControl.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DelegatePropertyChanged<
                        Intel.GenericParameters.ReadOnly.IParameterReader<T>,
                        T
                        >(ContextSwitch_OnProposedValueChanged), sender, new_value);
            }
            catch
            {
            }
        }

        #endregion


        #region Continuous Overloads

        /// <summary>
        /// Queued to the UI thread like the other callbacks. Queuing at one priority keeps
        /// notifications in arrival order, so a minimum change queued before a maximum change is
        /// handled first.
        /// </summary>
        public override void ParameterReaderContinuousNumeric_OnMinimumChanged(Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            //Catch all exceptions of the WinformForm,
            //whenever application is in the middle of the closing process
            //and the callbacks from old underlying parameters are comming too late (not synchronized)

            try
            {
                //using Dispatcher.BeginInvoke is the Context-Switch into the gui thread
                //dispatcher owned by the current Form (or Control)

                this.myControl.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DelegatePropertyChanged<
                        Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T>,
                        T
                        >(ContextSwitch_OnMinimumChanged), sender, new_value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The maximum is forwarded the same way as the minimum. Handlers on the UI thread see the
        /// value that was passed here, even if the parameter has changed again before the
        /// dispatcher runs.
        /// </summary>
        public override void ParameterReaderContinuousNumeric_OnMaximumChanged(Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T> sender, T new_value)
        {
            //Catch all exceptions of the WinformForm,
            //whenever application is in the middle of the closing process
            //and the callbacks from old underlying parameters are comming too late (not synchronized)

            try
            {
                //using Dispatcher.BeginInvoke is the Context-Switch into the gui thread
                //dispatcher owned by the current Form (or Control)

                this.myControl.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DelegatePropertyChanged<
                        Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T>,
                        T
                        >(ContextSwitch_OnMaximumChanged), sender, new_value);
            }
            catch
            {
            }
        }
        #endregion

        #region Discrete Overloads

        /// <summary>
        /// The supported-values collection is passed through as the same reference. The UI-thread
        /// handler sees whatever collection the sender supplied at notification time.
        /// </summary>
        public override void ParameterReaderDiscrete_OnSupportedValuesChanged(
            Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<T> sender,
            ReadOnlyCollection<T> new_value)
        {
            //Catch all exceptions of the WinformForm,
            //whenever application is in the middle of the closing process
            //and the callbacks from old underlying parameters are comming too late (not synchronized)

            try
            {
                //using Dispatcher.BeginInvoke is the Context-Switch into the gui thread
                //dispatcher owned by the current Form (or Control)

                this.myControl.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DelegatePropertyChanged<
                        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<T>,
                        ReadOnlyCollection<T>
                        >(ContextSwitch_OnSupportedValuesChanged), sender, new_value);
            }
            catch
            {
            }
        }

        #endregion


        #region IsValueWritable Overloads
        /// <summary>
        /// Writability changes are queued to the dispatcher like values. The empty catch means a
        /// failure to queue, for example when myControl is already null after Dispose, drops this
        /// notification silently.
        /// </summary>
        public override void ParameterInput_OnIsValueWritableChanged(Intel.GenericParameters.Input.IParameterInput sender, bool new_value)
        {
            //Catch all exceptions of the WinformForm,
            //whenever application is in the middle of the closing process
            //and the callbacks from old underlying parameters are comming too late (not synchronized)

            try
            {
                //using Dispatcher.BeginInvoke is the Context-Switch into the gui thread
                //dispatcher owned by the current Form (or Control)

                this.myControl.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DelegatePropertyChanged<
                        Intel.GenericParameters.Input.IParameterInput,
                        bool
                        >(ContextSwitch_OnIsValueWritableChanged), sender, new_value);
            }
            catch
            {
            }
        }

        #endregion

        #region Meter Overloads
        /// <summary>
        /// The underlying meter was changed
        /// </summary>
        public override void MeterReader_OnValueChanged(Intel.PerfTune.Public.IMeterReader<T> sender, Intel.PerfTune.Public.MeterState<T> new_value)
        {
            //Catch all exceptions of the AppControl,
            //whenever application is in the middle of the closing process
            //and the callbacks from old underlying parameters are comming too late 
            //(not synchronized)

            try
            {
                //using Dispatcher.BeginInvoke is the Context-Switch into the gui thread
                //dispatcher owned by the current Form (or Control)

                this.myControl.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new DelegatePropertyChanged
                    <
                        IMeterReader<T>,
                        MeterState<T>
                    >(ContextSwitch_OnMeterChanged),
                    sender,
                    new_value
                );
            }
            catch
            {
            }
        }
        #endregion

        #endregion

        #region Context Switching Methods

        /// <summary>
        /// Runs on the control's dispatcher thread. The base delegate, which carries the underlying
        /// parameter as sender, is raised first. This class's event, which carries this wrapper as
        /// sender, is raised second, so subscribers of the two see that order.
        /// </summary>
        protected void ContextSwitch_OnValueChanged(
            Intel.GenericParameters.ReadOnly.IParameterReader<T> sender,
            T new_value)
        {
            //Raise event for the overload with single parameter only...

            if (DelegateOnValueChanged != null)
            {
                // An exception thrown here propagates on the dispatcher thread and prevents the
                // second event from being raised.
                DelegateOnValueChanged(sender, new_value);
            }

            //...and this event 

            if (OnValueChanged != null)
            {
                // This class's event reports this wrapper as sender, not the parameter that raised
                // the change.
                OnValueChanged(this, new_value);
            }
        }

        /// <summary>
        /// Same two-step order as the value change: first the base delegate, then this class's
        /// event.
        /// </summary>
        protected void ContextSwitch_OnProposedValueChanged(
            Intel.GenericParameters.ReadOnly.IParameterReader<T> sender,
            T new_value)
        {
            //Raise event for the overload with single parameter only...

            if (DelegateOnProposedValueChanged != null)
            {
                DelegateOnProposedValueChanged(sender, new_value);
            }

            // Raised only after the base delegate has returned.
            if (OnProposedValueChanged != null)
            {
                OnProposedValueChanged(this, new_value);
            }
        }


        /// <summary>
        /// Base delegate first, then this class's event with this wrapper as sender.
        /// </summary>
        protected void ContextSwitch_OnMinimumChanged(
            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T> sender,
            T new_value)
        {
            //Raise event for the overload with single parameter only...

            if (DelegateOnMinimumChanged != null)
            {
                DelegateOnMinimumChanged(sender, new_value);
            }

            if (OnMinimumChanged != null)
            {
                OnMinimumChanged(this, new_value);
            }
        }

        /// <summary>
        /// Same ordering as the minimum handler.
        /// </summary>
        protected void ContextSwitch_OnMaximumChanged(
            Intel.GenericParameters.ReadOnly.IParameterReaderContinuousNumeric<T> sender,
            T new_value)
        {
            //Raise event for the overload with single parameter only...

            if (DelegateOnMaximumChanged != null)
            {
                DelegateOnMaximumChanged(sender, new_value);
            }

            if (OnMaximumChanged != null)
            {
                OnMaximumChanged(this, new_value);
            }
        }


        /// <summary>
        /// Raised on the UI thread. The collection is handed to both subscriber lists unchanged.
        /// </summary>
        protected void ContextSwitch_OnSupportedValuesChanged(
            IParameterReaderDiscrete<T> sender,
            ReadOnlyCollection<T> new_value)
        {
            //Raise event for the overload with single parameter only...

            if (DelegateOnSupportedValuesChanged != null)
            {
                DelegateOnSupportedValuesChanged(sender, new_value);
            }

            //...and this event 

            if (OnSupportedValuesChanged != null)
            {
                OnSupportedValuesChanged(this, new_value);
            }
        }

        /// <summary>
        /// The base delegate receives the non-generic input sender. This class's event receives
        /// this wrapper instead.
        /// </summary>
        protected void ContextSwitch_OnIsValueWritableChanged(
            IParameterInput sender,
            bool new_value)
        {
            //Raise event for the overload with single parameter only...

            if (DelegateOnIsValueWritableChanged != null)
            {
                DelegateOnIsValueWritableChanged(sender, new_value);
            }

            //...and this event 

            if (OnIsValueWritableChanged != null)
            {
                OnIsValueWritableChanged(this, new_value);
            }
        }

        /// <summary>
        /// Only the base meter delegate exists, so meter changes reach subscribers through
        /// DelegateOnMeterChanged alone.
        /// </summary>
        protected void ContextSwitch_OnMeterChanged(
            Intel.PerfTune.Public.IMeterReader<T> sender,
            Intel.PerfTune.Public.MeterState<T> new_value)
        {
            //Raise event for the overload with single parameter only...

            if (DelegateOnMeterChanged != null)
            {
                DelegateOnMeterChanged(sender, new_value);
            }

        }

        #endregion


        #region Disposable interface

        /// <summary>
        /// Runs under SyncRoot so that concurrent Dispose calls do one teardown. A second call
        /// returns early and does not reach base.Dispose again.
        /// </summary>
        public override void Dispose()
        {
            lock (SyncRoot)
            {
                // The early return exits the whole method, so base.Dispose is only called by the
                // first Dispose.
                if (m_IsDisposed)
                {
                    return;
                }

                if (m_Client != null)
                {
                    // Unsubscribing is attempted only while the client reports it is connected.
                    // Any exception here is swallowed so that base.Dispose still runs.
                    try
                    {
                        if (OnValueChanged != null && m_Client.IsConnected && m_ValueCallbackReference != null)
                        {
                            this.OnValueChanged -= m_ValueCallbackReference;
                            m_ValueCallbackReference = null;
                        }

                        if (OnIsValueWritableChanged != null && m_Client.IsConnected && m_WritableCallbackReference != null)
                        {
                            ParameterInput.OnIsValueWritableChanged -= new DelegatePropertyChanged<IParameterInput, bool>(ParameterInput_OnIsValueWritableChanged);
                            m_WritableCallbackReference = null;
                        }

                        // After this, callbacks that still arrive fail to queue on the dispatcher.
                        // The catch in each override drops them.
                        this.myControl = null;
                    }
                    catch
                    {
                    }
                }
            }

            // Called outside the lock, after this class's own teardown.
            base.Dispose();
        }
        #endregion
    }
}
