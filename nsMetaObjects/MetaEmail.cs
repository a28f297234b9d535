/*
 * Wraps one DataRow and exposes three values read lazily from it: a name, a description and SQL
 * select text. Name and Description choose their column by asking AppSettings whether the database
 * model is version 2.00 or higher. Each value is cached in a field after its first non-empty read,
 * and a DBNull column makes its getter throw. Equality and hashing are built from all three
 * values, so they read the row and can throw just as the getters do.
 */
using System;
using System.Data;
using nsAppObjects;

namespace nsMetaObjects
{
    public class MetaEmail : IEquatable<MetaEmail>
    {
        private DataRow _data = null;
        public DataRow Data
        {
            get {
                if(_data == null) throw new Exception("Automatický email nie je zadefinovaný");
                return _data; }
        }

        #region TableData

        /// <summary>
        /// Cached on first read, but the IsNullOrEmpty test means an empty column value is never
        /// kept, so the row and the version check are consulted again on every later call.
        /// </summary>
        private string _name = null;
        public string Name
        {
            get
            {
                if (String.IsNullOrEmpty(_name))
                {
                    // With model 2.00 or higher the name comes from notificationname, otherwise
                    // from emailname; Description follows the same split between its two columns.
                    if (nsAppObjects.AppData.AppSettings.IsDBModelVersionOrHigher("2.00"))
                    {
                        if (Data["notificationname"] != DBNull.Value)
                            _name = Data["notificationname"].ToString();
                        else throw new Exception("Nezadaný názov automatického emailu");
                    }
                    else
                    {
                        if (Data["emailname"] != DBNull.Value)
                            _name = Data["emailname"].ToString();
                        else throw new Exception("Nezadaný názov automatického emailu");
                    }
                }
                return _name;
            }
        }

        private string _description = null;
        public string Description
        {
            get
            {
                if (String.IsNullOrEmpty(_description))
                {
                    if (nsAppObjects.AppData.AppSettings.IsDBModelVersionOrHigher("2.00"))
                    {
                        if (Data["notificationdescription"] != DBNull.Value)
                            _description = Data["notificationdescription"].ToString();
                        else throw new Exception("Nezadaný popis automatického emailu");
                    }
                    else
                    {
                        if (Data["emaildescription"] != DBNull.Value)
                            _description = Data["emaildescription"].ToString();
                        else throw new Exception("Nezadaný popis automatického emailu");
                    }
                }
                return _description;
            }
        }

        /// <summary>
        /// Unlike Name and Description, the SQL text column does not depend on the model version.
        /// </summary>
        private string _sqlSelect = null;
        public string SqlSelect
        {
            get
            {
                if (String.IsNullOrEmpty(_sqlSelect))
                {
                    if (Data["sqlselect"] != DBNull.Value)
                        _sqlSelect = Data["sqlselect"].ToString();
                    else throw new Exception("Nezadaný SQL výraz automatického emailu");
                }
                return _sqlSelect;
            }
        }

        #endregion

        /// <summary>
        /// A null row is rejected here and rethrown inside a wrapping exception, so callers see the
        /// class prefix and the inner text joined by a blank line.
        /// </summary>
        public MetaEmail(DataRow data)
        {
            try
            {
                if (data == null) throw new Exception("Vstupné dáta nemajú nastavenú žiadnu hodnotu");
                _data = data;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy MetaEmail\n\n" + ex.Message);
            }
        }

        #region Equals & HashCode

        /// <summary>
        /// Hashes the concatenation of the same three values Equals compares; different splits such
        /// as "ab"+"c" and "a"+"bc" give the same hash but are not equal.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.Name + this.Description + this.SqlSelect).GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is MetaEmail))
                return false;
            else
                return Equals((MetaEmail)obj);
        }

        public bool Equals(MetaEmail metaEmail)
        {
            if ((object)metaEmail == null)
                return false;
            return (this.Name == metaEmail.Name && this.Description == metaEmail.Description && this.SqlSelect == metaEmail.SqlSelect);
        }

        /// <summary>
        /// Casting to object compares references without re-entering this operator; two nulls are
        /// equal, one null is not, and only two non-null instances reach the value comparison.
        /// </summary>
        public static bool operator ==(MetaEmail a, MetaEmail b)
        {
            if ((object)a == (object)b)
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(MetaEmail a, MetaEmail b)
        {
            return !(a == b);
        }

        #endregion
    }
}
