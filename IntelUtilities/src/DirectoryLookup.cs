using System;
using System.IO;

namespace Intel.Utilities
{
    public static class DirectoryLookup
    {
        public static string ApplicationDirectory()
        {
            string localData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            string directory = Path.Combine(localData, Properties.Resources.Directory_AppDataCoreDirectory,
                Properties.Resources.Directory_AppDataSpecificDirectory);
            // Created when missing (the installer's part), so callers can write into it at once.
            Directory.CreateDirectory(directory);
            // The path ends with a separator, so callers append file names without one.
            return directory + Path.DirectorySeparatorChar;
        }
    }
}
