/*
 * Name strings for two thread groups: progress-bar background work and database pinging.
 */
using nsEnums;
using System.Windows.Forms;

namespace nsConstants
{
    public class CommonMDIThreadsConstants
    {
        public const string BackgroundThreadsWithProgressBarGroupName = "BACKGROUND_THREADS_WITH_PROGRESSBAR";
        public const string DbPingThreadGroupName = "DB_PING_THREAD";
    }
}
