/*
 * Lets the user pick one fan controller from the client's manual thermal control, set its duty
 * cycle and see its fan usages. Connect fills the combo box with 1-based controller numbers and
 * selects the first. The selection handler then runs SelectFanController, which binds the
 * duty-cycle control to that controller's DutyCycle and lists its usages through LoadFanUsages.
 * Combo items sit one above their controller index, so Connect must run before a selection is
 * handled. Errors at each step are shown in a popup message box instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using System.ComponentModel;

namespace PerfTuneGui
{
    public class IPTGManualCoolingManual : IPTGUserControl
    {
        /// <summary>
        /// Maps each localized usage string shown in listBoxUsages back to its FanUsages value; it
        /// is cleared and refilled for each selected controller.
        /// </summary>
        Dictionary<string, FanUsages> m_ComboBoxToTempUsageSensors = new Dictionary<string, FanUsages>();
        /// <summary>
        /// Manual duty-cycle thermal interface taken from the client in Connect;
        /// SelectFanController reads its FanControllers list, so it must be set first.
        /// </summary>
        IManualTuneThermalsInputManualDutyCycle m_Manual = null;

        private IContainer components;
        private ToolTip toolTips;
        private IPTGComboBox iptgComboBoxFanControllers;
        private FlowLayoutPanel flowLayoutPanel;
        private Panel panelFanController;
        private Label labelFanController;
        private Panel panelUsages;
        private Label labelDutyCycle;
        private IPTGNumericUpDown iptgNumericUpDownDutyCycle;
        private Panel panelDutyCycle;
        private ListBox listBoxUsages;

        public IPTGManualCoolingManual()
            : base()
        {
            InitializeComponent();
        }

        public void Connect(PerfTuneClient client)
        {
            try
            {
                Client = client;

                // load fan controller list
                this.iptgComboBoxFanControllers.ComboBox.Items.Clear();
                m_Manual = Client.PerfTune.ManualTune.Thermals.ManualThermalControl;
                IList<IManualTuneThermalsInputManualDutyCycleFanController> FanControllers = m_Manual.FanControllers;

                // give fan controller number
                int FanNumber = 1;
                // Only the count matters here: each controller adds its 1-based number, so three
                // controllers give the items 1, 2 and 3.
                foreach (var FanController in FanControllers)
                {
                    this.iptgComboBoxFanControllers.ComboBox.Items.Add(FanNumber++);
                }
                // Select the first controller when any exist, otherwise leave nothing selected so
                // SelectFanController returns early.
                iptgComboBoxFanControllers.ComboBox.SelectedIndex = 0 < m_Manual.FanControllers.Count ? 0 : -1;
            }
            catch (Exception exception)
            {
                IPTGPopupMessageBox messageBox = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneDutyCycleCoolingConnection, exception);
                messageBox.ShowDialog();
            }
        }

        // overridden to call the Duty Cycle reset
        public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
        {
            // Only the two child controls are reset; the base ResetControl is not called.
            iptgComboBoxFanControllers.ResetControl(operation);
            iptgNumericUpDownDutyCycle.ResetControl(operation);
            return;
        }

        // overridden to call the Duty Cycle disconnect
        public override void Disconnect()
        {
            try
            {
                base.Disconnect();
                // The duty-cycle control holds its own connection, so it is released separately
                // after the base disconnect.
                iptgNumericUpDownDutyCycle.Disconnect();
            }
            catch (Exception exception)
            {
                IPTGPopupMessageBox messageBox = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneDutyCycleCoolingDisonnection, exception);
                messageBox.ShowDialog();
            }
        }

        private void LoadFanUsages(IManualTuneThermalsInputManualDutyCycleFanController CurrentController)
        {
            try
            {
                // Clearing first keeps the map and the list in step with the newly selected
                // controller and drops the designer's initial list items.
                m_ComboBoxToTempUsageSensors.Clear();
                listBoxUsages.Items.Clear();
                foreach (FanUsages fanUsage in CurrentController.FanUsages)
                {
                    string localizedFanUsage = PerfTuneStrings.GetLocalizedString(fanUsage);
                    // Dictionary.Add throws on a repeated localized string; the catch then shows
                    // the error and any later usages stay unlisted.
                    m_ComboBoxToTempUsageSensors.Add(localizedFanUsage, fanUsage);
                    listBoxUsages.Items.Add(localizedFanUsage);
                }

            }
            catch (Exception exception)
            {
                IPTGPopupMessageBox messageBox = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneDutyCycleCoolingLoadFanUsages, exception);
                messageBox.ShowDialog();
            }
        }

        private void SelectFanController()
        {
            // no multiple selection in this control
            // so make sure that a controller has been loaded
            if (0 >= m_Manual.FanControllers.Count || 0 > iptgComboBoxFanControllers.ComboBox.SelectedIndex)
            {
                return;
            }
            try
            {
                // The selected item is the 1-based number added in Connect, so subtract one: item
                // 2 selects FanControllers[1].
                IManualTuneThermalsInputManualDutyCycleFanController CurrentController = m_Manual.FanControllers[(int)iptgComboBoxFanControllers.ComboBox.SelectedItem - 1];

                if (null == CurrentController)
                {
                    return;
                }
                // Bind the spinner, limited to 0 to 100 in steps of 1, to the chosen controller's
                // DutyCycle before listing its usages.
                this.iptgNumericUpDownDutyCycle.Connect(Client,
                    CurrentController.DutyCycle);
                LoadFanUsages(CurrentController);
            }
            catch (Exception exception)
            {
                IPTGPopupMessageBox messageBox = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneCoolingSelectFanController, exception);
                messageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Re-binds the duty-cycle control and the usage list whenever a different fan controller
        /// is chosen.
        /// </summary>
        private void iptgComboBoxFanControllers_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectFanController();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container that was passed to the tool tip and to both IPTG
            // controls when they were created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGManualCoolingManual));
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelFanController = new System.Windows.Forms.Label();
            this.labelDutyCycle = new System.Windows.Forms.Label();
            this.iptgComboBoxFanControllers = new PerfTuneGui.IPTGComboBox(this.components);
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelFanController = new System.Windows.Forms.Panel();
            this.panelUsages = new System.Windows.Forms.Panel();
            this.listBoxUsages = new System.Windows.Forms.ListBox();
            this.panelDutyCycle = new System.Windows.Forms.Panel();
            this.iptgNumericUpDownDutyCycle = new PerfTuneGui.IPTGNumericUpDown(this.components);
            this.flowLayoutPanel.SuspendLayout();
            this.panelFanController.SuspendLayout();
            this.panelUsages.SuspendLayout();
            this.panelDutyCycle.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFanController
            // 
            resources.ApplyResources(this.labelFanController, "labelFanController");
            this.labelFanController.Name = "labelFanController";
            this.toolTips.SetToolTip(this.labelFanController, global::PerfTuneGui.Properties.Resources.TooltipManualCooling_FanController);
            // 
            // labelDutyCycle
            // 
            resources.ApplyResources(this.labelDutyCycle, "labelDutyCycle");
            this.labelDutyCycle.Name = "labelDutyCycle";
            this.toolTips.SetToolTip(this.labelDutyCycle, global::PerfTuneGui.Properties.Resources.TooltipManualCooling_DutyCycle);
            // 
            // iptgComboBoxFanControllers
            // 
            resources.ApplyResources(this.iptgComboBoxFanControllers, "iptgComboBoxFanControllers");
            this.iptgComboBoxFanControllers.BackColor = System.Drawing.Color.White;
            this.iptgComboBoxFanControllers.Checked = false;
            this.iptgComboBoxFanControllers.Client = null;
            this.iptgComboBoxFanControllers.Depressed = false;
            this.iptgComboBoxFanControllers.Hover = false;
            this.iptgComboBoxFanControllers.Name = "iptgComboBoxFanControllers";
            this.iptgComboBoxFanControllers.ToolTipText = global::PerfTuneGui.Properties.Resources.TooltipManualCooling_FanController;
            this.iptgComboBoxFanControllers.SelectedIndexChanged += new System.EventHandler(this.iptgComboBoxFanControllers_SelectedIndexChanged);
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.panelFanController);
            this.flowLayoutPanel.Controls.Add(this.panelUsages);
            this.flowLayoutPanel.Controls.Add(this.panelDutyCycle);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // panelFanController
            // 
            this.panelFanController.Controls.Add(this.labelFanController);
            this.panelFanController.Controls.Add(this.iptgComboBoxFanControllers);
            resources.ApplyResources(this.panelFanController, "panelFanController");
            this.panelFanController.Name = "panelFanController";
            // 
            // panelUsages
            // 
            this.panelUsages.Controls.Add(this.listBoxUsages);
            resources.ApplyResources(this.panelUsages, "panelUsages");
            this.panelUsages.Name = "panelUsages";
            // 
            // listBoxUsages
            // 
            resources.ApplyResources(this.listBoxUsages, "listBoxUsages");
            this.listBoxUsages.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxUsages.FormattingEnabled = true;
            this.listBoxUsages.Items.AddRange(new object[] {
            resources.GetString("listBoxUsages.Items"),
            resources.GetString("listBoxUsages.Items1")});
            this.listBoxUsages.Name = "listBoxUsages";
            this.listBoxUsages.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // panelDutyCycle
            // 
            this.panelDutyCycle.Controls.Add(this.labelDutyCycle);
            this.panelDutyCycle.Controls.Add(this.iptgNumericUpDownDutyCycle);
            resources.ApplyResources(this.panelDutyCycle, "panelDutyCycle");
            this.panelDutyCycle.Name = "panelDutyCycle";
            // 
            // iptgNumericUpDownDutyCycle
            // 
            this.iptgNumericUpDownDutyCycle.BackColor = System.Drawing.Color.White;
            this.iptgNumericUpDownDutyCycle.ButtonRepeatInterval = 30;
            this.iptgNumericUpDownDutyCycle.Checked = false;
            this.iptgNumericUpDownDutyCycle.Client = null;
            this.iptgNumericUpDownDutyCycle.Depressed = false;
            resources.ApplyResources(this.iptgNumericUpDownDutyCycle, "iptgNumericUpDownDutyCycle");
            this.iptgNumericUpDownDutyCycle.HalfLife = 16;
            this.iptgNumericUpDownDutyCycle.Hover = false;
            this.iptgNumericUpDownDutyCycle.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.iptgNumericUpDownDutyCycle.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.iptgNumericUpDownDutyCycle.MaximumIntervals = 5;
            this.iptgNumericUpDownDutyCycle.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.iptgNumericUpDownDutyCycle.Name = "iptgNumericUpDownDutyCycle";
            this.iptgNumericUpDownDutyCycle.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.iptgNumericUpDownDutyCycle.ToolTipText = "";
            this.iptgNumericUpDownDutyCycle.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // IPTGManualCoolingManual
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowLayoutPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGManualCoolingManual";
            this.flowLayoutPanel.ResumeLayout(false);
            this.panelFanController.ResumeLayout(false);
            this.panelFanController.PerformLayout();
            this.panelUsages.ResumeLayout(false);
            this.panelDutyCycle.ResumeLayout(false);
            this.panelDutyCycle.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
