/*
 * Shows the Heceta fan-controller settings for one temperature zone at a time and binds them to
 * the PerfTune client. Connect reads the HecetaAuto input, fills the zone combo box with every
 * distinct zone key across all fan controllers, selects the first one and calls SelectZone.
 * SelectZone runs again on each zone selection change. It finds the controllers that hold the
 * zone, fills the usages list, and connects the minimum-temperature, temperature-range,
 * maximum-duty-cycle and, when supported, allow-fans-off controls to that zone's and controller's
 * inputs. ResetControl and Disconnect pass the call on to the child controls. SelectZone depends
 * on a successful Connect, because both use m_Heceta.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    /// <summary>
    /// Controls used to manage Heceta fan controllers. It is a pure View control, it does not validate anything.
    /// This control has a ComboBox for selecting the zone, possible values for the parameters,
    /// and labels used to identify them. <br/>
    /// Don't assume that there is only one Heceta supported on the system, as there may be one for the Chassis
    /// control/CPU and one for the Platform control.
    /// </summary>
    public class IPTGManualCoolingHeceta : IPTGUserControl
    {
        #region Layout
        /// <summary>
        /// Container for the tooltip and for the IPTG controls built with it in
        /// InitializeComponent; Dispose releases it.
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.ToolTip toolTips;
        private IPTGComboBox iptgComboBoxZones;
        private System.Windows.Forms.Label labelHecetaZone;
        private System.Windows.Forms.Panel panelZone;
        private System.Windows.Forms.Panel panelUsages;
        private System.Windows.Forms.Panel panelTemperatureRange;
        private System.Windows.Forms.Panel panelMaximumTemperature;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Label labelMinimumTemperature;
        private IPTGNumericUpDown iptgNumericUpDownMinimumTemperature;
        private System.Windows.Forms.Label labelDutyCycle;
        private System.Windows.Forms.Label labelTemperatireRange;
        private IPTGNumericUpDown iptgNumericUpDownMaximumDutyCycle;
        private System.Windows.Forms.Panel panelDutyCycle;
        private System.Windows.Forms.ListBox listBoxUsages;
        private IPTGComboBox iptgComboBoxTemperatureRange;
        private System.Windows.Forms.Panel panelMinOff;
        public IPTGCheckBox iptgCheckBoxMinOff;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources. The six panels are stacked in flowLayoutPanel in the
        /// order zone, usages, minimum temperature, range, duty cycle, min-off. Both numeric inputs
        /// accept 0 to 100 in steps of 1. The zone combo box's selection event is wired to the
        /// handler that re-runs SelectZone.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGManualCoolingHeceta));
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelHecetaZone = new System.Windows.Forms.Label();
            this.labelMinimumTemperature = new System.Windows.Forms.Label();
            this.labelTemperatireRange = new System.Windows.Forms.Label();
            this.labelDutyCycle = new System.Windows.Forms.Label();
            this.iptgCheckBoxMinOff = new PerfTuneGui.IPTGCheckBox(this.components);
            this.iptgComboBoxZones = new PerfTuneGui.IPTGComboBox(this.components);
            this.panelZone = new System.Windows.Forms.Panel();
            this.panelUsages = new System.Windows.Forms.Panel();
            this.listBoxUsages = new System.Windows.Forms.ListBox();
            this.iptgNumericUpDownMinimumTemperature = new PerfTuneGui.IPTGNumericUpDown(this.components);
            this.panelTemperatureRange = new System.Windows.Forms.Panel();
            this.iptgComboBoxTemperatureRange = new PerfTuneGui.IPTGComboBox(this.components);
            this.iptgNumericUpDownMaximumDutyCycle = new PerfTuneGui.IPTGNumericUpDown(this.components);
            this.panelMaximumTemperature = new System.Windows.Forms.Panel();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelDutyCycle = new System.Windows.Forms.Panel();
            this.panelMinOff = new System.Windows.Forms.Panel();
            this.panelZone.SuspendLayout();
            this.panelUsages.SuspendLayout();
            this.panelTemperatureRange.SuspendLayout();
            this.panelMaximumTemperature.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.panelDutyCycle.SuspendLayout();
            this.panelMinOff.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHecetaZone
            // 
            resources.ApplyResources(this.labelHecetaZone, "labelHecetaZone");
            this.labelHecetaZone.Name = "labelHecetaZone";
            this.toolTips.SetToolTip(this.labelHecetaZone, global::PerfTuneGui.Properties.Resources.TooltipHeceta_Zone);
            // 
            // labelMinimumTemperature
            // 
            resources.ApplyResources(this.labelMinimumTemperature, "labelMinimumTemperature");
            this.labelMinimumTemperature.Name = "labelMinimumTemperature";
            this.toolTips.SetToolTip(this.labelMinimumTemperature, global::PerfTuneGui.Properties.Resources.TooltipHeceta_TempThreshold);
            // 
            // labelTemperatireRange
            // 
            resources.ApplyResources(this.labelTemperatireRange, "labelTemperatireRange");
            this.labelTemperatireRange.Name = "labelTemperatireRange";
            this.toolTips.SetToolTip(this.labelTemperatireRange, global::PerfTuneGui.Properties.Resources.TooltipHeceta_TempRange);
            // 
            // labelDutyCycle
            // 
            resources.ApplyResources(this.labelDutyCycle, "labelDutyCycle");
            this.labelDutyCycle.Name = "labelDutyCycle";
            this.toolTips.SetToolTip(this.labelDutyCycle, global::PerfTuneGui.Properties.Resources.TooltipHeceta_MaxDutyCycle);
            // 
            // iptgCheckBoxMinOff
            // 
            this.iptgCheckBoxMinOff.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.iptgCheckBoxMinOff, "iptgCheckBoxMinOff");
            this.iptgCheckBoxMinOff.Checked = false;
            this.iptgCheckBoxMinOff.Client = null;
            this.iptgCheckBoxMinOff.Depressed = false;
            this.iptgCheckBoxMinOff.Hover = false;
            this.iptgCheckBoxMinOff.LabelText = PerfTuneGui.Properties.Resources.Heceta_AllowFansOff;
            this.iptgCheckBoxMinOff.Name = "iptgCheckBoxMinOff";
            this.toolTips.SetToolTip(this.iptgCheckBoxMinOff, global::PerfTuneGui.Properties.Resources.TooltipHeceta_AllowFansOff);
            this.iptgCheckBoxMinOff.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipHeceta_AllowFansOff;
            // 
            // iptgComboBoxZones
            // 
            this.iptgComboBoxZones.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxZones, "iptgComboBoxZones");
            this.iptgComboBoxZones.Checked = false;
            this.iptgComboBoxZones.Client = null;
            this.iptgComboBoxZones.Depressed = false;
            this.iptgComboBoxZones.Hover = false;
            this.iptgComboBoxZones.Name = "iptgComboBoxZones";
            this.iptgComboBoxZones.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipHeceta_Zone;
            this.iptgComboBoxZones.SelectedIndexChanged += new System.EventHandler(this.iptgComboBoxFanControllers_SelectedIndexChanged);
            // 
            // panelZone
            // 
            resources.ApplyResources(this.panelZone, "panelZone");
            this.panelZone.Controls.Add(this.labelHecetaZone);
            this.panelZone.Controls.Add(this.iptgComboBoxZones);
            this.panelZone.Name = "panelZone";
            // 
            // panelUsages
            // 
            resources.ApplyResources(this.panelUsages, "panelUsages");
            this.panelUsages.Controls.Add(this.listBoxUsages);
            this.panelUsages.Name = "panelUsages";
            // 
            // listBoxUsages
            // 
            this.listBoxUsages.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.listBoxUsages, "listBoxUsages");
            this.listBoxUsages.FormattingEnabled = true;
            this.listBoxUsages.Items.AddRange(new object[] {
            resources.GetString("listBoxUsages.Items"),
            resources.GetString("listBoxUsages.Items1")});
            this.listBoxUsages.Name = "listBoxUsages";
            // 
            // iptgNumericUpDownMinimumTemperature
            // 
            this.iptgNumericUpDownMinimumTemperature.BackColor = System.Drawing.Color.White;
            this.iptgNumericUpDownMinimumTemperature.ButtonRepeatInterval = 30;
            this.iptgNumericUpDownMinimumTemperature.Checked = false;
            this.iptgNumericUpDownMinimumTemperature.Client = null;
            this.iptgNumericUpDownMinimumTemperature.Depressed = false;
            resources.ApplyResources(this.iptgNumericUpDownMinimumTemperature, "iptgNumericUpDownMinimumTemperature");
            this.iptgNumericUpDownMinimumTemperature.HalfLife = 16;
            this.iptgNumericUpDownMinimumTemperature.Hover = false;
            this.iptgNumericUpDownMinimumTemperature.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.iptgNumericUpDownMinimumTemperature.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.iptgNumericUpDownMinimumTemperature.MaximumIntervals = 5;
            this.iptgNumericUpDownMinimumTemperature.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.iptgNumericUpDownMinimumTemperature.Name = "iptgNumericUpDownMinimumTemperature";
            this.iptgNumericUpDownMinimumTemperature.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.iptgNumericUpDownMinimumTemperature.ToolTipText = "";
            this.iptgNumericUpDownMinimumTemperature.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // panelTemperatureRange
            // 
            resources.ApplyResources(this.panelTemperatureRange, "panelTemperatureRange");
            this.panelTemperatureRange.Controls.Add(this.iptgComboBoxTemperatureRange);
            this.panelTemperatureRange.Controls.Add(this.labelTemperatireRange);
            this.panelTemperatureRange.Name = "panelTemperatureRange";
            // 
            // iptgComboBoxTemperatureRange
            // 
            this.iptgComboBoxTemperatureRange.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxTemperatureRange, "iptgComboBoxTemperatureRange");
            this.iptgComboBoxTemperatureRange.Checked = false;
            this.iptgComboBoxTemperatureRange.Client = null;
            this.iptgComboBoxTemperatureRange.Depressed = false;
            this.iptgComboBoxTemperatureRange.Hover = false;
            this.iptgComboBoxTemperatureRange.Name = "iptgComboBoxTemperatureRange";
            this.iptgComboBoxTemperatureRange.ToolTipText = "";
            // 
            // iptgNumericUpDownMaximumDutyCycle
            // 
            this.iptgNumericUpDownMaximumDutyCycle.BackColor = System.Drawing.Color.White;
            this.iptgNumericUpDownMaximumDutyCycle.ButtonRepeatInterval = 30;
            this.iptgNumericUpDownMaximumDutyCycle.Checked = false;
            this.iptgNumericUpDownMaximumDutyCycle.Client = null;
            this.iptgNumericUpDownMaximumDutyCycle.Depressed = false;
            resources.ApplyResources(this.iptgNumericUpDownMaximumDutyCycle, "iptgNumericUpDownMaximumDutyCycle");
            this.iptgNumericUpDownMaximumDutyCycle.HalfLife = 16;
            this.iptgNumericUpDownMaximumDutyCycle.Hover = false;
            this.iptgNumericUpDownMaximumDutyCycle.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.iptgNumericUpDownMaximumDutyCycle.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.iptgNumericUpDownMaximumDutyCycle.MaximumIntervals = 5;
            this.iptgNumericUpDownMaximumDutyCycle.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.iptgNumericUpDownMaximumDutyCycle.Name = "iptgNumericUpDownMaximumDutyCycle";
            this.iptgNumericUpDownMaximumDutyCycle.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.iptgNumericUpDownMaximumDutyCycle.ToolTipText = "";
            this.iptgNumericUpDownMaximumDutyCycle.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // panelMaximumTemperature
            // 
            resources.ApplyResources(this.panelMaximumTemperature, "panelMaximumTemperature");
            this.panelMaximumTemperature.Controls.Add(this.labelMinimumTemperature);
            this.panelMaximumTemperature.Controls.Add(this.iptgNumericUpDownMinimumTemperature);
            this.panelMaximumTemperature.Name = "panelMaximumTemperature";
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.panelZone);
            this.flowLayoutPanel.Controls.Add(this.panelUsages);
            this.flowLayoutPanel.Controls.Add(this.panelMaximumTemperature);
            this.flowLayoutPanel.Controls.Add(this.panelTemperatureRange);
            this.flowLayoutPanel.Controls.Add(this.panelDutyCycle);
            this.flowLayoutPanel.Controls.Add(this.panelMinOff);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // panelDutyCycle
            // 
            resources.ApplyResources(this.panelDutyCycle, "panelDutyCycle");
            this.panelDutyCycle.Controls.Add(this.labelDutyCycle);
            this.panelDutyCycle.Controls.Add(this.iptgNumericUpDownMaximumDutyCycle);
            this.panelDutyCycle.Name = "panelDutyCycle";
            // 
            // panelMinOff
            // 
            this.panelMinOff.Controls.Add(this.iptgCheckBoxMinOff);
            resources.ApplyResources(this.panelMinOff, "panelMinOff");
            this.panelMinOff.Name = "panelMinOff";
            // 
            // IPTGManualCoolingHeceta
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowLayoutPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGManualCoolingHeceta";
            this.panelZone.ResumeLayout(false);
            this.panelZone.PerformLayout();
            this.panelUsages.ResumeLayout(false);
            this.panelTemperatureRange.ResumeLayout(false);
            this.panelTemperatureRange.PerformLayout();
            this.panelMaximumTemperature.ResumeLayout(false);
            this.panelMaximumTemperature.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            this.panelDutyCycle.ResumeLayout(false);
            this.panelDutyCycle.PerformLayout();
            this.panelMinOff.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields
        /// <summary>
        /// Set by Connect and read by SelectZone. If Connect has not found a Heceta, SelectZone
        /// fails on it and reports the error in a popup.
        /// </summary>
        private IManualTuneThermalsInputHeceta m_Heceta = null;
        /// <summary>
        /// Zone and controller matched last by SelectZone; their inputs are what the child controls
        /// are connected to.
        /// </summary>
        private IManualTuneThermalsInputHecetaZone m_Zone = null;
        private IManualTuneThermalsInputHecetaFanController m_FanController = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Only builds the layout. The inputs stay unbound until Connect succeeds.
        /// </summary>
        public IPTGManualCoolingHeceta()
        {
            InitializeComponent();
        }
        #endregion
        #region Heceta settings
        /// <summary>
        /// Connect to the client.
        /// Initialize lists found in the view.
        /// </summary>
        public new bool Connect(PerfTuneClient client)
        {
            // Any failure, including a null path on the client, is rethrown wrapped in the
            // connection error message so the caller sees a single error type.
            try
            {
                Client = client;
                // get each of the input and reader variables
                m_Heceta = Client.PerfTune.ManualTune.Thermals.HecetaAuto;
                // With no Heceta or no fan controllers there is nothing to show, so false is
                // returned before the lists are touched.
                if (m_Heceta == null || m_Heceta.FanControllers == null || m_Heceta.FanControllers.Count == 0)
                    return false;

                iptgComboBoxZones.ComboBox.Items.Clear();
                listBoxUsages.Items.Clear();
                foreach (IManualTuneThermalsInputHecetaFanController hfc in m_Heceta.FanControllers)
                {
                    // A zone key shared by several controllers is listed once, since the Contains
                    // check skips repeats.
                    foreach (TempUsagesSensors tus in hfc.Zones.Keys)
                    {
                        IManualTuneThermalsInputHecetaZone hz = hfc.Zones[tus];
                        hz.ToString();
                        // Add the zone to the combo box, if it has not done so already.
                        if (!iptgComboBoxZones.ComboBox.Items.Contains(tus))
                            iptgComboBoxZones.ComboBox.Items.Add(tus);
                    }
                }
                // SelectZone is called directly after choosing index 0, so the controls are bound
                // without relying on the combo box raising its change event. False means the
                // controllers held no zones at all.
                if (0 < iptgComboBoxZones.ComboBox.Items.Count)
                {
                    // Select the first zone, a CPU one most likely. It will update the parameter description texts.
                    iptgComboBoxZones.ComboBox.SelectedIndex = 0;
                    SelectZone();
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                throw new Exception(Properties.Resources.ErrorManualTuneHecetaCoolingConnection, exc);
            }
        }

        /// <summary>
        /// Reset the input of each of the manual tune input controls to their original value.
        /// </summary>
        /// <param name="operation">Operation (software, bios) being reset.</param>
        public override void ResetControl(ResetControlOperations operation)
        {
            // Each child control restores its own value for the given operation; this method keeps
            // no values of its own.
            iptgCheckBoxMinOff.ResetControl(operation);
            iptgComboBoxZones.ResetControl(operation);
            iptgComboBoxTemperatureRange.ResetControl(operation);
            iptgNumericUpDownMaximumDutyCycle.ResetControl(operation);
            iptgNumericUpDownMinimumTemperature.ResetControl(operation);
        }


        /// <summary>
        /// Disconnect the manual tune user controls.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                // The base disconnect runs first, then the four controls that SelectZone connects.
                // Errors are shown in a popup and not rethrown, unlike in Connect.
                base.Disconnect();
                iptgNumericUpDownMaximumDutyCycle.Disconnect();
                iptgNumericUpDownMinimumTemperature.Disconnect();
                iptgComboBoxTemperatureRange.Disconnect();
                iptgCheckBoxMinOff.Disconnect();
            }
            catch (Exception exc)
            {
                IPTGPopupMessageBox messageBox = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneHecetaCoolingDisconnection, exc);
                messageBox.ShowDialog();
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Event associated with changing the selected Zone
        /// </summary>
        private void SelectZone()
        {
            try
            {
                // The zone key comes straight from the combo box selection; a cast failure is
                // caught below and shown as a zone-selection error.
                TempUsagesSensors tus = (TempUsagesSensors)iptgComboBoxZones.ComboBox.SelectedItem;
                listBoxUsages.Items.Clear();
                // Every controller is scanned, not just the first match. When several controllers
                // share the zone, the usages list and the controls both show the last matching
                // controller.
                foreach (IManualTuneThermalsInputHecetaFanController fc in m_Heceta.FanControllers)
                {
                    if (fc.Zones.Keys.Contains(tus))
                    {
                        // Fill the "Usages" list box.
                        listBoxUsages.Items.Clear();
                        foreach (FanUsages fu in fc.FanUsages)
                            listBoxUsages.Items.Add(fu);
                        
                        // Retrieve the current zone and fan controller settings
                        m_Zone = fc.Zones[tus];
                        // Kept in a field so the duty-cycle and min-off inputs below come from the
                        // same controller as the zone.
                        m_FanController = fc;
                        // Connect the zone's min temp
                        iptgNumericUpDownMinimumTemperature.Connect(Client, m_Zone.MinTemp);
                        //Connect the fan controller's max duty cycle
                        iptgNumericUpDownMaximumDutyCycle.Connect(Client, m_FanController.MaxDutyCycle);
                        //Connect the zone's temp range
                        iptgComboBoxTemperatureRange.Connect(Client, m_Zone.TempRange);

                        // Add the last wrinkle: this heceta does not have a "min off" control - only expose its UI if it has one.
                        if (m_FanController.MinDutyCycleOff.SupportedValues.Contains(true))
                        {
                            // The checkbox is shown and connected only when the controller lists
                            // true among its supported min-off values; otherwise it is hidden.
                            iptgCheckBoxMinOff.Visible = true;
                            iptgCheckBoxMinOff.Connect(Client, m_FanController.MinDutyCycleOff);
                        }
                        else
                            iptgCheckBoxMinOff.Visible = false;

                        //Hide the max duty cycle if we cant write to it
                        panelDutyCycle.Visible = m_FanController.MaxDutyCycle.IsValueWritable;
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are reported to the user in a popup, so a bad selection leaves the
                // control alive.
                IPTGPopupMessageBox messageBox = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneHecetaCoolingSelectingZone, exc);
                messageBox.ShowDialog();
            }
        }
        #endregion
        #region Selection events
        /// <summary>
        /// Every zone change rebinds all inputs through SelectZone.
        /// </summary>
        private void iptgComboBoxFanControllers_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectZone();
        }
        #endregion
    }
}
