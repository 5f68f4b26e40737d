using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows.Forms;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;

namespace PerfTuneGui
{
    /// <summary>
    /// Adds the typed alternate-representation support to the untyped base. T must be IComparable
    /// so parameter values of that type can be compared.
    /// </summary>
    public abstract class ParameterDelegation<T> : ParameterDelegation
        where T : IComparable
    {
        // Describe the relationships between alternate (eg. display) 
        // and original values. A delegate is used to invoke a specialized
        // function to supply the alternate representations.
        public delegate IDictionary<T, Object> DelegateGetAlternateRepresentations(
            ReadOnlyCollection<T> original_values);

        /// <summary>
        /// Maps each original parameter value to its alternate form. Nothing in this class fills
        /// it; subclasses are expected to do so.
        /// </summary>
        protected IDictionary<T, Object>
            m_OriginalToAlternate;

        /// <summary>
        /// The reverse lookup of m_OriginalToAlternate. A subclass that fills one map should keep
        /// both consistent, so a value round-trips through both maps.
        /// </summary>
        protected IDictionary<Object, T>
            m_AlternateToOriginal;

        // Represents a delegate that is used to produce the alternate representation
        // for a set of critical values.
        protected DelegateGetAlternateRepresentations
            m_GetAlternateRepresentations;

        /// <summary>
        /// The delegate is stored only and is not invoked here. It may be null, and callers must
        /// allow for that.
        /// </summary>
        protected ParameterDelegation(
            DelegateGetAlternateRepresentations get_alternate_reps_method)
        {
            // The delegate is provided by a subclass that provides a specialized
            // conversion to alternate representation.
            m_GetAlternateRepresentations = get_alternate_reps_method;
        }
    }

    // Define a delegate base class specialized for input parameters. Enhances the
    // general (ie. not type specific) base class.
    public abstract class InputParameterDelegation<PT,CT,T> : ParameterDelegation<T>
        where PT : IParameterInput<T>
        where CT : IPTGUserControl
        where T : IComparable
    {
        /// <summary>
        /// Set only when construction succeeds. If the constructor throws, this stays null, which
        /// Disconnect tolerates.
        /// </summary>
        protected ParameterEventHandlerWinForm<T> m_ParameterEventHandler;
        protected EventHandler m_ControlEventHandler;

        protected PerfTuneClient
            m_Client;

        // Reference to the underlying parameter. Declared readonly so it is
        // only set in the constructor.
        public readonly PT
            Parameter;

        // Reference to the associated control.
        public readonly CT
            Control;

        // Handle a PropertyChanged notification from the underlying parameter.
        protected abstract void 
            Parameter_OnValueChanged(
                IParameterReader<T> sender, 
                T new_value);

        /// <summary>
        /// Binds the parameter to the control by registering handlers for value and writability
        /// changes. No handler is registered for proposed values, so null is passed in that slot.
        /// </summary>
        public InputParameterDelegation(
            PerfTuneClient client, 
            PT input,
            CT control,
            DelegateGetAlternateRepresentations get_alternate_reps_method) : 
            base(get_alternate_reps_method)
        {
            // Any failure is reported in a popup and not rethrown. The object can therefore exist
            // with Parameter or Control set but with no event handler.
            try
            {
                // The readonly fields can only be assigned here, so they are set before they are
                // passed to the event handler below.
                this.Parameter = input;
                m_Client = client;
                this.Control = control;

                // Connect to the Parameter
                m_ParameterEventHandler = new ParameterEventHandlerWinForm<T>(
                    client,
                    this.Parameter,
                    new DelegatePropertyChanged<IParameterReader<T>, T>(
                        this.Parameter_OnValueChanged),
                    null, 
                    new DelegatePropertyChanged<IParameterInput, Boolean>(
                        this.Parameter_OnIsValueWritableChanged),
                    this.Control);
            }

            #region Catch exceptions in the constructor
            catch (Exception f)
            {
                // ShowDialog blocks the caller until the user dismisses the popup, so construction
                // does not return until then.
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputParameterDelegateConstructor, f);
                message_box.ShowDialog();
            }
            #endregion
        }

#region Handle parameter value changed notifications from the underlying parameter interface

