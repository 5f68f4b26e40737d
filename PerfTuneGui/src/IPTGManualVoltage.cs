/*
 * Builds a settings page where the user picks supply voltages, each in its own panel with a label,
 * a combo box and an asterisk marker stacked in a flow panel. Connect reads each voltage parameter
 * from the client's manual-tuning processor and memory settings, binds the matching combo box, and
 * sets the panel's and marker's visibility from the outcome. ResetControl and Disconnect forward
 * to the same nine combo boxes. The client is also stored on the base control, which Disconnect
 * releases before the combo boxes.
 */
namespace PerfTuneGui
{
    using Intel.GenericParameters.Input;
    using Intel.PerfTune.Client;
    using Intel.PerfTune.Public;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Settings page with one panel per supply voltage; a panel shows only when the client exposes
    /// that parameter and its combo box connects.
    /// </summary>
    public class IPTGManualVoltage : IPTGUserControl
    {
        /// <summary>
        /// Owns the combo boxes and the tooltip, which are created with it, and is disposed with
        /// this control.
        /// </summary>
        private IContainer components;
        private IPTGComboBox iptgComboBoxMchVoltage;
        private IPTGComboBox iptgComboBoxFsbVoltage;
        private Label labelCPUVoltage;
        private Label labelFSBVoltage;
        private Label labelMCHVoltage;
        /// <summary>
        /// Page-level asterisk shown beside labelRebootRequired; Connect never changes its
        /// visibility, unlike the per-panel markers.
        /// </summary>
        private PictureBox pictureBoxRebootRequired;
        private Label labelSubtitle;
        private Label labelICHVoltage;
        private IPTGComboBox iptgComboBoxIchVoltage;
        private Label labelMemoryVoltage;
        private IPTGComboBox iptgComboBoxMemoryVoltage;
        /// <summary>
        /// Stacks the nine voltage panels; a panel hidden by Connect leaves no gap.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel;
        private Panel panelCpuVoltage;
        private Panel panelFsbVoltage;
        private Panel panelMchVoltage;
        private Panel panelIchVoltage;
        private Panel panelMemoryVoltage;
        /// <summary>
        /// Each per-panel asterisk is shown or hidden by Connect from RequiresReboot for that
        /// panel's parameter.
        /// </summary>
        private PictureBox pictureBoxRebootRequiredFsbVoltage;
        private PictureBox pictureBoxRebootRequiredMchVoltage;
        private PictureBox pictureBoxRebootRequiredCpuVoltage;
        private PictureBox pictureBoxRebootRequiredIchVoltage;
        private PictureBox pictureBoxRebootRequiredMemoryVoltage;
        /// <summary>
        /// Provides hover text for labels, panels and combo boxes; owned by components.
        /// </summary>
        private ToolTip toolTips;
        private Label labelRebootRequired;
        private Panel panelUncoreVoltage;
        private IPTGComboBox iptgComboBoxUncoreVoltage;
        private Label labelUncoreVoltage;
        private PictureBox pictureBoxRebootRequiredUncoreVoltage;
        private Panel panelIohVoltage;
        /// <summary>
        /// Plays the same marker role as the other per-panel asterisks despite the shorter name.
        /// </summary>
        private PictureBox pictureBoxRebootIohVoltage;
        private IPTGComboBox iptgComboBoxIohVoltage;
        private Label labelIohVoltage;
        private Panel panelQpiVoltage;
        private PictureBox pictureBoxRebootRequiredQpiVoltage;
        private Label labelQpiVoltage;
        private IPTGComboBox iptgComboBoxQpiVoltage;
        private IPTGComboBox iptgComboBoxCpuVoltage;
        private Panel panelPchVoltage;
        private Label lblPchVoltage;
        private PictureBox pictureBoxRebootRequiredPchVoltage;
        private IPTGComboBox iptgComboBoxPchVoltage;

