/*
 * Sets up a popup that inherits its base popup's "don't show again" checkbox, giving it a white
 * checkbox, its own background image, and resource-applied text and layout.
 */
namespace PerfTuneGui
{
    public class IPTGPopup4 : IPTGPopupBase
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGPopup4));
            this.SuspendLayout();
            // 
            // iptgCheckBoxDontShowThisMessageAgain
            // 
            this.iptgCheckBoxDontShowThisMessageAgain.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.iptgCheckBoxDontShowThisMessageAgain, "iptgCheckBoxDontShowThisMessageAgain");
            // 
            // IPTGPopup4
            // 
            this.BackgroundImage = global::PerfTuneGui.Properties.Resources.popup4Background;
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGPopup4";
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #region Constructor

        /// <summary>
        /// IPTGPopup4 constructor
        /// </summary>
        public IPTGPopup4()
        {
            // Applies the background and resources; it runs once, at construction.
            InitializeComponent();
        }

        #endregion		

        #region Component Designer

        /// <summary>
        /// The designer code never assigns this, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

    }
}
