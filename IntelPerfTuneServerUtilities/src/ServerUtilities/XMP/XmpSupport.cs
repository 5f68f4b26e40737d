using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.ServerUtilities.Properties;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.Input;
using Intel.Utilities;

using Microsoft.Win32;
using System.Threading;

namespace Intel.PerfTune.ServerUtilities.XMP
{
    public class XmpSupport : IXmpSupport
    {
        private const string ALLOWUNSUPPORTED_PROPERTYNAME = "AllowUnsupportedProfiles";
        private const bool ALLOWUNSUPPORTED_DEFAULT_VALUE = false;

        /* Our parameter values */
        private IParameterDiscrete<XmpSelection> m_currentProfile;
        private IParameterDiscrete<bool> m_allowUnsupported;

        /* A handle to manual tune */
        private IManualTune m_ManualTune;

        /* A dictionary of read handlers, keyed by their action code */
        private Dictionary<byte, IXmpHandle> m_hdlRead = new Dictionary<byte, IXmpHandle>();

        /* A dictionary of our final profiles, keyed by their slot code */
        private Dictionary<XmpSelection, IBindableXmpProfile> m_profiles= new Dictionary<XmpSelection, IBindableXmpProfile>();

        /* Dictionaries containing maps of XMP memory clock to controller frequency and memory multiplier values */
        private Dictionary<float, int> m_memoryCKMFMap = new Dictionary<float, int>();
        private Dictionary<int, float> m_memMultMFMap = new Dictionary<int, float>();

        /* A list of all our params, using null to separet XMP and non-XMP params */
        private List<IParameterReader> m_usedParameters = new List<IParameterReader>();

        /* An array of settings that need to be converted from time values to clock cycle values */
        private readonly XmpProfileSettings[] m_ClockConversionList = new XmpProfileSettings[] {
            XmpProfileSettings.MinCasLatency,
            XmpProfileSettings.TCwlMin,
            XmpProfileSettings.TFawTimingMin,
            XmpProfileSettings.RasMin,
            XmpProfileSettings.RcMin,
            XmpProfileSettings.TRcdMin,
            XmpProfileSettings.TRfcMin,
            XmpProfileSettings.TRpMin,
            XmpProfileSettings.TRrdMin,
            XmpProfileSettings.TRtpMin,
            XmpProfileSettings.TWtrMin
        };


        /* A XmpStatus value to track various XMP errors */
        private XmpStatus m_status;

        /* Events to synch UI and non-UI events on */
        private ManualResetEvent m_initSynch = new ManualResetEvent(false);
        private ManualResetEvent m_manualTuneSynch = new ManualResetEvent(false);
        
        /* Lock object */
        private object m_initLock = new object();

        /* Boolean for if we're initialized */
        private bool m_initialized;

        /*Constructor - loads various hardcoded configuration values.*/
        public XmpSupport()
        {
            // Order matters: _InitParameters must run before manual tune is joined, because the
            // registry value sets the initial allow-unsupported state.
            _InitReadHandlers();
            _InitParameters();
            _InitXmpSettings();
        }

        /* Initializes hardcoded settings */
        private void _InitXmpSettings() {
            m_memoryCKMFMap.Add(2.5f, 800);
            m_memoryCKMFMap.Add(1.5833f, 1263);
            m_memoryCKMFMap.Add(1.5625f, 1280);
            m_memoryCKMFMap.Add(1.875f, 1066);
            m_memoryCKMFMap.Add(1.5f, 1333);
            m_memoryCKMFMap.Add(1.3333f, 1500);
            m_memoryCKMFMap.Add(1.3125f, 1523);
            m_memoryCKMFMap.Add(1.25f, 1600);
            m_memoryCKMFMap.Add(1.1111f, 1800);
            m_memoryCKMFMap.Add(1.1666f, 1714);
            m_memoryCKMFMap.Add(0.9375f, 2133);

            m_memMultMFMap.Add(800, 6.0f);
            m_memMultMFMap.Add(1066, 8.0f);
            m_memMultMFMap.Add(1263, 8.0f);
            m_memMultMFMap.Add(1280, 8.0f);
            m_memMultMFMap.Add(1333, 10.0f);
            m_memMultMFMap.Add(1500, 10.0f);
            m_memMultMFMap.Add(1523, 10.0f);
            m_memMultMFMap.Add(1600, 12.0f);
            m_memMultMFMap.Add(1714, 12.0f);
            m_memMultMFMap.Add(1800, 12.0f);
            m_memMultMFMap.Add(2133, 12.0f);
        }

