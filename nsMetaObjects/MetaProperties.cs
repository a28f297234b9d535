using System;
using System.Data;
using System.Collections.Generic;
using nsCommon;
using nsEnums;

namespace nsMetaObjects
{
    /// <summary>
    /// Zoznam vlastností (MetaProperty objektov, reprezentujúcich jeden záznam z tb_SYS_MD_Properties).
    /// Používa sa pre jeden meta objektový element.
    /// </summary>
    public class MetaProperties : List<MetaProperty>
    {
        /// <summary>
        /// Konštruktor. Vytvorí nový zoznam vlastností, čiže načíta zadefinované vlastnosti a uloží ich do interného zoznamu.
        /// </summary>
        /// <param name="element">Element, pre ktorý vlastnosti chceme načítať</param>
        public MetaProperties(MetaElement element)
        {
            try
            {
                if (element == null)
                    throw(new Exception("Element nemá nastavenú žiadnu hodnotu"));

                // Here the MetaData result is enumerated directly as rows, not through a Rows
                // collection as in the emails and menu lists.
                foreach (DataRow row in MetaData.GetProperties(element))
                    Add(new MetaProperty(row));
            }
            catch (Exception e)
            {
                throw(new Exception("Chyba pri inicializácii triedy MetaProperties\n\n" + e.Message));
            }
        }

        /// <summary>
        /// Konštruktor nevyužívaný v Meta3, ponechaný kvôli starším verziám.
        /// </summary>
        /// <param name="properties">Tabuľka obsahujúca údaje o definovaných vlastnostiach</param>
        public MetaProperties(List<DataRow> properties)
        {
            // Takes a plain list of rows, so no DataTable is needed; the rows are wrapped in the
            // order given.
            try
            {
                if (properties == null)
                    throw (new Exception("Element nemá nastavenú žiadnu tabulku s vlastnostami"));

                foreach (DataRow row in properties)
                    Add(new MetaProperty(row));
            }
            catch (Exception e)
            {
                throw (new Exception("Chyba pri inicializacii triedy MetaProperties pre MetaCreator\n\n" + e.Message));
            }
        }

        /// <summary>
        /// Vráti vlastnosť elementu podľa názvu vlastnosti
        /// </summary>
        /// <param name="name">Názov vlastnosti</param>
        public MetaProperty this[string name]
        {
            get 
            {
                try
                {
                    // Empty or null name throws; a name that is not found returns null, so callers
                    // must check for null.
                    if (string.IsNullOrEmpty(name))
                        throw (new Exception("Meno hľadanej vlastnosti je prázdne"));

                    foreach (MetaProperty property in this)
                        if (property.Name == name)
                            return (property);
                    
                    return (null);
                }
                catch (Exception e)
                {
                    throw (new Exception("Chyba pri hľadaní meta property podľa názvu (indexer)\n\n" + e.Message));
                }
            }
        }
        
        /// <summary>
        /// Hodnota vlastnosti Text elementu, ktorej sa nastaví názov GUI okna
        /// </summary>
        public string WindowCaption
        {
            get
            {
                try
                {
                    // Looks up the property named exactly "Text"; if it is absent, an empty string
                    // is returned instead of null so the caption can be assigned directly.
                    foreach (MetaProperty prop in this)
                        if (prop.Name == "Text")
                            return (prop.Value);

                    return(string.Empty);
                }
                catch (Exception e)
                {
                    throw(new Exception("Chyba pri zisťovaní hodnoty vlastnosti určujúcej názov GUI okna\n\n" + e.Message));
                }
            }
        }
    }
}
