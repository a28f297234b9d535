/*
 * Wraps one DataRow describing a pairing of a source key and a destination key, exposing its name,
 * an EGKType parsed from a type name, both key values, an order index, a flag for a
 * multiple-source marker and a derived column alias. Each value is read lazily, cached in a string
 * or nullable field, and a DBNull column makes its getter throw. The ExpandableObjectConverter
 * attribute lets property grids show the members as expandable sub-properties. Equality and
 * hashing use only the two keys and the type.
 */
using System;
using System.ComponentModel;
using System.Data;
using nsEnums;
using nsDB;

namespace nsMetaObjects
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MetaGroupKey : IEquatable<MetaGroupKey>
    {
        /// <summary>
        /// Private, unlike the Data property of the other Meta classes, so the row is reachable
        /// only through the properties below.
        /// </summary>
        private DataRow _data;
        private DataRow Data
        {
            get {
                if(_data == null) throw new Exception("Kombinácia kľúčov nie je zadefinovaná");
                return _data; }
        }

        private string _name;
        public string Name
        {
            get
            {
                if (String.IsNullOrEmpty(_name))
                {
                    if (Data["egkname"] != DBNull.Value)
                        _name = Data["egkname"].ToString();
                    else
                        throw new Exception("Nezadaný názov kombinácie kľúčov");
                }
                return _name;
            }
        }

        private EGKType? _type;
        public EGKType Type
        {
            get
            {
                try
                {
                    // Enum.Parse matches the stored name case-sensitively; an unknown name, a
                    // DBNull or an empty string all end in the catch, which rewraps even the local
                    // missing-type exception with the type-lookup prefix.
                    if (!_type.HasValue)
                    {
                        if (Data["egktypename"] != DBNull.Value && !String.IsNullOrEmpty(Data["egktypename"].ToString()))
                            _type = (EGKType)Enum.Parse(typeof(EGKType), Data["egktypename"].ToString());
                        else
                            throw new Exception("Nezadaný typ kombinácie kľúčov");
                    }
                    return _type.Value;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní typu kombinácie kľúčov\n\n" + ex.Message);
                }
            }
        }

        private string _sourceKey;
        public string SourceKey
        {
            get
            {
                if (String.IsNullOrEmpty(_sourceKey))
                {
                    if (Data["sourcekeyvalue"] != DBNull.Value)
                        _sourceKey = Data["sourcekeyvalue"].ToString();
                    else
                        throw new Exception("Nezadaný zdrojový kľúč");
                }
                return _sourceKey;
            }
        }

        private string _destKey;
        public string DestKey
        {
            get
            {
                if (String.IsNullOrEmpty(_destKey))
                {
                    if (Data["destkeyvalue"] != DBNull.Value)
                        _destKey = Data["destkeyvalue"].ToString();
                    else
                        throw new Exception("Nezadaný cieľový kľúč");
                }
                return _destKey;
            }
        }

        private int? _orderIndex;
        public int OrderIndex
        {
            get
            {
                if (!_orderIndex.HasValue)
                {
                    // The display order is the row's id converted with Convert.ToInt32, so it
                    // follows the id values rather than the row's position in its table.
                    if (Data["id"] != DBNull.Value)
                        _orderIndex = Convert.ToInt32(Data["id"]);
                    else
                        throw new Exception("Nezadaný index zobrazovania");
                }
                return _orderIndex.Value;
            }
        }

        private bool? _hasMultipleSourceKey;
        public bool HasMultipleSourceKey
        {
            get
            {
                // True only when SourceKey equals the exact text MULTIPLE_KEY under ordinal,
                // case-sensitive comparison; a missing source key throws from SourceKey instead of
                // yielding false.
                if (!_hasMultipleSourceKey.HasValue)
                    _hasMultipleSourceKey = (SourceKey == "MULTIPLE_KEY");
                return _hasMultipleSourceKey.Value;
            }
        }

        private string _validAlias = null;
        public string ValidAlias
        {
            get
            {
                try
                {
                    // The raw alias is SourceKey, an underscore and DestKey, e.g. keys A and B
                    // give A_B, before DBSQL.GetValidColumnAlias is applied; any failure from
                    // either key or the call is rewrapped with the alias prefix.
                    if (String.IsNullOrEmpty(_validAlias))
                        _validAlias = DBSQL.GetValidColumnAlias(this.SourceKey + "_" + this.DestKey);
                    return _validAlias;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri generovaní aliasu pre kombináciu kľúčov\n\n" + ex.Message);
                }
            }
        }

        public MetaGroupKey(DataRow data)
        {
            try
            {
                if (data == null) throw new Exception("Vstupné dáta nemajú nastavenú žiadnu hodnotu");
                _data = data;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy MetaGroupKey\n\n" + ex.Message);
            }
        }

        #region Equals & HashCode

        /// <summary>
        /// Combines the same three values Equals compares; Type contributes its enum name through
        /// string concatenation.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.SourceKey + this.DestKey + this.Type).GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is MetaGroupKey))
                return false;
            else
                return Equals((MetaGroupKey)obj);
        }

        /// <summary>
        /// Name and OrderIndex are ignored, so two rows with different names but the same keys and
        /// type are equal.
        /// </summary>
        public bool Equals(MetaGroupKey groupKey)
        {
            if ((object)groupKey == null)
                return false;
            return (SourceKey == groupKey.SourceKey && DestKey == groupKey.DestKey && Type == groupKey.Type);
        }

        /// <summary>
        /// Reference comparison through object avoids recursion into this operator; null equals
        /// only null.
        /// </summary>
        public static bool operator ==(MetaGroupKey a, MetaGroupKey b)
        {
            if ((object)a == (object)b)
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(MetaGroupKey a, MetaGroupKey b)
        {
            return !(a == b);
        }

        #endregion
    }
}
