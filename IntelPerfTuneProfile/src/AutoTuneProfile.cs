/*
 * Holds one auto-tune setup as nullable ProfileParameter fields and exposes them through explicit
 * implementations of the IAutoTuneInput group interfaces. A group is reported present when one key
 * field is non-null: the getter then returns this profile, otherwise null. Data comes in by two
 * paths: the interface CopyInputFrom methods hand the work to PerfTuneCopy, and the public
 * CopyInputFromEx overloads copy group by group with a ProfileSource, clearing a group's fields
 * when the source group is null. Clone copies every set field into a new profile, and LoadProfile
 * and SaveProfile round-trip the public fields through XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using System.Collections.ObjectModel;
using Intel.Utilities;

using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Profile {
    /// <summary>
    /// XmlSerializer matches the root element name and namespace against the file, so changing
    /// either makes existing profile files fail to load.
    /// </summary>
    [Serializable()]
    [XmlRoot("AutoTuneProfile", Namespace="urn:schemas-intel-com:Intel-PerfTuneProfile-AutoTuneProfile")]
    public class AutoTuneProfile :
            IAutoTuneInput, ICloneable,
            IAutoTuneInputAcoustics,
            IAutoTuneInputCaseFanOptions,
                IAutoTuneInputComponentCoolingOptions,
            IAutoTuneInputTarget,
            IAutoTuneInputTime,
            IAutoTuneInputVoltageLimits {

        #region IAutoTuneInputComponentCoolingOptions Members

        /// <summary>
        /// Stored as a serializable dictionary keyed by component; a null field means the
        /// component-cooling group is absent.
        /// </summary>
        public SerializableDictionaryTValueClass<CoolableComponents, ProfileParameter<CoolingTypes>> CoolingOptions;

        #endregion

        #region IAutoTuneInput Members

        /// <summary>
        /// Returns the stored field as is, so callers see null when no reboot setting was loaded or
        /// copied.
        /// </summary>
        IParameterInput<bool> IAutoTuneInput.AllowReboots {
            get { return AllowReboots; }
        }

        public ProfileParameter<bool> AllowReboots;

        /// <summary>
        /// Presence of the whole acoustics group hangs on AcousticLimit alone: PreviewNoise,
        /// NumCaseFans and CoolingOptions are not reachable through this path while AcousticLimit
        /// is null, even if they are set.
        /// </summary>
        IAutoTuneInputAcoustics IAutoTuneInput.Acoustics {
            get { return AcousticLimit == null ? null : this; }
        }

		public ProfileParameter<AcousticLimits> AcousticLimit;

		public ProfileParameter<bool> PreviewNoise;

        /// <summary>
        /// The voltage group is present only when SpecLimit is set; the other voltage members of
        /// that interface are not stored here.
        /// </summary>
        IAutoTuneInputVoltageLimits IAutoTuneInput.VoltageLimits {
            get { return SpecLimit == null ? null : this; }
        }

        IAutoTuneInputTime IAutoTuneInput.TuningTime {
            get { return TuningTime == null ? null : this; }
        }

        IAutoTuneInputTarget IAutoTuneInput.TuningTarget {
            get { return ApplicationTarget == null ? null : this; }
        }

        /// <summary>
        /// PerfTuneCopy does the copying with this profile as the target; the same pattern repeats
        /// in each group's CopyInputFrom.
        /// </summary>
        void IAutoTuneInput.CopyInputFrom(IAutoTuneInput settings, bool require_writable) {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        /// <summary>
        /// Requires a non-null settings, since AllowReboots is read from it first. AllowReboots is
        /// rebuilt from its Value without using prf_src, while every other group goes through the
        /// matching overload below, which clears that group's fields when the source returns null
        /// for it.
        /// </summary>
        public void CopyInputFromEx(IAutoTuneInput settings, ProfileSource prf_src) {

            if (settings.AllowReboots != null) {
                AllowReboots = new ProfileParameter<bool>(settings.AllowReboots.Value);
            } else { AllowReboots = null; }

            // Each call binds to an overload by the static type of the property, so the acoustics
            // overload in turn reaches the case-fan and component-cooling overloads.
            CopyInputFromEx(settings.Acoustics, prf_src);
            CopyInputFromEx(settings.TuningTarget, prf_src);
            CopyInputFromEx(settings.TuningTime, prf_src);
            CopyInputFromEx(settings.VoltageLimits, prf_src);

        }

        /// <summary>
        /// Starts from an empty profile and clones only the fields that are set, so a null field
        /// stays null in the copy and the same groups read as absent. A new field must be added
        /// here as well or it is dropped by Clone.
        /// </summary>
        public object Clone() {
            AutoTuneProfile cpy = new AutoTuneProfile();

            if (AcousticLimit != null) {
                cpy.AcousticLimit = (ProfileParameter<AcousticLimits>) AcousticLimit.Clone();
            }
            if (PreviewNoise != null) {
                cpy.PreviewNoise = (ProfileParameter<bool>) PreviewNoise.Clone();
            }
            if (AllowReboots != null) {
                cpy.AllowReboots = (ProfileParameter<bool>) AllowReboots.Clone();
            }
            if (ApplicationTarget != null) {
                cpy.ApplicationTarget = (ProfileParameter<ApplicationTargets>)ApplicationTarget.Clone();
            }

            if (CoolingOptions != null) {
                // Dictionaries have no Clone of their own, so CoolingOptions is rebuilt through
                // TypeHelperFunctions from the cloneable values.
                cpy.CoolingOptions = TypeHelperFunctions.CopyDictionaryCloneableValues
                    <SerializableDictionaryTValueClass<CoolableComponents, ProfileParameter<CoolingTypes>>, CoolableComponents, ProfileParameter<CoolingTypes>>
                    (CoolingOptions);
            }
            if (NumCaseFans != null) {
                cpy.NumCaseFans = (ProfileParameter<int>) NumCaseFans.Clone();
            }
            if (OptimizeCPU != null) {
                cpy.OptimizeCPU = (ProfileParameter<bool>) OptimizeCPU.Clone();
            }
            if (OptimizeMemory != null) {
                cpy.OptimizeMemory = (ProfileParameter<bool>) OptimizeMemory.Clone();
            }
            if (OptimizePCIE != null) {
                cpy.OptimizePCIE = (ProfileParameter<bool>) OptimizePCIE.Clone();
            }
            if (SpecLimit != null) {
                cpy.SpecLimit = (ProfileParameter<SpecLimits>)SpecLimit.Clone();
            }
            if (TuningTime != null) {
                cpy.TuningTime = (ProfileParameter<TimeSpan>)TuningTime.Clone();
            }

            return cpy;
        }

        #region IAutoTuneInputAcoustics Members

        IParameterInputDiscrete<AcousticLimits> IAutoTuneInputAcoustics.AcousticLimit {
            get { return AcousticLimit; }
        }

        IParameterInput<bool> IAutoTuneInputAcoustics.PreviewNoise {
			get { return PreviewNoise; }
		}

        /// <summary>
        /// Reached only when the acoustics group is present, and itself present only when
        /// NumCaseFans is set.
        /// </summary>
        IAutoTuneInputCaseFanOptions IAutoTuneInputAcoustics.CaseFans {
            get { return NumCaseFans == null ? null : this; }
        }

        IAutoTuneInputComponentCoolingOptions IAutoTuneInputAcoustics.ComponentCooling {
            get { return CoolingOptions == null ? null : this; }
        }

        /// <summary>
        /// Throws on every call; a stored profile has no noise preview to stop.
        /// </summary>
        void IAutoTuneInputAcoustics.StopFanNoisePreview() {
            throw new InvalidOperationException("The method is intentionally not implemented.");
        }

        void IAutoTuneInputAcoustics.CopyInputFrom(IAutoTuneInputAcoustics settings, bool require_writable) {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        /// <summary>
        /// A null source clears the two acoustics fields and both nested groups as well, matching
        /// how the Acoustics getter hides them behind AcousticLimit.
        /// </summary>
        public void CopyInputFromEx(IAutoTuneInputAcoustics settings, ProfileSource prf_src) {
            if (settings == null) {
                AcousticLimit = null; PreviewNoise = null; NumCaseFans = null; CoolingOptions = null;
                return;
            }
            // The field is passed by ref so the helper can assign or replace the reference held
            // here.
            ProfileParameter<AcousticLimits>.CopyValueFrom(ref AcousticLimit, settings.AcousticLimit, prf_src);

			ProfileParameter<bool>.CopyValueFrom(ref PreviewNoise, settings.PreviewNoise, prf_src);

            // The nested groups follow only after the acoustics fields, and each clears its own
            // field when the source reports that group absent.
            CopyInputFromEx(settings.CaseFans, prf_src);
            CopyInputFromEx(settings.ComponentCooling, prf_src);
        }

        #region IAutoTuneInputCaseFanOptions Members

        IParameterInputContinuousNumeric<int> IAutoTuneInputCaseFanOptions.NumCaseFans {
            get { return NumCaseFans; }
        }

        void IAutoTuneInputCaseFanOptions.CopyInputFrom(IAutoTuneInputCaseFanOptions settings, bool require_writable) {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        public void CopyInputFromEx(IAutoTuneInputCaseFanOptions settings, ProfileSource prf_src) {
            if (settings == null) { NumCaseFans = null; return; }
            ProfileParameter<int>.CopyValueFrom(ref NumCaseFans, settings.NumCaseFans, prf_src);
        }

        public ProfileParameter<int> NumCaseFans;

        #region IAutoTuneInputComponentCoolingOptions Members

                /// <summary>
                /// Builds a dictionary typed by the input interface from CoolingOptions on each
                /// read; to change a component's setting use SetCoolingType, which writes
                /// CoolingOptions itself.
                /// </summary>
                IDictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>> IAutoTuneInputComponentCoolingOptions.CoolingOptions {
            get { return TypeHelperFunctions.CopyDictionaryByRef<Dictionary<CoolableComponents, IParameterInputDiscrete<CoolingTypes>>, CoolableComponents, IParameterInputDiscrete<CoolingTypes>, 
                ProfileParameter<CoolingTypes>>(CoolingOptions); }
        }

        /// <summary>
        /// Creates the dictionary on first use, which also makes the component-cooling group
        /// present. Calling it twice for the same component leaves one entry holding a new
        /// parameter with the second type.
        /// </summary>
        void IAutoTuneInputComponentCoolingOptions.SetCoolingType(CoolableComponents component, CoolingTypes type) {
            if (CoolingOptions == null) {
                CoolingOptions = new SerializableDictionaryTValueClass<CoolableComponents, ProfileParameter<CoolingTypes>>();
            }
            // Add throws on an existing key, so the key is checked first and the indexer replaces
            // the entry instead.
            if (!CoolingOptions.ContainsKey(component)) {
                CoolingOptions.Add(component, new ProfileParameter<CoolingTypes>(type));
            } else {
                CoolingOptions[component] = new ProfileParameter<CoolingTypes>(type);
            }
        }

        /// <summary>
        /// Returns a snapshot of the keys in a new read-only list. The cast exposes Keys through
        /// IDictionary; CoolingOptions must be non-null, which holds when this is reached through
        /// ComponentCooling.
        /// </summary>
        ReadOnlyCollection<CoolableComponents> IAutoTuneInputComponentCoolingOptions.SupportedComponents {
            get { return new List<CoolableComponents>(((IDictionary<CoolableComponents, ProfileParameter<CoolingTypes>>)CoolingOptions).Keys).AsReadOnly(); }
        }

        void IAutoTuneInputComponentCoolingOptions.CopyInputFrom(IAutoTuneInputComponentCoolingOptions settings, bool require_writable) {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        public void CopyInputFromEx(IAutoTuneInputComponentCoolingOptions settings, ProfileSource prf_src) {
            if (settings == null) { CoolingOptions = null; return; }
            // Uses the dictionary form of CopyValueFrom, passing the whole field by ref.
            ProfileParameter<CoolingTypes>.CopyValueFrom(ref CoolingOptions, settings.CoolingOptions, prf_src);
        }

        #region IAutoTuneInputTarget Members

        IParameterInputDiscrete<ApplicationTargets> IAutoTuneInputTarget.ApplicationTarget {
            get { return ApplicationTarget; }
        }

        IParameterInput<bool> IAutoTuneInputTarget.OptimizeCPU {
            get { return OptimizeCPU; }
        }

        IParameterInput<bool> IAutoTuneInputTarget.OptimizeMemory {
            get { return OptimizeMemory; }
        }

        IParameterInput<bool> IAutoTuneInputTarget.OptimizePCIE {
            get { return OptimizePCIE; }
        }

        void IAutoTuneInputTarget.CopyInputFrom(IAutoTuneInputTarget settings, bool require_writable) {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        /// <summary>
        /// A null source clears the target and all three optimize flags together.
        /// </summary>
        public void CopyInputFromEx(IAutoTuneInputTarget settings, ProfileSource prf_src) {
            if (settings == null) {
                ApplicationTarget = null; OptimizeCPU = null; OptimizeMemory = null; OptimizePCIE = null;
                return;
            }
            ProfileParameter<ApplicationTargets>.CopyValueFrom(ref ApplicationTarget, settings.ApplicationTarget, prf_src);
            ProfileParameter<bool>.CopyValueFrom(ref OptimizeCPU, settings.OptimizeCPU, prf_src);
            ProfileParameter<bool>.CopyValueFrom(ref OptimizeMemory, settings.OptimizeMemory, prf_src);
            ProfileParameter<bool>.CopyValueFrom(ref OptimizePCIE, settings.OptimizePCIE, prf_src);
        }

        public ProfileParameter<ApplicationTargets> ApplicationTarget;

        public ProfileParameter<bool> OptimizeCPU;

        public ProfileParameter<bool> OptimizeMemory;

        public ProfileParameter<bool> OptimizePCIE;

        #region IAutoTuneInputTime Members

        IParameterInputDiscrete<TimeSpan> IAutoTuneInputTime.TuningTime {
            get { return TuningTime; }
        }

        /// <summary>
        /// Tuning stages are not stored in a profile; reading them always throws.
        /// </summary>
        ReadOnlyCollection<TuningStageInfo> IAutoTuneInputTime.TuningStages {
            get { throw new InvalidOperationException("The property is intentionally not implemented."); }
        }

        IParameterReader<int> IAutoTuneInputTime.NumSelectedTuningStages {
            get { throw new InvalidOperationException("The property is intentionally not implemented."); }
        }

        /// <summary>
        /// Subscribing or unsubscribing throws, so callers must not attach handlers through a
        /// profile.
        /// </summary>
        event DelegatePropertyChanged<IAutoTuneInputTime, System.Collections.ObjectModel.ReadOnlyCollection<TuningStageInfo>> IAutoTuneInputTime.OnTuningStagesChanged {
            add { throw new InvalidOperationException("The event is intentionally not implemented."); }
            remove { throw new InvalidOperationException("The event is intentionally not implemented."); }
        }

        void IAutoTuneInputTime.CopyInputFrom(IAutoTuneInputTime settings, bool require_writable) {
            PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        public void CopyInputFromEx(IAutoTuneInputTime settings, ProfileSource prf_src) {
            if (settings == null) { TuningTime = null; return; }
            ProfileParameter<TimeSpan>.CopyValueFrom(ref TuningTime, settings.TuningTime, prf_src);
        }

        public ProfileParameter<TimeSpan> TuningTime;

        #region IAutoTuneInputVoltageLimits Members

        IParameterInputDiscrete<SpecLimits> IAutoTuneInputVoltageLimits.SpecLimit {
            get { return SpecLimit; }
        }

		/// <summary>
		/// Only SpecLimit is kept for voltages; every voltage reader below throws.
		/// </summary>
		IDictionary<ConfigurableVoltages, IParameterReader<float>> IAutoTuneInputVoltageLimits.MaxVoltages {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IDictionary<ConfigurableVoltages, IParameterReader<float>> IAutoTuneInputVoltageLimits.NormalVoltages {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.MaxVoltageCPU {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.NormalVoltageCPU {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.MaxVoltageMemory {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.NormalVoltageMemory {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.MaxVoltageFSB {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.NormalVoltageFSB {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.MaxVoltageMCH {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

		IParameterReader<float> IAutoTuneInputVoltageLimits.NormalVoltageMCH {
			get { throw new InvalidOperationException("The property is intentionally not implemented."); }
		}

        /// <summary>
        /// Requires a non-null settings. SpecLimit is set straight from the source Value before
        /// PerfTuneCopy runs; when the source SpecLimit is null the current one is kept, unlike
        /// CopyInputFromEx, which clears it.
        /// </summary>
        void IAutoTuneInputVoltageLimits.CopyInputFrom(IAutoTuneInputVoltageLimits settings, bool require_writable) {
			if (settings.SpecLimit != null) {
				SpecLimit = new ProfileParameter<SpecLimits>(settings.SpecLimit.Value);
			}
			PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
        }

        #endregion

        /// <summary>
        /// A null source clears SpecLimit, which also makes the VoltageLimits getter return null.
        /// </summary>
        public void CopyInputFromEx(IAutoTuneInputVoltageLimits settings, ProfileSource prf_src) {
            if (settings == null) { SpecLimit = null; return; }
            ProfileParameter<SpecLimits>.CopyValueFrom(ref SpecLimit, settings.SpecLimit, prf_src);
        }

        public ProfileParameter<SpecLimits> SpecLimit;

        #region Load & Save to file Members

        /// <summary>
        /// Deserializes the file into a new profile; elements missing from the file leave their
        /// fields null, so those groups read as absent.
        /// </summary>
        public static AutoTuneProfile LoadProfile(string file_name) {
            AutoTuneProfile result;
            System.IO.Stream s = System.IO.File.OpenRead(file_name);
            XmlSerializer serializer = new XmlSerializer(typeof(AutoTuneProfile));
            XmlReaderSettings reader_settings = new XmlReaderSettings();
            // A document carrying a DOCTYPE is rejected with an XmlException instead of being
            // processed.
            reader_settings.DtdProcessing = DtdProcessing.Prohibit;
            // With no resolver, no external resources referenced by the document are fetched.
            reader_settings.XmlResolver = null;
            result = (AutoTuneProfile)serializer.Deserialize(XmlReader.Create(s, reader_settings));
            s.Close();
            return result;
        }

        /// <summary>
        /// File.Create replaces any existing file. XmlSerializer writes the public fields and
        /// leaves out null ones, so groups that are absent now stay absent after LoadProfile.
        /// </summary>
        public static void SaveProfile(AutoTuneProfile profile, string file_name) {
            System.IO.Stream s = System.IO.File.Create(file_name);
            XmlSerializer serializer = new XmlSerializer(typeof(AutoTuneProfile));
            serializer.Serialize(s, profile);
            s.Close();
        }

        #endregion
    }

    /// <summary>
    /// Only two distinct values exist; the aliases share their underlying values, so a comparison
    /// or switch cannot tell, for example, Actual from InternalFile.
    /// </summary>
    public enum ProfileSource {
        ActiveState, ProposedState,
        // The names the callers pass: the applied values (also of a state-at-boot copy or of the
        // running session), or the values proposed for the next apply.
        Value = ActiveState, Actual = ActiveState, CurrentSession = ActiveState, InternalFile = ActiveState,
        /// <summary>
        /// Both names equal ProposedState, so the proposed values are what callers get whichever of
        /// the two they pass.
        /// </summary>
        CurrentDefault = ProposedState, PerfTuneRsvDll = ProposedState
    }
}
