/*
 * Binds a numeric up-down control to a float parameter that has a minimum and a maximum. The
 * constructor copies the range into the control before the first value and then hooks
 * ValueChanged, so from then on a user's edit is written to Parameter.Value as a float. Service
 * changes to the value, minimum and maximum are copied into the control as decimals. Value updates
 * run with the handler unhooked and are skipped when the control already holds the same decimal,
 * and errors are shown in a popup dialog rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Intel.GenericParameters;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using PerfTuneGui.Properties;

namespace PerfTuneGui
{
  public class NumericUpDownFloatParameterDelegation<PT> : 
    InputContinuousNumericParameterDelegation<PT,IPTGNumericUpDown,float>,
    IDisposable
    where  PT : IParameterInputContinuousNumeric<float>
  {
    public NumericUpDownFloatParameterDelegation(PerfTuneClient client, PT input, IPTGNumericUpDown control,
      ParameterDelegation<float>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
      base(client,input,control,get_alternate_reps_method)
    {
      try {
        // The range is set before the value because NumericUpDown throws when Value lies outside
        // Minimum to Maximum; the float-to-decimal cast throws for NaN, infinity or magnitudes
        // beyond decimal's range.
        Control.NumericUpDown.Minimum = (decimal)input.Minimum;
        Control.NumericUpDown.Maximum = (decimal)input.Maximum;
        Parameter_OnValueChanged(input,input.ProposedValue);
        m_ControlEventHandler = new EventHandler(NumericUpDown_ValueChanged);
        Control.NumericUpDown.ValueChanged+= m_ControlEventHandler;
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownFloatParameterDelegateConstructor,e);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// The user's edit is proposed as the parameter's value.
    /// </summary>
    private void NumericUpDown_ValueChanged(object sender, EventArgs e)
    {
      try {
        // The decimal is narrowed to float, so digits beyond float precision are rounded.
        Parameter.Value = (float)Control.NumericUpDown.Value;
      } catch (Exception ex) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Properties.Resources.ErrorUpDownFloatParameterDelegateValueChanged,ex);
        f.ShowDialog();
      }
    }

    public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
    {
      // CurrentValue shows Parameter.Value; other operations show the proposed value.
      Parameter_OnValueChanged(Parameter,
        operation==IPTGUserControl.ResetControlOperations.CurrentValue ? Parameter.Value : Parameter.ProposedValue);
    }

    protected override void Parameter_OnValueChanged(IParameterReader<float> sender, float new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} NumericUpDownFloatParameterDelegation Service Value Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        // The comparison uses the same decimal the control would be given, so any change,
        // including one in the fractional part only, is applied to the control.
        if (Control.NumericUpDown.Value!=(decimal)new_value) {
          // The handler is off while Value is set, so the update is not written back to the
          // parameter as a user edit.
          if (null!=m_ControlEventHandler) {
            Control.NumericUpDown.ValueChanged -= m_ControlEventHandler;
          }
          Control.NumericUpDown.Value = (decimal)new_value;
          if (null!=m_ControlEventHandler) {
            Control.NumericUpDown.ValueChanged+= m_ControlEventHandler;
          }
        }
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorUpDownFloatParameterDelegateOnValueChanged,e);
        f.ShowDialog();
      }
    }

    protected override void Parameter_OnMinimumChanged(IParameterReaderContinuousNumeric<float> sender, float new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} NumericUpDownFloatParameterDelegation Service Minimum Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        // A minimum above the current value makes the control raise its value to the new minimum,
        // and one above the maximum lifts the maximum too; the handler stays hooked, so a moved
        // value is written to Parameter.Value.
        Control.NumericUpDown.Minimum = (decimal)new_value;
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorUpDownFloatParameterDelegateOnMinimumChanged,e);
        f.ShowDialog();
      }
    }

    protected override void Parameter_OnMaximumChanged(IParameterReaderContinuousNumeric<float> sender, float new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} NumericUpDownFloatParameterDelegation Service Maximum Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        // A maximum below the current value pulls the value down to it with the handler still
        // hooked, so that move also reaches the parameter.
        Control.NumericUpDown.Maximum = (decimal)new_value;
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorUpDownFloatParameterDelegateOnMaximumChanged,e);
        f.ShowDialog();
      }
    }

    public override void Disconnect()
    {
      try {
        if (null!=m_ControlEventHandler) {
          Control.NumericUpDown.ValueChanged -= m_ControlEventHandler;
          m_ControlEventHandler = null;
        }
        base.Disconnect();
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorUpDownFloatParameterDelegateDisconnect,e);
        f.ShowDialog();
      }
    }

  }
}
