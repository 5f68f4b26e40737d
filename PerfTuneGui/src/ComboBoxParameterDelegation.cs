/*
 * Fills a combo box with a discrete parameter's supported values and keeps its selection, and its
 * boot, default and current indexes, in step with the service. Items are either the values
 * themselves or, when an alternate-representation delegate is given, the alternates it returns,
 * with m_OriginalToAlternate and m_AlternateToOriginal translating both ways under a lock on that
 * delegate. A user's selection is written to Parameter.Value, value changes refresh only the
 * summary indexes and proposed-value changes move the selection. The constructor fills the list
 * before hooking the handler, and Disconnect unhooks it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Intel.GenericParameters;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using PerfTuneGui.Properties;

namespace PerfTuneGui
{
  /// <summary>
  /// Delegate for ManualTune.Controls.ComboBox based control sets
  /// </summary>
  public class ComboBoxParameterDelegation<PT,T> :
    InputDiscreteParameterDelegation<PT,IPTGComboBox,T>,
    IDisposable
    where PT : IParameterInputDiscrete<T>
    where T : IComparable
  {
    public ComboBoxParameterDelegation(PerfTuneClient client, PT input, IPTGComboBox control,
      ParameterDelegation<T>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
      base(client,input,control,get_alternate_reps_method)
    {
      try {
        // Filling and the first selection happen before the handler is hooked, so they do not
        // write back to the parameter.
        Parameter_OnSupportedValuesChanged(input,input.SupportedValues);
        m_ControlEventHandler = new EventHandler(ComboBox_SelectedIndexChanged);
        Control.ComboBox.SelectedIndexChanged+= m_ControlEventHandler;
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorComboBoxParameterDelegateConstructor,e);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// The user's choice is proposed as the parameter's value.
    /// </summary>
    private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      try {
        object item = Control.ComboBox.SelectedItem;
        // A null item means nothing is selected, e.g. after Items.Clear or a SelectedIndex of -1,
        // and nothing is written.
        if (null!=item) {
          // With alternates the shown item is mapped back to its original value; an item missing
          // from the reverse map throws and is shown in the popup.
          Parameter.Value = null==m_GetAlternateRepresentations ? (T)item : m_AlternateToOriginal[item];
        }
      } catch (Exception ex) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorComboBoxParameterDelegateValueChanged,ex);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// Requeries the feature method and updates the Index Of current value, default value and boot value fields.
    /// </summary>
    protected void UpdateSummaryIndexes()
    {
      // Any missing link from the control to the manual-tuning service leaves every index and the
      // tooltip unchanged.
      if (null!=Control) {
        if (null!=Parameter) {
          if (null!=m_Client) {
            if (null!=m_Client.PerfTune) {
              if (null!=m_Client.PerfTune.ManualTune) {
                IComparable original_value_at_boot = m_Client.PerfTune.ManualTune.GetValueAtBoot(Parameter);
                IComparable original_default_value = m_Client.PerfTune.ManualTune.GetDefaultValue(Parameter);
                if (null!=m_GetAlternateRepresentations) {
                  object alternate_value_at_boot = null;
                  object alternate_default_value = null;
                  object resulting_value = null;
                  // With alternates an index is updated only when its value has an alternate;
                  // otherwise the control keeps its previous index.
                  if (null!=original_value_at_boot && 
                    m_OriginalToAlternate.TryGetValue((T)original_value_at_boot,out alternate_value_at_boot)) {
                    Control.IndexOfValueAtBoot = Control.ComboBox.Items.IndexOf(alternate_value_at_boot);
                  }
                  if (null!=original_default_value && 
                    m_OriginalToAlternate.TryGetValue((T)original_default_value,out alternate_default_value)) {
                    Control.IndexOfDefaultValue = Control.ComboBox.Items.IndexOf(alternate_default_value);
                  }
                  if (m_OriginalToAlternate.TryGetValue(Parameter.Value,out resulting_value)) {
                    Control.IndexOfCurrentValue = Control.ComboBox.Items.IndexOf(resulting_value);
                  }
                } else {
                  // -1 for a value not in the list, including a null boot or default value (Mono's
                  // IndexOf throws on null, so null is answered here).
                  Control.IndexOfValueAtBoot = null==original_value_at_boot ? -1 : Control.ComboBox.Items.IndexOf(original_value_at_boot);
                  Control.IndexOfDefaultValue = null==original_default_value ? -1 : Control.ComboBox.Items.IndexOf(original_default_value);
                  // A current value missing from the list gives -1; with items 10, 20 and 30 and a
                  // value of 20 the index is 1.
                  Control.IndexOfCurrentValue = Control.ComboBox.Items.IndexOf(Parameter.Value);
                }
                // Runs on both paths so the tooltip reflects the indexes just set.
                Control.UpdateToolTipText();
              }
            }
          }
        }
      }
    }

    public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
    {
      if (null==m_GetAlternateRepresentations) {
        switch (operation) {
          case IPTGUserControl.ResetControlOperations.CurrentValue:
            // The handler stays hooked, so a changed selection is written back to Parameter.Value;
            // a value not in the list gives index -1, which clears the selection and writes
            // nothing.
            Control.ComboBox.SelectedIndex = Control.ComboBox.Items.IndexOf(Parameter.Value);
            break;
          case IPTGUserControl.ResetControlOperations.ProposedValue:
            Control.ComboBox.SelectedIndex = Control.ComboBox.Items.IndexOf(Parameter.ProposedValue);
            break;
        }
      } else {
        T cv = Parameter.Value;
        T pv = Parameter.ProposedValue;
        // v starts as the current value, so an operation other than the two cases below selects
        // the current value.
        T v = cv;
        lock (m_GetAlternateRepresentations) {
          switch (operation) {
            case IPTGUserControl.ResetControlOperations.CurrentValue:
              v = cv;
              break;
            case IPTGUserControl.ResetControlOperations.ProposedValue:
              v = pv;
              break;
          }
          // A value with no alternate leaves the selection unchanged.
          if (m_OriginalToAlternate.ContainsKey(v)) {
            Control.ComboBox.SelectedIndex = Control.ComboBox.Items.IndexOf(m_OriginalToAlternate[v]);
          }
        }
      }
    }

    protected override void Parameter_OnIsValueWritableChanged(IParameterInput sender,bool new_value)
    {
      IPTGPopupMessageBox f;
      try {
        // The box is enabled exactly while the parameter's value is writable.
        Control.Enabled = new_value;
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorInputDiscreteParameterDelegateIsWriteableChanged,e);
        f.ShowDialog();
      }
    }

    protected override void Parameter_OnValueChanged(IParameterReader<T> sender, T new_value)
    {
      IPTGPopupMessageBox f;
      try {
        try {
          if (null!=m_ControlEventHandler) {
            Control.ComboBox.SelectedIndexChanged -= m_ControlEventHandler;
          }
          // Only the summary indexes change here; the selection follows proposed values, not
          // current ones.
          UpdateSummaryIndexes();
        } catch (Exception e) {
          f = new IPTGPopupMessageBox(Resources.ErrorComboBoxParameterDelegateOnValueChanged,e);
          f.ShowDialog();
        }
      } finally {
        // The finally re-hooks the handler even when the update throws, so user choices keep
        // reaching the parameter.
        if (null!=m_ControlEventHandler) {
          Control.ComboBox.SelectedIndexChanged += m_ControlEventHandler;
        }
      }
    }

    protected override void Parameter_OnProposedValueChanged(IParameterReader<T> sender,T new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} ComboBoxParameterDelegation Service Proposed Value Changed {2}.",DateTime.Now.ToLongTimeString(),Control.Name,new_value.ToString());
        // With alternates the handler stays hooked, so a changed selection runs
        // ComboBox_SelectedIndexChanged and writes the mapped original to Parameter.Value; a value
        // without an alternate leaves the selection as it is.
        if (null!=m_GetAlternateRepresentations) {
          lock (m_GetAlternateRepresentations) {
            if (m_OriginalToAlternate.ContainsKey(new_value)) {
              Control.ComboBox.SelectedIndex = Control.ComboBox.Items.IndexOf(m_OriginalToAlternate[new_value]);
            }
          }
        } else {
          if (null!=m_ControlEventHandler) {
            Control.ComboBox.SelectedIndexChanged -= m_ControlEventHandler;
          }
          // A value not in the list gives -1 and clears the selection.
          Control.ComboBox.SelectedIndex = Control.ComboBox.Items.IndexOf(new_value); 
          if (null!=m_ControlEventHandler) {
            Control.ComboBox.SelectedIndexChanged += m_ControlEventHandler;
          }
        }
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorComboBoxParameterDelegateOnValueChanged,e);
        f.ShowDialog();
      }
    }

    protected override void Parameter_OnSupportedValuesChanged(IParameterReaderDiscrete<T> sender,ReadOnlyCollection<T> new_value)
    {
      IPTGPopupMessageBox f;
      try {
        DebugTrace("{0} {1} ComboBoxParameterDelegation Service Supported Values.",DateTime.Now.ToLongTimeString(),Control.Name);
        // After construction the handler is hooked while the list is cleared and reselected, so
        // the selection made below is written back to Parameter.Value.
        Control.ComboBox.Items.Clear();
        // An empty collection leaves the box empty and skips the summary update.
        if (0<new_value.Count) {
          if (null==m_GetAlternateRepresentations) {
            foreach (T a in new_value) {
              Control.ComboBox.Items.Add(a);
            }
            int idx = Control.ComboBox.Items.IndexOf(sender.ProposedValue);
            if (0<=idx) {
              Control.ComboBox.SelectedIndex = idx; 
            } else {
              // A proposed value not among the supported ones selects the first item, e.g. values
              // 10, 20 and 30 with a proposed 25 select 10.
              Control.ComboBox.SelectedIndex = 0; 
            }
          } else {
            lock (m_GetAlternateRepresentations) {
              m_OriginalToAlternate = m_GetAlternateRepresentations(new_value);
              // We must expect lookups from alternate value to original design value in the event scheme
              m_AlternateToOriginal = new Dictionary<object,T>(m_OriginalToAlternate.Count);
              foreach (T k in m_OriginalToAlternate.Keys) {
                m_AlternateToOriginal.Add(m_OriginalToAlternate[k],k);
              }
              // We must expect lookups from original value to alternate value i.e. current, default and boot for restore
              foreach (T a in new_value) {
                // Items are added in the order of the supported values; a value the delegate did
                // not map throws here.
                Control.ComboBox.Items.Add(m_OriginalToAlternate[a]);
              }
              int idx = 0;
              if (m_OriginalToAlternate.ContainsKey(sender.ProposedValue)) {
                idx = Control.ComboBox.Items.IndexOf(m_OriginalToAlternate[sender.ProposedValue]);
              }
              Control.ComboBox.SelectedIndex = idx;
            }
          }
          UpdateSummaryIndexes();
        }
      } catch (Exception e) {
        f = new IPTGPopupMessageBox(Resources.ErrorParameterDelegateComboBoxSupportedValueChanged, e);
        f.ShowDialog();
      }
    }

    // Allow termination from one thread without locking
    public override void Disconnect()
    {
      try {
        if (null!=m_ControlEventHandler) {
          Control.ComboBox.SelectedIndexChanged -= m_ControlEventHandler;
          m_ControlEventHandler = null;
        }
        base.Disconnect();
      } catch (Exception e) {
        IPTGPopupMessageBox f = new IPTGPopupMessageBox(Resources.ErrorComboBoxParameterDelegateDisconnect,e);
        f.ShowDialog();
      }
    }
  }
}
