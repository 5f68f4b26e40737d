/*
 * Builds fixed-size labels for a table of lines and columns. It measures every text to size the
 * descriptor column and each value column, and can widen all value columns to the widest. It then
 * places the header row and one row per line. The labels are only returned, positioned relative to
 * the table's top-left corner; the caller places them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public partial class IPTGLineDisplay
    {
        partial class ldDataSet
        {
            /// <summary>
            /// Lays the table out as labels: the column descriptors on top, then one row per line,
            /// its descriptor first and its values under their columns, in the order they were
            /// added. Fonts and colours not set fall back to the defaults, then to the parent's.
            /// </summary>
            public IList<Label> DrawControls()
            {
                Font descFont = m_lineDescFont ?? m_parent.Font;
                Font itemFont = m_lineItemFont ?? m_parent.Font;
                Font colFont = m_colDescFont ?? m_parent.Font;

                // Width of the descriptor column and of each value column.
                int descWidth = 0;
                // The descriptor column is as wide as the longest description in its own font;
                // with no lines it stays 0, so value columns then start at m_spaceHDesc.
                foreach (ldLine line in m_lines.Values)
                    descWidth = Math.Max(descWidth, TextRenderer.MeasureText(line.Description, line.LineDescFont ?? descFont).Width);
                int[] widths = new int[m_columns.Count];
                for (int c = 0; c < m_columns.Count; c++)
                {
                    widths[c] = TextRenderer.MeasureText(m_columns[c], colFont).Width;
                    foreach (ldLine line in m_lines.Values)
                        widths[c] = Math.Max(widths[c], TextRenderer.MeasureText(line[m_columns[c]] ?? "", line.LineFont ?? itemFont).Width);
                }
                // Equal sizes give every column the widest width; e.g. widths 40 and 60 both
                // become 60.
                if (m_consistentColumnSizes && 0 < widths.Length)
                {
                    int max = 0;
                    foreach (int w in widths) max = Math.Max(max, w);
                    for (int c = 0; c < widths.Length; c++) widths[c] = max;
                }

                List<Label> labels = new List<Label>();
                int y = 0;
                // Header cells start right of the descriptor column, and the cell above the
                // descriptors gets no label. E.g. descWidth 50, m_spaceHDesc 8, m_spaceHLine 4,
                // widths 40 and 60: columns at x 58 and 58+40+8=106.
                int x = descWidth + (int)m_spaceHDesc;
                for (int c = 0; c < m_columns.Count; c++)
                {
                    labels.Add(NewLabel(m_columns[c], colFont, null, x, y, widths[c]));
                    x += widths[c] + (int)Math.Max(m_spaceHDesc, m_spaceHLine);
                }
                y += colFont.Height + (int)m_spaceVDesc;
                foreach (ldLine line in m_lines.Values)
                {
                    Font lineFont = line.LineFont ?? itemFont;
                    labels.Add(NewLabel(line.Description, line.LineDescFont ?? descFont, line.LineDescColor, 0, y, descWidth));
                    x = descWidth + (int)m_spaceHDesc;
                    for (int c = 0; c < m_columns.Count; c++)
                    {
                        labels.Add(NewLabel(line[m_columns[c]] ?? "", lineFont, line.LineColor, x, y, widths[c]));
                        x += widths[c] + (int)Math.Max(m_spaceHDesc, m_spaceHLine);
                    }
                    // Row height follows the taller of the value font and the descriptor font, so
                    // mixed fonts do not overlap the next row.
                    y += Math.Max(lineFont.Height, (line.LineDescFont ?? descFont).Height) + (int)m_spaceVLine;
                }
                return labels;
            }

            private Label NewLabel(string text, Font font, Nullable<Color> color, int x, int y, int width)
            {
                Label label = new Label();
                label.AutoSize = false;
                label.BackColor = Color.Transparent;
                label.Font = font;
                label.ForeColor = color ?? m_parent.ForeColor;
                label.Location = new Point(x, y);
                label.Text = text;
                // PreferredHeight is read only after Font and Text are set, as it depends on them;
                // the width gets 2 pixels beyond the measured text.
                label.Size = new Size(width + 2, label.PreferredHeight);
                return label;
            }
        }
    }
}
