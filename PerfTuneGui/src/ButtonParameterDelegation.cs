/*
 * Binds a two-state button to a boolean input parameter and labels the button with one of two
 * texts for its state. The constructor stores both labels, labels the button from the current
 * value and hooks the click handler. A click writes the negation of the proposed value, and
 * service value changes set Checked and the label. Disconnect unhooks the handler before the base
 * class disconnects, and every handler shows any exception in a popup dialog instead of letting it
 * propagate.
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
  public partial class ButtonParameterDelegation<PT> :
    InputParameterDelegation<PT,IPTGButton,bool>, IDisposable
    where PT : IParameterInput<bool>
  {
    private string m_OffLabelText;
    private string m_OnLabelText;

    public ButtonParameterDelegation(PerfTuneClient client,
      string OffLabelText, string OnLabelText,
      PT input, IPTGButton control, 
      ParameterDelegation<bool>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
      base(client,input,control, get_alternate_reps_method)
    {
      IPTGPopupMessageBox f;
      try {
        m_OffLabelText = OffLabelText;
        m_OnLabelText = OnLabelText;
        Control.Text = input.Value ? OnLabelText : OffLabelText;
        // A handler already present when this body runs is unhooked first, so Click never holds it
        // twice.
        if (null==m_ControlEventHandler) {
          m_ControlEventHandler = new EventHandler(m_Button_Click);
        } else {
          Control.Click -= m_ControlEventHandler;
        }
        Control.Click+= m_ControlEventHandler;
        // The button starts unchecked even when the label shows the on text; only
        // Parameter_OnValueChanged sets Checked from a value.
        Control.Checked = false;
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorButtonParameterDelegateConstructor,e);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// The user's click proposes the opposite of the parameter's value.
    /// </summary>
    private void m_Button_Click(object sender, EventArgs e)
    {
      try {
        // Negates the proposed value rather than the current one, e.g. a proposed false writes
        // true whatever Value reads.
        Parameter.Value = !Parameter.ProposedValue;
      } catch (Exception ex) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorButtonParameterDelegateOnClick,ex);
        f.ShowDialog();
      }
    }

    public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
    {
      return;
    }

    protected override void Parameter_OnValueChanged(IParameterReader<bool> sender, bool new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} ButtonParameterDelegation Service Value Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        Control.Checked = new_value;
        // Checked and the label are set together, so after the first service update they always
        // agree.
        Control.Text = new_value ? m_OnLabelText : m_OffLabelText;
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorButtonParameterDelegateOnValueChanged,e);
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
          // Nulling the field makes a second Disconnect skip the unhook.
          m_ControlEventHandler = null;
        }
        base.Disconnect();
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorButtonParameterDelegateDisconnect,e);
        f.ShowDialog();
      }
    }
  }
}
