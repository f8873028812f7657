// Stand-in for the device's local notifications: it keeps the scheduled notifications in memory.
using System.Collections.Generic;

namespace Ixberex
{
    public class NotificationMgr : TMonoSingleton<NotificationMgr>
    {
        public readonly List<string> scheduled = new List<string>();

        public void CleanNotification()
        {
            scheduled.Clear();
        }

        public void SendNotification(string title, string msg, int hour, bool repeat)
        {
            scheduled.Add(hour + ":00 " + (repeat ? "daily " : "") + title + " - " + msg);
        }
    }
}
