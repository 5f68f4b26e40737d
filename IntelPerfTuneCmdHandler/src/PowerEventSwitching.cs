/*
 * Keeps two saved manual-tune profiles, one for AC and one for battery, as files in the
 * application directory. When a registry flag turns switching on, it copies the profile matching
 * the current power state into the manual-tune object whenever that state changes. Initialization
 * runs once: it loads both profiles and the flag, checks that the set is valid (both present, and
 * moving between them needs no reboot) and that the machine matches its state, then publishes the
 * result through the parameters under the manual tune's PowerEventSwitching. SetEnabled may only
 * be called before InitializePowerEventSwitching, and the public operations that check
 * initialization throw until it has run. Apply/commit notifications turn switching off when user
 * tuning leaves the aligned profile.
 */
using System;
using Intel.GenericParameters;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.CmdHandler.Properties;
using Intel.PerfTune;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Intel.PerfTune.VirtualDevices;
using Intel.Utilities;
using Microsoft.Win32;
using System.IO;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Adds power event switching functionality to a manual tuning object.
    /// </summary>
    internal class PowerEventSwitching : IPowerEventSwitching, IManualTuneInputPowerEvents, IManualTuneReaderPowerEvents,
        ICloneable
    {
        /// <summary>
        /// Starts true. It becomes false through SetEnabled(false) before initialization or when
        /// initialization throws, and nothing sets it back to true.
        /// </summary>
        private bool m_Enabled = true;
        /// <summary>
        /// Set at the end of InitializePowerEventSwitching, whether or not loading succeeded, so a
        /// second initialization always throws.
        /// </summary>
        private bool m_Initialized;
        private ManualTuneProfile m_ACProfile;
        private ManualTuneProfile m_BatteryProfile;
        /// <summary>
        /// AC until initialization copies in the state passed by the caller; afterwards it changes
        /// only in SignalChangeInPowerState.
        /// </summary>
        private PowerState m_CurrentPowerState = PowerState.AC;
        /// <summary>
        /// Written only by the ProfileAC and ProfileBattery setters, so it stays in step with every
        /// assignment of either profile, including the null assignments in ClearPowerStateProfiles.
        /// </summary>
        private bool m_ProfileSetValid;
        /// <summary>
        /// In-memory copy of the registry flag; each method that changes it also writes the flag
        /// back.
        /// </summary>
        private bool m_ProfileSwitchingEnabled;
        private IManualTune m_ManualTune;
        /// <summary>
        /// Guards profile, flag and state changes in the interface methods. SetEnabled and
        /// PerformInitialAlignment run without it.
        /// </summary>
        private object m_Lock = new object();

        /// <summary>
        /// Set during initialization only when switching is on, the set is valid, the machine is
        /// not aligned and aligning needs no reboot. PerformInitialAlignment acts only when it is
        /// set.
        /// </summary>
        private bool m_InitialAlignmentRequired;  // false
        /// <summary>
        /// Set by AlignToCurrentState when aligning needs a reboot. While true,
        /// SignalApplyCommitCompleted skips its alignment update.
        /// </summary>
        private bool m_RebootRequested;

        /// <summary>
        /// Used when the registry value is absent, so switching is off by default.
        /// </summary>
        private const bool DEFAULT_PESENABLE = false;
        #region Clone
        /// <summary>
        /// Always throws, so the instance cannot be duplicated through ICloneable.
        /// </summary>
        public object Clone()
        {
            throw new Exception("Method Intentionally Not Implemented - Object Should Not Be Clonable");
        }
        #endregion

        public PowerEventSwitching()
        {

        }

        #region Private Properties
        private ManualTuneProfile ProfileAC
        {
            get { return m_ACProfile; }

            set
            {
                m_ACProfile = value;
                // Validity is recomputed from both profiles and reads m_ManualTune, so the
                // manual-tune object must be assigned before profiles are loaded.
                m_ProfileSetValid = _IsProfileSetValid();
            }
        }

        private ManualTuneProfile ProfileBattery
        {
            get { return m_BatteryProfile; }

            set
            {
                m_BatteryProfile = value;
                m_ProfileSetValid = _IsProfileSetValid();
            }
        }

        /// <summary>
        /// Built by plain string concatenation of the application directory, the profile name, a
        /// dot and the extension.
        /// </summary>
        private string PathToBatteryProfile
        {
            get
            {
                return
                    DirectoryLookup.ApplicationDirectory() + Resources.PowerEventSwitching_Battery_ProfileName 
                    + "." + Resources.PowerEventSwitching_Profile_Extension;
            }
        }

        private string PathToACProfile
        {
            get
            {
                return
                    DirectoryLookup.ApplicationDirectory() + Resources.PowerEventSwitching_AC_ProfileName 
                     + "." + Resources.PowerEventSwitching_Profile_Extension;
            }
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// A missing or unreadable file yields null for that slot, which leaves the set invalid.
        /// </summary>
        private void _LoadProfileSet()
        {
            ProfileAC = _LoadProfile(PathToACProfile);
            ProfileBattery = _LoadProfile(PathToBatteryProfile);
        }

        /// <summary>
        /// Writes only the profiles that exist. Errors are logged and not rethrown, so callers
        /// continue even if the files were not written.
        /// </summary>
        private void _SaveProfileSet()
        {
            try
            {
                if (ProfileAC != null)
                {
                    ProfileAC.SaveProfile(PathToACProfile);
                }

                if (ProfileBattery != null)
                {
                    ProfileBattery.SaveProfile(PathToBatteryProfile);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error,
                    Resources.PowerEventSwitching_Error_Saving, ex);
            }
        }

        /// <summary>
        /// The directory check matters because File.Delete throws for a missing directory but does
        /// nothing for a missing file. Other failures are logged only.
        /// </summary>
        private void _DeleteProfileSetOnDisk()
        {
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(PathToACProfile)))
                {
                    File.Delete(PathToACProfile);
                }

                if (Directory.Exists(Path.GetDirectoryName(PathToBatteryProfile)))
                {
                    File.Delete(PathToBatteryProfile);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error,
                    Resources.PowerEventSwitching_Error_Saving, ex);
            }
        }

        /// <summary>
        /// Any exception thrown while loading is swallowed and reported as null, the same result as
        /// a missing file.
        /// </summary>
        private ManualTuneProfile _LoadProfile(string profilePath)
        {
            ManualTuneProfile profile = null;

            if (File.Exists(profilePath))
            {
                try
                {
                    profile = new ManualTuneProfile();
                    profile.LoadProfile(profilePath);
                }
                catch
                {
                    profile = null;
                }
            }

            return profile;
        }

        /// <summary>
        /// Valid only when both profiles exist and RequiresReboot, comparing AC against battery
        /// with the final argument false, reports that no reboot is needed.
        /// </summary>
        private bool _IsProfileSetValid()
        {
            bool valid = false;

            if ((m_ACProfile != null) && (m_BatteryProfile != null)
                && !m_ACProfile.RequiresReboot(m_BatteryProfile, m_ManualTune, false))
            {
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// Reports whether applying the profile for the current power state would need a reboot. A
        /// missing profile gives false, and any state other than AC or Battery throws.
        /// </summary>
        private bool _DoesAlignRequireReboot()
        {
            bool isReboot = false;
            switch (m_CurrentPowerState)
            {
                case PowerState.AC:
                    if (ProfileAC != null)
                    {
                        isReboot = ProfileAC.RequiresReboot(m_ManualTune, false);
                    }
                    break;
                case PowerState.Battery:
                    if (ProfileBattery != null)
                    {
                        isReboot = ProfileBattery.RequiresReboot(m_ManualTune, false);
                    }
                    break;
                default:
                    throw new InvalidOperationException(Resources.PowerEventSwitching_Error_InvalidPowerState);
            }
            return isReboot;
        }


        /// <summary>
        /// Uses the same RequiresReboot check as _DoesAlignRequireReboot but with the final
        /// argument true, and negates it. A missing profile counts as not aligned.
        /// </summary>
        private bool _IsAlignedToCurrentState()
        {    
            bool aligned = false;
            switch (m_CurrentPowerState)
            {
                case PowerState.AC:
                    if (ProfileAC != null)
                    {
                        aligned = !ProfileAC.RequiresReboot(m_ManualTune, true);
                    }
                    break;
                case PowerState.Battery:
                    if (ProfileBattery != null)
                    {
                        aligned = !ProfileBattery.RequiresReboot(m_ManualTune, true);
                    }
                    break;
                default:
                    throw new InvalidOperationException(Resources.PowerEventSwitching_Error_InvalidPowerState);
            }

            return aligned;
        }

        /// <summary>
        /// If the key is missing, OpenSubKey returns null and the GetValue call throws. That
        /// exception is caught and logged, so switching stays off. A missing value gives
        /// DEFAULT_PESENABLE.
        /// </summary>
        private void _DeserializeSwitchingEnable()
        {
            bool enabled = false;

            RegistryKey key = null;

            try
            {
                key =
                    Registry.LocalMachine.OpenSubKey("SOFTWARE\\Intel\\XTUservice");
                
                // The value is stored as a string, so Convert.ToBoolean parses text; for example,
                // "True" gives true.
                enabled = Convert.ToBoolean(
                    key.GetValue(Resources.PowerEventSwitching_SwitchingEnableName, DEFAULT_PESENABLE)
                );
            }
            catch(Exception ex)
            {
                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                    Resources.PowerEventSwitching_RegistryError, ex, null);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            m_ProfileSwitchingEnabled = enabled;
        }

        /// <summary>
        /// Opens the key for writing and stores the flag as "True" or "False". A missing key or a
        /// refused write is logged as a warning and not rethrown.
        /// </summary>
        private void _SerializeSwitchingEnable(bool switchingEnable)
        {
            RegistryKey key = null;

            try
            {
                key =
                    Registry.LocalMachine.OpenSubKey("SOFTWARE\\Intel\\XTUservice", true);

                key.SetValue(Resources.PowerEventSwitching_SwitchingEnableName, switchingEnable.ToString(),
                    RegistryValueKind.String);

            }
            catch(Exception ex)
            {
                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                    Resources.PowerEventSwitching_RegistryError, ex, null);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Throws when there is no manual-tune object or it has no PowerEventSwitching part.
        /// </summary>
        private void _CheckManualTuneInit()
        {
            if ((m_ManualTune == null) || (m_ManualTune.PowerEventSwitching == null))
            {
                throw new InvalidOperationException(Resources.PowerEventSwitching_Error_ManualTuneInit);
            }
        }

        /// <summary>
        /// Throws when the object was disabled or has not been initialized.
        /// </summary>
        private void _CheckObjInitialization()
        {
            if (!m_Enabled || !m_Initialized)
            {
                throw new InvalidOperationException(Resources.PowerEventSwitching_Error_InvalidState);
            }
        }

        /// <summary>
        /// Only copies the profile's input into the manual-tune object; callers must call
        /// FinalizeManualTuneRestore afterwards to apply it.
        /// </summary>
        private bool _AlignToCurrentPowerState()
        {
            ManualTuneProfile tuneProfile;
            switch (m_CurrentPowerState)
            {
                case PowerState.AC:
                    tuneProfile = ProfileAC;
                    break;
                case PowerState.Battery:
                    tuneProfile = ProfileBattery;
                    break;
                default:
                    // Unlike the other state switches, this one throws a plain Exception for an
                    // unknown state.
                    throw new Exception(Resources.PowerEventSwitching_Error_InvalidPowerState);
            }

            bool rebootRequired = false;

            if ((tuneProfile != null) && (m_ManualTune != null))
            {

                // The reboot check runs before CopyInputFrom, so it compares the profile against
                // the settings held before the copy.
                rebootRequired =
                    tuneProfile.RequiresReboot(m_ManualTune, false);

                m_ManualTune.CopyInputFrom(tuneProfile, false);
            }

            // Returns false when no profile or no manual-tune object is present, and in that case
            // nothing is copied.
            return rebootRequired;
        }
        #endregion

        #region IPowerEventSwitching Implementation

        /// <summary>
        /// Acts only when initialization found switching on, the set valid, the machine misaligned
        /// and no reboot needed. It marks the state as aligned, copies in the profile and finalizes
        /// without a reboot.
        /// </summary>
        void IPowerEventSwitching.PerformInitialAlignment()
        {
            if (m_Enabled && m_Initialized && (m_ManualTune != null)
                && (m_ManualTune.PowerEventSwitching != null)
                && m_InitialAlignmentRequired
                && m_ProfileSwitchingEnabled && m_ProfileSetValid)
            {
                IParameterDiscrete<bool> alignedParam =
                         m_ManualTune.PowerEventSwitching.AlignedToCurrentState;

                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                    string.Format("PES_INIT: Performing initial profile alignment. Applying {0} power state profile.",
                    this.m_CurrentPowerState.ToString()));
                
                // The chained assignment gives ProposedValue and Value the same value.
                alignedParam.ProposedValue = alignedParam.Value = true;

                _AlignToCurrentPowerState();

                m_ManualTune.FinalizeManualTuneRestore(false);
            }
        }

        /// <summary>
        /// Every report is logged. A report of the state already held is ignored. Otherwise the
        /// published CurrentState is always updated, but the profile is copied in and finalized
        /// only when switching is on.
        /// </summary>
        void IPowerEventSwitching.SignalChangeInPowerState(PowerState newPowerState)
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                String.Format("PES_OP: The system has reported a power state change to {0}.", newPowerState.ToString()));

            if (m_Enabled && m_Initialized && (m_ManualTune != null)
                && (m_ManualTune.PowerEventSwitching != null))
            {
                lock (m_Lock)
                {
                    if (newPowerState != m_CurrentPowerState)
                    {
                        IParameterDiscrete<PowerState> powerName = m_ManualTune.PowerEventSwitching.CurrentState;
                        m_CurrentPowerState = newPowerState;
                        powerName.ProposedValue = powerName.Value = newPowerState;

                        if (m_ProfileSwitchingEnabled)
                        {
                            _AlignToCurrentPowerState();

                            m_ManualTune.FinalizeManualTuneRestore(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skipped while a reboot is pending from AlignToCurrentState or while the set is invalid.
        /// Otherwise it republishes the alignment computed after the commit.
        /// </summary>
        void IPowerEventSwitching.SignalApplyCommitCompleted()
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                   "PES_OP: Apply/Commit Completed Signal Received");

            if (m_Enabled && m_Initialized && (m_ManualTune != null) 
                && (m_ManualTune.PowerEventSwitching != null))
            {
                lock (m_Lock)
                {
                    if (!m_RebootRequested && m_ProfileSetValid)
                    {
                        // Update the aligned status
                        IParameterDiscrete<bool> alignedParam = m_ManualTune.PowerEventSwitching.AlignedToCurrentState;
                        bool aligned = _IsAlignedToCurrentState();
                        alignedParam.ProposedValue = alignedParam.Value = aligned;

                        if (m_ProfileSwitchingEnabled && !aligned)
                        {
                            // The user has chosen to tune after enabling profile switching, and is pulling
                            // the machine out of alignment, so automatic switching is turned off.
                            IParameterDiscrete<bool> enabledParam = m_ManualTune.PowerEventSwitching.EventSwitchingEnabled;
                            // Switching is turned off in three places together (memory, published
                            // parameter and registry) so that they stay consistent.
                            m_ProfileSwitchingEnabled = false;
                            enabledParam.ProposedValue = enabledParam.Value = false;
                            _SerializeSwitchingEnable(false);

                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                               "PES_OP: Apply/Commit has pulled system out of alignment with the current power state. Disabling automatic profile switching.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The already-initialized check runs before the null check, so a repeated call throws
        /// InvalidOperationException even with a null argument. If SetEnabled(false) ran first,
        /// loading is skipped, but the feature is still reported as disabled and the object is
        /// marked initialized.
        /// </summary>
        void IPowerEventSwitching.InitializePowerEventSwitching(IManualTune manualTune, PowerState currentState)
        {
            lock (m_Lock)
            {
                if (m_Initialized)
                {
                    throw new InvalidOperationException(Resources.PowerEventSwitching_Error_InitializationHasAlreadyCompleted);
                }

                if (manualTune == null)
                {
                    throw new ArgumentNullException("manualTune");
                }

                bool aligned = false;
                if (m_Enabled)
                {
                    // Assigned before _LoadProfileSet because the profile setters read
                    // m_ManualTune when they recompute validity.
                    m_ManualTune = manualTune;
                    m_CurrentPowerState = currentState;

                    try
                    {
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                            String.Format("PES_INIT: Initializing Power Event Switching"));
                        // Load profile set from disk
                        this._LoadProfileSet();
                        this._DeserializeSwitchingEnable();
                        if (m_ProfileSetValid)
                        {
                            // Check that current profile matches the current power state
                            aligned = _IsAlignedToCurrentState();

                            // If this is an invalid state, disable switching and log a warning
                            if (m_ProfileSwitchingEnabled && !aligned)
                            {
                                // Example: switching is on but the machine matches neither
                                // profile. If aligning would need a reboot, switching is turned
                                // off; otherwise PerformInitialAlignment is flagged to align
                                // later.
                                bool needReboot = _DoesAlignRequireReboot();
                                if (needReboot)
                                {
                                    m_ProfileSwitchingEnabled = false;

                                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                                        "PES_INIT: Profile switching was enabled on initialization, but " +
                                        "a reboot would have been required to align to the current power state. " +
                                    "As such, automatic profile switching has been disabled.");
                                 }
                                else // no reboot required resulting in change to m_ManualTune
                                 {
                                    m_InitialAlignmentRequired = true;
                                  }
                           }
                       }
                        else
                       {
                            if (m_ProfileSwitchingEnabled)
                           {
                               ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                                   "PES_INIT: Profile switching was enabled on initialization, but " +
                                   "a valid profile set was not present. As such, automatic profile switching has been disabled.");
                            }

                            // Without a valid set, switching is always forced off, and a warning
                            // is logged if it had been on.
                            m_ProfileSwitchingEnabled = false;
                        }

                        // Writes the possibly corrected flag back so the registry agrees with the
                        // in-memory value.
                        this._SerializeSwitchingEnable(m_ProfileSwitchingEnabled);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error,
                            "PES_INIT: Initialization encountered an unhandled exception! Power event switching will be disabled.", ex);

                        // Any exception during loading disables the whole feature. Because
                        // m_Initialized is still set below, later operations then throw from
                        // _CheckObjInitialization.
                        m_Enabled = false;
                    }
                }

                // Called whether initialization succeeded or not, so the manual-tune object always
                // learns whether the feature is available.
                manualTune.EnableFeature(ManualTuneFeatures.PowerEventSwitching, m_Enabled);

                if (m_Enabled)
                {
                    // Publishes the initial switching, alignment, validity and power-state values
                    // to the manual-tune object and registers this instance with it.
                    m_ManualTune.PowerEventSwitching.FinalizePowerEventSwitchingInit(this,
                        m_ProfileSwitchingEnabled,
                        aligned,
                        m_ProfileSetValid,
                        m_CurrentPowerState);
                }

                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                    String.Format("PES_INIT: Initialization completed. (Enabled = {0}; ProfileSetValid = {1}; Aligned = {2}; ProfileSwitchingEnabled = {3}; CurrentPowerState = {4}; Initial Alignment Required = {5})",
                    m_Enabled.ToString(), m_ProfileSetValid.ToString(), aligned.ToString(),
                    m_ProfileSwitchingEnabled.ToString(), m_CurrentPowerState.ToString(), m_InitialAlignmentRequired.ToString()),
                    null, null);

                m_Initialized = true;
            }
        }

        /// <summary>
        /// Allowed only before initialization, and it can only turn the feature off: once m_Enabled
        /// is false, passing true leaves it false.
        /// </summary>
        void IPowerEventSwitching.SetEnabled(bool isEnabled)
        {
            if (m_Initialized)
            {
                throw new InvalidOperationException(Resources.PowerEventSwitching_Error_InitializationHasAlreadyCompleted);
            }

            if (m_Enabled)
            {
                m_Enabled = isEnabled;
            }
        }

        bool IPowerEventSwitching.IsEnabled
        {
            get
            {
                return m_Enabled;
            }
        }
        #endregion

        #region IManualTuneReaderPowerEvents Implementation

        /// <summary>
        /// Each reader property here always throws. The tracked values are published by writing the
        /// parameters under m_ManualTune.PowerEventSwitching instead.
        /// </summary>
        IParameterReaderDiscrete<bool> IManualTuneReaderPowerEvents.AlignedToCurrentState
        {
            get
            {
                throw new Exception("Property Intentionally Not Implemented.");
            }
        }

		IParameterReaderDiscrete<bool> IManualTuneReaderPowerEvents.EventSwitchingEnabled
        {
            get
            {
                throw new Exception("Property Intentionally Not Implemented.");
            }
        }

        IParameterReaderDiscrete<bool> IManualTuneReaderPowerEvents.ValidProfileSetPresent
        {
            get
            {
                throw new Exception("Property Intentionally Not Implemented.");
            }
        }

        IParameterReaderDiscrete<PowerState> IManualTuneReaderPowerEvents.CurrentState
        {
            get
            {
                throw new Exception("Property Intentionally Not Implemented.");
            }
        }

        /// <summary>
        /// Returns false when the set is invalid. Unlike the input methods, it does not check
        /// initialization first.
        /// </summary>
        bool IManualTuneReaderPowerEvents.DoesAlignRequireReboot()
        {
            bool reboot = false;
            lock (m_Lock)
            {
                if (m_ProfileSetValid)
                {
                    reboot = _DoesAlignRequireReboot();
                }
            }

            return reboot;
        }

        #endregion

        #region IManualTuneInputPowerEvents Implementation

        /// <summary>
        /// The precondition checks run before taking the lock and throw on failure. Nothing happens
        /// when the set is invalid or switching is already on.
        /// </summary>
        void IManualTuneInputPowerEvents.AlignToCurrentState()
        {
            _CheckObjInitialization();
            _CheckManualTuneInit();

            lock (m_Lock)
            {
                if (m_ProfileSetValid)
                {
                    bool aligned = false;
                    bool rebootRequired = false;

                    // Check to see if we are already aligned
                    aligned = this._IsAlignedToCurrentState();
                    if (!m_ProfileSwitchingEnabled)
                    {
                        IParameterDiscrete<bool> enabledParam = m_ManualTune.PowerEventSwitching.EventSwitchingEnabled;
                        IParameterDiscrete<bool> alignedParam =
                         m_ManualTune.PowerEventSwitching.AlignedToCurrentState;

                        // When already aligned, only switching is turned on; no profile is copied
                        // and nothing is finalized.
                        if (!aligned)
                        {
                            // Copy current power state
                            rebootRequired = this._AlignToCurrentPowerState();
                            // Set alignment status and proposed values to force a commit
                            if (!rebootRequired)
                            {
                                // When a reboot is needed, the aligned parameter is left
                                // unchanged, because the copied values take effect only after the
                                // reboot.
                                alignedParam.ProposedValue = alignedParam.Value = true; 
                            }
                        }

                        // Turns switching on in memory and in both values of the published
                        // parameter in one chained assignment.
                        m_ProfileSwitchingEnabled = enabledParam.ProposedValue = enabledParam.Value = true;
                        this._SerializeSwitchingEnable(true);

                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                            String.Format("PES_OP: Aligning to current power state {0}. (Reboot Required = {1})", this.m_CurrentPowerState, rebootRequired));
                        
                        if (!aligned)
                        {
                         // Recording the reboot request makes later apply/commit signals leave the
                         // alignment state alone.
                         m_RebootRequested = rebootRequired;

                         m_ManualTune.FinalizeManualTuneRestore(rebootRequired);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns switching off in memory, in the published parameter and in the registry. The saved
        /// profiles are kept.
        /// </summary>
        void IManualTuneInputPowerEvents.DisablePowerEventProfileSwitching()
        {
            _CheckObjInitialization();
            _CheckManualTuneInit();

            lock (m_Lock)
            {

                IParameterDiscrete<bool> enabledParam = m_ManualTune.PowerEventSwitching.EventSwitchingEnabled;

                m_ProfileSwitchingEnabled = false;
                enabledParam.ProposedValue = enabledParam.Value = false;
                this._SerializeSwitchingEnable(false);

                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                                           "PES_OP: Power event profile switching disabled.");
            }
        }

        /// <summary>
        /// Throws through the precondition checks before taking the lock if the object is not
        /// ready.
        /// </summary>
        void IManualTuneInputPowerEvents.ClearPowerStateProfiles()
        {
            _CheckObjInitialization();
            _CheckManualTuneInit();

            lock (m_Lock)
            {
                IParameterDiscrete<bool> profileValidParam =
                    m_ManualTune.PowerEventSwitching.ValidProfileSetPresent;
                IParameterDiscrete<bool> alignedParam =
                    m_ManualTune.PowerEventSwitching.AlignedToCurrentState;

                ((IManualTuneInputPowerEvents)this).DisablePowerEventProfileSwitching();

                // Each null assignment recomputes validity, so m_ProfileSetValid ends up false.
                ProfileAC = null;
                ProfileBattery = null;

                profileValidParam.ProposedValue = profileValidParam.Value = false;

                alignedParam.ProposedValue = alignedParam.Value = false;

                // The files are deleted last; if deletion fails it is only logged, and the
                // in-memory state is already cleared.
                this._DeleteProfileSetOnDisk();

                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                                        "PES_OP: Power state profiles cleared.");
            }
        }

        /// <summary>
        /// Saves a snapshot of the current session's input as the profile for the given state, then
        /// republishes validity and, when relevant, alignment. Every failure, including an unknown
        /// state, is logged and not rethrown; by then switching may already have been turned off.
        /// </summary>
        void IManualTuneInputPowerEvents.SaveAsPowerStateProfile(PowerState state)
        {
            _CheckObjInitialization();
            _CheckManualTuneInit();

            lock (m_Lock)
            {
                IParameterDiscrete<bool> profileValidParam =
                m_ManualTune.PowerEventSwitching.ValidProfileSetPresent;
                IParameterDiscrete<bool> alignedParam =
                    m_ManualTune.PowerEventSwitching.AlignedToCurrentState;

                try
                {
                    ManualTuneProfile profile = new ManualTuneProfile();

                    profile.CopyInputFromEx(m_ManualTune, ProfileSource.CurrentSession);

                    if (m_ProfileSwitchingEnabled)
                    {
                        // Disable profile switching, as we are in the middle of editing a profile.
                        ((IManualTuneInputPowerEvents)this).DisablePowerEventProfileSwitching();
                    }
                    switch (state)
                    {
                        case PowerState.AC:
                            ProfileAC = profile;
                            break;
                        case PowerState.Battery:
                            ProfileBattery = profile;
                            break;

                        default:
                            throw new Exception(Resources.PowerEventSwitching_Error_InvalidPowerState);
                    }

                    // Writes both profiles, not only the one just replaced.
                    this._SaveProfileSet();

                    profileValidParam.ProposedValue = profileValidParam.Value = m_ProfileSetValid;

                    // Example: saving the AC profile while running on battery leaves the published
                    // alignment unchanged, because alignment is judged only against the current
                    // state's profile.
                    if (m_CurrentPowerState == state)
                    {
                        alignedParam.ProposedValue = alignedParam.Value = this._IsAlignedToCurrentState();
                    }

                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                        String.Format("PES_OP: Saved profile for power state {0}. (Valid Profile Set = {1}; Aligned = {2})",
                        state.ToString(), m_ProfileSetValid.ToString(), alignedParam.Value.ToString()));
                }
                catch (Exception e)
                {
                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error,
                        Resources.PowerEventSwitching_Error_Saving, e);
                }
            }
        }
        #endregion
    }
}
