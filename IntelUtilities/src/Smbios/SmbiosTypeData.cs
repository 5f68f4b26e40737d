/*
 * Base holder for one SMBIOS structure: it keeps the type, formatted-area length, handle and raw
 * bytes, and resolves the structure's string references for subclasses. _GetDataString turns a
 * string number stored in the formatted area into text. It uses _GetStartAndEndIndex to locate
 * that string in the null-separated set that follows.
 */
using System;
using System.Text;

namespace Intel.Utilities.Smbios
{
    public class SmbiosTypeData : ISmbiosTypeData
    {
        protected byte m_Type;
        protected byte m_Length;
        protected UInt16 m_Handle;

        protected byte[] m_smbiosStructureInfo;
						
        /// <summary>
        /// The byte at index is a 1-based string number. Any failure to locate or decode the
        /// string, including a number beyond the strings present, yields an empty string rather
        /// than an exception.
        /// </summary>
        protected string _GetDataString(int index) // 1st = 1 ... n = n+1
        {
            int startIndex = 0, endIndex = 0, size = 0;
            string data = "";
                        
            // if index value is 0, bypass check and return empty string.
            if (m_smbiosStructureInfo[index] > 0)
            {
                try
                {
                    _GetStartAndEndIndex(index, ref startIndex, ref endIndex);
                    size = endIndex - startIndex;

                    // ASCII decoding turns bytes above 127 into '?'.
                    data = System.Text.Encoding.ASCII.GetString(m_smbiosStructureInfo, startIndex, size);
                }
                catch
                {
                    data = "";
                }
            }
            
            return data;
        }
    
        /// <summary>
        /// Counts zero bytes from the end of the formatted area. Each zero ends one string, and
        /// start moves past it until the requested number is reached. Example: with length 4 and
        /// the bytes 'A','B',0,'C','D',0,0 from offset 4, number 2 gives start 7 and end 9, so the
        /// result is "CD".
        /// </summary>
        protected void _GetStartAndEndIndex(int index, ref int start, ref int end)
        {
            int j = 0;
            // The formatted area holds m_Length bytes, so the first string starts at index m_Length.
            start = m_Length;
            end = 0;
            int value = m_smbiosStructureInfo[index];

            for (int i = start; i < m_smbiosStructureInfo.Length; i++)
            {
                if (m_smbiosStructureInfo[i] == 0)
                {
                    j++;
                    if (value == j)
                    {
                        end = i;
                        break;
                    }
                    else
                    {
                        start = i + 1;
                    }
                }
            }
        
            // Fewer terminators than the requested number means the string set is too short to
            // hold it.
            if(value > j) // not reach the index.
            {
                throw new Exception("String not found at requested index.");
            }
        }

        // public properties
        public virtual byte Type { get { return m_Type; } }
        public virtual UInt16 Handle { get { return m_Handle; } }
        
        public SmbiosTypeData(byte type, byte length, UInt16 handle, byte[] rawStructureInfo)
        {
            m_Type = type;
            m_Length = length;
            m_Handle = handle;
            // The array is stored by reference, not copied.
            m_smbiosStructureInfo = rawStructureInfo;
        }
    }
}
