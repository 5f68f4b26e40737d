/*
 * Shows a cooling panel that switches between a manual sub-panel and one automatic sub-panel
 * according to the thermals Mode parameter. Connect checks that the client exposes the thermals
 * interface and connects the manual panel and the radio buttons. It then picks the automatic side:
 * Heceta when HecetaAuto exists, otherwise QST when QstAuto exists, otherwise none. Mode's value
 * and proposed-value events reach Mode_OnValueChanged through a WinFormContextSwitcher built on
 * this control. The radio-button handlers write Mode and call the same method directly, so the
 * panels switch at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

using Intel.PerfTune.Public;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;

namespace PerfTuneGui
{
	public class IPTGManualCoolingAndThermals : IPTGUserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMeters;
        private System.Windows.Forms.Label labelSubtitle;
        private IPTGManualCoolingManual iptgManualCoolingManual;
        private IPTGManualCoolingHeceta iptgManualCoolingHeceta;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private IPTGManualCoolingQST iptgManualCoolingQST;
        private System.Windows.Forms.Panel panelRadioButtons;
        private IPTGRadioButton iptgRadioButtonManual;
        private IPTGRadioButton iptgRadioButtonAutomatic;

        /// <summary>
        /// Set by Connect. The click handlers dereference it, so they assume Connect got past its
        /// null checks.
        /// </summary>
        private IManualTuneInputThermals m_Thermals;

        /// <summary>
        /// Holds Mode_OnValueChanged. Its OnEventFired is subscribed to both Mode events in
        /// Connect.
        /// </summary>
        private WinFormContextSwitcher<IParameterReader<ThermalControlMode>, ThermalControlMode> m_WfcsThermalControlMode;
		
		public IPTGManualCoolingAndThermals()
		{
		    InitializeComponent();
		}
				
		public IPTGManualCoolingAndThermals(IContainer container)
		{
		    container.Add(this);
		    InitializeComponent();
		}

		/// <summary>
		/// Returns false, changing nothing, when PerfTune, ManualTune or Thermals is null. An
		/// exception raised anywhere in the body is rethrown wrapped with the localized
		/// connection-error message.
		/// </summary>
		public bool Connect(Intel.PerfTune.Client.PerfTuneClient client)
		{
            try
            {
                if (client.PerfTune == null ||
                    client.PerfTune.ManualTune == null ||
                    client.PerfTune.ManualTune.Thermals == null)
                {
                    return false;
                }

                Client = client;
                m_Thermals = Client.PerfTune.ManualTune.Thermals;

                // All three sub-panels start hidden. Later steps reveal the one that matches the
                // mode, or the manual one when no automatic side connects.
                iptgManualCoolingManual.Connect(client);
                iptgManualCoolingManual.Visible = false;
                iptgManualCoolingHeceta.Visible = false;
                iptgManualCoolingQST.Visible = false;

                // Binds the manual radio button to the Manual value of the shared Mode input.
                iptgRadioButtonManual.Connect<ThermalControlMode, Intel.GenericParameters.Input.IParameterInputDiscrete<ThermalControlMode>>(client, ThermalControlMode.Manual, m_Thermals.Mode, null);

                // Heceta wins when both automatic inputs exist: isQST is forced false. Each flag
                // then becomes the result of its panel's own Connect. For example, HecetaAuto and
                // QstAuto both non-null, and the Heceta panel's Connect returning false, leaves
                // both flags false.
                bool isHeceta = (null == m_Thermals.HecetaAuto) ? false : true;
                bool isQST = (null == m_Thermals.QstAuto) ? false : true;
                if (isHeceta)
                {
                    isHeceta = iptgManualCoolingHeceta.Connect(client);
                    isQST = false;
                    iptgRadioButtonAutomatic.Connect<ThermalControlMode, Intel.GenericParameters.Input.IParameterInputDiscrete<ThermalControlMode>>(client, ThermalControlMode.HecetaAuto, m_Thermals.Mode, null);
                }
                else if (isQST)
                {
                    isHeceta = false;
                    isQST = iptgManualCoolingQST.Connect(client);
                    iptgRadioButtonAutomatic.Connect<ThermalControlMode, Intel.GenericParameters.Input.IParameterInputDiscrete<ThermalControlMode>>(client, ThermalControlMode.QstAuto, m_Thermals.Mode, null);
                }
                // else, do nothing

                m_WfcsThermalControlMode = new WinFormContextSwitcher<IParameterReader<ThermalControlMode>, ThermalControlMode>(this, Mode_OnValueChanged);
                // Both a committed change and a proposed change to Mode update the visible panels.
                m_Thermals.Mode.OnValueChanged += m_WfcsThermalControlMode.OnEventFired;
                m_Thermals.Mode.OnProposedValueChanged += m_WfcsThermalControlMode.OnEventFired;

                // With no connected automatic panel, both radio buttons are hidden and the manual
                // panel is shown whatever Mode holds.
                if (isHeceta == false && isQST == false)
                {
                    iptgRadioButtonManual.Visible = false;
                    iptgRadioButtonAutomatic.Visible = false;
                    iptgManualCoolingManual.Visible = true;
                }
                else
                {
                    iptgRadioButtonManual.Visible = true;
                    iptgRadioButtonAutomatic.Visible = true;
                }
                
                // Shows the panel for the mode in force at connect time. Until the first Mode
                // event, the handler does not run.
                if (m_Thermals.Mode.Value == ThermalControlMode.Manual)
                {
                    iptgManualCoolingManual.Visible = true;
                }
                else if (m_Thermals.Mode.Value == ThermalControlMode.HecetaAuto)
                {
                    iptgManualCoolingHeceta.Visible = true;
                }
                else if (m_Thermals.Mode.Value == ThermalControlMode.QstAuto)
                {
                    iptgManualCoolingQST.Visible = true;
                }

                return true;
            }
            catch (Exception e) { throw new Exception(Properties.Resources.ErrorManualTuneCoolingConnection, e); }

		}

        /// <summary>
        /// Shows only the panel matching new_value. A value outside the three cases leaves
        /// visibility as it was. sender is not read, which is why the click handlers pass null.
        /// </summary>
        private void Mode_OnValueChanged(IParameterReader<ThermalControlMode> sender, ThermalControlMode new_value)
		{
			switch (new_value)
		    {
                case ThermalControlMode.Manual:
                    iptgManualCoolingManual.Visible = true;
                    iptgManualCoolingHeceta.Visible = false;
                    iptgManualCoolingQST.Visible = false;
                    break;

                case ThermalControlMode.HecetaAuto:
                    iptgManualCoolingManual.Visible = false;
                    iptgManualCoolingHeceta.Visible = true;
                    iptgManualCoolingQST.Visible = false;
                    break;

                case ThermalControlMode.QstAuto:
                    iptgManualCoolingManual.Visible = false;
                    iptgManualCoolingHeceta.Visible = false;
                    iptgManualCoolingQST.Visible = true;
                    break;
		    }
		}

        /// <summary>
        /// Forwards the same reset operation to each sub-panel and radio button.
        /// </summary>
        public override void ResetControl(ResetControlOperations operation)
        {
            iptgManualCoolingHeceta.ResetControl(operation);
            iptgManualCoolingManual.ResetControl(operation);
            iptgManualCoolingQST.ResetControl(operation);
            iptgRadioButtonAutomatic.ResetControl(operation);
            iptgRadioButtonManual.ResetControl(operation);
        }

        /// <summary>
        /// The automatic sub-panels are disconnected only if their mode exists; both, when the server
        /// can't be asked (it has gone: the GUI ends after it stops). Another exception skips
        /// the remaining disconnects and is shown in a modal popup rather than thrown.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                base.Disconnect();
                // m_Thermals stays null when Connect never reached its assignment. In that case
                // only the base disconnect runs.
                if (m_Thermals != null)
                {
                    // As in AutoTune.Disconnect, a failed call to the server is passed over; an
                    // unconnected panel's Disconnect does nothing.
                    try
                    {
                        if (m_Thermals.QstAuto != null)
                        {
                            iptgManualCoolingQST.Disconnect();
                        }

                        if (m_Thermals.HecetaAuto != null)
                        {
                            iptgManualCoolingHeceta.Disconnect();
                        }
                    }
                    catch { iptgManualCoolingQST.Disconnect(); iptgManualCoolingHeceta.Disconnect(); }

                    // Runs after the inner try whether or not its fallback was taken, so the
                    // manual panel is always disconnected once m_Thermals is set.
                    iptgManualCoolingManual.Disconnect();
                }
            }
            catch (Exception e)
            {
                IPTGPopupMessageBox ipmgb = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneCoolingDisconnection, e);
                ipmgb.ShowDialog();
            }
        }

        /// <summary>
        /// Writes Manual to Mode, then switches the panels immediately rather than waiting for the
        /// Mode event.
        /// </summary>
        private void iptgRadioButtonManual_Click(object sender, EventArgs e)
        {
            m_Thermals.Mode.Value = ThermalControlMode.Manual;
            Mode_OnValueChanged(null, ThermalControlMode.Manual);
        }

        /// <summary>
        /// Uses the same precedence as Connect: HecetaAuto when present, otherwise QstAuto. It then
        /// switches the panels directly.
        /// </summary>
        private void iptgRadioButtonAutomatic_Click(object sender, EventArgs e)
        {
            if (m_Thermals.HecetaAuto != null)
            {
                m_Thermals.Mode.Value = ThermalControlMode.HecetaAuto;
                Mode_OnValueChanged(null, ThermalControlMode.HecetaAuto);
            }
            else
            {
                m_Thermals.Mode.Value = ThermalControlMode.QstAuto;
                Mode_OnValueChanged(null, ThermalControlMode.QstAuto);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-owned components, then lets the base release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGManualCoolingAndThermals));
            this.tableLayoutPanelMeters = new System.Windows.Forms.TableLayoutPanel();
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.iptgManualCoolingManual = new PerfTuneGui.IPTGManualCoolingManual();
            this.iptgManualCoolingHeceta = new PerfTuneGui.IPTGManualCoolingHeceta();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.iptgManualCoolingQST = new PerfTuneGui.IPTGManualCoolingQST();
            this.panelRadioButtons = new System.Windows.Forms.Panel();
            this.iptgRadioButtonManual = new PerfTuneGui.IPTGRadioButton(this.components);
            this.iptgRadioButtonAutomatic = new PerfTuneGui.IPTGRadioButton(this.components);
            this.flowLayoutPanel.SuspendLayout();
            this.panelRadioButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMeters
            // 
            resources.ApplyResources(this.tableLayoutPanelMeters, "tableLayoutPanelMeters");
            this.tableLayoutPanelMeters.Name = "tableLayoutPanelMeters";
            // 
            // labelSubtitle
            // 
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // iptgManualCoolingManual
            // 
            this.iptgManualCoolingManual.BackColor = System.Drawing.Color.White;
            this.iptgManualCoolingManual.Checked = false;
            this.iptgManualCoolingManual.Client = null;
            this.iptgManualCoolingManual.Depressed = false;
            resources.ApplyResources(this.iptgManualCoolingManual, "iptgManualCoolingManual");
            this.iptgManualCoolingManual.Hover = false;
            this.iptgManualCoolingManual.Name = "iptgManualCoolingManual";
            // 
            // iptgManualCoolingHeceta
            // 
            this.iptgManualCoolingHeceta.BackColor = System.Drawing.Color.Transparent;
            this.iptgManualCoolingHeceta.Checked = false;
            this.iptgManualCoolingHeceta.Client = null;
            this.iptgManualCoolingHeceta.Depressed = false;
            resources.ApplyResources(this.iptgManualCoolingHeceta, "iptgManualCoolingHeceta");
            this.iptgManualCoolingHeceta.Hover = false;
            this.iptgManualCoolingHeceta.Name = "iptgManualCoolingHeceta";
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.iptgManualCoolingHeceta);
            this.flowLayoutPanel.Controls.Add(this.iptgManualCoolingManual);
            this.flowLayoutPanel.Controls.Add(this.iptgManualCoolingQST);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // iptgManualCoolingQST
            // 
            this.iptgManualCoolingQST.BackColor = System.Drawing.Color.White;
            this.iptgManualCoolingQST.Checked = false;
            this.iptgManualCoolingQST.Client = null;
            this.iptgManualCoolingQST.Depressed = false;
            resources.ApplyResources(this.iptgManualCoolingQST, "iptgManualCoolingQST");
            this.iptgManualCoolingQST.Hover = false;
            this.iptgManualCoolingQST.Name = "iptgManualCoolingQST";
            // 
            // panelRadioButtons
            // 
            this.panelRadioButtons.Controls.Add(this.iptgRadioButtonManual);
            this.panelRadioButtons.Controls.Add(this.iptgRadioButtonAutomatic);
            resources.ApplyResources(this.panelRadioButtons, "panelRadioButtons");
            this.panelRadioButtons.Name = "panelRadioButtons";
            // 
            // iptgRadioButtonManual
            // 
            this.iptgRadioButtonManual.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonManual.Checked = false;
            this.iptgRadioButtonManual.Client = null;
            this.iptgRadioButtonManual.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonManual, "iptgRadioButtonManual");
            this.iptgRadioButtonManual.Hover = false;
            this.iptgRadioButtonManual.LabelText = global::PerfTuneGui.Properties.Resources.Cooling_Manual;
            this.iptgRadioButtonManual.Name = "iptgRadioButtonManual";
            this.iptgRadioButtonManual.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipCooling_Manual;
            this.iptgRadioButtonManual.Click += new System.EventHandler(this.iptgRadioButtonManual_Click);
            // 
            // iptgRadioButtonAutomatic
            // 
            resources.ApplyResources(this.iptgRadioButtonAutomatic, "iptgRadioButtonAutomatic");
            this.iptgRadioButtonAutomatic.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonAutomatic.Checked = false;
            this.iptgRadioButtonAutomatic.Client = null;
            this.iptgRadioButtonAutomatic.Depressed = false;
            this.iptgRadioButtonAutomatic.Hover = false;
            this.iptgRadioButtonAutomatic.LabelText = global::PerfTuneGui.Properties.Resources.Cooling_Automatic;
            this.iptgRadioButtonAutomatic.Name = "iptgRadioButtonAutomatic";
            this.iptgRadioButtonAutomatic.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipCooling_Automatic;
            this.iptgRadioButtonAutomatic.Click += new System.EventHandler(this.iptgRadioButtonAutomatic_Click);
            // 
            // IPTGManualCoolingAndThermals
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowLayoutPanel);
            this.Controls.Add(this.panelRadioButtons);
            this.Controls.Add(this.labelSubtitle);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGManualCoolingAndThermals";
            this.flowLayoutPanel.ResumeLayout(false);
            this.panelRadioButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
