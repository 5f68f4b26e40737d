/*
 * Keeps, for each setting, a list of links to the settings it depends on, and uses them to widen a
 * single apply or commit request into a list of setting and value-index pairs.
 * PerformInitialization fills the map once, under a lock, with links chosen by the detected
 * platform, and AddDependency accepts only pairs whose write, reboot, apply and commit flags
 * match. GetApplyCommitWithDependencies then reads that map without locking. If it runs before
 * initialization, the map is empty and only the requested setting is returned.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Responsible for making sure the dependencies between settings are obeyed for apply and commit operations
    /// </summary>
    public class AutoTuneDependencies
    {
        private bool m_DependenciesInitialized;
        /// <summary>
        /// Keyed by the dependent setting; each DependencyLink names the setting it depends upon
        /// and the relationship type.
        /// </summary>
        private Dictionary<ItemId, List<DependencyLink>> m_Dependencies = new Dictionary<ItemId, List<DependencyLink>>();
        private object m_InitLock = new object();

        public AutoTuneDependencies()
        {
        }

        public void PerformInitialization(ITuningFunctions tuningFunctions)
        {
            // lock so that only single thread can perform the init
            lock (m_InitLock)
            {
                // The flag makes later calls no-ops, even when they pass a different
                // tuningFunctions instance.
                if (!m_DependenciesInitialized)
                {
                    Utilities.PlatformDetection.Platform platform = Utilities.PlatformDetection.GetPlatformType();
                    if (platform == Utilities.PlatformDetection.Platform.MeroM53)
                    {
                        // Three hardware settings are each linked to the same M53_I2c1_Fw setting
                        // as the setting they depend upon.
                        AddDependency(tuningFunctions, ItemId.M53_I2c1_Hw, ItemId.M53_I2c1_Fw, AutoTuneDependencyType.IndependentValueGTETDependentValue);
                        AddDependency(tuningFunctions, ItemId.M53_I2c0_Hw, ItemId.M53_I2c1_Fw, AutoTuneDependencyType.IndependentValueGTETDependentValue);
                        AddDependency(tuningFunctions, ItemId.M53_I2c2_Hw, ItemId.M53_I2c1_Fw, AutoTuneDependencyType.IndependentValueGTETDependentValue);
                    }
                    
                    // Set even when the platform matched no case, so initialization is not
                    // retried.
                    m_DependenciesInitialized = true;
                }
            }
        }
        private void AddDependency(ITuningFunctions tuningFunctions, ItemId dependent, ItemId independent, AutoTuneDependencyType dependencyType)
        {
            IInitializedSetting independentSetting = tuningFunctions.RetrieveParameter(independent);
            IInitializedSetting dependentSetting = tuningFunctions.RetrieveParameter(dependent);

            // A null from RetrieveParameter means the setting is missing on this platform, so the
            // pair is logged and skipped.
            if (independentSetting != null && dependentSetting != null)
            {
                // make sure both settings coincide in terms of function defitions
                if ((dependentSetting.IsValueWritable) && (independentSetting.IsValueWritable)
                    && (dependentSetting.IsRebootRequired == independentSetting.IsRebootRequired)
                    && (dependentSetting.ApplySupported == independentSetting.ApplySupported)
                    && (dependentSetting.CommitSupported == independentSetting.CommitSupported))
                {
                    // A key created just below has an empty list, so the duplicate scan can be
                    // skipped.
                    bool dependentKeyExists = true;
                    // add the dependency

                    if (!m_Dependencies.ContainsKey(dependent))
                    {
                        m_Dependencies.Add(dependent, new List<DependencyLink>());
                        dependentKeyExists = false;
                    }

                    // check if dependency does not already exist
                    if (!dependentKeyExists || (!ContainsDependency(dependent, independent)))
                    {
                        // Adding the same dependent and independent pair twice leaves a single
                        // link; the first relationship type is kept.
                        m_Dependencies[dependent].Add(new DependencyLink(dependent, independent, dependencyType));
                    }
                }
                else
                {
                    Utilities.ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, String.Format("Dependency Initialization: Unable to form a link between {0} and {1} - the settings do not properly coincide.", dependent.ToString(), independent.ToString()));
                }
            }
            else
            {
                Utilities.ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, String.Format("Dependency Initialization: Unable to add dependency between {0} and {1} - one or both of the settings are not defined on this pltaform.", dependent.ToString(), independent.ToString()));
            }
        }

        private bool ContainsDependency(ItemId dependent, ItemId independent)
        {
            bool doesContain = false;

            if (m_Dependencies.ContainsKey(dependent))
            {
                foreach (DependencyLink link in m_Dependencies[dependent])
                {
                    // Matches on the depended-upon setting only; the relationship type is not
                    // compared.
                    if (link.DependsUponSetting == independent)
                    {
                        doesContain = true;
                        break;
                    }
                }
            }
            return doesContain;
        }

        /// <summary>
        /// Builds a list of apply-commit setting-value pairs, sufficiently referring to any dependencies contained within the settings themselves
        /// If no dependency relationship is found, the context (i.e setting-value pair) is returned still.
        /// </summary>
        public List<DependencyApplyCommitContext> GetApplyCommitWithDependencies(ITuningFunctions tuningFunctions, ItemId setting, SetOperations operation, 
            int? offset, bool isApply)
        {
            if (tuningFunctions == null)
            {
                throw new ArgumentNullException("tuningFunctions");
            }

            List<DependencyApplyCommitContext> retVal = new List<DependencyApplyCommitContext>();

            List<DependencyLink> links = null;

            // A null here means the operation could not be turned into a value, and the method
            // returns an empty list.
            IComparable translatedValue = tuningFunctions.TranslateSetOperation(setting, operation, offset);
            if (translatedValue != null)
            {

                // The cast assumes the requested setting is discrete, since its value is sent as
                // an index into SupportedValues.
                IInitializedDiscreteSetting currSetting = (IInitializedDiscreteSetting)tuningFunctions.RetrieveParameter(setting);
                int valueIndex = currSetting.SupportedValues.IndexOf(translatedValue);

                if (m_Dependencies.ContainsKey(setting))
                {
                    links = m_Dependencies[setting];

                    foreach (DependencyLink link in links)
                    {
                        // Each link's delegate gets the translated value and whether this is an
                        // apply; a null result adds no entry for that linked setting.
                        int? newValue = link.DependencyRelationshipDelegate(tuningFunctions, translatedValue, isApply);
                        if (newValue != null)
                        {
                            // Example: requesting M53_I2c1_Hw on MeroM53 with a delegate result of
                            // 3 adds (M53_I2c1_Fw, 3) here.
                            retVal.Add(new DependencyApplyCommitContext(link.DependsUponSetting, (int)newValue));
                        }
                    }
                }
                // The requested setting is always added last, so any dependency entries come
                // before it in the returned list.
                retVal.Add(new DependencyApplyCommitContext(setting, valueIndex));
            }

            return retVal;
        }

    }
}
