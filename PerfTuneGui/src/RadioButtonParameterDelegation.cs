/*
 * Binds a radio button to one value of a parameter. The button is checked when the parameter's
 * value compares equal to the stored check value, and choosing it writes that check value to
 * Parameter.Value. The constructor stores the check value before the first display update, which
 * compares against it, then hooks the handler to Control.Button.Click. Value changes and
 * ResetControl set Checked with the handler taken off Control.Click and put back afterwards, and
 * errors are shown in popup dialogs rather than thrown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Intel.GenericParameters;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using PerfTuneGui.Properties;

namespace PerfTuneGui
{
  /// <summary>
  /// Delegate for ManualTune.Controls.RadioButton based control sets
  /// </summary>
  public class RadioButtonParameterDelegation<T,PT> :
    InputParameterDelegation<PT,IPTGRadioButton,T>,
    IDisposable
    where T : IComparable
    where PT : IParameterInput<T>
  {
    private T m_CheckValue;
    protected WinFormContextSwitcher<IParameterReader<T>,T> m_CsProposedValue;

    public RadioButtonParameterDelegation(PerfTuneClient client, PT input, T CheckValue, IPTGRadioButton control,
      ParameterDelegation<T>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
      base(client,input,control,get_alternate_reps_method)
    {
      try {
        m_CheckValue = CheckValue;
        // The proposed value is shown before the handler exists, so the initial Checked setting
        // writes nothing.
        Parameter_OnValueChanged(input,input.ProposedValue);
        m_ControlEventHandler = new EventHandler(m_Button_Click);
        Control.Button.Click+= m_ControlEventHandler;
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorRadioButtonParameterDelegateConstructor,e);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// Choosing this button proposes the value it stands for.
    /// </summary>
    private void m_Button_Click(object sender, EventArgs e)
    {
      try {
        // Writes the fixed check value, so choosing an already chosen button proposes the same
        // value again.
        Parameter.Value = m_CheckValue;
      } catch (Exception ex) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorRadioButtonParameterDelegateOnClick,ex);
        f.ShowDialog();
      }
    }

    public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
    {
      // CurrentValue shows Parameter.Value; other operations show the proposed value.
      Parameter_OnValueChanged(Parameter,
        operation==IPTGUserControl.ResetControlOperations.CurrentValue ? Parameter.Value : Parameter.ProposedValue);
    }

    protected override void Parameter_OnValueChanged(IParameterReader<T> sender, T new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} RadioButtonParameterDelegation Service Value Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        if (null!=m_ControlEventHandler) {
          Control.Click -= m_ControlEventHandler;
        }
        // For example, a check value of 2 checks the button for a value of 2 and unchecks it for
        // 3.
        Control.Checked = 0==m_CheckValue.CompareTo(new_value);
        if (null!=m_ControlEventHandler) {
          Control.Click+= m_ControlEventHandler;
        }
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorRadioButtonParameterDelegateOnValueChanged,e);
        f.ShowDialog();
      }
    }

    // Allow termination from one thread without locking
    public override void Disconnect()
    {
      IPTGPopupMessageBox f;
      try {
        if (null!=m_ControlEventHandler) {
          // Unhooks from Control.Button.Click and from Control.Click, where value updates re-hook it.
          Control.Button.Click -= m_ControlEventHandler;
          Control.Click -= m_ControlEventHandler;
          // Clearing the field stops later value updates from re-hooking the handler.
          m_ControlEventHandler = null;
        }
        base.Disconnect();
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorRadioButtonParameterDelegateDisconnect,e);
        f.ShowDialog();
      }
    }
  }
}
