/*
 * Fetches the raw SMBIOS table through a WMI query, splits it into individual structures and wraps
 * each one in a typed object that callers fetch by type number. The constructor does all of this
 * work: it reads the bytes and refuses an empty buffer. _LoadStructures then walks the buffer once
 * to cut out each structure and a second time to build the objects. GetStructureList only reads
 * the resulting collection, so it relies on the constructor having completed.
 */
using System;
using System.Collections.Generic;
using Intel.Utilities.WMI;

namespace Intel.Utilities.Smbios
{
    public class SmbiosData
    {

        #region Private Members
        protected const string WMI_NAMESPACE = @"ROOT\WMI";
        protected const string WQL_QUERY = "select * from MSSMBios_RawSMBiosTables";
        protected const string WMI_SMBIOS_PROPERTY = "SMBiosData";
        protected const int LENGTH_OF_TWO_ZEROS = 2;
        /// <summary>
        /// Offset of the two-byte structure handle, which follows the type byte and the length
        /// byte.
        /// </summary>
        protected const byte HANDLE_INDEX = 2;
        protected const byte TYPE_17 = 17;
        protected const byte TYPE_2 = 2;
        protected const byte TYPE_0 = 0;
                

        protected Utilities.WMI.WmiRawSMBiosData m_WmiSmbiosData;
        protected byte[] m_smbiosValueArray;
        #endregion

        #region Private Methods
        protected List<SmbiosTypeData> m_SmbiosDataCollection;
        protected int m_SmbiosDataWholeLength;
        #endregion
        public SmbiosData()
        {
            m_WmiSmbiosData = new WmiRawSMBiosData(WMI_NAMESPACE, WQL_QUERY, WMI_SMBIOS_PROPERTY);
            m_smbiosValueArray = m_WmiSmbiosData.GetRawSmbiosData();
            m_SmbiosDataWholeLength = m_smbiosValueArray.Length;

            // Check if there were any records returned
            // seems like hyper v, sets the smbios array to a buffer of 0s--we don't want a 0-length buffer.
            if (m_SmbiosDataWholeLength > 0)
            {
                _LoadStructures();
            }
            else
            {
                // Construction fails here with a plain Exception, so no instance exists over an
                // empty table and callers must be ready to catch it.
                throw new Exception("No Smbios Data returned");
            }
        }