        /// <summary>
        /// With no container, the components are released only when this control itself is
        /// disposed.
        /// </summary>
        public IPTGManualVoltage()
        {
            // Panels keep whatever visibility the layout gives them until Connect decides it.
            this.InitializeComponent();
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose this control along with the
        /// rest.
        /// </summary>
        public IPTGManualVoltage(IContainer container)
        {
            container.Add(this);
            // Adding happens before any child is built, so a null container throws before
            // InitializeComponent runs.
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns true when at least one voltage panel is shown, so the caller can tell the page
        /// has something to offer; false means every panel is hidden.
        /// </summary>
        public bool Connect(PerfTuneClient client)
        {
            // Assigned only at the end of the try; the catch always throws, so the return never
            // sees an unassigned value.
            bool anyShown;
            try
            {
                // A null client, PerfTune or ManualTune throws here inside the try, so it surfaces
                // as the wrapped connection error.
                IManualTuneInputProcessor processor = client.PerfTune.ManualTune.Processor;
                IManualTuneInputMemoryBasics memoryBasics = client.PerfTune.ManualTune.MemoryBasics;
                // All availability checks run before any combo box connects. A null processor
                // hides every processor panel, while the memory panel depends only on the memory
                // settings.
                bool cpuVoltage = (processor != null) && (null != processor.CpuVoltage);
                bool fsbVoltage = (processor != null) && (null != processor.FsbVoltage);
                bool mchVoltage = (processor != null) && (null != processor.MchVoltage);
                bool ichVoltage = (processor != null) && (null != processor.IchVoltage);
                bool memoryVoltage = (memoryBasics != null) && (null != memoryBasics.MemoryVoltage);
                bool uncoreVoltage = (processor != null) && (null != processor.UncoreVoltage);
                bool qpiVoltage = (processor != null) && (null != processor.QpiVoltage);
                bool iohVoltage = (processor != null) && (null != processor.IohVoltage);
                bool pchVoltage = (processor != null) && (null != processor.PchVoltage);
                // The client is stored on the base control before the combo boxes connect, and
                // stays stored even if a connect below throws.
                base.Client = client;
                // Example: if CpuVoltage exists but the combo box's Connect returns false, the
                // flag becomes false and the panel hides, yet the marker is still updated.
                if (cpuVoltage)
                {
                    // Each flag is overwritten with the connect result, so a panel shows only if
                    // the parameter exists and the combo box accepted it.
                    cpuVoltage = this.iptgComboBoxCpuVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.CpuVoltage, null);
                    // The reboot marker is only updated for a present parameter; otherwise it
                    // keeps its previous state inside a hidden panel.
                    this.pictureBoxRebootRequiredCpuVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.CpuVoltage);
                }
                // Set whether or not the branch ran, so a later Connect to a client lacking this
                // parameter hides a panel an earlier Connect showed.
                this.panelCpuVoltage.Visible = cpuVoltage;
                if (fsbVoltage)
                {
                    fsbVoltage = this.iptgComboBoxFsbVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.FsbVoltage, null);
                    // RequiresReboot is asked even when the connect just returned false; the
                    // marker then sits in a hidden panel.
                    this.pictureBoxRebootRequiredFsbVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.FsbVoltage);
                }
                this.panelFsbVoltage.Visible = fsbVoltage;
                if (mchVoltage)
                {
                    mchVoltage = this.iptgComboBoxMchVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.MchVoltage, null);
                    this.pictureBoxRebootRequiredMchVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.MchVoltage);
                }
                this.panelMchVoltage.Visible = mchVoltage;
                if (ichVoltage)
                {
                    ichVoltage = this.iptgComboBoxIchVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.IchVoltage, null);
                    this.pictureBoxRebootRequiredIchVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.IchVoltage);
                }
                this.panelIchVoltage.Visible = ichVoltage;
                if (memoryVoltage)
                {
                    memoryVoltage = this.iptgComboBoxMemoryVoltage.Connect<float, IParameterInputDiscrete<float>>(client, memoryBasics.MemoryVoltage, null);
                    // Reboot need for the memory parameter is asked of the same ManualTune object
                    // as the processor parameters.
                    this.pictureBoxRebootRequiredMemoryVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(memoryBasics.MemoryVoltage);
                }
                this.panelMemoryVoltage.Visible = memoryVoltage;
                if (uncoreVoltage)
                {
                    uncoreVoltage = this.iptgComboBoxUncoreVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.UncoreVoltage, null);
                    this.pictureBoxRebootRequiredUncoreVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.UncoreVoltage);
                }
                this.panelUncoreVoltage.Visible = uncoreVoltage;
                if (qpiVoltage)
                {
                    qpiVoltage = this.iptgComboBoxQpiVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.QpiVoltage, null);
                    this.pictureBoxRebootRequiredQpiVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.QpiVoltage);
                }
                this.panelQpiVoltage.Visible = qpiVoltage;
                if (iohVoltage)
                {
                    iohVoltage = this.iptgComboBoxIohVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.IohVoltage, null);
                    // This is the one marker whose field name lacks "Required"; the behaviour
                    // matches the others.
                    this.pictureBoxRebootIohVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.IohVoltage);
                }
                this.panelIohVoltage.Visible = iohVoltage;
                if (pchVoltage)
                {
                    pchVoltage = this.iptgComboBoxPchVoltage.Connect<float, IParameterInputDiscrete<float>>(client, processor.PchVoltage, null);
                    this.pictureBoxRebootRequiredPchVoltage.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.PchVoltage);
                }
                this.panelPchVoltage.Visible = pchVoltage;
                // Any single shown panel is enough; the grouping does not change the result.
                anyShown = (((((cpuVoltage || fsbVoltage) || (mchVoltage || ichVoltage)) || (memoryVoltage || uncoreVoltage)) || iohVoltage) || qpiVoltage) || pchVoltage;
            }
            catch (Exception exception)
            {
                // A failure part way through leaves the panels already handled with their new
                // visibility. The original exception is kept as the inner exception.
                throw new Exception(Properties.Resources.ErrorManualProcConnection, exception);
            }
            // Example: with a null processor and only the memory parameter connecting, the result
            // is true while eight panels are hidden; with both settings null it is false.
            return anyShown;
        }

        /// <summary>
        /// The same reset operation is passed to each listed combo box in turn.
        /// </summary>
        public override void ResetControl(IPTGUserControl.ResetControlOperations operation)
        {
            // No try here, so an exception from one combo box skips those after it and reaches the
            // caller unwrapped. The order differs from Connect and Disconnect, with Ich before
            // Mch.
            this.iptgComboBoxCpuVoltage.ResetControl(operation);
            this.iptgComboBoxFsbVoltage.ResetControl(operation);
            this.iptgComboBoxIchVoltage.ResetControl(operation);
            this.iptgComboBoxMchVoltage.ResetControl(operation);
            this.iptgComboBoxMemoryVoltage.ResetControl(operation);
            this.iptgComboBoxIohVoltage.ResetControl(operation);
            this.iptgComboBoxUncoreVoltage.ResetControl(operation);
            this.iptgComboBoxQpiVoltage.ResetControl(operation);
            this.iptgComboBoxPchVoltage.ResetControl(operation);
        }

        /// <summary>
        /// Releases the base control's client and then every combo box, including those whose
        /// panels Connect hid.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                // The base is disconnected first; if it throws, none of the combo boxes are
                // disconnected.
                base.Disconnect();
                // One combo box throwing leaves the ones after it still connected, since the catch
                // wraps the whole sequence. Panel and marker visibility are not reset, so they
                // keep their last state until the next Connect.
                this.iptgComboBoxCpuVoltage.Disconnect();
                this.iptgComboBoxFsbVoltage.Disconnect();
                this.iptgComboBoxMchVoltage.Disconnect();
                this.iptgComboBoxIchVoltage.Disconnect();
                this.iptgComboBoxMemoryVoltage.Disconnect();
                this.iptgComboBoxIohVoltage.Disconnect();
                this.iptgComboBoxUncoreVoltage.Disconnect();
                this.iptgComboBoxQpiVoltage.Disconnect();
                this.iptgComboBoxPchVoltage.Disconnect();
            }
            catch (Exception exception)
            {
                // Errors are shown to the user rather than rethrown, so a caller carries on as if
                // the disconnect finished.
                new IPTGPopupMessageBox(Properties.Resources.ErrorManualProcDisconnection, exception).ShowDialog();
            }
        }

        /// <summary>
        /// Runs with disposing true from Dispose() and false from a finalizer; only the first
        /// releases managed children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The combo boxes and tooltip were created with this container, so disposing it
            // disposes them too.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The base dispose also disposes the child controls in Controls, covering the labels,
            // panels and picture boxes that are not in components.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panels are added to the flow panel in this order, which sets the row order, and hidden
        /// panels take no space. Layout is suspended until all properties are applied.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IPTGManualVoltage));
            this.iptgComboBoxMchVoltage = new IPTGComboBox(this.components);
            this.labelCPUVoltage = new Label();
            this.labelFSBVoltage = new Label();
            this.labelMCHVoltage = new Label();
            this.iptgComboBoxFsbVoltage = new IPTGComboBox(this.components);
            this.pictureBoxRebootRequired = new PictureBox();
            this.labelSubtitle = new Label();
            this.labelICHVoltage = new Label();
            this.iptgComboBoxIchVoltage = new IPTGComboBox(this.components);
            this.labelMemoryVoltage = new Label();
            this.iptgComboBoxMemoryVoltage = new IPTGComboBox(this.components);
            this.flowLayoutPanel = new FlowLayoutPanel();
            this.panelCpuVoltage = new Panel();
            this.pictureBoxRebootRequiredCpuVoltage = new PictureBox();
            this.iptgComboBoxCpuVoltage = new IPTGComboBox(this.components);
            this.panelFsbVoltage = new Panel();
            this.pictureBoxRebootRequiredFsbVoltage = new PictureBox();
            this.panelMchVoltage = new Panel();
            this.pictureBoxRebootRequiredMchVoltage = new PictureBox();
            this.panelIchVoltage = new Panel();
            this.pictureBoxRebootRequiredIchVoltage = new PictureBox();
            this.panelMemoryVoltage = new Panel();
            this.pictureBoxRebootRequiredMemoryVoltage = new PictureBox();
            this.panelUncoreVoltage = new Panel();
            this.pictureBoxRebootRequiredUncoreVoltage = new PictureBox();
            this.iptgComboBoxUncoreVoltage = new IPTGComboBox(this.components);
            this.labelUncoreVoltage = new Label();
            this.panelQpiVoltage = new Panel();
            this.iptgComboBoxQpiVoltage = new IPTGComboBox(this.components);
            this.pictureBoxRebootRequiredQpiVoltage = new PictureBox();
            this.labelQpiVoltage = new Label();
            this.panelIohVoltage = new Panel();
            this.pictureBoxRebootIohVoltage = new PictureBox();
            this.iptgComboBoxIohVoltage = new IPTGComboBox(this.components);
            this.labelIohVoltage = new Label();
            this.panelPchVoltage = new Panel();
            this.pictureBoxRebootRequiredPchVoltage = new PictureBox();
            this.lblPchVoltage = new Label();
            this.toolTips = new ToolTip(this.components);
            this.labelRebootRequired = new Label();
            this.iptgComboBoxPchVoltage = new IPTGComboBox(this.components);
            ((ISupportInitialize) this.pictureBoxRebootRequired).BeginInit();
            this.flowLayoutPanel.SuspendLayout();
            this.panelCpuVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredCpuVoltage).BeginInit();
            this.panelFsbVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredFsbVoltage).BeginInit();
            this.panelMchVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredMchVoltage).BeginInit();
            this.panelIchVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredIchVoltage).BeginInit();
            this.panelMemoryVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredMemoryVoltage).BeginInit();
            this.panelUncoreVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredUncoreVoltage).BeginInit();
            this.panelQpiVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredQpiVoltage).BeginInit();
            this.panelIohVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootIohVoltage).BeginInit();
            this.panelPchVoltage.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredPchVoltage).BeginInit();
            base.SuspendLayout();
            this.iptgComboBoxMchVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxMchVoltage, "iptgComboBoxMchVoltage");
            this.iptgComboBoxMchVoltage.Checked = false;
            this.iptgComboBoxMchVoltage.Client = null;
            this.iptgComboBoxMchVoltage.Depressed = false;
            this.iptgComboBoxMchVoltage.Hover = false;
            this.iptgComboBoxMchVoltage.Name = "iptgComboBoxMchVoltage";
            this.toolTips.SetToolTip(this.iptgComboBoxMchVoltage, Properties.Resources.TooltipVoltage_MCH);
            this.iptgComboBoxMchVoltage.ToolTipText = Properties.Resources.TooltipVoltage_MCH;
            resources.ApplyResources(this.labelCPUVoltage, "labelCPUVoltage");
            this.labelCPUVoltage.Name = "labelCPUVoltage";
            this.toolTips.SetToolTip(this.labelCPUVoltage, Properties.Resources.TooltipVoltage_CPU);
            resources.ApplyResources(this.labelFSBVoltage, "labelFSBVoltage");
            this.labelFSBVoltage.Name = "labelFSBVoltage";
            this.toolTips.SetToolTip(this.labelFSBVoltage, Properties.Resources.TooltipVoltage_FSB);
            resources.ApplyResources(this.labelMCHVoltage, "labelMCHVoltage");
            this.labelMCHVoltage.Name = "labelMCHVoltage";
            this.toolTips.SetToolTip(this.labelMCHVoltage, Properties.Resources.TooltipVoltage_MCH);
            this.iptgComboBoxFsbVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxFsbVoltage, "iptgComboBoxFsbVoltage");
            this.iptgComboBoxFsbVoltage.Checked = false;
            this.iptgComboBoxFsbVoltage.Client = null;
            this.iptgComboBoxFsbVoltage.Depressed = false;
            this.iptgComboBoxFsbVoltage.Hover = false;
            this.iptgComboBoxFsbVoltage.Name = "iptgComboBoxFsbVoltage";
            this.toolTips.SetToolTip(this.iptgComboBoxFsbVoltage, Properties.Resources.TooltipVoltage_FSB);
            this.iptgComboBoxFsbVoltage.ToolTipText = Properties.Resources.TooltipVoltage_FSB;
            this.pictureBoxRebootRequired.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequired, "pictureBoxRebootRequired");
            this.pictureBoxRebootRequired.Name = "pictureBoxRebootRequired";
            this.pictureBoxRebootRequired.TabStop = false;
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.Name = "labelSubtitle";
            resources.ApplyResources(this.labelICHVoltage, "labelICHVoltage");
            this.labelICHVoltage.Name = "labelICHVoltage";
            this.toolTips.SetToolTip(this.labelICHVoltage, Properties.Resources.TooltipVoltage_ICH);
            this.iptgComboBoxIchVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxIchVoltage, "iptgComboBoxIchVoltage");
            this.iptgComboBoxIchVoltage.Checked = false;
            this.iptgComboBoxIchVoltage.Client = null;
            this.iptgComboBoxIchVoltage.Depressed = false;
            this.iptgComboBoxIchVoltage.Hover = false;
            this.iptgComboBoxIchVoltage.Name = "iptgComboBoxIchVoltage";
            this.toolTips.SetToolTip(this.iptgComboBoxIchVoltage, Properties.Resources.TooltipVoltage_ICH);
            this.iptgComboBoxIchVoltage.ToolTipText = Properties.Resources.TooltipVoltage_ICH;
            resources.ApplyResources(this.labelMemoryVoltage, "labelMemoryVoltage");
            this.labelMemoryVoltage.Name = "labelMemoryVoltage";
            this.toolTips.SetToolTip(this.labelMemoryVoltage, resources.GetString("labelMemoryVoltage.ToolTip"));
            this.iptgComboBoxMemoryVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxMemoryVoltage, "iptgComboBoxMemoryVoltage");
            this.iptgComboBoxMemoryVoltage.Checked = false;
            this.iptgComboBoxMemoryVoltage.Client = null;
            this.iptgComboBoxMemoryVoltage.Depressed = false;
            this.iptgComboBoxMemoryVoltage.Hover = false;
            this.iptgComboBoxMemoryVoltage.Name = "iptgComboBoxMemoryVoltage";
            this.toolTips.SetToolTip(this.iptgComboBoxMemoryVoltage, Properties.Resources.TooltipVoltage_Memory);
            this.iptgComboBoxMemoryVoltage.ToolTipText = Properties.Resources.TooltipVoltage_Memory;
            this.flowLayoutPanel.Controls.Add(this.panelCpuVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelFsbVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelMchVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelIchVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelMemoryVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelUncoreVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelQpiVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelIohVoltage);
            this.flowLayoutPanel.Controls.Add(this.panelPchVoltage);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.panelCpuVoltage.Controls.Add(this.pictureBoxRebootRequiredCpuVoltage);
            this.panelCpuVoltage.Controls.Add(this.labelCPUVoltage);
            this.panelCpuVoltage.Controls.Add(this.iptgComboBoxCpuVoltage);
            resources.ApplyResources(this.panelCpuVoltage, "panelCpuVoltage");
            this.panelCpuVoltage.Name = "panelCpuVoltage";
            this.toolTips.SetToolTip(this.panelCpuVoltage, Properties.Resources.Voltage_CPU);
            this.pictureBoxRebootRequiredCpuVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredCpuVoltage, "pictureBoxRebootRequiredCpuVoltage");
            this.pictureBoxRebootRequiredCpuVoltage.Name = "pictureBoxRebootRequiredCpuVoltage";
            this.pictureBoxRebootRequiredCpuVoltage.TabStop = false;
            this.iptgComboBoxCpuVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxCpuVoltage, "iptgComboBoxCpuVoltage");
            this.iptgComboBoxCpuVoltage.Checked = false;
            this.iptgComboBoxCpuVoltage.Client = null;
            this.iptgComboBoxCpuVoltage.Depressed = false;
            this.iptgComboBoxCpuVoltage.Hover = false;
            this.iptgComboBoxCpuVoltage.Name = "iptgComboBoxCpuVoltage";
            this.toolTips.SetToolTip(this.iptgComboBoxCpuVoltage, Properties.Resources.TooltipVoltage_CPU);
            this.iptgComboBoxCpuVoltage.ToolTipText = Properties.Resources.TooltipVoltage_CPU;
            this.panelFsbVoltage.Controls.Add(this.pictureBoxRebootRequiredFsbVoltage);
            this.panelFsbVoltage.Controls.Add(this.labelFSBVoltage);
            this.panelFsbVoltage.Controls.Add(this.iptgComboBoxFsbVoltage);
            resources.ApplyResources(this.panelFsbVoltage, "panelFsbVoltage");
            this.panelFsbVoltage.Name = "panelFsbVoltage";
            this.toolTips.SetToolTip(this.panelFsbVoltage, Properties.Resources.TooltipVoltage_FSB);
            this.pictureBoxRebootRequiredFsbVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredFsbVoltage, "pictureBoxRebootRequiredFsbVoltage");
            this.pictureBoxRebootRequiredFsbVoltage.Name = "pictureBoxRebootRequiredFsbVoltage";
            this.pictureBoxRebootRequiredFsbVoltage.TabStop = false;
            this.panelMchVoltage.Controls.Add(this.pictureBoxRebootRequiredMchVoltage);
            this.panelMchVoltage.Controls.Add(this.labelMCHVoltage);
            this.panelMchVoltage.Controls.Add(this.iptgComboBoxMchVoltage);
            resources.ApplyResources(this.panelMchVoltage, "panelMchVoltage");
            this.panelMchVoltage.Name = "panelMchVoltage";
            this.toolTips.SetToolTip(this.panelMchVoltage, Properties.Resources.TooltipVoltage_MCH);
            this.pictureBoxRebootRequiredMchVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredMchVoltage, "pictureBoxRebootRequiredMchVoltage");
            this.pictureBoxRebootRequiredMchVoltage.Name = "pictureBoxRebootRequiredMchVoltage";
            this.pictureBoxRebootRequiredMchVoltage.TabStop = false;
            this.panelIchVoltage.Controls.Add(this.pictureBoxRebootRequiredIchVoltage);
            this.panelIchVoltage.Controls.Add(this.labelICHVoltage);
            this.panelIchVoltage.Controls.Add(this.iptgComboBoxIchVoltage);
            resources.ApplyResources(this.panelIchVoltage, "panelIchVoltage");
            this.panelIchVoltage.Name = "panelIchVoltage";
            this.toolTips.SetToolTip(this.panelIchVoltage, Properties.Resources.TooltipVoltage_ICH);
            this.pictureBoxRebootRequiredIchVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredIchVoltage, "pictureBoxRebootRequiredIchVoltage");
            this.pictureBoxRebootRequiredIchVoltage.Name = "pictureBoxRebootRequiredIchVoltage";
            this.pictureBoxRebootRequiredIchVoltage.TabStop = false;
            this.panelMemoryVoltage.Controls.Add(this.pictureBoxRebootRequiredMemoryVoltage);
            this.panelMemoryVoltage.Controls.Add(this.labelMemoryVoltage);
            this.panelMemoryVoltage.Controls.Add(this.iptgComboBoxMemoryVoltage);
            resources.ApplyResources(this.panelMemoryVoltage, "panelMemoryVoltage");
            this.panelMemoryVoltage.Name = "panelMemoryVoltage";
            this.toolTips.SetToolTip(this.panelMemoryVoltage, Properties.Resources.TooltipVoltage_Memory);
            this.pictureBoxRebootRequiredMemoryVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredMemoryVoltage, "pictureBoxRebootRequiredMemoryVoltage");
            this.pictureBoxRebootRequiredMemoryVoltage.Name = "pictureBoxRebootRequiredMemoryVoltage";
            this.pictureBoxRebootRequiredMemoryVoltage.TabStop = false;
            this.panelUncoreVoltage.Controls.Add(this.pictureBoxRebootRequiredUncoreVoltage);
            this.panelUncoreVoltage.Controls.Add(this.iptgComboBoxUncoreVoltage);
            this.panelUncoreVoltage.Controls.Add(this.labelUncoreVoltage);
            resources.ApplyResources(this.panelUncoreVoltage, "panelUncoreVoltage");
            this.panelUncoreVoltage.Name = "panelUncoreVoltage";
            this.pictureBoxRebootRequiredUncoreVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredUncoreVoltage, "pictureBoxRebootRequiredUncoreVoltage");
            this.pictureBoxRebootRequiredUncoreVoltage.Name = "pictureBoxRebootRequiredUncoreVoltage";
            this.pictureBoxRebootRequiredUncoreVoltage.TabStop = false;
            this.iptgComboBoxUncoreVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxUncoreVoltage, "iptgComboBoxUncoreVoltage");
            this.iptgComboBoxUncoreVoltage.Checked = false;
            this.iptgComboBoxUncoreVoltage.Client = null;
            this.iptgComboBoxUncoreVoltage.Depressed = false;
            this.iptgComboBoxUncoreVoltage.Hover = false;
            this.iptgComboBoxUncoreVoltage.Name = "iptgComboBoxUncoreVoltage";
            this.iptgComboBoxUncoreVoltage.ToolTipText = "";
            resources.ApplyResources(this.labelUncoreVoltage, "labelUncoreVoltage");
            this.labelUncoreVoltage.Name = "labelUncoreVoltage";
            this.panelQpiVoltage.Controls.Add(this.iptgComboBoxQpiVoltage);
            this.panelQpiVoltage.Controls.Add(this.pictureBoxRebootRequiredQpiVoltage);
            this.panelQpiVoltage.Controls.Add(this.labelQpiVoltage);
            resources.ApplyResources(this.panelQpiVoltage, "panelQpiVoltage");
            this.panelQpiVoltage.Name = "panelQpiVoltage";
            this.iptgComboBoxQpiVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxQpiVoltage, "iptgComboBoxQpiVoltage");
            this.iptgComboBoxQpiVoltage.Checked = false;
            this.iptgComboBoxQpiVoltage.Client = null;
            this.iptgComboBoxQpiVoltage.Depressed = false;
            this.iptgComboBoxQpiVoltage.Hover = false;
            this.iptgComboBoxQpiVoltage.Name = "iptgComboBoxQpiVoltage";
            this.iptgComboBoxQpiVoltage.ToolTipText = "";
            this.pictureBoxRebootRequiredQpiVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredQpiVoltage, "pictureBoxRebootRequiredQpiVoltage");
            this.pictureBoxRebootRequiredQpiVoltage.Name = "pictureBoxRebootRequiredQpiVoltage";
            this.pictureBoxRebootRequiredQpiVoltage.TabStop = false;
            resources.ApplyResources(this.labelQpiVoltage, "labelQpiVoltage");
            this.labelQpiVoltage.Name = "labelQpiVoltage";
            this.panelIohVoltage.Controls.Add(this.pictureBoxRebootIohVoltage);
            this.panelIohVoltage.Controls.Add(this.iptgComboBoxIohVoltage);
            this.panelIohVoltage.Controls.Add(this.labelIohVoltage);
            resources.ApplyResources(this.panelIohVoltage, "panelIohVoltage");
            this.panelIohVoltage.Name = "panelIohVoltage";
            this.pictureBoxRebootIohVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootIohVoltage, "pictureBoxRebootIohVoltage");
            this.pictureBoxRebootIohVoltage.Name = "pictureBoxRebootIohVoltage";
            this.pictureBoxRebootIohVoltage.TabStop = false;
            this.iptgComboBoxIohVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxIohVoltage, "iptgComboBoxIohVoltage");
            this.iptgComboBoxIohVoltage.Checked = false;
            this.iptgComboBoxIohVoltage.Client = null;
            this.iptgComboBoxIohVoltage.Depressed = false;
            this.iptgComboBoxIohVoltage.Hover = false;
            this.iptgComboBoxIohVoltage.Name = "iptgComboBoxIohVoltage";
            this.iptgComboBoxIohVoltage.ToolTipText = "";
            resources.ApplyResources(this.labelIohVoltage, "labelIohVoltage");
            this.labelIohVoltage.Name = "labelIohVoltage";
            this.panelPchVoltage.Controls.Add(this.iptgComboBoxPchVoltage);
            this.panelPchVoltage.Controls.Add(this.pictureBoxRebootRequiredPchVoltage);
            this.panelPchVoltage.Controls.Add(this.lblPchVoltage);
            resources.ApplyResources(this.panelPchVoltage, "panelPchVoltage");
            this.panelPchVoltage.Name = "panelPchVoltage";
            this.pictureBoxRebootRequiredPchVoltage.Image = Properties.Resources.asterisk;
            resources.ApplyResources(this.pictureBoxRebootRequiredPchVoltage, "pictureBoxRebootRequiredPchVoltage");
            this.pictureBoxRebootRequiredPchVoltage.Name = "pictureBoxRebootRequiredPchVoltage";
            this.pictureBoxRebootRequiredPchVoltage.TabStop = false;
            resources.ApplyResources(this.lblPchVoltage, "lblPchVoltage");
            this.lblPchVoltage.Name = "lblPchVoltage";
            this.toolTips.SetToolTip(this.lblPchVoltage, resources.GetString("lblPchVoltage.ToolTip"));
            this.labelRebootRequired.FlatStyle = FlatStyle.Flat;
            resources.ApplyResources(this.labelRebootRequired, "labelRebootRequired");
            this.labelRebootRequired.Name = "labelRebootRequired";
            this.iptgComboBoxPchVoltage.BackColor = Color.White;
            resources.ApplyResources(this.iptgComboBoxPchVoltage, "iptgComboBoxPchVoltage");
            this.iptgComboBoxPchVoltage.Checked = false;
            this.iptgComboBoxPchVoltage.Client = null;
            this.iptgComboBoxPchVoltage.Depressed = false;
            this.iptgComboBoxPchVoltage.Hover = false;
            this.iptgComboBoxPchVoltage.Name = "iptgComboBoxPchVoltage";
            this.iptgComboBoxPchVoltage.ToolTipText = "";
            this.BackColor = Color.White;
            this.Controls.Add(this.labelRebootRequired);
            this.Controls.Add(this.labelSubtitle);
            this.Controls.Add(this.pictureBoxRebootRequired);
            this.Controls.Add(this.flowLayoutPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGManualVoltage";
            ((ISupportInitialize) this.pictureBoxRebootRequired).EndInit();
            this.flowLayoutPanel.ResumeLayout(false);
            this.panelCpuVoltage.ResumeLayout(false);
            this.panelCpuVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredCpuVoltage).EndInit();
            this.panelFsbVoltage.ResumeLayout(false);
            this.panelFsbVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredFsbVoltage).EndInit();
            this.panelMchVoltage.ResumeLayout(false);
            this.panelMchVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredMchVoltage).EndInit();
            this.panelIchVoltage.ResumeLayout(false);
            this.panelIchVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredIchVoltage).EndInit();
            this.panelMemoryVoltage.ResumeLayout(false);
            this.panelMemoryVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredMemoryVoltage).EndInit();
            this.panelUncoreVoltage.ResumeLayout(false);
            this.panelUncoreVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredUncoreVoltage).EndInit();
            this.panelQpiVoltage.ResumeLayout(false);
            this.panelQpiVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredQpiVoltage).EndInit();
            this.panelIohVoltage.ResumeLayout(false);
            this.panelIohVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootIohVoltage).EndInit();
            this.panelPchVoltage.ResumeLayout(false);
            this.panelPchVoltage.PerformLayout();
            ((ISupportInitialize) this.pictureBoxRebootRequiredPchVoltage).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
