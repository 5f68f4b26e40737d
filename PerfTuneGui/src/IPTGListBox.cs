namespace PerfTuneGui
{
    using Intel.GenericParameters.Input;
    using Intel.PerfTune.Client;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DrawItemEventArgs = System.Windows.Forms.DrawItemEventArgs;

    /// <summary>
    /// A listbox control that can be connected to a GenericParameters parameter.
    /// </summary>
    [DefaultEvent("SelectedIndexChanged")]
    public partial class IPTGListBox : IPTGUserControl
    {
        private System.IDisposable m_parameterDelegation;
        /// <summary>
        /// Backs the hiding SelectedIndexChanged event, which is raised from the inner list box's
        /// event.
        /// </summary>
        private event EventHandler m_eventSelectedIndexChanged;

        /// <summary>
        /// Gets or sets the text to be displayed in a tooltip
        /// </summary>
        public string ToolTipText
        {
            get { return toolTips.GetToolTip(m_ListBox); }
            set { toolTips.SetToolTip(m_ListBox, value); }
        }

        /// <summary>
        /// Gets or sets whether this control is enabled or not.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            // Sets the inner list box as well and repaints, so the new state shows at once.
            set { base.Enabled = value; ListBox.Enabled = value; Refresh(); }
        }

        /// <summary>
        /// Property to get the ListBox.
        /// </summary>
        public ListBox ListBox { get { return m_ListBox; } }

        /// <summary>
        /// Invokes if the selection in the listbox has changed.
        /// </summary>
        public new event EventHandler SelectedIndexChanged
        {
            add { m_eventSelectedIndexChanged += value; }
            remove { m_eventSelectedIndexChanged -= value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IPTGListBox()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">A different container for this control.</param>
        public IPTGListBox(IContainer container)
            : base()
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Connect this control to GenericParameters.
        /// </summary>
        /// <typeparam name="T">the type of data in the parameter</typeparam>
        /// <typeparam name="U">the type of parameter the control is connecting to</typeparam>
        /// <param name="client">PerfTune client.</param>
        /// <param name="input">PerfTune GenericParameter input interface for a certain group of parameters. Typically defines Perftune.Tuning, PerfTune.Monitoring or PerfTune.AutoTune.</param>
        /// <param name="get_alternate_reps_method">function to generate alternate representations of disjoint parameter values. May be <code>null</code>.</param>
        /// <returns>true if success</returns>
        public Boolean Connect<T, U>(PerfTuneClient client, U input, ParameterDelegation<T>.DelegateGetAlternateRepresentations get_alternate_reps_method)
            where T : IComparable
            where U : IParameterInputDiscrete<T>
        {
            // A null input returns false and leaves any existing connection in place.
            if (input == null) return false;
            // Reconnecting disposes the old delegation first, so only one parameter drives the
            // list.
            if (m_parameterDelegation != null) { m_parameterDelegation.Dispose(); m_parameterDelegation = null; }
            m_parameterDelegation = new ListBoxParameterDelegation<IParameterInputDiscrete<T>, T>(client, input, this, get_alternate_reps_method);
            return true;
        }

        /// <summary>
        /// Disconnect the parameter from this control.
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();
            if (m_parameterDelegation != null) { m_parameterDelegation.Dispose(); m_parameterDelegation = null; }
        }

        /// <summary>
        /// Owner-draws each item. The list's DrawMode is OwnerDrawFixed, so the default item
        /// painting does not run.
        /// </summary>
        private void m_ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Selected items get the "Selection" image stretched to the item bounds. Other items
            // are filled white to match the list's BackColor.
            if ((e.State & DrawItemState.Selected) != 0)
            {
                e.Graphics.DrawImage(imageListSelection.Images["Selection"], e.Bounds);
            }
            else
            {
                e.Graphics.FillRectangle(Brushes.White, e.Bounds);
            }

            // DrawItem can arrive with Index -1, for example when the list is empty; only the
            // background is painted then.
            if (0 <= e.Index && e.Index < m_ListBox.Items.Count)
            {
                e.Graphics.DrawString(m_ListBox.Items[e.Index].ToString(), m_ListBox.Font, Brushes.Black, e.Bounds);
                int W = (int)e.Graphics.MeasureString(m_ListBox.Items[e.Index].ToString(), m_ListBox.Font).Width;
                // The list box does not measure owner-drawn text, so the scroll width is widened
                // here as items are painted. Math.Max means it only grows: a 300-pixel item keeps
                // the extent at 300 after it is removed.
                m_ListBox.HorizontalExtent = Math.Max(W, m_ListBox.HorizontalExtent);
            }
        }
        private void m_ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The inner list box is passed as sender, not this control.
            if (m_eventSelectedIndexChanged != null) m_eventSelectedIndexChanged(sender, e);
        }
    }
}
