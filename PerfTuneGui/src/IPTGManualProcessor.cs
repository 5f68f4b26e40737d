/*
 * Lets the user set processor tuning parameters by hand. Connect reads the client's manual-tune
 * processor inputs and, for each one that exists, connects a combo box, decides whether its panel
 * shows and whether its reboot-required icon shows. Disconnect and ResetControl then pass on to
 * those same child combo boxes. Turbo mode is shown read-only here; the Configure button opens a
 * separate popup instead, and a shared flag keeps only one popup open at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using System.Windows.Forms;
using Intel.GenericParameters.Input;

namespace PerfTuneGui {
    public partial class IPTGManualProcessor : IPTGUserControl {
        /// <summary>
        /// Set to true when the turbo-mode popup is opened. While it is true, further Configure
        /// clicks do nothing. Nothing in this class sets it back to false; the public
        /// ConfigWindowOpen property is the only way shown to clear it.
        /// </summary>
        private bool m_configWindowOpen = false;

        public bool ConfigWindowOpen {
            get {
                return m_configWindowOpen;
            }
            set {
                m_configWindowOpen = value;
            }
        }

        public IPTGManualProcessor() {
            InitializeComponent();
        }

        /// <summary>
        /// The control is added to the container before its children are built, so the container
        /// owns it and disposes it with the container.
        /// </summary>
        public IPTGManualProcessor(IContainer container) {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Maps both boolean values to display strings and ignores the collection passed in. It is
        /// also used as the representation for the EIST combo box.
        /// </summary>
        private IDictionary<bool, Object> TurboModeEnableRep(ReadOnlyCollection<bool> collection) {
            Dictionary<bool, Object> reps = new Dictionary<bool, Object>();

            reps.Add(false, "Disabled");
            reps.Add(true, "Enabled");

            return reps;
        }

        /// <summary>
        /// Same shape as TurboModeEnableRep, but labels the two PLL choices. The collection
        /// argument is not read.
        /// </summary>
        private IDictionary<bool, Object> PllSwitchStandardRep(ReadOnlyCollection<bool> collection) {
            Dictionary<bool, Object> reps = new Dictionary<bool, Object>();

            reps.Add(false, "Standard PLL");
            reps.Add(true, "Alternate PLL");

            return reps;
        }

        /// <summary>
        /// Returns true only if the multiplier, host clock or EIST combo box connected. Turbo mode
        /// and PLL switch can be visible and still not count. Any exception, including one from the
        /// combo boxes, is rethrown wrapped in a resource error message.
        /// </summary>
        public bool Connect(PerfTuneClient client) {
            try {
                IManualTuneInputProcessor processor = client.PerfTune.ManualTune.Processor;

                Client = client;

                // A null input means the processor does not expose that parameter, so its panel
                // stays hidden.
                bool cpuMultiplier = (null != processor.Multiplier);
                bool hostClockFrequency = (null != processor.HostClockFrequency);
                bool turboModeEnable = (null != processor.TurboModeEnable);
                bool pllSwitch = (null != processor.PllSwitch);
                bool eistEnable = processor.EISTEnable != null;

                // Turbo mode is connected so its current value displays, then disabled so it
                // cannot be edited inline; changes go through the Configure popup.
                if (turboModeEnable) {
                    turboModeEnable = iptgComboBoxTurboModeEnable.Connect<bool, IParameterInputDiscrete<bool>>(
                                                                                                    client, processor.TurboModeEnable,
                                                                                                    TurboModeEnableRep);
                    iptgComboBoxTurboModeEnable.Enabled = false;
                }

                // The panel shows only when the parameter exists and its combo box Connect
                // returned true.
                panelTurboMode.Visible = turboModeEnable;

                if (pllSwitch) {
                    pllSwitch = iptgComboBoxPllSwitch.Connect<bool, IParameterInputDiscrete<bool>>(
                                                                    client, processor.PllSwitch,
                                                                    PllSwitchStandardRep);
                    // The asterisk icon appears only when the service reports that changing this
                    // parameter needs a reboot.
                    pictureBoxRebootRequiredPllSwitch.Visible = client.PerfTune.ManualTune.RequiresReboot(processor.PllSwitch);
                    iptgComboBoxPllSwitch.Enabled = true;
                }

                panelPllSwitch.Visible = pllSwitch;

                if (cpuMultiplier) {
                    cpuMultiplier = iptgComboBoxCpuMultiplier.Connect<float, IParameterInputDiscrete<float>>(
                                                                                                    client, processor.Multiplier,
                                                                                                    null);
                    pictureBoxRebootRequiredCpuMultiplier.Visible =
                                                                    client.PerfTune.ManualTune.RequiresReboot(
                                                                                                            processor.
                                                                                                                    Multiplier);
                    // If turbo mode exists, the multiplier row is labelled as the maximum
                    // non-turbo ratio; otherwise it uses the plain CPU multiplier label.
                    if (processor.TurboModeEnable != null) {
                        labelProcessorMultiplier.Text = Properties.Resources.ParameterMaxNonTurboRatio;
                    } else {
                        labelProcessorMultiplier.Text = Properties.Resources.ParameterCpuMultiplier;
                    }
                }

                panelCpuMultiplier.Visible = cpuMultiplier;

                if (hostClockFrequency) {
                    hostClockFrequency =
                        iptgComboBoxHostClockFrequency.Connect<float, IParameterInputDiscrete<float>>(
                                                                                                    client,
                                                                                                    processor.
                                                                                                            HostClockFrequency,
                                                                                                    null);
                    pictureBoxRebootRequiredHostClockFrequency.Visible =
                                                                    client.PerfTune.ManualTune.RequiresReboot(
                                processor.
                                        HostClockFrequency);
                }

                panelHostClockFrequency.Visible = hostClockFrequency;

                if (eistEnable) {
                    eistEnable =
                        iptgComboBoxEistEnable.Connect<bool, IParameterInputDiscrete<bool>>(
                                                                                           client, processor.EISTEnable,
                                                                                           TurboModeEnableRep);

                    pictureBoxRebootRequiredEistEnable.Visible =
                                                                    client.PerfTune.ManualTune.RequiresReboot(
                                                                                                            processor.
                                                                                                                    EISTEnable);
                }

                panelEistEnable.Visible = eistEnable;

                // For example, a processor exposing only TurboModeEnable and PllSwitch returns
                // false even though both panels may be showing.
                return cpuMultiplier || hostClockFrequency || eistEnable;
            } catch (Exception ex) {
                throw new Exception(Properties.Resources.ErrorManualProcConnection, ex);
            }
        }

        /// <summary>
        /// The turbo-mode combo box is not reset here; only the four other combo boxes are.
        /// </summary>
        public override void ResetControl(ResetControlOperations operation) {
            iptgComboBoxCpuMultiplier.ResetControl(operation);
            iptgComboBoxHostClockFrequency.ResetControl(operation);
            iptgComboBoxPllSwitch.ResetControl(operation);
            iptgComboBoxEistEnable.ResetControl(operation);
        }

        /// <summary>
        /// The base class is disconnected first, then each combo box in turn. Errors are shown in a
        /// popup instead of being thrown. If one combo box throws, the ones after it are not
        /// disconnected.
        /// </summary>
        public override void Disconnect() {
            try {
                base.Disconnect();

                iptgComboBoxCpuMultiplier.Disconnect();
                iptgComboBoxHostClockFrequency.Disconnect();
                iptgComboBoxTurboModeEnable.Disconnect();
                iptgComboBoxPllSwitch.Disconnect();
                iptgComboBoxEistEnable.Disconnect();
            } catch (Exception ex) {
                IPTGPopupMessageBox msgBoxError = new IPTGPopupMessageBox(Properties.Resources.ErrorManualProcDisconnection,
                                                                          ex);
                msgBoxError.ShowDialog();
            }
        }

        /// <summary>
        /// The popup receives this control, so it can reach the client and the ConfigWindowOpen
        /// flag. Show is modeless, so the click returns at once.
        /// </summary>
        private void iptgButtonConfigureTurboMode_Click(object sender, EventArgs e) {
            if (!ConfigWindowOpen) {
                ConfigWindowOpen = true;
                new IPTGPopupManualTuneTurboMode(Client, this).Show(this);
            }
        }
    }
}
