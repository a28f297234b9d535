/*
 * Wraps one DataRow holding a named property with an optional string value and a flag, caching
 * each value read from it. The Value setter writes straight into the row and drops the cache so
 * the next read picks up the new column content. Equality and hashing combine the name, value and
 * flag.
 */
using System;
using System.Data;

namespace nsMetaObjects
{
    public class MetaProperty : IEquatable<MetaProperty>
    {
        private DataRow _data = null;
        public DataRow Data
        {
            get
            {
                if (_data == null) throw new Exception("MetaVlastnosť nie je zadefinovaná");
                return _data;
            }
        }

        /// <summary>
        /// Starts empty rather than null; IsNullOrEmpty treats both alike, so an empty name column
        /// is reread on every call.
        /// </summary>
        private string _name = String.Empty;
        public string Name
        {
            get
            {
                if (String.IsNullOrEmpty(_name))
                {
                    if (Data["propertyname"] != DBNull.Value)
                        _name = Data["propertyname"].ToString();
                    else throw new Exception("Nezadaný názov vlastnosti");
                }
                return _name;
            }
        }

        private string _value = String.Empty;
        /// <summary>
        /// A separate flag is needed because null is a valid cached result for a DBNull column,
        /// which a null check on _value could not tell apart from not yet read.
        /// </summary>
        private bool _isValueCached = false;
        public string Value
        {
            get
            {
                if (!_isValueCached)
                {
                    if (Data["propertyvalue"] != DBNull.Value)
                        _value = Data["propertyvalue"].ToString();
                    else
                        _value = null;
                    _isValueCached = true;
                }
                return _value;
            }
            // Clearing the flag makes the next get reread the column instead of returning the
            // stale cached text.
            set { Data["propertyvalue"] = value; _isValueCached = false; }
        }

        private bool? _isMetaProperty = null;
        public bool IsMetaProperty
        {
            get
            {
                // True only when the column's text equals true.ToString(), which is True; a
                // boolean true column yields True, while a lowercase string true yields false.
                if (!_isMetaProperty.HasValue)
                    _isMetaProperty = (Data["ismetaproperty"] != DBNull.Value && Data["ismetaproperty"].ToString() == true.ToString());
                return _isMetaProperty.Value;
            }
        }
        public MetaProperty(DataRow data)
        {
            try
            {
                if (data == null) throw new Exception("Vstupné dáta nemajú nastavenú žiadnu hodnotu");
                _data = data;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy MetaProperty\n\n" + ex.Message);
            }
        }

        #region Equals & HashCode

        /// <summary>
        /// String concatenation treats a null Value as empty, so a null value and an empty one hash
        /// alike while Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.Name + this.Value + this.IsMetaProperty.ToString()).GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is MetaProperty))
                return false;
            else
                return Equals((MetaProperty)obj);
        }

        public bool Equals(MetaProperty metaProperty)
        {
            if ((object)metaProperty == null)
                return false;
            return (Name == metaProperty.Name && Value == metaProperty.Value && IsMetaProperty == metaProperty.IsMetaProperty);
        }

        public static bool operator ==(MetaProperty a, MetaProperty b)
        {
            if ((object)a == (object)b)
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(MetaProperty a, MetaProperty b)
        {
            return !(a == b);
        }

        #endregion
    }
}
