using System;
using System.Collections.Generic;
using Intel.PerfTune.Public;
using Intel.GenericParameters.Input;
using Intel.Utilities;
using Intel.PerfTune.FullControl;

namespace Intel.PerfTune.ServerUtilities.XMP
{
    /// <summary>
    /// Contains profile dependent and platform dependent memory values as well as
    /// runtime bindings to datastructures used for interacting with the platform.
    /// </summary>
    [Serializable]
    internal class XmpProfile : IBindableXmpProfile, IXmpProfile, ICloneable, IEquatable<IXmpProfile>
    {
        /// <summary>
        /// Keyed by setting; each entry can hold a platform value, a profile value, or both, and a
        /// profile value may be set before any platform value exists.
        /// </summary>
        private Dictionary<XmpProfileSettings, XmpProfileValues> m_settings = new Dictionary<XmpProfileSettings, XmpProfileValues>();
        /// <summary>
        /// Stays null unless the profile was built bindable; null is what makes IsBindableProfile
        /// false and makes AddBinding, ProposeProfile and IsActive do nothing or return false.
        /// </summary>
        private Dictionary<IParameterInput, ValueTypePair> m_bindings;  
        private bool m_unsupported;
        private byte m_rawRevision;
        private byte m_pTBDividend;
        private byte m_pTBDivisor;
        private XmpCasSupported m_supporteCAS;
       
        /// <summary>
        /// Indicates whether this profile contains the specified parameter
        /// </summary>
        /// <param name="setting">XMP setting to check for in profile</param>
        /// <returns>True if profile contains the specified setting; false otherwise.</returns>
        public bool ContainsProfileValue(XmpProfileSettings setting)
        {
            bool contains = false;
            if (m_settings.ContainsKey(setting))
            {
                contains = true;
            }
            return contains;
        }

        /// <summary>
        /// Retrieves a setting's profile value
        /// </summary>
        /// <typeparam name="T">Type that the parameter value will be returned in</typeparam>
        /// <param name="setting">Setting to query profile for</param>
        /// <returns>The value set in the profile, casted to from T. Returns an integer
        /// zero cast to T if the setting is not in the profile.</returns>
        public T GetProfileValue<T>(XmpProfileSettings setting) where T : IComparable
        {
            XmpProfileValues values;
            // The default is an int zero converted to T, so a missing setting or a null profile
            // value returns zero for other numeric types such as byte or float.
            IComparable platformValue = 0;
            if (m_settings.TryGetValue(setting, out values))
            {
                if(values.Profile != null)
                {
                    platformValue = values.Profile.Value;
                }
            }
            if ((values == null || values.Profile == null) && !(platformValue is T))
            {
                platformValue = (IComparable)Convert.ChangeType(platformValue, typeof(T));
            }
            // A stored value must also be boxed as exactly T, because unboxing does not convert; a
            // value stored as byte and read as int throws.
            return (T)platformValue;
        }
        /// <summary>
        /// Sets a setting's platform value
        /// </summary>
        /// <typeparam name="T">Type that the parameter and value will be stored as</typeparam>
        /// <param name="setting">Setting to be updated with the platform value</param>
        /// <param name="value">The value set to the platform.</param>
        public void SetPlatformValue<T>(XmpProfileSettings setting, T value) where T: IComparable
        {
            XmpProfileValues values = null;
            if (m_settings.TryGetValue(setting, out values))
            {
                if(values.Platform == null)
                {
                    // A setting added through SetProfileValue has no Platform pair yet, so it is
                    // created here rather than dereferenced.
                    values.Platform = new ValueTypePair();
                }
                values.Platform.Type = typeof(T);
                values.Platform.Value = value;

                // XmpProfileValues is read here as a class, so this store re-puts the same object
                // and the changes above already took effect in place.
                m_settings[setting] = values;
            }
            else
            {
                values = new XmpProfileValues();
                values.Platform = new ValueTypePair();
                values.Platform.Type = typeof(T);
                values.Platform.Value = value;
                m_settings.Add(setting, values);
            }
        }
        /// <summary>
        /// Sets a setting's profile value
        /// </summary>
        /// <typeparam name="T">Type that the parameter and value will be stored as</typeparam>
        /// <param name="setting">Setting to set profile value for</param>
        /// <param name="value">The profile value of the setting</param>
        public void SetProfileValue<T>(XmpProfileSettings setting, T value) where T : IComparable
        {
            XmpProfileValues values = null;
            if (m_settings.TryGetValue(setting, out values))
            {
                if(values.Profile == null)
                {
                    values.Profile = new ValueTypePair();
                }
                values.Profile.Type = typeof(T);
                values.Profile.Value = value;

                m_settings[setting] = values;
            }
            else
            {
                values = new XmpProfileValues();
                // A new entry holds only the profile side; CompareXmpProileValues checks for a
                // null Platform before comparing it.
                values.Platform = null;
                values.Profile = new ValueTypePair();
                values.Profile.Type = typeof(T);
                values.Profile.Value = value;
                m_settings.Add(setting, values);
            }
        }

