/*
 * Sends BIOS service start and stop notifications, but only when the BIOS reports that it wants
 * them. Whether they are wanted is asked of biosControl once, through the cached
 * _InitShutdownNotificationsRequired property. Both send methods and NotificationRequired read
 * that same property, so whichever is called first triggers the BIOS query.
 */
using Intel.Utilities;
using System.Diagnostics;

namespace Intel.PerfTune.ServerUtilities
{
    public static class ServiceInitShutdownNotice
    {
        private static BiosAccessLib.BiosSettingControlClass biosControl = new BiosAccessLib.BiosSettingControlClass();

        /// <summary>
        /// Null means the BIOS has not been asked yet. After the first read it keeps the answer for
        /// the life of the process, so the BIOS is never queried again.
        /// </summary>
        private static bool? initNoticeRequired = null;

        private static bool _InitShutdownNotificationsRequired
        {
            get
            {
                bool returnVal = false;
                if (initNoticeRequired.HasValue)
                {
                    returnVal = initNoticeRequired.Value;
                }
                else
                {
                    byte required = new byte();
                    biosControl.InitNoticeRequired(ref required);
                    // Any nonzero byte counts as required: 1 or 0xFF both give true, and only 0
                    // gives false.
                    if (required != 0)
                    {
                        returnVal = true;
                    }
                    initNoticeRequired = returnVal;
                }
                return returnVal;
            }
        }

        public static void SendInitializationNotice()
        {
            if (biosControl == null)
            {
                throw new System.InvalidOperationException("biosControl did not initialize correctly");
            }
            if (_InitShutdownNotificationsRequired)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, "Sending service initialization notification SMI.");
                biosControl.NotifyServiceInitialization();
            }
        }

        public static void SendShutdownNotice()
        {
            if (biosControl == null)
            {
                throw new System.InvalidOperationException("biosControl did not initialize correctly");
            }
            if (_InitShutdownNotificationsRequired)
            {
                ExceptionHandling.Log(EventLogEntryType.Information, "Sending service shutdown notification SMI.");
                biosControl.NotifyServiceShutdown();
            }
        }

        public static bool NotificationRequired()
        {
            return _InitShutdownNotificationsRequired;
        }
    }
}
