using System;
using System.Data;
using nsInterfaces;
using nsEnums;
using nsCommon;

namespace nsMetaObjects
{
    /// <summary>
    /// Spoločné údaje rodičovského elementu
    /// </summary>
    public class ParentData : IParentData
    {
        // <summary>
        // "Cache": filtračný riadok rodičovských dát, pre referencovaný element gridu
        // </summary>
        private System.Data.DataRow _filterRow = null;

        /// <summary>
        /// "Cache": originálny filtračný riadok, transformácia podľa gridu má byť urobená len jedenkrát
        /// </summary>
        private System.Data.DataRow _originalFilterRow = null;

        /// <summary>
        /// Konštruktor
        /// </summary>
        /// <param name="pfk">Definujúci cudzí kľúč</param>
        /// <param name="elementGrid">AdvancedGrid element</param>
        /// <param name="inclusivePLColumns">Príznak obsahu PL stĺpcov vo filtračnom riadku rodičovských dát</param>
        /// <param name="isNewRefRecordId">Príznak nového referencovaného záznamu</param>
        public ParentData(ParentForeignKeys pfk, MetaElement elementGrid, bool inclusivePLColumns, bool isNewRefRecordId = false)
        {
            // Stored as given; a null value makes RefRecordId fail when it enumerates it.
            ParentForeignKeys = pfk;
            // Only AdvancedGrid or AdvancedGridWithLabel elements are kept; any other element is
            // stored as null, which makes FilterRow and OriginalFilterRow return null.
            ElementGrid = (elementGrid != null) && ((elementGrid.GuiElement is nsComponents.AdvancedGrid) || (elementGrid.GuiElement is nsComponents.AdvancedGridWithLabel)) ? elementGrid : null;
            InclusivePLColumns = inclusivePLColumns;
            IsNewRefRecordId = isNewRefRecordId;
        }

        /// <summary>
        /// Definujúci cudzí kľúč
        /// </summary>
        public ParentForeignKeys ParentForeignKeys { get; set; }

        // Explicitná implementácia interfaceu - kvôli kompatibilite
        nsInterfaces.IParentForeignKeys IParentData.ParentForeignKeys
        {
            get { return ParentForeignKeys; }
            // The cast throws when the interface value is not a ParentForeignKeys instance.
            set { ParentForeignKeys = (ParentForeignKeys)value; }
        }

        /// <summary>
        /// Meta element rodičovkého AdvancedGrid-u, pokiaľ existuje.
        /// </summary>
        public MetaElement ElementGrid { get; private set; }

        // Explicitná implementácia interfaceu - kvôli kompatibilite
        nsInterfaces.IMetaElement IParentData.ElementGrid { get { return ElementGrid; } }

        /// <summary>
        /// Inklusívne PL stĺpce do filtračného riadku / konvolútu?
        /// </summary>
        public bool InclusivePLColumns { get; set; }
        
        /// <summary>
        /// Príznak nového referencovaného záznamu z rodičovského cudzieho kľúča.
        /// </summary>
        public bool IsNewRefRecordId { get; set; }

        /// <summary>
        /// ID referencovaného záznamu z pohľadu rodiča, získané z jediného rodičovského cudzieho kľúča typu OUTER.
        /// </summary>
        public int RefRecordId
        {
            get
            {
                try
                {
                    // Exactly one OUTER key must exist; none or more than one throws, so the -1
                    // initial value is never returned.
                    int retVal = -1;
                    bool found = false;
                    foreach (ParentForeignKey pfk in ParentForeignKeys)
                    {
                        if (pfk.KeyType == ParentForeignKeyType.OUTER)
                        {
                            if (!found)
                            {
                                retVal = pfk.ValueInt;
                                found = true;
                            }
                            else
                                throw (new Exception("Bolo nájdených viacero rodičovských cieľových cudzích kľúčov. Hľadaný je jeden unikátny cieľový kľúč."));
                        }
                    }
                    if (!found)
                        throw (new Exception("Nebol nájdený ani jeden rodičovský cieľový cudzí kľúč"));

                    return (retVal);

                }
                catch (Exception ex)
                {
                    throw (new Exception("Chyba pri získavaní číselnej hodnoty cieľového cudzieho kľúča referencovaného záznamu z pohľadu rodiča\n\n" + ex.Message));
                }
            }
        }