        protected void _LoadStructures()
        {           
            m_SmbiosDataCollection = new List<SmbiosTypeData>();
            List<byte[]> arrayList = new List<byte[]>();
            bool firstTimeInForLoop = false, lastTimeinForLoopMatched = false;
            for (int i = 0; i < m_SmbiosDataWholeLength; i++ )
            {
                // A new structure starts at offset 0 or wherever the previous structure set
                // firstTimeInForLoop. Every other iteration falls through without doing anything.
                if (i == 0 || firstTimeInForLoop)
                {
                    firstTimeInForLoop = false;
                    int startIndex = i;
                    int remainingSMBios = m_SmbiosDataWholeLength - startIndex;
                    // Byte 1 of each structure is the length of its formatted area, so the string
                    // set begins at startIndex + length.
                    byte length = m_smbiosValueArray[startIndex + 1];
                    int endIndex = startIndex + length;
                    // Two zeros straight after the formatted area mean the structure carries no
                    // strings, so it is exactly length + 2 bytes long.
                    if( m_smbiosValueArray[startIndex + length] == 0 && m_smbiosValueArray[startIndex + length+1] == 0)
                    {
                        byte[] structureArr;
                        int counter = 0;
                        int searchInterval = startIndex;
                        structureArr = new byte[length + 2];
                        for (int j = 0; j < length + 2; j++)
                        {
                            structureArr[counter++] = m_smbiosValueArray[searchInterval++];
                        }
                        
                        // Determines if the rest of the array is all nullchar data and need not be iterated.
                        if (length + 2 != remainingSMBios)
                        {
                            firstTimeInForLoop = true;
                        }
                        
                        // Together with the loop's own increment, this moves i to startIndex +
                        // length + 2, the first byte of the next structure. For example, a 4-byte
                        // formatted area at offset 0 puts the next structure at 6.
                        i = i + length + 1;
                        arrayList.Add(structureArr);
                    }
                    else
                    {
                        // Otherwise the code scans forward for the double zero that ends the
                        // string set, and endIndex stops on the first of the two zeros.
                        for(int j=0; j < remainingSMBios; j++)
                        {
                            if(m_smbiosValueArray[endIndex] == 0 && m_smbiosValueArray[endIndex+1] == 0)
                            {
                                lastTimeinForLoopMatched = true;
                                break;
                            }
                            endIndex++;
                        }
                        if(lastTimeinForLoopMatched)
                        {
                            int counter = 0;
                            lastTimeinForLoopMatched = false;
                            byte[] structureArr;
                            // Example: a formatted length of 4 at offset 0 followed by 'X', 0, 0
                            // stops the scan with endIndex 5, so 7 bytes (offsets 0 to 6) are
                            // copied.
                            structureArr = new byte[(endIndex-startIndex)+2];
                            for (int searchInterval = i; searchInterval < endIndex + 2; searchInterval++)
                            {
                                structureArr[counter] = m_smbiosValueArray[searchInterval];
                                counter++;
                            }

                            arrayList.Add(structureArr);
                        }

                        // Determines if the rest of the array is all nullchar data and need not be iterated.
                        if (((endIndex - startIndex) + 2) != remainingSMBios)
                        {
                            firstTimeInForLoop = true;
                        }
                        // With the loop increment, i lands on endIndex + 2, just past the
                        // terminating zeros.
                        i = endIndex + 1;
                    }
                }
            }

            // In the second pass, each cut-out structure becomes an object chosen by its type
            // byte. Types 0, 2 and 17 get their specific classes, and every other type gets the
            // generic SmbiosTypeData.
            foreach (byte[] smbiosStructureInfo  in arrayList)
            {
                byte type = smbiosStructureInfo[0];
                // BitConverter reads bytes 2 and 3 in the machine's byte order.
                UInt16 handle = BitConverter.ToUInt16(smbiosStructureInfo, HANDLE_INDEX);
                switch (type)
                {
                    case TYPE_0:
                        {
                            m_SmbiosDataCollection.Add(new SmbiosType0(smbiosStructureInfo[0], smbiosStructureInfo[1],handle ,smbiosStructureInfo));
                            break;
                        }                                           
                    case TYPE_2:
                        {
                            m_SmbiosDataCollection.Add(new SmbiosType2(smbiosStructureInfo[0], smbiosStructureInfo[1], handle, smbiosStructureInfo));
                            break;
                        }
                    case TYPE_17:
                        {
                            m_SmbiosDataCollection.Add(new SmbiosType17(smbiosStructureInfo[0], smbiosStructureInfo[1], handle, smbiosStructureInfo));
                            break;
                        }
                    default:
                        {
                            m_SmbiosDataCollection.Add(new SmbiosTypeData(smbiosStructureInfo[0], smbiosStructureInfo[1], handle, smbiosStructureInfo));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Takes a BYTE representing an SMBIOS type being requested
        /// and returns list of Data objects.
        /// </summary>
        /// <param name="type">The SMBIOS structure type to look for.</param>
        /// <returns>All loaded structures of that type.</returns>
        public List<SmbiosTypeData> GetStructureList(byte type)
        {
            // Returns a fresh list in load order, or an empty one when nothing matches. The
            // objects in it are the same ones this instance holds.
            List<SmbiosTypeData> structList = new List<SmbiosTypeData>();

            foreach (SmbiosTypeData smbiosStruct in m_SmbiosDataCollection)
            {
                if (smbiosStruct.Type == type)
                {
                    structList.Add(smbiosStruct);
                }
            }
            return structList;
        }

    }

} // End of Smbios namespace.
