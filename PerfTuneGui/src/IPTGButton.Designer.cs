using System.Drawing;

namespace PerfTuneGui
{
    partial class IPTGButton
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGButton));
            this.m_button = new System.Windows.Forms.Button();
            this.m_imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_button
            // 
            this.m_button.BackColor = System.Drawing.Color.Transparent;
            this.m_button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_button.FlatAppearance.BorderSize = 0;
            this.m_button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_button.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_button.Location = new System.Drawing.Point(0, 0);
            this.m_button.Margin = new System.Windows.Forms.Padding(0);
            this.m_button.Name = "m_button";
            this.m_button.Size = new System.Drawing.Size(100, 29);
            this.m_button.TabIndex = 0;
            this.m_button.Text = "button";
            this.m_button.UseVisualStyleBackColor = false;
            this.m_button.MouseLeave += new System.EventHandler(this.m_button_MouseLeave);
            this.m_button.MouseEnter += new System.EventHandler(this.m_button_MouseEnter);
            this.m_button.Paint += new System.Windows.Forms.PaintEventHandler(this.m_button_Paint);
            // 
            // m_imageListButtons
            // 
            this.m_imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageListButtons.ImageStream")));
            this.m_imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageListButtons.Images.SetKeyName(0, "Default");
            this.m_imageListButtons.Images.SetKeyName(1, "Disabled");
            this.m_imageListButtons.Images.SetKeyName(2, "Focus");
            this.m_imageListButtons.Images.SetKeyName(3, "Hover");
            this.m_imageListButtons.Images.SetKeyName(4, "HoverAndFocus");
            // 
            // IPTGButton
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_button);
            this.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "IPTGButton";
            this.Size = new System.Drawing.Size(100, 29);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.ImageList m_imageListButtons;
        private System.Windows.Forms.Button m_button;
        private System.Windows.Forms.ToolTip toolTips;
    }
}