        /// <summary>
        /// Mirrors the parameter's writability onto the control. A parameter that cannot be written
        /// leaves its control disabled.
        /// </summary>
        protected virtual void
            Parameter_OnIsValueWritableChanged(
                IParameterInput sender,
                Boolean new_value)
        {
            try
            {
                // DebugTrace does nothing, but its arguments are still evaluated. A null Control
                // therefore throws here and lands in the catch.
                this.DebugTrace("{0} {1} InputParameterDelegation Is Value Writable Changed {2}.", DateTime.Now.ToLongTimeString(), this.Control.Name, new_value.ToString());

                this.Control.Enabled = new_value;
            }
            #region Catch exceptions in the property chaged handler
            catch (Exception e)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputParameterDelegateIsWriteableChanged, e);
                message_box.ShowDialog();
            }
            #endregion
        }
#endregion

#region Dispose and Disconnect from this object 

        // Dispose this parameter binding. When this method is called the
        // Parameter and related resources must be disposed and the binding
        // unhooked from the underlying delegate. From within this 
        // method Disconnect must be called to cleanly detach from the 
        // input parameter interface.
        public override void Dispose()
        {
            // Unlike the sibling classes, this Dispose reports its failures in a popup instead of
            // letting them propagate.
            try
            {
                // base.Dispose calls the virtual Disconnect, which runs this class's override. The
                // event handler is therefore released before the disposed flag is examined.
                base.Dispose();
                // Only the check-and-set of the flag is done under the lock. That way, just one
                // caller gets past it even if Dispose is called concurrently or repeatedly.
                lock (m_Lock)
                {
                    if (m_Disposed)
                        return;

                    m_Disposed = true;
                }
                // Reached once per instance. The handler was already released by base.Dispose, so
                // the null check in Disconnect makes this call a no-op for the handler.
                Disconnect();
            }
            #region Catch exceptions in the Dispose
            catch (Exception e)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputParameterDelegateDispose, e);
                message_box.ShowDialog();
            }
            #endregion
        }

        /// <summary>
        /// Safe to call more than once: the handler is disposed only while non-null and is then
        /// cleared.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                base.Disconnect();
                if (m_ParameterEventHandler != null)
                {
                    // Disposing the handler is what stops further callbacks into this object.
                    m_ParameterEventHandler.Dispose();
                    // Clearing the field ensures a second Disconnect does not dispose the same
                    // handler twice.
                    m_ParameterEventHandler = null;
                }

            }
            #region Catch exceptions in the Disconnect
            catch (Exception e)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputParameterDelegateDisconnect, e);
                message_box.ShowDialog();
            }
            #endregion
        }
