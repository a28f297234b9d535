/*
 * Wraps one DataRow describing a filter and exposes its columns as typed properties. Each property
 * reads its column on first access and then caches the result in the matching nullable field.
 * Name, Value and Priority throw when their column holds DBNull, while the two flags fall back to
 * false, and Type is derived from Name. Equality and hashing compare only Name and Value, so two
 * rows with the same pair count as the same filter.
 */
using System;
using System.Data;

using nsEnums;

namespace nsAppObjects
{
    /// <summary>
    /// The converter lets a property grid expand an instance and show its public properties.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class AppFilter : IEquatable<AppFilter>
    {
        #region "Súkromné premenné"

        /// <summary>
        /// Set once by the constructor, and every lazy property reads it through Data.
        /// </summary>
        private DataRow _data = null;
        private string _name = null;
        private string _value = null;
        private bool? _isSelectionFilter = null;
        private bool? _isInnerFilter = null;
        private int? _priority = null;
        private FilterType? _type = null;

        #endregion


        #region "Konštruktor"

        /// <summary>
        /// A null row is rejected, and the rethrown exception carries only the original message
        /// text after the initialization prefix.
        /// </summary>
        public AppFilter(DataRow data)
        {
            try
            {
                if (data == null)
                {
                    throw new Exception("Vstupné dáta nemajú nastavenú žiadnu hodnotu");
                }

                _data = data;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy AppFilter\n\n" + ex.Message);
            }
        }

        #endregion


        #region "Objektové premenné"

        private DataRow Data
        {
            get
            {
                if (_data == null)
                {
                    throw new Exception("Filter nie je zadefinovaný");
                }

                return _data;
            }
        }

        public string Name
        {
            get
            {
                // IsNullOrEmpty is the cache test, so an empty filtername is read from the row
                // again on every access.
                if (String.IsNullOrEmpty(_name))
                {
                    if (Data["filtername"] != Convert.DBNull)
                    {
                        _name = Data["filtername"].ToString();
                    }
                    else
                    {
                        throw new Exception("Nezadaný názov filtra meta-elementu pre aktuálneho používateľa");
                    }
                }

                return _name;
            }
        }

        public string Value
        {
            get
            {
                // Unlike Name, the cache test is only null, so an empty string read from the row
                // or assigned through the setter is kept.
                if (_value == null)
                {
                    if (Data["filtervalue"] != Convert.DBNull)
                    {
                        _value = Data["filtervalue"].ToString();
                    }
                    else
                    {
                        throw new Exception("Nezadaná hodnota filtra meta-elementu pre aktuálneho používateľa");
                    }
                }

                return _value;
            }
            set
            {
                if (value == null)
                {
                    throw new Exception("Nastavovaná hodnota filtra nemôže byť prázdna");
                }

                _value = value;
            }
        }

        public bool IsSelectionFilter
        {
            get
            {
                if (_isSelectionFilter == null)
                {
                    // DBNull or empty text gives false; otherwise Convert.ToBoolean parses the
                    // text, so "True" or "false" in any letter case works and other text throws
                    // FormatException.
                    _isSelectionFilter = (Data["isselectionfilter"] != Convert.DBNull && !String.IsNullOrEmpty(Data["isselectionfilter"].ToString()) && Convert.ToBoolean(Data["isselectionfilter"].ToString()));
                }

                return _isSelectionFilter.Value;
            }
        }

        public bool IsInnerFilter
        {
            get
            {
                // When the settings report no database model version, or one below what
                // VersionToInt32 gives for "2.00", false is returned without touching the row or
                // the cache, so isinnerfilter is read only on newer models.
                if (AppData.AppSettings.HasDBModelVersion == false || AppData.AppSettings.DBModelVersion < nsCommon.ConvertValue.VersionToInt32("2.00"))
                {
                    return false;
                }

                if (_isInnerFilter == null)
                {
                    _isInnerFilter = (Data["isinnerfilter"] != Convert.DBNull && !String.IsNullOrEmpty(Data["isinnerfilter"].ToString()) && Convert.ToBoolean(Data["isinnerfilter"].ToString()));
                }

                return _isInnerFilter.Value;
            }
        }

        public int Priority
        {
            get
            {
                if (_priority == null)
                {
                    if (Data["filterpriority"] != Convert.DBNull)
                    {
                        // Convert.ToInt32 takes the raw column value, so both numeric columns and
                        // numeric text convert.
                        _priority = Convert.ToInt32(Data["filterpriority"]);
                    }
                    else
                    {
                        throw new Exception("Nezadaná priorita filtra meta-elementu pre aktuálneho používateľa");
                    }
                }

                return _priority.Value;
            }
        }

        public FilterType Type
        {
            get
            {
                if (_type == null)
                {
                    // Reading Name here throws when filtername is DBNull. Only an exact,
                    // case-sensitive "USER_FILTER" maps to Custom and "FIXED_SQL_FILTER" to
                    // FixedSql, and any other name becomes RowProperty.
                    if (Name == "USER_FILTER")
                    {
                        _type = FilterType.Custom;
                    }
                    else if (Name == "FIXED_SQL_FILTER")
                    {
                        _type = FilterType.FixedSql;
                    }
                    else
                    {
                        _type = FilterType.RowProperty;
                    }
                }

                return _type.Value;
            }
        }

        #endregion


        #region "Metódy"

        public override int GetHashCode()
        {
            // Hashes the concatenation of Name and Value, in line with Equals. For example,
            // "A"+"BC" and "AB"+"C" share a hash but are not equal.
            return (Name.ToString() + Value).GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is AppFilter))
            {
                return false;
            }

            return Equals((AppFilter)obj);
        }

        public bool Equals(AppFilter filter)
        {
            if ((Object)filter == null)
            {
                return false;
            }

            return (Name == filter.Name && Value == filter.Value);
        }

        public static bool operator ==(AppFilter a, AppFilter b)
        {
            // Covers the same instance and both operands being null, and the null test after it
            // keeps a.Equals from being called on null.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if ((Object)a == null || (Object)b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(AppFilter a, AppFilter b)
        {
            return !(a == b);
        }

        #endregion        
    }
}
