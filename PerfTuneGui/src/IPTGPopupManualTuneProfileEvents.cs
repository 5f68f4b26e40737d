/*
 * A popup dialog for configuring automatic profile switching on power events. It shows a status
 * line, lets the user save the current settings as the battery (DC) or AC profile, and on OK turns
 * switching on or off. The constructor caches the ManualTune object and fills the controls from
 * its PowerEventSwitching values. It then registers a handler that refreshes the controls whenever
 * EventSwitchingEnabled changes. OK and Cancel both call the close delegate before closing. When
 * PowerEventSwitching is null, the checkbox and Assign buttons are disabled and every handler
 * skips the service calls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

using PerfTuneGui.Properties;

namespace PerfTuneGui
{
    public class IPTGPopupManualTuneProfileEvents : IPTGPopup4
    {
        private IManualTuneInput m_ManualTune;
        private IPTGPopupManualTuneProfileEvents.DelegateOnClose m_CloseDelegate;
        /// <summary>
        /// Created only when PowerEventSwitching exists; otherwise it stays null.
        /// </summary>
        private ParameterEventHandlerWinForm<bool> m_EvtSwitchEnableHandler;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageListSmallButtons;
        private IPTGButton iptgButtonOK;
        private IPTGButton iptgButtonCancel;
        private System.Windows.Forms.Label lblDescription;
        private IPTGCheckBox iptgCheckBoxSwitchingEnable;
        private System.Windows.Forms.Label lblSettingButtonBattery;
        private IPTGButton iptgButtonAssignBattery;
        private System.Windows.Forms.Label lblSettingButtonAC;
        private IPTGButton iptgButtonAssignAC;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.PictureBox pictureBoxRebootRequired;
        private System.Windows.Forms.Label lblRebootRequired;

        public IPTGPopupManualTuneProfileEvents(PerfTuneClient client, DelegateOnClose closeDelegate)
        {
            InitializeComponent();

            m_ManualTune = client.PerfTune.ManualTune;
            m_CloseDelegate = closeDelegate;
            // Runs before the handler is created, so the first display reads the values directly,
            // and later changes arrive through the handler.
            UpdateFormState();

            if (m_ManualTune.PowerEventSwitching != null)
            {
                m_EvtSwitchEnableHandler = new ParameterEventHandlerWinForm
                                                <bool>(client,
                                                       m_ManualTune.PowerEventSwitching.EventSwitchingEnabled,
                                                       OnEventSwitchingEnabledValueChanged, this);
            }
        }

        private void OnEventSwitchingEnabledValueChanged(Object sender, bool newValue)
        {
            UpdateFormState();
        }

        /// <summary>
        /// Status text follows this order: an invalid profile set first, then enabled, then
        /// disabled. For example, valid=true, enabled=false and DoesAlignRequireReboot()=true shows
        /// the disabled text plus the asterisk and the reboot notice.
        /// </summary>
        private void UpdateFormState()
        {
            if (m_ManualTune.PowerEventSwitching != null)
            {
                bool validProfileSetPresent = m_ManualTune.PowerEventSwitching.ValidProfileSetPresent.Value;
                bool switchingEnabled = m_ManualTune.PowerEventSwitching.EventSwitchingEnabled.Value;

                // Checked is reset from the service value on every refresh, so a click on Assign
                // also discards an unsaved tick in the checkbox.
                iptgCheckBoxSwitchingEnable.Enabled = validProfileSetPresent;
                iptgCheckBoxSwitchingEnable.Checked = switchingEnabled;

                // Hidden first so that only the disabled branch can show the reboot indicators.
                pictureBoxRebootRequired.Visible = false;
                lblRebootRequired.Visible = false;
                
                if (validProfileSetPresent == false)
                {
                    lblStatus.Text = Resources.PowerEventSwitching_ProfileSetInvalid;
                }
                else if (switchingEnabled == true)
                {
                    lblStatus.Text = Resources.PowerEventSwitching_ProfileSwitchingEnabled;
                }
                else
                {
                    bool rebootRequired = m_ManualTune.PowerEventSwitching.DoesAlignRequireReboot();

                    lblStatus.Text = Resources.PowerEventSwitching_ProfileSwitchingDisabled;
                    pictureBoxRebootRequired.Visible = rebootRequired;
                    lblRebootRequired.Visible = rebootRequired;
                }
            }
            else
            {
                // lblStatus is not touched here and keeps its designer text.
                iptgCheckBoxSwitchingEnable.Enabled = false;
                iptgButtonAssignAC.Enabled = false;
                iptgButtonAssignBattery.Enabled = false;
            }
        }

        private void iptgButtonAssignBattery_Click(object sender, EventArgs e)
        {
            if (m_ManualTune.PowerEventSwitching != null)
            {
                // Refreshed afterwards so the status and checkbox reflect the service state after
                // the save.
                m_ManualTune.PowerEventSwitching.SaveAsPowerStateProfile(Intel.PerfTune.Public.PowerState.DC);
                UpdateFormState();
            }
        }

        private void iptgButtonAssignAC_Click(object sender, EventArgs e)
        {
            if (m_ManualTune.PowerEventSwitching != null)
            {
                m_ManualTune.PowerEventSwitching.SaveAsPowerStateProfile(Intel.PerfTune.Public.PowerState.AC);
                UpdateFormState();
            }
        }

        private void iptgButtonCancel_Click(object sender, EventArgs e)
        {
            if (m_CloseDelegate != null)
            {
                m_CloseDelegate();
            }
            // Cancel applies nothing; the checkbox state is dropped.
            Close();
        }

        /// <summary>
        /// The checkbox is compared with the live service value, and a call is made only when they
        /// differ: checked while disabled calls AlignToCurrentState, and unchecked while enabled
        /// calls DisablePowerEventProfileSwitching. Matching values make no service call.
        /// </summary>
        private void iptgButtonOK_Click(object sender, EventArgs e)
        {
            if (m_ManualTune.PowerEventSwitching != null)
            {
                if (iptgCheckBoxSwitchingEnable.Checked == true && 
                    m_ManualTune.PowerEventSwitching.EventSwitchingEnabled.Value == false)
                {
                    m_ManualTune.PowerEventSwitching.AlignToCurrentState();
                }
                else if (iptgCheckBoxSwitchingEnable.Checked == false &&
                         m_ManualTune.PowerEventSwitching.EventSwitchingEnabled.Value == true)
                {
                    m_ManualTune.PowerEventSwitching.DisablePowerEventProfileSwitching();
                }
            }

            if (m_CloseDelegate != null)
            {
                m_CloseDelegate();
            }
            Close();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the image list, buttons and checkbox built with it; the labels and
            // picture box are disposed through Controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Also adjusts inherited members: it retitles labelTitle and hides the don't-show-again
        /// checkbox.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopupManualTuneProfileEvents));
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonOK = new PerfTuneGui.IPTGButton(this.components);
            this.iptgButtonCancel = new PerfTuneGui.IPTGButton(this.components);
            this.lblDescription = new System.Windows.Forms.Label();
            this.iptgCheckBoxSwitchingEnable = new PerfTuneGui.IPTGCheckBox(this.components);
            this.lblSettingButtonBattery = new System.Windows.Forms.Label();
            this.iptgButtonAssignBattery = new PerfTuneGui.IPTGButton(this.components);
            this.lblSettingButtonAC = new System.Windows.Forms.Label();
            this.iptgButtonAssignAC = new PerfTuneGui.IPTGButton(this.components);
            this.lblStatus = new System.Windows.Forms.Label();
            this.pictureBoxRebootRequired = new System.Windows.Forms.PictureBox();
            this.lblRebootRequired = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Size = new System.Drawing.Size(292, 13);
            this.labelTitle.Text = "Event Based Profile Switching Configuration";
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            this.iptgCheckBoxDontShowThisMessageAgain.Visible = false;
            // 
            // imageListSmallButtons
            // 
            this.imageListSmallButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmallButtons.ImageStream")));
            this.imageListSmallButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSmallButtons.Images.SetKeyName(0, "Default");
            this.imageListSmallButtons.Images.SetKeyName(1, "Depressed");
            this.imageListSmallButtons.Images.SetKeyName(2, "Disabled");
            this.imageListSmallButtons.Images.SetKeyName(3, "Hover");
            this.imageListSmallButtons.Images.SetKeyName(4, "HoverAndFocus");
            this.imageListSmallButtons.Images.SetKeyName(5, "Focus");
            // 
            // iptgButtonOK
            // 
            this.iptgButtonOK.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonOK.Checked = false;
            this.iptgButtonOK.Client = null;
            this.iptgButtonOK.Depressed = false;
            this.iptgButtonOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.iptgButtonOK.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgButtonOK.Hover = false;
            this.iptgButtonOK.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonOK.LabelText = "OK";
            this.iptgButtonOK.Location = new System.Drawing.Point(314, 253);
            this.iptgButtonOK.Margin = new System.Windows.Forms.Padding(0);
            this.iptgButtonOK.Name = "iptgButtonOK";
            this.iptgButtonOK.Size = new System.Drawing.Size(80, 29);
            this.iptgButtonOK.TabIndex = 149;
            this.iptgButtonOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonOK.ToolTipText = "";
            this.iptgButtonOK.Click += new System.EventHandler(this.iptgButtonOK_Click);
            // 
            // iptgButtonCancel
            // 
            this.iptgButtonCancel.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonCancel.Checked = false;
            this.iptgButtonCancel.Client = null;
            this.iptgButtonCancel.Depressed = false;
            this.iptgButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.iptgButtonCancel.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgButtonCancel.Hover = false;
            this.iptgButtonCancel.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonCancel.LabelText = "Cancel";
            this.iptgButtonCancel.Location = new System.Drawing.Point(234, 253);
            this.iptgButtonCancel.Margin = new System.Windows.Forms.Padding(0);
            this.iptgButtonCancel.Name = "iptgButtonCancel";
            this.iptgButtonCancel.Size = new System.Drawing.Size(80, 29);
            this.iptgButtonCancel.TabIndex = 150;
            this.iptgButtonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonCancel.ToolTipText = "";
            this.iptgButtonCancel.Click += new System.EventHandler(this.iptgButtonCancel_Click);
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lblDescription.Location = new System.Drawing.Point(12, 37);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(379, 99);
            this.lblDescription.TabIndex = 151;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            // 
            // iptgCheckBoxSwitchingEnable
            // 
            this.iptgCheckBoxSwitchingEnable.BackColor = System.Drawing.Color.Transparent;
            this.iptgCheckBoxSwitchingEnable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.iptgCheckBoxSwitchingEnable.Checked = false;
            this.iptgCheckBoxSwitchingEnable.Client = null;
            this.iptgCheckBoxSwitchingEnable.Depressed = false;
            this.iptgCheckBoxSwitchingEnable.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgCheckBoxSwitchingEnable.Hover = false;
            this.iptgCheckBoxSwitchingEnable.LabelText = "Enable automatic configuration switching";
            this.iptgCheckBoxSwitchingEnable.Location = new System.Drawing.Point(14, 136);
            this.iptgCheckBoxSwitchingEnable.Margin = new System.Windows.Forms.Padding(0);
            this.iptgCheckBoxSwitchingEnable.Name = "iptgCheckBoxSwitchingEnable";
            this.iptgCheckBoxSwitchingEnable.Size = new System.Drawing.Size(377, 30);
            this.iptgCheckBoxSwitchingEnable.TabIndex = 152;
            this.iptgCheckBoxSwitchingEnable.ToolTipText = "";
            // 
            // lblSettingButtonBattery
            // 
            this.lblSettingButtonBattery.AutoSize = true;
            this.lblSettingButtonBattery.Location = new System.Drawing.Point(12, 166);
            this.lblSettingButtonBattery.Name = "lblSettingButtonBattery";
            this.lblSettingButtonBattery.Size = new System.Drawing.Size(148, 12);
            this.lblSettingButtonBattery.TabIndex = 153;
            this.lblSettingButtonBattery.Text = "Settings for Battery Power";
            // 
            // iptgButtonAssignBattery
            // 
            this.iptgButtonAssignBattery.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonAssignBattery.Checked = false;
            this.iptgButtonAssignBattery.Client = null;
            this.iptgButtonAssignBattery.Depressed = false;
            this.iptgButtonAssignBattery.DialogResult = System.Windows.Forms.DialogResult.None;
            this.iptgButtonAssignBattery.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgButtonAssignBattery.Hover = false;
            this.iptgButtonAssignBattery.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonAssignBattery.LabelText = "Assign";
            this.iptgButtonAssignBattery.Location = new System.Drawing.Point(43, 187);
            this.iptgButtonAssignBattery.Margin = new System.Windows.Forms.Padding(0);
            this.iptgButtonAssignBattery.Name = "iptgButtonAssignBattery";
            this.iptgButtonAssignBattery.Size = new System.Drawing.Size(80, 29);
            this.iptgButtonAssignBattery.TabIndex = 154;
            this.iptgButtonAssignBattery.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonAssignBattery.ToolTipText = "";
            this.iptgButtonAssignBattery.Click += new System.EventHandler(this.iptgButtonAssignBattery_Click);
            // 
            // lblSettingButtonAC
            // 
            this.lblSettingButtonAC.AutoSize = true;
            this.lblSettingButtonAC.Location = new System.Drawing.Point(263, 166);
            this.lblSettingButtonAC.Name = "lblSettingButtonAC";
            this.lblSettingButtonAC.Size = new System.Drawing.Size(124, 12);
            this.lblSettingButtonAC.TabIndex = 155;
            this.lblSettingButtonAC.Text = "Settings for AC Power";
            // 
            // iptgButtonAssignAC
            // 
            this.iptgButtonAssignAC.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonAssignAC.Checked = false;
            this.iptgButtonAssignAC.Client = null;
            this.iptgButtonAssignAC.Depressed = false;
            this.iptgButtonAssignAC.DialogResult = System.Windows.Forms.DialogResult.None;
            this.iptgButtonAssignAC.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgButtonAssignAC.Hover = false;
            this.iptgButtonAssignAC.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonAssignAC.LabelText = "Assign";
            this.iptgButtonAssignAC.Location = new System.Drawing.Point(286, 187);
            this.iptgButtonAssignAC.Margin = new System.Windows.Forms.Padding(0);
            this.iptgButtonAssignAC.Name = "iptgButtonAssignAC";
            this.iptgButtonAssignAC.Size = new System.Drawing.Size(80, 29);
            this.iptgButtonAssignAC.TabIndex = 156;
            this.iptgButtonAssignAC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonAssignAC.ToolTipText = "";
            this.iptgButtonAssignAC.Click += new System.EventHandler(this.iptgButtonAssignAC_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 225);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(40, 12);
            this.lblStatus.TabIndex = 157;
            this.lblStatus.Text = "Status";
            // 
            // pictureBoxRebootRequired
            // 
            this.pictureBoxRebootRequired.Image = global::PerfTuneGui.Properties.Resources.asterisk;
            this.pictureBoxRebootRequired.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBoxRebootRequired.Location = new System.Drawing.Point(12, 253);
            this.pictureBoxRebootRequired.Name = "pictureBoxRebootRequired";
            this.pictureBoxRebootRequired.Size = new System.Drawing.Size(8, 7);
            this.pictureBoxRebootRequired.TabIndex = 158;
            this.pictureBoxRebootRequired.TabStop = false;
            // 
            // lblRebootRequired
            // 
            this.lblRebootRequired.Location = new System.Drawing.Point(26, 250);
            this.lblRebootRequired.Name = "lblRebootRequired";
            this.lblRebootRequired.Size = new System.Drawing.Size(205, 30);
            this.lblRebootRequired.TabIndex = 159;
            this.lblRebootRequired.Text = "A reboot will be required to enable automatic configuration switching.";
            // 
            // IPTGPopupManualTuneProfileEvents
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(403, 291);
            this.Controls.Add(this.lblRebootRequired);
            this.Controls.Add(this.pictureBoxRebootRequired);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.iptgButtonAssignAC);
            this.Controls.Add(this.lblSettingButtonAC);
            this.Controls.Add(this.iptgButtonAssignBattery);
            this.Controls.Add(this.lblSettingButtonBattery);
            this.Controls.Add(this.iptgCheckBoxSwitchingEnable);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.iptgButtonCancel);
            this.Controls.Add(this.iptgButtonOK);
            this.Name = "IPTGPopupManualTuneProfileEvents";
            this.Controls.SetChildIndex(this.iptgButtonOK, 0);
            this.Controls.SetChildIndex(this.iptgButtonCancel, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxSwitchingEnable, 0);
            this.Controls.SetChildIndex(this.lblSettingButtonBattery, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
			this.Controls.SetChildIndex(this.iptgButtonAssignBattery, 0);
            this.Controls.SetChildIndex(this.lblSettingButtonAC, 0);
            this.Controls.SetChildIndex(this.iptgButtonAssignAC, 0);
            this.Controls.SetChildIndex(this.lblStatus, 0);
            this.Controls.SetChildIndex(this.pictureBoxRebootRequired, 0);
            this.Controls.SetChildIndex(this.lblRebootRequired, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRebootRequired)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Takes no arguments; OK and Cancel both invoke it, when it is not null, just before
        /// Close.
        /// </summary>
        public delegate void DelegateOnClose();
    }
}
