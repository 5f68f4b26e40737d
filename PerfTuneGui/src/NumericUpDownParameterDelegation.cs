/*
 * Binds a numeric up-down control to an integer parameter that has a minimum and a maximum. The
 * constructor copies the range before the first value and then hooks ValueChanged, so only later
 * edits are written to Parameter.Value. Service changes to the value, minimum and maximum are
 * copied into the control. Every value update runs with the handler unhooked, so it is not echoed
 * back to the parameter, and errors are shown in a popup dialog rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Intel.GenericParameters;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
  public class NumericUpDownParameterDelegation<PT> :
    InputContinuousNumericParameterDelegation<PT,IPTGNumericUpDown,int>,
    IDisposable
    where PT : IParameterInputContinuousNumeric<int>
  {
    public NumericUpDownParameterDelegation(PerfTuneClient client, PT input, IPTGNumericUpDown control,
      ParameterDelegation<int>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
      base(client,input,control,get_alternate_reps_method)
    {
      try {
        // The range comes first because the control throws when given a Value outside Minimum to
        // Maximum; int converts to decimal without loss.
        Control.NumericUpDown.Minimum = input.Minimum;
        Control.NumericUpDown.Maximum = input.Maximum;
        // The handler is not hooked yet, so this first value is not written back.
        Parameter_OnValueChanged(input,input.ProposedValue);
        m_ControlEventHandler = new EventHandler(NumericUpDown_ValueChanged);
        Control.NumericUpDown.ValueChanged+= m_ControlEventHandler;
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownIntParameterDelegateConstructor,e);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// The user's edit is proposed as the parameter's value.
    /// </summary>
    private void NumericUpDown_ValueChanged(object sender, EventArgs e)
    {
      try {
        // The cast drops any fractional part toward zero, e.g. 2.7 becomes 2, and throws if the
        // decimal is outside the int range.
        Parameter.Value = (int)Control.NumericUpDown.Value;
      } catch (Exception ex) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownIntParameterDelegateValueChanged,ex);
        f.ShowDialog();
      }
    }

    public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
    {
      // CurrentValue shows Parameter.Value; other operations show the proposed value.
      Parameter_OnValueChanged(Parameter,
        operation==IPTGUserControl.ResetControlOperations.CurrentValue ? Parameter.Value : Parameter.ProposedValue);
    }

    protected override void Parameter_OnValueChanged(IParameterReader<int> sender, int new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} NumericUpDownParameterDelegation Service Value Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        if (null!=m_ControlEventHandler) {
          Control.NumericUpDown.ValueChanged -= m_ControlEventHandler;
        }
        // A value outside the current range throws here and is reported in the popup, with the
        // handler not yet re-hooked.
        Control.NumericUpDown.Value = new_value;
        if (null!=m_ControlEventHandler) {
          Control.NumericUpDown.ValueChanged+= m_ControlEventHandler;
        }
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownIntParameterDelegateOnValueChanged,e);
        f.ShowDialog();
      }
    }

    protected override void Parameter_OnMinimumChanged(IParameterReaderContinuousNumeric<int> sender, int new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} NumericUpDownParameterDelegation Service Minimum Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        // Raising the minimum above the current value moves the value up to it; the handler stays
        // hooked, so that move is written to Parameter.Value.
        Control.NumericUpDown.Minimum = new_value;
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownIntParameterDelegateOnMinimumChanged,e);
        f.ShowDialog();
      }
    }

    protected override void Parameter_OnMaximumChanged(IParameterReaderContinuousNumeric<int> sender, int new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} NumericUpDownParameterDelegation Service Maximum Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        // Lowering the maximum below the current value moves the value down in the same way, again
        // reaching the parameter.
        Control.NumericUpDown.Maximum = new_value;
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownIntParameterDelegateOnMaximumChanged,e);
        f.ShowDialog();
      }
    }

    public override void Disconnect()
    {
      try {
        if (null!=m_ControlEventHandler) {
          Control.NumericUpDown.ValueChanged -= m_ControlEventHandler;
          // Clearing the field stops later value updates from re-hooking the handler.
          m_ControlEventHandler = null;
        }
        base.Disconnect();
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownIntParameterDelegateDisconnect,e);
        f.ShowDialog();
      }
    }
  }
}
