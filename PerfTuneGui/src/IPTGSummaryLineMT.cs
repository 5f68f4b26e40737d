/*
 * A single row of a summary table holds a plain Label descriptor on the left, then seven IPTGLabel
 * value cells divided by six "|" separator labels, all placed at fixed pixel positions in
 * InitializeComponent. Callers drive the row through array properties rather than through the
 * individual fields. TextLabels and Fonts map eight slots onto the descriptor plus the seven
 * values. VisibleSeparators switches every separator at once, and IPTGLabels hands out the seven
 * value controls themselves so that callers can change them directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PerfTuneGui
{
    /// <summary>
    /// Summary line for MT values.
    /// </summary>
    public class IPTGSummaryLineMT : IPTGUserControl
    {
        #region Constructor
        //====================================================

        /// <summary>
        /// IPTGSummaryLineMT constructor.
        /// </summary>
        public IPTGSummaryLineMT()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
			}

        #endregion
        #region Methods and Properties

        //------------------------------------------------------------------------
        //  TextLabels
        //
        //------------------------------------------------------------------------
        public string[] TextLabels
        {
            get
            {
                // Index 0 is the plain descriptor label's Text and indices 1 to 7 are the value
                // labels' LabelText. Each call builds a new array, so editing the returned array
                // changes no label.
                string[] labels = new string[8] { m_Value0.Text, m_Value1.LabelText, m_Value2.LabelText, m_Value3.LabelText,
                                                m_Value4.LabelText, m_Value5.LabelText, m_Value6.LabelText, m_Value7.LabelText };
                return labels;
            }

            set
            {
                // The array must hold at least eight entries. A shorter one throws after the
                // earlier labels were already set, leaving a partial update.
                m_Value0.Text = value[0];
                m_Value1.LabelText = value[1];
                m_Value2.LabelText = value[2];
                m_Value3.LabelText = value[3];
                m_Value4.LabelText = value[4];
                m_Value5.LabelText = value[5];
                m_Value6.LabelText = value[6];
                m_Value7.LabelText = value[7];
            }
        }

        //------------------------------------------------------------------------
        //  Fonts
        //
        //------------------------------------------------------------------------
        public Font[] Fonts
        {
            get
            {
				// Same slot order as TextLabels, with slot 0 holding the descriptor's font. A new
				// array is built on each read, so replacing one of its elements changes no label;
				// to change fonts, assign a whole array back through the setter.
				Font[] tempFonts = new Font[8] { m_Value0.Font, m_Value1.Font, m_Value2.Font, m_Value3.Font,
                                                m_Value4.Font, m_Value5.Font, m_Value6.Font, m_Value7.Font };
                return tempFonts;
            }

            set
            {
                // Same eight-slot order as TextLabels. A shorter array throws midway, after some
                // fonts were already applied.
                m_Value0.Font = value[0];
                m_Value1.Font = value[1];
                m_Value2.Font = value[2];
                m_Value3.Font = value[3];
                m_Value4.Font = value[4];
                m_Value5.Font = value[5];
                m_Value6.Font = value[6];
                m_Value7.Font = value[7];
            }
        }

        //------------------------------------------------------------------------
        //  VisibleSeparators
        //
        //------------------------------------------------------------------------
        public Boolean VisibleSeparators
        {
            get
            {
                // Only the first separator is read; the setter keeps all six in step, so it stands
                // for all of them.
                return m_Sep1.Visible;
            }

            set
            {
                // Only the separators change; the descriptor and the value cells stay visible
                // whatever is passed.
                m_Sep1.Visible = m_Sep2.Visible = m_Sep3.Visible = m_Sep4.Visible = m_Sep5.Visible = m_Sep6.Visible = value;
            }
        }

        //------------------------------------------------------------------------
        //  IPTGLabels
        //
        public IPTGLabel[] IPTGLabels
        {
            get
            {
                // Holds the seven value labels only, so index 0 here is m_Value1, one less than
                // the same label's index in TextLabels.
                IPTGLabel[] labs = new IPTGLabel[7] { m_Value1, m_Value2, m_Value3, m_Value4, m_Value5, m_Value6, m_Value7 };
                // The array is new on every call, but its elements are the live controls, so
                // changing their LabelText or Font shows on this row at once. m_Value0 is left out
                // because it is a plain Label and not an IPTGLabel.
                return labs;
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and passed to each IPTGLabel
            // constructor. It is disposed only when disposing is true, which is the call from
            // Dispose() rather than from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Код, необходимый для поддержки конструктора
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_Value0 = new System.Windows.Forms.Label();
			this.m_Sep1 = new System.Windows.Forms.Label();
            this.m_Sep2 = new System.Windows.Forms.Label();
			this.m_Sep3 = new System.Windows.Forms.Label();
            this.m_Sep4 = new System.Windows.Forms.Label();
			this.m_Sep5 = new System.Windows.Forms.Label();
            this.m_Sep6 = new System.Windows.Forms.Label();
			this.m_Value1 = new IPTGLabel(this.components);
			this.m_Value2 = new IPTGLabel(this.components);
			this.m_Value3 = new IPTGLabel(this.components);
			this.m_Value4 = new IPTGLabel(this.components);
			this.m_Value5 = new IPTGLabel(this.components);
			this.m_Value6 = new IPTGLabel(this.components);
			this.m_Value7 = new IPTGLabel(this.components);
            this.SuspendLayout();
            // 
            // m_Value0
            // 
            this.m_Value0.AutoSize = true;
            this.m_Value0.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.m_Value0.Location = new System.Drawing.Point(4, 0);
            this.m_Value0.Name = "m_Value0";
            this.m_Value0.Size = new System.Drawing.Size(60, 12);
            this.m_Value0.TabIndex = 0;
			this.m_Value0.Text = "Descriptor";
			// 
            // m_Sep1
            // 
            this.m_Sep1.AutoSize = true;
			this.m_Sep1.Location = new System.Drawing.Point(141, 0);
            this.m_Sep1.Name = "m_Sep1";
			this.m_Sep1.Size = new System.Drawing.Size(9, 13);
            this.m_Sep1.TabIndex = 192;
            this.m_Sep1.Text = "|";
			// 
            // m_Sep2
            // 
            this.m_Sep2.AutoSize = true;
			this.m_Sep2.Location = new System.Drawing.Point(192, 0);
            this.m_Sep2.Name = "m_Sep2";
			this.m_Sep2.Size = new System.Drawing.Size(9, 13);
            this.m_Sep2.TabIndex = 193;
            this.m_Sep2.Text = "|";
			// 
            // m_Sep3
            // 
            this.m_Sep3.AutoSize = true;
			this.m_Sep3.Location = new System.Drawing.Point(243, 0);
            this.m_Sep3.Name = "m_Sep3";
			this.m_Sep3.Size = new System.Drawing.Size(9, 13);
            this.m_Sep3.TabIndex = 194;
            this.m_Sep3.Text = "|";
			// 
            // m_Sep4
            // 
            this.m_Sep4.AutoSize = true;
			this.m_Sep4.Location = new System.Drawing.Point(294, 0);
            this.m_Sep4.Name = "m_Sep4";
			this.m_Sep4.Size = new System.Drawing.Size(9, 13);
            this.m_Sep4.TabIndex = 195;
            this.m_Sep4.Text = "|";
			// 
            // m_Sep5
            // 
            this.m_Sep5.AutoSize = true;
			this.m_Sep5.Location = new System.Drawing.Point(345, 0);
            this.m_Sep5.Name = "m_Sep5";
			this.m_Sep5.Size = new System.Drawing.Size(9, 13);
            this.m_Sep5.TabIndex = 196;
            this.m_Sep5.Text = "|";
			// 
            // m_Sep6
            // 
            this.m_Sep6.AutoSize = true;
			this.m_Sep6.Location = new System.Drawing.Point(396, 0);
            this.m_Sep6.Name = "m_Sep6";
			this.m_Sep6.Size = new System.Drawing.Size(9, 13);
            this.m_Sep6.TabIndex = 197;
            this.m_Sep6.Text = "|";
			// 
            // m_Value1
            // 
            this.m_Value1.BackColor = System.Drawing.Color.Transparent;
			this.m_Value1.Checked = false;
			this.m_Value1.Client = null;
			this.m_Value1.Depressed = false;
			this.m_Value1.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			this.m_Value1.Hover = false;
			this.m_Value1.LabelText = "Val1";
			this.m_Value1.Location = new System.Drawing.Point(105, 0);
			this.m_Value1.Name = "m_Value1";
			this.m_Value1.Size = new System.Drawing.Size(30, 12);
			this.m_Value1.TabIndex = 198;
			this.m_Value1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_Value1.ToolTipText = "";
			// 
			// m_Value2
			// 
			this.m_Value2.BackColor = System.Drawing.Color.Transparent;
			this.m_Value2.Checked = false;
			this.m_Value2.Client = null;
			this.m_Value2.Depressed = false;
			this.m_Value2.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			this.m_Value2.Hover = false;
			this.m_Value2.LabelText = "Val2";
			this.m_Value2.Location = new System.Drawing.Point(156, 0);
			this.m_Value2.Name = "m_Value2";
			this.m_Value2.Size = new System.Drawing.Size(30, 12);
			this.m_Value2.TabIndex = 199;
			this.m_Value2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_Value2.ToolTipText = "";
			// 
			// m_Value3
			// 
			this.m_Value3.BackColor = System.Drawing.Color.Transparent;
			this.m_Value3.Checked = false;
			this.m_Value3.Client = null;
			this.m_Value3.Depressed = false;
			this.m_Value3.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			this.m_Value3.Hover = false;
			this.m_Value3.LabelText = "Val3";
			this.m_Value3.Location = new System.Drawing.Point(207, 0);
			this.m_Value3.Name = "m_Value3";
			this.m_Value3.Size = new System.Drawing.Size(30, 12);
			this.m_Value3.TabIndex = 200;
			this.m_Value3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_Value3.ToolTipText = "";
			// 
			// m_Value4
			// 
			this.m_Value4.BackColor = System.Drawing.Color.Transparent;
			this.m_Value4.Checked = false;
			this.m_Value4.Client = null;
			this.m_Value4.Depressed = false;
			this.m_Value4.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			this.m_Value4.Hover = false;
			this.m_Value4.LabelText = "Val4";
			this.m_Value4.Location = new System.Drawing.Point(258, 0);
			this.m_Value4.Name = "m_Value4";
			this.m_Value4.Size = new System.Drawing.Size(30, 12);
			this.m_Value4.TabIndex = 201;
			this.m_Value4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_Value4.ToolTipText = "";
			// 
			// m_Value5
			// 
			this.m_Value5.BackColor = System.Drawing.Color.Transparent;
			this.m_Value5.Checked = false;
			this.m_Value5.Client = null;
			this.m_Value5.Depressed = false;
			this.m_Value5.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			this.m_Value5.Hover = false;
			this.m_Value5.LabelText = "Val5";
			this.m_Value5.Location = new System.Drawing.Point(309, 0);
			this.m_Value5.Name = "m_Value5";
			this.m_Value5.Size = new System.Drawing.Size(30, 12);
			this.m_Value5.TabIndex = 202;
			this.m_Value5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_Value5.ToolTipText = "";
			// 
			// m_Value6
			// 
			this.m_Value6.BackColor = System.Drawing.Color.Transparent;
			this.m_Value6.Checked = false;
			this.m_Value6.Client = null;
			this.m_Value6.Depressed = false;
			this.m_Value6.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			this.m_Value6.Hover = false;
			this.m_Value6.LabelText = "Val6";
			this.m_Value6.Location = new System.Drawing.Point(360, 0);
			this.m_Value6.Name = "m_Value6";
			this.m_Value6.Size = new System.Drawing.Size(30, 12);
			this.m_Value6.TabIndex = 203;
			this.m_Value6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_Value6.ToolTipText = "";
			// 
			// m_Value7
			// 
			this.m_Value7.BackColor = System.Drawing.Color.Transparent;
			this.m_Value7.Checked = false;
			this.m_Value7.Client = null;
			this.m_Value7.Depressed = false;
			this.m_Value7.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			this.m_Value7.Hover = false;
			this.m_Value7.LabelText = "Val7";
			this.m_Value7.Location = new System.Drawing.Point(411, 1);
			this.m_Value7.Name = "m_Value7";
			this.m_Value7.Size = new System.Drawing.Size(30, 12);
			this.m_Value7.TabIndex = 204;
            this.m_Value7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.m_Value7.ToolTipText = "";
            // 
            // IPTGSummaryLineMT
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_Value7);
            this.Controls.Add(this.m_Value6);
            this.Controls.Add(this.m_Value5);
            this.Controls.Add(this.m_Value4);
            this.Controls.Add(this.m_Value3);
            this.Controls.Add(this.m_Value2);
            this.Controls.Add(this.m_Value1);
            this.Controls.Add(this.m_Sep6);
            this.Controls.Add(this.m_Sep5);
            this.Controls.Add(this.m_Sep4);
            this.Controls.Add(this.m_Sep3);
            this.Controls.Add(this.m_Sep2);
            this.Controls.Add(this.m_Sep1);
            this.Controls.Add(this.m_Value0);
            this.Name = "IPTGSummaryLineMT";
            this.Size = new System.Drawing.Size(461, 12);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		/// <summary>
		/// Container created in InitializeComponent, handed to the seven IPTGLabel constructors and
		/// disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Descriptor cell at x = 4. Its plain Text, not LabelText, fills slot 0 of TextLabels, and
        /// its font fills slot 0 of Fonts.
        /// </summary>
        private System.Windows.Forms.Label m_Value0;
        /// <summary>
        /// The separators sit at x = 141 through 396 in steps of 51, one between each pair of
        /// neighbouring value cells. VisibleSeparators shows or hides them together.
        /// </summary>
        private System.Windows.Forms.Label m_Sep1;
        private System.Windows.Forms.Label m_Sep2;
        private System.Windows.Forms.Label m_Sep3;
        private System.Windows.Forms.Label m_Sep4;
        private System.Windows.Forms.Label m_Sep5;
        private System.Windows.Forms.Label m_Sep6;
		/// <summary>
		/// Value labels sit 51 px apart (x = 105, 156, ... 411), each followed by a separator 36 px
		/// to its right; the last value has no separator.
		/// </summary>
		private IPTGLabel m_Value1;
		private IPTGLabel m_Value2;
		private IPTGLabel m_Value3;
		private IPTGLabel m_Value4;
		private IPTGLabel m_Value5;
		private IPTGLabel m_Value6;
		/// <summary>
		/// The rightmost cell, at x = 411 and y = 1, ends at 441 px, inside the row's 461 px width.
		/// </summary>
		private IPTGLabel m_Value7;
        #endregion

    }
}
