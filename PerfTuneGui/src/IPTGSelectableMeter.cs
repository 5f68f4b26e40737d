/*
 * Pairs a meter display with a combo box that lists the hardware meters it can show. Connect
 * clears both, then fills the combo box with the localized names of the fan speed, temperature and
 * voltage readers and keeps a name-to-option dictionary in step with the items. It then selects
 * the requested meter type. A change of combo selection attaches the inner meter to the chosen
 * reader and rebuilds the tooltip from the meter's range and thresholds, so every combo item needs
 * a matching dictionary key.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Intel.PerfTune.Public;
using Intel.PerfTune.Client;
using System.Collections.ObjectModel;

namespace PerfTuneGui
{
    public partial class IPTGSelectableMeter : PerfTuneGui.IPTGUserControl
    {
        /// <summary>
        /// Wraps one reader so it can be found by display name; ToString gives the reader's meter
        /// type, or an empty string when no reader is set.
        /// </summary>
        protected class MeterOption
        {
            public IMeterReader Meter;
            public MeterOption(IMeterReader InMeter)
            {
                Meter = InMeter;
            }
            public override string ToString()
            {
                if (Meter != null)
                {
                    return Meter.MeterType.ToString();
                }
                return "";
            }
        }

        public string ToolTipText
        {
            get { return toolTips.GetToolTip(this.m_Meter); }
            set { this.toolTips.SetToolTip(this.m_Meter, value); }
        }

        public ComboBox ComboBox
        {
            get { return iptgComboBoxMeterSelect.ComboBox; }
        }

        public IPTGMeter Meter
        {
            get { return m_Meter; }
        }
        
        /// <summary>
        /// Maps the selected text back through the dictionary to its reader's type. An item must be
        /// selected, because a null key makes the dictionary lookup throw.
        /// </summary>
        public MeterTypes MeterType
        {
            get
            {
                MeterOption MyOption;
                string MyOutput;

                // look up the name in the dictionary
                MyOutput = (string)iptgComboBoxMeterSelect.ComboBox.SelectedItem;

                // choose the appriopriate MonitorOption
                MyOption = m_ComboBoxToMeterOptions[MyOutput];

                return MyOption.Meter.MeterType;
            }
        }

        public int GradientMaskPercentage
        {
            get
            {
                return m_Meter.GradientMaskPercentage;
            }
            set
            {
                this.m_Meter.GradientMaskPercentage = value;
            }
        }

        public Image MagnifierImage
        {
            get
            {
                return m_Meter.MagnifierImage;
            }
            set
            {
                this.m_Meter.MagnifierImage = value;
            }
        }

        public IPTGSelectableMeter()
        {
            this.InitializeComponent();

            this.iptgComboBoxMeterSelect.ComboBox.SelectedIndexChanged += new EventHandler(m_MeterSelect_SelectedIndexChanged);
        }


        /// <summary>
        /// Readers with no localized name are skipped. A second reader with a name already present
        /// makes Dictionary.Add throw before its combo item is added.
        /// </summary>
        public void AddOptions<T>(ReadOnlyCollection<IMeterReader<T>> meters) where T : IComparable
        {
            foreach (IMeterReader<T> MyMeter in meters)
            {
                MeterOption MyOption = new MeterOption(MyMeter);

                string MyString = Intel.PerfTune.Public.PerfTuneStrings.GetLocalizedString(MyOption.Meter.MeterType);
                if (MyString != null)
                {
                    m_ComboBoxToMeterOptions.Add(MyString, MyOption);
                    iptgComboBoxMeterSelect.ComboBox.Items.Add(MyString);
                }
            }
        }

        /// <summary>
        /// Disconnects first so the inner meter drops its old reader, then clears the dictionary
        /// along with the items so stale names cannot resolve. Null categories are left out; fans,
        /// temperatures and voltages are listed in that order.
        /// </summary>
        public virtual void Connect(PerfTuneClient client, IHardwareMonitorReader input, MeterTypes MT)
        {
            this.Disconnect();
            this.Client = client;

            // setup the client for the internal meter
            m_Meter.Client = client;

            // clear the options in the combo box
            iptgComboBoxMeterSelect.ComboBox.Items.Clear();
            m_ComboBoxToMeterOptions.Clear();

            // populate the dictionary
            // ADD THE FAN SPEED INPUTS
            if (input.FanSpeeds != null)
            {
                AddOptions(input.FanSpeeds);
            }
            // ADD THE TEMPERATURE INPUTS
            if (input.Temperatures != null)
            {
                AddOptions(input.Temperatures);
            }
            // ADD THE VOLTAGE INPUTS
            if (input.Voltages != null)
            {
                AddOptions(input.Voltages);
            }

            this.SelectMeterOption(MT);
        }

        /// <summary>
        /// Releases the base connection and then the inner meter; the combo options remain until
        /// the next Connect.
        /// </summary>
        public override void Disconnect()
        {
 	         base.Disconnect();

            m_Meter.Disconnect();
        }

        /// <summary>
        /// Selects the first listed name whose reader has the given type. Setting SelectedItem
        /// raises SelectedIndexChanged, which connects the meter. If nothing matches, the selection
        /// and the connection stay as they were.
        /// </summary>
        public void SelectMeterOption(MeterTypes type)
        {
            foreach (String MyOutput in iptgComboBoxMeterSelect.ComboBox.Items)
            {
                MeterOption MyOption = m_ComboBoxToMeterOptions[MyOutput];
                if (MyOption.Meter.MeterType == type)
                {
                    iptgComboBoxMeterSelect.ComboBox.SelectedItem = MyOutput;
                    return;
                }
            }
        }

        /// <summary>
        /// The body runs under m_Lock, so two selection changes cannot interleave connecting and
        /// tooltip building.
        /// </summary>
        private void m_MeterSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            lock (m_Lock)
            {
                String MyOutput;
                MeterOption MyOption;

                // look up the name in the dictionary
                MyOutput = (string)iptgComboBoxMeterSelect.ComboBox.SelectedItem;

                // choose the appriopriate MonitorOption
                MyOption = m_ComboBoxToMeterOptions[MyOutput];

                // The meter is connected and refreshed before the tooltip is built, so the range,
                // normal band and thresholds come from the newly chosen reader.
                m_Meter.Connect(this.Client, MyOption.Meter);

                m_Meter.Refresh();

                // After a blank line, this lists the maximum range, the high warning threshold,
                // the normal maximum and minimum, the low warning threshold and the minimum range,
                // one per line.
                ToolTipText = PerfTuneGui.Properties.Resources.MonitorTooltip_Basic + Environment.NewLine
                     + Environment.NewLine
                     + PerfTuneGui.Properties.Resources.MonitorTooltip_MAX + m_Meter.RangeMax.ToString() + Environment.NewLine
                     + PerfTuneGui.Properties.Resources.MonitorTooltip_HWT + m_Meter.ThresholdWarningDangerHigh.ToString() + Environment.NewLine
                     + PerfTuneGui.Properties.Resources.MonitorTooltip_NMAX + m_Meter.NormalMax + Environment.NewLine
                     + PerfTuneGui.Properties.Resources.MonitorTooltip_NMIN + m_Meter.NormalMin + Environment.NewLine
                     + PerfTuneGui.Properties.Resources.MonitorTooltip_LWT + m_Meter.ThresholdWarningDangerLow + Environment.NewLine
                     + PerfTuneGui.Properties.Resources.MonitorTooltip_MIN + m_Meter.RangeMinimum;
            }
        }

    }
}