        #region IXmpProfile Members

        public IDictionary<XmpProfileSettings, XmpProfileValues> ProfileSettings
        {
            get { return m_settings; }
        }

        #endregion

        #region IJedecProfile Members

        public XmpCasSupported SupportedCL
        {
            get
            {
                return m_supporteCAS; 
            }
            set
            {
                this.m_supporteCAS = value;
            }
        }
        public byte MediumTimebaseDividend
        {
            get
            {
                return m_pTBDividend;
            }
            set
            {
                this.m_pTBDividend = value;
            }
        }

        public byte MediumTimebaseDivisor
        {
            get
            {
                return m_pTBDivisor;
            }
            set
            {
                this.m_pTBDivisor = value;
            }
        }

        public float MediumTimebase
        {
            // The divisor must be set first: with the default of 0 the float division gives
            // Infinity or NaN, not an exception. For example, 1 / 8 gives 0.125.
            get { return m_pTBDividend / (float)m_pTBDivisor; }
        }

        public byte RawRevision
        {
            get
            {
                return m_rawRevision;
            }
            set
            {
                this.m_rawRevision = value;
            }
        }
       
        /// <summary>
        /// Indicates whether the profile is an unsupported profile.
        /// </summary>
        public bool IsUnsupportedProfile
        {
            get
            {
                return m_unsupported;
            }
            set
            {
                this.m_unsupported = value;
            }
        }

        #endregion

        #region IBindableXmpProfile Members

        /// <summary>
        /// Indicates if the object contains any bindings to reflect into at runtime
        /// </summary>
        public bool ContainsBindings
        {
            get 
            {
                if(m_bindings == null)
                {
                    return false;
                }
                return m_bindings.Count > 0; 
            }
        }

        /// <summary>
        /// Indicates if the object is allowed to be bound or not.
        /// </summary>
        public bool IsBindableProfile
        {
            get 
            {
                // True even when no bindings have been added yet; ContainsBindings is the check
                // for whether any exist.
                return !(m_bindings == null);
            }
        }

        /// <summary>
        /// Adds a binding to this class
        /// </summary>
        /// <typeparam name="T">Type of the parameter to be bound.</typeparam>
        /// <param name="setting">Setting name to set in profile later for profile writing purposes</param>
        /// <param name="parameter">Parameter to bind to internal dictionary</param>
        /// <param name="value">Propose value for the binding</param>
        public void AddBinding<T> (XmpProfileSettings setting, IParameterInput<T> parameter, T value) where T : IComparable
        {
            // On a profile that is not bindable the call is silently ignored, and the platform
            // value is not recorded either.
            if(m_bindings != null)
            {
                if(parameter != null)
                {
                    // A parameter that is already bound keeps its first value; a later call with
                    // the same parameter does not change the binding or the platform value.
                    if(!m_bindings.ContainsKey(parameter))
                    {
                        ValueTypePair pair = new ValueTypePair();
                        pair.Type = typeof(T);
                        pair.Value = value;
                        m_bindings.Add(parameter, pair);
                        this.SetPlatformValue<T>(setting, value);
                    }
                }                
            }           
        }

        /// <summary>
        /// Sets current platform property values to the profile proposed values
        /// </summary>
        public void ProposeProfile()
        {
            if(m_bindings != null)
            {
                foreach (KeyValuePair<IParameterInput, ValueTypePair> binding in  m_bindings)
                {
                    // Parameters that cannot be written are skipped silently, so afterwards
                    // IsActive can still be false.
                    if(binding.Key.IsValueWritable)
                    {
                        binding.Key.Value = binding.Value.Value;
                    }
                }
            }                        
        }
        
