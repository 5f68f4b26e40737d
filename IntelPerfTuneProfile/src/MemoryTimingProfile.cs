/*
 * Holds a set of memory timing values keyed by MemoryTimingParameters in the Normative dictionary.
 * It exposes them through reader and input interfaces, cloning, binary serialization and XML
 * serialization. Values come in through CopyInputFromEx, which reads either the current or the
 * proposed value of each supported timing from another reader and stores it as a
 * ProfileParameter<int>. They also come in through deserialization, which replaces the whole
 * dictionary. Each typed property, and the input-side GetTimingParameter, goes through the public
 * GetTimingParameter, so a timing absent from the dictionary reads as null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Intel.Utilities;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Profile
{
	#region MemoryTimingProfile

	[Serializable]
	[XmlRoot("MemoryTimingProfile")]
	public class MemoryTimingProfile : IMemoryTimingInput, IMemoryTimingReader, ICloneable, ISerializable, IXmlSerializable
	{
		/// <summary>
		/// Maps each stored timing to its parameter object. Only the keys present are reported as
		/// supported. The serialization constructor and ReadXml replace the whole dictionary object
		/// rather than editing its entries.
		/// </summary>
		public SerializableDictionary<MemoryTimingParameters, ProfileParameter> Normative = new SerializableDictionary<MemoryTimingParameters, ProfileParameter>();

		/// <summary>
		/// Lock object taken by GetTimingParameter, the SupportedNormativeParameters snapshot and
		/// Clone.
		/// </summary>
		private object SyncRoot = new object();

		public MemoryTimingProfile()
		{

		}

		#region Private helper functions

		/// <summary>
		/// Stores parameter under mtp, overwriting any existing entry. When parameter is null it
		/// removes the key instead, so this path never leaves a null value in Normative; removing a
		/// key that is absent does nothing.
		/// </summary>
		private void _AssignNormative(MemoryTimingParameters mtp, ProfileParameter parameter)
		{
			if (null != parameter)
			{
				if (Normative.ContainsKey(mtp))
				{
					Normative[mtp] = parameter;
				}
				else
				{
					Normative.Add(mtp, parameter);
				}
			}
			else
			{
				if (Normative.ContainsKey(mtp))
				{
					Normative.Remove(mtp);
				}
			}
		}

		#endregion

        #region Public functions and Properties

        /// <summary>
        /// Fills this profile from another reader. For each MemoryTimingParameters value that the
        /// source lists as supported, it takes the source's Value when prf_src is
        /// ProfileSource.Actual and ProposedValue otherwise, and stores it as an integer parameter.
        /// Timings the source does not support are left as they are here, neither added nor
        /// removed.
        /// </summary>
        public void CopyInputFromEx(IMemoryTimingReader settings, ProfileSource prf_src)
        {

            // Read once up front so every iteration checks against the same list.
            ReadOnlyCollection<MemoryTimingParameters> supported = settings.SupportedNormativeParameters;

            // Enum.GetValues returns the values in ascending order of their underlying numbers. An
            // enum member outside the cases below reaches the default and throws, after the
            // members before it in that order have already been copied.
            foreach (MemoryTimingParameters mtp in Enum.GetValues(typeof(MemoryTimingParameters)))
            {
                switch (mtp)
                {
                    case MemoryTimingParameters.CPC:
                    case MemoryTimingParameters.Static_tRD:
                    case MemoryTimingParameters.tCL:
                    case MemoryTimingParameters.tFAW:
                    case MemoryTimingParameters.tRASmin:
                    case MemoryTimingParameters.tRC:
                    case MemoryTimingParameters.tRCD:
                    case MemoryTimingParameters.tRFC:
                    case MemoryTimingParameters.tRP:
                    case MemoryTimingParameters.tRRD:
                    case MemoryTimingParameters.tRTP:
                    case MemoryTimingParameters.tWR:
                    case MemoryTimingParameters.tWTR:
                        
                        if (supported.Contains(mtp))
                        {
                            if (prf_src == ProfileSource.Actual)
                            {
                                // The value is converted to a floating type and then truncated to
                                // int, so integer or float sources both work; 7.9f becomes 7.
                                _AssignNormative(mtp, new ProfileParameter<int>((int)Convert.ToDouble(settings.GetTimingParameter(mtp).Value)));
                            }

                            else
                            {
                                _AssignNormative(mtp, new ProfileParameter<int>((int)Convert.ToDouble(settings.GetTimingParameter(mtp).ProposedValue)));
                            }
                        }

                        break;
                    default:
                        throw new ArgumentException("unhandled MemoryTimingParameters value", "parameter");
                }
            }
        }

		/// <summary>
		/// Returns a snapshot of the current keys, copied under the lock, so later changes to
		/// Normative do not show up in a collection already handed out. An empty dictionary gives
		/// an empty collection.
		/// </summary>
		ReadOnlyCollection<MemoryTimingParameters> IMemoryTimingReader.SupportedNormativeParameters
		{
			get
			{
				ReadOnlyCollection<MemoryTimingParameters> retValue;
				lock (SyncRoot)
				{
					retValue = new List<MemoryTimingParameters>(Normative.Keys).AsReadOnly();
				}
				return retValue;
			}
		}

		/// <summary>
		/// Looks up one timing under the lock and returns the stored ProfileParameter as a reader,
		/// or null when the key is absent.
		/// </summary>
		public GenericParameters.ReadOnly.IParameterReader GetTimingParameter(MemoryTimingParameters parameter)
		{
			GenericParameters.ReadOnly.IParameterReader retValue = null;
			lock (SyncRoot)
			{
				if (Normative.ContainsKey(parameter))
				{
					retValue = Normative[parameter];
				}
			}
			return retValue;
		}

		/// <summary>
		/// Each typed reader property looks up its own timing and casts the result; an absent
		/// timing yields null, because casting null succeeds. These are explicit implementations,
		/// so they can only be reached through an IMemoryTimingReader reference.
		/// </summary>
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tCL
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tCL); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tRCD
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRCD); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tRP
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRP); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tRASmin
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRASmin); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.CPC
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.CPC); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tWR
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tWR); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.Static_tRD
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.Static_tRD); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tRFC
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRFC); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tRRD
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRRD); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tWTR
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tWTR); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tRTP
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRTP); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tFAW
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tFAW); }
		}
		GenericParameters.ReadOnly.IParameterReaderDiscrete<int> IMemoryTimingReader.tRC
		{
			get { return (GenericParameters.ReadOnly.IParameterReaderDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRC); }
		}

		void IMemoryTimingInput.ResetProposedValue(ResetOperations reset_op)
		{
			throw new Exception("This method is intentionally not implemented");
		}

		/// <summary>
		/// The input-side properties return the same stored objects as the reader ones, cast to the
		/// input interface instead. Whatever is set through them therefore acts on the entries held
		/// in Normative.
		/// </summary>
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tCL
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tCL); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tRCD
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRCD); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tRP
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRP); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tRASmin
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRASmin); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.CPC
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.CPC); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tWR
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tWR); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.Static_tRD
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.Static_tRD); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tRFC
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRFC); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tRRD
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRRD); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tWTR
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tWTR); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tRTP
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRTP); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tFAW
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tFAW); }
		}
		GenericParameters.Input.IParameterInputDiscrete<int> IMemoryTimingInput.tRC
		{
			get { return (GenericParameters.Input.IParameterInputDiscrete<int>)GetTimingParameter(MemoryTimingParameters.tRC); }
		}
		/// <summary>
		/// Same lookup as the public GetTimingParameter, cast to the input interface; null passes
		/// through for an absent timing.
		/// </summary>
		GenericParameters.Input.IParameterInput IMemoryTimingInput.GetTimingParameter(MemoryTimingParameters parameter)
		{
			return (GenericParameters.Input.IParameterInput)GetTimingParameter(parameter);
		}
		/// <summary>
		/// Hands the copy to PerfTuneCopy with this profile as the target, passing require_writable
		/// through unchanged.
		/// </summary>
		void IMemoryTimingInput.CopyInputFrom(IMemoryTimingReader settings, bool require_writable)
		{
			PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
		}

		#endregion

		//need clone functionality
		public Object Clone()
		{
			// Builds a new profile and fills it under this instance's lock. Entries whose value is
			// null are skipped, so the copy's key set can be smaller than the source's.
			MemoryTimingProfile v = new MemoryTimingProfile();
			lock (SyncRoot)
			{
				foreach (MemoryTimingParameters k in Normative.Keys)
				{
					// Each parameter goes through its own Clone instead of being placed by
					// reference into the copy.
					if (null != Normative[k]) v.Normative[k] = (ProfileParameter)Normative[k].Clone();
				}
			}
			return v;
		}

		#region ICloneable Members

		/// <summary>
		/// ICloneable callers reach the same public Clone.
		/// </summary>
		Object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		#region Helper functions

		/// <summary>
		/// Turns each stored parameter into a string parameter built from its ToString text. Null
		/// entries are kept as null, so the key set stays the same.
		/// </summary>
		protected SerializableDictionary<MemoryTimingParameters, ProfileParameter<string>> _RecastNormativeParameters(SerializableDictionary<MemoryTimingParameters, ProfileParameter> parameters)
		{
			SerializableDictionary<MemoryTimingParameters, ProfileParameter<string>> retValue = new SerializableDictionary<MemoryTimingParameters, ProfileParameter<string>>(parameters.Count);
			foreach (MemoryTimingParameters key in parameters.Keys)
			{
				if (null != parameters[key])
				{
					retValue.Add(key, new ProfileParameter<string>(parameters[key].ToString()));
				}
				else
				{
					retValue.Add(key, null);
				}
			}
			return retValue;
		}

		/// <summary>
		/// Reverses the string recast: each non-null entry's text is parsed with int.Parse into a
		/// ProfileParameter&lt;int&gt;, so text such as "12" becomes 12, and text that is not an
		/// integer throws FormatException. Null entries are dropped rather than carried over, and a
		/// key outside the listed timings throws.
		/// </summary>
		protected SerializableDictionary<MemoryTimingParameters, ProfileParameter> _RecastNormativeParameters(SerializableDictionary<MemoryTimingParameters, ProfileParameter<string>> parameters)
		{
			SerializableDictionary<MemoryTimingParameters, ProfileParameter> retValue = new SerializableDictionary<MemoryTimingParameters, ProfileParameter>(parameters.Count);
			foreach (MemoryTimingParameters key in parameters.Keys)
			{
				if (null != parameters[key])
				{
					switch (key)
					{
						case MemoryTimingParameters.CPC:
						case MemoryTimingParameters.Static_tRD:
						case MemoryTimingParameters.tCL:
						case MemoryTimingParameters.tFAW:
						case MemoryTimingParameters.tRASmin:
						case MemoryTimingParameters.tRC:
						case MemoryTimingParameters.tRCD:
						case MemoryTimingParameters.tRFC:
						case MemoryTimingParameters.tRP:
						case MemoryTimingParameters.tRRD:
						case MemoryTimingParameters.tRTP:
						case MemoryTimingParameters.tWR:
						case MemoryTimingParameters.tWTR:
							retValue.Add(key, new ProfileParameter<int>(int.Parse(parameters[key].ToString())));
							break;
						default:
							throw new ArgumentException("unhandled MemoryTimingParameters value", "parameter");
					}
				}
			}
			return retValue;
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Deserialization constructor for the binary path. It reads back the dictionary that
		/// GetObjectData stores under the name "NormativeParameters", so the two names have to stay
		/// equal.
		/// </summary>
		protected MemoryTimingProfile(SerializationInfo info, StreamingContext context)
		{
			Normative = (SerializableDictionary<MemoryTimingParameters, ProfileParameter>)info.GetValue("NormativeParameters", typeof(SerializableDictionary<MemoryTimingParameters, ProfileParameter>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("NormativeParameters", Normative);
		}

		#endregion ISerializable Members

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			// No schema is supplied; the XML format is defined entirely by ReadXml and WriteXml.
			return null;
		}

		/// <summary>
		/// Expects the reader positioned on this profile's wrapper element. An empty wrapper is
		/// consumed and the method returns with Normative unchanged. Otherwise it steps inside,
		/// reads the Normative element, deserializes the dictionary into a new Normative, and
		/// consumes both end tags, leaving the reader after the wrapper.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			XmlSerializer normativeSerializer = new XmlSerializer(typeof(SerializableDictionary<MemoryTimingParameters, ProfileParameter>));
			XmlSerializer normativeStringSerializer = new XmlSerializer(typeof(SerializableDictionary<string, ProfileParameter<string>>));

			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();
			// Returning here matters because an empty element has no end tag, so the two
			// ReadEndElement calls below would fail on it.
			if (wasEmpty) return;

			reader.ReadStartElement("Normative");
			Normative = (SerializableDictionary<MemoryTimingParameters, ProfileParameter>)normativeSerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes only the Normative element and its dictionary; the enclosing element comes from
		/// whatever serializer calls this. ReadXml expects exactly this nesting.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer normativeSerializer = new XmlSerializer(typeof(SerializableDictionary<MemoryTimingParameters, ProfileParameter>));
			XmlSerializer normativeStringSerializer = new XmlSerializer(typeof(SerializableDictionary<string, ProfileParameter<string>>));

			writer.WriteStartElement("Normative");
			normativeSerializer.Serialize(writer, Normative);
			writer.WriteEndElement();
		}

		#endregion IXmlSerializable Members
	}

	#endregion MemoryTimingProfile
}
