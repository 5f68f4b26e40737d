using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Provides container to hold result of the apply/commit operations on for tuning functions
    /// Provides additional fields to hold "side-effect" informaution to allow UI to stay up-to-date regarding current setting values
    /// For instance, if an apply operation is perform on one item, and another setting state changes as a result (such as downclocking a PLL),
    /// we want to be able to collect and comminicate that relationship via this class
    /// </summary>
    public class ApplyCommitResult
    {
        private bool m_Success;
        /// <summary>
        /// Stays null until the first side-effect change is recorded; readers must handle null when
        /// nothing changed.
        /// </summary>
        private Dictionary<ItemId, IComparable> m_DependenciesUpdated; // a simplified setting-value relationship

        public ApplyCommitResult()
        {

        }

        public bool Success
        {
            get { return m_Success; }
            set { m_Success = value; }
        }

        /// <summary>
        /// Returns null, not an empty dictionary, when AddDependencyChange was never called.
        /// </summary>
        public Dictionary<ItemId, IComparable> DependenciesUpdated
        {
            get { return m_DependenciesUpdated; }
        }

        public void AddDependencyChange(ItemId setting, IComparable newValue)
        {
            if (m_DependenciesUpdated == null)
            {
                m_DependenciesUpdated = new Dictionary<ItemId, IComparable>();
            }
            // Dictionary.Add throws ArgumentException if the same setting is recorded twice in one
            // result.
            m_DependenciesUpdated.Add(setting, newValue);
        }
    }
}
