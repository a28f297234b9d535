using System;
using System.Data;
using System.Collections.Generic;
using nsCommon;
using nsEnums;

namespace nsMetaObjects
{
    /// <summary>
    /// Zoznam položiek menu (MetaMenu objektov, reprezentujúcich jeden záznam z tb_SYS_MD_Menu).
    /// Používa sa pre jeden meta objektový element.
    /// </summary>
    public class MetaMenuList : List<MetaMenu>
    {
        /// <summary>
        /// Konštruktor. Vytvorí nový zoznam položiek menu elementu. Načíta zadefinované položky menu a uloží ich do interného zoznamu.
        /// </summary>
        /// <param name="element">Element, pre ktorý je menu určené</param>
        public MetaMenuList(MetaElement element)
        {
            // Any failure, including the null element, is rethrown as a plain Exception that
            // prefixes this class's context to the inner message.
            try
            {
                if (element == null)
                    throw (new Exception("Element nemá nastavenú žiadnu hodnotu"));

                // One MetaMenu per row in the returned order; duplicate menu texts are kept, and
                // the indexer returns the first of them.
                foreach (DataRow row in MetaData.GetMenuList(element).Rows)
                    Add(new MetaMenu(row));
            }
            catch (Exception e)
            {
                throw (new Exception("Chyba pri inicializácii triedy MetaMenuList\n\n" + e.Message));
            }
        }

        /// <summary>
        /// Konštruktor nevyužívaný v Meta3, ponechaný kvôli starším verziám.
        /// </summary>
        /// <param name="menuList">Tabuľka obsahujúca údaje o definovaných menu</param>
        public MetaMenuList(DataTable menuList)
        {
            // Same wrapping as the element constructor, but built from a table the caller supplies
            // instead of loading through MetaData.
            try
            {
                if (menuList == null)
                    throw (new Exception("Element nemá nastavenú žiadnu tabuľku s položkou menu"));

                foreach (DataRow row in menuList.Rows)
                    Add(new MetaMenu(row));
            }
            catch (Exception e)
            {
                throw (new Exception("Chyba pri inicializacii triedy MetaMenuList pre MetaCreator\n\n" + e.Message));
            }
        }

        /// <summary>
        /// Vráti položku menu definovanú podľa textu.
        /// </summary>
        /// <param name="menuText">Text položky, podľa ktorého má byť položka menu vyhľadaná</param>
        /// <returns>Vráti nájdenú definíciu položky automatického menu v objekte MetaMenu. Ak nebude nájdená, vráti null.</returns>
        public MetaMenu this[string menuText]
        {
            get
            {
                try
                {
                    // Empty or null text throws; text that is not found returns null.
                    if (string.IsNullOrEmpty(menuText))
                        throw (new Exception("Text hľadaného menu je prázdny."));

                    // Exact, case-sensitive match on MenuText; the first match is returned.
                    foreach (MetaMenu menu in this)
                        if (menu.MenuText == menuText)
                            return (menu);

                    return (null);
                }
                catch (Exception e)
                {
                    throw (new Exception("Chyba pri hľadaní meta menu podľa textu (indexer)\n\n" + e.Message));
                }
            }
        }
    }
}
