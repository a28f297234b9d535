using System.Collections.Generic;

namespace nsConstants
{
    public class DBConstants
    {
        // Timeout on setting change causes losing all connections, allow min 10 sec timeout
        public const int NewConnectionTimeout = 10;

        /// <summary>
        /// Prepended to names to build SQL parameter names.
        /// </summary>
        public const string SqlParameterPrefix = "@";
        public const int ColumnAliasMaxLength = 30;

        /// <summary>
        /// Intervals are in milliseconds; 58000 is just under a minute.
        /// </summary>
        public const int DbPingInterval = 58000;
        public const int ReconnectInterval = 1000;
        /// <summary>
        /// Caps consecutive forced reconnects so a failing connection does not loop forever.
        /// </summary>
        public const int MaxSuccessfulForcedReconnectAttemptsInStack = 3;

        /// <summary>
        /// Additional timeout to extend default usually like 30 sec
        /// Some stored procedures does a lot of data update and progressBar for these SP execution should wait long time
        /// </summary>
        public const int ExtendedTimeout = 1000;

        /// <summary>
        /// Timeouts are in seconds; DefaultTimeout is mutable so a setting can override it, and
        /// OriginalDefaultTimeout allows it to be reset.
        /// </summary>
        public const int OriginalDefaultTimeout = 0;
        public static int DefaultTimeout = OriginalDefaultTimeout;
        
        public const int UploadTimeout = 300;
        public const int NoSessionId = 0;
        /// <summary>
        /// Negative so it cannot be mistaken for a real session id, which comes from the
        /// SessionSource sequence.
        /// </summary>
        public const int NoSessionSourceSessionId = -100;
        public const string SessionSource = "app_log_sessionid_seq";
        public const int SystemDateTimeSynchronizationInterval = 60000;

        /// <summary>
        /// These are lower-case names; a case-sensitive lookup will not match the upper-case names
        /// in MetaConstants.
        /// </summary>
        public static readonly List<string> SystemColumnsInDataTable = new List<string>
        {
            "id",
            "validfrom",
            "validto",
            "changedbyfk",
            "createdbyfk",
            "lastchange",
            "isrecordclosed",
            "issystemrecord"
        };

        /// <summary>
        /// Case-sensitive match on the server error text; a null message throws.
        /// </summary>
        public static bool IsInvalidNameOrPassword(string errorMessage)
        {
            return errorMessage.Contains("password authentication failed");
        }

        /// <summary>
        /// Broad match: any message containing "connection" or "timeout" in any case counts as
        /// broken, so some unrelated errors also match. A null message throws.
        /// </summary>
        public static bool IsBrokenConnectionErrorMessage(string errorMessage)
        {
            return errorMessage.ToLower().Contains("connection") || errorMessage.ToLower().Contains("timeout");
        }
    }
}
