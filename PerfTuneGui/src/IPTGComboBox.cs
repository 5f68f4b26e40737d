/*
 * Wraps an owner-drawn, list-only ComboBox and a separate arrow button in one user control. The
 * inner box's DropDown, TextChanged and SelectedIndexChanged events are forwarded, so callers
 * subscribe as if to the box itself. Connect binds a discrete parameter input through a
 * ComboBoxParameterDelegation object, which this control holds until Disconnect or the next
 * Connect disposes it. The three public index fields pick list items for the tooltip that
 * UpdateToolTipText builds, and that text is rebuilt each time the drop-down closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Intel.PerfTune.Client; 
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
	/// <summary>
	/// Makes SelectedIndexChanged the event the designer wires up when the control is
	/// double-clicked.
	/// </summary>
	[DefaultEvent("SelectedIndexChanged")]
	public class IPTGComboBox : IPTGUserControl
	{
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ComboBox m_ComboBox;
        private System.Windows.Forms.ToolTip toolTips;
        private IPTGButton iptgButtonArrow;
        private System.Windows.Forms.ImageList imageListSelection;
        private System.Windows.Forms.ImageList imageListDropDownArrow;

        /// <summary>
        /// Holds the binding made by Connect. Connect and Disconnect dispose it and clear the
        /// field, so at most one binding drives the box at a time.
        /// </summary>
        private IDisposable m_ParameterDelegation;

       /// <summary>
       /// Subscriptions go straight to the inner box, so handlers receive the ComboBox as sender,
       /// not this control.
       /// </summary>
       public event EventHandler DropDown
        {
             add { m_ComboBox.DropDown += value; }
             remove { m_ComboBox.DropDown -= value; }
        }
        public event EventHandler TextChanged
        {
             add { m_ComboBox.TextChanged += value; }
             remove { m_ComboBox.TextChanged -= value; }
        }
				
		/// <summary>
		/// Builds three lines: current, default and boot value. Each line shows the item at the
		/// stored index, or "Not Available" when that index is negative. For example,
		/// IndexOfCurrentValue = 2 puts the text of Items[2] on the first line. Each non-negative
		/// index must be below Items.Count.
		/// </summary>
		public void UpdateToolTipText()
		{
			// Serializes builds on the shared ToolTip object, so two callers can't interleave
			// their text.
			lock (toolTips)
			{
				string sToolTipText = "";

				sToolTipText += "Current Value: ";
				if (IndexOfCurrentValue >= 0)
				{
					sToolTipText += m_ComboBox.Items[IndexOfCurrentValue];
				}
				else
				{
					sToolTipText += "Not Available";
				}
				sToolTipText += Environment.NewLine;
				
				sToolTipText += "Default Value: ";
				if (IndexOfDefaultValue >= 0)
				{
					sToolTipText += m_ComboBox.Items[IndexOfDefaultValue];
				}
				else
				{
					sToolTipText += "Not Available";
				}
				sToolTipText += Environment.NewLine;
				
				sToolTipText += "Value at Boot: ";
				if (IndexOfValueAtBoot >= 0)
				{
					sToolTipText += m_ComboBox.Items[IndexOfValueAtBoot];
				}
				else
				{
					sToolTipText += "Not Available";
				}

                // Stored on the inner box, where ToolTipText reads it back.
                ToolTipText = sToolTipText.Trim();
            }
        }

		
        /// <summary>
        /// The tooltip is attached to the inner ComboBox, not to this control, so it shows only
        /// while the pointer is over the box.
        /// </summary>
        public string ToolTipText
        {
            get { return toolTips.GetToolTip(m_ComboBox); }
            set { toolTips.SetToolTip(m_ComboBox, value); }
        }
						
		/// <summary>
		/// Setting this also enables or disables the inner box and shows or hides the arrow button,
		/// then repaints. Reading it reports only the base control's state.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
				m_ComboBox.Enabled = value;
				iptgButtonArrow.Visible = value;
				this.Refresh();
			}
		}

		public ComboBox ComboBox 
		{
			get { return m_ComboBox; }
		}

        public event EventHandler SelectedIndexChanged
        {
             add { m_ComboBox.SelectedIndexChanged += value; }
             remove { m_ComboBox.SelectedIndexChanged -= value; }
        }
		
		/// <summary>
		/// -1 means no matching item. Each field is used as an index into m_ComboBox.Items.
		/// </summary>
		public int IndexOfValueAtBoot = -1;
		public int IndexOfDefaultValue = -1;
		public int IndexOfCurrentValue = -1;
		
		public IPTGComboBox()
		{
		    InitializeComponent();
            iptgButtonArrow.imageListButtons = imageListDropDownArrow;
		}
		
		/// <summary>
		/// Adds this control to the container so it is disposed along with it, then builds the
		/// child controls.
		/// </summary>
		public IPTGComboBox(IContainer container)
		{
		    container.Add(this);
		    InitializeComponent();
		}
		
        /// <summary>
        /// Connects without alternate representations: the list shows the parameter's own values.
        /// </summary>
        public bool Connect<T>(PerfTuneClient client, IParameterInputDiscrete<T> input) where T : IComparable
        {
            return Connect<T, IParameterInputDiscrete<T>>(client, input, null);
        }

        /// <summary>
        /// Same as the three-argument overload with no alternate-representation method.
        /// </summary>
        public bool Connect<T, U>(PerfTuneClient client, U input) where T : IComparable where U : IParameterInputDiscrete<T>
        {
            return Connect<T, U>(client, input, null);
        }

        /// <summary>
        /// Returns false and keeps any existing binding when input is null. Otherwise it disposes
        /// the old binding before creating the new one.
        /// </summary>
        public bool Connect<T, U>(PerfTuneClient client, U input, ParameterDelegation<T>.DelegateGetAlternateRepresentations get_alternate_reps_method) where T : IComparable where U : IParameterInputDiscrete<T>
        {
            if (input == null)
            {
                return false;
            }
            if (m_ParameterDelegation != null)
            {
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }

            // The delegation is typed on IParameterInputDiscrete<T> whatever U is. U only narrows
            // what callers may pass.
            m_ParameterDelegation = new ComboBoxParameterDelegation<IParameterInputDiscrete<T>, T>(client, input, this, get_alternate_reps_method);                   
            return true;
        }

		/// <summary>
		/// Calling this again after a disconnect only repeats the base call, because the field is
		/// already null.
		/// </summary>
		public override void Disconnect()
		{
			base.Disconnect();
            if (m_ParameterDelegation != null)
            {
                m_ParameterDelegation.Dispose();
                m_ParameterDelegation = null;
            }
		}
		
		/// <summary>
		/// Toggles the list open or closed from the arrow, then gives the inner box focus so
		/// keyboard input reaches it.
		/// </summary>
		private void iptgButtonArrow_Click(object sender, EventArgs e)
		{		
			m_ComboBox.DroppedDown = !m_ComboBox.DroppedDown;				
			m_ComboBox.Focus();
		}

		/// <summary>
		/// Runs because DrawMode is OwnerDrawFixed. The "Selection" image is stretched behind the
		/// focused item and "Blank" behind the others. e.Index is -1 when there is no item to draw,
		/// so text is painted only for a real index.
		/// </summary>
		private void m_ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
			{           
				e.Graphics.DrawImage(imageListSelection.Images["Selection"], e.Bounds);
			}
			else
			{
				e.Graphics.DrawImage(imageListSelection.Images["Blank"], e.Bounds);
			}
			if (e.Index >= 0)
			{
				Brush textBrush = new SolidBrush(ComboBox.ForeColor);
				Font font = ComboBox.Font;
				e.Graphics.DrawString(m_ComboBox.Items[e.Index].ToString(), font, textBrush, e.Bounds);
			}
		}
	
		/// <summary>
		/// Refreshes the tooltip after a choice, then hides any tooltip still showing over the box.
		/// </summary>
		private void m_ComboBox_DropDownClosed(object sender, EventArgs e)
		{
			UpdateToolTipText();
			toolTips.Hide(m_ComboBox);
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPTGComboBox));
            this.m_ComboBox = new System.Windows.Forms.ComboBox();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.iptgButtonArrow = new PerfTuneGui.IPTGButton(this.components);
            this.imageListDropDownArrow = new System.Windows.Forms.ImageList(this.components);
            this.imageListSelection = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_ComboBox
            // 
            this.m_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_ComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBox.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.m_ComboBox.FormattingEnabled = true;
            this.m_ComboBox.Location = new System.Drawing.Point(0, 0);
            this.m_ComboBox.Margin = new System.Windows.Forms.Padding(0);
            this.m_ComboBox.MaxDropDownItems = 12;
            this.m_ComboBox.Name = "m_ComboBox";
            this.m_ComboBox.Size = new System.Drawing.Size(145, 21);
            this.m_ComboBox.TabIndex = 1;
            this.m_ComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.m_ComboBox_DrawItem);
            this.m_ComboBox.DropDownClosed += new System.EventHandler(this.m_ComboBox_DropDownClosed);
            // 
            // iptgButtonArrow
            // 
            this.iptgButtonArrow.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.iptgButtonArrow.BackColor = System.Drawing.Color.Transparent;
            this.iptgButtonArrow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.iptgButtonArrow.Checked = false;
            this.iptgButtonArrow.Client = null;
            this.iptgButtonArrow.Depressed = false;
            this.iptgButtonArrow.DialogResult = System.Windows.Forms.DialogResult.None;
            this.iptgButtonArrow.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.iptgButtonArrow.Hover = false;
            this.iptgButtonArrow.imageListButtons = this.imageListDropDownArrow;
            this.iptgButtonArrow.LabelText = "";
            this.iptgButtonArrow.Location = new System.Drawing.Point(107, 2);
            this.iptgButtonArrow.Margin = new System.Windows.Forms.Padding(0);
            this.iptgButtonArrow.Name = "iptgButtonArrow";
            this.iptgButtonArrow.Size = new System.Drawing.Size(16, 16);
            this.iptgButtonArrow.TabIndex = 2;
            this.iptgButtonArrow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.iptgButtonArrow.ToolTipText = "";
            this.iptgButtonArrow.Click += new System.EventHandler(this.iptgButtonArrow_Click);
            // 
            // imageListDropDownArrow
            // 
            this.imageListDropDownArrow.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListDropDownArrow.ImageStream");
            this.imageListDropDownArrow.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListDropDownArrow.Images.SetKeyName(0, "Disabled");
            this.imageListDropDownArrow.Images.SetKeyName(1, "Hover");
            this.imageListDropDownArrow.Images.SetKeyName(2, "Default");
            this.imageListDropDownArrow.Images.SetKeyName(3, "Depressed");
            this.imageListDropDownArrow.Images.SetKeyName(4, "Focus");
            this.imageListDropDownArrow.Images.SetKeyName(5, "HoverAndFocus");
            // 
            // imageListSelection
            // 
            this.imageListSelection.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListSelection.ImageStream");
            this.imageListSelection.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSelection.Images.SetKeyName(0, "Selection");
            this.imageListSelection.Images.SetKeyName(1, "Blank");
            // 
            // IPTGComboBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.iptgButtonArrow);
            this.Controls.Add(this.m_ComboBox);
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            this.Name = "IPTGComboBox";
            this.Size = new System.Drawing.Size(124, 22);
            this.ResumeLayout(false);
        }
        #endregion

	}
}
