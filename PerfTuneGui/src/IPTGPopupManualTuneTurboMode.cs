/*
 * Opens a dialog listing the processor's turbo parameters as rows of a two-column table. Each row
 * is a caption label beside a combo box bound through the client to that parameter. When the
 * window closes, every combo box in the table is disconnected and the owning processor page's
 * ConfigWindowOpen flag is cleared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    /// <summary>
    /// The processor page's turbo settings window: the per-core turbo ratios, the turbo power and
    /// current limits and the current limiter, each bound to the server's parameter. Closing it
    /// lets the processor page open it again.
    /// </summary>
    public class IPTGPopupManualTuneTurboMode : Form
    {
        private IPTGManualProcessor m_Processor;
        private TableLayoutPanel m_Table = new TableLayoutPanel();

        public IPTGPopupManualTuneTurboMode(PerfTuneClient client, IPTGManualProcessor processor)
        {
            m_Processor = processor;
            Text = Properties.Resources.TurboModeTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            BackColor = Color.White;
            ClientSize = new Size(360, 220);
            m_Table.Dock = DockStyle.Fill;
            // With two columns the table fills row by row, so each label lands in the left column
            // and the combo added after it lands in the right.
            m_Table.ColumnCount = 2;
            Controls.Add(m_Table);

            IManualTuneInputProcessor input = client.PerfTune.ManualTune.Processor;
            AddLine(client, Properties.Resources.TurboOneCoreMaxRatio, input.OneCoreMaxTurboRatio);
            AddLine(client, Properties.Resources.TurboTwoCoreMaxRatio, input.TwoCoreMaxTurboRatio);
            AddLine(client, Properties.Resources.TurboThreeCoreMaxRatio, input.ThreeCoreMaxTurboRatio);
            AddLine(client, Properties.Resources.TurboFourCoreMaxRatio, input.FourCoreMaxTurboRatio);
            AddLine(client, Properties.Resources.TurboPowerMax, input.TurboPowerMax);
            AddLine(client, Properties.Resources.TurboCurrentMax, input.TurboCurrentMax);
            AddLine(client, Properties.Resources.TurboCurrentLimiter, input.TurboCurrentLimiter);
            FormClosed += new FormClosedEventHandler(IPTGPopupManualTuneTurboMode_FormClosed);
        }

        /// <summary>
        /// A parameter the server does not offer gets no line.
        /// </summary>
        private void AddLine<T>(PerfTuneClient client, string text, IParameterInputDiscrete<T> parameter) where T : IComparable
        {
            // Returning before either control is added keeps labels and combo boxes paired in
            // their rows.
            if (parameter == null)
            {
                return;
            }
            Label label = new Label();
            label.AutoSize = true;
            label.Text = text;
            IPTGComboBox combo = new IPTGComboBox();
            combo.Connect(client, parameter);
            m_Table.Controls.Add(label);
            m_Table.Controls.Add(combo);
        }

        private void IPTGPopupManualTuneTurboMode_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Labels need no release; only the combo boxes were connected to a parameter.
            foreach (Control c in m_Table.Controls)
            {
                if (c is IPTGComboBox)
                {
                    ((IPTGComboBox)c).Disconnect();
                }
            }
            // Cleared last, after every combo box has been disconnected.
            m_Processor.ConfigWindowOpen = false;
        }
    }
}
