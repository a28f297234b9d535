/*
 * Shared read-only values for the whole application: relative resource file paths, logging
 * defaults and sentinel ids, password lengths, update download names and the default email API.
 * All of them are compile-time constants.
 */
using nsEnums;
using System.Windows.Forms;

namespace nsConstants
{
    public class AppConstants
    {
        public const string DbLogFileName = "DBDebug.log";
        public const string SystemLoginsXmlFileName = "Resources\\LoginSettings.xml";
        public const string DefaultChildWindowIcon = "Resources\\WindowIcon.ico";
        public const string BackgroundFileName = "Resources\\Background.png";
        public const string AccessVector = "19, 150, 150, 16, 230, 10, 7, 113";
        public const int AccessKeyLength = 24;
        /// <summary>
        /// The same comma separates the entries inside AccessVector above.
        /// </summary>
        public const char AccessValueSeparator = ',';
        public const int AppUserEncryptedPasswordLength = 64;
        public const string DefaultApplicationName = "MetaApp";
        public const int DefaultLogLevel = 2;
        /// <summary>
        /// These are two distinct negative values, so the no-log case and the below-log-level case
        /// stay distinguishable from each other.
        /// </summary>
        public const int NoLogOperationId = -1;
        public const int OutOfLogLevelOperationId = -2;
        public const int AppUserDefaultPasswordLength = 12;
        public const string UpdateUrlBase = "http://www.appvendor.example/installers/update/";
        public const string UpdateFileName = "MetaApp-update.exe";
        public const int LogUploadBatchSize = 500;
        public const int AppAdminUserId = -3;
        public const string ExceptionEmail = "error@appvendor.example";
        public const string PlainTextExceptionEmail = "exception@appvendor.example";
        public const EmailApi DefaultEmailApi = EmailApi.CrEmail;

        public const int ProgressBarDisposeTime = 5;     
    }
}
