using System;
using System.Collections.Generic;
using nsCommon;
using nsEnums;

namespace nsMetaObjects
{
    /// <summary>
    /// Zoznam kombinácií kľúčov, ktoré môžu byť prítomné na jednom elemente.
    /// </summary>
    public class MetaGroupKeys : List<MetaGroupKey>
    {
        /// <summary>
        /// Lazy caches for the computed properties below; they are filled on first read and never
        /// reset, so items added to the list afterwards are not reflected.
        /// </summary>
        private MetaGroupKey _unique = null;
        private MetaGroupKey _uniqueParam = null;
        /// <summary>
        /// Nullable so that "not computed yet" is distinct from a computed false.
        /// </summary>
        private bool? _isUnique = null;
        private bool? _hasUniqueParam = null;
        private bool? _containsMultipleKey = null;

        /// <summary>
        /// Konštruktor vytvárajúci prázdny zoznam kombinácií kľúčov.
        /// </summary>
        public MetaGroupKeys()
            : base() { }

        /// <summary>
        /// Konštruktor vytvárajúci inštanciu zoznamu kombinácií kľúčov objektu v aktuálnom Meta objekte. Konštruktor načíta všetky definície kombinácií k danému elementu (aj parametrické aj neparametrické definície).
        /// </summary>
        /// <param name="element">Meta element, pre ktorý sa načítajú definície kombinácií kľúčov</param>
        public MetaGroupKeys(MetaElement element) : this()
        {
            try
            {
                if (element == null)
                    throw(new Exception("Element nemá nastavenú žiadnu hodnotu"));

                // Rows are added in the order returned, and both standard and parametric
                // definitions end up in the same list.
                foreach(System.Data.DataRow row in MetaData.GetGroupKeys(element))
                    this.Add(new MetaGroupKey(row));
            }
            catch (Exception ex)
            {
                throw (new Exception("Chyba pri inicializácii triedy MetaGroupKeys\n\n" + ex.Message));
            }
        }

        /// <summary>
        /// Unikátna neparametrická kombinácia kľúčov
        /// </summary>
        public MetaGroupKey Unique
        {
            get
            {
                try
                {
                    // ak je caching prázdny, zistíme, či môžeme ziskat unikátnu neparametrickú kombináciu
                    if (_unique == null)
                    {
                        // Unique requires exactly one combination and that it is Standard; any
                        // other shape throws instead of returning null, so check IsUnique first
                        // when absence is a normal case.
                        if (this.Count == 0)
                            throw(new Exception("Element nemá priradenú žiadnu kombináciu kľúčov"));

                        if (this.Count > 1)
                            throw(new Exception("Element má priradenú viac ako jednu kombináciu kľúčov"));

                        if (this[0].Type != EGKType.Standard)
                            throw(new Exception("Element má priradenú unikátnu kombináciu kľúčov, ktorá nie je štandardná"));

                        // načítame jedinú definíciu (na indexe 0) do caching zvariabla
                        _unique = this[0];
                    }

                    // vraciame cachovanú unikátnu neparametrickú kombináciu
                    return _unique;                    
                }
                catch (Exception ex)
                {
                    throw (new Exception("Chyba pri získavaní unikátnej štandardnej kombinácie kľúčov, priradenej elementu\n\n" + ex.Message));
                }
            }
        }

        /// <summary>
        /// Unikátna parametrická kombinácia kľúčov
        /// </summary>
        public MetaGroupKey UniqueParam
        {
            // Unlike Unique, the list may also hold standard combinations; only the Param entries
            // count, and exactly one must exist.
            get
            {
                try
                {
                    // pokiaľ nemáme cachovanú žiadnu parametrickú unikátnu kombináciu, vykonáme první prehľad
                    if (_uniqueParam == null)
                    {
                        // docasne ulozisko parametrickej skupiny, ktora sa najde
                        MetaGroupKey found = null;

                        if (this.Count == 0)
                            throw (new Exception("Element nemá priradenú žiadnu kombináciu kľúčov"));

                        foreach (MetaGroupKey groupKey in this)
                            if (groupKey.Type == EGKType.Param)
                            {
                                // A second Param entry throws at once rather than picking one, so
                                // the result never depends on list order.
                                if (found != null)
                                    throw (new Exception("Element má priradenú viac ako jednu parametrickú kombináciu kľúčov"));
                                found = groupKey;
                            }

                        if (found == null)
                            throw (new Exception("Element nemá priradenú žiadnu parametrickú kombináciu kľúčov"));

                        // načítame jedinú parametrickú kombináciu do caching zvariabla
                        _uniqueParam = found;
                    }

                    // vraciame cachovanú unikátnu parametrickú kombináciu
                    return _uniqueParam;
                }
                catch (Exception ex)
                {
                    throw (new Exception("Chyba pri hľadaní unikátnej parametrickej kombinácie kľúčov\n\n" + ex.Message));
                }
            }
        }

