/*
 * Draws a horizontal bar as a background picture, with a panel of left, middle and right pictures
 * laid over it, and sizes that panel to show Value. Minimum and Maximum set the range. Setting
 * Value checks it against them, stores it and computes the panel width in proportion to the
 * control's Width. Layout, pictures and the tooltip are set up once in InitializeComponent from
 * the project resources.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using PerfTuneGui.Properties;

namespace PerfTuneGui
{
    /// <summary>
    /// Picture-based bar whose panel width follows Value between Minimum and Maximum, scaled to the
    /// control's Width.
    /// </summary>
    public class IPTGProgressBar : IPTGUserControl
    {


        #region Fields

        /// <summary>
        /// Owns the tooltip, so Dispose releases it through this container.
        /// </summary>
        private IContainer components;
				private System.Windows.Forms.ToolTip toolTips;
				/// <summary>
				/// The only part that Value resizes; its width is the visible fill.
				/// </summary>
				private System.Windows.Forms.Panel panelGraph;
				private System.Windows.Forms.PictureBox pictureBoxMiddle;
				private System.Windows.Forms.PictureBox pictureBoxLeftProgress;
				private System.Windows.Forms.PictureBox pictureBoxRight;

        #endregion

        #region Publics

        /// <summary>
        /// Reads and sets the tooltip attached to the control itself, not to its child pictures.
        /// </summary>
        public String ToolTipText
        {
            get { return this.toolTips.GetToolTip(this); }
            set { this.toolTips.SetToolTip(this, value); }
        }

        private ProgressBar m_ProgressBar;
        public ProgressBar ProgressBar
        {
            get { return this.m_ProgressBar; }
        }

        /// <summary>
        /// The defaults span the whole int range, and Value starts at the same default as Minimum,
        /// so a bar that was never set sits at the lower bound.
        /// </summary>
        private int m_Minimum = Int32.MinValue;
        /// <summary>
        /// Minimum and Maximum only store their values. Neither rechecks Value nor resizes the bar.
        /// </summary>
        public int Minimum
        {
            get { return this.m_Minimum; }
            set { this.m_Minimum = value; }
        }

        private int m_Maximum = Int32.MaxValue;
        public int Maximum
        {
            get { return this.m_Maximum; }
            set { this.m_Maximum = value; }
        }

        private int m_Value = Int32.MinValue;
        /// <summary>
        /// Throws ArgumentException when value is outside Minimum..Maximum, and leaves the stored
        /// value unchanged.
        /// </summary>
        public int Value
        {
            get { return this.m_Value; }

            set
            {
                if (this.m_Minimum > value)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.ProgressBarMinimumArgumentException, value.ToString(), this.m_Minimum.ToString());
                    throw new ArgumentException(sb.ToString());
                }

                if (value > this.m_Maximum)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.ProgressBarMaximumArgumentException, value.ToString(), this.m_Maximum.ToString());
                    throw new ArgumentException(sb.ToString());
                }

                // With Minimum 0, Maximum 100, Width 200 and value 25, the width is 25 * 200 / 100
                // = 50, and the panel ends at 54 after the extra pixels below. The multiplication
                // by Width is done in long.
                int differenceBetMaxAndMin = this.m_Maximum - this.m_Minimum;
                int progressBarWidth;

                // Equal bounds would divide by zero. With equal bounds only value == Maximum
                // passes, and that fills the full width.
                if (this.m_Maximum == this.m_Minimum)
                    differenceBetMaxAndMin = 1;

                // The value is stored before the width is computed; only the two range checks
                // above can reject it.
                this.m_Value = value;

                // The exact maximum takes the whole Width, so rounding down never leaves a gap.
                if (this.m_Maximum == value)
                    progressBarWidth = this.Width;
                else
                    progressBarWidth = (int)(((value - this.m_Minimum) * (long)(this.Width)) / differenceBetMaxAndMin);

                this.panelGraph.Width = progressBarWidth;

                // Only a non-empty bar gets 4 extra pixels. A zero width stays zero.
                if (this.panelGraph.Width > 0)
                    this.panelGraph.Width += 4;
            }
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Constructors
        public IPTGProgressBar()
        {

            // Until Value is first set, the panel keeps the width given by the designer resources.
            InitializeComponent();
        }











        #endregion

				#region Component Designer generated code

				/// <summary>
				/// Required method for Designer support - do not modify
				/// the contents of this method with the code editor.
				/// </summary>
				private void InitializeComponent() {
					this.components = new System.ComponentModel.Container();
					System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGProgressBar));
					this.toolTips = new System.Windows.Forms.ToolTip(this.components);
					this.panelGraph = new System.Windows.Forms.Panel();
					this.pictureBoxLeftProgress = new System.Windows.Forms.PictureBox();
					this.pictureBoxRight = new System.Windows.Forms.PictureBox();
					this.pictureBoxMiddle = new System.Windows.Forms.PictureBox();
					this.panelGraph.SuspendLayout();
					((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeftProgress)).BeginInit();
					((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).BeginInit();
					((System.ComponentModel.ISupportInitialize)(this.pictureBoxMiddle)).BeginInit();
					this.SuspendLayout();
					// 
					// panelGraph
					// 
					this.panelGraph.Controls.Add(this.pictureBoxLeftProgress);
					this.panelGraph.Controls.Add(this.pictureBoxRight);
					this.panelGraph.Controls.Add(this.pictureBoxMiddle);
					resources.ApplyResources(this.panelGraph, "panelGraph");
					this.panelGraph.Name = "panelGraph";
					// 
					// pictureBoxLeftProgress
					// 
					this.pictureBoxLeftProgress.BackgroundImage = global::PerfTuneGui.Properties.Resources.progressBarLeft;
					resources.ApplyResources(this.pictureBoxLeftProgress, "pictureBoxLeftProgress");
					this.pictureBoxLeftProgress.Name = "pictureBoxLeftProgress";
					this.pictureBoxLeftProgress.TabStop = false;
					// 
					// pictureBoxRight
					// 
					this.pictureBoxRight.BackgroundImage = global::PerfTuneGui.Properties.Resources.progressBarRight;
					resources.ApplyResources(this.pictureBoxRight, "pictureBoxRight");
					this.pictureBoxRight.Name = "pictureBoxRight";
					this.pictureBoxRight.TabStop = false;
					// 
					// pictureBoxMiddle
					// 
					this.pictureBoxMiddle.BackgroundImage = global::PerfTuneGui.Properties.Resources.progressBarMiddle;
					resources.ApplyResources(this.pictureBoxMiddle, "pictureBoxMiddle");
					this.pictureBoxMiddle.Name = "pictureBoxMiddle";
					this.pictureBoxMiddle.TabStop = false;
					// 
					// IPTGProgressBar
					// 
					this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
					this.BackColor = System.Drawing.Color.Transparent;
					this.BackgroundImage = global::PerfTuneGui.Properties.Resources.progressContainer;
					resources.ApplyResources(this, "$this");
					this.Controls.Add(this.panelGraph);
					this.DoubleBuffered = true;
					this.Name = "IPTGProgressBar";
					this.panelGraph.ResumeLayout(false);
					((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeftProgress)).EndInit();
					((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).EndInit();
					((System.ComponentModel.ISupportInitialize)(this.pictureBoxMiddle)).EndInit();
					this.ResumeLayout(false);

				}

				#endregion
    }
}
