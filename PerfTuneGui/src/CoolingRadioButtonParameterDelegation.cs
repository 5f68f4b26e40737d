/*
 * Binds a radio button to one cooling choice for one coolable component. The button is checked
 * when the parameter's value compares equal to the stored check value. A click that leaves it
 * checked asks the client's AutoTune acoustics component-cooling service to set the stored cooling
 * type for the stored component, rather than writing Parameter.Value. The constructor stores its
 * settings, shows the proposed value and then hooks Click; Disconnect unhooks and clears the
 * handler. Errors are shown in popup dialogs rather than thrown.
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
  /// Delegate for ManualTune.Controls.CoolingRadioButton based control sets
  /// </summary>
  public class CoolingRadioButtonParameterDelegation<T, PT> :
    InputParameterDelegation<PT, IPTGCoolingRadioButton, T>,
    IDisposable
    where T : IComparable
    where PT : IParameterInput<T>
  {
    private T m_CheckValue;
    private CoolableComponents m_CoolableComponent;
    private CoolingTypes m_CoolingType;

    public CoolingRadioButtonParameterDelegation(PerfTuneClient client, PT input,
      CoolableComponents CoolableComponent, T CheckValue, CoolingTypes CoolingType, IPTGCoolingRadioButton control,
      ParameterDelegation<T>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
      base(client, input, control, get_alternate_reps_method)
    {
      try {
        // The check value must be stored before Parameter_OnValueChanged below compares against
        // it.
        m_CheckValue = CheckValue;
        m_CoolableComponent = CoolableComponent;
        m_CoolingType = CoolingType;
        // The handler is not hooked yet, so showing the proposed value here triggers no cooling
        // request.
        Parameter_OnValueChanged(input, input.ProposedValue);
        m_ControlEventHandler = new EventHandler(m_Button_Click);
        Control.Click += m_ControlEventHandler;
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorCoolingRadioButtonParameterDelegateConstructor, e);
        f.ShowDialog();
      }
    }

    public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
    {
      // CurrentValue shows Parameter.Value; any other operation shows the proposed value.
      Parameter_OnValueChanged(Parameter,
        operation == IPTGUserControl.ResetControlOperations.CurrentValue ? Parameter.Value : Parameter.ProposedValue);
    }

    protected override void Parameter_OnValueChanged(IParameterReader<T> sender, T new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} CoolingRadioButtonParameterDelegation Service Value Changed {2}.", DateTime.Now.ToLongTimeString(), Control.Name, new_value.ToString());
        // Click is unhooked while Checked is set, so the update is not taken as a user's choice.
        if (null != m_ControlEventHandler) {
          Control.Click -= m_ControlEventHandler;
        }
        // Equality is by CompareTo, e.g. a check value of 2 checks the button for a new value of 2
        // and unchecks it for 3.
        Control.Checked = (0 == m_CheckValue.CompareTo(new_value));
        if (null != m_ControlEventHandler) {
          Control.Click += m_ControlEventHandler;
        }
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorCoolingRadioButtonParameterDelegateOnValueChanged, e);
        f.ShowDialog();
      }
    }

    private void m_Button_Click(object sender, EventArgs e)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} CoolingRadioButtonParameterDelegation Control Click {2}.", DateTime.Now.ToLongTimeString(), Control.Name, Control.Checked.ToString());
        // A new control has been checked on the user interface.
        if (Control.Checked) {
          DebugTrace("{0} {1} CoolingRadioButtonParameterDelegation Control Click Assigned.", DateTime.Now.ToLongTimeString(), Control.Name);
          // A click that leaves the button unchecked sends nothing, so only the button being
          // chosen sets a cooling type.
          m_Client.PerfTune.AutoTune.Acoustics.ComponentCooling.SetCoolingType(m_CoolableComponent, m_CoolingType);
        }
      } catch (Exception ex) {
        f = new IPTGPopupMessageBox(Resources.ErrorCoolingRadioButtonParameterDelegateClick, ex);
        f.ShowDialog();
      }
    }

    // Allow termination from one thread without locking
    public override void Disconnect()
    {
      try {
        if (null != m_ControlEventHandler) {
          Control.Click -= m_ControlEventHandler;
          // Clearing the field keeps later value updates from re-hooking the handler.
          m_ControlEventHandler = null;
        }
        base.Disconnect();
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorCoolingRadioButtonParameterDelegateDisconnect, e);
        f.ShowDialog();
      }
    }
  }
}
