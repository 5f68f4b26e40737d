/*
 * Holds voltage limits for one tunable setting: a maximum and a normal voltage as float
 * parameters, a maximum increase percentage and a collection of allowed voltages, all exposed
 * through IVoltageInfo. Any proposed-value change on either parameter is committed to its Value at
 * once. Clone copies the parameters and the percentage and shares the allowed-voltage collection.
 */
using System;
using System.Collections.ObjectModel;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Implementation;

namespace Intel.PerfTune.Implementation
{
  internal class VoltageInfo : IVoltageInfo, ICloneable
  {
    public IParameter<float> MaxVoltage = ParameterFactory.CreateSimple<float>();
    public IParameter<float> NormalVoltage = ParameterFactory.CreateSimple<float>();
    /// <summary>
    /// Default given to every new instance; it is exposed read-only through IVoltageInfo.
    /// </summary>
    public float MaximumIncreasePercentage = 0.15f;
    public ReadOnlyCollection<float> AllowedVoltages;

    public VoltageInfo()
    {
      MaxVoltage.OnProposedValueChanged += new DelegatePropertyChanged<IParameterReader<float>, float>(_OnProposedValueChanged);
      NormalVoltage.OnProposedValueChanged += new DelegatePropertyChanged<IParameterReader<float>, float>(_OnProposedValueChanged);
    }

    /// <summary>
    /// Commits the proposed value immediately; the sender is cast to IParameter&lt;float&gt;, so it
    /// must be a writable parameter.
    /// </summary>
    private void _OnProposedValueChanged(IParameterReader<float> sender, float new_value)
    {
      ((IParameter<float>)sender).Value = new_value;
    }

    #region IVoltageInfo Members

    IParameter<float> IVoltageInfo.MaxVoltage
    {
      get { return MaxVoltage; }
    }

    IParameter<float> IVoltageInfo.NormalVoltage
    {
      get { return NormalVoltage; }
    }

    float IVoltageInfo.MaximumIncreasePercentage
    {
      get { return MaximumIncreasePercentage; }
    }

    ReadOnlyCollection<float> IVoltageInfo.AllowedVoltages
    {
      get { return AllowedVoltages; }
      set { AllowedVoltages = value; }
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      VoltageInfo clone = new VoltageInfo();
      // Replaces the parameters that the clone's constructor created and subscribed with copies of
      // this instance's parameters.
      clone.MaxVoltage = (IParameter<float>)MaxVoltage.Clone();
      clone.NormalVoltage = (IParameter<float>)NormalVoltage.Clone();
      clone.MaximumIncreasePercentage = MaximumIncreasePercentage;
      // Only the reference is copied, so the clone and the original share one collection.
      clone.AllowedVoltages = AllowedVoltages;
      return clone;
    }

    #endregion
  }
}