        /// <summary>
        /// Je element asociovaný s unikátnou neparametrickou kľúčovanou kombináciou?
        /// Unikátna neparametrická kombinácia je jediná kombinácia v zozname, a zároveň je štandardná.
        /// </summary>
        public bool IsUnique
        {
            get
            {
                // Same rule as Unique (exactly one item and it is Standard), but it answers with a
                // bool instead of throwing.
                if (!_isUnique.HasValue)
                    _isUnique = (Count == 1 && this[0].Type == EGKType.Standard);

                return _isUnique.Value;
            }
        }

        /// <summary>
        /// Je element asociovaný s unikátnou parametrickou kombináciou?
        /// </summary>
        public bool HasUniqueParam
        {
            get
            {
                try
                {
                    if (!_hasUniqueParam.HasValue)
                    {
                        // Example: types [Standard, Param] give true; [Param, Param] give false;
                        // an empty list or one with no Param entry gives false.
                        bool found = false;

                        _hasUniqueParam = false;

                        foreach (MetaGroupKey groupKeyData in this)
                            if (groupKeyData.Type == EGKType.Param)
                            {
                                if (found)
                                {
                                    // A second Param entry makes the answer false, and the loop
                                    // stops since more entries cannot change it.
                                    _hasUniqueParam = false;
                                    break;
                                }

                                found = true;
                                _hasUniqueParam = true;
                            }
                    }
                    return _hasUniqueParam.Value;
                }
                catch (Exception ex)
                {
                    throw (new Exception("Chyba pri hľadaní unikátnej parametrickej kombinácie kľúčov\n\n" + ex.Message));
                }
            }
        }

        /// <summary>
        /// Prienik dvoch zoznamov kombinácií kľúčov.
        /// V prieniku z oboch zoznamov zostanú len štandardné kombinácie kľúčov, ktoré sú prítomné v oboch pôvodných zoznamoch.
        /// </summary>
        /// <param name="groupKeys">Zoznam skupinových kľúčov, s ktorým sa robí prienik</param>
        /// <returns>Vráti zoznam skupinových kľúčov, ktoré sú súčasne v oboch pôvodných zoznamoch</returns>
        public MetaGroupKeys Intersect(MetaGroupKeys groupKeys)
        {
            // The default intersection keeps only pairs in which both combinations are Standard.
            return(Intersect(groupKeys, true));
        }

