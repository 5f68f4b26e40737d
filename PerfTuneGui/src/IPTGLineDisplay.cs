using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public partial class IPTGLineDisplay : IPTGUserControl
    {
        /// <summary>
        /// One table row. The description doubles as its key in the data set, and cell values are
        /// keyed by column key.
        /// </summary>
        class ldLine
        {
            public ldLine(string desc) { m_description = desc; }

            #region Fields
            private string m_description;
            private Font m_linefont;
            /// <summary>
            /// Stays null until SetLineColor is called. Nullable keeps "not set" apart from every
            /// real Color, including Color.Empty.
            /// </summary>
            private Nullable<Color> m_linecolor = null;
            private Font m_linedescfont;
            private Nullable<Color> m_linedesccolor = null;
            private Dictionary<string, string> m_values = new Dictionary<string, string>();
            #endregion
            #region Properties
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }
            public Font LineFont
            {
                get { return m_linefont; }
                set { m_linefont = value; }
            }
            public Nullable<Color> LineColor
            {
                get { return m_linecolor; }
                set { m_linecolor = value; }
            }
            public Font LineDescFont
            {
                get { return m_linedescfont; }
                set { m_linedescfont = value; }
            }
            public Nullable<Color> LineDescColor
            {
                get { return m_linedesccolor; }
                set { m_linedesccolor = value; }
            }
            /// <summary>
            /// The getter returns null, not "", for a column with no value, because TryGetValue
            /// resets its out value on a miss. The setter adds or overwrites. A null key throws
            /// ArgumentNullException.
            /// </summary>
            public string this[string k]
            {
                get
                {
                    string ra = "";
                    m_values.TryGetValue(k, out ra);
                    return ra;
                }
                set
                {
                    if (m_values.ContainsKey(k))
                        m_values[k] = value;
                    else
                        m_values.Add(k, value);
                }
            }
            #endregion
        }

        /// <summary>
        /// Public view of the private ldDataSet. A public member cannot expose a private nested
        /// type, so DataSet is typed as this interface.
        /// </summary>
        public interface ILDDataSet
        {
            /// <summary>
            /// Returns true if all columns have the same width.
            /// Return false if each column has new width to display the entire text.
            /// </summary>
            bool ConsistentColumnWidths { get; set; }

            /// <summary>
            /// Default Font for the text on each line, e.g. Times New Roman, 16 Bold.
            /// Setting a default will override individual settings, so create the DataSet
            /// setting the default first, and setting specific exceptions after.
            /// </summary>
            Font LineItemFont { get; set; }

            /// <summary>
            /// Default Font for the text in each column descriptor. They are
            /// displayed first, at the top of the table.
            /// </summary>
            Font ColumnDescriptorFont { get; set; }

            /// <summary>
            /// Default Font for the text in each at line descriptor, where the displayed lines may contain
            /// different text in each column, the line descriptor gives one identifier for the entire line.
            /// </summary>
            Font LineDescriptorFont { get; set; }

            /// <summary>
            /// Default number of vertical pixels between the column descriptors
            /// </summary>
            uint SpacingVerticalDescriptor { get; set; }

            /// <summary>
            /// Default number of pixels between lines
            /// </summary>
            uint SpacingVerticalLine { get; set; }

            /// <summary>
            /// Default number of horizontal pixels between the column descriptors
            /// </summary>
            uint SpacingHorizontalDescriptor { get; set; }

            /// <summary>
            /// Default number of horizontal pixels between nearby lines
            /// </summary>
            uint SpacingHorizontalLine { get; set; }
            
            /// <summary>
            /// Set (or change) the formatting for the all text on one line.
            /// </summary>
            void SetLineFont(string lineKey, Font lineFont);

            void SetLineColor(string lineKey, Nullable<Color> lineColor);

            /// <summary>
            /// Set (or change) the formatting for the line descriptor of one line
            /// </summary>
            void SetLineDescFont(string lineKey, Font lineDescFont);

            void SetLineDescColor(string lineKey, Nullable<Color> lineDescColor);

            /// <summary>
            /// Add a new column to be displayed
            /// </summary>
            void AddColumn(string columnKey);

            /// <summary>
            /// Add a new line descriptor to be displayed. This line must be filled with values in
            /// each column, and can have its own line format and line descriptor format.
            /// </summary>
            void AddLine(string lineKey);

            /// <summary>
            /// Change the value of a cell. Assumes the line must already exist.
            /// </summary>
            void SetLineValue(string lineKey, string columnKey, string value);
        }

        partial class ldDataSet : ILDDataSet
        {
            public ldDataSet(IPTGLineDisplay parent)
            {
                m_parent = parent;
            }

            #region Fields
            private List<string> m_columns = new List<string>();
            private Font m_colDescFont;
            private Dictionary<string, ldLine> m_lines = new Dictionary<string, ldLine>();
            private Font m_lineDescFont;
            private Font m_lineItemFont;
            private IPTGLineDisplay m_parent;
            /// <summary>
            /// Default spacings in pixels. uint rules out negative spacing.
            /// </summary>
            private uint m_spaceVDesc = 3;
            private uint m_spaceVLine = 1;
            private uint m_spaceHDesc = 8;
            private uint m_spaceHLine = 6;
            private bool m_consistentColumnSizes = true;
            #endregion
            #region Properties
            public uint SpacingHorizontalLine
            {
                get { return m_spaceHLine; }
                set { m_spaceHLine = value; }
            }
            public uint SpacingHorizontalDescriptor
            {
                get { return m_spaceHDesc; }
                set { m_spaceHDesc = value; }
            }
            public uint SpacingVerticalLine
            {
                get { return m_spaceVLine; }
                set { m_spaceVLine = value; }
            }
            public uint SpacingVerticalDescriptor
            {
                get { return m_spaceVDesc; }
                set { m_spaceVDesc = value; }
            }
            public bool ConsistentColumnWidths
            {
                get { return m_consistentColumnSizes; }
                set { m_consistentColumnSizes = value; }
            }
            public Font LineItemFont
            {
                get { return m_lineItemFont; }
                set { m_lineItemFont = value;}
            }
            public Font ColumnDescriptorFont
            {
                get { return m_colDescFont; }
                set { m_colDescFont = value; }
            }
            public Font LineDescriptorFont
            {
                get { return m_lineDescFont; }
                set { m_lineDescFont = value; }
            }
            #endregion

            /// <summary>
            /// Duplicates are ignored, and columns keep the order in which they were first added.
            /// </summary>
            public void AddColumn(string columnKey)
            {
                if (!m_columns.Contains(columnKey))
                    m_columns.Add(columnKey);
            }
            /// <summary>
            /// A duplicate key is ignored, so an existing line keeps its values and formatting. A
            /// null key throws ArgumentNullException.
            /// </summary>
            public void AddLine(string lineKey)
            {
                if (!m_lines.ContainsKey(lineKey))
                    m_lines.Add(lineKey, new ldLine(lineKey));
            }
            /// <summary>
            /// If the line was never added, nothing happens and no error is raised, so AddLine must
            /// come first. The column key is not checked against AddColumn, so a value can be
            /// stored under a column that is never added.
            /// </summary>
            public void SetLineValue(string lineKey, string columnKey, string value)
            {
                ldLine found = null;
                if (m_lines.TryGetValue(lineKey, out found))
                    if (found != null)
                        found[columnKey] = value;
            }

            /// <summary>
            /// Like SetLineValue, an unknown line key is silently ignored. The same applies to the
            /// three setters below.
            /// </summary>
            public void SetLineFont(string lineKey, Font lineFont)
            {
                ldLine found = null;
                if (m_lines.TryGetValue(lineKey, out found))
                    if (found != null)
                        found.LineFont = lineFont;
            }
            public void SetLineColor(string lineKey, Nullable<Color> lineColor)
            {
                ldLine found = null;
                if (m_lines.TryGetValue(lineKey, out found))
                    if (found != null)
                        found.LineColor = lineColor;
            }
            public void SetLineDescFont(string lineKey, Font lineDescFont)
            {
                ldLine found = null;
                if (m_lines.TryGetValue(lineKey, out found))
                    if (found != null)
                        found.LineDescFont = lineDescFont;
            }
            public void SetLineDescColor(string lineKey, Nullable<Color> lineDescColor)
            {
                ldLine found = null;
                if (m_lines.TryGetValue(lineKey, out found))
                    if (found != null)
                        found.LineDescColor = lineDescColor;
            }
        }

        #region Fields
        private ldDataSet m_dataSet;
        #endregion
        #region Properties
        /// <summary>
        /// Returns the live data set, so every change lands directly in what RefreshDisplay draws
        /// next.
        /// </summary>
        public ILDDataSet DataSet
        {
            get { return m_dataSet; }
        }
        #endregion

        public IPTGLineDisplay()
        {
            InitializeComponent();
            // Created after InitializeComponent so the data set receives a fully initialised
            // parent.
            m_dataSet = new ldDataSet(this);
        }

        #region Methods
        /// <summary>
        /// Nothing appears until this runs after the data set changes. Controls.Clear removes every
        /// child, including any added by other code. It does not dispose them.
        /// </summary>
        public void RefreshDisplay()
        {
            IList<Label> labels = m_dataSet.DrawControls();
            Controls.Clear();
            foreach (Label l in labels)
            {
                Controls.Add(l);
            }
        }
        #endregion

        #region Layout
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IPTGLineDisplay
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "IPTGLineDisplay";
            this.Size = new System.Drawing.Size(147, 54);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
