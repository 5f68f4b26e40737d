/*
 * A yes/no confirmation popup built on IPTGPopupBase. InitializeComponent places a warning icon,
 * three labels and two IPTGButtons that share one small-button image list. Each button carries a
 * DialogResult, and the KeyPress handler lets letter keys give the same answers.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace PerfTuneGui
{
    public class IPTGPopup2 : IPTGPopupBase
    {
        private IContainer components;
        private ImageList imageListMinimize;

        private ImageList imageListSmallButtons;

        public PictureBox  pictureBoxIconWarning;
        public Label labelProfileName;
        public Label labelMessage;
        public Label labelQuestion;
        public IPTGButton iptgButtonNo;
        public IPTGButton iptgButtonYes;

        public IPTGPopup2()
        {
            this.InitializeComponent();

            iptgButtonNo.imageListButtons = imageListSmallButtons;
            iptgButtonYes.imageListButtons = imageListSmallButtons;
        }
        /// <summary>
        /// KeyPreview is set to true, so this runs even while a child control has focus. The typed
        /// character is compared with upper and lower case resource letters. DialogResult is set
        /// before Close, so the form closes with that answer. Any other key is left unhandled.
        /// </summary>
        private void IPTGPopup2_KeyPress(object sender, KeyPressEventArgs e)
        {
            string subtext = e.KeyChar.ToString();

            if ((subtext == Properties.Resources.YesKey) || (subtext == Properties.Resources.YesKeySmall))
            {
                this.DialogResult = DialogResult.Yes;
                e.Handled = true;

                this.Close();

                return;
            }

            if ((subtext == Properties.Resources.NoKey) || (subtext == Properties.Resources.NoKeySmall))
            { 
                this.DialogResult = DialogResult.No;
                e.Handled = true;
                this.Close();
            }
        }
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopup2));
            this.pictureBoxIconWarning = new System.Windows.Forms.PictureBox();
            this.labelProfileName = new System.Windows.Forms.Label();
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelQuestion = new System.Windows.Forms.Label();
            this.imageListSmallButtons = new System.Windows.Forms.ImageList(this.components);
            this.imageListMinimize = new System.Windows.Forms.ImageList(this.components);
            this.iptgButtonNo = new PerfTuneGui.IPTGButton(this.components);
            this.iptgButtonYes = new PerfTuneGui.IPTGButton(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            this.iptgCheckBoxDontShowThisMessageAgain.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // pictureBoxIconWarning
            // 
            this.pictureBoxIconWarning.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxIconWarning.BackgroundImage = global::PerfTuneGui.Properties.Resources.warning;
            resources.ApplyResources(this.pictureBoxIconWarning, "pictureBoxIconWarning");
            this.pictureBoxIconWarning.Name = "pictureBoxIconWarning";
            this.pictureBoxIconWarning.TabStop = false;
            // 
            // labelProfileName
            // 
            this.labelProfileName.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelProfileName, "labelProfileName");
            this.labelProfileName.ForeColor = System.Drawing.Color.White;
            this.labelProfileName.Name = "labelProfileName";
            // 
            // labelMessage
            // 
            this.labelMessage.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.ForeColor = System.Drawing.Color.White;
            this.labelMessage.Name = "labelMessage";
            // 
            // labelQuestion
            // 
            this.labelQuestion.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            this.labelQuestion.ForeColor = System.Drawing.Color.Black;
            this.labelQuestion.Name = "labelQuestion";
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
            // imageListMinimize
            // 
            this.imageListMinimize.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMinimize.ImageStream")));
            this.imageListMinimize.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListMinimize.Images.SetKeyName(0, "Depressed");
            this.imageListMinimize.Images.SetKeyName(1, "Hover");
            this.imageListMinimize.Images.SetKeyName(2, "Default");
            this.imageListMinimize.Images.SetKeyName(3, "HoverAndFocus");
            this.imageListMinimize.Images.SetKeyName(4, "Focus");
            // 
            // iptgButtonNo
            // 
            this.iptgButtonNo.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonNo.Checked = false;
            this.iptgButtonNo.Client = null;
            this.iptgButtonNo.Depressed = false;
            this.iptgButtonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            resources.ApplyResources(this.iptgButtonNo, "iptgButtonNo");
            this.iptgButtonNo.Hover = false;
            this.iptgButtonNo.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonNo.LabelText = "No";
            this.iptgButtonNo.Name = "iptgButtonNo";
            this.iptgButtonNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonNo.ToolTipText = "";
            // 
            // iptgButtonYes
            // 
            this.iptgButtonYes.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonYes.Checked = false;
            this.iptgButtonYes.Client = null;
            this.iptgButtonYes.Depressed = false;
            this.iptgButtonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(this.iptgButtonYes, "iptgButtonYes");
            this.iptgButtonYes.Hover = false;
            this.iptgButtonYes.imageListButtons = this.imageListSmallButtons;
            this.iptgButtonYes.LabelText = "Yes";
            this.iptgButtonYes.Name = "iptgButtonYes";
            this.iptgButtonYes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonYes.ToolTipText = "";
            // 
            // IPTGPopup2
            // 
            this.BackgroundImage = global::PerfTuneGui.Properties.Resources.popup2Background;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.iptgButtonNo);
            this.Controls.Add(this.iptgButtonYes);
            this.Controls.Add(this.labelQuestion);
            this.Controls.Add(this.labelProfileName);
            this.Controls.Add(this.pictureBoxIconWarning);
            this.Controls.Add(this.labelMessage);
            this.KeyPreview = true;
            this.Name = "IPTGPopup2";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IPTGPopup2_KeyPress);
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
            this.Controls.SetChildIndex(this.labelProfileName, 0);
            this.Controls.SetChildIndex(this.labelQuestion, 0);
            this.Controls.SetChildIndex(this.iptgButtonYes, 0);
            this.Controls.SetChildIndex(this.iptgButtonNo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
