namespace PerfTuneGui
{
    partial class IPTGListBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGListBox));
            this.m_ListBox = new System.Windows.Forms.ListBox();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.imageListSelection = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_ListBox
            // 
            this.m_ListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ListBox.BackColor = System.Drawing.Color.White;
            this.m_ListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_ListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_ListBox.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_ListBox.FormattingEnabled = true;
            this.m_ListBox.HorizontalScrollbar = true;
            this.m_ListBox.IntegralHeight = false;
            this.m_ListBox.ItemHeight = 12;
            this.m_ListBox.Location = new System.Drawing.Point(1, 1);
            this.m_ListBox.Margin = new System.Windows.Forms.Padding(1);
            this.m_ListBox.Name = "m_ListBox";
            this.m_ListBox.Size = new System.Drawing.Size(148, 148);
            this.m_ListBox.TabIndex = 0;
            this.m_ListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.m_ListBox_DrawItem);
            this.m_ListBox.SelectedIndexChanged += new System.EventHandler(this.m_ListBox_SelectedIndexChanged);
            // 
            // imageListSelection
            // 
            this.imageListSelection.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSelection.ImageStream")));
            this.imageListSelection.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSelection.Images.SetKeyName(0, "Selection");
            // 
            // IPTGListBox
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.Controls.Add(this.m_ListBox);
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "IPTGListBox";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox m_ListBox;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.ImageList imageListSelection;
    }
}
