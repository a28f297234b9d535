/*
 * Static helpers that keep meta-component metadata and the designer's DataTable in step with each
 * other. AddColumnToComponent picks a grid column type and caption from a meta element's class
 * name, registers that column as a new meta element through MetaDataCreator, and links it to both
 * its source element and the grid. CreateColumnsForElmAccordingRefWnd and
 * ReloadConnectionWithRefWnd run it over a referenced window's children, spacing VisibleIndex
 * values 100 apart, and RemoveConnectionOfGridToRefWnd undoes those links.
 * GetElementDataForDataComponent settles a data component's column name and creates, renames or
 * drops DataTable columns depending on the component state. Most methods rethrow failures as a new
 * Exception carrying the inner message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.Windows.Forms;
using nsEnums;
using nsInterfaces;
using nsConstants;
using nsComponents;
using nsCommon;
using nsCommon.MDI.Threads;
using nsMetaObjects;
using nsDB;

namespace nsMetaComponents
{
    public static class MetaComponentServices
    {
        /// <summary>
        /// Returns the metadata id of the new column, or -1 when the element gets no column. The
        /// column is created first, then its properties are set, and only then are two links added:
        /// source element to column, and column to grid. DataDefault is "c" plus the new id, so id
        /// 57 gives "c57". ElementData is written only when an extra SQL expression was built.
        /// </summary>
        public static int AddColumnToComponent(MetaElement element, int idGrid, int indexVisible)
        {
            try
            {
                AdvancedGridColumn column = null;
                string caption = string.Empty;
                string sqlExtra = string.Empty;
                // Matching is on the exact full class name string. Any class not listed still gets
                // a text column, captioned "Unknown".
                switch (element.Type.ClassName)
                {
                    case "nsMetaComponents.MetaCheckBox":
                        column = new AdvancedGridCheckColumn();
                        caption = element.Properties["Text"].Value;
                        break;
                    case "nsMetaComponents.MetaDateTimePicker":
                        column = new AdvancedGridDateColumn();
                        caption = element.TabColumn;
                        break;
                    case "nsMetaComponents.MetaNumericUpDown":
                        column = new AdvancedGridNumberColumn();
                        caption = element.TabColumn;
                        break;
                    case "nsMetaComponents.MetaAdvancedGrid":
                    case "nsMetaComponents.MetaAdvancedGridWithLabel":
                        // A grid element without HasRefTabDale yields no column. Otherwise the
                        // column shows a count of distinct subdata rows, and its caption is built
                        // from the referenced element's Text property.
                        if (!element.HasRefTabDale) return -1;
                        column = new AdvancedGridNumberColumn();
                        caption = "Počet (" + element.RefElement.Properties["Text"].Value + ")";
                        sqlExtra = "count(distinct subdata.id)";
                        break;
                    case "nsMetaComponents.MetaNumberBox":
                        column = new AdvancedGridNumberColumn();
                        caption = element.TabColumn;
                        break;
                    case "nsMetaComponents.MetaCurrencyBox":
                        column = new AdvancedGridCurrencyColumn();
                        caption = element.TabColumn;
                        break;
                    case "nsMetaComponents.MetaTextBox":
                        column = new AdvancedGridTextColumn();
                        caption = element.TabColumn;
                        break;
                    case "nsMetaComponents.MetaTextBoxWithLabel":
                    case "nsMetaComponents.MetaMultilineBox":
                    case "nsMetaComponents.MetaAdvancedComboBoxWithLabel":
                    case "nsMetaComponents.MetaComboBoxWithLabel":
                    case "nsMetaComponents.MetaEnumeratorWithLabel":
                        column = new AdvancedGridTextColumn();
                        caption = element.AllProperties["Caption"].Value;
                        break;
                    case "nsMetaComponents.MetaNumberBoxWithLabel":
                    case "nsMetaComponents.MetaNumericUpDownWithLabel":
                        column = new AdvancedGridNumberColumn();
                        caption = element.AllProperties["Caption"].Value;
                        break;
                    case "nsMetaComponents.MetaCurrencyBoxWithLabel":
                        column = new AdvancedGridCurrencyColumn();
                        caption = element.AllProperties["Caption"].Value;
                        break;
                    case "nsMetaComponents.MetaDateTimePickerWithLabel":
                        column = new AdvancedGridDateColumn();
                        caption = element.AllProperties["Caption"].Value;
                        break;
                    case "nsMetaComponents.MetaMultilineBoxRTF":
                        column = new AdvancedGridMultilineTextColumn();
                        caption = element.AllProperties["Caption"].Value;
                        break;
                    case "nsMetaComponents.MetaFileBox":
                        column = new AdvancedGridTextColumn();
                        caption = element.AllProperties["Caption"].Value;
                        // The subselect looks up a file name by the ID stored in the element's own
                        // column. The $srctab token is left in the SQL as it is and is not
                        // substituted here.
                        sqlExtra = string.Format(@"
							(select subdata2.filename 
							   from {0}.meta_file_valid_view subdata2
							  where $srctab.{1} = subdata2.ID)
							", DB.LoginWithQuotes, element.TabColumn);
                        break;
                    case "nsMetaComponents.MetaPictureFileBox":
                        // Picture file boxes never get a grid column.
                        return -1;
                    case "nsMetaComponents.MetaPercentageBoxWithLabel":
                        column = new AdvancedGridPercentageColumn();
                        caption = element.AllProperties["Caption"].Value;
                        break;
                    default:
                        column = new AdvancedGridTextColumn();
                        caption = "Unknown";
                        break;
                }
                //vytvorenie columnu pre grid
                int id = MetaDataCreator.AddNewMetaElementId(column.GetType().ToString());
                //typ elementu
                MetaDataCreator.SetMetaProperty(id, "ElementType",
                                               ObjectType.GetFrom(column).Encoded, true);
                //visible index
                MetaDataCreator.SetMetaProperty(id, "VisibleIndex", indexVisible.ToString(), false);
                //nastavenie defaultov
                //data default
                MetaDataCreator.SetMetaProperty(id, "DataDefault", "c" + id.ToString(), true);
                //hlavicka
                MetaDataCreator.SetMetaProperty(id, "Caption", caption, false);
                //extra SQL
                if (!string.IsNullOrEmpty(sqlExtra))
                    MetaDataCreator.SetMetaProperty(id, "ElementData", sqlExtra, true);
                //zapis do zavislosti column -> MetaElement
                MetaDataCreator.AddMeleElements(element.ElementId, id);
                //zapis do zavislosti column -> gridControl
                MetaDataCreator.AddMeleElements(id, idGrid);
                // This id is also the child id used in the column-to-grid link.
                return id;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing "Text" or "Caption" property key, ends here.
                // Only the inner message is carried into the new exception.
                throw new Exception("Chyba pri pridavani stlpca k meta komponentu!\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Funkcia vytvori sql pipe (viz http://www.postgresql.org/docs/8.1/static/functions-string.html).
        /// Tato metoda moze byt vhodna napr. na vytvorenie stlpca v gride, ktory je
        /// konkatenaciou vsetkych stlpcov elementu (okna).
        /// </summary>
        /// <param name="elementRefWnd">okno, ktoreho stlpce budu konkatenovane</param>
        /// <returns>vrati sql pipe</returns>
        public static string CreateColumnSQLPipe(MetaElement elementRefWnd)
        {
            string pipeExtra = "";
            // PostgreSQL string concatenation operator, used both between parts and, temporarily,
            // as a trailing operator.
            string sep = "||";
            bool isFirst = true;
            try
            {
                // Only children that neither reference data nor have an alias contribute. Each one
                // is wrapped in coalesce so that a NULL column yields an empty string and does not
                // null the whole concatenation.
                foreach (MetaElement elm in elementRefWnd.ChildElementsWithData)
                {
                    if (!elm.IsReferencingData && !elm.GuiElementHasAlias)
                    {
                        if (isFirst)
                        {
                            //ak je toto prvy prvok pipe, nechceme tam pridat
                            //space ako separator
                            isFirst = false;
                        }
                        else
                        {
                            //pridanie medzery ako separatora
                            pipeExtra += "' '" + sep;
                        }
                        //pridanie stlpca do pipe
                        pipeExtra += "coalesce($srctab." + elm.TabColumn + sep + "'','')" + sep;
                    }
                }
                // Strips the trailing "||". Columns A and B give coalesce($srctab.A||'','')||'
                // '||coalesce($srctab.B||'','') here. With no qualifying children the string is
                // empty, Substring gets a length of -2 and throws, and that surfaces through the
                // catch below.
                pipeExtra = pipeExtra.Substring(0, pipeExtra.Length - sep.Length);
                return pipeExtra;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vytvarani SQL pipe stlpcov podla referencovaneho okna!\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Vrati ElementData (nazov DB stlpca) pre component podla nazvu meta componentu
        /// a poskytnuteho ElementData. V pripade rozdielnych hodnot MetaDataCreator.RemoveSpecialCharecters
        /// pre tieto hodnoty sa premenuje alebo vytvori novy stlpec v datatable podla stavu meta componentu.
        /// </summary>
        /// <param name="component">komponent</param>
        /// <param name="value">potencialna hodnota pre componentov ElementData</param>
        /// <param name="sqlType">SQL typ stlpca</param>
        /// <returns>vrati ElementData pre meta component</returns>
        public static string GetElementDataForDataComponent(IMetaComponent component, string value, string sqlType)
        {
            // An empty proposed value leaves the DataTable and metadata untouched and just returns
            // the current name in upper case.
            if (string.IsNullOrEmpty(value)) return (component.ElementData ?? string.Empty).ToUpper();
            //retazove premenne pre priblizenie kodu
            string newValue = MetaDataCreator.RemoveSpecialCharacters(value).ToLower(),
                   oldElementData = string.IsNullOrEmpty(component.ElementData) ? string.Empty : component.ElementData.ToLower();
            // Both names are compared in lower case after RemoveSpecialCharacters. The method
            // returns early only when the names match and the column already exists. A matching
            // name with a missing column falls through, so the column gets created below.
            if (newValue == oldElementData)
            {
                //poskytnuta stejna hodnota
                if (MetaDataCreator.DataTable.Columns.Contains(newValue))
                //hodnota component.ElementData reflektuje stav
                //DataTable, preto sa nemeni
                    return oldElementData.ToUpper();
            }
            // DataTable names are lower case, while the returned and stored ElementData is upper
            // case.
            switch (component.State)
            {
                // In this state the cleaned name is returned without touching the DataTable or the
                // metadata.
                case MetaComponentState.Exploiter:
                    #region DESIGN
                    //v navrhu vzdy vratit poskytnutu hodnotu
                    return newValue.ToUpper();
                #endregion
                case MetaComponentState.Design:
                    #region RUNTIME
                    // System columns are never created or renamed; they are only pointed at.
                    if (!DBConstants.SystemColumnsInDataTable.Contains(newValue))
                    {
                        if (MetaDataCreator.DataTable.Columns.Contains(newValue))
                        {
                            //retazec generovany pre nazov stlpca, ktory uz je v DataTable
                            string temp = "";
                            // Appends the smallest free numeric suffix. If "price" and "price1"
                            // both exist, the name becomes "price2".
                            for (int i = 1; MetaDataCreator.DataTable.Columns.Contains(newValue + temp); i++) { temp = i.ToString(); }
                            newValue += temp;
                        }
                        // A new column is added when there is no previous name, when the previous
                        // name is a system column, or when it is absent from the DataTable.
                        // Otherwise the existing column is renamed, which keeps it in place.
                        if (string.IsNullOrEmpty(oldElementData) || DBConstants.SystemColumnsInDataTable.Contains(oldElementData)
                            || !MetaDataCreator.DataTable.Columns.Contains(oldElementData))
                        {
                            //vytvor novy stlpec
                            MetaDataCreator.AddColumnToDataTable(newValue, sqlType, true, null);
                        }
                        else
                        {
                            MetaDataCreator.RenameDataColumn(oldElementData, newValue);
                        }
                    }
                    else if (!string.IsNullOrEmpty(oldElementData) && !DBConstants.SystemColumnsInDataTable.Contains(oldElementData))
                    //nova hodnota je systemovy stlpec v DataTable,
                    //tak odstran povodny databazovy stlpec
                    {
                        // The new name is a system column, so the component's previous user column
                        // is dropped and no new column is made.
                        MetaDataCreator.RemoveColumnFromDataTable(oldElementData);
                    }
                    //zapis nazvu stlpca pre meta component do metadata pre tento meta component
                    MetaDataCreator.SetMetaProperty(component.ElementId, "ElementData", newValue.ToUpper(), true);
                    return newValue.ToUpper();
                #endregion
                default:
                    // Any other state keeps the current name and changes nothing.
                    return oldElementData.ToUpper();
            }
        }

        /// <summary>
        /// Returns the highest VisibleIndex among non-window children, never below 100. Children at
        /// 200 and 300 give 300; a null element or no children gives 100. int.Parse throws if a
        /// child's VisibleIndex is not an integer.
        /// </summary>
        public static int GetMaxVisibleIndex(MetaElement element)
        {
            //pociatocna vzdialenosti stlpcov od seba
            int max = 100;
            if (element == null) return max;
            foreach (MetaElement elm in element.ChildElements)
            {
                if (elm.IsWindow) continue;
                if (int.Parse(elm.Properties["VisibleIndex"].Value.ToString()) > max)
                    max = int.Parse(elm.Properties["VisibleIndex"].Value.ToString());
            }
            return max;
        }

        public static void CreateColumnsForElmAccordingRefWnd(int elmID, MetaElement elmRefWnd)
        {
            try
            {
                // Columns are placed at 100, 200, 300 and so on. An element for which
                // AddColumnToComponent returns -1 still takes up a step.
                int max = 100;
                foreach (MetaElement elm in elmRefWnd.ChildElements)
                {
                    if (elm.HasData || elm.HasRefTabDale)
                    {
                        MetaComponentServices.AddColumnToComponent(elm, elmID, max);
                        max += 100;
                    }
                }
                // After the columns, the window itself is linked to the grid;
                // RemoveConnectionOfGridToRefWnd removes this link last.
                MetaDataCreator.AddMeleElements(elmRefWnd.ElementId, elmID);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri prepajani MetaAdvancedGrid s editacnym oknom.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Do not use this method when using metacomponent.DestroyMetaComponent() method.
        /// </summary>
        /// <param name="idElmGrid"></param>
        /// <param name="idElmRefWnd"></param>
        public static void RemoveConnectionOfGridToRefWnd(int idElmGrid, int idElmRefWnd)
        {
            try
            {
                List<int> allElmIds = new List<int>(); ;
                // A grid present in MetaData has its children read from the loaded element.
                // Otherwise the child id list comes from MetaDataCreator.
                if (MetaData.GetElement(idElmGrid) != null)
                {
                    MetaElement elmGrid = MetaElement.Create(idElmGrid, true);
                    foreach (MetaElement elm in elmGrid.ChildElements)
                        allElmIds.Add(elm.ElementId);
                }
                else allElmIds = MetaDataCreator.GetElementChildren(idElmGrid);
                foreach (int id in allElmIds)
                {
                    MetaElement elm = null;
                    // elm stays null for ids that are unknown to MetaData.
                    if (MetaData.GetElement(id) != null)
                        elm = MetaElement.Create(id, true);
                    //vymazanie zavislosti elementu na grid
                    MetaDataCreator.RemoveMeleElements(id, idElmGrid);
                    // The referenced window and any window children are only unlinked from the
                    // grid. Every other child, including any not found in MetaData, is deleted as
                    // a meta element.
                    if (id != idElmRefWnd)
                    {
                        if (elm == null || !elm.IsWindow)
                            MetaDataCreator.RemoveMetaElement(id);
                    }
                }
                // Once the children are handled, the grid-to-window link and the grid's key groups
                // are removed.
                MetaDataCreator.RemoveMeleElements(idElmGrid, idElmRefWnd);
                MetaDataCreator.RemoveKeyGroups(idElmGrid);
                return;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Chyba pri rušení stĺpcov v gride pre element (ElementId={0}).\n\n", idElmGrid) + ex.Message);
            }
        }

        /// <summary>
        /// Reloaduje grid, ktory je referencovany na okno. Pridavaju sa len nove stlpce.
        /// </summary>
        /// <param name="elmGrid">Grid, ktory sa bude pridavat</param>
        /// <param name="elementRefWnd">Okno s elementmi, kde sa moze z nich vytiahnut stlpec</param>
        public static void ReloadConnectionWithRefWnd(MetaElement elmGrid, MetaElement elementRefWnd)
        {
            int max = 0;
            try
            {
                // A null grid only shows an information message and adds nothing.
                if (elmGrid == null)
                {
                    MDIx.ShowMessageBox("Pre novo vytvorený grid nie je potrebný reload stĺpcov.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // New columns go after the highest existing index. With a current maximum of 300,
                // they land at 400, 500 and so on.
                max = MetaComponentServices.GetMaxVisibleIndex(elmGrid);
                foreach (MetaElement elm in elementRefWnd.ChildElements)
                {
                    if (elm.HasData || elm.HasRefTabDale)
                    {
                        // Window children that already have a column in this grid are skipped, so
                        // repeated reloads add only what is missing.
                        if (HasElementColumn(elmGrid, elm)) continue;
                        max += 100;
                        MetaComponentServices.AddColumnToComponent(elm, elmGrid.ElementId, max);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Chyba pri reloade stĺpcov gridu (ID={0}).\n\n", elmGrid.ElementId) + ex.Message);
            }
        }

        private static bool HasElementColumn(MetaElement elmGrid, MetaElement elmFromRefWnd)
        {
            try
            {
                foreach (MetaElement elm in elmGrid.ChildElements)
                {
                    // A grid child counts as a column for the window child when its RefElement has
                    // the same ElementId.
                    if (elm.HasRefElement && elm.RefElement != null && elm.RefElement.ElementId == elmFromRefWnd.ElementId)
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zistovani, ci v gride existuje stlpec, ktory referencuje dany element.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Vymaze meta component, jeho stlpec v DataTable a da vediet rodicovskemu oknu,
        /// ci je DataTable este potrebna.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="bDataTableNeeded">Priznak, ci je DataTable este potrebna.</param>
        public static void DestroyMetaComponentWithData(IMetaComponent component, bool bDataTableNeeded = false)
        {
            try
            {
                Control c = component as Control;
                // Throws before anything is removed, so a component that is not a Control is left
                // intact.
                if (c == null) throw new Exception("Pokus o odstránenie komponentu, ktorý nie je triedy Control.");
                // The DataTable column is dropped only for a component without an alias, with a
                // non-empty ElementData that is not a system column. Aliased components share or
                // borrow a column and leave it in place.
                if (string.IsNullOrEmpty(component.Alias))
                    if (!string.IsNullOrEmpty(component.ElementData))
                        if (!DBConstants.SystemColumnsInDataTable.Contains(component.ElementData))
                            MetaDataCreator.RemoveColumnFromDataTable(component.ElementData);
                // The metadata is removed before the parent window is told. The parent must
                // implement IMetaCreatorForm, otherwise the cast fails and is reported through the
                // catch below.
                MetaDataCreator.RemoveMetaElement(component.ElementId);
                ((IMetaCreatorForm)component.ParentWnd).HandleDataTableRequirements(c, bDataTableNeeded);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazávaní komponentu " + component.ElementType +
                    " - " + component.ElementId + ".\n\n" +
                    ex.Message);
            }
        }
    }
}