        /// <summary>
        /// Filtračný riadok rodičovských dát, pre referencovaný element AdvancedGrid-u.
        /// Transformuje názvy stĺpcov gridu na názvy referencovaných dát.
        /// </summary>
        public DataRow FilterRow
        {
            get
            {
                try
                {
                    // vrátime "cachovaný" riadok
                    if (_filterRow != null)
                        return _filterRow;

                    // With no usable grid or no auto filter row there is nothing to transform;
                    // null is returned and not cached, so the next call checks again.
                    if (ElementGrid == null || OriginalFilterRow == null)
                    {
                        _filterRow = null;
                        return _filterRow;
                    }

                    // vytvoríme novú tabuľku (pretože DataRow(s) používajú objektovú väzbu na stĺpce pre istotu vytvárame celú tabuľku pre tvorbu DataRow)
                    DataTable dtTmp = new DataTable();

                    string newPropertyName = string.Empty;

                    // First pass: collect the transformed column names. TempTag carries each name
                    // to the second pass so it is computed only once; a column with an empty name
                    // is left out of the table.
                    foreach (MetaElement elementColumn in ElementGrid.ChildElements)
                    {
                        newPropertyName = GetRefDataPropertyName(elementColumn);

                        // Do tag si uložím nový transformovaný názov stĺpca
                        elementColumn.TempTag = newPropertyName;

                        if (!string.IsNullOrEmpty(newPropertyName))
                            if (!dtTmp.Columns.Contains(newPropertyName))
                                dtTmp.Columns.Add(newPropertyName);
                    }

                    // vytvoríme data row z temp tabulky (DataRow ma rozne objektove vazby na DataTable a jej DataColumns)
                    _filterRow = dtTmp.NewRow();

                    // nasetujeme hodnoty stĺpcov
                    string filterPropertyName = string.Empty;
                    string originalFilterPropertyName = string.Empty;

                    foreach (MetaElement elementColumn in ElementGrid.ChildElements)
                    {
                        // This relies on the first pass having set TempTag on every child during
                        // this same call; the tag is cleared below so it does not leak into later
                        // uses.
                        filterPropertyName = (string)elementColumn.TempTag;
                        originalFilterPropertyName = GetRefDataOriginalPropertyName(elementColumn);

                        if (!string.IsNullOrEmpty(filterPropertyName) && !string.IsNullOrEmpty(originalFilterPropertyName))
                        {
                            // v OriginalFilterRow sme referencom do AdvancedGrid.AutoFilterRow, filtracny riadok gridu
                            if (OriginalFilterRow.Table.Columns.Contains(originalFilterPropertyName))
                            {
                                // hodnotu nastavíme len ak je vo filtračnom riadku ešte prázdna
                                if (_filterRow[filterPropertyName] == null || _filterRow[filterPropertyName] == DBNull.Value || Common.IsNullOrEmpty(_filterRow[filterPropertyName].ToString()))
                                    _filterRow[filterPropertyName] = OriginalFilterRow[originalFilterPropertyName];
                            }
                            else
                                // stĺpec v originálnom filtračnom riadku neexistuje
                                _filterRow[filterPropertyName] = DBNull.Value;
                        }

                        // odstránime tag
                        elementColumn.TempTag = null;
                    }

                    // vrátime konečnú transformáciu, ktorá obsahuje referencovaný nový filter row rodičovských dát
                    return (_filterRow);
                }
                catch (Exception ex)
                {
                    // nedokončený riadok necachujeme a odstránime tagy
                    _filterRow = null;
                    foreach (MetaElement elementColumn in ElementGrid.ChildElements)
                        elementColumn.TempTag = null;
                    throw (new Exception("Chyba pri získavaní transformovaných hodnôt filtračného riadku rodičovských dát\n\n" + ex.Message));
                }
            }
        }

        /// <summary>
        /// Originálny filtračný riadok (AutoFilterRow rodičovského AdvancedGridWithLabel)
        /// </summary>
        public DataRow OriginalFilterRow
        {
            get
            {
                if (_originalFilterRow != null)
                    return _originalFilterRow;

                if (ElementGrid == null)
                {
                    _originalFilterRow = null;
                    return _originalFilterRow;
                }

                // A plain AdvancedGrid is accepted by the constructor but throws here, so only
                // AdvancedGridWithLabel supplies a filter row.
                if (ElementGrid.GuiElement is nsComponents.AdvancedGrid)
                    throw (new Exception("AdvancedGrid bol nahradený triedou AdvancedGridWithLabel"));

                // This is a reference to the grid's live auto filter row, cached on first access.
                _originalFilterRow = ((nsComponents.AdvancedGridWithLabel)ElementGrid.GuiElement).AutoFilterRow;

                return _originalFilterRow;
            }
        }


