using System;
using System.Data;
using System.ComponentModel;

using nsEnums;
using System.Collections.Generic;
using nsDB;

namespace nsAppObjects
{
    /// <summary>
    /// Trieda vraciajuca udaje o prava pristupu
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AppAccessRight : IEquatable<AppAccessRight>
    {
        /// <summary>
        /// Udaje z databazy
        /// </summary>
        private DataRow _data = null;
        /// <summary>
        /// Typ pristupoveho prava
        /// </summary>
        private ElementAccessType? _accessType = null;
        /// <summary>
        /// ID elementu, na ktory sa pristupove pravo vztahuje
        /// </summary>
        private int? _elementId = null;
        /// <summary>
        /// ID pouzivatela, ktoreho sa pristupove pravo tyka
        /// </summary>
        private int? _userId = null;
        /// <summary>
        /// Ci ide o systemove pristupove pravo pouzivatela
        /// </summary>
        private bool? _isSystemUserAccessRight = null;
        /// <summary>
        /// Ci ide o pristupove pravo aktualneho pouzivatela
        /// </summary>
        private bool? _isCurrentUserAccessRight = null;
        /// <summary>
        /// Ci ide o systemove pristupove pravo pre element
        /// </summary>
        private bool? _isSystemElementAccessRight = null;
        /// <summary>
        /// Ci ide o pristupove pravo pre aktualny element
        /// </summary>
        private bool? _isCurrentElementAccessRight = null;

        /// <summary>
        /// Zakladny konstruktor AppAccessRight
        /// </summary>
        /// <param name="data">Datovy riadok udajov o pristupovom pravo</param>
        public AppAccessRight(DataRow data)
        {
            // A null row is rejected here, so every constructed instance has a row to read.
            try
            {
                // Nacitanie udajov
                if (data == null) throw new Exception("Vstupné dáta nemajú nastavenú žiadnu hodnotu");
                _data = data;
            }
            catch (Exception e)
            {
                // Callers get a plain Exception carrying this prefix followed by the inner
                // message. The inner exception object is not attached.
                throw new Exception("Chyba pri inicializácii triedy AppAccessRight\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Vytvorenie prava pristupu z tohto prava, kde sa maximum pouzitelneho pristupu obmedzi na hodnotu "maxAccessType"
        /// </summary>
        /// <param name="maxAccessType">Maximum pouzitelneho pristupu</param>
        /// <returns>Pravo pristupu z pohladu pouzivania</returns>
        public AppAccessRight RestrictedTo(ElementAccessType maxAccessType)
        {
            try
            {
                // Relies on the numeric order of ElementAccessType members. A right at or below
                // the cap is returned as this same instance, so only stronger rights produce a
                // copy.
                if (AccessType > maxAccessType)
                {
                    AppAccessRight restrictedAccessRight;

                    // The cache belongs to this instance and is keyed by the cap, so repeated
                    // calls with the same cap return the same restricted object rather than
                    // cloning the row again.
                    if (_restrictedAccessRightsCache.ContainsKey(maxAccessType))
                        restrictedAccessRight = _restrictedAccessRightsCache[maxAccessType];
                    else
                    {
                        restrictedAccessRight = InternalRestrictedTo(maxAccessType);
                        _restrictedAccessRightsCache[maxAccessType] = restrictedAccessRight;
                    }

                    return restrictedAccessRight;
                }
                else return this;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri obmedzovaní prístupového práva na zvolené maximum\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Vytvorenie prava pristupu z tohto prava, kde sa maximum pouzitelneho pristupu obmedzi na hodnotu "maxAccessType"
        /// </summary>
        /// <param name="maxAccessType">Maximum pouzitelneho pristupu</param>
        /// <returns>Pravo pristupu z pohladu pouzivania</returns>
        private AppAccessRight InternalRestrictedTo(ElementAccessType maxAccessType)
        {
            try
            {
                // Works on a clone so the original row and this instance's cached AccessType stay
                // unchanged.
                DataRow copy = DB.Clone(Data);
                // Stores the enum member name, which is the form the AccessType getter reads back
                // with Enum.Parse. The new instance starts with empty lazy fields, so it reports
                // the capped level.
                copy["acctypecode"] = maxAccessType.ToString();
                return new AppAccessRight(copy);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri obmedzovaní prístupového práva na zvolené maximum (internal)\n\n" + e.Message);
            }
        }

        #region Properties

        /// <summary>
        /// Default access right for stuff
        /// </summary>
        public static AppAccessRight Default
        {
            get
            {
                // Built lazily on first access and then shared by all callers through the static
                // field.
                if (_default == null) _default = new AppAccessRight(AppData.DefaultAccessRight);
                return _default;
            }
        }

        /// <summary>
        /// Udaje z databazy
        /// </summary>
        private DataRow Data
        {
            get
            {
                // Only reachable if _data is null. The constructor never stores null, because it
                // throws first.
                if (_data == null) throw new Exception("Prístupové právo nie je zadefinované");
                else return _data;
            }
        }

        /// <summary>
        /// Typ pristupoveho prava
        /// </summary>
        public ElementAccessType AccessType
        {
            get
            {
                // Each value is read from the row once and then cached, so later edits to the row
                // are not seen. While the column is DBNull nothing is cached, and every access
                // throws again.
                if (!_accessType.HasValue)
                {
                    // Naplnenie povodnej hodnoty
                    if (Data["acctypecode"] != DBNull.Value)
                        _accessType = (ElementAccessType)Enum.Parse(typeof(ElementAccessType), Data["acctypecode"].ToString());
                    else throw new Exception("Nezadaný názov typu prístupového práva na meta-element pre aktuálneho používateľa");
                }

                return _accessType.Value;
            }
        }

        /// <summary>
        /// ID elementu, na ktory sa pristupove pravo vztahuje
        /// </summary>
        public int ElementId
        {
            get
            {
                // Both DBNull and an empty string count as missing here.
                if (!_elementId.HasValue)
                {
                    // Naplnenie povodnej hodnoty
                    if (Data["elementid"] != DBNull.Value && !String.IsNullOrEmpty(Data["elementid"].ToString()))
                        _elementId = Convert.ToInt32(Data["elementid"]);
                    else throw new Exception("Nezadané ID elementu");
                }

                return _elementId.Value;
            }
        }

        /// <summary>
        /// ID pouzivatela, ktoreho sa pristupove pravo tyka
        /// </summary>
        public int UserId
        {
            get
            {
                if (!_userId.HasValue)
                {
                    // Naplnenie povodnej hodnoty
                    if (Data["userfk"] != DBNull.Value && !String.IsNullOrEmpty(Data["userfk"].ToString()))
                        _userId = Convert.ToInt32(Data["userfk"]);
                    else throw new Exception("Nezadané ID používateľa");
                }

                return _userId.Value;
            }
        }

        /// <summary>
        /// Ci ide o systemove pristupove pravo pouzivatela
        /// </summary>
        public bool IsSystemUserAccessRight
        {
            get
            {
                if (!_isSystemUserAccessRight.HasValue)
                {
                    // Naplnenie povodnej hodnoty
                    if (Data["userfk"] != DBNull.Value)
                        _isSystemUserAccessRight = (Convert.ToInt32(Data["userfk"].ToString()) == Access.SystemUserId);
                    else throw new Exception("Nezadaný používateľ prístupového práva");
                }

                return _isSystemUserAccessRight.Value;
            }
        }

        /// <summary>
        /// Ci ide o pristupove pravo aktualneho pouzivatela
        /// </summary>
        public bool IsCurrentUserAccessRight
        {
            get
            {
                // A right held by the root user also counts as the current user's right.
                if (!_isCurrentUserAccessRight.HasValue)
                {
                    // Naplnenie povodnej hodnoty
                    if (Data["userfk"] != DBNull.Value)
                        _isCurrentUserAccessRight
                            = (Convert.ToInt32(Data["userfk"].ToString()) == Access.CurrentUserId 
                            || Convert.ToInt32(Data["userfk"].ToString()) == Access.RootUserId);
                    else throw new Exception("Nezadaný používateľ prístupového práva");
                }

                return _isCurrentUserAccessRight.Value;
            }
        }

        /// <summary>
        /// Ci ide o systemove pristupove pravo pre element
        /// </summary>
        public bool IsSystemElementAccessRight
        {
            get
            {
                if (!_isSystemElementAccessRight.HasValue)
                {
                    // Naplnenie povodnej hodnoty
                    if (Data["elementid"] != DBNull.Value)
                        _isSystemElementAccessRight = (Convert.ToInt32(Data["elementid"].ToString()) == -2);
                    else throw new Exception("Nezadaný element prístupového práva");
                }

                return _isSystemElementAccessRight.Value;
            }
        }

        /// <summary>
        /// Ci ide o pristupove pravo pre aktualny element
        /// </summary>
        public bool IsCurrentElementAccessRight
        {
            get
            {
                if (!_isCurrentElementAccessRight.HasValue)
                {
                    // Naplnenie povodnej hodnoty
                    if (Data["elementid"] != DBNull.Value)
                        _isCurrentElementAccessRight = (Convert.ToInt32(Data["elementid"].ToString()) != -2);
                    else throw new Exception("Nezadaný element prístupového práva");
                }

                return _isCurrentElementAccessRight.Value;
            }
        }
        #endregion

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
                // Uses the same three fields as Equals, so equal rights hash equally. The strings
                // are joined without a separator, so UserId 12 with ElementId 3 and UserId 1 with
                // ElementId 23 give the same string. That only causes a collision; Equals still
                // tells them apart. Throws if any of the three columns is missing.
                return (AccessType.ToString() + UserId.ToString() + ElementId.ToString()).GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/> otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is AppAccessRight))
                return false;

            return Equals((AppAccessRight)obj);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="accessRight">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        public bool Equals(AppAccessRight accessRight)
        {
            // Casting to object keeps this null test from calling the overloaded operator ==,
            // which would call Equals again.
            if ((object)accessRight == null)
                return false;

            // Other row columns are ignored. A restricted copy therefore equals any right with the
            // same level, user and element.
            return (AccessType == accessRight.AccessType
                && UserId == accessRight.UserId
                && ElementId == accessRight.ElementId);
        }

        public static bool operator == (AppAccessRight a, AppAccessRight b)
        {
            // Also covers both operands being null, which counts as equal.
            if (ReferenceEquals(a, b))
                return true;

            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(AppAccessRight a, AppAccessRight b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Static, so every instance shares one Default object.
        /// </summary>
        private static AppAccessRight _default = null;
        /// <summary>
        /// Obmedzene prava pristupu pre zadane maximalne pravo (kvoli cachovaniu)
        /// </summary>
        private Dictionary<ElementAccessType, AppAccessRight> _restrictedAccessRightsCache = new Dictionary<ElementAccessType,AppAccessRight>();
    }
}
