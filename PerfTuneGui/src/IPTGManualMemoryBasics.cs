/*
 * Binds the memory-tuning page to the memory and processor parameters of a connected PerfTune
 * client and hides every row whose parameter is absent or fails to bind. Connect must run first:
 * it stores the client and wires each child control, and the Configure button's click handler then
 * reads and writes the XMP settings through that stored client. ResetControl and Disconnect pass
 * the same call on to the seven bound child controls. A red asterisk beside an editable row
 * appears when the client reports that changing that parameter needs a reboot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Intel.GenericParameters;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;
using PerfTuneGui.Properties;

namespace PerfTuneGui {
    public partial class IPTGManualMemoryBasics: IPTGUserControl {
        #region Constructors
        public IPTGManualMemoryBasics() {
            InitializeComponent();

            // Points the Configure button at the small button image set, which InitializeComponent
            // has already created.
            this.IntelExtremeExpressMemoryConfigure.imageListButtons = imageListSmallButtons;
        } //IPTGManualMemoryBasics

        /// <summary>
        /// Composition constructor: registers this control with the given container before building
        /// its children, so a null container throws before InitializeComponent runs.
        /// </summary>
        public IPTGManualMemoryBasics(IContainer container) {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        } //IPTGManualMemoryBasics
        #endregion

        /// <summary>
        /// Ignores vals and always returns the same three XMP choices mapped to their display text;
        /// Connect passes it to the XMP combo box, while every other combo box gets null.
        /// </summary>
        private IDictionary<XmpSelection, object> altRepXmpState(ReadOnlyCollection<XmpSelection> vals)
        {
            Dictionary<XmpSelection, object> altReps = new Dictionary<XmpSelection, object>();

            altReps.Add(XmpSelection.None, "None");

            altReps.Add(XmpSelection.Profile1, "Profile 1");

            altReps.Add(XmpSelection.Profile2, "Profile 2");

            return altReps;
        } //altRepXmpState
        #region IPTGManualMemoryBasics Protected Methods
        #region Public Methods
        #region Public overriden methods
        /// <summary>
        //// Connects controls to their associated parameters in PerfTuneClient, modifies visible control properties.
        /// </summary>
        /// <param name="client"></param>
        /// <returns> True if bound successfully </returns>
        public new bool Connect(PerfTuneClient client) {
            // Any failure below, including a null client, is rethrown as one connection error with
            // the original exception kept as the inner exception.
            try {
                IPerfTuneInput perfTune = client.PerfTune;
                IManualTuneInputMemoryBasics memBasics = client.PerfTune.ManualTune.MemoryBasics;
                this.Client = client;

                // Each flag first records whether the parameter exists, then is overwritten with
                // the control's own Connect result, and finally decides whether that row's panel
                // is visible.
                bool topMemory = (memBasics.TotalMemory == null) ? false : true;

                bool memoryMode = (memBasics.MemoryMode == null) ? false : true;

                bool memFreq = (memBasics.MemoryFrequencyMhz == null) ? false : true;

                bool refFreq = (memBasics.ReferenceFrequencyMhz == null) ? false : true;

                // XMP counts only when the support object exists and its status includes the
                // Supported bit.
                bool xmp = ((perfTune.ManualTune.XmpSupport != null) && ((perfTune.ManualTune.XmpSupport.XmpSupportStatus & XmpStatus.Supported) == XmpStatus.Supported));

                bool memoryMultipler = ((memBasics.MemoryMultiplier == null) ? false : true);

                // The QPI multiplier has no control on this page; it only feeds the return value.
                bool qpiMultipler = ((perfTune.ManualTune.Processor.QpiMultiplier == null) ? false : true);

                bool uncoreMultiplier = ((perfTune.ManualTune.Processor.UncoreMultiplier == null) ? false : true);

                // The uncore multiplier comes from the processor parameters, not the memory ones.
                if (uncoreMultiplier)
                {
                    uncoreMultiplier = iptgComboBoxUncoreMultiplier.Connect<float, IParameterInputDiscrete<float>>(client, perfTune.ManualTune.Processor.UncoreMultiplier, null);
                    pictureBoxRebootUncoreMultiplier.Visible = client.PerfTune.ManualTune.RequiresReboot(perfTune.ManualTune.Processor.UncoreMultiplier);
                }
                this.panelUncoreMultiplier.Visible = uncoreMultiplier;

                if (memoryMultipler)
                {
                    memoryMultipler = iptgComboBoxMemoryMultiplier.Connect<float, IParameterInputDiscrete<float>>(client, memBasics.MemoryMultiplier, null);
                    pictureBoxRebootMemoryMultiplier.Visible = client.PerfTune.ManualTune.RequiresReboot(memBasics.MemoryMultiplier);
                }
                this.panelMemoryMultiplier.Visible = memoryMultipler;

                if (topMemory) {
                    topMemory = iptgLabelTotalMemory.Connect<int, IParameterReader<int>>(client, Resources.TotalMemory, memBasics.TotalMemory);
                } //if
                this.panelTotalMemory.Visible = topMemory;

                if (memoryMode) {
                    memoryMode = iptgLabelMemoryMode.Connect<MemoryModes, IParameterReader<MemoryModes>>(client, Resources.MemoryMode, memBasics.MemoryMode);
                } //if

                // The memory-mode row is shown only if the label bound and the current mode is
                // neither Ooo nor Unlocked, so a client reporting Ooo keeps the label connected
                // but hidden.
                if (memoryMode && (memBasics.MemoryMode.Value != MemoryModes.Ooo && memBasics.MemoryMode.Value != MemoryModes.Unlocked)) {
                    this.panelMemoryMode.Visible = true;
                } else {
                    this.panelMemoryMode.Visible = false;
                } //if

                if (memFreq) {
                    memFreq = iptgComboBoxMemoryFrequency.Connect<float, IParameterInputDiscrete<float>>(client, memBasics.MemoryFrequencyMhz, null);
                    pictureBoxRebootRequiredMemoryFrequency.Visible = client.PerfTune.ManualTune.RequiresReboot(memBasics.MemoryFrequencyMhz);
                } //if
                panelMemoryFrequency.Visible = memFreq;

                if (xmp) {
                    xmp = iptgComboBoxXmpProfile.Connect<XmpSelection, IParameterInputDiscrete<XmpSelection>>(client, perfTune.ManualTune.XmpSupport.SelectedProfile, altRepXmpState);
                    // The profile combo box is display-only; the profile can only be changed
                    // through the Configure popup.
                    iptgComboBoxXmpProfile.Enabled = false;
                } //if
                panelIntelExtremeMemory.Visible = xmp;

                if (refFreq) {
                    refFreq = iptgComboBoxReferenceFrequency.Connect<float, IParameterInputDiscrete<float>>(client, memBasics.ReferenceFrequencyMhz, null);
                    pictureBoxRebootRequiredReferenceFrequency.Visible = client.PerfTune.ManualTune.RequiresReboot(memBasics.ReferenceFrequencyMhz);
                } //if
                panelReferenceFrequency.Visible = refFreq;

                // True when at least one of the listed parameters bound, or the QPI multiplier
                // merely exists; a false result means nothing on this page is usable.
                return memoryMode || xmp || memFreq || refFreq || memoryMultipler || qpiMultipler || uncoreMultiplier;
            } catch (Exception e) {
                throw new Exception(Resources.ErrorManualMemoryConnection, e);
            }
        } //Connect


        /// <summary>
        /// Passes the same reset operation to every bound child, including rows that Connect hid.
        /// </summary>
        public override void ResetControl(ResetControlOperations operation)
        {
            this.iptgComboBoxMemoryFrequency.ResetControl(operation);
            this.iptgComboBoxReferenceFrequency.ResetControl(operation);
            this.iptgLabelMemoryMode.ResetControl(operation);
            this.iptgLabelTotalMemory.ResetControl(operation);
            this.iptgComboBoxMemoryMultiplier.ResetControl(operation);
            this.iptgComboBoxUncoreMultiplier.ResetControl(operation);
            this.iptgComboBoxXmpProfile.ResetControl(operation);
        }


        /// <summary>
        /// Disconnects the base first, then each child in turn; an exception stops the remaining
        /// children from disconnecting and is shown in a modal error box rather than thrown.
        /// </summary>
        public override void Disconnect()
                {
            try {
                base.Disconnect();

                this.iptgComboBoxMemoryFrequency.Disconnect();
                this.iptgComboBoxReferenceFrequency.Disconnect();
                this.iptgLabelMemoryMode.Disconnect();
                this.iptgLabelTotalMemory.Disconnect();
                this.iptgComboBoxMemoryMultiplier.Disconnect();
                this.iptgComboBoxUncoreMultiplier.Disconnect();
                this.iptgComboBoxXmpProfile.Disconnect();
            } catch (Exception e) {
                IPTGPopupMessageBox errorMessage = new IPTGPopupMessageBox(
                    Resources.ErrorManualMemoryDisconnection, e);
                errorMessage.ShowDialog();
            } //try
        } //Disconnet
        #endregion
        #endregion
        #region Private methods
        /// <summary>
        /// Only reachable when the XMP panel is visible, which Connect allows only after finding
        /// XMP support, so Client and XmpSupport are expected to be set here.
        /// </summary>
        private void IntelExtremeExpressMemoryConfigure_Click(object sender, EventArgs e) {
            IPTGPopupManualTuneExtremeMemory popUp = new IPTGPopupManualTuneExtremeMemory(this.Client);

            // The popup may change this flag while it is open, so the old value is saved to undo
            // that on cancel.
            bool oldAllowUnsupportedProfilesValue = Client.PerfTune.ManualTune.XmpSupport.AllowUnsupportedProfiles.Value;
            
            DialogResult popUpResult = popUp.ShowDialog();
            if (popUpResult == DialogResult.OK) {
                XmpSelection selectedProfile = popUp.SelectedProfile;
                // A profile chosen in the popup is applied only if the parameter lists it as
                // supported; otherwise the current profile stays.
                if (this.Client.PerfTune.ManualTune.XmpSupport.SelectedProfile.SupportedValues.Contains(selectedProfile)) {
                    this.Client.PerfTune.ManualTune.XmpSupport.SelectedProfile.Value = selectedProfile;
                } //if
            } else {
                // Any non-OK result restores the flag, and it is written back only when it
                // actually changed.
                if (oldAllowUnsupportedProfilesValue != Client.PerfTune.ManualTune.XmpSupport.AllowUnsupportedProfiles.Value) {
                    Client.PerfTune.ManualTune.XmpSupport.AllowUnsupportedProfiles.Value = oldAllowUnsupportedProfilesValue;
                }
            }
        } //IntelExtremeExpressMemoryConfigure_Click
        #endregion
        #endregion
    } //IPTGManualMemoryBasics
} //PerfTuneGui
