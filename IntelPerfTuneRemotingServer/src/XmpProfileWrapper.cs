/*
 * Exposes an XMP profile to remoting clients by forwarding its settings, its unsupported flag and
 * equality to the wrapped profile until Dispose clears it under m_Lock.
 */
using System;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.RemotingServer
{
    internal sealed class XmpProfileWrapper :
        BaseMultiObjectWrapper,
        IXmpProfile,
        ICloneable,
        IEquatable<IXmpProfile>,
        IDisposable
    {
        private IXmpProfile m_profile;

        public XmpProfileWrapper(IXmpProfile profile, RemotingClient client_object) : base(false, client_object)
        {
            // Rejects a null profile up front, since every member dereferences m_profile.
            if (profile == null) throw new ArgumentNullException();
            m_profile = profile;
        }

        #region IEquatable<IXmpProfile> Members

        public bool Equals(IXmpProfile profile)
        {
            // Equality is delegated by casting the inner profile to IEquatable<IXmpProfile>; the
            // cast throws InvalidCastException if the profile does not implement it.
            return ((IEquatable<IXmpProfile>)m_profile).Equals(profile);
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new XmpProfileWrapper(m_profile, m_ClientObject);
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            lock (m_Lock)
            {
                // A second Dispose returns here, so base.Dispose runs only once.
                if (m_profile == null) return;

                base.Dispose();
                m_profile = null;
            }
        }

        #endregion

        #region IXmpProfile Members

        public System.Collections.Generic.IDictionary<XmpProfileSettings, XmpProfileValues> ProfileSettings
        {
            get { return m_profile.ProfileSettings; }
        }

        public bool IsUnsupportedProfile
        {
            get { return m_profile.IsUnsupportedProfile; }
        }

        #endregion
    }
}