        /// <summary>
        /// Vráti transformovaný názov (referenciu) stĺpca Advanced Grid-u, vytvára sa pre rodičovský parametrický dotaz
        /// </summary>
        /// <param name="elementColumn">Stĺpec, pre ktorý chceme získať transformovaný názov</param>
        /// <returns>Transformovaný názov stĺpca, alebo prázdny reťazec, ak sa stĺpec do filtračného riadku nezaraďuje</returns>
        private string GetRefDataPropertyName(MetaElement elementColumn)
        {
            try
            {
                string propertyName = string.Empty;

                // A column qualifies if it has no reference element, or its reference element
                // carries data or references data; any other definition throws.
                if ((elementColumn.HasRefElement == false) ||
                    (elementColumn.RefElement.HasData == true) ||
                    (elementColumn.RefElement.IsReferencingData == true))
                {
                    // pokiaľ referenčný element nepatrí k elementu, ktorý referencuje grid, a PL stĺpce nezahŕňame
                    if (!InclusivePLColumns && elementColumn.HasRefElement && elementColumn.RefElement.ParentElement.Signature != ElementGrid.RefElement.Signature)
                        return string.Empty;

                    // použijeme signatúru referenčného elementu
                    if (elementColumn.HasRefElement && elementColumn.RefElement.HasData && elementColumn.RefElement.HasTabColumn)
                    {
                        if (!elementColumn.RefElement.IsReferencingData)
                            propertyName = elementColumn.RefElement.Signature;
                        else
                            propertyName = elementColumn.RefElement.Signature;
                    }
                    // je definovaný Alias
                    else if (elementColumn.HasAlias)
                        propertyName = elementColumn.Alias;
                    // nemá ani jedno ani druhé
                    else
                        throw (new Exception("Nezadaný zdroj dát alebo alias pre stĺpec gridu"));

                    // ak je to skupinový stĺpec, pridáme prefix
                    if (propertyName == "X_GROUP")
                    {
                        // vo filtračnom riadku rodičovských dát nemá zmysel posielať X_GROUP stĺpec
                        if (!InclusivePLColumns)
                            return (String.Empty);

                        // stĺpec musí byť indexovaný vo FilterRow rodičovských dát širším spôsobom, pretože v jednom
                        // filter row môže byť viac PL stĺpcov od jedného rodiča (napríklad pri referencovaní Record Setu)
                        propertyName = SqlColumns.AddColumnNamePrefix(propertyName, elementColumn.GroupKeys.Unique.ValidAlias);
                    }

                    // názov stĺpca prevedieme na malé písmená
                    propertyName = propertyName.ToLower();
                }
                else
                {
                    throw (new Exception("Nesprávna definícia stĺpca " + elementColumn.Signature));
                }

                return (propertyName);
            }
            catch (Exception ex)
            {
                throw (new Exception("Chyba pri získavaní transformovaného názvu stĺpca referencovaných dát\n\n" + ex.Message));
            }
        }


        /// <summary>
        /// Vráti pôvodný názov (referenciu) stĺpca Advanced Grid-u, vytvára sa pre rodičovský parametrický dotaz
        /// </summary>
        /// <param name="elementColumn">Stĺpec, pre ktorý chceme získať pôvodný názov</param>
        /// <returns>Pôvodný názov stĺpca, alebo prázdny reťazec, ak sa stĺpec do filtračného riadku nezaraďuje</returns>
        private string GetRefDataOriginalPropertyName(MetaElement elementColumn)
        {
            try
            {
                string propertyName = string.Empty;

                if ((elementColumn.HasRefElement == false) ||
                    (elementColumn.RefElement.HasData == true) ||
                    (elementColumn.RefElement.IsReferencingData == true))
                {
                    // pokiaľ referenčný element nepatrí k elementu, ktorý referencuje grid, a PL stĺpce nezahŕňame
                    if (!InclusivePLColumns && elementColumn.HasRefElement && elementColumn.RefElement.ParentElement.Signature != ElementGrid.RefElement.Signature)
                        return string.Empty;

                    // je definovaný Alias
                    if (elementColumn.HasAlias)
                        propertyName = elementColumn.Alias;

                    // v refElement.TabColumn je uložený názov stĺpca
                    else if (elementColumn.HasRefElement && elementColumn.RefElement.HasData && elementColumn.RefElement.HasTabColumn && !elementColumn.RefElement.IsReferencingData)
                        propertyName = elementColumn.RefElement.TabColumn;

                    // nemá ani jedno ani druhé
                    else
                        throw (new Exception("Nezadaný zdroj dát alebo alias pre stĺpec gridu"));

                    // ak je to skupinový stĺpec, pridáme prefix
                    if (propertyName == "X_GROUP")
                    {
                        // vo filtračnom riadku rodičovských dát nemá zmysel posielať X_GROUP stĺpec
                        if (!InclusivePLColumns)
                            return (String.Empty);

                        // stĺpec musí byť indexovaný vo FilterRow rodičovských dát širším spôsobom, pretože v jednom
                        // filter row môže byť viac PL stĺpcov od jedného rodiča (napríklad pri referencovaní Record Setu)
                        propertyName = SqlColumns.AddColumnNamePrefix(propertyName, elementColumn.GroupKeys.Unique.ValidAlias);
                    }

                    // názov stĺpca prevedieme na malé písmená
                    propertyName = propertyName.ToLower();
                }
                else
                {
                    throw (new Exception("Nesprávna definícia stĺpca " + elementColumn.Signature));
                }

                return (propertyName);
            }
            catch (Exception ex)
            {
                throw (new Exception("Chyba pri získavaní pôvodného názvu stĺpca referencovaných dát\n\n" + ex.Message));
            }
        }
    }
}
