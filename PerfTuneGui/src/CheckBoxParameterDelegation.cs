/*
 * Binds a check box to a boolean input parameter in both directions. The constructor shows the
 * proposed value and then hooks Click, so a user's click writes the box's state to
 * Parameter.Value. Service value changes and ResetControl set Checked with the handler unhooked,
 * so these programmatic updates are not taken as user input. Disconnect unhooks and clears the
 * handler, after which value updates no longer re-hook it, and errors in every handler are shown
 * in a popup dialog rather than thrown.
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
  /// Delegate for ManualTune.Controls.CheckBox based control sets
  /// </summary>
  public class CheckBoxParameterDelegation<PT> :
    InputParameterDelegation<PT,IPTGCheckBox,bool>, IDisposable
    where PT : IParameterInput<bool>
  {
    public CheckBoxParameterDelegation(PerfTuneClient client, PT input, IPTGCheckBox control,
      ParameterDelegation<bool>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
      base(client,input,control,get_alternate_reps_method)
    {
      try {
        // Runs before this class assigns its handler, so the first Checked update cannot reach
        // m_CheckBox_Click.
        Parameter_OnValueChanged(input,input.ProposedValue);
        m_ControlEventHandler = new EventHandler(m_CheckBox_Click);
        Control.Click+= m_ControlEventHandler;
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorCheckBoxParameterDelegateConstructor,e);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// The user's click proposes the box's new state as the parameter's value.
    /// </summary>
    private void m_CheckBox_Click(object sender, EventArgs e)
    {
      try {
        // The box's Checked state is read as the click is handled and written as the new value.
        Parameter.Value = Control.Checked;
      } catch (Exception ex) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorCheckBoxParameterDelegateOnClick,ex);
        f.ShowDialog();
      }
    }

    public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
    {
      // CurrentValue shows Parameter.Value; any other operation shows the proposed value.
      Parameter_OnValueChanged(Parameter,
        operation==IPTGUserControl.ResetControlOperations.CurrentValue ? Parameter.Value : Parameter.ProposedValue);
    }

    protected override void Parameter_OnValueChanged(IParameterReader<bool> sender, bool new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} CheckBoxParameterDelegation Service Value Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        // The handler is off Click while Checked changes, so any Click this raises is not written
        // back as a user choice.
        if (null!=m_ControlEventHandler) {
          Control.Click -= m_ControlEventHandler;
        }
        Control.Checked = new_value;
        if (null!=m_ControlEventHandler) {
          Control.Click+= m_ControlEventHandler;
        }
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorCheckBoxParameterDelegateOnValueChanged,e);
        f.ShowDialog();
      }
    }

    // Allow termination from one thread without locking
    public override void Disconnect()
    {
      IPTGPopupMessageBox f;
      try {
        if (null!=m_ControlEventHandler) {
          Control.Click -= m_ControlEventHandler;
          // A null handler also stops Parameter_OnValueChanged from re-hooking it after
          // disconnection.
          m_ControlEventHandler = null;
        }
        base.Disconnect();
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorCheckBoxParameterDelegateDisconnect,e);
        f.ShowDialog();
      }
    }
  }
}
