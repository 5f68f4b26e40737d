/*
 * Shows a read-only parameter in a label, either as raw text or as a number derived from it and,
 * optionally, from a second reference parameter. Each constructor stores its settings and then
 * calls OnValueChanged once, so the label is filled at construction. The selection and
 * display-mode constructors also subscribe a handler whose callbacks recompute the whole label on
 * any change. OnValueChanged reads the value named by m_Selection, divides or subtracts it against
 * the reference, and hands the float to UpdateLabel or SignedUpdateLabel. Any failure in that
 * chain falls back to the raw current value. Disconnect releases the handler.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Intel.PerfTune.Client;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace PerfTuneGui {
    public class LabelParameterDelegation<PT, T> : ReaderParameterDelegation<PT, IPTGLabel, T>, IDisposable
        where PT :
            IParameterReader<T>
        where T :
            IComparable {

		#region Variables

		/// <summary>
		/// Chooses which arithmetic OnValueChanged applies. It is only set by the display-mode
		/// constructor.
		/// </summary>
		private IPTGLabelDisplayMode           m_LabelDisplayMode;
		/// <summary>
		/// Chooses which of the parameter's values is read. It is only set by the selection
		/// constructor.
		/// </summary>
		private IPTGLabelDisplaySelection      m_Selection;
		/// <summary>
		/// Picks between Value, when it equals CurrentValue, and ProposedValue of ParameterPercent.
		/// </summary>
		private IPTGLabelDisplaySelection      m_PercentSelection;
		/// <summary>
		/// Reference parameter used as the divisor or subtrahend. When it is null, OnValueChanged
		/// uses the OnePercentFormat resource text instead.
		/// </summary>
		public readonly PT                     ParameterPercent;
		/// <summary>
		/// Composite format string whose {0} receives the value. A null or empty string shows the
		/// value unformatted.
		/// </summary>
		public           string                m_Format;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for generic/simple sendor overload
		/// </summary>
		/// <param name="client"></param>
		/// <param name="input"></param>
		/// <param name="Format"></param>
		/// <param name="control"></param>
		public LabelParameterDelegation(PerfTuneClient client, PT input, string Format, IPTGLabel control)
			: base(client, input, control, null) {
            try {
                m_Format = Format;
                // Called last, after every field it reads is assigned. Any exception is reported
                // in a popup instead of failing construction.
                OnValueChanged();
            } catch (Exception ex) {
                IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorLabelParameterDelegateConstructor, ex);
                exdlg.ShowDialog();
            }
        }

        /// <summary>
        /// Constructor for display mode overload
        /// </summary>
        /// <param name="client"></param>
        /// <param name="input"></param>
        /// <param name="Format"></param>
        /// <param name="control"></param>
		public LabelParameterDelegation(PerfTuneClient client, PT input, PT PercentInput, IPTGLabelDisplayMode LabelDisplayMode, string Format, IPTGLabel control)
			: base(client, input, control, null) {
            try {
                ParameterPercent = PercentInput;
                m_LabelDisplayMode = LabelDisplayMode;
                // Subscribes to the reference parameter, not to input, so changes to
                // ParameterPercent redraw the label.
                m_ParameterEventHandler = new ParameterEventHandlerWinForm<T>(client, ParameterPercent, ParameterPercent_OnValueChanged, Parameter_OnProposedValueChanged, Control.Label);
                m_Format = Format;
                OnValueChanged();
            } catch (Exception ex) {
                IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorLabelParameterDelegateConstructor, ex);
                exdlg.ShowDialog();
            }
        }

        /// <summary>
        /// Constructor for value select overload
        /// </summary>
        /// <param name="client"></param>
        /// <param name="input"></param>
        /// <param name="Format"></param>
        /// <param name="control"></param>
		public LabelParameterDelegation(PerfTuneClient client, PT input, IPTGLabelDisplaySelection Selection, string Format, IPTGLabel control)
			: base(client, input, control, null) {
            try {
                m_Selection = Selection;
                // The callbacks both end in OnValueChanged, so any change to the value or proposed
                // value redraws the label.
                m_ParameterEventHandler = new ParameterEventHandlerWinForm<T>(client, input, Parameter_OnValueChanged, Parameter_OnProposedValueChanged, Control.Label);
                m_Format = Format;
                OnValueChanged();
            } catch (Exception ex) {
                IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorLabelParameterDelegateConstructor, ex);
                exdlg.ShowDialog();
            }
        } 

		#endregion 

		/// <summary>
		/// This control has no control
		/// </summary>
		/// <param name="operation"></param>
		public override void ResetControl(IPTGUserControl.ResetControlOperations operation) {
		}

        /// <summary>
        /// Update the label with the value
        /// </summary>
        /// <param name="new_value"></param>
        private void UpdateLabel(string new_value) {
			try {
				// Without a format string the value is shown as given. A format string with
				// invalid placeholders raises FormatException, which lands in the popup below.
				if ((null == m_Format) || (0 == m_Format.Length)) {
					Control.LabelText = new_value;
				} else {
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat(m_Format, new_value);
					Control.LabelText = sb.ToString();
				}
			} catch (Exception ex) {
				IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorLabelParameterDelegateUpdateLabel, ex);
				exdlg.ShowDialog();
            }
        }

        /// <summary>
        /// Update the label with the value
        /// </summary>
        /// <param name="new_value"></param>
        private void UpdateLabel(float new_value) {
			try {
				if ((null == m_Format) || (0 == m_Format.Length)) {
					Control.LabelText = new_value.ToString();
				} else {
                    StringBuilder sb = new StringBuilder();
					sb.AppendFormat(m_Format, new_value);
					Control.LabelText = sb.ToString();
				}
			} catch (Exception ex) {
				IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorLabelParameterDelegateUpdateLabelFloat, ex);
				exdlg.ShowDialog();
            }
        }

        /// <summary>
        /// Update the label with the value
        /// </summary>
        /// <param name="new_value"></param>
        private void SignedUpdateLabel(float new_value) {
			try {
				// Picks the sign prefix from resources for negative and positive values, and uses
				// a single space for zero.
				string plus_minus = (0 > new_value) ? PerfTuneGui.Properties.Resources.MinusFormat : ((0 < new_value) ? PerfTuneGui.Properties.Resources.PlusFormat : " ");

				if ((null == m_Format) || (0 == m_Format.Length)) {
					Control.LabelText = plus_minus + new_value.ToString();
				} else {
                    StringBuilder sb = new StringBuilder();
					sb.AppendFormat(m_Format, new_value);
					Control.LabelText = plus_minus + sb.ToString();
				}
			} catch (Exception ex) {
				IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorLabelParameterDelegateSignedUpdateLabelFloat, ex);
				exdlg.ShowDialog();
            }
        }

        /// <summary>
        /// Recomputes the label text from the parameters' current state. It ignores whatever value
        /// the triggering event carried, so every caller can share it.
        /// </summary>
        private void OnValueChanged() {
            try {
                string value;
                switch (m_Selection) {
                    case IPTGLabelDisplaySelection.CurrentValue:
                        value = Parameter.Value.ToString();
                        break;

                    case IPTGLabelDisplaySelection.DefaultValue:
						// The default value and the last committed value come from the client's
						// manual tune service, not from the parameter itself.
						value = m_Client.PerfTune.ManualTune.GetDefaultValue(Parameter).ToString();
                        break;

                    case IPTGLabelDisplaySelection.ProposedValue:
                        value = Parameter.ProposedValue.ToString();
                        break;

                    case IPTGLabelDisplaySelection.ValueAtBoot:
						value = m_Client.PerfTune.ManualTune.GetLastCommittedValue(Parameter).ToString();
                        break;

                    default:
                        // This throw, like a parse failure below, is caught at the end of the
                        // method and turns into the raw-value fallback.
                        throw new Exception("Unexpected selection type :" + m_Selection.ToString());
                }

                string percent_value;
                if (null != ParameterPercent) {
                    if (IPTGLabelDisplaySelection.CurrentValue != m_PercentSelection) {
                        percent_value = ParameterPercent.ProposedValue.ToString();
                    } else {
                        percent_value = ParameterPercent.Value.ToString();
                    }
                } else {
                    percent_value = PerfTuneGui.Properties.Resources.OnePercentFormat;
                }

                // float.Parse uses the current culture. A non-numeric value throws here, and the
                // label then shows Parameter.Value unformatted.
                float fvalue = float.Parse(value);
                float fpercent = float.Parse(percent_value);
                // Example with value 150 and reference 120: Difference shows 30, Percent 125,
                // PercentOverUnder 25. A zero reference gives infinity or NaN rather than an
                // exception, so the fallback is not reached. A mode matching no case leaves the
                // label unchanged.
                switch (m_LabelDisplayMode) {
                    case IPTGLabelDisplayMode.SingleValue:
                        UpdateLabel(fvalue);
                        break;

                    case IPTGLabelDisplayMode.Difference:
                        UpdateLabel(fvalue - fpercent);
                        break;

                    case IPTGLabelDisplayMode.Percent:
                        UpdateLabel(100 * (fvalue / fpercent));
                        break;

                    case IPTGLabelDisplayMode.PercentOverUnder:
                        UpdateLabel(100 * (fvalue / fpercent) - 100);
                        break;

                    case IPTGLabelDisplayMode.SignedPercent:
                        SignedUpdateLabel(100 * (fvalue / fpercent));
                        break;

                    case IPTGLabelDisplayMode.SignedPercentOverUnder:
                        SignedUpdateLabel(100 * (fvalue / fpercent) - 100);
                        break;
                }
            } catch {
                // The fallback always shows the current value, whatever m_Selection is.
                UpdateLabel(Parameter.Value.ToString());
            }
        }

        /// <summary>
        /// Delegate this message on Value Changed events to OnValueChanged
        /// </summary>
        /// <param name="new_value"></param>
        protected override void Parameter_OnValueChanged(IParameterReader<T> sender, T new_value)
        {
			// new_value is only traced. OnValueChanged re-reads every value it needs.
			DebugTrace("{0} {1} LabelParameterDelegation Service Value Changed {2}."
					, DateTime.Now.ToLongTimeString(), Control.Name, new_value.ToString());
            OnValueChanged();
        }

        /// <summary>
        /// Delegate this message on Proposed Value Changed events to OnValueChanged
        /// </summary>
        /// <param name="new_value"></param>
        protected override void Parameter_OnProposedValueChanged(IParameterReader<T> sender, T new_value)
        {
			DebugTrace("{0} {1} LabelParameterDelegation Service Proposed Value Changed {2}."
					, DateTime.Now.ToLongTimeString(), Control.Name, new_value.ToString());
			OnValueChanged();
        }
        
        /// <summary>
        /// Delegate this message on Percent Value Changed events to OnValueChanged
        /// </summary>
        /// <param name="new_value"></param>
        protected void ParameterPercent_OnValueChanged(IParameterReader<T> sender, T new_value)
        {
            // Fires for changes to the reference parameter, which alter every derived display
            // mode.
            OnValueChanged();
        }

        /// <summary>
        /// Disconnect this Parameter Delegate and Control
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                // The base class disconnects first. The handler is then disposed and nulled, so a
                // second Disconnect skips it, as does an instance whose constructor created no
                // handler here.
                base.Disconnect();

                if (null != m_ParameterEventHandler)
                {
                    m_ParameterEventHandler.Dispose();
                    m_ParameterEventHandler = null;
                }
            }
            catch (Exception ex)
            {
				IPTGPopupMessageBox exdlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorLabelParameterDelegateDisconnect, ex);
				exdlg.ShowDialog();
            }
        }
    }
}
