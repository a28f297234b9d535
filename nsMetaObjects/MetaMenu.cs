/*
 * Wraps one DataRow holding a menu text and defines equality and hashing by that text alone.
 */
using System;
using System.Data;

namespace nsMetaObjects
{
    public class MetaMenu : IEquatable<MetaMenu>
    {
        private DataRow _data = null;
        public DataRow Data
        {
            get
            {
                if (_data == null) throw new Exception("MetaMenu nie je zadefinované");
                return _data;
            }
        }

        #region TableData

        /// <summary>
        /// Not cached: each call reads the menutext column again, so later changes to the row are
        /// seen, and a DBNull there throws.
        /// </summary>
        public string MenuText
        {
            get
            {
                if (Data["menutext"] != DBNull.Value)
                    return Data["menutext"].ToString();
                throw new Exception("Nezadaný text daného menu");
            }
        }

        #endregion

        /// <summary>
        /// A null row is rejected and rethrown wrapped with the class prefix.
        /// </summary>
        public MetaMenu(DataRow data)
        {
            try
            {
                if (data == null) throw new Exception("Vstupné dáta nemajú nastavenú žiadnu hodnotu");
                _data = data;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy MetaMenu\n\n" + ex.Message);
            }
        }

        #region Equals & HashCode

        /// <summary>
        /// Hashing and Equals both read MenuText, so a row whose menutext is DBNull makes them
        /// throw instead of returning.
        /// </summary>
        public override int GetHashCode()
        {
            return this.MenuText.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is MetaMenu))
                return false;
            else
                return Equals((MetaMenu)obj);
        }

        public bool Equals(MetaMenu metaMenu)
        {
            if ((object)metaMenu == null)
                return false;
            return this.MenuText == metaMenu.MenuText;
        }

        /// <summary>
        /// References are compared through object first, so two nulls are equal without Equals ever
        /// being called on null.
        /// </summary>
        public static bool operator ==(MetaMenu a, MetaMenu b)
        {
            if ((object)a == (object)b)
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(MetaMenu a, MetaMenu b)
        {
            return !(a == b);
        }

        #endregion
    }
}
