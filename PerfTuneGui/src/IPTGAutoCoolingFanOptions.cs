/*
 * Builds the acoustics settings panel for automatic tuning and ties its controls to inputs read
 * from a client. Connect stores the client and its acoustics object. ShowExistingControls then
 * sets visibility from which inputs are non-null. Connect binds the noise-limit radio buttons and
 * the preview button, and CoolingDetailsEnabled binds the case-fan spinner and the per-component
 * cooling rows according to the details check box. The presence flags are shared state that
 * ShowExistingControls, CoolingDetailsEnabled and Connect all rewrite, and Connect returns their
 * OR after binding. Disconnect unbinds the child controls, and the preview helpers act on the
 * stored acoustics object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Public;
using Intel.PerfTune.Client;

namespace PerfTuneGui
{
    /// <summary>
    /// Acoustic options for automatic tuning. Each group of controls is shown and bound only when
    /// the matching acoustics input exists on the connected client.
    /// </summary>
    public class IPTGAutoCoolingFanOptions : IPTGUserControl
    {
        #region fields

        /// <summary>
        /// Taken from the client in Connect. It stays null until then and is kept as is when
        /// Connect is later called with null.
        /// </summary>
        private Intel.PerfTune.Public.IAutoTuneInputAcoustics m_Acoustics;
        /// <summary>
        /// These flags record which groups are present. They are recomputed by ShowExistingControls
        /// and CoolingDetailsEnabled and combined into the return value of Connect.
        /// </summary>
        private bool m_CaseFans = false;
        private bool m_AcousticLimit = false;
        /// <summary>
        /// ShowExistingControls sets this from whether PreviewNoise exists, and Connect then
        /// overwrites it with whether the preview button bound. StartPreview checks it before
        /// writing anything.
        /// </summary>
        private bool m_PreviewNoise;
        /// <summary>
        /// True only when ComponentCooling exists and supports CPU, MCH or both.
        /// ShowExistingControls forces it false otherwise.
        /// </summary>
        private bool m_ComponentCooling;
        /// <summary>
        /// Set from SupportedComponents inside ShowExistingControls. Together with the MCH flag it
        /// decides whether component cooling counts as present.
        /// </summary>
        private bool m_CoolingRadioButtonCpu;
        private bool m_CoolingRadioButtonMch;

        /// <summary>
        /// Designer container given to the image list, the tooltips and the custom spinner, button
        /// and radio buttons. It is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxMemoryTimingDivider;
        private System.Windows.Forms.Label labelLiquidCooling;
        private System.Windows.Forms.Label labelHeatsinkWithFan;
        private System.Windows.Forms.Label labelHeatsinkOnly;
        private System.Windows.Forms.Label labelCaseFans;
        private System.Windows.Forms.CheckBox checkBoxEnableCoolingDetails;
        private IPTGCoolingRadioButtons iptgCoolingRadioButtonCpu;
        private IPTGCoolingRadioButtons iptgCoolingRadioButtonMch;
        private IPTGNumericUpDown iptgNumericUpDownCaseFans;
        public System.Windows.Forms.ImageList imageListButtons;
        private IPTGButton iptgButtonPreview;
        private IPTGRadioButton iptgRadioButtonPerformance;
        private IPTGRadioButton iptgRadioButtonNormal;
        private IPTGRadioButton iptgRadioButtonQuiet;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.Label labelCPUCooling;
        private System.Windows.Forms.Label labelMCH;
        private System.Windows.Forms.Label labelPreferredFanSetting;
        private System.Windows.Forms.Label labelSubtitle;
        #endregion
        #region properties

        /// <summary>
        /// Setting this raises CheckedChanged, which binds or unbinds the cooling controls.
        /// </summary>
        public bool EnableCoolingDetails
        {
            set { this.checkBoxEnableCoolingDetails.Checked = value; }
            get { return this.checkBoxEnableCoolingDetails.Checked; }
        }

        /// <summary>
        /// Always 2, independent of the case fan spinner, which starts at 0 within a range of 0 to
        /// 100.
        /// </summary>
        public int DefaultNumberOfFans
        {
            get { return 2; }
        }
        #endregion

        #region constructors

        public IPTGAutoCoolingFanOptions()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            // Repeats the designer's assignment of the image list to the preview button, after
            // InitializeComponent has created both.
            this.iptgButtonPreview.imageListButtons = this.imageListButtons;
        }
        #endregion

        #region methods

        private void CheckBoxEnableCoolingDetails_CheckedChanged(object sender, System.EventArgs e)
        {
            // Passes the new check state straight through. Checking binds the cooling rows and
            // unchecking unbinds them, while the case-fan spinner is rebound either way and only
            // its Enabled state changes.
            this.CoolingDetailsEnabled(this.checkBoxEnableCoolingDetails.Checked);
        }

        /// <summary>
        /// Re-checks the case fan input on every call. The spinner stays visible only if it binds
        /// successfully.
        /// </summary>
        private void CoolingDetailsEnabled(bool CoolingDetailsEnable)
        {
            // Recomputed here rather than taken from ShowExistingControls, and then replaced below
            // by the result of binding.
            m_CaseFans = this.m_Acoustics != null &&
                this.m_Acoustics.CaseFans != null &&
                null !=  this.m_Acoustics.CaseFans.NumCaseFans;

            if (m_CaseFans)
            {
                // The spinner is rebound whether details are on or off. Only its Enabled state
                // follows the check box.
                this.iptgNumericUpDownCaseFans.Enabled = CoolingDetailsEnable;
                // Unbinding first means a repeated call never leaves the spinner bound twice.
                this.iptgNumericUpDownCaseFans.Disconnect();
                // If binding fails, the flag becomes false and the spinner and its label are
                // hidden just below. That also lowers the value Connect returns.
                m_CaseFans = this.iptgNumericUpDownCaseFans.Connect(this.Client, this.m_Acoustics.CaseFans.NumCaseFans);
            }
            this.labelCaseFans.Visible = m_CaseFans;
            this.iptgNumericUpDownCaseFans.Visible = m_CaseFans;
  
            // Without ComponentCooling the cooling rows are left as they are, neither enabled nor
            // unbound here.
            if (null != this.m_Acoustics && null != this.m_Acoustics.ComponentCooling)
            {
                if (CoolingDetailsEnable)
                {
                    // Only components listed as supported are bound. The dictionary indexer throws
                    // if a supported component has no entry in CoolingOptions.
                    System.Collections.ObjectModel.ReadOnlyCollection<CoolableComponents> Components = 
                        this.m_Acoustics.ComponentCooling.SupportedComponents;
                    IDictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>> InputComponents =
                        this.m_Acoustics.ComponentCooling.CoolingOptions;
                    // A component missing from SupportedComponents keeps its earlier Enabled state
                    // and binding. Connect disables both rows before calling this, so after
                    // Connect an unsupported row stays disabled.
                    if (Components.Contains(Intel.PerfTune.Public.CoolableComponents.CPU))
                    {
                        this.iptgCoolingRadioButtonCpu.Enabled = true;
                        this.iptgCoolingRadioButtonCpu.Disconnect();
                        // Each row is bound to its own discrete cooling-type input, looked up by
                        // component in CoolingOptions.
                        this.iptgCoolingRadioButtonCpu.Connect(this.Client, 
                            Intel.PerfTune.Public.CoolableComponents.CPU, 
                            InputComponents[Intel.PerfTune.Public.CoolableComponents.CPU]);
                    }
                    if (Components.Contains(Intel.PerfTune.Public.CoolableComponents.MCH))
                    {
                        this.iptgCoolingRadioButtonMch.Enabled = true;
                        this.iptgCoolingRadioButtonMch.Disconnect();
                        this.iptgCoolingRadioButtonMch.Connect(this.Client, 
                            Intel.PerfTune.Public.CoolableComponents.MCH, 
                            InputComponents[Intel.PerfTune.Public.CoolableComponents.MCH]);
                    }
                }
                else
                {
                    // When details are off, both rows are disabled and unbound whether they are
                    // supported or not.
                    this.iptgCoolingRadioButtonCpu.Enabled = false;
                    this.iptgCoolingRadioButtonCpu.Disconnect();
                    this.iptgCoolingRadioButtonMch.Enabled = false;
                    this.iptgCoolingRadioButtonMch.Disconnect();
                }
            }
        }

        /// <summary>
        /// Sets visibility from the inputs that exist. Returns true if at least one group will be
        /// shown. Connect runs this before binding anything.
        /// </summary>
        public bool ShowExistingControls()
        {
            // The Normal, Performance and Quiet buttons depend on this one input, so they are
            // shown or hidden together.
            m_AcousticLimit = this.m_Acoustics != null &&
                null !=  this.m_Acoustics.AcousticLimit;
            this.iptgRadioButtonNormal.Visible = m_AcousticLimit;
            this.iptgRadioButtonPerformance.Visible = m_AcousticLimit;
            this.iptgRadioButtonQuiet.Visible = m_AcousticLimit;

            m_PreviewNoise = (null != this.m_Acoustics.PreviewNoise);
            this.iptgButtonPreview.Visible = m_PreviewNoise;
            
            // Only existence is tested here. Whether the spinner actually binds is decided later
            // in CoolingDetailsEnabled.
            m_CaseFans = this.m_Acoustics != null &&
                this.m_Acoustics.CaseFans != null &&
                null !=  this.m_Acoustics.CaseFans.NumCaseFans;
            this.labelCaseFans.Visible = m_CaseFans;
            this.iptgNumericUpDownCaseFans.Visible = m_CaseFans;

            m_ComponentCooling = this.m_Acoustics != null &&
                null !=  this.m_Acoustics.ComponentCooling;
            if (m_ComponentCooling)
            {
                System.Collections.ObjectModel.ReadOnlyCollection<CoolableComponents> Components = 
                    this.m_Acoustics.ComponentCooling.SupportedComponents;
                IDictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>> InputComponents =
                    this.m_Acoustics.ComponentCooling.CoolingOptions;
                // Example: SupportedComponents = {MCH} makes the CPU flag false and the MCH flag
                // true. The CPU row and its label are hidden, and the MCH row and label take the
                // CPU position.
                m_CoolingRadioButtonCpu = Components.Contains(Intel.PerfTune.Public.CoolableComponents.CPU);
                    this.iptgCoolingRadioButtonCpu.Visible = m_CoolingRadioButtonCpu;
                    this.labelCPUCooling.Visible = m_CoolingRadioButtonCpu;
                    if (!m_CoolingRadioButtonCpu)
                    {   // Move the Mch buttons up on top the CPU position.
                        this.iptgCoolingRadioButtonMch.Top = this.iptgCoolingRadioButtonCpu.Top;
                        this.labelMCH.Top = this.labelCPUCooling.Top;
                    }
                // Tested independently of CPU, so both rows, one row or neither can end up
                // visible.
                m_CoolingRadioButtonMch = Components.Contains(Intel.PerfTune.Public.CoolableComponents.MCH);
                    this.iptgCoolingRadioButtonMch.Visible = m_CoolingRadioButtonMch;
                    this.labelMCH.Visible = m_CoolingRadioButtonMch;
            }
            // Component cooling that supports neither the processor nor the graphics chip counts
            // as absent, so its labels are hidden as well.
            if (!m_CoolingRadioButtonCpu && !m_CoolingRadioButtonMch)
            {
                m_ComponentCooling = false;
            }
            // Hides both rows, their two labels and the three cooling-type labels.
            if (!m_ComponentCooling)
            {
                this.iptgCoolingRadioButtonCpu.Visible = false;
                this.iptgCoolingRadioButtonMch.Visible = false;
                this.labelHeatsinkOnly.Visible = false;
                this.labelHeatsinkWithFan.Visible = false;
                this.labelLiquidCooling.Visible = false;
                this.labelMCH.Visible = false;
                this.labelCPUCooling.Visible = false;
            }
            // Example: with only AcousticLimit present this returns true. With every input null it
            // returns false, and Connect returns before binding anything.
            return (m_AcousticLimit || m_PreviewNoise || m_CaseFans || m_ComponentCooling);
        }

        /// <summary>
        /// Passing null reuses the client and acoustics from an earlier call. Returns false without
        /// binding when there are no acoustics, no CaseFans, or nothing to show. Any exception is
        /// rethrown with a localized message and the original as the inner exception.
        /// </summary>
        public bool Connect(PerfTuneClient client)
        {
            try
            {
                if (null != client)
                {
                    // The client and the acoustics object are replaced together, so a later call
                    // with null works on this same pair.
                    this.Client = client;
                    this.m_Acoustics = client.PerfTune.AutoTune.Acoustics;
                }
                else
                {
                    // With null, every child below is bound to the previously stored Client.
                    client = this.Client;
                }
                // A missing CaseFans makes the whole panel report nothing to show, even when other
                // inputs exist.
                if (null == m_Acoustics || null == m_Acoustics.CaseFans)
                    return false;

                if (ShowExistingControls() == false)
                    return false;

                // The three buttons share the AcousticLimit input and differ only in the limit
                // value each one stands for.
                this.iptgRadioButtonQuiet.Connect(client, AcousticLimits.Quiet, this.m_Acoustics.AcousticLimit);
                this.iptgRadioButtonNormal.Connect(client, AcousticLimits.Normal, this.m_Acoustics.AcousticLimit);
                this.iptgRadioButtonPerformance.Connect(client, AcousticLimits.NoLimitPerformance, this.m_Acoustics.AcousticLimit);
                // The detail controls start disabled. CoolingDetailsEnabled then enables them
                // according to the check box.
                this.checkBoxEnableCoolingDetails.Enabled = true;
                this.iptgNumericUpDownCaseFans.Enabled = false;
                this.iptgCoolingRadioButtonCpu.Enabled = false;
                this.iptgCoolingRadioButtonMch.Enabled = false;
                // Uses the current check state, so a panel whose box is already checked binds its
                // cooling rows at once.
                CoolingDetailsEnabled(this.checkBoxEnableCoolingDetails.Checked);

                // From here on, the preview flag means the button actually bound.
                if (m_PreviewNoise) 
                {
                    // Given both the preview and stop texts from resources, together with the
                    // PreviewNoise input.
                    m_PreviewNoise = this.iptgButtonPreview.Connect(
                        client,
                        PerfTuneGui.Properties.Resources.PreviewButtonText, 
                        PerfTuneGui.Properties.Resources.StopButtonText,
                        this.m_Acoustics.PreviewNoise);
                }
                // Recomputed after binding, so a spinner or preview button that failed to bind no
                // longer counts.
                return (m_AcousticLimit || m_PreviewNoise || m_CaseFans || m_ComponentCooling);
            }
            catch (Exception e)
            {
                throw new Exception(PerfTuneGui.Properties.Resources.ErrorAutoTuneCoolingConnecting, e);
            }
        }

        /// <summary>
        /// A failure stops the remaining Disconnect calls. It is reported in a dialog instead of
        /// being thrown.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                // The base class is unbound before the cooling, spinner, radio and preview
                // children.
                base.Disconnect();

                this.iptgCoolingRadioButtonCpu.Disconnect();
                this.iptgCoolingRadioButtonMch.Disconnect();
                this.iptgNumericUpDownCaseFans.Disconnect();

                this.iptgRadioButtonNormal.Disconnect();
                this.iptgRadioButtonPerformance.Disconnect();
                this.iptgRadioButtonQuiet.Disconnect();

                this.iptgButtonPreview.Disconnect();
           }
            catch (Exception e)
            {
                IPTGPopupMessageBox MessageBox = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorAutoTuneCoolingDisconnecting, e);
                MessageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Does nothing unless the preview button is bound. A failure to start the preview is shown
        /// in a dialog.
        /// </summary>
        private void StartPreview(System.Windows.Forms.Button buttonPreview, AcousticLimits SoundLevel, DelegateFanPreviewCancelled PreviewFanNoiseDelegate)
        {
            if (m_PreviewNoise)
            {
                try
                {
                    // Writing true to the PreviewNoise input is what starts the preview here.
                    this.m_Acoustics.PreviewNoise.Value = true;
                }
                catch (Exception e)
                {
                    IPTGPopupMessageBox MessageBox = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorAutoTuneCoolingPreviewFanNoise, e);
                    MessageBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Needs acoustics to have been assigned by Connect; otherwise it does nothing.
        /// </summary>
        private void StopPreview(System.Windows.Forms.Button buttonPreview, string PreviewText, ref DelegateFanPreviewCancelled PreviewFanCanceledDelegate)
        {
            if (null != this.m_Acoustics)
            {
                // Stopping goes through a method on the acoustics object rather than writing false
                // to PreviewNoise.
                this.m_Acoustics.StopFanNoisePreview();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The image list and tooltips created
            // with it are released through it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGAutoCoolingFanOptions));
            this.iptgCoolingRadioButtonMch = new IPTGCoolingRadioButtons();
            this.iptgCoolingRadioButtonCpu = new IPTGCoolingRadioButtons();
            this.labelLiquidCooling = new System.Windows.Forms.Label();
            this.labelHeatsinkWithFan = new System.Windows.Forms.Label();
            this.labelHeatsinkOnly = new System.Windows.Forms.Label();
            this.iptgNumericUpDownCaseFans = new IPTGNumericUpDown(this.components);
            this.checkBoxEnableCoolingDetails = new System.Windows.Forms.CheckBox();
            this.labelCaseFans = new System.Windows.Forms.Label();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonPreview = new IPTGButton(this.components);
            this.iptgRadioButtonPerformance = new IPTGRadioButton(this.components);
            this.iptgRadioButtonNormal = new IPTGRadioButton(this.components);
            this.iptgRadioButtonQuiet = new IPTGRadioButton(this.components);
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.labelCPUCooling = new System.Windows.Forms.Label();
            this.labelMCH = new System.Windows.Forms.Label();
            this.labelPreferredFanSetting = new System.Windows.Forms.Label();
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.pictureBoxMemoryTimingDivider = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMemoryTimingDivider)).BeginInit();
            this.SuspendLayout();
            // 
            // iptgCoolingRadioButtonMch
            // 
            this.iptgCoolingRadioButtonMch.BackColor = System.Drawing.Color.White;
            this.iptgCoolingRadioButtonMch.Checked = false;
            this.iptgCoolingRadioButtonMch.Client = null;
            this.iptgCoolingRadioButtonMch.Depressed = false;
            resources.ApplyResources(this.iptgCoolingRadioButtonMch, "iptgCoolingRadioButtonMch");
            this.iptgCoolingRadioButtonMch.Hover = false;
            this.iptgCoolingRadioButtonMch.Name = "iptgCoolingRadioButtonMch";
            this.toolTips.SetToolTip(this.iptgCoolingRadioButtonMch, PerfTuneGui.Properties.Resources.TooltipSetTheCoolingOptionsforMCH);
            // 
            // iptgCoolingRadioButtonCpu
            // 
            this.iptgCoolingRadioButtonCpu.BackColor = System.Drawing.Color.White;
            this.iptgCoolingRadioButtonCpu.Checked = false;
            this.iptgCoolingRadioButtonCpu.Client = null;
            this.iptgCoolingRadioButtonCpu.Depressed = false;
            resources.ApplyResources(this.iptgCoolingRadioButtonCpu, "iptgCoolingRadioButtonCpu");
            this.iptgCoolingRadioButtonCpu.Hover = false;
            this.iptgCoolingRadioButtonCpu.Name = "iptgCoolingRadioButtonCpu";
            this.toolTips.SetToolTip(this.iptgCoolingRadioButtonCpu, PerfTuneGui.Properties.Resources.TooltipSetCoolingOptionsForCPU);
            // 
            // labelLiquidCooling
            // 
            resources.ApplyResources(this.labelLiquidCooling, "labelLiquidCooling");
            this.labelLiquidCooling.Name = "labelLiquidCooling";
            this.toolTips.SetToolTip(this.labelLiquidCooling, PerfTuneGui.Properties.Resources.TooltipLiquidCooling);
            // 
            // labelHeatsinkWithFan
            // 
            resources.ApplyResources(this.labelHeatsinkWithFan, "labelHeatsinkWithFan");
            this.labelHeatsinkWithFan.Name = "labelHeatsinkWithFan";
            this.toolTips.SetToolTip(this.labelHeatsinkWithFan, PerfTuneGui.Properties.Resources.TooltipHeatSinkWithFan);
            // 
            // labelHeatsinkOnly
            // 
            resources.ApplyResources(this.labelHeatsinkOnly, "labelHeatsinkOnly");
            this.labelHeatsinkOnly.Name = "labelHeatsinkOnly";
            this.toolTips.SetToolTip(this.labelHeatsinkOnly, PerfTuneGui.Properties.Resources.TooltipHeatSinkOnly);
            // 
            // iptgNumericUpDownCaseFans
            // 
            this.iptgNumericUpDownCaseFans.BackColor = System.Drawing.Color.White;
            this.iptgNumericUpDownCaseFans.ButtonRepeatInterval = 30;
            this.iptgNumericUpDownCaseFans.Checked = false;
            this.iptgNumericUpDownCaseFans.Client = null;
            this.iptgNumericUpDownCaseFans.Depressed = false;
            resources.ApplyResources(this.iptgNumericUpDownCaseFans, "iptgNumericUpDownCaseFans");
            this.iptgNumericUpDownCaseFans.HalfLife = 16;
            this.iptgNumericUpDownCaseFans.Hover = false;
            this.iptgNumericUpDownCaseFans.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.iptgNumericUpDownCaseFans.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.iptgNumericUpDownCaseFans.MaximumIntervals = 5;
            this.iptgNumericUpDownCaseFans.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.iptgNumericUpDownCaseFans.Name = "iptgNumericUpDownCaseFans";
            this.iptgNumericUpDownCaseFans.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.toolTips.SetToolTip(this.iptgNumericUpDownCaseFans, PerfTuneGui.Properties.Resources.EnterNumberCaseFans);
            this.iptgNumericUpDownCaseFans.ToolTipText = PerfTuneGui.Properties.Resources.TooltipEnterNumberCaseFans;
            this.iptgNumericUpDownCaseFans.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // checkBoxEnableCoolingDetails
            // 
            resources.ApplyResources(this.checkBoxEnableCoolingDetails, "checkBoxEnableCoolingDetails");
            this.checkBoxEnableCoolingDetails.Name = "checkBoxEnableCoolingDetails";
            this.checkBoxEnableCoolingDetails.Text = PerfTuneGui.Properties.Resources.IKnowDetailsAboutCooling;
            this.toolTips.SetToolTip(this.checkBoxEnableCoolingDetails, PerfTuneGui.Properties.Resources.CheckBoxForAdvancedCoolingInformation);
            this.checkBoxEnableCoolingDetails.UseVisualStyleBackColor = true;
            this.checkBoxEnableCoolingDetails.CheckedChanged += new System.EventHandler(this.CheckBoxEnableCoolingDetails_CheckedChanged);
            // 
            // labelCaseFans
            // 
            resources.ApplyResources(this.labelCaseFans, "labelCaseFans");
            this.labelCaseFans.Name = "labelCaseFans";
            this.toolTips.SetToolTip(this.labelCaseFans, PerfTuneGui.Properties.Resources.TooltipEnterNumberCaseFans);
            // 
            // imageListButtons
            // 
            this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
            this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListButtons.Images.SetKeyName(0, "Depressed");
            this.imageListButtons.Images.SetKeyName(1, "Disabled");
            this.imageListButtons.Images.SetKeyName(2, "Hover");
            this.imageListButtons.Images.SetKeyName(3, "Default");
            this.imageListButtons.Images.SetKeyName(4, "lHoverAndFocus");
            this.imageListButtons.Images.SetKeyName(5, "Focus");
            // 
            // iptgButtonPreview
            // 
            this.iptgButtonPreview.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonPreview.Checked = false;
            this.iptgButtonPreview.Client = null;
            this.iptgButtonPreview.Depressed = false;
            this.iptgButtonPreview.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.iptgButtonPreview, "iptgButtonPreview");
            this.iptgButtonPreview.Hover = false;
            this.iptgButtonPreview.imageListButtons = this.imageListButtons;
            this.iptgButtonPreview.LabelText = PerfTuneGui.Properties.Resources.PreviewFanNoise;
            this.iptgButtonPreview.Name = "iptgButtonPreview";
            this.iptgButtonPreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTips.SetToolTip(this.iptgButtonPreview, PerfTuneGui.Properties.Resources.TooltipClickPreviewFanNoise);
            this.iptgButtonPreview.ToolTipText = PerfTuneGui.Properties.Resources.TooltipClickPreviewFanNoise;
            // 
            // iptgRadioButtonPerformance
            // 
            this.iptgRadioButtonPerformance.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonPerformance.Checked = false;
            this.iptgRadioButtonPerformance.Client = null;
            this.iptgRadioButtonPerformance.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonPerformance, "iptgRadioButtonPerformance");
            this.iptgRadioButtonPerformance.Hover = false;
            this.iptgRadioButtonPerformance.LabelText = PerfTuneGui.Properties.Resources.PreviewFanNoisePerformance;
            this.iptgRadioButtonPerformance.Name = "iptgRadioButtonPerformance";
            this.toolTips.SetToolTip(this.iptgRadioButtonPerformance, PerfTuneGui.Properties.Resources.TooltipPreviewFanNoisePerformance);
            this.iptgRadioButtonPerformance.ToolTipText = PerfTuneGui.Properties.Resources.TooltipPreviewFanNoisePerformance;
            // 
            // iptgRadioButtonNormal
            // 
            this.iptgRadioButtonNormal.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonNormal.Checked = false;
            this.iptgRadioButtonNormal.Client = null;
            this.iptgRadioButtonNormal.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonNormal, "iptgRadioButtonNormal");
            this.iptgRadioButtonNormal.Hover = false;
            this.iptgRadioButtonNormal.LabelText = PerfTuneGui.Properties.Resources.PreviewFanNoiseNormal;
            this.iptgRadioButtonNormal.Name = "iptgRadioButtonNormal";
            this.toolTips.SetToolTip(this.iptgRadioButtonNormal, PerfTuneGui.Properties.Resources.TooltipPreviewFanNoiseNormal);
            this.iptgRadioButtonNormal.ToolTipText = PerfTuneGui.Properties.Resources.TooltipPreviewFanNoiseNormal;
            // 
            // iptgRadioButtonQuiet
            // 
            this.iptgRadioButtonQuiet.BackColor = System.Drawing.Color.White;
            this.iptgRadioButtonQuiet.Checked = false;
            this.iptgRadioButtonQuiet.Client = null;
            this.iptgRadioButtonQuiet.Depressed = false;
            resources.ApplyResources(this.iptgRadioButtonQuiet, "iptgRadioButtonQuiet");
            this.iptgRadioButtonQuiet.Hover = false;
            this.iptgRadioButtonQuiet.LabelText = PerfTuneGui.Properties.Resources.PreviewFanNoiseQuiet;
            this.iptgRadioButtonQuiet.Name = "iptgRadioButtonQuiet";
            this.toolTips.SetToolTip(this.iptgRadioButtonQuiet, PerfTuneGui.Properties.Resources.TooltipPreviewFanNoiseQuiet);
            this.iptgRadioButtonQuiet.ToolTipText = PerfTuneGui.Properties.Resources.TooltipPreviewFanNoiseQuiet;
            // 
            // labelCPUCooling
            // 
            resources.ApplyResources(this.labelCPUCooling, "labelCPUCooling");
            this.labelCPUCooling.Name = "labelCPUCooling";
            this.toolTips.SetToolTip(this.labelCPUCooling, PerfTuneGui.Properties.Resources.TooltipCoolingOptionCPU);
            // 
            // labelMCH
            // 
            resources.ApplyResources(this.labelMCH, "labelMCH");
            this.labelMCH.Name = "labelMCH";
            this.toolTips.SetToolTip(this.labelMCH, PerfTuneGui.Properties.Resources.TooltipCoolingOptionMCH);
            // 
            // labelPreferredFanSetting
            // 
            resources.ApplyResources(this.labelPreferredFanSetting, "labelPreferredFanSetting");
            this.labelPreferredFanSetting.Name = "labelPreferredFanSetting";
            this.toolTips.SetToolTip(this.labelPreferredFanSetting, PerfTuneGui.Properties.Resources.TooltipPreferredFanSetting);
            // 
            // labelSubtitle
            // 
            resources.ApplyResources(this.labelSubtitle, "labelSubtitle");
            this.labelSubtitle.Name = "labelSubtitle";
            // 
            // pictureBoxMemoryTimingDivider
            // 
            this.pictureBoxMemoryTimingDivider.BackgroundImage = global::PerfTuneGui.Properties.Resources.horizDividerRight;
            resources.ApplyResources(this.pictureBoxMemoryTimingDivider, "pictureBoxMemoryTimingDivider");
            this.pictureBoxMemoryTimingDivider.Name = "pictureBoxMemoryTimingDivider";
            this.pictureBoxMemoryTimingDivider.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelMCH);
            this.Controls.Add(this.labelCPUCooling);
            this.Controls.Add(this.labelLiquidCooling);
            this.Controls.Add(this.iptgCoolingRadioButtonMch);
            this.Controls.Add(this.labelHeatsinkWithFan);
            this.Controls.Add(this.iptgNumericUpDownCaseFans);
            this.Controls.Add(this.labelHeatsinkOnly);
            this.Controls.Add(this.iptgCoolingRadioButtonCpu);
            this.Controls.Add(this.iptgButtonPreview);
            this.Controls.Add(this.labelPreferredFanSetting);
            this.Controls.Add(this.iptgRadioButtonPerformance);
            this.Controls.Add(this.labelCaseFans);
            this.Controls.Add(this.checkBoxEnableCoolingDetails);
            this.Controls.Add(this.labelSubtitle);
            this.Controls.Add(this.iptgRadioButtonNormal);
            this.Controls.Add(this.iptgRadioButtonQuiet);
            this.Controls.Add(this.pictureBoxMemoryTimingDivider);
            this.Name = "IPTGAutoCoolingFanOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMemoryTimingDivider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
