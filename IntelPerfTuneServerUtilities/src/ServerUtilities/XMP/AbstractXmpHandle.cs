/*
 * Reads a memory module's XMP profiles over SMBus and works out which profile, if any, the current
 * manual tuning matches. It also has helpers for choosing values to propose from a profile.
 * Subclasses supply ReadProfile and override CompareSettingsToProfile and ProposeXmpProfile,
 * building them from CompareParameter and ProposeScaleableParameter. The base comparison and
 * proposal both return true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.ServerUtilities.XMP
{
    internal abstract class AbstractXmpHandle : IXmpHandle
    {
        
        /// <summary>
        /// profileNum is 0 for the first profile and 1 for the second, as called from
        /// ReadXmpProfiles.
        /// </summary>
        protected abstract XmpProfile ReadProfile(SmbusAccessLib.SmbusControlClass smb, byte profileNum, byte revision, byte memoryStick);

        public Dictionary<XmpSelection, IXmpProfile> ReadXmpProfiles(SmbusAccessLib.SmbusControlClass smb, byte rev, byte memoryStick)
        {
            Dictionary<XmpSelection, IXmpProfile> retDict = new Dictionary<XmpSelection, IXmpProfile>();
            byte enabledByte = 0;
            XmpProfile p = null;
            // Byte 0xb2 holds the enable flags. Bit 1 says profile 2 is present. Bits 2–3 and 4–5
            // hold the selection value of each profile. For 0x26, bit 1 is set, profile 1 gets
            // (0x04 >> 2) = 1 and profile 2 gets (0x20 >> 4) = 2.
            smb.ByteRead(memoryStick, 0xb2, out enabledByte);

            // Both keys are added up front, so callers can index either one. Profile2 stays null
            // when its enable bit is clear.
            retDict.Add(XmpSelection.Profile1, null);
            retDict.Add(XmpSelection.Profile2, null);

            // Profile 1 is read whatever the enable byte says.
            p = ReadProfile(smb, 0, rev, memoryStick);
            retDict[XmpSelection.Profile1] = p;
            p.SetProfileValue(XmpProfileSettings.XmpSelection, (byte)((0x0C & enabledByte) >> 2));
            if ((0x02 & enabledByte) == 0x02)
            {
                p = ReadProfile(smb, 1, rev, memoryStick);
                retDict[XmpSelection.Profile2] = p;
                p.SetProfileValue(XmpProfileSettings.XmpSelection, (byte)((0x30 & enabledByte) >> 4));
            }

            return retDict;
        }

        /// <summary>
        /// Profile1 is tried first, and Profile2 only when Profile1 does not match. With the base
        /// comparison, which always returns true, Profile1 wins whenever its key exists. Overrides
        /// may be handed the null Profile2 that ReadXmpProfiles stores.
        /// </summary>
        public XmpSelection ActiveProfileDetermination(IManualTuneInput mti, Dictionary<XmpSelection, IXmpProfile> profiles)
        {
            XmpSelection retVal = XmpSelection.NoProfile;
            IXmpProfile p = null;
            if (profiles.TryGetValue(XmpSelection.Profile1, out p))
            {
                if (CompareSettingsToProfile(mti, p))
                {
                    retVal = XmpSelection.Profile1;
                }
            }

            if (retVal == XmpSelection.NoProfile)
            {
                if (profiles.TryGetValue(XmpSelection.Profile2, out p))
                {
                    if (CompareSettingsToProfile(mti, p))
                    {
                        retVal = XmpSelection.Profile2;
                    }
                }
            }

            return retVal;
        }

        protected virtual bool CompareSettingsToProfile(IManualTuneInput mti, IXmpProfile profile)
        {
            bool returnValue = true;
            return returnValue;
        }


        /// <summary>
        /// cont works as a running result. Once it is false, later calls do nothing. A null
        /// parameter is skipped. A discrete parameter whose supported values lack the profile value
        /// is skipped rather than counted as a mismatch.
        /// </summary>
        protected void CompareParameter<T>(IParameterInput<T> parameter, T profileValue, ref bool cont)
            where T : IComparable
        {
            if(cont && parameter != null)
            {
                if(parameter is IParameterInputDiscrete<T>)
                {
                    if(!((IParameterInputDiscrete<T>)parameter).SupportedValues.Contains(profileValue))
                    {
                        return;
                    }
                }

                if (!(parameter.Value.Equals(profileValue)))
                {
                    cont = false;
                }
            }
        }

        public virtual bool ProposeXmpProfile(IManualTuneInput manualTune, IXmpProfile profile)
        {
            bool returnValue = true;
            return returnValue;
        }

        /// <summary>
        /// A supported value is added as it stands. Otherwise the nearest supported value is
        /// chosen. The method returns false only when the value is unsupported and there are fewer
        /// than two choices. A null or read-only parameter returns true and adds nothing.
        /// Dictionary.Add throws if the parameter is already in apply.
        /// </summary>
        protected virtual bool ProposeScaleableParameter<T>(Dictionary<IParameterInput, IComparable> apply, IParameterInputDiscrete<T> parameter, T value)
            where T : IComparable
        {
            bool returnValue = true;
            if (parameter != null && parameter.IsValueWritable)
            {
                T out1Val = value;
                if (parameter.SupportedValues.Contains(value))
                {
                    apply.Add(parameter, value);
                }
                else
                {
                    ReadOnlyCollection<T> values = parameter.SupportedValues;
                    if(values.Count <= 1)
                    {
                        returnValue = false;
                    }
                    else
                    {
                        // Sort order is judged from the first two entries only.
                        if (values[0].CompareTo(values[1]) < 0)
                        {
                            // Ascending list: takes the largest value not above the request.
                            // [800,1066,1333] with 1200 gives 1066. A request below every entry
                            // gives 800.
                            out1Val = values[0];
                            for (int i = 0; i < values.Count; i++)
                            {
                                if (values[i].CompareTo(value) > 0)
                                {
                                    break;
                                }
                                out1Val = values[i];
                            }
                        }
                        else
                        {
                            // Descending list: takes the smallest value not below the request.
                            // [1333,1066,800] with 1200 gives 1333.
                            out1Val = values[0];
                            for (int i = 0; i < values.Count; i++)
                            {
                                if (values[i].CompareTo(value) < 0)
                                {
                                    break;
                                }
                                out1Val = values[i];
                            }
                        }
                        apply.Add(parameter, out1Val);
                    }
                }
            }
            return returnValue;
        }
    }
}
