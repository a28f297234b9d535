/*
 * Wrapper for XML serialization of the saved logins: the list becomes an XML array and the last
 * used name becomes an attribute. Setting the attribute copies the name into the list, because
 * XmlSerializer writes only a collection's items and not its fields.
 */
using System;
using System.Xml.Serialization;

namespace nsAppObjects
{
    [Serializable()]
    public class XmlSystemLogins
    {
        #region Attributes

        /// <summary>
        /// Created once here; the SystemLogins getter returns this same instance.
        /// </summary>
        private SystemLogins _systemLogins = new SystemLogins();

        private string _lastUsedLoginName = string.Empty;

        #endregion Attributes

        #region Constructors

        public XmlSystemLogins()
        { }

        #endregion Constructors

        [XmlArray]
        public SystemLogins SystemLogins
        {
            get { return _systemLogins; }
            set
            { }
        }

        [XmlAttribute]
        public string LastUsedLoginName
        {
            get { return _lastUsedLoginName; }
            set 
            {
                _lastUsedLoginName = value;
                _systemLogins.SetLastUsedLoginName(_lastUsedLoginName);
            }
        }
    }
}
