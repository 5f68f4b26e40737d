using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Intel.GenericParameters.Input;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using Microsoft.Win32;
using PerfTuneGui;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The manual tuning page as the main form joins it (ManualTune.Connect on a WinForms client),
    /// shown in a window and worked through its controls and popups, against the server started in
    /// this process.
    /// </summary>
    [Collection("Remoting server")]
    public class GuiManualTests : IDisposable
    {
        readonly Form m_Window = new Form();
        readonly ManualTune m_Page = new ManualTune(null);
        readonly PerfTuneClientWinForm m_Client;
        readonly IManualTuneInput m_ManualTune;
        PopupWatch m_Errors;

        public GuiManualTests(ServerFixture server)
        {
            // What the server console sets, so the client connects without the Windows service.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Intel\XTUservice").SetValue("IsConsole", "yes");
            m_Page.Dock = DockStyle.Fill;
            m_Window.Controls.Add(m_Page);
            m_Window.Show();
            m_Client = new PerfTuneClientWinForm(m_Page);
            Assert.True(m_Client.Connect(true, new Client()));
            m_ManualTune = m_Client.PerfTune.ManualTune;
            m_Page.Connect(m_Client);
            // An error popup is closed and fails the test rather than waiting for a user.
            m_Errors = new PopupWatch();
        }

        public void Dispose()
        {
            m_Errors.Dispose();
            m_Page.Disconnect();
            m_Client.Disconnect();
            m_Window.Dispose();
        }

        [Fact]
        public void RatioChosenOnTheProcessorPageIsProposedAppliedAndReported()
        {
            IParameterInputDiscrete<float> ratio = m_ManualTune.Processor.Multiplier;
            float chosen = ratio.SupportedValues.First(v => v > ratio.Value);

            Find<IPTGComboBox>("iptgComboBoxCpuMultiplier").ComboBox.SelectedItem = chosen;
            Assert.Equal(chosen, ratio.ProposedValue);

            Apply();
            Assert.Equal(chosen, ratio.Value);
        }

        /// <summary>
        /// A timing or memory multiplier takes effect at the next start: Save to BIOS commits it and
        /// asks for a restart.
        /// </summary>
        [Fact]
        public void TimingChosenOnTheMemoryTimingPageIsSavedToTheBios()
        {
            IParameterInputDiscrete<int> tCL = m_ManualTune.MemoryTiming.SystemMemoryTiming.tCL;
            int chosen = tCL.SupportedValues.First(v => v > tCL.Value);

            Find<IPTGComboBox>("iptgComboBoxtCL").ComboBox.SelectedItem = chosen;
            Assert.Equal(chosen, tCL.ProposedValue);
            // The memory multiplier (memory basics page) is a BIOS setting too.
            IParameterInputDiscrete<float> multiplier = m_ManualTune.MemoryBasics.MemoryMultiplier;
            float multiple = multiplier.SupportedValues.First(v => v > multiplier.Value);
            Find<IPTGComboBox>("iptgComboBoxMemoryMultiplier").ComboBox.SelectedItem = multiple;
            Assert.Equal(multiple, multiplier.ProposedValue);

            IPTGButton save = Find<IPTGButton>("iptgButtonSaveToBios");
            Until(() => save.Enabled);
            Answer<IPTGPopupManualTuneSaveToBios>("iptgButtonNo");
            save.PerformClick();
            Until(() => Find<IPTGButton>("iptgButtonRestartPC").Enabled);
        }

        /// <summary>
        /// The manual fan page as the cooling page joins it (the described machine offers no
        /// thermal control mode, so the main form's page leaves cooling out).
        /// </summary>
        [Fact]
        public void DutyCycleTypedAboveItsMaximumIsHeldAtTheMaximum()
        {
            IPTGManualCoolingManual fans = new IPTGManualCoolingManual();
            m_Window.Controls.Add(fans);
            fans.Connect(m_Client);
            try
            {
                IParameterInputContinuousNumeric<float> duty = m_ManualTune.Thermals.ManualThermalControl.FanControllers[0].DutyCycle;
                NumericUpDown box = ((IPTGNumericUpDown)fans.Controls.Find("iptgNumericUpDownDutyCycle", true)[0]).NumericUpDown;
                box.Text = (duty.Maximum + 50).ToString();
                Assert.Equal((decimal)duty.Maximum, box.Value);
                Assert.Equal(duty.Maximum, duty.ProposedValue);
            }
            finally
            {
                fans.Disconnect();
            }
        }

        [Fact]
        public void ProfileSavedAsIsLoadedBackFromTheProfileList()
        {
            IParameterInputDiscrete<float> ratio = m_ManualTune.Processor.Multiplier;
            float saved = ratio.Value;
            string name = "GuiManualTests" + Process.GetCurrentProcess().Id;
            string file = Path.Combine(ManualTune.GetProfileFolder(), name + ".xml");
            try
            {
                Answer<IPTGPopupProfileSaveAs>("iptgButtonYes", popup => popup.textBoxProfileName.Text = name);
                Find<IPTGButton>("iptgButtonSaveAs").PerformClick();
                Assert.True(File.Exists(file));

                Find<IPTGComboBox>("iptgComboBoxCpuMultiplier").ComboBox.SelectedItem = ratio.SupportedValues.First(v => v > saved);
                Apply();
                Assert.NotEqual(saved, ratio.Value);

                bool loaded = false;
                Answer<IPTGPopupProfileLoad>("iptgButtonYes");
                Answer<IPTGPopupProfileLoaded>("iptgButtonNo", popup => loaded = true);
                Find<IPTGComboBox>("iptgComboBoxProfile").ComboBox.SelectedItem = name;
                Until(() => loaded);
                Assert.Equal(saved, ratio.ProposedValue);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Clicks Apply once the dirty flags enable it and waits for the settings-applied popup.
        /// </summary>
        void Apply()
        {
            IPTGButton apply = Find<IPTGButton>("iptgButtonApply");
            Until(() => apply.Enabled);
            bool reported = false;
            Answer<IPTGPopupManualTuneSettingsApplied>("iptgButtonNo", popup => reported = true);
            apply.PerformClick();
            Until(() => reported);
        }

        T Find<T>(string name) where T : Control
        {
            return (T)m_Page.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Answers the next popup of the type by clicking one of its buttons, from a timer that
        /// ticks in the popup's own message loop.
        /// </summary>
        static void Answer<TPopup>(string button, Action<TPopup> first = null) where TPopup : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                TPopup popup = Application.OpenForms.OfType<TPopup>().FirstOrDefault(f => f.Visible);
                if (popup == null)
                    return;
                timer.Dispose();
                if (first != null)
                    first(popup);
                ((IPTGButton)popup.Controls.Find(button, true)[0]).PerformClick();
            };
            timer.Start();
        }

        void Until(Func<bool> condition)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (!condition() && m_Errors.Messages.Length == 0 && waited.ElapsedMilliseconds < 30000)
                Application.DoEvents();
            Assert.Empty(m_Errors.Messages);
            Assert.True(condition());
        }
    }
}
