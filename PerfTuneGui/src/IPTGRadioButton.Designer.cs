namespace PerfTuneGui
{
    partial class IPTGRadioButton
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGRadioButton));
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.m_Button = new System.Windows.Forms.Button();
            this.imageListRadioButton = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_Button
            // 
            this.m_Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_Button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Button.FlatAppearance.BorderSize = 0;
            this.m_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_Button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_Button.ImageKey = "OnDefault";
            this.m_Button.ImageList = this.imageListRadioButton;
            this.m_Button.Location = new System.Drawing.Point(0, 0);
            this.m_Button.Margin = new System.Windows.Forms.Padding(0);
            this.m_Button.Name = "m_Button";
            this.m_Button.Size = new System.Drawing.Size(200, 30);
            this.m_Button.TabIndex = 5;
            this.m_Button.Text = "iptgRadioButton";
            this.m_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_Button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_Button.UseVisualStyleBackColor = true;
            this.m_Button.MouseLeave += new System.EventHandler(this.m_Button_MouseLeave);
            this.m_Button.Click += new System.EventHandler(this.m_Button_Click);
            this.m_Button.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Button_MouseDown);
            this.m_Button.MouseEnter += new System.EventHandler(this.m_Button_MouseEnter);
            this.m_Button.Paint += new System.Windows.Forms.PaintEventHandler(this.m_Button_Paint);
            this.m_Button.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_Button_MouseUp);
            // 
            // imageListRadioButton
            // 
            this.imageListRadioButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListRadioButton.ImageStream")));
            this.imageListRadioButton.TransparentColor = System.Drawing.Color.White;
            this.imageListRadioButton.Images.SetKeyName(0, "OnDepressed");
            this.imageListRadioButton.Images.SetKeyName(1, "OffHover");
            this.imageListRadioButton.Images.SetKeyName(2, "OffDefault");
            this.imageListRadioButton.Images.SetKeyName(3, "OffDepressed");
            this.imageListRadioButton.Images.SetKeyName(4, "OnHover");
            this.imageListRadioButton.Images.SetKeyName(5, "OnDefault");
            this.imageListRadioButton.Images.SetKeyName(6, "OnDisabled");
            this.imageListRadioButton.Images.SetKeyName(7, "OffDisabled");
            // 
            // IPTGRadioButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_Button);
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "IPTGRadioButton";
            this.Size = new System.Drawing.Size(200, 30);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.Button m_Button;
        private System.Windows.Forms.ImageList imageListRadioButton;

    }
}
