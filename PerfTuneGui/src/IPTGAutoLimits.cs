/*
 * A user control that shows the voltage limits the auto-tuner may use and lets the user pick how
 * far beyond spec it may go. Connect reads the client's auto-tune input, sets up a two-column line
 * display and adds one row per voltage that the manual-tune side exposes and the max-voltage table
 * also lists. Each row's reader gets a change handler, and MaxVoltage_OnValueChanged rewrites that
 * row's value and percent cells. The three radio buttons share the SpecLimit parameter, and
 * Disconnect disposes the handlers that Connect created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
    public partial class IPTGAutoLimits : IPTGUserControl
    {
         /// <summary>
         /// Builds the child controls, so Connect must run after this constructor has finished.
         /// </summary>
         public IPTGAutoLimits()
            : base()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Returns false without touching any control when the client, its PerfTune or its AutoTune
        /// is null, and true after wiring. Any exception during wiring is rethrown with a localized
        /// message and the original as inner exception.
        /// </summary>
        public bool Connect(PerfTuneClient client)
        {
            if (null == client || null == client.PerfTune || null == client.PerfTune.AutoTune)
            {
                return false;
            }

            try
            {

                // Stored first because MaxVoltage_OnValueChanged reads NormalVoltages through this
                // field, and ConnectMaxVoltage calls it straight away.
                m_AutoTuneInput = client.PerfTune.AutoTune;

                // Both columns must exist before ConnectMaxVoltage fills them through
                // SetLineValue, because their header strings are the column keys.
                iptgLineDisplayVoltages.DataSet.AddColumn(m_ovColHeader);
                iptgLineDisplayVoltages.DataSet.AddColumn(m_ovpColHeader);
                iptgLineDisplayVoltages.DataSet.ConsistentColumnWidths = false;
                iptgLineDisplayVoltages.DataSet.SpacingHorizontalDescriptor = 40;
                iptgLineDisplayVoltages.DataSet.LineDescriptorFont = new Font("Verdana", 8.0f, FontStyle.Bold);
                iptgLineDisplayVoltages.DataSet.ColumnDescriptorFont = new Font("Verdana", 8.0f, FontStyle.Bold);

                // A row is added only when the manual-tune parameter exists and MaxVoltages has an
                // entry for that voltage. The single pr variable is overwritten by each
                // TryGetValue.
                if (m_AutoTuneInput.VoltageLimits != null && m_AutoTuneInput.VoltageLimits.MaxVoltages != null)
                {
                    IParameterReader<float> pr = null;

                    if (client.PerfTune.ManualTune != null)
                    {
                        if (client.PerfTune.ManualTune.Processor != null)
                        {
                            if (client.PerfTune.ManualTune.Processor.CpuVoltage != null)
                            {
                                if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.CPU, out pr))
                                {
                                    ConnectMaxVoltage(client, pr, ConfigurableVoltages.CPU);
                                }
                            }

                            if (client.PerfTune.ManualTune.Processor.FsbVoltage != null)
                            {
                                if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.FSB, out pr))
                                {
                                    ConnectMaxVoltage(client, pr, ConfigurableVoltages.FSB);
                                }
                            }

                            if (client.PerfTune.ManualTune.Processor.IchVoltage != null)
                            {
                                if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.ICH, out pr))
                                {
                                    ConnectMaxVoltage(client, pr, ConfigurableVoltages.ICH);
                                }
                            }

                            if (client.PerfTune.ManualTune.Processor.MchVoltage != null)
                            {
                                if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.MCH, out pr))
                                {
                                    ConnectMaxVoltage(client, pr, ConfigurableVoltages.MCH);
                                }
                            }
                            
                            if (client.PerfTune.ManualTune.Processor.IohVoltage != null)
                            {
                                if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.IOH, out pr))
                                {
                                    ConnectMaxVoltage(client, pr, ConfigurableVoltages.IOH);
                                }
                            }
                            if (client.PerfTune.ManualTune.Processor.UncoreVoltage != null)
                            {
                                if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.UNCORE, out pr))
                                {
                                    ConnectMaxVoltage(client, pr, ConfigurableVoltages.UNCORE);
                                }
                            }
                            if (client.PerfTune.ManualTune.Processor.QpiVoltage != null)
                            {
                                if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.QPI, out pr))
                                {
                                    ConnectMaxVoltage(client, pr, ConfigurableVoltages.QPI);
                                }
                            }
                        }

                        // Memory sits outside the Processor check, so its row can still appear
                        // when Processor is null.
                        if (client.PerfTune.ManualTune.MemoryBasics != null && client.PerfTune.ManualTune.MemoryBasics.MemoryVoltage != null)
                        {
                            if (m_AutoTuneInput.VoltageLimits.MaxVoltages.TryGetValue(ConfigurableVoltages.Memory, out pr))
                            {
                                ConnectMaxVoltage(client, pr, ConfigurableVoltages.Memory);
                            }
                        }
                    }

                }

                // Redraws once after all rows are added, covering the case where no row was added.
                iptgLineDisplayVoltages.RefreshDisplay();


                // Without a SpecLimit parameter, the buttons are not connected and the lines below
                // hide all three.
                bool bVoltageLimits = (m_AutoTuneInput.VoltageLimits != null && null != m_AutoTuneInput.VoltageLimits.SpecLimit);
                if (bVoltageLimits)
                {
                    // All three buttons bind to the same SpecLimit parameter, and each passes the
                    // value it stands for.
                    iptgRadioButtonManufacturersLimits.Connect<SpecLimits, IParameterInput<SpecLimits>>(client, SpecLimits.WithinSpec, m_AutoTuneInput.VoltageLimits.SpecLimit, null);
                    iptgRadioButtonBeyondManufacturersLimits.Connect<SpecLimits, IParameterInput<SpecLimits>>(client, SpecLimits.BeyondSpec, m_AutoTuneInput.VoltageLimits.SpecLimit, null);
                    iptgRadioButtonWayBeyondManufacturersLimits.Connect<SpecLimits, IParameterInput<SpecLimits>>(client, SpecLimits.WayBeyondSpec, m_AutoTuneInput.VoltageLimits.SpecLimit, null);
                }

                // The && short-circuits, so SpecLimit is only dereferenced when bVoltageLimits is
                // true. A button also stays hidden when the parameter does not list its value as
                // supported.
                iptgRadioButtonManufacturersLimits.Visible = bVoltageLimits && m_AutoTuneInput.VoltageLimits.SpecLimit.SupportedValues.Contains(SpecLimits.WithinSpec);
                iptgRadioButtonBeyondManufacturersLimits.Visible = bVoltageLimits && m_AutoTuneInput.VoltageLimits.SpecLimit.SupportedValues.Contains(SpecLimits.BeyondSpec);
                iptgRadioButtonWayBeyondManufacturersLimits.Visible = bVoltageLimits && m_AutoTuneInput.VoltageLimits.SpecLimit.SupportedValues.Contains(SpecLimits.WayBeyondSpec);

                return true;

            }
            catch (Exception e)
            {
                throw new Exception(Properties.Resources.ErrorAutoTuneLimitsConnection, e);
            }

        }

        /// <summary>
        /// Adds the display row, keeps the handler so Disconnect can dispose it, and maps the
        /// reader to its voltage so the callback can find its row. The mapping must exist before
        /// the direct call, or the initial value would not be written. Adding the same reader twice
        /// throws from Dictionary.Add.
        /// </summary>
        protected void ConnectMaxVoltage(PerfTuneClient client, IParameterReader<float> param, Intel.PerfTune.Public.ConfigurableVoltages cv)
        {
            string voltRow = GetVoltageRepString(cv);
            iptgLineDisplayVoltages.DataSet.AddLine(voltRow);
            m_vmEventHandler.Add(new ParameterEventHandlerWinForm<float>(client, param, MaxVoltage_OnValueChanged, this));
            m_voltages.Add(param, cv);

            MaxVoltage_OnValueChanged(param, param.Value);

        }

        /// <summary>
        /// The returned label is both the row text and the row key that SetLineValue uses. Any
        /// voltage without a case here throws.
        /// </summary>
        protected string GetVoltageRepString(Intel.PerfTune.Public.ConfigurableVoltages v)
        {
            switch (v)
            {
                case Intel.PerfTune.Public.ConfigurableVoltages.CPU:
                    return Properties.Resources.ParameterVoltageCpu;
                case Intel.PerfTune.Public.ConfigurableVoltages.FSB:
                    return Properties.Resources.ParameterVoltageFsb;
                case Intel.PerfTune.Public.ConfigurableVoltages.ICH:
                    return Properties.Resources.ParameterVoltageIch;
                case Intel.PerfTune.Public.ConfigurableVoltages.IOH:
                    return Properties.Resources.ParameterVoltageIoh;
                case Intel.PerfTune.Public.ConfigurableVoltages.MCH:
                    return Properties.Resources.ParameterVoltageMch;
                case Intel.PerfTune.Public.ConfigurableVoltages.Memory:
                    return Properties.Resources.ParameterVoltageMemory;
                case Intel.PerfTune.Public.ConfigurableVoltages.UNCORE:
                    return Properties.Resources.ParameterVoltageUncore;
                case Intel.PerfTune.Public.ConfigurableVoltages.QPI:
                    return Properties.Resources.ParameterVoltageQpi;
                default:
                    throw new Exception("Un-recognized voltage type encountered.");
            }

        }

        /// <summary>
        /// Errors are shown in a modal popup instead of being rethrown, so teardown never
        /// propagates an exception to the caller.
        /// </summary>
        public override void Disconnect()
        {

            try
            {
                base.Disconnect();
                
                iptgRadioButtonBeyondManufacturersLimits.Disconnect();
                iptgRadioButtonManufacturersLimits.Disconnect();
                iptgRadioButtonWayBeyondManufacturersLimits.Disconnect();

                if (m_vmEventHandler != null)
                {
                    foreach (ParameterEventHandlerWinForm<float> h in m_vmEventHandler)
                    {
                        h.Dispose();
                    }
                    // Clearing the list stops a later Disconnect from disposing the same handlers
                    // again.
                    m_vmEventHandler.Clear();
                }

            }
            catch (Exception e)
            {
                IPTGPopupMessageBox popup = new IPTGPopupMessageBox(Properties.Resources.ErrorAutoTuneLimitsDisconnection, e);
                popup.ShowDialog();
            }
        }
        
        /// <summary>
        /// Ignores readers that ConnectMaxVoltage did not register. For example, with a new value
        /// of 1.4 and a nominal value of 1.25, 1.4 / 1.25 * 100 = 112, minus 100 gives 12, which is
        /// then formatted with PercentFormat.
        /// </summary>
        protected void MaxVoltage_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            IParameterReader<float> pr = null;
            ConfigurableVoltages cv;
            if (m_voltages.TryGetValue(sender, out cv))
            {
                string voltRow = GetVoltageRepString(cv);
                string formatted_value = "";
                string percent = "";

                // When there is no normal voltage for cv, nom stays 0, so the percent cell is left
                // empty.
                float nom = 0.0f;
                if (m_AutoTuneInput.VoltageLimits.NormalVoltages.TryGetValue(cv, out pr))
                {
                    nom = pr.Value;
                }

                // This guard prevents dividing by a zero nominal value, which would give an
                // infinite or NaN percentage.
                if (0.0f != nom)
                {
                    float p = 0.0f;
                    p = new_value / nom * 100.0f;
                    p -= 100.0f;
                    percent = String.Format(Properties.Resources.PercentFormat, p);
                }
                // The voltage cell is always written, even when the percent cell stays empty.
                formatted_value = String.Format(Properties.Resources.VFormat, new_value);

                iptgLineDisplayVoltages.DataSet.SetLineValue(voltRow, m_ovColHeader, formatted_value);
                iptgLineDisplayVoltages.DataSet.SetLineValue(voltRow, m_ovpColHeader, percent);
                iptgLineDisplayVoltages.RefreshDisplay();

            }

        }

        #region Private Fields

        /// <summary>
        /// Holds one handler per connected voltage. Disconnect disposes them and clears the list.
        /// </summary>
        private List<ParameterEventHandlerWinForm<float>> m_vmEventHandler = new List<ParameterEventHandlerWinForm<float>>();

        /// <summary>
        /// Maps each max-voltage reader to its voltage type so that a change callback can find its
        /// display row.
        /// </summary>
        private Dictionary<IParameterReader<float>, Intel.PerfTune.Public.ConfigurableVoltages> m_voltages = new Dictionary<IParameterReader<float>,Intel.PerfTune.Public.ConfigurableVoltages>();

        /// <summary>
        /// These header strings act as column keys for AddColumn and SetLineValue.
        /// </summary>
        private string m_ovColHeader = Properties.Resources.OverVoltageColHeader;
        private string m_ovpColHeader = Properties.Resources.OverVoltagePColHeader;

        /// <summary>
        /// Set in Connect and left unset until Connect succeeds past its null checks.
        /// </summary>
        private IAutoTuneInput m_AutoTuneInput;

        #endregion
    }
}
