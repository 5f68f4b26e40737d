namespace PerfTuneGui
{
    partial class IPTGCheckBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGCheckBox));
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.imageListCheckBox = new System.Windows.Forms.ImageList(this.components);
            this.m_Button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // imageListCheckBox
            // 
            this.imageListCheckBox.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCheckBox.ImageStream")));
            this.imageListCheckBox.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCheckBox.Images.SetKeyName(0, "OnDepressed");
            this.imageListCheckBox.Images.SetKeyName(1, "OffHover");
            this.imageListCheckBox.Images.SetKeyName(2, "OffDefault");
            this.imageListCheckBox.Images.SetKeyName(3, "OffDepressed");
            this.imageListCheckBox.Images.SetKeyName(4, "OnHover");
            this.imageListCheckBox.Images.SetKeyName(5, "OnDefault");
            this.imageListCheckBox.Images.SetKeyName(6, "OnDisabled");
            this.imageListCheckBox.Images.SetKeyName(7, "OffDisabled");
            // 
            // m_Button
            // 
            this.m_Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_Button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Button.FlatAppearance.BorderSize = 0;
            this.m_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_Button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_Button.ImageKey = "OnDefault";
            this.m_Button.ImageList = this.imageListCheckBox;
            this.m_Button.Location = new System.Drawing.Point(0, 0);
            this.m_Button.Margin = new System.Windows.Forms.Padding(0);
            this.m_Button.Name = "m_Button";
            this.m_Button.Size = new System.Drawing.Size(200, 30);
            this.m_Button.TabIndex = 4;
            this.m_Button.Text = "iptg";
            this.m_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_Button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_Button.UseVisualStyleBackColor = true;
            this.m_Button.MouseLeave += new System.EventHandler(this.m_button_MouseLeave);
            this.m_Button.Click += new System.EventHandler(this.m_button_Click);
            this.m_Button.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Button_MouseDown);
            this.m_Button.MouseEnter += new System.EventHandler(this.m_button_MouseEnter);
            this.m_Button.Paint += new System.Windows.Forms.PaintEventHandler(this.m_Button_Paint);
            this.m_Button.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_Button_MouseUp);
            // 
            // IPTGCheckBox
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.m_Button);
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "IPTGCheckBox";
            this.Size = new System.Drawing.Size(200, 30);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.ImageList imageListCheckBox;
        private System.Windows.Forms.Button m_Button;
    }
}