#endregion
    }

    // Define a delegate base class specialized for input continuous numeric parameters.
    // Subclasses further specialise for whole or fractional values.
    public abstract class InputContinuousNumericParameterDelegation<PT,CT,T> : ParameterDelegation<T>
        where PT : IParameterInputContinuousNumeric<T>
        where CT : System.Windows.Forms.Control
        where T : IComparable
    {
        /// <summary>
        /// Stays null if the constructor fails, and Disconnect checks for that.
        /// </summary>
        protected ParameterEventHandlerWinForm<T> m_ParameterEventHandler;
        protected EventHandler m_ControlEventHandler;

        protected PerfTuneClient
            m_Client;

        // Reference to the underlying parameter. Declared readonly so it is
        // only set in the constructor.
        public readonly PT
            Parameter;

        // Reference to the associated control.
        public readonly CT
            Control;

        // Handle a PropertyChanged notification for the Custom Value property
        // from the underlying parameter.
        protected abstract void 
            Parameter_OnValueChanged(
                IParameterReader<T> sender, 
                T new_value);

        // Handle a PropertyChanged notification for the LowLimit property
        // from the underlying parameter.
        protected abstract void 
            Parameter_OnMinimumChanged(
                IParameterReaderContinuousNumeric<T> sender, 
                T new_value);

        // Handle a PropertyChanged notification for the HighLimit property
        // from the underlying parameter.
        protected abstract void 
            Parameter_OnMaximumChanged(
                IParameterReaderContinuousNumeric<T> sender,
                T new_value);

        /// <summary>
        /// In addition to the value and writability handlers, this registers handlers for the low
        /// and high limits so the control's range can follow the parameter.
        /// </summary>
        public InputContinuousNumericParameterDelegation(
            PerfTuneClient client, 
            PT input,
            CT control,
            DelegateGetAlternateRepresentations get_alternate_reps_method) : 
            base(get_alternate_reps_method)
        {
            // Errors are shown in a popup and swallowed, so an instance may be left without a
            // registered handler.
            try
            {
                this.Parameter = input;
                m_Client = client;
                this.Control = control;

                // Connect to the Parameter
                m_ParameterEventHandler = new ParameterEventHandlerWinForm<T>(
                    client,
                    this.Parameter,
                    new DelegatePropertyChanged<IParameterReader<T>, T>(
                        this.Parameter_OnValueChanged),
                    null, 
                    new DelegatePropertyChanged<IParameterInput, Boolean>(
                        this.Parameter_OnIsValueWritableChanged),
                    new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(
                        this.Parameter_OnMinimumChanged),
                    new DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T>(
                        this.Parameter_OnMaximumChanged),
                    this.Control);
            }

            #region Catch exceptions in the constructor
            catch (Exception e)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputContinuousParameterDelegateConstructor, e);
                message_box.ShowDialog();
            }
            #endregion
        }

#region Handle parameter value changed notifications from the underlying parameter interface

        /// <summary>
        /// Enables or disables the control to match whether the parameter can currently be written.
        /// </summary>
        protected virtual void
            Parameter_OnIsValueWritableChanged(
                IParameterInput sender,
                Boolean new_value)
        {
            try
            {
                // The arguments are evaluated even though DebugTrace is empty, and Control.Name
                // throws if Control is null.
                this.DebugTrace("{0} {1} InputContinuousNumericParameterDelegation Is Value Writable Changed {2}.", DateTime.Now.ToLongTimeString(), this.Control.Name, new_value.ToString());

                this.Control.Enabled = new_value;
            }
            #region Catch exceptions in the property chaged handler
            catch (Exception e)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputContinuousParameterDelegateIsWriteableChanged, e);
                message_box.ShowDialog();
            }
            #endregion
        }
#endregion

#region Dispose and Disconnect from this object 

        // Dispose this parameter delegate. When this method is called the
        // Parameter and related resources must be disposed and the delegate
        // unhooked from the underlying delegate. From within this 
        // method Disconnect must be called to cleanly detach from the 
        // input parameter interface.
        public override void Dispose()
        {
            // This runs the overridden Disconnect before the flag check below. Exceptions here are
            // not caught and reach the caller.
            base.Dispose();
            // The lock guards only the flag, so Disconnect itself runs outside the lock.
            lock (m_Lock)
            {
                if (m_Disposed)
                    return;

                m_Disposed = true;
            }
            Disconnect();
        }

        /// <summary>
        /// Idempotent, because the handler is nulled after disposal.
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();
            if (m_ParameterEventHandler != null)
            {
                m_ParameterEventHandler.Dispose();
                m_ParameterEventHandler = null;
            }

        }
