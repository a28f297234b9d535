/*
 * Key names for application setting lookups; each value equals its own identifier, so lookups must
 * use these exact spellings.
 */
using nsEnums;
using System.Windows.Forms;

namespace nsConstants
{
    public class AppSettingsConstants
    {
        public const string MinAppVersion = "MinAppVersion";
        public const string MaxAppVersion = "MaxAppVersion";
        public const string DefaultDBTimeOut = "DefaultDBTimeOut";
        public const string LogLevel = "LogLevel";
        public const string DBModelVersion = "DBModelVersion";
    }
}
