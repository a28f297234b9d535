using System;
using System.Data;
using System.Collections.Generic;
using nsCommon;
using nsEnums;

namespace nsMetaObjects
{
    /// <summary>
    /// Zoznam definícií automatických emailov (MetaEmail objektov, reprezentujúcich jeden záznam z tb_SYS_MD_Email)
    /// </summary>
    public class MetaEmails : List<MetaEmail>
    {
        /// <summary>
        /// Konštruktor. Vytvorí nový zoznam automatických emailov elementu. Načíta zadefinované emaily a uloží ich do interného zoznamu.
        /// </summary>
        /// <param name="element">Element, pre ktorý je zápisník určený</param>
        public MetaEmails(MetaElement element)
        {
            // Every failure, including the null check below, is rethrown as a plain Exception
            // whose message prefixes this class's context to the inner message; the original
            // exception type and stack trace are not kept.
            try
            {
                if (element == null)
                    throw (new Exception("Element nemá nastavenú žiadnu hodnotu"));

                // One MetaEmail per row, in the order MetaData returns them; duplicate names are
                // not rejected, so the name indexer returns the first match.
                foreach (DataRow row in MetaData.GetEmails(element).Rows)
                    Add(new MetaEmail(row));
            }
            catch (Exception e)
            {
                throw (new Exception("Chyba pri inicializácii triedy MetaEmails\n\n" + e.Message));
            }
        }

        /// <summary>
        /// Konštruktor nevyužívaný v Meta3, ponechaný kvôli starším verziám.
        /// </summary>
        /// <param name="emails">Tabuľka obsahujúca údaje o definovaných autmatických emailoch</param>
        public MetaEmails(DataTable emails)
        {
            // Same wrapping as the element constructor, but the rows come from a table the caller
            // already holds, so nothing is read through MetaData here.
            try
            {
                if (emails == null)
                    throw (new Exception("Element nemá nastavenú žiadnu tabuľku s emailami"));

                foreach (DataRow row in emails.Rows)
                    Add(new MetaEmail(row));
            }
            catch (Exception e)
            {
                throw (new Exception("Chyba pri inicializacii triedy MetaEmails pre MetaCreator\n\n" + e.Message));
            }
        }

        /// <summary>
        /// Vráti definíciu automatického emailu podľa názvu
        /// </summary>
        /// <param name="name">Názov definície automatického emailu</param>
        /// <returns>Vráti nájdenú definíciu automatického emailu. Ak nebude nájdená, vráti null.</returns>
        public MetaEmail this[string name]
        {
            get
            {
                try
                {
                    // An empty or null name is treated as a caller error and throws, while a name
                    // that is simply not present returns null.
                    if (string.IsNullOrEmpty(name))
                        throw (new Exception("Názov hľadanej definície automatického emailu je prázdny"));

                    // Linear search with case-sensitive string equality; the first email with a
                    // matching name wins.
                    foreach (MetaEmail email in this)
                        if (email.Name == name)
                            return (email);

                    return (null);
                }
                catch (Exception e)
                {
                    throw (new Exception("Chyba pri hľadaní automatického emailu podľa názvu (indexer)\n\n" + e.Message));
                }
            }
        }
    }
}
