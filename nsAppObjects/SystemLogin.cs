/*
 * Serializable set of connection details for one saved login: server, port, database, credentials
 * and key. It also holds the last application user name and a flag marking the last used login.
 * All members are plain auto-properties with no checks.
 */
using System;

namespace nsAppObjects
{
    [Serializable()]
    public class SystemLogin
    {
        #region Properties

        public int LoginId { get; set; }

        public string LoginName { get; set; }

        public string Server { get; set; }

        public int Port { get; set; }

        public string Database { get; set; }
        
        public string UserName { get; set; }

        public string Password { get; set; }

        public string Key { get; set; }

        public string LastUsedAppUserName { get; set; }

        public bool IsLastUsedLogin { get; set; }

        #endregion Properties
    }
}
