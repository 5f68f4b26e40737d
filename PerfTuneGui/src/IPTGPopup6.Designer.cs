using System.ComponentModel;
using System.Drawing;

namespace PerfTuneGui
{
    public partial class IPTGPopup6
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IPTGPopup6));
            this.SuspendLayout();
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            this.iptgCheckBoxDontShowThisMessageAgain.BackColor = Color.White;
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // $this
            // 
            this.BackgroundImage = global::PerfTuneGui.Properties.Resources.popup7Background;
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopup6";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