        /* Creates read handlers and assigns them to the correct XMP action codes */
        private void _InitReadHandlers() {
            IXmpHandle tempHandle = null;

            tempHandle = new XmpHandle1x();
            m_hdlRead.Add(0x10, tempHandle);
            m_hdlRead.Add(0x11, tempHandle);
            m_hdlRead.Add(0x12, tempHandle);
        }

        /* Initializes the various parameters */
        private void _InitParameters() {
            /* Create dummy defaults */
            List<XmpSelection> tempListType = new List<XmpSelection>();
            List<bool> tempListBool = new List<bool>();

            /* Create the "None" profile selection */
            tempListType.Add(XmpSelection.None);
            m_currentProfile = ParameterFactory.CreateDiscrete<XmpSelection>(XmpSelection.None, tempListType.AsReadOnly());
            m_currentProfile.IsValueWritable = true;

            /* Read the allow unsupported profiles flag from the registry */
            bool storedAllowUnsupported = _DeserializeAllowUnsupportedProfiles();

            /* Create the allow unsupported parameter */
            tempListBool.Add(true);
            tempListBool.Add(false);
            m_allowUnsupported = ParameterFactory.CreateDiscrete<bool>(storedAllowUnsupported, tempListBool.AsReadOnly());
            m_allowUnsupported.IsValueWritable = true;
        }

        /* Attaches this to manual tune, signaling that it can initialize itself */
        public void JoinReadXmpData(IManualTune mt){
            // Blocks the caller until the thread started by ReadXmpData has finished, so
            // ReadXmpData must have been called for this to return.
            m_ManualTune = mt;

            m_manualTuneSynch.Set();   /* Signals to the non-UI thread that manual tune is ready */
            m_initSynch.WaitOne();     /* Waits for non-UI thread to finish */

            /* At this point m_status has the profiles available */
        }

        /* Non-UI thread. Reads in XMP data from the memory*/
        public void ReadXmpData()
        {
            // The flag is set under the lock so repeated or concurrent calls start the reading
            // thread only once.
            lock (m_initLock)
            {
                if (!m_initialized)
                {
                    m_initialized = true;
                    // A background thread: a server that never joins the data (the simulator)
                    // still ends when it stops.
                    new Thread(_ReadXmpDataProc) { IsBackground = true }.Start();    /* Starts the async init processing */
                }
            }
        }

