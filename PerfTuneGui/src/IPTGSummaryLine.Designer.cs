namespace PerfTuneGui
{
    partial class IPTGSummaryLine
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label m_Value0;
        private IPTGLabel m_Value1;
        private IPTGLabel m_Value2;
        private IPTGLabel m_Value3;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_Value0 = new System.Windows.Forms.Label();
            this.m_Value1 = new IPTGLabel(this.components);
            this.m_Value2 = new IPTGLabel(this.components);
            this.m_Value3 = new IPTGLabel(this.components);
            this.SuspendLayout();
            // 
            // m_Value0
            // 
            this.m_Value0.AutoSize = true;
            this.m_Value0.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_Value0.Location = new System.Drawing.Point(4, 0);
            this.m_Value0.Name = "m_PropertyName";
            this.m_Value0.Size = new System.Drawing.Size(83, 12);
            this.m_Value0.TabIndex = 0;
            this.m_Value0.Text = "PropertyName";
            // 
            // m_Value1
            // 
            this.m_Value1.BackColor = System.Drawing.Color.Transparent;
            this.m_Value1.Checked = false;
            this.m_Value1.Client = null;
            this.m_Value1.Depressed = false;
            this.m_Value1.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_Value1.Hover = false;
            this.m_Value1.LabelText = "Value1";
            this.m_Value1.Location = new System.Drawing.Point(185, 0);
            this.m_Value1.Name = "m_Value1";
            this.m_Value1.Size = new System.Drawing.Size(94, 14);
            this.m_Value1.TabIndex = 1;
            this.m_Value1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_Value1.ToolTipText = "";
            // 
            // m_Value2
            // 
            this.m_Value2.BackColor = System.Drawing.Color.Transparent;
            this.m_Value2.Checked = false;
            this.m_Value2.Client = null;
            this.m_Value2.Depressed = false;
            this.m_Value2.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_Value2.Hover = false;
            this.m_Value2.LabelText = "Value2";
            this.m_Value2.Location = new System.Drawing.Point(290, 0);
            this.m_Value2.Name = "m_Value2";
            this.m_Value2.Size = new System.Drawing.Size(94, 14);
            this.m_Value2.TabIndex = 2;
            this.m_Value2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_Value2.ToolTipText = "";
            // 
            // m_Value3
            // 
            this.m_Value3.BackColor = System.Drawing.Color.Transparent;
            this.m_Value3.Checked = false;
            this.m_Value3.Client = null;
            this.m_Value3.Depressed = false;
            this.m_Value3.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_Value3.Hover = false;
            this.m_Value3.LabelText = "Value3";
            this.m_Value3.Location = new System.Drawing.Point(380, 0);
            this.m_Value3.Name = "m_Value3";
            this.m_Value3.Size = new System.Drawing.Size(94, 14);
            this.m_Value3.TabIndex = 3;
            this.m_Value3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_Value3.ToolTipText = "";
            // 
            // IPTGSummaryLine
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_Value3);
            this.Controls.Add(this.m_Value2);
            this.Controls.Add(this.m_Value1);
            this.Controls.Add(this.m_Value0);
            this.Name = "IPTGSummaryLine";
            this.Size = new System.Drawing.Size(461, 12);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
