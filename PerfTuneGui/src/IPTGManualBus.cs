/*
 * Connect reads the client's manual-tune Bus and Processor parameters and wires each present one
 * to its combo row. Rows without a parameter are hidden, and each row's asterisk follows
 * RequiresReboot. ResetControl and Disconnect forward to the same three combos. Any exception in
 * Connect or Disconnect is caught and shown in a modal popup instead of propagating.
 * InitializeComponent must run before Connect, since Connect uses the combo and panel fields it
 * creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.GenericParameters.Input;
using PerfTuneGui.Properties;

namespace PerfTuneGui
{
    /// <summary>
    /// Bus settings panel with PCIe, PCI and QPI multiplier rows. Rows whose parameter is absent
    /// are hidden, and an asterisk image marks a setting that needs a reboot.
    /// </summary>
    public class IPTGManualBus : IPTGUserControl
    {
        public IPTGManualBus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registering with the container before building the child controls lets the container's
        /// disposal also dispose this panel.
        /// </summary>
        public IPTGManualBus(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Any exception in these steps shows one modal error popup, and the rows after the failing
        /// step keep their designer state.
        /// </summary>
        public void Connect(PerfTuneClient client)
        {
            // Connect dereferences client.PerfTune.ManualTune without a check, so a null client or
            // ManualTune throws here and ends in the error popup with every row untouched.
            try
            {
                // Taken before the bus rows are wired up, so the QPI decision rests only on the
                // processor parameter existing.
                bool showQpiMultiplier = (client.PerfTune.ManualTune.Processor != null) && 
                                         (client.PerfTune.ManualTune.Processor.QpiMultiplier != null);
                // Display the PCIe Speed Control if it exists
                if (client.PerfTune.ManualTune.Bus != null && client.PerfTune.ManualTune.Bus.PcieFrequency != null)
                {
                    // The PCIe and PCI rows are tested independently. For example, a Bus with a
                    // PciFrequency but no PcieFrequency hides only the PCIe row and still connects
                    // PCI.
                    iptgComboBoxPcie.Connect(client, client.PerfTune.ManualTune.Bus.PcieFrequency); 
                    // The asterisk is only ever turned on here; a connected row that needs no
                    // reboot keeps whatever visibility the designer gave it.
                    if (client.PerfTune.ManualTune.RequiresReboot(client.PerfTune.ManualTune.Bus.PcieFrequency))
                    {
                        pictureBoxRebootRequiredPcie.Visible = true;
                    }
                }
                else
                {
                    // Label, combo and asterisk are hidden together so no orphan caption or marker
                    // is left in the flow layout.
                    iptgComboBoxPcie.Visible = false;
                    labelPcieFrequency.Visible = false;
                    pictureBoxRebootRequiredPcie.Visible = false;
                }

                // Display the Pci Speed Control if it exists
                if (client.PerfTune.ManualTune.Bus != null && client.PerfTune.ManualTune.Bus.PciFrequency != null)
                {
                    iptgComboBoxPci.Connect(client, client.PerfTune.ManualTune.Bus.PciFrequency);
                    if (client.PerfTune.ManualTune.RequiresReboot(client.PerfTune.ManualTune.Bus.PciFrequency))
                    {
                        pictureBoxRebootRequiredPci.Visible = true;
                    }
                }
                else
                {
                    iptgComboBoxPci.Visible = false;
                    labelPciBusFrequency.Visible = false;
                    pictureBoxRebootRequiredPci.Visible = false;
                }

                if (showQpiMultiplier)
                {
                    // Connect's result replaces the flag, so a multiplier that exists but fails to
                    // connect still hides the whole QPI panel.
                    showQpiMultiplier = iptgComboBoxQPIMultiplier.Connect(client, client.PerfTune.ManualTune.Processor.QpiMultiplier); 
                    // Unlike the PCIe and PCI asterisks, this one is set both on and off from
                    // RequiresReboot. When the combo fails to connect, hiding the panel below
                    // covers the asterisk anyway.
                    pictureBoxRebootQPIMultiplier.Visible = client.PerfTune.ManualTune.RequiresReboot(client.PerfTune.ManualTune.Processor.QpiMultiplier);
                }

                // The panel itself is hidden, not just its children, so the flow layout closes the
                // gap when the processor or its multiplier is missing.
                panelQPIMultiplier.Visible = showQpiMultiplier;
            }
            catch (Exception e)
            {
                // The popup is modal, so Connect does not return until the user dismisses it.
                IPTGPopupMessageBox popup = new IPTGPopupMessageBox(Resources.ErrorManualTuneBusConnection, e);
                popup.ShowDialog();
            }
        }

        /// <summary>
        /// The same reset operation is forwarded to all three combos.
        /// </summary>
        public override void ResetControl(ResetControlOperations operation)
        {
            // There is no visibility check, so combos in rows that Connect hid are reset as well.
            iptgComboBoxPci.ResetControl(operation);
            iptgComboBoxPcie.ResetControl(operation);
            iptgComboBoxQPIMultiplier.ResetControl(operation);
        }
        
        public override void Disconnect()
        {
            try
            {
                // The base disconnects first; if it throws, the combos are left connected and only
                // the popup is shown.
                base.Disconnect();
                // The combos are disconnected in this order whether or not their rows are visible.
                // A throw from one leaves the later combos connected.
                iptgComboBoxPci.Disconnect();
                iptgComboBoxPcie.Disconnect();
                iptgComboBoxQPIMultiplier.Disconnect();
            }
            catch (Exception e)
            {
                IPTGPopupMessageBox popup = new IPTGPopupMessageBox(Resources.ErrorManualTuneBusDiscconection, e);
                popup.ShowDialog();
            }
        }
        /// <summary>
        /// The components container owns the three combos and the tooltip, so disposing it releases
        /// them together with this panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, sizes and positions come from the resource file. The QPI panel is added to the
        /// flow layout first, so it comes before the PCIe and PCI rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGManualBus));
            this.labelPcieFrequency = new System.Windows.Forms.Label();
            this.labelPciBusFrequency = new System.Windows.Forms.Label();
            this.iptgComboBoxPcie = new PerfTuneGui.IPTGComboBox(this.components);
            this.iptgComboBoxPci = new PerfTuneGui.IPTGComboBox(this.components);
            this.pictureBoxRebootRequiredPcie = new System.Windows.Forms.PictureBox();
            this.pictureBoxRebootRequiredPci = new System.Windows.Forms.PictureBox();
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.pictureBoxRebootRequired = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelPcie = new System.Windows.Forms.Panel();
            this.panelPci = new System.Windows.Forms.Panel();
            this.panelQPIMultiplier = new System.Windows.Forms.Panel();
            this.pictureBoxRebootQPIMultiplier = new System.Windows.Forms.PictureBox();
            this.iptgComboBoxQPIMultiplier = new PerfTuneGui.IPTGComboBox(this.components);
            this.labelQPIMultiplier = new System.Windows.Forms.Label();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelRebootRequired = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredPcie)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredPci)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).BeginInit();
            this.flowLayoutPanel.SuspendLayout();
            this.panelPcie.SuspendLayout();
            this.panelPci.SuspendLayout();
            this.panelQPIMultiplier.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootQPIMultiplier)).BeginInit();
            this.SuspendLayout();
            // 
            // labelPcieFrequency
            // 
            resources.ApplyResources(this.labelPcieFrequency, "labelPcieFrequency");
            this.labelPcieFrequency.Name = "labelPcieFrequency";
            this.toolTips.SetToolTip(this.labelPcieFrequency, Resources.TooltipBus_PCIeFrequency);
            // 
            // labelPciBusFrequency
            // 
            resources.ApplyResources(this.labelPciBusFrequency, "labelPciBusFrequency");
            this.labelPciBusFrequency.Name = "labelPciBusFrequency";
            this.toolTips.SetToolTip(this.labelPciBusFrequency, Resources.TooltipBus_PCIFrequency);
            // 
            // iptgComboBoxPcie
            // 
            this.iptgComboBoxPcie.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxPcie, "iptgComboBoxPcie");
            this.iptgComboBoxPcie.Checked = false;
            this.iptgComboBoxPcie.Client = null;
            this.iptgComboBoxPcie.Depressed = false;
            this.iptgComboBoxPcie.Hover = false;
            this.iptgComboBoxPcie.Name = "iptgComboBoxPcie";
            this.toolTips.SetToolTip(this.iptgComboBoxPcie, Resources.TooltipBus_PCIeFrequency);
            this.iptgComboBoxPcie.ToolTipText = Resources.TooltipBus_PCIeFrequency;
            // 
            // iptgComboBoxPci
            // 
            this.iptgComboBoxPci.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxPci, "iptgComboBoxPci");
            this.iptgComboBoxPci.Checked = false;
            this.iptgComboBoxPci.Client = null;
            this.iptgComboBoxPci.Depressed = false;
            this.iptgComboBoxPci.Hover = false;
            this.iptgComboBoxPci.Name = "iptgComboBoxPci";
            this.toolTips.SetToolTip(this.iptgComboBoxPci, Resources.TooltipBus_PCIFrequency);
            this.iptgComboBoxPci.ToolTipText = Resources.TooltipBus_PCIFrequency;
            // 
            // pictureBoxRebootRequiredPcie
            // 
            this.pictureBoxRebootRequiredPcie.Image = Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredPcie, "pictureBoxRebootRequiredPcie");
            this.pictureBoxRebootRequiredPcie.Name = "pictureBoxRebootRequiredPcie";
            this.pictureBoxRebootRequiredPcie.TabStop = false;
            // 
            // pictureBoxRebootRequiredPci
            // 
            this.pictureBoxRebootRequiredPci.Image = Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredPci, "pictureBoxRebootRequiredPci");
            this.pictureBoxRebootRequiredPci.Name = "pictureBoxRebootRequiredPci";
            this.pictureBoxRebootRequiredPci.TabStop = false;
            // 
            // labelSubtitle
            // 
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // pictureBoxRebootRequired
            // 
            this.pictureBoxRebootRequired.Image = Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequired, "pictureBoxRebootRequired");
            this.pictureBoxRebootRequired.Name = "pictureBoxRebootRequired";
            this.pictureBoxRebootRequired.TabStop = false;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.panelQPIMultiplier);
            this.flowLayoutPanel.Controls.Add(this.panelPcie);
            this.flowLayoutPanel.Controls.Add(this.panelPci);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // panelPcie
            // 
            this.panelPcie.Controls.Add(this.labelPcieFrequency);
            this.panelPcie.Controls.Add(this.iptgComboBoxPcie);
            this.panelPcie.Controls.Add(this.pictureBoxRebootRequiredPcie);
            resources.ApplyResources(this.panelPcie, "panelPcie");
            this.panelPcie.Name = "panelPcie";
            this.toolTips.SetToolTip(this.panelPcie, Resources.TooltipBus_PCIeFrequency);
            // 
            // panelPci
            // 
            this.panelPci.Controls.Add(this.labelPciBusFrequency);
            this.panelPci.Controls.Add(this.iptgComboBoxPci);
            this.panelPci.Controls.Add(this.pictureBoxRebootRequiredPci);
            resources.ApplyResources(this.panelPci, "panelPci");
            this.panelPci.Name = "panelPci";
            this.toolTips.SetToolTip(this.panelPci, Resources.TooltipBus_PCIFrequency);
            // 
            // panelQPIMultiplier
            // 
            this.panelQPIMultiplier.Controls.Add(this.pictureBoxRebootQPIMultiplier);
            this.panelQPIMultiplier.Controls.Add(this.iptgComboBoxQPIMultiplier);
            this.panelQPIMultiplier.Controls.Add(this.labelQPIMultiplier);
            resources.ApplyResources(this.panelQPIMultiplier, "panelQPIMultiplier");
            this.panelQPIMultiplier.Name = "panelQPIMultiplier";
            // 
            // pictureBoxRebootQPIMultiplier
            // 
            this.pictureBoxRebootQPIMultiplier.Image = Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootQPIMultiplier, "pictureBoxRebootQPIMultiplier");
            this.pictureBoxRebootQPIMultiplier.Name = "pictureBoxRebootQPIMultiplier";
            this.pictureBoxRebootQPIMultiplier.TabStop = false;
            // 
            // iptgComboBoxQPIMultiplier
            // 
            this.iptgComboBoxQPIMultiplier.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgComboBoxQPIMultiplier, "iptgComboBoxQPIMultiplier");
            this.iptgComboBoxQPIMultiplier.Checked = false;
            this.iptgComboBoxQPIMultiplier.Client = null;
            this.iptgComboBoxQPIMultiplier.Depressed = false;
            this.iptgComboBoxQPIMultiplier.Hover = false;
            this.iptgComboBoxQPIMultiplier.Name = "iptgComboBoxQPIMultiplier";
            this.iptgComboBoxQPIMultiplier.ToolTipText = "";
            // 
            // labelQPIMultiplier
            // 
            resources.ApplyResources(this.labelQPIMultiplier, "labelQPIMultiplier");
            this.labelQPIMultiplier.Name = "labelQPIMultiplier";
            // 
            // labelRebootRequired
            // 
            this.labelRebootRequired.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.labelRebootRequired, "labelRebootRequired");
            this.labelRebootRequired.Name = "labelRebootRequired";
            // 
            // IPTGManualBus
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelRebootRequired);
            this.Controls.Add(this.flowLayoutPanel);
            this.Controls.Add(this.pictureBoxRebootRequired);
            this.Controls.Add(this.labelSubtitle);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGManualBus";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredPcie)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequiredPci)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).EndInit();
            this.flowLayoutPanel.ResumeLayout(false);
            this.panelPcie.ResumeLayout(false);
            this.panelPcie.PerformLayout();
            this.panelPci.ResumeLayout(false);
            this.panelPci.PerformLayout();
            this.panelQPIMultiplier.ResumeLayout(false);
            this.panelQPIMultiplier.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootQPIMultiplier)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Holds the combos and tooltip so that Dispose can release them as a group.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelPcieFrequency;
        private System.Windows.Forms.Label labelPciBusFrequency;
        private IPTGComboBox iptgComboBoxPcie;
        private IPTGComboBox iptgComboBoxPci;
        private System.Windows.Forms.PictureBox pictureBoxRebootRequiredPcie;
        private System.Windows.Forms.PictureBox pictureBoxRebootRequiredPci;
        private System.Windows.Forms.Label labelSubtitle;
        private System.Windows.Forms.PictureBox pictureBoxRebootRequired;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Panel panelPcie;
        private System.Windows.Forms.Panel panelPci;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.Label labelRebootRequired;
        private System.Windows.Forms.Panel panelQPIMultiplier;
        private System.Windows.Forms.Label labelQPIMultiplier;
        private System.Windows.Forms.PictureBox pictureBoxRebootQPIMultiplier;
        private IPTGComboBox iptgComboBoxQPIMultiplier;
    }
}
