using System;
using System.Text;
using Intel.PerfTune.Public.Properties;
using System.Reflection;

namespace Intel.PerfTune.Public
{
    public static class PerfTuneStrings
    {
        public static String GetLocalizedString(this Enum value)
        {     
            // set the name of the String we have to look for
            StringBuilder resourcename = new StringBuilder();
            // The resource key is the enum type name and member name joined by an underscore, e.g.
            // a value Low of enum Level looks up "Level_Low".
            resourcename.AppendFormat("{0}_{1}", value.GetType().Name, value.ToString());

            // initalize the return 
            String result = null;

            // get the available properties of Resources
            Type resourcetype = typeof(Resources);

            // check if the string exists
            PropertyInfo strings = resourcetype.GetProperty(resourcename.ToString(), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetProperty);
            if (strings != null)
            {
                // A matching static property always has a getter, so index 0 is that accessor;
                // non-public accessors are only returned because of the true argument.
                MethodInfo getstring = strings.GetAccessors(true)[0];
                if (getstring != null && getstring.ReturnType == typeof(string))
                {
                    // call the resource, note that Resources class has to be non public for this to work set "Access modifier" to Internal
                    result = (String)getstring.Invoke(null, null);
                }
            }

            // Null when no resource with that key exists or it does not return a string; callers
            // must handle a missing translation.
            return result;
        }
    }
}