#endregion
    }

    // Define a delegate base class specialized for input discrete 
    // parameters. Adds a mapping of original 
    // (as provided by the underlying parameter) to alternate 
    // (as desired by the control) values. Such mapping is especially
    // useful in the case of non-string enumerated types. Subclasses 
    // should further specialise based on the type of control.
    public abstract class InputDiscreteParameterDelegation<PT,CT,T> : ParameterDelegation<T>
        where PT : IParameterInputDiscrete<T>
        where CT : System.Windows.Forms.Control
        where T : IComparable
    {
        /// <summary>
        /// Null when construction failed, and the null check in Disconnect covers that case.
        /// </summary>
        protected ParameterEventHandlerWinForm<T> m_ParameterEventHandler;
        protected EventHandler m_ControlEventHandler;

        protected PerfTuneClient
            m_Client;

        // Reference to the underlying parameter. Declared readonly so it is
        // only set in the constructor.
        public readonly PT
            Parameter;

        // Reference to the associated control.
        public readonly CT
            Control;

        // Handle a PropertyChanged notification from the underlying parameter.
        protected abstract void 
            Parameter_OnValueChanged(
                IParameterReader<T> sender, 
                T new_value);

        // Handle a ProposedValueChanged notification from the underlying 
        // parameter.
        protected abstract void 
            Parameter_OnProposedValueChanged(
                IParameterReader<T> sender, 
                T new_value);

        // Handle a PropertyChanged notification from the underlying parameter.
        protected abstract void 
            Parameter_OnSupportedValuesChanged(
                IParameterReaderDiscrete<T> sender, 
                ReadOnlyCollection<T> new_value);

        /// <summary>
        /// Registers handlers for value, proposed value, writability and the supported-value list.
        /// This lets the control's choices track the parameter's discrete set.
        /// </summary>
        public InputDiscreteParameterDelegation(
            PerfTuneClient client,
            PT input,
            CT control,
            DelegateGetAlternateRepresentations get_alternate_reps_method) : 
            base(get_alternate_reps_method)
        {
            // A failure here leaves the instance unbound, and the error is reported only through
            // the popup.
            try
            {
                this.Parameter = input;
                m_Client = client;
                this.Control = control;

                // Connect to the Parameter
                m_ParameterEventHandler = new ParameterEventHandlerWinForm<T>(
                    client,
                    this.Parameter,
                    new DelegatePropertyChanged<IParameterReader<T>, T>(
                        this.Parameter_OnValueChanged),
                    new DelegatePropertyChanged<IParameterReader<T>, T>(
                        this.Parameter_OnProposedValueChanged),
                    new DelegatePropertyChanged<IParameterInput, Boolean>(
                        this.Parameter_OnIsValueWritableChanged),
                    new DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>>(
                        this.Parameter_OnSupportedValuesChanged),
                    this.Control);
            }
            #region Catch exceptions in the constructor
            catch (Exception e)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputDiscreteParameterDelegateConstructor, e);
                message_box.ShowDialog();
            }
            #endregion
        }

#region Handle parameter value changed notifications from the underlying parameter interface

        /// <summary>
        /// Enables or disables the control to match whether the parameter is writable.
        /// </summary>
        protected virtual void
            Parameter_OnIsValueWritableChanged(
                IParameterInput sender,
                Boolean new_value)
        {
            try
            {
                // Arguments are evaluated before the empty DebugTrace runs, and a null Control
                // throws here.
                this.DebugTrace("{0} {1} InputDiscreteParameterDelegation Is Value Writable Changed {2}.", DateTime.Now.ToLongTimeString(), this.Control.Name, new_value.ToString());

                this.Control.Enabled = new_value;
            }
            #region Catch exceptions in the property chaged handler
            catch (Exception e)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorInputDiscreteParameterDelegateIsWriteableChanged, e);
                message_box.ShowDialog();
            }
            #endregion
        }
#endregion

#region Dispose and Disconnect from this object 

        // Dispose this parameter delegate. When this method is called the
        // Parameter and related resources must be disposed and the delegate
        // unhooked from the underlying delegate. From within this 
        // method Disconnect must be called to cleanly detach from the 
        // input parameter interface.
        public override void Dispose()
        {
            // Disconnect has already run once through base.Dispose. Exceptions are not caught in
            // this Dispose.
            base.Dispose();
            // Ensures the code after the flag check runs at most once per instance.
            lock (m_Lock)
            {
                if (m_Disposed)
                    return;

                m_Disposed = true;
            }
            Disconnect();
        }

        /// <summary>
        /// Repeated calls are harmless because the handler is cleared after disposal.
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();
            if (m_ParameterEventHandler != null)
            {
                m_ParameterEventHandler.Dispose();
                m_ParameterEventHandler = null;
            }

        }
#endregion
    }
}
