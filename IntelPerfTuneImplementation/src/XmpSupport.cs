/*
 * Holds XMP profile state: a selected-profile parameter, an allow-unsupported-profiles parameter,
 * a status value and private copies of up to two profiles. InitializeXmpSupport fills this state
 * and sets the initialized flag; until then the parameter getters return null and GetXmpProfile
 * finds nothing. The same parameter objects are exposed through the full-control, input and
 * read-only interfaces, so each caller gets only the view its interface allows. Clone gives a copy
 * whose parameters and profiles are cloned rather than shared.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.Public;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.FullControl;

namespace Intel.PerfTune.Implementation
{
    class XmpSupport : IXmp, IXmpInput, IXmpReader, ICloneable
    {
        object m_synchLock = new object();
        /// <summary>
        /// Becomes true only in InitializeXmpSupport; Clone copies it only when a selected-profile
        /// parameter exists.
        /// </summary>
        private bool m_initialized;

        public XmpSupport()
        {

        }
        public object Clone()
        {
            XmpSupport p = new XmpSupport();
            IXmpProfile profile = null;
            // A source without a selected-profile parameter yields a default instance with no
            // profiles and the initialized flag false.
            if (m_currProfile != null)
            {
                p.m_initialized = m_initialized;
                p.m_currProfile = (IParameterDiscrete<XmpSelection>)m_currProfile.Clone();
                p.m_allowUnsupported = (IParameterDiscrete<bool>)m_allowUnsupported.Clone();
                p.m_status = m_status;

                // Only the XmpProfile1 and XmpProfile2 keys are copied, and each profile must
                // implement ICloneable or the cast throws.
                if (m_profiles.TryGetValue(XmpSelection.XmpProfile1, out profile))
                    if (profile != null)
                        p.m_profiles.Add(XmpSelection.XmpProfile1, (IXmpProfile)((ICloneable)profile).Clone());

                if (m_profiles.TryGetValue(XmpSelection.XmpProfile2, out profile))
                    if (profile != null)
                        p.m_profiles.Add(XmpSelection.XmpProfile2, (IXmpProfile)((ICloneable)profile).Clone());
            }
            return p;
        }


        bool IXmp.IsInitialized
        {
            get { return m_initialized; }
        }


        IParameterDiscrete<XmpSelection> IXmp.SelectedProfile
        {
            get { return m_currProfile; }
        }
        IParameterDiscrete<bool> IXmp.AllowUnsupportedProfiles
        {
            get { return m_allowUnsupported; }
        }

        void IXmp.InitializeXmpSupport(
            IParameterDiscrete<XmpSelection> paramCurrentProfile, IParameterDiscrete<bool> paramAllowUnsupportedProfiles,
            Dictionary<XmpSelection, IXmpProfile> profiles, XmpStatus status)
        {
            IXmpProfile profile = null;
            // The parameters are kept by reference, while the profiles below are cloned.
            m_currProfile = paramCurrentProfile;
            m_allowUnsupported = paramAllowUnsupportedProfiles;
            m_status = status;
            // A null profiles dictionary stores no profiles, but the instance is still marked
            // initialized.
            if (m_profiles != null && profiles != null)
            {
                // Entries are added, not replaced, so a second call that supplies a profile under
                // an already stored key throws ArgumentException.
                if (profiles.TryGetValue(XmpSelection.XmpProfile1, out profile))
                    if (profile != null)
                        if (profile != null)
                            m_profiles.Add(XmpSelection.XmpProfile1, (IXmpProfile)((ICloneable)profile).Clone());

                if (profiles.TryGetValue(XmpSelection.XmpProfile2, out profile))
                    if (profile != null)
                        if (profile != null)
                            m_profiles.Add(XmpSelection.XmpProfile2, (IXmpProfile)((ICloneable)profile).Clone());
            }
            m_initialized = true;

        }


        #region IXmpInput Members

        /// <summary>
        /// Returns the same parameter objects as the IXmp properties, seen through their input
        /// interfaces.
        /// </summary>
        Intel.GenericParameters.Input.IParameterInputDiscrete<Intel.PerfTune.Public.XmpSelection> IXmpInput.SelectedProfile
        {
            get { return m_currProfile; }
        }

        Intel.GenericParameters.Input.IParameterInputDiscrete<bool> IXmpInput.AllowUnsupportedProfiles
        {
            get { return m_allowUnsupported; }
        }

        #endregion

        private IParameterDiscrete<XmpSelection> m_currProfile = null;
        private IParameterDiscrete<bool> m_allowUnsupported = null;
        private XmpStatus m_status;
        /// <summary>
        /// Created with the object, so lookups work even before initialization and simply find
        /// nothing.
        /// </summary>
        private Dictionary<XmpSelection, IXmpProfile> m_profiles = new Dictionary<XmpSelection, IXmpProfile>();


        #region IXmpReader Members

        /// <summary>
        /// Returns the same parameter objects again, seen through their read-only interfaces.
        /// </summary>
        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<Intel.PerfTune.Public.XmpSelection> IXmpReader.SelectedProfile
        {
            get { return m_currProfile; }
        }

        Intel.GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> IXmpReader.AllowUnsupportedProfiles
        {
            get { return m_allowUnsupported; }
        }

        Intel.PerfTune.Public.XmpStatus IXmpReader.XmpSupportStatus
        {
            get { return m_status; }
        }

        Intel.PerfTune.Public.IXmpProfile IXmpReader.GetXmpProfile(Intel.PerfTune.Public.XmpSelection profile)
        {
            IXmpProfile result = null;
            // The result stays null for any selection with no stored profile, for example
            // XmpProfile2 when only XmpProfile1 was supplied.
            m_profiles.TryGetValue(profile, out result);

            return result;
        }

        #endregion
    }
}
