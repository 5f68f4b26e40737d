namespace PerfTuneGui
{
    partial class IPTGAutoTasks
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerfTuneGui.IPTGAutoTasks));
            this.iptgListBoxTuningTime = new PerfTuneGui.IPTGListBox(this.components);
            this.listBoxTasks = new System.Windows.Forms.ListBox();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // iptgListBoxTuningTime
            // 
            this.iptgListBoxTuningTime.BackColor = System.Drawing.Color.White;
            this.iptgListBoxTuningTime.Checked = false;
            this.iptgListBoxTuningTime.Client = null;
            this.iptgListBoxTuningTime.Depressed = false;
            this.iptgListBoxTuningTime.Dock = System.Windows.Forms.DockStyle.Top;
            resources.ApplyResources(this.iptgListBoxTuningTime, "iptgListBoxTuningTime");
            this.iptgListBoxTuningTime.Hover = false;
            this.iptgListBoxTuningTime.Name = "iptgListBoxTuningTime";
            this.iptgListBoxTuningTime.ToolTipText = Properties.Resources.TooltipApproximateTuningDuration;
            // 
            // listBoxTasks
            // 
            this.listBoxTasks.BackColor = System.Drawing.Color.White;
            this.listBoxTasks.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            resources.ApplyResources(this.listBoxTasks, "listBoxTasks");
            this.listBoxTasks.HorizontalScrollbar = true;
            this.listBoxTasks.Name = "listBoxTasks";
            this.listBoxTasks.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.toolTips.SetToolTip(this.listBoxTasks, Properties.Resources.TooltipAutoTuneTasks);
            // 
            // IPTGAutoTasks
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.listBoxTasks);
            this.Controls.Add(this.iptgListBoxTuningTime);
            resources.ApplyResources(this, "$this");
            this.Name = "IPTGAutoTasks";
            this.ResumeLayout(false);
        }

        #endregion

        private PerfTuneGui.IPTGListBox iptgListBoxTuningTime;
        private System.Windows.Forms.ListBox listBoxTasks;
        private System.Windows.Forms.ToolTip toolTips;
    }
}