        /* Serializes the value of AllowUnsupportedProfiles to the registry */
        private void _SerializeAllowUnsupportedProfiles(bool value){
            RegistryKey wtRegKey = null;

            try {       /* Trap any issue with the registry and log it */
                // The key is opened writable. A missing key makes SetValue throw on null, which is
                // logged and otherwise ignored.
                wtRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Intel\\XTUservice", true);

                wtRegKey.SetValue(ALLOWUNSUPPORTED_PROPERTYNAME, value.ToString(), RegistryValueKind.String);
            }
            catch (Exception ex) {       /* Trap any issue with the registry and log it */
                ExceptionHandling.Log(EventLogEntryType.Error, Resources.XMP_ErrorSerializingAUP, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
            }
            finally {
                if (wtRegKey != null)   /* If our registry key was succesfully opened */
                {
                    wtRegKey.Close();   /* Close it */
                }
            }
        }
        
        /* Deserializes the value of AllowUnsupportedProfiles from the registry */
        private bool _DeserializeAllowUnsupportedProfiles(){
            bool retVal = ALLOWUNSUPPORTED_DEFAULT_VALUE;   /* Create a default return value */
            RegistryKey wtRegKey = null;

            try {       /* Trap any issue with the registry and log it */
                wtRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Intel\\XTUservice");

                // Stored as a string and parsed with Convert.ToBoolean. A missing key or an
                // unparsable value falls to the catch, which returns false.
                retVal = Convert.ToBoolean(wtRegKey.GetValue(ALLOWUNSUPPORTED_PROPERTYNAME, ALLOWUNSUPPORTED_DEFAULT_VALUE));      /* Deserialize it, returning the default value if it isn't present */
            }
            catch (Exception ex) {  /* Trap any issue with the registry and log it */
                ExceptionHandling.Log(EventLogEntryType.Information, String.Format(Resources.XMP_ErrorDeserializingAUP, ALLOWUNSUPPORTED_DEFAULT_VALUE), ex, null, ExceptionHandling.DefaultFileName);
                retVal = ALLOWUNSUPPORTED_DEFAULT_VALUE;    /* Return the default value if it isn't present */
            }
            finally
            {
                if (wtRegKey != null)   /* If our registry key was succesfully opened */
                {
                    wtRegKey.Close();   /* Close it */
                }
            }

            return retVal;
        }

        /* This function initializes all our links to manual tune, and provides the UI components to that */
        private void _InitManualTune(){
            Dictionary<XmpSelection, IXmpProfile> retProfs = null;      /* Temporary object for creation of a clean to return the profile list */

            /* Hides the not-present notification */
            m_ManualTune.EnableFeature(ManualTuneFeatures.XmpSupport, true);

            // On failure the parameters are nulled, so manual tune receives nulls and no event
            // handlers are attached.
            if (!((m_status & XmpStatus.Success) == XmpStatus.Success)) {   /* If the status indicates a faliure, quit out */
                m_currentProfile = null;    /* Set our parameters to null, indicating to manual tune that we cannot provide them */
                m_allowUnsupported = null;
                m_profiles = null;
            }
            else {
                /* Cache the list of parameters used by our XMP support for faster access */
                _InitUsedParameters();

                /* Update profile choices based on defaults */
                this.OnProposedValueChange(null);

                /* Connect our local event handlers, and force them to run once to acknowledge the current values */
                m_currentProfile.OnProposedValueChanged += _OnSelectedProfileProposedValueChange;
                m_allowUnsupported.OnProposedValueChanged += _OnAllowUnsupportedProfilesValuechange;
                // Invoked directly once so the supported profile list reflects the stored setting
                // before manual tune sees it.
                _OnAllowUnsupportedProfilesValuechange(m_allowUnsupported, m_allowUnsupported.Value);

                /* Create our clean copy of the profiles */
                retProfs = new Dictionary<XmpSelection, IXmpProfile>();
                foreach (KeyValuePair<XmpSelection, IBindableXmpProfile> entry in m_profiles) {
                     // Manual tune gets unbound clones; the bound originals stay private to this
                     // class.
                     retProfs.Add(entry.Key, (IXmpProfile)entry.Value.Clone(false));
                }
            }
             
            /* Pass our parameters over to manual tune */
            m_ManualTune.XmpSupport.InitializeXmpSupport(m_currentProfile, m_allowUnsupported, retProfs, m_status);
            ExceptionHandling.Log(EventLogEntryType.Information, String.Format(Resources.XMP_InitializationCompleted, m_status.ToString()));
        }

        /* The main non-UI initialization procedure*/
        private void _ReadXmpDataProc()
        {
            // Eight entries, one per slot scanned in _ReadRawProfiles; index i holds the profiles
            // read from the device at address 0x50 + i.
            Dictionary<XmpSelection, IXmpProfile>[] rawProfiles = new Dictionary<XmpSelection, IXmpProfile>[8];

            try
            {
                /* Initializes our status with no flags set */
                m_status = XmpStatus.None;

                /* Read all our raw profile information as our handles understand it */
                _ReadRawProfiles(rawProfiles);

                /* Verify that the A and B profiles all match if present */
                _CheckMatchingProfiles(rawProfiles);

                // The raw reads above run before manual tune is attached; everything after this
                // point uses m_ManualTune, so it must wait for JoinReadXmpData to set the event.
                m_manualTuneSynch.WaitOne();      /* Waits for manual tune to signal for us to continue */

                // Any error bit set by the read or match checks skips profile creation, leaving
                // Success unset so _InitManualTune hands nulls to manual tune.
                if (m_status == XmpStatus.None) {      /* Only do this if none of our errors set bits have been turned on */
                    /* If we can still create both types of profiles then do so */
                    _CreateFinalProfiles(rawProfiles);
                }

                /* Perform our manual tune initialization */
                _InitManualTune();
            }
            // An abort (the runtime ending this background thread at exit) is no failure to
            // report to manual tune: waiting for it below would keep the process alive.
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                //Handle any exceptions encountered during initialization and send a failure value
                //over to manual tune
                ExceptionHandling.Log(EventLogEntryType.Error, Resources.XMP_InitializationFailed, ex, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
                // Overwrites any bits already set, so manual tune sees only this flag and
                // _InitManualTune takes the failure branch.
                m_status = XmpStatus.UnexpectedErrorEncountered;

                // The wait is repeated here because the exception may have been thrown before the
                // wait in the try block was reached.
                m_manualTuneSynch.WaitOne();      /* Waits for manual tune to signal for us to continue */
                _InitManualTune();  /* Initialize manual tune anyway */
            }
            finally {
                // Always signalled, even after a failure, so JoinReadXmpData never stays blocked
                // once this thread has run.
                m_initSynch.Set();        /* Signals that we are done */
            }
        }

        /* Takes in a profile and calculates it's memory timing, memory clock and clock multiplier values */
        private void _MatchingProfileDerive(XmpProfile profile){
            /* Clock speeds are derived from memory latency and frequency */
            float[] keyArray = new float[m_memoryCKMFMap.Keys.Count];
            float profileMemoryLatency = profile.GetProfileValue<float>(XmpProfileSettings.MaxRefClock);
            float memoryLatency = 0, cMultiplier = 0;
            int memoryCK = 0;

            /*First determine our memory clock, which is derived from our memory latency*/
            m_memoryCKMFMap.Keys.CopyTo(keyArray, 0);
            Array.Sort<float>(keyArray);

            for (int i = 0; i < keyArray.Length; i++) {
                if(keyArray[i] <= profileMemoryLatency) {
                    // Keys are sorted ascending, so this keeps the largest key not above the
                    // profile value. For example, 1.55 gives 1.5, which maps to 1333 and then to a
                    // multiplier of 10. If every key is above the profile value, memoryLatency
                    // stays 0 and both lookups below fall back to 0.
                    memoryLatency = keyArray[i];        //This records the last value that is less than or equal, which works because we are sorting asending.
                }
            }

            /* Store our accurate memory latency */
            profile.SetProfileValue<float>(XmpProfileSettings.TCasLatency, memoryLatency);

            /* Calculate the rest of our timing settings */
            profile.SetProfileValue<float>(XmpProfileSettings.ClMin, (float) Math.Ceiling(profile.GetProfileValue<float>(XmpProfileSettings.MinCasLatency) / memoryLatency));
            profile.SetProfileValue<float>(XmpProfileSettings.TWrMin, (float)Math.Ceiling(profile.GetProfileValue<float>(XmpProfileSettings.MinTRasTTiming) / memoryLatency));

            /* Convert delay timings to clock cycles */
            _DelayToClocks(profile);


            /* Look up corrisonding values from tables */
            if (!m_memoryCKMFMap.TryGetValue(memoryLatency, out memoryCK)) { memoryCK = 0; }
            profile.SetProfileValue<float>(XmpProfileSettings.Frequency, memoryCK);
            profile.SetPlatformValue<float>(XmpProfileSettings.Frequency, memoryCK);

            if (!m_memMultMFMap.TryGetValue(memoryCK, out cMultiplier)) { cMultiplier = 0; }
            profile.SetProfileValue<float>(XmpProfileSettings.FreqIncrement, cMultiplier);
            profile.SetPlatformValue<float>(XmpProfileSettings.FreqIncrement, cMultiplier);
        }

        /* Converts the delay settings of an XMP profile from time to clock cycles, according to the configuration data in m_ClockConversionList */
        private void _DelayToClocks(XmpProfile profile) {
            // This divides without rounding; the values are rounded up later when _BindProfile
            // binds them with Math.Ceiling.
            float t_refclock = profile.GetProfileValue<float>(XmpProfileSettings.TCasLatency);
            float curVal;                                                                       /* Holds the scaled value */

            foreach (XmpProfileSettings xps in m_ClockConversionList) {     /* Cycle through our config */
                curVal = profile.GetProfileValue<float>(xps);                                   /* Get the setting, scale it to clock cycles, then put the scaled value back in */
                profile.SetProfileValue<float>(xps, (curVal / t_refclock));
            }
        }

        /* Checks to see that a universal profile has the fallback as well */
        private void _CheckMatchingProfiles(Dictionary<XmpSelection, IXmpProfile>[] rawProfiles){
            bool retval = true;
            IXmpProfile firstProfileA, firstProfileB, thisProfileA, thisProfileB;
            thisProfileB = null; 
            thisProfileA = null;
            firstProfileB = null;
            firstProfileA = null;

            foreach (Dictionary<XmpSelection, IXmpProfile> thisDevice in rawProfiles) {
                if (thisDevice != null) {

                    // A device without an A profile leaves firstProfileA null, so the next device
                    // becomes the reference instead.
                    if (firstProfileA == null){             /* If this is the first device */
                        thisDevice.TryGetValue(XmpSelection.A, out firstProfileA);
                        thisDevice.TryGetValue(XmpSelection.B, out firstProfileB);
                    }
                    else {                                                          /* Otherwise, compare it against the first profile */
                        thisDevice.TryGetValue(XmpSelection.A, out thisProfileA);
                        thisDevice.TryGetValue(XmpSelection.B, out thisProfileB);

                        // A B profile is compared only when both the reference device and this
                        // device have one. A device that lacks A or B is never counted as a
                        // mismatch.
                        if (
                                (( thisProfileA != null ) && ( !firstProfileA.Equals(thisProfileA) ))
                                ||
                                (( thisProfileB != null) && ( firstProfileB != null ) && (!firstProfileB.Equals(thisProfileB) ))
                            ) {   /* If the A or B profile is not the same */
                            retval = false;
                            break;
                        }
                    }
                }
            }

            // Only the first mismatch matters, because the loop stops there.
            if(!retval) {        /* If our profiles aren't all the same, this value is checked for before _CreateFinalProfiles to skip the final profiles */
                m_status |= XmpStatus.NonMatchingProfiles;
            }
        }

        /* Reads the raw profile information using the firmware code to do so */
        private void _ReadRawProfiles(Dictionary<XmpSelection, IXmpProfile>[] rawProfiles) {
            byte currentAction;
            ushort XmpID;
            IXmpHandle currentHandle;
            SmbusAccessLib.SmbusControlClass smbus = new SmbusAccessLib.SmbusControlClass();

            for (byte i = 0; i < 8; i++) {   /* Check each slot in sequence */
                /* Verifies that this device is intended for XMPusage. This read can fail, if there's no device in the slot, which is *normal* */
                try {
                    // Each slot i is probed at bus address 0x50 + i; for example, slot 3 is 0x53.
                    // A throwing read means the slot is empty and is skipped.
                    smbus.ByteRead((byte)(0x50 + i), 2, out currentAction);

                    if (currentAction != 0x0b){     /* Uninitialized XMP - This indicates that XMP was possible to partially access, but couldn't work with the device to do so */
                        m_status |= XmpStatus.FailedXmpInitialization;
                        // Stops scanning the remaining slots, but profiles already read from
                        // earlier slots are kept.
                        break;
                    }
                }
                catch {
                    continue;
                }

                /* Verifies that the XMP Id is present */
                smbus.WordRead((byte)(0x50 + i), 176, out XmpID);

                // One device without the ID discards every profile read so far and stops the scan,
                // even from slots that passed.
                if (XmpID != 0x4a0c) {
                    for (int j = 0; j < rawProfiles.Length; j++){   /* If it's not present, it's not really XMP */
                        rawProfiles[j] = null;          /* Ensure that nothing read becomes effective */
                    }

                    m_status |= XmpStatus.XmpIdNotPresent;      /* Indicate it for telemetry purposes */
                    return;
                }

                /* This indicates the XMP revision to use */
                smbus.ByteRead((byte)(0x50 + i), 179, out currentAction);

                /* Put the XMP handler into operation */
                if (m_hdlRead.TryGetValue(currentAction, out currentHandle)) {
                    // One handler instance serves all three revision codes; the code is passed in
                    // so it can tell them apart.
                    rawProfiles[i] = currentHandle.ReadXmpProfiles(smbus, currentAction, (byte)(0x50 + i));
                }
                else {
                    // An unknown revision leaves this slot's entry null, so the slot is ignored by
                    // the match check and by profile selection.
                    ExceptionHandling.Log(EventLogEntryType.Warning, String.Format(Resources.XMP_UnknownProfileRevision, Convert.ToString(currentAction, 16)));
                }
            }
        }

        /* Generate the final A and B profiles, if possible */
        private void _CreateFinalProfiles(Dictionary<XmpSelection, IXmpProfile>[] rawProfiles) {
            IBindableXmpProfile profile = null;
            IList<IXmpProfile> finalAlist = _GetProfileList(XmpSelection.A, rawProfiles);
            IList<IXmpProfile> finalBlist = _GetProfileList(XmpSelection.B, rawProfiles);

            //NOTE: take the first profile in the list due to validation that all profiles on all slots is the same

            /* If we have an "A" profile, bind it. */
            if (finalAlist.Count >0) {
                // Only the first device's profile is used, since _CheckMatchingProfiles has
                // already rejected differing ones. It is cloned so that deriving and binding do
                // not alter the raw read data.
                profile = (IBindableXmpProfile) ((IBindableXmpProfile) finalAlist[0]).Clone(true);
                // Must precede _BindProfile, because binding reads the cycle and frequency values
                // this derives.
                _MatchingProfileDerive((XmpProfile) profile);
                _BindProfile(profile);      /* Bind the profile if possible */

                m_profiles.Add(XmpSelection.A, profile);
                
                if(profile.IsUnsupportedProfile) {   /* If the profile is not supported, take note in the status */
                    m_status |= XmpStatus.UnsupportedProfilesExist; 
                }
                m_status |= XmpStatus.AprofileLoaded;  /* Indicate that all the read work went well */

                // Success is set if at least one of A or B was built. If neither was, Success
                // stays unset and manual tune receives null parameters.
                m_status |= XmpStatus.Success;              /* Enable only after finishing to indicate success*/
            }
            
            /* If we have an "B" profile, bind it. */
            if (finalBlist.Count > 0) {
                profile = (IBindableXmpProfile)((IBindableXmpProfile) finalBlist[0]).Clone(true);
                _MatchingProfileDerive((XmpProfile) profile);
                _BindProfile(profile);      /* Bind the profile if possible */

                m_profiles.Add(XmpSelection.B, profile);

                if (profile.IsUnsupportedProfile) {   /* If the profile is not supported, take note in the status */
                    m_status |= XmpStatus.UnsupportedProfilesExist; 
                }
                m_status |= XmpStatus.BprofileLoaded;  /* Indicate that all the read work went well */

                m_status |= XmpStatus.Success;              /* Enable only after finishing to indicate success*/
            }
           
        }

        /* Create the list of used parameters */
        private void _InitUsedParameters() {
            /* Add all XMP values that we can modify */
            if (m_ManualTune != null) {
                if (m_ManualTune.MemoryTiming != null) {
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tCL);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tRASmin);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tRCD);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tRP);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tWR);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tRFC);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tRRD);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tWTR);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tRTP);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tFAW);
                    m_usedParameters.Add(m_ManualTune.MemoryTiming.SystemMemoryTiming.tRC);
                }

                if (m_ManualTune.MemoryBasics != null) {
                    m_usedParameters.Add(m_ManualTune.MemoryBasics.MemoryVoltage);
                    m_usedParameters.Add(m_ManualTune.MemoryBasics.MemoryFrequencyMhz);
                    m_usedParameters.Add(m_ManualTune.MemoryBasics.MemoryMultiplier);
                }

                if (m_ManualTune.Processor != null) {
                    m_usedParameters.Add(m_ManualTune.Processor.UncoreVoltage);
                }
            }

            /* Add the seperator used to trigger the update code to run once */
            m_usedParameters.Add(null);
        }

        /*  Binds the appropriate parameters to the profile */
        private void _BindProfile(IBindableXmpProfile profile) {
            if(profile != null) {
                /* If we can modify a parameter, and if the profile parameter exists, add the binding */

                if (m_ManualTune != null) {
                    if (m_ManualTune.MemoryTiming != null) {
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tCL, XmpProfileSettings.ClMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRASmin, XmpProfileSettings.RasMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRCD, XmpProfileSettings.TRcdMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRP, XmpProfileSettings.TRpMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tWR, XmpProfileSettings.TWrMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRFC, XmpProfileSettings.TRfcMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRRD, XmpProfileSettings.TRrdMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tWTR, XmpProfileSettings.TWtrMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRTP, XmpProfileSettings.TRtpMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tFAW, XmpProfileSettings.TFawTimingMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                        _BindScaleableParameter<int, float, decimal>(profile, m_ManualTune.MemoryTiming.SystemMemoryTiming.tRC, XmpProfileSettings.RcMin, new TypeConvDelegate<decimal>(Math.Ceiling));
                    }

                    if (m_ManualTune.MemoryBasics != null) {
                        _BindScaleableParameter<float, float>(profile, m_ManualTune.MemoryBasics.MemoryVoltage, XmpProfileSettings.MvddMin);

                        /* Certain bits of profile data are derived and need to remain in scale at all times */
                        _BindScaleableParameter<float, float>(profile, m_ManualTune.MemoryBasics.MemoryFrequencyMhz, XmpProfileSettings.Frequency, false);
                        _BindScaleableParameter<float, float>(profile, m_ManualTune.MemoryBasics.MemoryMultiplier, XmpProfileSettings.FreqIncrement, false);
                    }

                    if (m_ManualTune.Processor != null) {
                        _BindScaleableParameter<float, float>(profile, m_ManualTune.Processor.UncoreVoltage, XmpProfileSettings.CpuVol);
                    }
                }
            }
        }

        /* Delegate for type conversions */
        private delegate V TypeConvDelegate<V>(V value) where V : IComparable;

        /* Binds a single parameter, with scaling */
        private void _BindScaleableParameter<T, U>(IBindableXmpProfile profile, IParameterInputDiscrete<T> parameter, XmpProfileSettings setting, bool scalePast) where T : IComparable where U : IComparable {
            _BindScaleableParameter<T, U, double>(profile, parameter, setting, null, scalePast);
        }
        private void _BindScaleableParameter<T, U>(IBindableXmpProfile profile, IParameterInputDiscrete<T> parameter, XmpProfileSettings setting) where T : IComparable where U : IComparable {
            _BindScaleableParameter<T, U, double>(profile, parameter, setting, null);
        }
        private void _BindScaleableParameter<T, U, V>(IBindableXmpProfile profile, IParameterInputDiscrete<T> parameter, XmpProfileSettings setting, TypeConvDelegate<V> tcd) where T : IComparable where U : IComparable where V : IComparable {
            _BindScaleableParameter<T, U, V>(profile, parameter, setting, tcd, true);
        }
        private void _BindScaleableParameter<T, U, V>(IBindableXmpProfile profile, IParameterInputDiscrete<T> parameter, XmpProfileSettings setting, TypeConvDelegate<V> tcd, bool scalePast) where T : IComparable where U : IComparable where V : IComparable {

            /* If we have a binding, scale it if possible */
            if (profile.ContainsProfileValue(setting)) {

                /* Obtain the raw value */
                U value = profile.GetProfileValue<U>(setting);
                bool foundSupported = false;
                T desiredValue = default(T);

                /* Perform type conversion if possible */
                if (tcd != null) {
                    // The value is converted to V for the rounding delegate, then to the
                    // parameter's type. For example, a float 8.2 becomes decimal 9 through
                    // Math.Ceiling, then int 9.
                    desiredValue = (T) Convert.ChangeType(
                        tcd((V)Convert.ChangeType(value, typeof(V)))
                        , typeof(T));
                }
                else {
                    desiredValue = (T) Convert.ChangeType(value, typeof(T));
                }

                // A missing, read-only or empty parameter gets no binding, and the profile is not
                // marked unsupported because of it.
                if (parameter != null && parameter.IsValueWritable && parameter.SupportedValues.Count > 0) {    /* If it's a valid, writable parameter with support values, calculate scaling */
                    T scaledValue = desiredValue;

                    if (parameter.SupportedValues.Contains(desiredValue)) {     /* If the parameter contains this value, then it's a match */
                        foundSupported = true;
                        profile.AddBinding<T>(setting, parameter, desiredValue);
                    }
                    else {      /* Otherwise, scale it down as far as possible */
                        ReadOnlyCollection<T> supportlist = parameter.SupportedValues;
                        
                        if (supportlist.Count > 1) {     /* If the support list has more than 1 entry */
                            // If every supported value is at or below the target, the loop ends on
                            // the last entry and foundSupported stays false.
                            scaledValue = supportlist[0];       /* By default, set it to the lowest value possible */

                            // The list order is inferred from its first two entries only.
                            if (supportlist[0].CompareTo(supportlist[1]) < 0) {    /* Check the order of the list, scale acording to that order */
                                for (int i = 0; i < supportlist.Count; i++) {
                                    // For an ascending list {6, 8, 10, 12} and a target of 9: with
                                    // scalePast the result is 10; without it the result stays 8. A
                                    // target of 14 ends at 12 with the profile marked unsupported.
                                    if (supportlist[i].CompareTo(desiredValue) > 0) {
                                        foundSupported = true;              /* Mark it as found */

                                        if (!scalePast) {
                                            break;                          /* And stop here if your operation can't be scaled past parameter support */
                                        }
                                        else {
                                            scaledValue = supportlist[i];
                                        }
                                        break;
                                    }
                                    scaledValue = supportlist[i];
                                }
                            }
                            else {
                                for (int i = 0; i < supportlist.Count; i++) {
                                    // This is the mirror of the ascending case: it stops at the
                                    // first entry below the target.
                                    if (supportlist[i].CompareTo(desiredValue) < 0) {
                                        foundSupported = true;              /* Mark it as found */

                                        if (!scalePast) {
                                            break;                          /* And stop here if your operation can't be scaled past parameter support */
                                        }
                                        else {
                                            scaledValue = supportlist[i];
                                        }
                                        break;
                                    }
                                    scaledValue = supportlist[i];
                                }
                            }

                            profile.AddBinding<T>(setting, parameter, scaledValue);
                        }
                        else
                        {   /* If the support list has 1 value, use that as a default */
                            // A single supported value is bound whatever the target is, and
                            // foundSupported stays false, so the profile is marked unsupported.
                            profile.AddBinding<T>(setting, parameter, supportlist[0]);
                        }
                    }

                    if (!foundSupported) {
                        profile.IsUnsupportedProfile = true;        /* If our profile is scaled, mark it as unsafe */
                    }
                }
            }
        }

        /* Get our final profile list for a specific slot */
        private IList<IXmpProfile> _GetProfileList(XmpSelection slot, Dictionary<XmpSelection, IXmpProfile>[] rawProfiles) {
            List<IXmpProfile> finalList = new List<IXmpProfile>();
            IXmpProfile temp = null;

            foreach (Dictionary<XmpSelection, IXmpProfile> thisDevice in rawProfiles) {
                if (thisDevice != null && thisDevice.TryGetValue(slot, out temp) && temp != null) {
                    finalList.Add(temp);
                }
            }
            
            // Devices lacking this slot contribute nothing, so the list can be empty;
            // _CreateFinalProfiles checks Count before indexing.
            return finalList.AsReadOnly();
        }

        /* Handles re-initializing the profiles when voltages, timing and similar settings change */
	    public void OnProposedValueChange(IParameterReader parameter) {
            IBindableXmpProfile profile = null;                        /* An empty profile to fill with either rating (Ignored) */
            XmpSelection desiredProfile = XmpSelection.None;           /* The profile to actually select */

            /* This event is *only* not-null when we have profiles associated. */
            if (m_profiles != null && m_usedParameters.Contains(parameter)) {

                /* Look up our profiles to see what's supported */
                if (m_profiles.TryGetValue(XmpSelection.A, out profile)) {
                    // B is considered only when an A profile exists and is not active.
                    if (profile.IsActive()) {   /* Profile A has priority */
                        desiredProfile = XmpSelection.A;
                    }
                    else if (m_profiles.TryGetValue(XmpSelection.B, out profile) && profile.IsActive()) {      /* If A fails, go to B */
                        desiredProfile = XmpSelection.B;
                    }
                }

                /* Don't use the currently selected profile if it isn't active */
                if (!m_currentProfile.SupportedValues.Contains(desiredProfile)) {
                    desiredProfile = XmpSelection.None;
                }

                /* If the selected profile has to change */
                if (desiredProfile != m_currentProfile.Value) {
                    // Value and ProposedValue are set together so the selection handler sees no
                    // pending difference.
                    m_currentProfile.Value = m_currentProfile.ProposedValue = desiredProfile;
                }
            }
        }

        /* Triggered when UnsupportedProfiles changes value */
        private void _OnAllowUnsupportedProfilesValuechange(IParameterReader<bool> sender, bool newValue) {
            /* Build the list of acceptible profiles */
            ReadOnlyCollection<XmpSelection> supList;
            List<XmpSelection> tempList = new List<XmpSelection>();

            IBindableXmpProfile profile = null;         /* Decalare up here to avoid constant reallocation of this variable inside the for loop. */

            /* None is always present */
            tempList.Add(XmpSelection.None);


            /* For each profile, check if we can show it */
            if (m_profiles != null) {

                /* If this is true, check if we can show that profile */
                if (m_profiles.TryGetValue(XmpSelection.A, out profile) ) {

                    /* If it has something bound, and it's new value is passed through or it's valid, switch tempList to it */
                    if (!profile.IsUnsupportedProfile || newValue) {
                        tempList.Add(XmpSelection.A);
                    }
                }

                /* If this is true, check if we can show that profile */
                if (m_profiles.TryGetValue(XmpSelection.B, out profile)) {

                    /* If it has something bound, and it's new value is passed through or it's valid, switch tempList to it */
                    if (!profile.IsUnsupportedProfile || newValue) {
                        tempList.Add(XmpSelection.B);
                    }
                }
            }

            /* Propogate the change to our UI*/
            supList = tempList.AsReadOnly();
            // Replacing the supported values can leave the current selection outside the list; the
            // call below moves it back to None if so.
            m_currentProfile.SupportedValues = supList;
            m_allowUnsupported.Value = newValue;
            // Every change, including the forced call made during initialization, is written back
            // to the registry.
            _SerializeAllowUnsupportedProfiles(newValue);

            this.OnProposedValueChange(null);  /* Signals updates took place, outside this class */
        }

        /* Triggered when the currentprofile parameter is changed */
        private void _OnSelectedProfileProposedValueChange(IParameterReader<XmpSelection> sender, XmpSelection newValue) {
            IBindableXmpProfile profile = null;
            bool settingValid = false;

            /* If the value is valid - Allow "none" or a supported setting*/
            if (newValue == XmpSelection.None) {					/* If the user selected the none option, set it not as valid, but as actively disabled */
                settingValid = true;
            }
            else if (m_currentProfile.SupportedValues.Contains(newValue) && m_profiles.TryGetValue(newValue, out profile)) {
                // Proposing the profile pushes its bound values to the parameters before the
                // selection is committed.
                profile.ProposeProfile();
                settingValid = true;
            }

            if (settingValid) {
                m_currentProfile.Value = newValue;
            }
            else {
                m_currentProfile.ProposedValue = sender.Value;   /* Revert changes */
            }
        }
    }
}
