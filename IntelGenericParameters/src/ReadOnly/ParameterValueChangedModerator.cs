using System;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.Implementation;

namespace Intel.GenericParameters.ReadOnly
{
    /// <summary>
    /// Base of the moderators, so a moderator can be copied onto a cloned parameter without
    /// knowing its data type.
    /// </summary>
    public abstract class ParameterValueChangedModerator : IDisposable
    {
        /// <summary>
        /// A moderator of the same kind and interval, watching parameter, with the same handlers.
        /// </summary>
        public abstract IDisposable Clone(IParameter parameter);

        public abstract void Dispose();
    }

    /// <summary>
    /// Passes on a parameter's OnValueChanged as OnValueChangedModerated, at most once per
    /// moderation interval (see ChangeThrottle). Dispose stops it.
    /// </summary>
    public class ParameterValueChangedModerator<T> : ParameterValueChangedModerator
        where T : IComparable
    {
        protected readonly IParameterReader<T> m_Parameter;
        protected readonly float m_ModerationIntervalMs;
        readonly ChangeThrottle<T> m_ValueThrottle;

        public event DelegatePropertyChanged<IParameterReader<T>, T> OnValueChangedModerated;

        public ParameterValueChangedModerator(IParameterReader<T> parameter, float moderation_interval_ms)
        {
            m_Parameter = parameter;
            m_ModerationIntervalMs = moderation_interval_ms;
            m_ValueThrottle = new ChangeThrottle<T>(moderation_interval_ms, _PassValueChanged);
            m_Parameter.OnValueChanged += _Parameter_OnValueChanged;
        }

        public override IDisposable Clone(IParameter parameter)
        {
            ParameterValueChangedModerator<T> clone = new ParameterValueChangedModerator<T>((IParameterReader<T>)parameter, m_ModerationIntervalMs);
            _CopyHandlersTo(clone);
            return clone;
        }

        protected void _CopyHandlersTo(ParameterValueChangedModerator<T> clone)
        {
            clone.OnValueChangedModerated = OnValueChangedModerated;
        }

        public override void Dispose()
        {
            m_Parameter.OnValueChanged -= _Parameter_OnValueChanged;
            m_ValueThrottle.Dispose();
        }

        void _Parameter_OnValueChanged(IParameterReader<T> sender, T new_value)
        {
            m_ValueThrottle.Changed(new_value);
        }

        void _PassValueChanged(T new_value)
        {
            DelegatePropertyChanged<IParameterReader<T>, T> handler = OnValueChangedModerated;
            if (handler != null)
                handler(m_Parameter, new_value);
        }
    }
}
