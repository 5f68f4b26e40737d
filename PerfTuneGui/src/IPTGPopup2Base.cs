/*
 * Extends the base popup with a warning icon and a five-image minimize list, sets the popup2
 * background and applies localized resources to itself and an inherited checkbox. Each
 * SetChildIndex(…, 0) moves a control to the front, so the warning icon ends topmost.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Intel.PerfTune.Client;

namespace PerfTuneGui
{
    public class IPTGPopup2Base : IPTGPopupBase
    {
        public IPTGPopup2Base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        public PictureBox pictureBoxIconWarning;
        /// <summary>
        /// Created inside components, so Dispose releases it.
        /// </summary>
        private ImageList imageListMinimize;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopup2Base));
            this.pictureBoxIconWarning = new System.Windows.Forms.PictureBox();
            this.imageListMinimize = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            this.iptgCheckBoxDontShowThisMessageAgain.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // pictureBoxIconWarning
            // 
            this.pictureBoxIconWarning.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBoxIconWarning, "pictureBoxIconWarning");
            this.pictureBoxIconWarning.Name = "pictureBoxIconWarning";
            this.pictureBoxIconWarning.TabStop = false;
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
            // $this
            // 
            this.BackgroundImage = global::PerfTuneGui.Properties.Resources.popup2Background;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureBoxIconWarning);
            this.Name = "IPTGPopup2Base";
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

}
