/*
 * Adds proposed-value throttling on top of the value moderator it extends. Each
 * OnProposedValueChanged from the parameter goes into its own ChangeThrottle. The throttle hands
 * the value to OnProposedValueChangedModerated at most once per interval, possibly from a timer
 * thread.
 */
using System;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;

namespace Intel.GenericParameters.Implementation
{
    /// <summary>
    /// Like ParameterValueChangedModerator&lt;T&gt;, and also passes on the parameter's
    /// OnProposedValueChanged as OnProposedValueChangedModerated, each moderated on its own.
    /// </summary>
    public class ParameterProposedValueChangedModerator<T> : ParameterValueChangedModerator<T>
        where T : IComparable
    {
        readonly ChangeThrottle<T> m_ProposedValueThrottle;

        public event DelegatePropertyChanged<IParameterReader<T>, T> OnProposedValueChangedModerated;

        public ParameterProposedValueChangedModerator(IParameterReader<T> parameter, float moderation_interval_ms)
            : base(parameter, moderation_interval_ms)
        {
            m_ProposedValueThrottle = new ChangeThrottle<T>(moderation_interval_ms, _PassProposedValueChanged);
            m_Parameter.OnProposedValueChanged += _Parameter_OnProposedValueChanged;
        }

        public override IDisposable Clone(IParameter parameter)
        {
            // The new moderator subscribes to the given parameter and takes over this one's
            // subscribers. The parameter must also be an IParameterReader<T>, or the cast throws.
            ParameterProposedValueChangedModerator<T> clone = new ParameterProposedValueChangedModerator<T>((IParameterReader<T>)parameter, m_ModerationIntervalMs);
            _CopyHandlersTo(clone);
            clone.OnProposedValueChangedModerated = OnProposedValueChangedModerated;
            return clone;
        }

        public override void Dispose()
        {
            // Unsubscribing before disposing the throttle stops new changes from reaching it.
            m_Parameter.OnProposedValueChanged -= _Parameter_OnProposedValueChanged;
            m_ProposedValueThrottle.Dispose();
            base.Dispose();
        }

        void _Parameter_OnProposedValueChanged(IParameterReader<T> sender, T new_value)
        {
            m_ProposedValueThrottle.Changed(new_value);
        }

        void _PassProposedValueChanged(T new_value)
        {
            // Read into a local so that a handler removed on another thread between the check and
            // the call cannot leave a null to invoke. The sender passed on is the watched
            // parameter.
            DelegatePropertyChanged<IParameterReader<T>, T> handler = OnProposedValueChangedModerated;
            if (handler != null)
                handler(m_Parameter, new_value);
        }
    }
}