        /// <summary>
        /// Prienik dvoch zoznamov kombinácií kľúčov.
        /// V prieniku z oboch zoznamov zostanú len kombinácie kľúčov, ktoré sú prítomné v oboch pôvodných zoznamoch.
        /// Moťnosťou je aj ignorovanie typu kombinácie (štandardná resp. parametrická)
        /// </summary>
        /// <param name="groupKeys">Zoznam skupinových kľúčov, s ktorým sa robí prienik</param>
        /// <param name="onlyStandardEGK">Vykonávať prienik len pre skupinové kľúče typu štandard?</param>
        /// <returns>Vráti zoznam skupinových kľúčov, ktoré sú súčasne v oboch pôvodných zoznamoch</returns>
        public MetaGroupKeys Intersect(MetaGroupKeys groupKeys, bool onlyStandardEGK)
        {
            try
            {
                // The result is built from items of this list, compared with == against the other
                // list; it is a new list, so neither input is modified.
                MetaGroupKeys returnList = new MetaGroupKeys();

                //teraz prechádzame prvky v tomto zozname...
                foreach (MetaGroupKey groupKey1 in this)
                    //...a v inom zozname (srovnávaný objekt) kontrolujeme, či z tohto zoznamu nemáme záhodou rovnaký prvok
                    foreach (MetaGroupKey groupKey2 in groupKeys)
                        //ak je onlyStandardEGK true, do úvahy prichádzajú IBA skupinové kľúče typu štandard
                        if (onlyStandardEGK == false || (groupKey1.Type == EGKType.Standard && groupKey2.Type == EGKType.Standard))
                            if (groupKey1 == groupKey2)//teraz mame skupinový kľúč z tohto zoznamu, ktorý zdieľame s porovnávaným zoznamom, tak ho pridáme do zoznamu, ktorý sme vytvorili
                                returnList.Add(groupKey1);

                //vrátime zoznam, ktorý obsahuje prvky, z tohto (aktuálneho) zoznamu a porovnávaného.
                return (returnList);
            }
            catch (Exception ex)
            {
                throw (new Exception("Chyba pri hľadaní prieniku skupinových kľúčov\n\n" + ex.Message));
            }
        }

        /// <summary>
        /// Podzoznam zoznamu kombinácií kľúčov, ktoré sú daného mena alebo mien
        /// </summary>
        /// <param name="groupKeyNames">Mená kľúčov oddelené ";", alebo "; "</param>
        /// <returns>Zoznam kľúčov s daným menom alebo mennami</returns>
        public MetaGroupKeys SubsetByNames(string groupKeyNames)
        {
            // Splitting only on ';' leaves a space after "; ", which the Trim in the array
            // overload removes. Example: "A; B" becomes "A" and " B", both matched after trimming.
            // A null string throws here before the try block.
            return (this.SubsetByNames(groupKeyNames.Split(';')));
        }

        /// <summary>
        /// Vráti podzoznam zoznamu kľúčov iba pre daný názov alebo názvy skupinových kľúčov, pokiaľ nájdené nebudú pre niektorý z nich viaceré skupinové kľúče
        /// </summary>
        /// <param name="groupKeyNames">Názvy kľúčov, ktoré sa majú nachádzať v podzozname</param>
        /// <returns>Vráti podzoznam zoznamu kľúčov iba pre daný názov alebo názvy kľúčov</returns>
        public MetaGroupKeys SubsetByNames(string[] groupKeyNames)
        {
            try
            {
                MetaGroupKeys returnList = new MetaGroupKeys();

                bool found;
                // Every name must match exactly one combination; a missing name or an ambiguous
                // one throws, so a partial subset is never returned.
                foreach (string groupKeyName in groupKeyNames)
                {
                    found = false;
                    foreach (MetaGroupKey groupKey in this)
                        if (groupKeyName.Trim() == groupKey.Name.Trim())
                        {
                            if (found)
                                throw (new Exception("Bolo nájdených viacero skupinových kľúčov pod daným názvom \"" + groupKeyName + "\""));

                            found = true;
                            returnList.Add(groupKey);
                        }

                    if (!found)
                        throw (new Exception("Zadaný názov skupinových kľúčov nebol nájdený: \"" + groupKeyName + "\""));
                }

                return (returnList);
            }
            catch (Exception ex)
            {
                throw (new Exception("Chyba pri získavaní podmnožiny skupinových kľúčov definovanej ich názvami\n\n" + ex.Message));
            }
        }
        
        /// <summary>
        /// Zisťuje, či zoznam skupinových kľúčov obsahuje aspoň jednkú definíciu EGK s viacnásobným zdrojovým skupinovým kľúčom
        /// </summary>
        public bool ContainsMultipleKey
        {
            get
            {
                if (!_containsMultipleKey.HasValue)
                {
                    // True as soon as any combination has a multiple source key; an empty list
                    // gives false.
                    foreach (MetaGroupKey gk in this)
                        if (gk.HasMultipleSourceKey)
                        {
                            _containsMultipleKey = true;
                            break;
                        }

                    if (!_containsMultipleKey.HasValue)
                        _containsMultipleKey = false;
                }
                    

                return _containsMultipleKey.Value;
            }
        }
    }
}
