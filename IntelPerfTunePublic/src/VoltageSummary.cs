using System;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.Public
{
    /// <summary>
    /// The input setting of one configurable voltage and the meter that measures it; either may
    /// be null.
    /// </summary>
    [Serializable]
    public class VoltageSummary
    {
        public IParameterReader<float> Input;
        public IMeterReader<float> Actual;
    }
}
