/*
 * Represents one parent foreign key as a column name and a string value tagged with a key type.
 * Equality, hashing and the == and != operators all compare only the name and the value, so two
 * keys of different types can be equal.
 */
using System;
using nsDB;
using nsEnums;
using nsInterfaces;

namespace nsMetaObjects
{
    /// <summary>
    /// Rodičovský cudzí kľúč. Field.
    /// </summary>
    public class ParentForeignKey : IEquatable<ParentForeignKey>, nsInterfaces.IParentForeignKey
    {
        private ParentForeignKeyType _keyType;
        private string _name = string.Empty;
        /// <summary>
        /// Until a constructor or setter replaces it, the value is the string "-1".
        /// </summary>
        private string _value = (-1).ToString();

        #region Construtors

        public ParentForeignKey()
        {
        }

        /// <summary>
        /// Converts the integer to text and delegates, so new ParentForeignKey("Id", 5) stores
        /// Value "5".
        /// </summary>
        public ParentForeignKey(string name, int value, ParentForeignKeyType keyType = ParentForeignKeyType.PersistentKey)
            : this (name, value.ToString(), keyType)
        {
        }

        public ParentForeignKey(string name, string value, ParentForeignKeyType keyType = ParentForeignKeyType.PersistentKey)
        {
            _name = name;
            _value = value;
            _keyType = keyType;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Názov kľúča.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Hodnota kľúča.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set{ _value = value; }
        }

        /// <summary>
        /// Hodnota kľúča (int).
        /// </summary>
        public int ValueInt { get { return Convert.ToInt32(_value); } }

        /// <summary>
        /// Typ rodičovského kľúča.
        /// </summary>
        public ParentForeignKeyType KeyType
        {
            get { return _keyType; }
            // The internal setter lets the list's Add(key, type) overload retype a key after it
            // was built.
            internal set { _keyType = value; }
        }
        #endregion

        #region Methods

        public string GetHashCodeString()
        {
            // The parts are joined with no separator, so name "a1" with value "2" and name "a"
            // with value "12" both give "a12" and share a hash.
            return Name + Value;
        }
        #endregion

        #region Equals

        public override int GetHashCode()
        {
            return GetHashCodeString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ParentForeignKey))
                return false;

            return Equals((ParentForeignKey)obj);
        }

        public bool Equals(ParentForeignKey parentForeignKey)
        {
            if (parentForeignKey == null)
                return false;

            // KeyType is ignored, and values compare as text, so "5" and "05" are not equal.
            return Name == parentForeignKey.Name && Value == parentForeignKey.Value;
        }

        bool IParentForeignKey.Equals(IParentForeignKey parentForeignKey)
        {
            // Going through the object overload makes any implementation that is not a
            // ParentForeignKey compare unequal.
            return Equals((object)parentForeignKey);
        }

        public static bool operator ==(ParentForeignKey a, ParentForeignKey b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            // The casts to object keep these null checks from calling this operator again.
            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Equals(b);
        }

        public static bool operator != (ParentForeignKey a, ParentForeignKey b)
        {
            return !(a == b);
        }

        #endregion
    }
}