        /// <summary>
        /// Indicates whether the profile is currently active or not.
        /// </summary>
        /// <returns>True if the profile is active; false otherwise. Returns false
        /// on default in case there are no bound parameters.</returns>
        public bool IsActive()
        {
            bool active = true;
            // A profile that is not bindable is never active. A bindable profile with no bindings
            // counts as active, because the loop has nothing to reject.
            if(m_bindings == null)
            {
                active = false;
            }
            else
            {
                foreach (KeyValuePair<IParameterInput, ValueTypePair> binding in m_bindings)
                {
                    // The parameter's proposed value is converted to the type recorded when it was
                    // bound before comparing, so an int 5 matches a stored byte 5; a failing
                    // conversion throws out of IsActive.
                    if(!binding.Value.Value.Equals( Convert.ChangeType(binding.Key.ProposedValue, binding.Value.Type)))
                    {
                        active = false;
                        break;
                    }
                }
            }
            
            return active;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a deep copy of the object.
        /// </summary>
        /// <returns>A XmpProfile object cast to an object</returns>
        public object Clone()
        {
            return this.Clone(false);
        }

        /// <summary>
        /// Creates a deep copy of the object.
        /// </summary>
        /// <param name="bindable">Indicates whether the profile should be cloned as 
        /// a bindable profile or not.</param>
        public object Clone(bool bindable)
        {
            // The bindings dictionary must be created by the constructor, since the copy loop
            // below adds to temp.m_bindings directly.
            XmpProfile temp = new XmpProfile(bindable);
            temp.SupportedCL = this.SupportedCL;
            temp.MediumTimebaseDividend = this.MediumTimebaseDividend;
            temp.MediumTimebaseDivisor = this.MediumTimebaseDivisor;
            temp.RawRevision = this.RawRevision;
            temp.IsUnsupportedProfile = this.IsUnsupportedProfile;

            foreach (KeyValuePair<XmpProfileSettings, XmpProfileValues> setting in m_settings)
            {
                // Each XmpProfileValues and its pairs are copied, so the clone's values are
                // independent of the source.
                XmpProfileValues values = new XmpProfileValues();
                if (setting.Value.Platform != null)
                {
                    values.Platform = new ValueTypePair();
                    values.Platform.Type = setting.Value.Platform.Type;
                    values.Platform.Value = setting.Value.Platform.Value;
                }
                if (setting.Value.Profile != null)
                {
                    values.Profile = new ValueTypePair();
                    values.Profile.Type = setting.Value.Profile.Type;
                    values.Profile.Value = setting.Value.Profile.Value;
                }
                temp.m_settings.Add(setting.Key, values);
            }

            // Bindings are copied only when asked for and the source has them; otherwise a
            // bindable clone starts with an empty set.
            if(bindable)
            {
                if(m_bindings != null)
                {
                    foreach (KeyValuePair<IParameterInput, ValueTypePair> binding in m_bindings)
                    {
                        temp.m_bindings.Add(binding.Key, binding.Value);
                    }
                }
            }


            return temp;
        }

        #endregion


        public override bool Equals(object obj)
        {
            return ((IEquatable<IXmpProfile>)this).Equals(obj as IXmpProfile);
        }

        public override int GetHashCode()
        {
 	         // Equality is value based while this hash is reference based, so equal profiles can
 	         // hash differently; do not use it for lookup by equal content.
 	         return base.GetHashCode();
        }

        private bool CompareXmpProileValues(XmpProfileValues v1, XmpProfileValues v2)
        {
            bool equal = true;
            // Profiles are equal only if both have a platform value or both do not.
            if((v1.Platform == null) != (v2.Platform == null))
            {
                equal = false;
            }
            else  if ((v1.Platform != null) && (v2.Platform != null) && (!v1.Platform.Equals(v2.Platform)))
            {
                equal = false;
            }
            else if ((v1.Profile == null) != (v2.Profile == null))
            {
                equal = false;
            }
            else if ((v1.Profile != null) && !v1.Profile.Equals(v2.Profile))
            {
                equal = false;
            }
            return equal;
        }

        #region IEquatable<IXmpProfile> Members

        bool IEquatable<IXmpProfile>.Equals(IXmpProfile obj)
        {
            bool equal = true;
            // Any IXmpProfile that is not an XmpProfile compares unequal, even when its settings
            // match.
            if((obj != null)  && ( obj is XmpProfile))
            {
                IDictionary<XmpProfileSettings, XmpProfileValues> settings =  obj.ProfileSettings;
                if(settings.Count != m_settings.Count)
                { //Currently, cannot handle compares of XmpProfiles with different settings
                    equal = false; 
                }
                else
                {
                    XmpProfileValues value;
                    foreach (KeyValuePair<XmpProfileSettings, XmpProfileValues> items in m_settings)
                    {
                        // Counts are already equal, so finding every key of this profile in the
                        // other means the two key sets are the same.
                        if(settings.TryGetValue(items.Key, out value))
                        {
                            if(!CompareXmpProileValues(value, items.Value))
                            {
                                equal = false;
                                break;
                            }
                        }
                        else
                        { //setting not found, equality not possible
                            equal = false;
                            break;
                        }
                    }                    
                }
            }
            else
            {
                equal = false;
            }

            return equal;
        }

        #endregion

        /// <summary>
        /// Creates a new XMP profile, without any settings value.
        /// The settings must be filled manually.
        /// </summary>
        public XmpProfile() : this(false)
        {
        }

        /// <summary>
        /// Create a new XMP profile, without any settings, and possibly with a bindings dictionary created.
        /// </summary>
        /// <param name="binding">Whether or not to create the bindings dictionary for the profile.
        /// </param>
        public XmpProfile(bool binding)
        {
            if (binding)
            {
                m_bindings = new Dictionary<IParameterInput, ValueTypePair>();
            }
        }
    }
}
