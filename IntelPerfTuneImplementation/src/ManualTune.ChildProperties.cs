/*
 * Exposes a tuning object's feature sections, registers its tuning parameters and keeps
 * per-parameter bookkeeping: reboot requirement, default, boot value, last committed value and
 * inactive state. Parameters added through AddParameterAsRequiresReboot or
 * AddParameterAsNoRebootRequired get change moderators that route value and proposed-value changes
 * into _UpdateDirtyFlags. _UpdateDirtyFlags rebuilds the aggregate m_DirtyFlags from every
 * registered parameter and raises OnDirtyFlagsChanged when the result differs. The m_ParameterInfo
 * table is shared by most members here and is guarded by the m_LockRW reader/writer lock.
 * EnableFeature for ManualTuneFeatures must be called before the instance is initialized, and
 * dirty flags are computed only once m_IsInitialized is set.
 */
using System;
using System.Collections.Generic;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.Utilities;
using Intel.PerfTune.Profile;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;

namespace Intel.PerfTune.Implementation
{
    internal partial class ManualTune : IManualTune, IManualTuneInput, IManualTuneInputProperties, IManualTuneReader,
        IManualTuneSummary, IManualTuneReaderSummary,
        IManualTuneBus, IManualTuneInputBus, IManualTuneReaderBus,
        IManualTuneMemoryBasics, IManualTuneInputMemoryBasics, IManualTuneReaderMemoryBasics,
        IManualTuneMemoryTiming, IManualTuneInputMemoryTiming, IManualTuneReaderMemoryTiming,
        IManualTuneProcessor, IManualTuneInputProcessor, IManualTuneReaderProcessor,
        IManualTuneThermals, IManualTuneInputThermals, IManualTuneReaderThermals,
        IManualTuneThermalsQst, IManualTuneThermalsInputQst, IManualTuneThermalsReaderQst,
        IManualTuneThermalsHeceta, IManualTuneThermalsInputHeceta, IManualTuneThermalsReaderHeceta,
        IManualTuneThermalsManualDutyCycle, IManualTuneProperty, IManualTuneThermalsInputManualDutyCycle,
        IManualTuneInputProperty, IManualTuneReaderProperty, IManualTuneThermalsReaderManualDutyCycle,
        ICloneable, IDisposable
    {
        #region Children Propertys

        /// <summary>
        /// The full-control section views are this same object seen through a narrower interface.
        /// Every one except Summary returns null when its feature was disabled through
        /// EnableFeature, so callers must check for null.
        /// </summary>
        IManualTuneSummary IManualTune.Summary // Do not make this property public, IManualTune.Summary is public in both full control and input.
        {
            get { return this; }
        }
        IManualTuneProcessor IManualTune.Processor // Do not make this property public, IManualTune.Processor is public in both full control and input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.Processor] ? null : this; }
        }
        IManualTuneMemoryBasics IManualTune.MemoryBasics // Do not make this property public, IManualTune.MemoryBasics is public in both full control and input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.MemoryBasics] ? null : this; }
        }
        IManualTuneMemoryTiming IManualTune.MemoryTiming // Do not make this property public, IManualTune.MemoryTiming is public in both full control and input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.MemoryTiming] ? null : this; }
        }
        IManualTuneBus IManualTune.Bus // Do not make this property public, IManualTune.Bus is public in both full control and input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.Bus] ? null : this; }
        }
        IManualTuneThermals IManualTune.Thermals // Do not make this property public, IManualTune.Thermals is public in both full control and input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.Thermals] ? null : this; }
        }

        /// <summary>
        /// Unlike the sections above, this returns the separate _XmpSupport object rather than
        /// this, and it is still suppressed to null when the feature is disabled.
        /// </summary>
        IXmp IManualTune.XmpSupport
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.XmpSupport] ? null : _XmpSupport; }
        }

        IManualTunePowerEvents IManualTune.PowerEventSwitching
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.PowerEventSwitching] ? null : _PowerEventSwitching; }
        }

        IPropCollectionInternal IManualTune.Properties
        {
            get { return m_properties; }
        }

        #endregion

        /// <summary>
        /// Stores the inverse of enable in m_DisabledFeatures. The section getters read this table
        /// on every call, so it must be settled before initialization, after which this method
        /// throws.
        /// </summary>
        IManualTune IManualTune.EnableFeature(ManualTuneFeatures feature, bool enable)
        {
            if (m_IsInitialized)
                throw new InvalidOperationException("This method cannot be called after the instance has been initialized.");
            m_DisabledFeatures[feature] = !enable;
            return this;
        }
        bool IManualTune.IsEnabled(ManualTuneFeatures feature)
        { return !m_DisabledFeatures[feature]; }

        /// <summary>
        /// Unlike the ManualTuneFeatures overload, this has no initialization check and may change
        /// summary support at any time. It stores enable directly rather than inverted.
        /// </summary>
        IManualTune IManualTune.EnableFeature(SummaryFeatures feature, bool enable)
        {
            m_SupportedSummaryInfo[feature] = enable;
            return this;
        }

        /// <summary>
        /// This returns the stored flag as EnableFeature stored it, so enabling a summary feature
        /// makes IsEnabled report true.
        /// </summary>
        bool IManualTune.IsEnabled(SummaryFeatures feature)
        { return m_SupportedSummaryInfo[feature]; }

        #region RequiresReboot

        /// <summary>
        /// Takes a snapshot under the reader lock of every registered parameter whose bookkeeping
        /// says a reboot is needed. The list is built fresh on each read, so later registrations do
        /// not change a collection already returned.
        /// </summary>
        ReadOnlyCollection<IParameter> IManualTune.RequiresReboot
        {
            get
            {
                // Acquired before the try, so the finally only releases a lock that was actually
                // taken.
                AcquireReaderLock(int.MaxValue);
                List<IParameter> requires_reboot = new List<IParameter>(m_ParameterInfo.Count);
                try
                {
                    foreach (IParameter parameter in m_ParameterInfo.Keys)
                    {
                        if (m_ParameterInfo[parameter].RequiresReboot)
                            requires_reboot.Add(parameter);
                    }
                }
                finally
                { ReleaseReaderLock(); }
                return requires_reboot.AsReadOnly();
            }
        } 

        #endregion 

        /// <summary>
        /// Registers a writable parameter and creates two moderators for it. The first raises only
        /// the caller's handler, and only for proposed-value changes. The second feeds both value
        /// and proposed-value changes into dirty-flag recomputation. The moderation interval is
        /// passed to both unchanged.
        /// </summary>
        void _AddParameter<T>(IParameter<T> parameter, bool requires_reboot, float moderation_interval_ms, DelegatePropertyChanged<IParameterReader<T>, T> event_handler) // Cannot be thread safe because delegate event handler can execute in main or moderation thread.
            where T : IComparable
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                // Each parameter may be registered once. A second call fails and reports the
                // reboot flag it was first registered with, whether it came from here or from
                // AddSummaryInfo.
                if (m_ParameterInfo.ContainsKey(parameter))
                    throw new ArgumentException("Parameter is already marked with RequiresReboot=" + m_ParameterInfo[parameter].RequiresReboot.ToString(), "Parameter");

                ParameterProposedValueChangedModerator<T> notify_change = new ParameterProposedValueChangedModerator<T>(parameter, moderation_interval_ms);
                if (event_handler != null)
                    notify_change.OnProposedValueChangedModerated += event_handler;

                ParameterProposedValueChangedModerator<T> wrapper_notify_change_fc = new ParameterProposedValueChangedModerator<T>(parameter, moderation_interval_ms);
                wrapper_notify_change_fc.OnProposedValueChangedModerated += _Parameter_OnProposedValueChanged;
                wrapper_notify_change_fc.OnValueChangedModerated += _Parameter_OnValueChanged;
                // The same _ParameterInfo instance is attached to the parameter and stored in
                // m_ParameterInfo, so edits through either reference are seen by both.
                // DerivedNonInput is false here, so the parameter can count toward dirty flags.
                parameter.FullControlUserObject = new _ParameterInfo(parameter, requires_reboot, false, notify_change, wrapper_notify_change_fc, null);
                m_ParameterInfo.Add(parameter, (_ParameterInfo)parameter.FullControlUserObject);
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// Recomputes m_DirtyFlags from scratch over all registered parameters. The parameter
        /// argument only adds its values to the log line and may be null. The change event is
        /// raised after the writer lock is released, and the log entry is written whether or not
        /// anything changed.
        /// </summary>
        void _UpdateDirtyFlags(IParameter parameter) // Use _ prefix so both derived classes can call it, but consumers cannot.
        {
            DirtyFlags? new_dirty = null;
            DirtyFlags old;
            _ParameterInfo pi = null;
            AcquireWriterLock(int.MaxValue);
            if (parameter != null)
                pi = m_ParameterInfo[parameter];
            StringBuilder debug = new StringBuilder();
            // Snapshot of the triggering parameter for the log. Placeholders mark a null parameter
            // (null_rpb) or missing bookkeeping (null_pi), so a null argument still gives a
            // readable line.
            debug.AppendFormat("DirtyFlags (rbp.Value={0} rbp.ProposedValue={1} pi.LastCommitted={2} pi.DefaultValue={3} pi.ValueAtBoot={4} pi.RequiresReboot={5} pi.DerivedNonInput={6}) ",
                    parameter != null ? (parameter.Value != null ? parameter.Value.ToString() : "null") : "null_rpb",
                    parameter != null ? (parameter.ProposedValue != null ? parameter.ProposedValue.ToString() : "null") : "null_rpb",
                    pi != null ? (pi.LastCommitted != null ? pi.LastCommitted.ToString() : "null") : "null_pi",
                    pi != null ? (pi.DefaultValue != null ? pi.DefaultValue.ToString() : "null") : "null_pi",
                    pi != null ? (pi.ValueAtBoot != null ? pi.ValueAtBoot.ToString() : "null") : "null_pi",
                    pi != null ? pi.RequiresReboot.ToString() : "null_pi",
                    pi != null ? pi.DerivedNonInput.ToString() : "null_pi");
            try
            {
                old = m_DirtyFlags;
                // Before initialization, new_dirty stays null, so no flags are changed and no
                // event is raised; only the log line is written.
                if (m_IsInitialized)
                {
                    // Reset before the loop because flags are only ever ORed in. A flag that no
                    // parameter sets any longer is dropped here.
                    m_DirtyFlags = 0;
                    foreach (IParameter p in m_ParameterInfo.Keys)
                    {
                        pi = m_ParameterInfo[p];
                        // Each pair of values is first converted to the parameter's DataType and
                        // then compared. The six booleans cover every pairing of current value,
                        // proposed value, last committed value and boot value.
                        bool differs_from_boot = ((TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.Value), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.ValueAtBoot)) != 0));
                        bool value_differs_from_proposed = ((TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.Value), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.ProposedValue)) != 0));
                        bool value_differs_from_last_committed = ((TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.Value), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.LastCommitted)) != 0));
                        bool proposed_differs_from_boot = (TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.ProposedValue), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.ValueAtBoot)) != 0);
                        bool proposed_differs_from_last_committed = ((TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.ProposedValue), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.LastCommitted)) != 0));
                        bool committed_differs_from_boot = ((TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.LastCommitted), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.ValueAtBoot)) != 0));

                        // Only user-editable parameters count. Entries from AddSummaryInfo
                        // (DerivedNonInput true) and parameters that are not writable, for example
                        // after DeactivateParameter or SetToReadOnly, are skipped entirely.
                        bool is_user_input = !pi.DerivedNonInput && p.IsValueWritable;
                        if (is_user_input)
                        {
                            bool proposed_differs_from_default_write = ((TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.ProposedValue), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.DefaultValue)) != 0));
                            bool value_differs_from_default_write = ((TypeHelperFunctions.CompareNumericIComparable(p.DataType, TypeHelperFunctions.ConvertNumericIComparable(p.DataType, p.Value), TypeHelperFunctions.ConvertNumericIComparable(p.DataType, pi.DefaultValue)) != 0));
                            // Default comparisons apply only to user input. A proposed value off
                            // its default sets AtLeastOneParameterHasNonDefaultValue; a current
                            // value off its default sets AtLeastOneValueIsOverridden.
                            if (proposed_differs_from_default_write)
                                m_DirtyFlags |= DirtyFlags.AtLeastOneParameterHasNonDefaultValue;
                            if (value_differs_from_default_write)
                                m_DirtyFlags |= DirtyFlags.AtLeastOneValueIsOverridden;
                            // Proposed versus boot sets AtLeastOneValueIsDirty, and current versus
                            // boot sets AtLeastOneProposedValueIsOverridden. The names are crossed
                            // relative to the comparisons, so keep these pairings as written when
                            // changing them.
                            if (proposed_differs_from_boot)
                                m_DirtyFlags |= DirtyFlags.AtLeastOneValueIsDirty;
                            if (differs_from_boot)
                                m_DirtyFlags |= DirtyFlags.AtLeastOneProposedValueIsOverridden;

                            // Any mismatch among value, proposed, committed and boot marks the
                            // whole set dirty. For example, value 100, proposed 100, committed 100
                            // and boot 90 still sets AtLeastOneIsDirty through differs_from_boot.
                            if (differs_from_boot || value_differs_from_proposed || value_differs_from_last_committed ||
                                proposed_differs_from_boot || proposed_differs_from_last_committed || committed_differs_from_boot)
                                m_DirtyFlags |= DirtyFlags.AtLeastOneIsDirty;

                            // Reboot-required example: boot 100, committed 100, value 100,
                            // proposed 120. Only proposed_differs_from_last_committed holds among
                            // these tests, so only DirtyHotRestorable_NeedsReboot is added.
                            if (pi.RequiresReboot)
                            {
                                // Current value equals what was committed but not the boot value,
                                // so the committed change took effect without a reboot and is
                                // marked hot-restorable.
                                if (value_differs_from_last_committed == false && differs_from_boot)
                                {
                                    m_DirtyFlags |= DirtyFlags.DirtyHotRestorable;
                                }
                                // Committed differs from boot, proposed equals committed but the
                                // current value differs from both. The proposal is already
                                // committed but not live yet, and that also counts as
                                // hot-restorable.
                                if (committed_differs_from_boot && proposed_differs_from_last_committed == false && proposed_differs_from_boot && value_differs_from_proposed)
                                {
                                    m_DirtyFlags |= DirtyFlags.DirtyHotRestorable;
                                }
                                if (proposed_differs_from_last_committed)
                                {
                                    m_DirtyFlags |= DirtyFlags.DirtyHotRestorable_NeedsReboot;
                                }
                            }
                            else
                            {
                                // No-reboot example: value 100, proposed 120, committed 100. This
                                // sets DirtyNoReboot, and the next test also adds
                                // DirtyHotRestorable_NeedsReboot because proposed differs from
                                // committed.
                                if (value_differs_from_proposed == true)
                                {
                                    m_DirtyFlags |= DirtyFlags.DirtyNoReboot;
                                }
                                if (proposed_differs_from_last_committed == true)
                                {
                                    m_DirtyFlags |= DirtyFlags.DirtyHotRestorable_NeedsReboot;
                                }
                            }
                        }
                    }
                    new_dirty = m_DirtyFlags;
                }
            }
            finally
            { ReleaseWriterLock(); }
            // The event fires only when initialized and the recomputed flags differ from those
            // before the call, so repeated recomputation with no net change stays silent.
            if (new_dirty != null && old != new_dirty.Value)
            {
                debug.AppendFormat(": [{0}] ==> [{1}]", old, new_dirty);
                if (OnDirtyFlagsChanged != null)
                    OnDirtyFlagsChanged(this, new_dirty.Value);
            }
            ExceptionHandling.Log(EventLogEntryType.Information, debug.ToString());
        }

        /// <summary>
        /// Both handlers ignore new_value and the concrete type T. They only cast the sender back
        /// to IParameter so its values appear in the log before the full recomputation.
        /// </summary>
        void _Parameter_OnValueChanged<T>(IParameterReader<T> sender, T new_value) // Cannot be thread safe because delegate in base class could call this and we don't know the threading there.
            where T : IComparable
        {
            _UpdateDirtyFlags((IParameter)sender);
        }

        void _Parameter_OnProposedValueChanged<T>(IParameterReader<T> sender, T new_value) // Cannot be thread safe because delegate in base class could call this and we don't know the threading there.
            where T : IComparable
        {
            _UpdateDirtyFlags((IParameter)sender);
        }

        /// <summary>
        /// Thin wrappers that fix the reboot flag passed to _AddParameter, so duplicate checks and
        /// moderator wiring are shared by both.
        /// </summary>
        void IManualTune.AddParameterAsRequiresReboot<T>(IParameter<T> parameter, float moderation_interval_ms, DelegatePropertyChanged<IParameterReader<T>, T> event_handler)
        {
            _AddParameter<T>(parameter, true, moderation_interval_ms, event_handler);
        }

        void IManualTune.AddParameterAsNoRebootRequired<T>(IParameter<T> parameter, float moderation_interval_ms, DelegatePropertyChanged<IParameterReader<T>, T> event_handler)
        {
            _AddParameter<T>(parameter, false, moderation_interval_ms, event_handler);
        }

        /// <summary>
        /// Expects the parameter to be registered already. Dirty flags are not recomputed here, so
        /// a new default takes effect on the next recomputation.
        /// </summary>
        void IManualTune.SetParameterDefault(IParameter parameter, IComparable default_value)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                m_ParameterInfo[parameter].DefaultValue = default_value;
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// Like SetParameterDefault, this only records the boot value. Dirty flags change on the
        /// next recomputation, and CloneAsStateAtBoot reads this value.
        /// </summary>
        void IManualTune.SetParameterValueAtBoot(IParameter parameter, IComparable value_at_boot)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                m_ParameterInfo[parameter].ValueAtBoot = value_at_boot;
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// Builds a clone and moves each discrete parameter's Value to its recorded boot value.
        /// Parameters with other constraint types keep whatever values Clone gave them.
        /// </summary>
        IManualTune IManualTune.CloneAsStateAtBoot()
        {
            ManualTune clone_at_boot = (ManualTune)this.Clone();
            foreach (IParameter parameter in clone_at_boot.m_ParameterInfo.Keys)
            {
                if (parameter.ConstraintType == ParameterConstraintTypes.Discrete)
                {
                    IParameterDiscrete discrete = (IParameterDiscrete)parameter;
                    // When the boot value is not among the supported values, the supported-value
                    // list is cleared to null before the boot value is assigned.
                    if (discrete.SupportedValues.Contains(clone_at_boot.m_ParameterInfo[parameter].ValueAtBoot) == false)
                        discrete.SupportedValues = null;
                    parameter.Value = clone_at_boot.m_ParameterInfo[parameter].ValueAtBoot;
                }
            }
            return clone_at_boot;
        }

        /// <summary>
        /// Registers a read-only summary entry with DerivedNonInput true and no moderators, so it
        /// never contributes to dirty flags or raises change events. Unlike _AddParameter, an
        /// already registered parameter is left as is without an error.
        /// </summary>
        void IManualTune.AddSummaryInfo<T>(IParameter<T> parameter, bool requires_reboot)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                if (m_ParameterInfo.ContainsKey(parameter) == false)
                    m_ParameterInfo.Add(parameter, new _ParameterInfo(parameter, requires_reboot, true, null, null, null));
            }
            finally
            { ReleaseWriterLock(); }
        }

        bool IManualTune.IsInitialized
        { get { return m_IsInitialized; } }

        /// <summary>
        /// Records the inactive state, then refreshes the parameter's writability under the same
        /// writer lock. Because inactive parameters are excluded from dirty flags only through
        /// IsValueWritable, the order of these two steps matters.
        /// </summary>
        void IManualTune.DeactivateParameter(IParameter parameter, bool is_inactive)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                _ParameterInfo pi = m_ParameterInfo[parameter];
                pi.InActive = is_inactive;
                _UpdateParameterIsValueWritable(parameter);
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// Snapshot under the reader lock of parameters currently marked inactive. The result is a
        /// new list on every read.
        /// </summary>
        ReadOnlyCollection<IParameter> IManualTune.InactiveParameters
        {
            get
            {
                List<IParameter> inactive_parameters = new List<IParameter>();

                AcquireReaderLock(int.MaxValue);
                try
                {
                    foreach (IParameter p in m_ParameterInfo.Keys)
                    {
                        if (m_ParameterInfo[p].InActive)
                            inactive_parameters.Add(p);
                    }
                }
                finally
                { ReleaseReaderLock(); }
                return inactive_parameters.AsReadOnly();
            }
        }

        /// <summary>
        /// Compares using the runtime type of the stored committed value. The value is updated and
        /// flags recomputed only on an actual change, so passing the same value twice raises no
        /// event.
        /// </summary>
        void IManualTune.UpdateCommittedValue(IParameter parameter, IComparable value)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                IComparable last_committed = m_ParameterInfo[parameter].LastCommitted;
                if (TypeHelperFunctions.CompareNumericIComparable(last_committed.GetType(), last_committed, value) != 0)
                {
                    m_ParameterInfo[parameter].LastCommitted = value;
                    // Calls _UpdateDirtyFlags while this method's writer lock is still held. That
                    // relies on the lock being re-entrant for the same thread, and
                    // OnDirtyFlagsChanged then runs before this outer lock is released.
                    _UpdateDirtyFlags(parameter);
                }
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// Read-only view over the same m_properties collection that IManualTune.Properties
        /// returns.
        /// </summary>
        IPropertiesCollection IManualTuneReader.Properties
        {
            get { return m_properties; }
        }

        #region Children Propertys

        /// <summary>
        /// The reader section views mirror the full-control ones above. They use the same
        /// m_DisabledFeatures checks and return null for disabled sections, so both views agree
        /// about which sections exist.
        /// </summary>
        IManualTuneReaderSummary IManualTuneReader.Summary // Do not make this property public, IManualTuneInput.Summary is public in both input and input.
        {
            get { return this; }
        }

        IManualTuneReaderProcessor IManualTuneReader.Processor // Do not make this property public, IManualTuneInput.Processor is public in both Input and Input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.Processor] ? null : this; }
        }

        IManualTuneReaderMemoryBasics IManualTuneReader.MemoryBasics // Do not make this property public, IManualTuneInput.MemoryBasics is public in both Input and Input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.MemoryBasics] ? null : this; }
        }

        IManualTuneReaderMemoryTiming IManualTuneReader.MemoryTiming // Do not make this property public, IManualTuneInput.MemoryTiming is public in both Input and Input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.MemoryTiming] ? null : this; }
        }

        IManualTuneReaderBus IManualTuneReader.Bus // Do not make this property public, IManualTuneInput.Bus is public in both Input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.Bus] ? null : this; }
        }

        IManualTuneReaderThermals IManualTuneReader.Thermals // Do not make this property public, IManualTuneInput.Thermals is public in both Input and Input.
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.Thermals] ? null : this; }
        }

        IXmpReader IManualTuneReader.XmpSupport
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.XmpSupport] ? null : _XmpSupport; }
        }

        IManualTuneReaderPowerEvents IManualTuneReader.PowerEventSwitching
        {
            get { return m_DisabledFeatures[ManualTuneFeatures.PowerEventSwitching] ? null : _PowerEventSwitching; }
        }
        #endregion

        /// <summary>
        /// Walks m_CloneableInterfaces and applies read-only state by entry kind. Single parameters
        /// get IsValueWritable set directly, and each listed child controller or Heceta zone
        /// receives SetToReadOnly. Entries of any other type are left untouched.
        /// </summary>
        void IManualTuneProperty.SetToReadOnly(bool is_read_only)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                foreach (Enum e in m_CloneableInterfaces.Keys)
                {
                    IParameter p_input;
                    // Writability is the inverse of is_read_only. Making parameters read-only also
                    // removes them from dirty-flag counting, because only writable parameters
                    // count as user input.
                    if ((p_input = m_CloneableInterfaces[e] as IParameter) != null)
                        p_input.IsValueWritable = !is_read_only;
                    else if (m_CloneableInterfaces[e] is List<IManualTuneThermalsQstFanController>)
                    {
                        List<IManualTuneThermalsQstFanController> list = (List<IManualTuneThermalsQstFanController>)(m_CloneableInterfaces[e]);
                        foreach (IManualTuneThermalsQstFanController temp in list)
                            temp.SetToReadOnly(is_read_only);
                    }
                    else if (m_CloneableInterfaces[e] is List<IManualTuneThermalsQstTempResponseUnit>)
                    {
                        List<IManualTuneThermalsQstTempResponseUnit> list = (List<IManualTuneThermalsQstTempResponseUnit>)(m_CloneableInterfaces[e]);
                        foreach (IManualTuneThermalsQstTempResponseUnit temp in list)
                            temp.SetToReadOnly(is_read_only);
                    }
                    else if (m_CloneableInterfaces[e] is Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone>)
                    {
                        Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone> list = (Dictionary<TempUsagesSensors, IManualTuneThermalsHecetaZone>)(m_CloneableInterfaces[e]);
                        foreach (TempUsagesSensors key in list.Keys)
                            (list[key]).SetToReadOnly(is_read_only);
                    }
                    else if (m_CloneableInterfaces[e] is List<IManualTuneThermalsHecetaFanController>)
                    {
                        List<IManualTuneThermalsHecetaFanController> list = (List<IManualTuneThermalsHecetaFanController>)(m_CloneableInterfaces[e]);
                        foreach (IManualTuneThermalsHecetaFanController temp in list)
                            temp.SetToReadOnly(is_read_only);
                    }
                    else if (m_CloneableInterfaces[e] is List<IManualTuneThermalsManualDutyCycleFanController>)
                    {
                        List<IManualTuneThermalsManualDutyCycleFanController> list = (List<IManualTuneThermalsManualDutyCycleFanController>)(m_CloneableInterfaces[e]);
                        foreach (IManualTuneThermalsManualDutyCycleFanController temp in list)
                            temp.SetToReadOnly(is_read_only);
                    }
                }
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// Stores the profile reference under the writer lock, replacing any previous one; null is
        /// accepted as is.
        /// </summary>
        void IManualTune.UpdateLastKnownGoodSettings(ManualTuneProfile profile)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                m_LastKnownGoodSettings = profile;
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// The finalize delegate can be set only once; a second assignment throws. Passing null
        /// leaves the slot empty, so a later call can still assign a delegate.
        /// </summary>
        void IManualTune.SetManualTuneRestoreFinalizeDelegate(DelegateFinalizeManualTuneRestore manualTuneFinalizeRestore)
        {
            AcquireWriterLock(int.MaxValue);
            try
            {
                if (m_ManualTuneFinalizeRestore == null)
                    m_ManualTuneFinalizeRestore = manualTuneFinalizeRestore;
                else
                    throw new InvalidOperationException("Cannot call IManualTune.SetManualTuneRestoreFinalizeDelegate after a delegate has already been assigned.");
            }
            finally
            { ReleaseWriterLock(); }
        }

        /// <summary>
        /// Does nothing when no delegate was set. It reads the field without the lock, and
        /// rebootRequired is passed through unchanged.
        /// </summary>
        void IManualTune.FinalizeManualTuneRestore(bool rebootRequired)
        {
            if (m_ManualTuneFinalizeRestore != null)
                m_ManualTuneFinalizeRestore(rebootRequired);
        }

        /// <summary>
        /// Public entry for a full recomputation with no triggering parameter, so the log line
        /// shows the null placeholders.
        /// </summary>
        void IManualTune.UpdateDirtyFlags()
        {
            _UpdateDirtyFlags(null);
        }

        /// <summary>
        /// Public wrappers over m_LockRW, so callers can hold the same reader lock used inside this
        /// class. Each acquire must be matched by a release on the same thread.
        /// </summary>
        public void AcquireReaderLock(int millisecond_timout) { m_LockRW.AcquireReaderLock(millisecond_timout); }
        public void ReleaseReaderLock() { m_LockRW.ReleaseReaderLock(); }
    }
}
