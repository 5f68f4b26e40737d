/*
 * Binds the auto-tune page's three usage-goal radio buttons and three component checkboxes to the
 * AutoTune tuning target through a PerfTune client. Connect wires each child to its parameter and
 * shows or enables it by the result, while Disconnect releases those bindings in turn.
 */
namespace PerfTuneGui
{
    using Intel.PerfTune.Client;
    using Intel.PerfTune.Public;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A control that controls sets of parameters affecting hardware and operating system resources.
    /// </summary>
    public partial class IPTGAutoComponents : IPTGUserControl
    {
        /// <summary>
        /// One flag per child, set by Connect to whether that child's binding succeeded; they set
        /// Enabled or Visible and decide the return value.
        /// </summary>
        private bool m_Multimedia;
        private bool m_Balanced;
        private bool m_Gaming;
        private bool m_Cpu;
        private bool m_Memory;
        private bool m_Pcie;

        /// <summary>
        /// Constructor.
        /// </summary>
        public IPTGAutoComponents()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Connect this control to PerfTune client and AutoTune's input parameters for tuning target
        /// and tuned resources.
        /// </summary>
        /// <param name="client">PerfTune client.</param>
        /// <returns>true if success</returns>
        public Boolean Connect(PerfTuneClient client)
        {
            // Without an AutoTune interface nothing is touched and the page reports failure.
            if (client == null || client.PerfTune == null || client.PerfTune.AutoTune == null) return false;
            try
            {
                IAutoTuneInputTarget target = client.PerfTune.AutoTune.TuningTarget;

                if (target != null)
                {
                    // All three radio buttons share the single ApplicationTarget parameter, each
                    // standing for its own ApplicationTargets value.
                    m_Multimedia = iptgRadioButtonMultimedia.Connect(client, ApplicationTargets.Multimedia, target.ApplicationTarget, null);
                    m_Balanced = iptgRadioButtonBalanced.Connect(client, ApplicationTargets.Balanced, target.ApplicationTarget, null);
                    m_Gaming = iptgRadioButtonGaming.Connect(client, ApplicationTargets.Gaming, target.ApplicationTarget, null);
                    // IPTGCheckBox.Connect returns false when its parameter is null, so a target
                    // lacking OptimizePCIE leaves the PCIe box hidden.
                    m_Cpu = iptgCheckBoxCpu.Connect(client, target.OptimizeCPU);
                    m_Memory = iptgCheckBoxMemory.Connect(client, target.OptimizeMemory);
                    m_Pcie = iptgCheckBoxPcie.Connect(client, target.OptimizePCIE);
                }
                else
                {
                    // With no tuning target every flag is cleared, so every child is disabled or
                    // hidden and Connect returns false.
                    m_Multimedia = false;
                    m_Balanced = false;
                    m_Gaming = false;
                    m_Cpu = false;
                    m_Memory = false;
                    m_Pcie = false;
                }

                // Unavailable goals stay visible but greyed out, whereas unavailable components
                // are hidden entirely.
                iptgRadioButtonMultimedia.Enabled = m_Multimedia;
                iptgRadioButtonBalanced.Enabled = m_Balanced;
                iptgRadioButtonGaming.Enabled = m_Gaming;
                iptgCheckBoxCpu.Visible = m_Cpu;
                iptgCheckBoxMemory.Visible = m_Memory;
                iptgCheckBoxPcie.Visible = m_Pcie;

                // Succeeds if any single binding worked; for example, only the CPU box connecting
                // still returns true.
                return (m_Multimedia || m_Balanced || m_Gaming || m_Cpu || m_Memory || m_Pcie);
            }
            catch (Exception x)
            {
                throw new Exception(PerfTuneGui.Properties.Resources.ErrorAutoTuneComponentsConnecting, x);
            }
        }

        /// <summary>
        /// Disconnect the parameters from this control.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                // The first exception ends this sequence and is shown in a modal popup instead of
                // propagating to the caller.
                base.Disconnect();
                iptgRadioButtonBalanced.Disconnect();
                iptgRadioButtonGaming.Disconnect();
                iptgRadioButtonMultimedia.Disconnect();
                iptgCheckBoxCpu.Disconnect();
                iptgCheckBoxMemory.Disconnect();
                iptgCheckBoxPcie.Disconnect();
            }
            catch (Exception x)
            {
                IPTGPopupMessageBox dlg = new IPTGPopupMessageBox(PerfTuneGui.Properties.Resources.ErrorAutoTuneComponentsDisconnecting, x);
                dlg.ShowDialog();
            }
        }
    }
}
