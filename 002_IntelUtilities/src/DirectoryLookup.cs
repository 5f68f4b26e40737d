using System;

namespace Intel.Utilities
{
    public static class DirectoryLookup
    {
        public static string ApplicationDirectory()
        {
            string localData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // The path ends with a backslash, so callers append file names without a separator.
            return localData + @"\" + Properties.Resources.Directory_AppDataCoreDirectory + @"\"
                + Properties.Resources.Directory_AppDataSpecificDirectory + @"\";
        }
    }
}
