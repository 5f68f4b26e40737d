using System;
using System.Linq;

using System.Windows.Forms;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;

namespace PerfTuneGui
{
    // Define a base class specialized for reading underlying parameters. 
    public abstract class ReaderParameterDelegation<PT,CT,T> : ParameterDelegation<T>
        where PT : IParameterReader<T>
        where CT : System.Windows.Forms.Control
        where T : IComparable
    {
        /// <summary>
        /// Null if construction failed, and Disconnect allows for that.
        /// </summary>
        protected ParameterEventHandlerWinForm<T> m_ParameterEventHandler;
        protected EventHandler m_ControlEventHandler;

        protected PerfTuneClient
            m_Client;

        // Reference to the underlying parameter. Declared readonly so it is
        // only set in the constructor.
        public readonly PT
            Parameter;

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

        /// <summary>
        /// The initializer runs first, and the constructor then overwrites it, as a readonly field
        /// may be assigned there. If the constructor's try block throws before that assignment, the
        /// default remains.
        /// </summary>
        public readonly CT Control = default(CT);

        /// <summary>
        /// Only value and proposed-value handlers are registered. A read-only parameter has no
        /// writability or limits for this class to follow.
        /// </summary>
        public ReaderParameterDelegation(
            PerfTuneClient client, 
            PT input,
            CT control,
            DelegateGetAlternateRepresentations get_alternate_reps_method) : 
            base(get_alternate_reps_method)
        {
            // Failures are shown in a popup and not rethrown, so the object may exist without a
            // handler.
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
                    this.Control);
            }
            #region Catch exceptions in the constructor
            catch (Exception f)
            {
                IPTGPopupMessageBox message_box = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorReaderParameterDelegateConstructor, f);
                message_box.ShowDialog();
            }
            #endregion
        }

        // Dispose this parameter delegate. When this method is called the
        // Parameter and related resources must be disposed and the delegate
        // unhooked from the underlying delegate. From within this 
        // method Disconnect must be called to cleanly detach from the 
        // input parameter interface.
        public override void Dispose()
        {
            // The overridden Disconnect runs here first, before the disposed flag is checked.
            // Exceptions propagate to the caller.
            base.Dispose();
            // The flag is tested and set under the lock so that only one caller proceeds.
            lock (m_Lock)
            {
                if (m_Disposed)
                    return;

                m_Disposed = true;
            }
            Disconnect();
        }

        /// <summary>
        /// Idempotent: the handler is disposed once, then cleared.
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
    }
}
