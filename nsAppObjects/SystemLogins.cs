/*
 * Serializable list of saved logins that also remembers the name of the last used login. Outside
 * code can only read that name; it changes through SetLastUsedLoginName, which XmlSystemLogins
 * calls when its own attribute is set. The string indexer looks a login up by its name.
 */
using System;
using System.Collections.Generic;

namespace nsAppObjects
{
    [Serializable()]
    public class SystemLogins : List<SystemLogin>
    {
        #region Attributes

        /// <summary>
        /// Starts as an empty string rather than null, so readers get an empty string before any
        /// name is set.
        /// </summary>
        private string _lastUsedLoginName = string.Empty;

        #endregion Attributes

        #region Constructors

        public SystemLogins()
        { }

        #endregion Constructors

        #region Properties

        public string LastUsedLoginName { get { return _lastUsedLoginName; } }

        #endregion Properties

        #region Methods

        public void SetLastUsedLoginName(string lastUsedLoginName)
        {
            _lastUsedLoginName = lastUsedLoginName;
        }

        #endregion Methods

        #region Indexers

        /// <summary>
        /// Linear scan that returns the first login whose LoginName equals the argument under
        /// case-sensitive ==. It returns null when none matches, so any duplicate name after the
        /// first cannot be reached here.
        /// </summary>
        public SystemLogin this[string systemLoginName]
        {
            get 
            {

                try
                {
                    foreach (SystemLogin LoginInList in this)
                    {
                        if (LoginInList.LoginName == systemLoginName)
                        {
                            return LoginInList;
                        }
                    }

                    return null;
                }
                catch (Exception Exc)
                {
                    throw (new Exception("Chyba pri získavaní systémového prihlásenia podľa zvoleného názvu\n\n" + Exc.Message));   
                }
            }
        }

        #endregion Indexers
    }
}
