/*
 * Binds a discrete input parameter to a list box in both directions. A user selection is written
 * to Parameter.Value, and a change to the parameter's value, proposed value or supported values
 * updates the items and selection. When a representation delegate is supplied, the items are
 * display objects. Two dictionaries, m_OriginalToAlternate and m_AlternateToOriginal, map between
 * those objects and parameter values, and they are rebuilt and read under a lock on that delegate.
 * The constructor fills the list before subscribing to the list box, and Disconnect unsubscribes
 * before the base class tears down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using Intel.PerfTune.Client;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    public class ListBoxParameterDelegation<PT, T> : InputDiscreteParameterDelegation<PT, IPTGListBox, T>, IDisposable
        where PT :
            IParameterInputDiscrete<T>
        where T :
            IComparable
    {
        public ListBoxParameterDelegation(PerfTuneClient client, PT input, IPTGListBox control,
            ParameterDelegation<T>.DelegateGetAlternateRepresentations get_alternate_reps_method) :
            base(client, input, control, get_alternate_reps_method)
        {
            try
            {
                // The list is filled before SelectedIndexChanged is subscribed, so the initial
                // selection is not written back into the parameter.
                Parameter_OnSupportedValuesChanged(input, input.SupportedValues);
                m_ControlEventHandler = new EventHandler(ListBox_SelectedIndexChanged);
                Control.ListBox.SelectedIndexChanged += m_ControlEventHandler;
            }
            catch (Exception ex)
            {
                IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorListBoxParameterDelegateConstructor, ex);
                exdlg.ShowDialog();
            }
        }

        /// <summary>
        /// The user's choice is proposed as the parameter's value.
        /// </summary>
        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                object item = Control.ListBox.SelectedItem;
                // SelectedItem is null when the selection is cleared, for example by Items.Clear,
                // so nothing is written.
                if (null != item)
                {
                    // Without the delegate, the item is the value itself. With it, the display
                    // object is mapped back, and an unknown item throws KeyNotFoundException,
                    // which the popup reports.
                    Parameter.Value = null == m_GetAlternateRepresentations ? (T)item : m_AlternateToOriginal[item];
                }
            }
            catch (Exception ex)
            {
                IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorListBoxParameterDelegateValueChanged, ex);
                exdlg.ShowDialog();
            }
        }

		public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
		{
			if (null == m_GetAlternateRepresentations) {
				switch (operation) {
					case IPTGUserControl.ResetControlOperations.CurrentValue:
						// IndexOf returns -1 for a value not in the list, which clears the
						// selection. The list box handler stays attached, so the new selection is
						// written into Parameter.Value.
						Control.ListBox.SelectedIndex = Control.ListBox.Items.IndexOf(Parameter.Value);
						break;
					case IPTGUserControl.ResetControlOperations.ProposedValue:
						Control.ListBox.SelectedIndex = Control.ListBox.Items.IndexOf(Parameter.ProposedValue);
						break;
				}
			} else {
				T value = Parameter.Value;
				T proposed_value = Parameter.ProposedValue;
				// Operations other than the two handled below keep the current value.
				T enter = value;

				lock (m_GetAlternateRepresentations) {
					switch (operation) {
						case IPTGUserControl.ResetControlOperations.CurrentValue:
							enter = value;
							break;
						case IPTGUserControl.ResetControlOperations.ProposedValue:
							enter = proposed_value;
							break;
					}

					// A value without a display object leaves the selection unchanged.
					if (m_OriginalToAlternate.ContainsKey(enter)) {
						Control.ListBox.SelectedIndex = Control.ListBox.Items.IndexOf(m_OriginalToAlternate[enter]);
					}
				}
			}
		}

		/// <summary>
		/// Delegate this message on ProposedValueChanged events to OnValueChanged
		/// </summary>
		/// <param name="new_value"></param>
        protected override void Parameter_OnProposedValueChanged(Intel.GenericParameters.ReadOnly.IParameterReader<T> sender, T new_value)
        {
            // The list box shows the proposed value whenever it changes, just as it does for the
            // current value.
            Parameter_OnValueChanged(sender, new_value);
        }

        protected override void Parameter_OnValueChanged(Intel.GenericParameters.ReadOnly.IParameterReader<T> sender, T new_value)
        {
            try
            {
                DebugTrace("{0} {1} ListBoxParameterDelegation Service Value Changed {2}.",
					DateTime.Now.ToLongTimeString(), Control.Name, new_value.ToString());

                if (null == m_GetAlternateRepresentations) {
                    if (null != m_ControlEventHandler)
                    {
                        // Detaching the handler while setting the index keeps the update from
                        // being echoed back into Parameter.Value.
                        Control.ListBox.SelectedIndexChanged -= m_ControlEventHandler;
                    }
					Control.ListBox.SelectedIndex = Control.ListBox.Items.IndexOf(new_value);
					if (null != m_ControlEventHandler)
					{
						Control.ListBox.SelectedIndexChanged += m_ControlEventHandler;
					}
				} else {
                    // Unlike the branch above, the handler stays attached here, so the selection
                    // change reaches ListBox_SelectedIndexChanged.
                    lock (m_GetAlternateRepresentations) {
						if (m_OriginalToAlternate.ContainsKey(new_value)) {
							Control.ListBox.SelectedIndex = Control.ListBox.Items.IndexOf(m_OriginalToAlternate[new_value]);
						}
                    }
                }
            }
            catch (Exception ex)
            {
				IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorListBoxParameterDelegateOnValueChanged, ex);
				exdlg.ShowDialog();
            }
        }

        protected override void Parameter_OnSupportedValuesChanged(Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<T> sender, ReadOnlyCollection<T> new_value)
        {
            try
            {
				DebugTrace("{0} {1} ListBoxParameterDelegation Service Supported Values Changed.",
					DateTime.Now.ToLongTimeString(), Control.Name);

				int sel_index = Control.ListBox.SelectedIndex;

                // Clearing the items may raise SelectedIndexChanged with no selected item, which
                // the null check in the handler ignores. An empty collection leaves the list empty
                // with no selection.
                Control.ListBox.Items.Clear();

                int count = new_value.Count;
                if (0 < count) {
                    if (null == m_GetAlternateRepresentations) {
                        foreach (T value in new_value) {
                            Control.ListBox.Items.Add(value);
                        }
						int current_value = Control.ListBox.Items.IndexOf(sender.Value);
						if (0 <= current_value) {
							Control.ListBox.SelectedIndex = Control.ListBox.Items.IndexOf(sender.Value);
						} else {
							// Example: supported values {1, 2, 4} with current value 3 select
							// index 0, that is 1. Once the handler is subscribed, that selection
							// is written into Parameter.Value.
							Control.ListBox.SelectedIndex = 0;
						}
                    } else {
						lock (m_GetAlternateRepresentations) {
							// The delegate returns a map from each supported value to its display
							// object. Mapping two values to equal display objects makes the Add
							// below throw ArgumentException. A supported value missing from the
							// map makes the item loop throw KeyNotFoundException. Both are
							// reported by the popup.
							m_OriginalToAlternate = m_GetAlternateRepresentations(new_value);
							m_AlternateToOriginal = new Dictionary<object, T>(m_OriginalToAlternate.Count);
							foreach (T key in m_OriginalToAlternate.Keys) {
								m_AlternateToOriginal.Add(m_OriginalToAlternate[key], key);
							}

							foreach (T value in new_value) {
								Control.ListBox.Items.Add(m_OriginalToAlternate[value]);
							}

							// The first item is selected when the current value has no display
							// object.
							int new_sel_index = 0;
							if (m_OriginalToAlternate.ContainsKey(sender.Value)) {
								new_sel_index = Control.ListBox.Items.IndexOf(m_OriginalToAlternate[sender.Value]);
							}
							Control.ListBox.SelectedIndex = new_sel_index;
						}
					}
                }
            }
            catch (Exception ex)
            {
				IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorListBoxParameterDelegateOnSupportedValuesChanged, ex);
				exdlg.ShowDialog();
            }
        }

        public override void Disconnect()
        {
            try
            {
                // The control handler is removed and nulled before the base disconnects, so later
                // selection changes no longer write to the parameter and a repeated call skips
                // this step.
                if (null != m_ControlEventHandler)
                {
                    Control.ListBox.SelectedIndexChanged -= m_ControlEventHandler;
                    m_ControlEventHandler = null;
                }
                base.Disconnect();
            }
            catch (Exception ex)
            {
				IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorListBoxParameterDelegateDisconnect, ex);
				exdlg.ShowDialog();
            }
        }
    }
}
