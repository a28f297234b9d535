using System;
using System.Collections.Generic;
using System.Linq;
using nsDB;
using nsEnums;
using nsInterfaces;

namespace nsMetaObjects
{
    /// <summary>
    /// Zoznam rodičovských cudzích kľúčov.
    /// </summary>
    public class ParentForeignKeys : List<ParentForeignKey>, IEquatable<ParentForeignKeys>, IParentForeignKeys
    {
        #region Properties

        /// <summary>
        /// Nadradený meta element.
        /// </summary>
        public MetaElement PLParentElement { get; set; }

        /// <summary>
        /// Nadradený meta element (IMetaElement). Property rozhrania.
        /// </summary>
        IMetaElement IParentForeignKeys.PLParentElement
        {
            get { return PLParentElement; }
            // Set through the interface, the value must be a MetaElement or the cast throws.
            set { PLParentElement = (MetaElement)value; }
        }

        /// <summary>
        /// Názvy rodičovských cudzích kľúčov. Oddelené čiarkou.
        /// </summary>
        public string Names
        {
            get
            {
                var names = string.Empty;

                // Example: keys A and B give "A, B"; an empty list gives an empty string.
                foreach (var keys in this)
                    names += (string.IsNullOrEmpty(names) ? "" : ", ") + keys.Name;

                    return names;
            }
        }
        #endregion

        #region Constructors
        public ParentForeignKeys()
        {
            PLParentElement = null;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Declared with new, so this hides object.ToString and only runs when called through a
        /// ParentForeignKeys reference; via object or the base type, the default ToString is used.
        /// </summary>
        public new string ToString()
        {
            return ToString(string.Empty);
        }

        /// <summary>
        /// Vráti string pre WHERE mazacieho, update alebo select príkazu. Pre všetky cudzie kľúče v kolekcii.
        /// </summary>
        /// <param name="table">názov tabuľky, do ktorej pridá názov stĺpca</param>
        /// <returns>string WHERE</returns>
        public string ToString(string table)
        {
            return ToString(table, string.Empty);
        }

        /// <summary>
        /// Vráti string pre WHERE mazacieho, update alebo select príkazu. Pre všetky cudzie kľúče v kolekcii.
        /// </summary>
        /// <param name="table">názov tabuľky, do ktorej pridá názov stĺpca</param>
        /// <param name="skipNullKey">tento kľúč bude mať ako hodnotu NULL, ak je NULL</param>
        /// <returns>string WHERE</returns>
        public string ToString(string table, string skipNullKey)
        {
            var changesFormatted = string.Empty;

            // Empty list gives an empty string. Example: table "T" with keys (A,"5"), (B,"null")
            // gives "T.A = 5 AND T.B IS null". Values are inserted verbatim, and a null Value
            // throws at ToUpper.
            foreach (var changes in this)
                changesFormatted += (string.IsNullOrEmpty(changesFormatted) ? "" : " AND ") + table + (string.IsNullOrEmpty(table) ? string.Empty : ".") +
                    (changes.Value.ToUpper().Contains("NULL") ? changes.Name + " IS " + changes.Value : ((!string.IsNullOrEmpty(skipNullKey) && changes.Name == skipNullKey) ? changes.Name + " IS NULL" : changes.Name + " = " + changes.Value));

            return changesFormatted;

        }

        /// <summary>
        /// Nastaví kľúču typ a pridá ho do zoznamu.
        /// </summary>
        /// <param name="parentForeignKey"></param>
        public void Add(ParentForeignKey parentForeignKey, ParentForeignKeyType newKeyType)
        {
            try
            {
                // The key's type is overwritten before it is added, so the caller's instance is
                // changed.
                parentForeignKey.KeyType = newKeyType;
                Add(parentForeignKey);
            }
            catch (Exception e)
            {
                // Only the inner message text survives; the original exception is not attached.
                throw new Exception("Chyba pri pridávaní rodičovského cudzieho kľúča do zoznamu kľúčov\n\n" + e.Message);
            }
        }
        #endregion

        #region Equals

        public override int GetHashCode()
        {
            // Throws on every call, so a list must not be used as a dictionary key or in a hash
            // set.
            throw new Exception("GetHashCode for ParentForeignKeys is not implemented.");
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ParentForeignKeys))
                return false;

            return Equals((ParentForeignKeys)obj);
        }

        public bool Equals(ParentForeignKeys parentForeignKeys)
        {
            if (parentForeignKeys == null || parentForeignKeys.Count != Count)
                return false;

            // Passes when both lists have the same count and every key of each list appears in
            // the other, by name and value. Order is ignored.
            foreach (ParentForeignKey parentForeignKeyCurrent in this)
            {
                if (!parentForeignKeys.Contains(parentForeignKeyCurrent))
                    return false;
            }

            return parentForeignKeys.All(k => Contains(k));
        }

        bool IParentForeignKeys.Equals(IParentForeignKeys parentForeignKeys)
        {
            return Equals((object) parentForeignKeys);
        }

        public static bool operator ==(ParentForeignKeys a, ParentForeignKeys b)
        {
            // The reference check makes two nulls equal; the object casts below avoid re-entering
            // this operator.
            if (Object.ReferenceEquals(a, b))
                return true;

            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Equals(b);
        }

        public static bool operator != (ParentForeignKeys a, ParentForeignKeys b)
        {
            return !(a == b);
        }

        #endregion
    }
}
