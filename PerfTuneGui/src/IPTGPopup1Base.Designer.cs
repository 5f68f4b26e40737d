namespace PerfTuneGui
{
    partial class IPTGPopup1Base
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopup1Base));
            this.pictureBoxIconWarning = new System.Windows.Forms.PictureBox();
            this.imageListMinimize = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            //
            this.iptgCheckBoxDontShowThisMessageAgain.BackColor = System.Drawing.Color.White;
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
            // Form
            //
            this.BackgroundImage = global::PerfTuneGui.Properties.Resources.popup1Background;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureBoxIconWarning);
            this.Name = "IPTGPopup1Base";
            this.Controls.SetChildIndex(this.iptgButtonMinimize, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.iptgCheckBoxDontShowThisMessageAgain, 0);
            this.Controls.SetChildIndex(this.pictureBoxIconWarning, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIconWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public IPTGPopup1Base()
        {
            InitializeComponent();
        }

        #region Public member variables

        /// <summary>
        /// A warning icon displayed on the left of the dialog.
        /// </summary>
        public System.Windows.Forms.PictureBox pictureBoxIconWarning;

        #endregion

        #region Private member variables

        private System.Windows.Forms.ImageList imageListMinimize;

        #endregion
    }
}
