/*
 * Runs a WQL query in a given WMI namespace and returns one property of the result as a byte
 * array. The namespace, query and property name are fixed at construction, and GetRawSmbiosData
 * may be called repeatedly.
 */
using System.Management;

namespace Intel.Utilities.WMI
{
    public class WmiRawSMBiosData
    {

        protected string m_WmiNamespace;
        protected string m_WqlQuery;
        protected string m_PropertyInOutput;

        public WmiRawSMBiosData(string wmiNamespace, string wqlQuery, string propertyInterested)
        {
            m_WmiNamespace = wmiNamespace;
            m_WqlQuery = wqlQuery;
            m_PropertyInOutput = propertyInterested;
        }

        public byte[] GetRawSmbiosData()
        {
            byte[] rawAddSMBiosData;
            object smbiosData = null;
            ConnectionOptions connectOptions = new ConnectionOptions();

            ManagementScope wmiNameSpace =
                new ManagementScope(m_WmiNamespace, connectOptions);

            ObjectQuery wmiQuery =
                new ObjectQuery(m_WqlQuery);

            ManagementObjectSearcher wmiSearch =
                new ManagementObjectSearcher(wmiNameSpace, wmiQuery);

            ManagementObjectCollection wmiCollection =
                wmiSearch.Get();

            // When several objects come back, each one overwrites smbiosData, so the last one's
            // property wins.
            foreach (ManagementObject rawSMBiosData in wmiCollection)
            {
                smbiosData = rawSMBiosData[m_PropertyInOutput];                
            }
            // The as cast yields null when no object was returned or when the property is not a
            // byte array.
            rawAddSMBiosData = smbiosData as byte[];

            return rawAddSMBiosData;
                
        }

    }

}
