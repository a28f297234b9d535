using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsComponents;
using nsConstants;
using nsDB;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;
using Npgsql;
using System.Windows.Forms;

namespace nsMetaAppServices
{
    /// <summary>
    /// Trieda obsahuje metódy a manažovanie dát a ich filtrov pre jednotlivé metaelementy.
    /// </summary>
    public static class DataProcessing
    {
        /// <summary>
        /// Key prefix for the lastCall dictionary. The bare key holds the default
        /// inclusivePLColumns flag, and the key with an element's Signature appended holds that
        /// element's last value. GetReferencedData writes the element-specific entry, and
        /// ReferencedDataSelect and the lastCall overloads of GetReferencedData read it.
        /// </summary>
        public const string GetRefDataInclPLColumns = nameof(GetRefDataInclPLColumns);
        /// <summary>
        /// Same scheme as the previous key, but for the useLeftJoin flag. The bare entry is the
        /// fallback when no element-specific entry has been stored yet.
        /// </summary>
        public const string GetRefDataUseLeftJoin = nameof(GetRefDataUseLeftJoin);

        /// <summary>
        /// Generuje filter pre dáta referencované daným elementom a s danou kolónou referencujúcou element
        /// </summary>
        public static string DataFilter(MetaElement element, Int32 recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            return DataFilter(element, recordId.ToString(), refRecordId, onlyValid, parentForeignKeys);
        }

        /// <summary>
        /// Generuje filter pre dáta referencované daným elementom a s danou kolónou referencujúcou element
        /// </summary>
        public static string DataFilter(MetaElement element, string recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            // Uses the element's own RefTabDale as the column prefix and passes recordId as both
            // the parent and the own record id. With no parent grid column, the parent id is never
            // read, because only the branches that need a parentElementColumn use it.
            return DataFilter(element, null, element.RefTabDale, recordId, recordId, refRecordId, onlyValid, parentForeignKeys);
        }

        /// <summary>
        /// Generuje filter pre dáta referencované daným elementom a s danou kolónou referencujúcou element
        /// </summary>
        public static string DataFilter(MetaElement element, string daleTable, Int32 recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            return DataFilter(element, daleTable, recordId.ToString(), refRecordId, onlyValid, parentForeignKeys);
        }

        /// <summary> 
        /// Generuje filter pre dáta referencované daným elementom a s danou kolónou referencujúcou element
        /// </summary>
        public static string DataFilter(MetaElement element, string daleTable, string recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            // Lets callers choose the table prefix, for example the "subdale" alias used by the
            // correlated subqueries in GetColumns and DataLinkagePLRightSide, while keeping
            // recordId in both id slots.
            return DataFilter(element, null, daleTable, recordId, recordId, refRecordId, onlyValid, parentForeignKeys);
        }

        public static string DataFilter(MetaElement element, MetaElement parentElementColumn, string daleTable, string parentRecordId, Int32 recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            return DataFilter(element, parentElementColumn, daleTable, parentRecordId, recordId.ToString(), refRecordId, onlyValid, parentForeignKeys);
        }

        public static string DataFilter(MetaElement element, MetaElement parentElementColumn, string daleTable, string parentRecordId, string recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            Boolean skipGroupByIndex;
            // Drops the skipGroupByIndex flag for callers that do not build GROUP BY column lists.
            return DataFilter(element, parentElementColumn, daleTable, parentRecordId, recordId, refRecordId, onlyValid, parentForeignKeys, out skipGroupByIndex);
        }
        /// <summary>
        /// Generuje filter pre dáta referencované daným elementom/stĺpcom (element = stĺpcový)
        /// </summary>
        public static string DataFilter(MetaElement element, MetaElement parentElementColumn, string daleTable, string parentRecordId, string recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys, out Boolean skipGroupByIndex)
        {
            // The result is an OR of one parenthesised term per group key. Each term ties the link
            // table's source side to the record and its destination key to refRecordId, and an
            // optional valid-to test follows. Example with keys (S1,D1) and (S2,D2), daleTable d,
            // recordId "5", refRecordId "t.id" and onlyValid true: ((d.S1 = 5 AND d.D1 = t.id) OR
            // (d.S2 = 5 AND d.D2 = t.id)) AND d.<valid-to> IS NULL.
            try
            {
                String dataFilter = String.Empty;
                ParentForeignKeys localParentForeignKeys = null;

                // Becomes true only when a source key is compared with the aggregate from
                // DataLinkagePLRightSide. GetColumns then advances its column counter without
                // listing that column in GROUP BY, because the expression contains MAX.
                skipGroupByIndex = false;

                // Both the element and, when given, the grid that owns parentElementColumn must
                // reference data through a ref element. Without one there is no link table or
                // destination key to filter on.
                if (!element.IsReferencingData || !element.HasRefElement
                    || (parentElementColumn != null && !(parentElementColumn.ParentElement.IsReferencingData && parentElementColumn.ParentElement.HasRefElement))
                    )
                {
                    throw new Exception("Element nereferencuje dáta");
                }

                // An element that shows all data has no link rows to restrict, unless it works in
                // DALEKNP mode or stores data of its own.
                if ((element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP) && !element.HasData)
                {
                    throw new Exception("Element zobrazuje všetky dáta");
                }

                // At least one key combination is needed, because each combination produces one OR
                // term below.
                if (element.GroupKeys.Count == 0)
                {
                    throw new Exception("Element neobsahuje žiadne kombinácie skupín a kľúčov");
                }


                if (element.DisplayData == DisplayDataMode.DALEK || element.DisplayData == DisplayDataMode.DALEKNP)
                {
                    if (element.RefElement.GroupKeys.HasUniqueParam)
                    {
                        //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                        throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                    }
                }

                // The cycle rule checked above for the element is applied again to the grid that
                // owns parentElementColumn.
                if (parentElementColumn != null)
                {
                    if (parentElementColumn.ParentElement.DisplayData == DisplayDataMode.DALEK || parentElementColumn.ParentElement.DisplayData == DisplayDataMode.DALEKNP)
                    {
                        if (parentElementColumn.ParentElement.RefElement.GroupKeys.HasUniqueParam)
                        {
                            //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                            throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                        }
                    }
                }

                // Applies when the column's grid references a window other than the one holding
                // element. That window must then be one of the grid's PL windows, and the grid
                // must not show all data unless it is in DALEKNP mode.
                if (parentElementColumn != null && parentElementColumn.ParentElement.RefElement != element.ParentElement)
                {
                    if (parentElementColumn.ParentElement.DisplayAllData && parentElementColumn.ParentElement.DisplayData != DisplayDataMode.DALEKNP)
                        throw new Exception("Zadaný stĺpec patrí do gridu referencujúceho iné okno, než okno, do ktorého je umiestnený zadaný element referencovaný zadaným stĺpcom");

                    Boolean belongsToAnyPLWindow = false;

                    foreach (MetaElement item in parentElementColumn.ParentElement.RefElementsPL)
                    {
                        if (item == element.ParentElement)
                        {
                            belongsToAnyPLWindow = true;
                            break;
                        }
                    }

                    if (!belongsToAnyPLWindow)
                        throw new Exception("Zadaný stĺpec patrí do gridu referencujúceho okná (hlavné editačné okno + parametrické okná), z ktorých ani jedno nie je to okno, do ktorého je umiestnený zadaný element referencovaný zadaným stĺpcom");
                }

                // Only STANDARD combinations are accepted. Every combination adds exactly one
                // parenthesised alternative to dataFilter.
                foreach (MetaGroupKey subset in element.GroupKeys)
                {
                    if (subset.Type != EGKType.STANDARD)
                        throw new Exception("Tento element môže obsahovať iba štandardné konbinácie kľúčov");

                    // The first term gets no leading OR because dataFilter is still empty at that
                    // point.
                    dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " OR ") + "(";

                    // Single source key: the term compares one source column. For an element in a
                    // PL window reached from a grid column, that source key must equal the
                    // window's parametric destination key, and the window's parametric key must
                    // have a multiple source key.
                    if (!subset.HasMultipleSourceKey)
                    {
                        if (parentElementColumn != null && element.ParentElement.GroupKeys.HasUniqueParam)
                        {
                            if (!element.ParentElement.GroupKeys.UniqueParam.HasMultipleSourceKey)
                            {
                                throw new Exception("Parametrické okno musí mať vo svojom parametrickom kľúči nastavený viacnásobný zdrojový kľúč");
                            }

                            if (subset.SourceKey != element.ParentElement.GroupKeys.UniqueParam.DestKey)
                            {
                                throw new Exception("Ak element parametrického okna nepoužíva viacnásobný kľúč ako svoj zdrojový kľúč, tak vtedy sa jeho zdrojový kľúč musí zhodovať s cieľovým parametrickým kľúčom okna, v ktorom je element umiestnený");
                            }

                            // If the owning grid does not show all data, the PL record id is not a
                            // per-row value. It is taken from DataLinkagePLRightSide, which gives
                            // a MAX over the grid's link table or, in DALEKNP mode, a subquery
                            // filtered by parentRecordId. The flag tells GetColumns that the
                            // column is an aggregate.
                            if (!parentElementColumn.ParentElement.DisplayAllData)
                            {
                                dataFilter += daleTable + "." + subset.SourceKey + " = " + DataLinkagePLRightSide(parentElementColumn.ParentElement, element.ParentElement, parentRecordId, onlyValid, parentForeignKeys);

                                skipGroupByIndex = true;
                            }
                            else
                            {
                                // The literal text "@nokeyvalue" means no record id is given. The
                                // source side then becomes the always-true 1 = 1, so any source
                                // value matches.
                                if (recordId != "@nokeyvalue")
                                {
                                    dataFilter += daleTable + "." + subset.SourceKey + " = " + recordId;
                                }
                                else
                                {
                                    dataFilter += "1 = 1";
                                }
                            }
                        }
                        else
                        {
                            // Ordinary case: the source column is compared with recordId, which
                            // may be a number, a parameter name such as @recordid, or a column
                            // reference inserted verbatim.
                            if (recordId != "@nokeyvalue")
                            {
                                dataFilter += daleTable + "." + subset.SourceKey + " = " + recordId;
                            }
                            else
                            {
                                dataFilter += "1 = 1";
                            }
                        }
                    }
                    else
                    {
                        // Multiple source key in a PL window whose grid shows all data (and is not
                        // DALEKNP): the rows are selected by the window's parametric destination
                        // key equal to recordId instead of by parent foreign keys.
                        if (parentElementColumn != null && parentElementColumn.ParentElement.DisplayAllData && parentElementColumn.ParentElement.DisplayData != DisplayDataMode.DALEKNP && element.ParentElement.GroupKeys.HasUniqueParam)
                        {
                            if (recordId != "@nokeyvalue")
                            {
                                dataFilter += daleTable + "." + element.ParentElement.GroupKeys.UniqueParam.DestKey + " = " + recordId;
                            }
                            else
                            {
                                dataFilter += "1 = 1";
                            }
                        }
                        else
                        {
                            // Otherwise the source side comes from parent foreign keys. A
                            // top-level element uses the caller's list, except in DALEKNP mode,
                            // where the list is dropped. For a grid column the list is regenerated
                            // from the grid's element.
                            if (parentElementColumn == null)
                            {
                                if (element.DisplayData != DisplayDataMode.DALEKNP)
                                {
                                    // DALEKNP elements leave localParentForeignKeys null, so the
                                    // fallback at the end of this branch must use the PL
                                    // destination key or throw.
                                    localParentForeignKeys = parentForeignKeys;
                                }

                                if (element.DisplayData == DisplayDataMode.NOTHING && !element.HasData)
                                {
                                    throw new Exception("Element neukladajúci dáta zobrazuje všetky dáta a zároveň má nastavený viacnásobný kľúč ako zdrojový kľúč. Takéto nastavenie je povolené iba pre RAID.");
                                }
                            }
                            else
                            {
                                // The cycle rule is repeated for the pair that is specific to this
                                // branch: the grid whose main referenced window is element's own
                                // PL window.
                                if (parentElementColumn.ParentElement.DisplayData == DisplayDataMode.DALEK || parentElementColumn.ParentElement.DisplayData == DisplayDataMode.DALEKNP)
                                {
                                    if (element.ParentElement.GroupKeys.HasUniqueParam && parentElementColumn.ParentElement.RefElement == element.ParentElement)
                                    {
                                        //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                                        throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                                    }
                                }

                                // The regenerated keys use the combination that element's window
                                // shares with the grid, so that window must have at least one
                                // combination.
                                if (element.ParentElement.GroupKeys.Count == 0)
                                {
                                    throw new Exception("Element (" + element.ElementId + ") s viacnásobným kľúčom je umiestnený v okne bez kombinácie kľúčov. Ak má element referencovaný stĺpcom gridu priradený viacnásobný kľúč a daný grid má priradené viaceré kombinácie skupín a kľúčov, potom musí byť element umiestnený v PL okne priradenom ku kombinácii kľúčov.");
                                }
                                // The keys generated below are rendered against daleTable, so
                                // element and the grid's element must share one link table for the
                                // column names to exist there.
                                if (element.RefTabDale != parentElementColumn.ParentElement.RefTabDale)
                                {
                                    throw new Exception("V prípade PL okna musí mať element referencovaný stĺpcom gridu rovnakú DALE tabuľku, ako element, ktorý je predkom tohto stĺpca.");
                                }
                                else
                                {
                                    // PL type is requested when element's window has a parametric
                                    // key. GenerateParentForeignKeys then also checks that the
                                    // grid links to a PL element for the shared key and adds the
                                    // parametric entry.
                                    ParentForeignKeysGroupKeyType parentElementColumnGroupKeyType = ParentForeignKeysGroupKeyType.NORMAL;

                                    if (element.ParentElement.GroupKeys.HasUniqueParam)
                                    {
                                        parentElementColumnGroupKeyType = ParentForeignKeysGroupKeyType.PL;
                                    }

                                    // The argument slots shift here. The grid's parentRecordId
                                    // becomes the source value, this call's recordId becomes the
                                    // destination value, and the text "NOT NULL" fills the PL
                                    // parameter slot, which becomes a COMBINATION entry for PL
                                    // type. The key passed is the Unique member of the
                                    // intersection of the two windows' combinations.
                                    localParentForeignKeys = GenerateParentForeignKeys(parentElementColumn.ParentElement, parentRecordId, recordId, "NOT NULL", parentForeignKeys, element.ParentElement.GroupKeys.Intersect(parentElementColumn.ParentElement.GroupKeys).Unique, parentElementColumnGroupKeyType);
                                }
                            }

                            // A non-empty key list is rendered as conditions qualified by
                            // daleTable. An empty list falls back to the PL destination key of
                            // element's window, and without such a key the source side cannot be
                            // constrained, so the method throws.
                            if (localParentForeignKeys != null && localParentForeignKeys.Count > 0)
                            {
                                dataFilter += localParentForeignKeys.ToString(daleTable);
                            }
                            else
                            {
                                if (element.ParentElement.GroupKeys.HasUniqueParam)
                                {
                                    if (recordId != "@nokeyvalue")
                                    {
                                        dataFilter += daleTable + "." + element.ParentElement.GroupKeys.UniqueParam.DestKey + " = " + recordId; ;
                                    }
                                    else
                                    {
                                        dataFilter += "1 = 1";
                                    }
                                }
                                else
                                {
                                    throw new Exception("Pri použití viacnásobného kľúča musí referencujúci element v rodičovskom okne odovzdať svoje kľúče, čo môže byť vykonané iba ak je daný referencujúci element priradený k práve jednej kombinácii kľúčov");
                                }
                            }
                        }
                    }

                    // Destination side. "@nokeyvalue" adds no condition, an empty string gives IS
                    // NOT NULL (any linked record), and any other text is inserted verbatim, such
                    // as t.id for a join or @refrecordid for a bound parameter.
                    if (refRecordId != "@nokeyvalue")
                    {
                        dataFilter += " AND " + daleTable + "." + subset.DestKey + (!String.IsNullOrEmpty(refRecordId) ? " = " + refRecordId : " IS NOT NULL");
                    }

                    dataFilter += ")";
                }

                // With several terms, one more pair of parentheses makes the following AND apply
                // to the whole OR and not just to its last term.
                if (element.GroupKeys.Count > 1)
                {
                    dataFilter = "(" + dataFilter + ")";
                }

                if (onlyValid)
                {
                    // Restricts the filter to current link rows. Rows closed by DeleteDaleRecord
                    // or ResolveDataConflict carry a valid-to time and are excluded.
                    dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " AND ") + daleTable + "." + element.DataValidToColumn + " IS NULL";
                }

                return dataFilter;
            }
            catch (Exception ex)
            {
                // Every failure, including the validation throws above, reaches the caller as one
                // message: the context line, a blank line, then the inner text.
                throw new Exception("Chyba pri generovaní filtra dát\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Generuje sql select pre dane aktuálne okno/stĺpcový prvok
        /// </summary>
        public static string DataSelect(MetaElement elementWindow, List<Control> allWindowControls, bool virtualData = false)
        {
            try
            {
                // After the first call the SELECT is cached on the window element. Later calls
                // return that text whatever allWindowControls and virtualData they pass.
                if (elementWindow.GeneratedSql != string.Empty)
                {
                    return elementWindow.GeneratedSql;
                }

                List<string> columns = new List<string>();

                // Real data starts with the bookkeeping columns: key, validity range, change time
                // and the creator and changer user keys. Virtual data has no table row behind it
                // and starts with no columns.
                if (!virtualData)
                {
                    columns.Add(elementWindow.TabPkColumn);
                    columns.Add(elementWindow.DataValidFromColumn);
                    columns.Add(elementWindow.DataValidToColumn);
                    columns.Add(elementWindow.DataChangedColumn);
                    columns.Add(elementWindow.DataCreatedByFkColumn);
                    columns.Add(elementWindow.DataChangedByFkColumn);

                    // Databases reporting model version 2.00 or later also carry the closed-record
                    // and system-record flag columns.
                    if (AppData.AppSettings.HasDBModelVersion && AppData.AppSettings.DBModelVersion >= ConvertValue.VersionToInt32("2.00"))
                    {
                        columns.Add(elementWindow.IsRecordClosedColumn);
                        columns.Add(elementWindow.IsSystemRecordColumn);
                    }
                }

                // columns holds names already selected to prevent duplicates, and
                // columnsExpression holds the SQL text. Both are appended together from here on.
                string columnsExpression = string.Join(", ", columns);

                //dáta nastavené pre objekty v dataelementoch

                foreach (Control control in allWindowControls) //control - element row|column
                {
                    // Controls without a Tag describe no data. Any Tag that is present is cast to
                    // MetaElement, so it must be one.
                    if (control.Tag == null)
                        continue;

                    MetaElement element = (MetaElement)control.Tag;

                    // Elements the user may not see are left out, and so are read-only elements
                    // that have no data column of their own.
                    if (element.PriorAccessRight.AccessType == ElementAccessType.NONE
                        || element.PriorAccessRight.AccessType == ElementAccessType.FORBIDDEN
                        || (element.PriorAccessRight.AccessType == ElementAccessType.READ_ONLY
                            && (!element.HasData || !element.HasTabColumn)))
                        continue;

                    // Only plain data columns of the window's table qualify. Referencing elements
                    // load through ReferencedDataSelect, and window elements are containers.
                    if (element.HasData && element.HasTabColumn && !element.IsReferencingData && !element.IsWindow)
                    {
                        // An aliased element selects its TabColumn expression under the alias, so
                        // TabColumn may be a constant or an expression. This path ignores
                        // virtualData, which is how a virtual row gets any columns at all.
                        if (element.GuiElementHasAlias)
                        {
                            if (!columns.Contains(element.GuiElementAlias))
                            {
                                //"tabcol alias"
                                columns.Add(element.GuiElementAlias);
                                columnsExpression += (string.IsNullOrEmpty(columnsExpression) ? string.Empty : ", ") + element.TabColumn + " " + element.GuiElementAlias;
                            }
                        }
                        else
                        {
                            // Unaliased columns are real table columns, so they are added only
                            // when the table is actually read.
                            if (!columns.Contains(element.TabColumn) && !virtualData)
                            {
                                columns.Add(element.TabColumn);
                                columnsExpression += (string.IsNullOrEmpty(columnsExpression) ? string.Empty : ", ") + element.TabColumn;
                            }
                        }
                    }
                }

                // The $srctab placeholder, in its lowercase and uppercase forms, becomes the
                // window's table name. Any remaining meta variables are then expanded.
                columnsExpression = columnsExpression.Replace("$srctab", elementWindow.Table);
                columnsExpression = columnsExpression.Replace("$srctab".ToUpper(), elementWindow.Table);
                columnsExpression = columnsExpression.ReplaceMetaVariables();

                // Real data reads the one current row of the window table whose key equals the
                // @recordid parameter. Virtual data has no FROM, so the query yields one row of
                // constant expressions.
                string result = DBSQL.RemoveTabs(@"
				SELECT " + columnsExpression +
                                           (virtualData ? string.Empty : @"
				  FROM " + DB.AddDbLoginSchemaPrefix(elementWindow.Table) + @"
				 WHERE " + elementWindow.TabPkColumn + @" = @recordid
				   AND " + elementWindow.DataValidToColumn + @" IS NULL 
				"));

                // Stores the result in the cache that the check at the top of the method reads.
                elementWindow.GeneratedSql = result;
                return result;
            }
            catch (Exception ex)
            {
                // Reads the table name again only for the message. The throw is inside finally, so
                // it runs even when that read fails, and in that case it replaces the read error.
                var windowTable = string.Empty;

                try
                {
                    windowTable = elementWindow.Table;
                }
                finally
                {
                    throw new Exception("Chyba pri generovaní skriptu pre výber dát z data-tabuľky " + windowTable + "\n\n" + ex.Message);
                }
            }
        }

        public static bool RecordExists(int recordId, string table, string pkColumnName)
        {
            try
            {
                // Counts rows with this key whether or not they are current. It returns true only
                // for exactly one match, and false for zero or several. The copy and delete
                // methods call it after a current-rows query finds nothing, to tell a record
                // closed meanwhile from one that never existed.
                return (Convert.ToInt32(DB.GetFirstValueFromSql(@"
					SELECT COUNT(*)
					  FROM " + DB.AddDbLoginSchemaPrefix(table) + @"
					 WHERE " + pkColumnName + @" = @recordid",
                    new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId)))
                    == 1);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zisťovaní existencie záznamu v data-tabuľke.\n\n" + ex.Message);
            }
        }

        public static int DaleRecordCount(MetaElement element, Int32 recordId, ParentForeignKeys parentForeignKeys)
        {
            // onlyValid is false here, so closed link rows are counted as well.
            return DaleRecordCount(element, false, recordId, parentForeignKeys);
        }

        public static int DaleRecordCount(MetaElement element, Boolean onlyValid, Int32 recordId, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                // An empty refRecordId makes DataFilter require only that the destination key IS
                // NOT NULL, so this counts every link row of the record under any key combination.
                return Convert.ToInt32(DB.GetFirstValueFromSql(@"
					SELECT COUNT(*)
					  FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + @"
					 WHERE " + DataFilter(element, recordId, string.Empty, onlyValid, parentForeignKeys)));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zisťovaní existencie záznamu v dátovej väzobnej entite.\n\n" + ex.Message);
            }
        }

        public static Int32 DaleRecordCount(Int32 recordId, Int32 refRecordId, MetaElement element, ParentForeignKeys parentForeignKeys)
        {
            // onlyValid is false here, so closed link rows are counted too. DeleteDaleRecord
            // relies on this to detect links closed by someone else.
            return DaleRecordCount(recordId, refRecordId, element, false, parentForeignKeys);
        }

        public static Int32 DaleRecordCount(Int32 recordId, Int32 refRecordId, MetaElement element, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                // The literal @refrecordid is written into the filter text and bound to
                // refRecordId, so the count covers links to one specific referenced record.
                // recordId is written into the text directly.
                return Convert.ToInt32(DB.GetFirstValueFromSql(@"
					SELECT COUNT(*)
					  FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + @"
					 WHERE " + DataFilter(element, recordId, "@refrecordid", onlyValid, parentForeignKeys),
                    new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refRecordId)));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zisťovaní existencie záznamu v dátovej väzobnej entite.\n\n" + ex.Message);
            }
        }

        public static DataTable GetDaleData(MetaElement element, Int32 recordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                // Runs the statement built by DaleDataSelect, which also leaves it in the
                // element's GeneratedSqlForValue.
                return DB.GetDataTableFromSql(DaleDataSelect(element, recordId, onlyValid, parentForeignKeys));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní dát z dátovej väzobnej entity\n\n" + ex.Message);
            }
        }

        public static string DaleDataSelect(MetaElement element, Int32 recordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                // All columns of the link rows matched for the record, with the destination
                // required to be filled. The text is also stored on GeneratedSqlForValue.
                return element.GeneratedSqlForValue = DBSQL.RemoveTabs(@"
					SELECT *
					  FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + @"
					 WHERE " + DataFilter(element, recordId, string.Empty, onlyValid, parentForeignKeys));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní skriptu pre výber dát z dátovej väzobnej entity\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// UPDATE that overwrites the given columns on every link row that DataFilter matches for
        /// the record. The statement is also kept in GeneratedSqlForUpdate.
        /// </summary>
        public static string DaleDataUpdateSql(MetaElement element, Int32 recordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys, Dictionary<string, Object> newValues)
        {
            try
            {
                // ConvertValue.ToString joins the pairs as "col = value, ...". The values must
                // already be SQL literals (see DB.ConvertToSqlValues in
                // SqlToSetUniqueRefTabRecordId).
                return element.GeneratedSqlForUpdate = DBSQL.RemoveTabs(@"
					UPDATE " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + @"
					   SET " + ConvertValue.ToString(newValues, " = ", ", ") + @"
					 WHERE " + DataFilter(element, recordId, string.Empty, onlyValid, parentForeignKeys));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní skriptu pre aktualizáciu dát v dátovej väzobnej entite\n\n" + ex.Message);
            }
        }

        public static string DaleDataInsertSql(MetaElement element, Int32 recordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys, Dictionary<string, Object> newValues)
        {
            try
            {
                // The INSERT … SELECT … WHERE NOT EXISTS form adds a row only when no link row
                // matches the record's filter. The column list and value list come from the same
                // dictionary, so they enumerate in matching order. The statement is also kept in
                // GeneratedSqlForInsert.
                return element.GeneratedSqlForInsert = DBSQL.RemoveTabs(@"
					INSERT INTO " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + @" (" + ConvertValue.ToString<string, object>(newValues.Keys, ", ") + @")
					SELECT " + ConvertValue.ToString<string, object>(newValues.Values, ", ") + @"
					 WHERE NOT EXISTS (SELECT 1
					                     FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + @"
					                    WHERE " + DataFilter(element, recordId, string.Empty, onlyValid, parentForeignKeys)) + ")";
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní skriptu pre vloženie dát do dátovej väzobnej entity\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Joins the element's fixed filters of one kind with AND, each in parentheses, after
        /// expanding meta variables with the LsonDataFilter text. ReferencedDataSelect calls it
        /// twice: with innerFilters true for conditions placed inside the query, and false for
        /// conditions applied to its result.
        /// </summary>
        public static string FixedFilters(MetaElement element, FilterContext context, string lsonDataFilter, bool innerFilters = false)
        {
            try
            {
                string result = string.Empty;

                if (innerFilters)
                {
                    // Inner filters exist only from model version 2.00, so older or unknown
                    // versions get no inner conditions at all.
                    if (!AppData.AppSettings.HasDBModelVersion || AppData.AppSettings.DBModelVersion < ConvertValue.VersionToInt32("2.00"))
                    {
                        return string.Empty;
                    }
                }

                // The context is set on the element's filter collection before it is enumerated,
                // and it stays set after the call.
                element.Filters.Context = context;

                foreach (AppFilter filter in element.Filters.FixedFilters)
                {
                    // Each fixed filter belongs to exactly one of the two passes.
                    if (filter.IsInnerFilter != innerFilters)
                    {
                        continue;
                    }

                    result += (string.IsNullOrEmpty(result) ? string.Empty : " AND ") + "(" + filter.Value.ReplaceMetaVariables(lsonDataFilter) + ")";
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní povinných filtrov pre daného používateľa\n\n" + ex.Message);
            }
        }



        /// <summary>
        /// Filters the PL parent element's link table by the given parent foreign keys, passing the
        /// window's parametric destination key to their rendering. It optionally adds that table's
        /// valid-to IS NULL test.
        /// </summary>
        public static string DaleFilterFromPFK(MetaElement elementWindow, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                String dataFilter = String.Empty;

                // The window must store data and have a unique parametric key with a multiple
                // source key. SetDaleRecordsPLRecordIdUsingPFK and the PFK record readers require
                // the same.
                if (!elementWindow.IsWindow)
                {
                    throw new Exception("Daný element nie je okno.");
                }

                if (!elementWindow.HasData || !elementWindow.HasTable)
                {
                    throw new Exception("Daný element neobsahuje dáta.");
                }

                if (!elementWindow.GroupKeys.HasUniqueParam)
                {
                    throw new Exception("Daný element nemá priradenú unikátnu parametrickú kombináciu kľúčov");
                }

                if (!elementWindow.GroupKeys.UniqueParam.HasMultipleSourceKey)
                {
                    throw new Exception("Parametrická kombinácia kľúčov elementu musí obsahovať viacnásobný zdrojový kľúč");
                }

                // parentForeignKeys must carry a PLParentElement, which GenerateParentForeignKeys
                // sets for PL type. The table and valid-to column come from that element, not from
                // elementWindow.
                dataFilter = parentForeignKeys.ToString(parentForeignKeys.PLParentElement.RefTabDale, elementWindow.GroupKeys.UniqueParam.DestKey);

                if (onlyValid)
                {
                    dataFilter += (string.IsNullOrEmpty(dataFilter) ? string.Empty : " AND ") + parentForeignKeys.PLParentElement.RefTabDale + "." + parentForeignKeys.PLParentElement.DataValidToColumn + " IS NULL";
                }

                return dataFilter;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní filtra väzobných dát z rodičovských kľúčov\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Finds existing link rows of conflictElement that clash with a new link being added for
        /// groupKey. Candidate key values are collected by column name, matched against each of
        /// conflictElement's possible key combinations, and each fully covered combination becomes
        /// one OR alternative.
        /// </summary>
        public static string DataConflictFilter(MetaElement conflictElement, MetaGroupKey groupKey, Int32 recordId, Int32 refRecordId, Int32 refPlRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                String dataFilter = String.Empty;
                // filterKeys maps column names to the values the new link will carry. The list
                // collects one name/value map per combination of conflictElement that filterKeys
                // fully covers.
                Dictionary<string, int> filterKeys = new Dictionary<string, int>();
                Dictionary<string, int> conflictElementUniqueFilterKeys = new Dictionary<string, int>();
                var conflictElementAllPossibleUniqueFilterKeys = new List<Dictionary<string, int>>();

                // Elements showing all data without storing data keep no link rows that could
                // conflict.
                if (conflictElement.DisplayAllData && !conflictElement.HasData)
                {
                    throw new Exception("Element zobrazuje všetky dáta");
                }
                // Only elements with a single unique key combination can hold unique links, so
                // only they are checked.
                if (!conflictElement.GroupKeys.IsUnique || conflictElement.GroupKeys.Unique == null)
                {
                    throw new Exception("Element neobsahuje unikátnu štandardnú kombináciu kľúčov");
                }

                // Source side: one column with recordId, or every parent key with its integer
                // value for a multiple key. Dictionary.Add throws on a repeated name, for example
                // a parent key named like the destination key.
                if (!groupKey.HasMultipleSourceKey)
                {
                    filterKeys.Add(groupKey.SourceKey, recordId);
                }
                else
                {
                    foreach (ParentForeignKey item in parentForeignKeys)
                    {
                        filterKeys.Add(item.Name, item.ValueInt);
                    }
                }

                filterKeys.Add(groupKey.DestKey, refRecordId);

                // -1 means there is no PL record. Otherwise the PL id is added as a key only for a
                // multiple-key conflict element placed in a PL window.
                if (refPlRecordId != -1)
                {
                    //PL-ID sa pridáva iba v prípade viacnásobného kľúča v konfliktnom elemente umiestnenom v parametrickom okne
                    if (conflictElement.GroupKeys.ContainsMultipleKey && conflictElement.ParentElement.GroupKeys.HasUniqueParam)
                    {
                        // Walks the windows holding conflictElement and the elements holding those
                        // windows to recheck two PL rules. A link-holding element must not use the
                        // PL window as its main edit window, and if it does not show all data it
                        // must share conflictElement's link table.
                        foreach (var parentPlElement in conflictElement.ParentElements)
                        {
                            foreach (var parentPlParentElement in parentPlElement.ParentElements)
                            {
                                if (parentPlParentElement.DisplayData == DisplayDataMode.DALEK ||
                                    parentPlParentElement.DisplayData == DisplayDataMode.DALEKNP)
                                {
                                    if (parentPlParentElement.RefElement == parentPlElement)
                                    {
                                        throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                                    }
                                }

                                if (!parentPlParentElement.DisplayAllData && parentPlParentElement.RefTabDale != conflictElement.RefTabDale)
                                {
                                    throw new Exception("V prípade PL okna musí mať element umiestnený v PL okne rovnakú DALE tabuľku, ako element, ktorý je predkom PL okna (grid, combobox, atď.)");
                                }
                            }
                        }
                        filterKeys.Add(conflictElement.ParentElement.GroupKeys.UniqueParam.DestKey, refPlRecordId);
                    }
                    else if (conflictElement.GroupKeys.ContainsMultipleKey)
                    {
                        throw new Exception("Viacnásobný zdrojový kľúč konfliktného elementu môže byť použitý iba v prípade, že sa daný element nachádza v parametrickom okne");
                    }
                }

                Boolean useCombinationKey;
                // For each possible combination, useCombinationKey turns true as soon as one of
                // its names is missing from filterKeys, and a true value skips that combination.
                foreach (KeyList allPossibleKeyCombination in conflictElement.AllPossibleKeys)
                {
                    useCombinationKey = false;

                    foreach (string key in allPossibleKeyCombination)
                    {
                        if (!filterKeys.ContainsKey(key))
                        {
                            useCombinationKey = true;
                            break;
                        }
                    }

                    if (!useCombinationKey)
                    {
                        // Each covered combination gets its own map, so the conditions built below
                        // are alternatives rather than one conjunction.
                        conflictElementUniqueFilterKeys = new Dictionary<string, int>();
                        conflictElementAllPossibleUniqueFilterKeys.Add(conflictElementUniqueFilterKeys);
                        foreach (string key in allPossibleKeyCombination)
                        {
                            if (filterKeys.ContainsKey(key))
                            {
                                conflictElementUniqueFilterKeys[key] = filterKeys[key];
                            }
                            else
                            {
                                throw new Exception("Neočakávaná chyba: filtračný kľúč nenájdený.");
                            }
                        }
                    }
                }

                // Example: combination {SRC, DST} with filterKeys SRC=5 and DST=9, unique DestKey
                // DST and table t gives (t.SRC = 5 AND t.DST IS NOT NULL). The unique destination
                // only has to be filled, so any current target of source 5 matches, including 9
                // itself.
                foreach (var item1 in conflictElementAllPossibleUniqueFilterKeys)
                {
                    var filter = string.Empty;
                    foreach (KeyValuePair<string, int> item2 in item1)
                    {
                        filter += (string.IsNullOrEmpty(filter) ? string.Empty : " AND ") + conflictElement.RefTabDale + "." + item2.Key + (item2.Key != conflictElement.GroupKeys.Unique.DestKey ? " = " + item2.Value : " IS NOT NULL");
                    }

                    dataFilter += (string.IsNullOrEmpty(dataFilter) ? "(" : " OR (") + filter + ")";
                }

                // The valid-to test is added only when some combination matched. An empty result
                // tells ResolveDataConflict to skip this element.
                if (onlyValid && !string.IsNullOrEmpty(dataFilter))
                {
                    dataFilter = "(" + dataFilter + ") AND " + conflictElement.RefTabDale + "." + conflictElement.DataValidToColumn + " IS NULL";
                }

                return dataFilter;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní filtra pre konfliktné dáta\n\n" + ex.Message);
            }
        }

        public static string DataLinkage(MetaElement element, string linkedTable, MetaGroupKey groupKey, Int32 recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            return DataLinkage(element, linkedTable, groupKey, recordId.ToString(), refRecordId, onlyValid, parentForeignKeys);
        }

        /// <summary>
        /// Condition tying a link table alias to one specific key combination: the source side by
        /// recordId or parent keys, the destination key equal to refRecordId, and optionally
        /// current rows only. GetColumns runs it inside CASE WHEN EXISTS to flag membership per
        /// combination.
        /// </summary>
        public static string DataLinkage(MetaElement element, string linkedTable, MetaGroupKey groupKey, string recordId, string refRecordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                String dataFilter = String.Empty;

                if (!element.IsReferencingData || !element.HasRefElement)
                {
                    throw new Exception("Element nereferencuje dáta");
                }

                if ((element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP && !element.HasData))
                {
                    throw new Exception("Element zobrazuje všetky dáta");
                }

                if (element.GroupKeys.Count == 0)
                {
                    throw new Exception("Element neobsahuje žiadne kombinácie skupín kľúčov");
                }

                // The combination must belong to the element. Otherwise its key names need not
                // exist in the element's link table.
                if (!element.GroupKeys.Contains(groupKey))
                {
                    throw new Exception("Zadaná kombinácia kľúčov nie je priradená elementu");
                }


                if (element.DisplayData == DisplayDataMode.DALEK || element.DisplayData == DisplayDataMode.DALEKNP)
                {
                    if (element.RefElement.GroupKeys.HasUniqueParam)
                    {
                        //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                        throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                    }
                }

                //filter pre určitú kombináciu atribútu/obmedzenia
                if (!groupKey.HasMultipleSourceKey)
                {
                    // Unlike DataFilter, "@nokeyvalue" gets no special treatment here, so recordId
                    // and refRecordId are inserted exactly as given.
                    dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " AND ") + linkedTable + "." + groupKey.SourceKey + " = " + recordId;
                }
                else if (parentForeignKeys.Count > 0)
                {
                    // A multiple source key needs parent keys from the calling grid. An empty list
                    // cannot constrain the source side and is rejected below.
                    dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " AND ") + parentForeignKeys.ToString(linkedTable);
                }
                else
                {
                    throw new Exception("Pri použití viacnásobného kľúča musí grid v rodičovskom okne odovzdať svoje kľúče, čo môže byť vykonané iba ak je daný grid priradený k práve jednej kombinácii kľúčov");
                }

                //filter pre určitú kombináciu atribútu/obmedzenia
                dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " AND ") + linkedTable + "." + groupKey.DestKey + " = " + refRecordId;

                //filter pre aktuálne platný výskyt
                if (onlyValid)
                {
                    dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " AND ") + linkedTable + "." + element.DataValidToColumn + " IS NULL";
                }

                return dataFilter;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní prepojenia dát\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Joins a PL window's table (alias linkedTable) to the PL record referenced by element's
        /// link rows. The PL table key must equal the value from DataLinkagePLRightSide, optionally
        /// with current PL rows only. GetColumns builds its PL column subqueries with it.
        /// </summary>
        public static string DataLinkagePL(MetaElement element, MetaElement refElementPL, string recordId, string linkedTable, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                String dataFilter = String.Empty;

                DataLinkagePLChecks(element, refElementPL, recordId);

                //filter pre určitú kombináciu atribútu/obmedzenia
                dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " AND ") + linkedTable + "." + refElementPL.TabPkColumn + " = " + DataLinkagePLRightSide(element, refElementPL, recordId, onlyValid, parentForeignKeys, false);

                //filter pre aktuálne platný výskyt
                if (onlyValid)
                {
                    dataFilter += (String.IsNullOrEmpty(dataFilter) ? String.Empty : " AND ") + linkedTable + "." + refElementPL.DataValidToColumn + " IS NULL";
                }

                return dataFilter;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní prepojenia PL dát\n\n" + ex.Message);
            }
        }

        public static string DataLinkagePLRightSide(MetaElement element, MetaElement refElementPL, string recordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys)
        {
            // Public default: the PL rules are checked before the expression is built.
            return DataLinkagePLRightSide(element, refElementPL, recordId, onlyValid, parentForeignKeys, true);
        }

        public static string DataLinkagePLRightSide(MetaElement element, MetaElement refElementPL, string recordId, Boolean onlyValid, ParentForeignKeys parentForeignKeys, Boolean makeChecks)
        {
            if (makeChecks)
            {
                DataLinkagePLChecks(element, refElementPL, recordId);
            }

            // In DALEKNP mode the outer query does not restrict the link table, so the PL id comes
            // from a subquery over alias subdale, filtered by DataFilter against the outer
            // referenced table's key. Otherwise the outer query already joins RefTabDale with
            // GROUP BY, and MAX picks the PL id from the grouped link rows.
            if (element.DisplayData == DisplayDataMode.DALEKNP)
            {
                return "(SELECT " + DBSQL.Max("subdale." + refElementPL.GroupKeys.UniqueParam.DestKey) + "   FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + " subdale   WHERE " + DataFilter(element, "subdale", recordId, DB.AddDbLoginSchemaPrefix(element.RefElement.Table) + "." + element.RefElement.TabPkColumn, onlyValid, parentForeignKeys) + ")";
            }
            else
            {
                return DBSQL.Max(element.RefTabDale + "." + refElementPL.GroupKeys.UniqueParam.DestKey);
            }
        }

        /// <summary>
        /// Throws on the first broken rule. Each message appends both element ids, or N/A when an
        /// element has none, to locate the metadata. The rules: element references data and has key
        /// combinations; refElementPL is a window whose combinations overlap element's and which
        /// has a unique parametric key with a multiple source key; and the main edit window of a
        /// link-holding element has no parametric key.
        /// </summary>
        public static void DataLinkagePLChecks(MetaElement element, MetaElement refElementPL, string recordId)
        {
            if (!element.IsReferencingData || !element.HasRefElement)
            {
                throw new Exception("Element nereferencuje dáta (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }
            if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP && !element.HasData)
            {
                throw new Exception("Element zobrazuje všetky dáta (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }
            if (element.GroupKeys.Count == 0)
            {
                throw new Exception("Element neobsahuje žiadne kombinácie skupín kľúčov (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }

            if (refElementPL.GroupKeys.Count == 0)
            {
                throw new Exception("PL element neobsahuje žiadne kombinácie skupín kľúčov (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }
            if (refElementPL.GroupKeys.Intersect(element.GroupKeys).Count == 0)
            {
                throw new Exception("PL element nepatrí k danému elementu (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }
            if (!refElementPL.GroupKeys.HasUniqueParam)
            {
                throw new Exception("PL element neobsahuje unikátnu kombináciu parametrických kľúčov (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }
            if (!refElementPL.GroupKeys.UniqueParam.HasMultipleSourceKey)
            {
                throw new Exception("Zdrojový kľúč parametrickej kombinácie kľúčov musí byť vždy viacnásobným kľúčom (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }
            if (!refElementPL.IsWindow)
            {
                throw new Exception("PL element musí byť okno (ElementId = " + (element.HasElementId ? element.ElementId.ToString() : "N/A") + ", RefElementPL = " + (refElementPL.HasElementId ? refElementPL.ElementId.ToString() : "N/A") + ")");
            }

            if (element.DisplayData == DisplayDataMode.DALEK || element.DisplayData == DisplayDataMode.DALEKNP)
            {
                if (element.RefElement.GroupKeys.HasUniqueParam)
                {
                    //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                    throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                }
            }
        }

        /// <summary>
        /// These overloads convert int ids to strings and fill defaults: an empty refParamRecordId
        /// (no parametric entry), a null group key and NORMAL type. An int refParamRecordId of -1
        /// becomes "-1", which the main method also treats as no parametric entry.
        /// </summary>
        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, int recordId, int refRecordId, ParentForeignKeys oldParentForeignKeys)
        {
            return GenerateParentForeignKeys(element, recordId.ToString(), refRecordId.ToString(), String.Empty, oldParentForeignKeys);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, int recordId, int refRecordId, int refParamRecordId, ParentForeignKeys oldParentForeignKeys)
        {
            return GenerateParentForeignKeys(element, recordId.ToString(), refRecordId.ToString(), refParamRecordId.ToString(), oldParentForeignKeys);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, string recordId, string refRecordId, ParentForeignKeys oldParentForeignKeys)
        {
            return GenerateParentForeignKeys(element, recordId, refRecordId, String.Empty, oldParentForeignKeys, null);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, string recordId, string refRecordId, string refParamRecordId, ParentForeignKeys oldParentForeignKeys)
        {
            return GenerateParentForeignKeys(element, recordId, refRecordId, refParamRecordId, oldParentForeignKeys, null);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, int recordId, int refRecordId, ParentForeignKeys oldParentForeignKeys, MetaGroupKey groupKey)
        {
            return GenerateParentForeignKeys(element, recordId.ToString(), refRecordId.ToString(), String.Empty, oldParentForeignKeys, groupKey);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, int recordId, int refRecordId, int refParamRecordId, ParentForeignKeys oldParentForeignKeys, MetaGroupKey groupKey)
        {
            return GenerateParentForeignKeys(element, recordId.ToString(), refRecordId.ToString(), refParamRecordId.ToString(), oldParentForeignKeys, groupKey);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, string recordId, string refRecordId, ParentForeignKeys oldParentForeignKeys, MetaGroupKey groupKey)
        {
            return GenerateParentForeignKeys(element, recordId, refRecordId, String.Empty, oldParentForeignKeys, groupKey, ParentForeignKeysGroupKeyType.NORMAL);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, string recordId, string refRecordId, string refParamRecordId, ParentForeignKeys oldParentForeignKeys, MetaGroupKey groupKey)
        {
            return GenerateParentForeignKeys(element, recordId, refRecordId, refParamRecordId, oldParentForeignKeys, groupKey, ParentForeignKeysGroupKeyType.NORMAL);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, int recordId, int refRecordId, ParentForeignKeys oldParentForeignKeys, MetaGroupKey groupKey, ParentForeignKeysGroupKeyType groupKeyType)
        {
            return GenerateParentForeignKeys(element, recordId.ToString(), refRecordId.ToString(), String.Empty, oldParentForeignKeys, groupKey, groupKeyType);
        }

        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, int recordId, int refRecordId, int refParamRecordId, ParentForeignKeys oldParentForeignKeys, MetaGroupKey groupKey, ParentForeignKeysGroupKeyType groupKeyType)
        {
            return GenerateParentForeignKeys(element, recordId.ToString(), refRecordId.ToString(), refParamRecordId.ToString(), oldParentForeignKeys, groupKey, groupKeyType);
        }

        /// <summary>
        /// Metóda vráti nový zoznam rodičovských kľúčov s nastavenými hodnotami kľúčov
        /// </summary>
        /// <param name="oldParentForeignKeys">Predchádzajúci stav objektu (z parametra) sa nemení</param>
        public static ParentForeignKeys GenerateParentForeignKeys(MetaElement element, string recordId, string refRecordId, string refParamRecordId, ParentForeignKeys oldParentForeignKeys, MetaGroupKey groupKey, ParentForeignKeysGroupKeyType groupKeyType)
        {
            try
            {
                // A new list is built on every call. Entries from oldParentForeignKeys are added
                // to it again with SOURCE type.
                ParentForeignKeys result = new ParentForeignKeys();

                if (!element.IsReferencingData || !element.HasRefElement)
                {
                    throw new Exception("Element nereferencuje dáta");
                }

                if (element.DisplayData == DisplayDataMode.DALEK || element.DisplayData == DisplayDataMode.DALEKNP)
                {
                    if (element.RefElement.GroupKeys.HasUniqueParam)
                    {
                        //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                        throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                    }
                }

                // An element showing all data (not DALEKNP) has no parent keys, so the empty list
                // is returned. Asking for a specific combination on such an element is a
                // configuration error.
                if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP)
                {
                    if (groupKey != null)
                    {
                        if ((groupKeyType & ParentForeignKeysGroupKeyType.PL) == ParentForeignKeysGroupKeyType.PL)
                            throw new Exception("Element zobrazuje všetky dáta a zároveň referencuje PL element");
                        else
                            throw new Exception("Element zobrazuje všetky dáta a zároveň má priradenú kombináciu kľúčov");
                    }
                    return result;
                }

                if (element.GroupKeys.Count == 0)
                {
                    throw new Exception("Element neobsahuje žiadne kombinácie skupín a kľúčov");
                }

                // With an explicit combination the list holds the source part, the destination
                // part and, for PL type, the parametric entry. Without one the list is filled only
                // when the element has exactly one combination; with several, it stays empty.
                if (groupKey != null)
                {
                    if (!element.GroupKeys.Contains(groupKey))
                    {
                        throw new Exception("Zadaná kombinácia kľúčov nie je priradená elementu");
                    }

                    if ((groupKeyType & ParentForeignKeysGroupKeyType.PL) == ParentForeignKeysGroupKeyType.PL && !element.RefElementsPL.Exists(groupKey))
                    {
                        throw new Exception("Element nereferencuje PL element so zadanou kombináciou kľúčov");
                    }

                    if (!groupKey.HasMultipleSourceKey)
                    {
                        // "@nokeyvalue" stores a CONSTANT entry whose name and value are both "1"
                        // instead of the source column.
                        if (recordId != "@nokeyvalue")
                        {
                            result.Add(new ParentForeignKey(groupKey.SourceKey, recordId, ParentForeignKeyType.SOURCE));
                        }
                        else
                        {
                            result.Add(new ParentForeignKey("1", "1", ParentForeignKeyType.CONSTANT));
                        }
                    }
                    else
                    {
                        // A multiple source key takes its source part from the caller's previous
                        // list, so each level's list is the previous list plus this level's
                        // destination key.
                        foreach (ParentForeignKey parentForeignKey in oldParentForeignKeys)
                        {
                            result.Add(parentForeignKey, ParentForeignKeyType.SOURCE);
                        }
                    }

                    // The destination entry uses the same "@nokeyvalue" rule. refRecordId may also
                    // be non-numeric text such as "NOT NULL", which DataFilter passes in.
                    if (refRecordId != "@nokeyvalue")
                    {
                        result.Add(new ParentForeignKey(groupKey.DestKey, refRecordId, ParentForeignKeyType.DEST));
                    }
                    else
                    {
                        result.Add(new ParentForeignKey("1", "1", ParentForeignKeyType.CONSTANT));
                    }

                    // For PL type this element is recorded as PLParentElement. DaleFilterFromPFK,
                    // DaleRecordsFromPFKSelect and GetDaleRecordsFromPFK read that element's link
                    // table and columns.
                    if ((groupKeyType & ParentForeignKeysGroupKeyType.PL) == ParentForeignKeysGroupKeyType.PL)
                    {
                        result.PLParentElement = element;

                        // The parametric entry is added only for a real PL record id; an empty
                        // string or "-1" is skipped. Example: refParamRecordId "42" with a PL
                        // window whose parametric DestKey is PLK adds the COMBINATION entry PLK =
                        // 42.
                        if (!String.IsNullOrEmpty(refParamRecordId))
                        {
                            if (refParamRecordId != (-1).ToString())
                            {
                                MetaElement subElement = (element.RefElementsPL[groupKey]);
                                if (subElement == null)
                                    throw new Exception("Referencovaný PL element nebol pre danú kombináciu kľúčov nájdený");

                                if (subElement.GroupKeys.HasUniqueParam)
                                {
                                    if (!subElement.GroupKeys.UniqueParam.HasMultipleSourceKey)
                                    {
                                        throw new Exception("Zdrojový kľúč parametrickej kombinácie kľúčov musí byť vždy viacnásobným kľúčom");
                                    }

                                    result.Add(new ParentForeignKey(subElement.GroupKeys.UniqueParam.DestKey, refParamRecordId, ParentForeignKeyType.COMBINATION));
                                }
                                else if (subElement.HasData)
                                {
                                    throw new Exception("PL element bez unikátnej parametrickej kombinácie kľúčov nemôže ukladať dáta, t.j. nesmie mať nastavenú dátovú tabuľku. Z opačného pohľadu - PL element s nastavenou dátovou tabuľkou musí obsahovať práve jednu parametrickú kombináciu kľúčov. CHYBA: Daný element aktuálne neobsahuje parametrickú kombináciu kľúčov, alebo ich obsahuje príliš veľa.");
                                }
                            }
                        }
                    }
                }
                else if (element.GroupKeys.Count == 1)
                {
                    // A single combination is used implicitly, following the same source and
                    // destination rules as the explicit branch above.
                    if (!element.GroupKeys.Unique.HasMultipleSourceKey)
                    {
                        if (recordId != "@nokeyvalue")
                        {
                            result.Add(new ParentForeignKey(element.GroupKeys.Unique.SourceKey, recordId, ParentForeignKeyType.SOURCE));
                        }
                        else
                        {
                            result.Add(new ParentForeignKey("1", "1", ParentForeignKeyType.CONSTANT));
                        }
                    }
                    else
                    {
                        foreach (ParentForeignKey parentForeignKey in oldParentForeignKeys)
                        {
                            result.Add(parentForeignKey, ParentForeignKeyType.SOURCE);
                        }
                    }

                    if (refRecordId != "@nokeyvalue")
                    {
                        result.Add(new ParentForeignKey(element.GroupKeys.Unique.DestKey, refRecordId, ParentForeignKeyType.DEST));
                    }
                    else
                    {
                        result.Add(new ParentForeignKey("1", "1", ParentForeignKeyType.CONSTANT));
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Validation errors and errors from lookups such as RefElementsPL reach the caller
                // with this context line in front.
                throw new Exception("Chyba pri generovaní zoznamu cudzích kľúčov rodičovských dát\n\n" + ex.Message);
            }
        }

        public static void SetDaleRecordParentDataAndRefData(DataRow daleRecord, MetaElement element, MetaGroupKey groupKey, int parentRecordId, int refRecordId, ParentForeignKeys parentForeignKeys)
        {
            SetDaleRecordParentDataAndRefData(daleRecord, element, groupKey, parentRecordId, refRecordId, parentForeignKeys, null, null);
        }

        public static void SetDaleRecordParentDataAndRefData(DataRow daleRecord, MetaElement element, MetaGroupKey groupKey, int parentRecordId, int refRecordId, ParentForeignKeys parentForeignKeys, CopyPLRecordHandler copyPLRecord, CopyPLRecordHandler copyPLRecordRefData)
        {
            try
            {
                // Every column about to be filled must still be empty, which prevents a row from
                // being assigned twice. For a multiple key the single SourceKey is not checked;
                // the parent key columns are checked below instead.
                if ((!groupKey.HasMultipleSourceKey && daleRecord[groupKey.SourceKey] != DBNull.Value) || daleRecord[groupKey.DestKey] != DBNull.Value)
                {
                    throw new Exception("Záznam už obsahuje dáta");
                }

                if (groupKey.HasMultipleSourceKey)
                {
                    foreach (ParentForeignKey parentForeignKey in parentForeignKeys)
                    {
                        if (daleRecord[parentForeignKey.Name] != DBNull.Value)
                        {
                            throw new Exception("Záznam už obsahuje dáta");
                        }
                    }
                }

                // Values come from the dictionary overload, which may also create a PL record and
                // return its id under the parametric destination key.
                foreach (KeyValuePair<string, object> item in SetDaleRecordParentDataAndRefData(element, groupKey, parentRecordId, refRecordId, parentForeignKeys, copyPLRecord, copyPLRecordRefData))
                {
                    daleRecord[item.Key] = item.Value;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní cudzích kľúčov\n\n" + ex.Message);
            }
        }

        public static Dictionary<string, object> SetDaleRecordParentDataAndRefData(MetaElement element, MetaGroupKey groupKey, int parentRecordId, int refRecordId, ParentForeignKeys parentForeignKeys)
        {
            return SetDaleRecordParentDataAndRefData(element, groupKey, parentRecordId, refRecordId, parentForeignKeys, null, null);
        }

        /// <summary>
        /// Returns column-to-value pairs for a new link row under groupKey, after the same element
        /// checks used by the other link helpers.
        /// </summary>
        public static Dictionary<string, object> SetDaleRecordParentDataAndRefData(MetaElement element, MetaGroupKey groupKey, int parentRecordId, int refRecordId, ParentForeignKeys parentForeignKeys, CopyPLRecordHandler copyPLRecord, CopyPLRecordHandler copyPLRecordRefData)
        {
            try
            {
                if (!element.IsReferencingData || !element.HasRefElement)
                {
                    throw new Exception("Element nereferencuje dáta");
                }

                if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP && !element.HasData)
                {
                    throw new Exception("Element zobrazuje všetky dáta");
                }

                if (element.GroupKeys.Count == 0)
                {
                    throw new Exception("Element neobsahuje žiadne kombinácie skupín a kľúčov");
                }

                if (!element.GroupKeys.Contains(groupKey))
                {
                    throw new Exception("Zadaná kombinácia kľúčov nie je priradená elementu");
                }

                if (element.DisplayData == DisplayDataMode.DALEK || element.DisplayData == DisplayDataMode.DALEKNP)
                {
                    if (element.RefElement.GroupKeys.HasUniqueParam)
                    {
                        //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                        throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                    }
                }

                Dictionary<string, object> result = new Dictionary<string, object>();

                // Source side: the parent record id for a single key, or each parent key value
                // converted to Int32 for a multiple key. Convert throws if a stored value is not
                // numeric text.
                if (!groupKey.HasMultipleSourceKey)
                {
                    result[groupKey.SourceKey] = parentRecordId;
                }
                else
                {
                    foreach (ParentForeignKey parentForeignKey in parentForeignKeys)
                    {
                        result[parentForeignKey.Name] = Convert.ToInt32(parentForeignKey.Value);
                    }
                }

                result[groupKey.DestKey] = refRecordId;

                // If the combination has a PL window with a parametric key, a PL record is
                // inserted at once by AddNewDataRecord, using the grid's PLRecordCreation setting
                // and the copy callbacks, and its id is stored under the parametric key. The cast
                // requires the element's GUI element to be an AdvancedGridWithLabel.
                if (element.RefElementsPL.Exists(groupKey) && element.RefElementsPL[groupKey].GroupKeys.HasUniqueParam)
                {
                    //pre kombináciu kľúčov s PL oknom sa priamo založí PL záznam
                    result[element.RefElementsPL[groupKey].GroupKeys.UniqueParam.DestKey] = AddNewDataRecord(element.RefElementsPL[groupKey], ((AdvancedGridWithLabel)element.GuiElement).PLRecordCreation, copyPLRecord, copyPLRecordRefData);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní cudzích kľúčov do slovníka\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// With several combinations the link row must carry exactly one non-null destination key,
        /// and that key selects the combination. With one combination it is used directly. Example:
        /// keys (S,D1) and (S,D2) and a row with D1 null and D2 = 7 choose the second key and
        /// return 7.
        /// </summary>
        public static int GetDaleRecordRefDataRecordId(DataRow daleRecord, MetaElement element, MetaGroupKeys groupKeys)
        {
            MetaGroupKey groupKey = null;

            if (groupKeys.Count > 1)
            {
                foreach (MetaGroupKey item in groupKeys)
                {
                    if (!Convert.IsDBNull(daleRecord[item.DestKey]))
                    {
                        if (groupKey != null)
                        {
                            throw new Exception("Element uchovávajúci jedinečné väzby nemôže mať vo väzbe uložené hodnoty viacerých cieľových kľúčov. Najviac jeden cieľový kľúč môže mať zadanú hodnotu.");
                        }

                        groupKey = item;
                    }
                }

                if (groupKey == null)
                {
                    throw new Exception("Nebol nájdený unikátny kľúč v rámci množiny cieľových kľúčov jedného väzobného záznamu.");
                }
            }
            else
            {
                groupKey = groupKeys.Unique;
            }

            return GetDaleRecordRefDataRecordId(daleRecord, element, groupKey);
        }

        public static int GetDaleRecordRefDataRecordId(DataRow daleRecord, MetaElement element, MetaGroupKey groupKey)
        {
            if (!element.IsReferencingData || !element.HasRefElement)
            {
                throw new Exception("Element nereferencuje dáta");
            }

            if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP && !element.HasData)
            {
                throw new Exception("Element zobrazuje všetky dáta");
            }

            if (element.GroupKeys.Count == 0)
            {
                throw new Exception("Element neobsahuje žiadne kombinácie skupín a kľúčov");
            }

            if (!element.GroupKeys.Contains(groupKey))
            {
                throw new Exception("Zadaná kombinácia kľúčov nie je priradená elementu");
            }

            if (element.DisplayData == DisplayDataMode.DALEK || element.DisplayData == DisplayDataMode.DALEKNP)
            {
                if (element.RefElement.GroupKeys.HasUniqueParam)
                {
                    //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                    throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                }
            }

            // Convert.ToInt32 throws on DBNull, so the chosen destination column must be filled.
            return Convert.ToInt32(daleRecord[groupKey.DestKey]);
        }

        /// <summary>
        /// Writes parent key values into every row and refuses rows where any parent key column is
        /// already set. With inclusivePlRecordId false the window's parametric destination key is
        /// skipped, so the PL id can be set later by SetDaleRecordsPLRecordIdUsingPFK.
        /// </summary>
        public static DataTable SetDaleRecordsPFKIds(DataTable daleRecords, Boolean inclusivePlRecordId, MetaElement elementWindow, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                foreach (DataRow row in daleRecords.Rows)
                {
                    foreach (ParentForeignKey parentForeignKey in parentForeignKeys)
                    {
                        if (!Convert.IsDBNull(row[parentForeignKey.Name]))
                        {
                            throw new Exception("Hodnota rodičovského kľúča je už zadaná vo väzobnom zázname");
                        }

                        // When inclusivePlRecordId is true, the short-circuit means UniqueParam is
                        // not read, so windows without a parametric key are allowed in that mode.
                        if (inclusivePlRecordId || parentForeignKey.Name != elementWindow.GroupKeys.UniqueParam.DestKey)
                        {
                            row[parentForeignKey.Name] = parentForeignKey.ValueInt;
                        }
                    }
                }

                return daleRecords;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní hodnôt rodičovských kľúčov pre dané väzobné záznamy\n\n" + ex.Message);
            }
        }

        public static DataTable SetDaleRecordsPLRecordIdUsingPFK(DataTable daleRecords, MetaElement elementWindow, int plRecordId, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                if (!elementWindow.IsWindow)
                {
                    throw new Exception("Daný element nie je okno.");
                }

                if (!elementWindow.HasData || !elementWindow.HasTable)
                {
                    throw new Exception("Daný element neobsahuje dáta.");
                }

                if (!elementWindow.GroupKeys.HasUniqueParam)
                {
                    throw new Exception("Daný element nemá priradenú unikátnu parametrickú kombináciu kľúčov");
                }

                if (!elementWindow.GroupKeys.UniqueParam.HasMultipleSourceKey)
                {
                    throw new Exception("Parametrická kombinácia kľúčov elementu musí obsahovať viacnásobný zdrojový kľúč");
                }

                // Each row must not yet have a PL id and must already carry every other parent key
                // with the expected value. Only then is plRecordId written.
                foreach (DataRow row in daleRecords.Rows)
                {
                    if (!Convert.IsDBNull(row[elementWindow.GroupKeys.UniqueParam.DestKey]))
                    {
                        throw new Exception("Väzobný záznam už obsahuje ID parametrického záznamu");
                    }

                    foreach (ParentForeignKey parentForeignKey in parentForeignKeys)
                    {
                        if (parentForeignKey.Name != elementWindow.GroupKeys.UniqueParam.DestKey)
                        {
                            if (Convert.IsDBNull(row[parentForeignKey.Name]))
                            {
                                throw new Exception("Rodičovský kľúč nie je zadaný vo väzobnom zázname");
                            }

                            // The comparison is textual: the row value's ToString against the
                            // stored string, so a row value 5 matches only the text "5".
                            if (row[parentForeignKey.Name].ToString() != parentForeignKey.Value)
                            {
                                throw new Exception("Hodnota rodičovského kľúča sa nezhoduje s hodnotou vo väzobnom zázname");
                            }
                        }
                    }

                    row[elementWindow.GroupKeys.UniqueParam.DestKey] = plRecordId;
                }

                return daleRecords;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní PL-ID hodnoty väzobného záznamu\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// After the usual element checks, a row belongs to groupKey when its source column(s) and
        /// its DestKey are all non-null. The source columns are SourceKey, or every parent key for
        /// a multiple key. Values are not compared, only presence.
        /// </summary>
        public static Boolean IsDaleRecordForGroupKey(DataRow daleRecord, MetaElement element, MetaGroupKey groupKey, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                if (!element.IsReferencingData || !element.HasRefElement)
                {
                    throw new Exception("Element nereferencuje dáta");
                }

                if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP && !element.HasData)
                {
                    throw new Exception("Element zobrazuje všetky dáta");
                }

                if (element.GroupKeys.Count == 0)
                {
                    throw new Exception("Element neobsahuje žiadne kombinácie skupín a kľúčov");
                }

                if (!element.GroupKeys.Contains(groupKey))
                {
                    throw new Exception("Zadaná kombinácia kľúčov nie je priradená elementu");
                }

                if (element.DisplayData == DisplayDataMode.DALEK || element.DisplayData == DisplayDataMode.DALEKNP)
                {
                    if (element.RefElement.GroupKeys.HasUniqueParam)
                    {
                        //DALE Element uchovávajúci väzby nemôže mať PL okno ako svoje hlavné editačné okno, pretože by vznikal cyklus (okno by sa porovnávalo samé so sebou)
                        throw new Exception("Element uchovávajúci väzby nemôže mať parametrické okno ako svoje hlavné editačné okno");
                    }
                }

                if (!groupKey.HasMultipleSourceKey && daleRecord[groupKey.SourceKey] == DBNull.Value)
                {
                    return false;
                }

                if (groupKey.HasMultipleSourceKey)
                {
                    foreach (ParentForeignKey parentForeignKey in parentForeignKeys)
                    {
                        if (daleRecord[parentForeignKey.Name] == DBNull.Value)
                        {
                            return false;
                        }
                    }
                }

                if (daleRecord[groupKey.DestKey] == DBNull.Value)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zisťovaní príslušnosti záznamu väzobnej tabuľky k danej kombinácii kľúčov\n\n" + ex.Message);
            }
        }

        public static string ReferencedDataSelect(MetaElement element, ParentForeignKeys parentForeignKeys, FilterContext filterContext, Dictionary<string, bool> lastCall)
        {
            // Takes inclusivePLColumns and useLeftJoin from lastCall: the element-specific entry
            // when present, otherwise the bare default entry, which must then exist or the indexer
            // throws. The same useLeftJoin value feeds both GetColumns and the select.
            return ReferencedDataSelect(element, GetColumns(element, parentForeignKeys, filterContext, lastCall.ContainsKey(GetRefDataInclPLColumns + element.Signature) ? lastCall[GetRefDataInclPLColumns + element.Signature] : lastCall[GetRefDataInclPLColumns], lastCall.ContainsKey(GetRefDataUseLeftJoin + element.Signature) ? lastCall[GetRefDataUseLeftJoin + element.Signature] : lastCall[GetRefDataUseLeftJoin]), parentForeignKeys, filterContext, lastCall.ContainsKey(GetRefDataUseLeftJoin + element.Signature) ? lastCall[GetRefDataUseLeftJoin + element.Signature] : lastCall[GetRefDataUseLeftJoin]);
        }

        public static string ReferencedDataSelect(MetaElement element, SqlColumns sqlColumns, ParentForeignKeys parentForeignKeys, FilterContext filterContext, bool useLeftJoin)
        {
            try
            {
                // LEFT JOIN mode lists referenced rows without a matching current link row. An
                // element showing all data has no such link rows to exclude.
                if (element.DisplayAllData & useLeftJoin)
                {
                    throw new Exception("Nie je možné použiť LEFT JOIN pre element zobrazujúci všetky dáta");
                }

                element.Filters.Context = filterContext;
                // The statement is assembled in one expression. In grouped mode, column 1 is MIN
                // of the link key, one representative link row per referenced record. Next comes
                // the referenced key, then the GetColumns columns. The key bound
                // (TableIsMetaElementTable ? -2 : 1) - 1 evaluates to -3 for meta element tables
                // and 0 otherwise, so ordinary tables skip keys of 0 or less.
                String result = string.Empty;

                string lsonDataFilter = string.Empty;
                // The GUI element's LSON filter text, when it has one, is substituted into the
                // fixed filters.
                if (element.GuiElement != null && element.GuiElement is ILson)
                {
                    lsonDataFilter = ((ILson)element.GuiElement).LsonDataFilter;
                }

                // Inner filters go into the WHERE clause before grouping. Outer filters are
                // applied to the finished result below.
                string innerFilters = FixedFilters(element, filterContext, lsonDataFilter, true);
                string outerFilters = FixedFilters(element, filterContext, lsonDataFilter);

                // The link table is joined by comma or LEFT JOIN unless all data is shown (not
                // DALEKNP). DataFilter becomes the WHERE or ON condition, with recordId
                // "@recordid" ("@nokeyvalue" in DALEKNP mode, leaving the source side
                // unrestricted) and refRecordId the referenced key. LEFT JOIN then keeps only rows
                // whose link key IS NULL. Current referenced rows, the key bound and inner filters
                // follow, and GROUP BY applies whenever links are joined.
                result = "SELECT "
                            + (
                                (element.DisplayAllData || useLeftJoin) ? string.Empty :
                                    DBSQL.Min(element.RefTabDale + "." + element.RefTabDalePkColumn) + " " + SqlColumns.AddColumnNamePrefix(element.RefTabDale, element.RefTabDalePkColumn)
                              )
                            + ((element.DisplayAllData || useLeftJoin) ? string.Empty : ", ")
                            + element.RefElement.Table + "." + element.RefElement.TabPkColumn + " " + SqlColumns.AddColumnNamePrefix(element.RefElement.Table, element.RefElement.TabPkColumn)
                            + (Common.IsNullOrEmpty(sqlColumns.Columns) ? string.Empty : ", ") + sqlColumns.Columns
                            + "  FROM " + DB.AddDbLoginSchemaPrefix(element.RefElement.Table)
                            + (
                                (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP) ? string.Empty :
                                    (useLeftJoin ? "  LEFT JOIN " : "     , ") + DB.AddDbLoginSchemaPrefix(element.RefTabDale)
                              )
                            + (useLeftJoin ? "    ON " : " WHERE ")
                            + ((element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP) ? string.Empty :
                                  DataFilter(element, element.DisplayData == DisplayDataMode.DALEKNP ? "@nokeyvalue" : "@recordid", element.RefElement.Table + "." + element.RefElement.TabPkColumn, true, parentForeignKeys)
                                    + (useLeftJoin ? " WHERE " + element.RefTabDale + "." + element.RefTabDalePkColumn + " IS NULL " : string.Empty)
                                    + "   AND ")
                            + element.RefElement.Table + "." + element.RefElement.DataValidToColumn + " IS NULL   AND " + element.RefElement.Table + "." + element.RefElement.TabPkColumn + " > " + ((element.RefElement.TableIsMetaElementTable ? -2 : 1) - 1).ToString()
                            + (Common.IsNullOrEmpty(innerFilters) ? string.Empty : "   AND (" + innerFilters + ")")
                            + ((element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP) ? string.Empty : " GROUP BY " + sqlColumns.GroupByExpressionList);

                // Outer filters refer to output columns, so the whole query becomes the derived
                // table x and the filters apply to it.
                if (!Common.IsNullOrEmpty(outerFilters))
                {
                    result = @"SELECT x.* FROM (" + result + @") x WHERE " + outerFilters;
                }

                result = result.ReplaceMetaVariables();

                // Cached in GeneratedSql, the same property that DataSelect treats as its cache
                // when the element is a window.
                element.GeneratedSql = result;
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní skriptu pre výber referencovaných dát elementu " + element.Signature + ".\n\n" + ex.Message);
            }
        }

        public static SqlColumns GetColumns(MetaElement element, ParentForeignKeys parentForeignKeys, FilterContext filterContext, bool inclusivePLColumns, bool useLeftJoin)
        {
            try
            {
                Int32 actualColumnNumber = -1;
                Boolean dummyPLRecordIdAdded = false;

                String tabColumn = String.Empty;
                String alias = String.Empty;
                String tableName = String.Empty;
                String lsonDataFilter = String.Empty;

                SqlColumns columns = new SqlColumns();

                // Cached columns are reused only when they do not depend on an LSON filter and the
                // element has no multiple key. Otherwise the list is rebuilt on every call.
                if ((element.GeneratedSqlColumns != null) && (!element.GeneratedSqlColumns.ContainsLsonDataFilter && !element.GroupKeys.ContainsMultipleKey))
                {
                    return element.GeneratedSqlColumns;
                }

                element.Filters.Context = filterContext;

                Int32 counter;
                Int32 parameterValue;

                // Leading columns come from ReferencedDataSelect. With all data or LEFT JOIN,
                // column 1 is the referenced key. Otherwise column 1 is MIN(link key) and column 2
                // the referenced key. counter is the position of the first column added here, and
                // parameterValue is the first leading column to group by, so only the referenced
                // key is grouped (position 1 or 2) and the MIN aggregate is not.
                if ((element.DisplayAllData || useLeftJoin))
                {
                    counter = 2;
                    parameterValue = 1;
                }
                else
                {
                    counter = 3;
                    parameterValue = 2;
                }

                for (Int32 i = 1; i <= (counter - 1); i++)
                {
                    if (i >= parameterValue)
                    {
                        columns.GroupByColumnNumbers.Add(i);
                    }
                }

                actualColumnNumber = counter;


                // Each child element becomes one output column. actualColumnNumber follows its
                // 1-based position, and GroupByColumnNumbers collects only positions of
                // non-aggregate columns.
                foreach (MetaElement item in element.ChildElements)
                {
                    if (item.RestrictedPriorAccessRight.AccessType == ElementAccessType.NONE)
                        continue;

                    // Forbidden or read-only children are also skipped, but only when the element
                    // has no fixed filters and the child is not a grid column that loads hidden
                    // data or drives another element (ValueChangedRefElementId other than "-1").
                    // Such columns are kept.
                    if (element.Filters.FixedFilters.Count == 0
                        && (item.GuiElementSpecial == null || !(item.GuiElementSpecial is AdvancedGridColumn) || (item.GuiElementSpecial is AdvancedGridColumn && !((AdvancedGridColumn)item.GuiElementSpecial).LoadHiddenData && ((AdvancedGridColumn)item.GuiElementSpecial).ValueChangedRefElementId == (-1).ToString()))
                        && (item.RestrictedPriorAccessRight.AccessType == ElementAccessType.FORBIDDEN || item.RestrictedPriorAccessRight.AccessType == ElementAccessType.READ_ONLY))
                        continue;

                    // Without PL columns, children whose referenced element sits in a window other
                    // than element's referenced window are left out.
                    if (!inclusivePLColumns && item.HasRefElement && (item.RefElement.ParentElement.Signature != element.RefElement.Signature))
                    {
                        continue;
                    }

                    // Each child uses its own LSON filter, taken from its main or special GUI
                    // element, and an empty string otherwise.
                    if (item.GuiElement != null && item.GuiElement is ILson)
                    {
                        lsonDataFilter = ((ILson)item.GuiElement).LsonDataFilter;
                    }
                    else if (item.GuiElementSpecial != null && item.GuiElementSpecial is ILson)
                    {
                        lsonDataFilter = ((ILson)item.GuiElementSpecial).LsonDataFilter;
                    }
                    else
                    {
                        lsonDataFilter = string.Empty;
                    }

                    // A child that itself references data gets a MAX scalar subquery over its
                    // referenced table (alias subdata) joined to its link table (alias subdale).
                    // DataFilter with this child as parent column ties the source side to the
                    // outer referenced row and the destination to subdata's key.
                    if (item.HasRefElement && item.RefElement.IsReferencingData)
                    {
                        if (item.HasTabColumn)
                        {
                            tabColumn = item.TabColumn;
                        }
                        else if (item.RefElement.HasData && item.RefElement.HasTabColumn)
                        {
                            tabColumn = item.RefElement.TabColumn;
                        }
                        else
                        {
                            throw new Exception("Nezadaný zdroj dát pre stĺpec " + item.Signature);
                        }

                        // A column expression containing FROM is a query whose sources cannot be
                        // tracked. Time-stamp checking is switched off, so GetReferencedData
                        // reloads on every call.
                        if (tabColumn.ToUpper().Contains("FROM"))
                        {
                            columns.SourceTables.Selection = SourceTablesSelection.NOTHING;
                        }

                        // A referenced element that stores no data but has fixed filters that are
                        // not always true is shown as the constant '?'.
                        if (!item.RefElement.HasData && item.RefElement.Filters.FixedFilters.Count > 0 && !item.RefElement.Filters.HasFixedFiltersAlwaysTrue)
                        {
                            tabColumn = "'?'";
                            columns.Add(tabColumn, item.Alias, lsonDataFilter);
                        }
                        else
                        {
                            // $srctab means the nested referenced table. After wrapping in MAX,
                            // its prefix is renamed to the subdata alias used inside the subquery.
                            tabColumn = tabColumn.Replace("$srctab", item.RefElement.RefElement.Table);
                            tabColumn = tabColumn.Replace("$srctab".ToUpper(), item.RefElement.RefElement.Table);

                            tabColumn = DBSQL.Max(tabColumn);
                            tabColumn = tabColumn.Replace(item.RefElement.RefElement.Table + ".", "subdata.");

                            columns.Add("(SELECT " + tabColumn + "   FROM " + DB.AddDbLoginSchemaPrefix(item.RefElement.RefElement.Table) + " subdata       , " + DB.AddDbLoginSchemaPrefix(item.RefElement.RefTabDale) + " subdale   WHERE " + DataFilter(item.RefElement, item, "subdale", "@recordid", element.RefElement.Table + "." + element.RefElement.TabPkColumn, "subdata." + item.RefElement.RefElement.TabPkColumn, true, parentForeignKeys, out dummyPLRecordIdAdded) + "    AND subdata." + item.RefElement.RefElement.DataValidToColumn + " IS NULL)", item.Alias, lsonDataFilter);

                            //zmeny v referencovanej tabuľke sa kontrolujú podľa časovej pečiatky zmeny
                            columns.SourceTables.Add(new DataSourceTable(item.RefElement.RefElement.Table, item.RefElement.RefElement.DataChangedColumn));

                            //väzobná tabuľka sa kontroluje podľa časových pečiatok platnosti od-do
                            columns.SourceTables.Add(new DataSourceTable(item.RefElement.RefTabDale, item.RefElement.DataValidFromColumn, item.RefElement.DataValidToColumn));
                        }

                        // A column whose filter used the PL aggregate is itself aggregated and
                        // must not be grouped, so it only advances the position.
                        if (dummyPLRecordIdAdded)
                        {
                            actualColumnNumber++;
                            dummyPLRecordIdAdded = false;
                        }
                        else
                        {
                            columns.GroupByColumnNumbers.Add(actualColumnNumber++);
                        }
                    }
                    else if (item.HasRefElement && item.RefElement.HasData || !item.HasRefElement && (!item.HasAlias || item.Alias != "X_GROUP"))
                    {
                        if (item.HasTabColumn)
                        {
                            tabColumn = item.TabColumn;
                        }
                        else if (item.HasRefElement && item.RefElement.HasData && item.RefElement.HasTabColumn)
                        {
                            tabColumn = item.RefElement.TabColumn;
                        }
                        else
                        {
                            throw new Exception("Nezadaný zdroj dát pre stĺpec " + item.Signature);
                        }

                        if (tabColumn.ToUpper().Contains("FROM"))
                        {
                            columns.SourceTables.Selection = SourceTablesSelection.NOTHING;
                        }

                        // $srctab resolves to the window table of the child's referenced element,
                        // or to element's own referenced table for an unreferenced child.
                        if (item.HasRefElement)
                        {
                            tableName = item.RefElement.ParentElement.Table;
                        }
                        else
                        {
                            tableName = element.RefElement.Table;
                        }
                        tabColumn = tabColumn.Replace("$srctab", tableName);
                        tabColumn = tabColumn.Replace("$srctab".ToUpper(), tableName);

                        // The alias falls back to the referenced column name. With neither an
                        // alias nor a referenced column the output column would be unnamed, so the
                        // method throws.
                        if (item.HasAlias)
                        {
                            alias = item.Alias;
                        }
                        else if (item.HasRefElement && item.RefElement.HasData && item.RefElement.HasTabColumn)
                        {
                            alias = item.RefElement.TabColumn;
                        }
                        else
                        {
                            throw new Exception("Nezadaný alias pre stĺpec");
                        }

                        // A child taken from a PL window is read by a subquery over that window's
                        // table (alias subdata), joined through DataLinkagePL to the PL id of the
                        // current link rows. That condition contains the MAX from
                        // DataLinkagePLRightSide, so the column is not grouped.
                        if (item.HasRefElement && item.RefElement.ParentElement.ElementId != element.RefElement.ElementId)
                        {
                            dummyPLRecordIdAdded = true;

                            if (!element.DisplayAllData || element.DisplayData == DisplayDataMode.DALEKNP)
                            {
                                tabColumn = "(SELECT " + tabColumn.Replace(item.RefElement.ParentElement.Table + ".", "subdata.") + "   FROM " + DB.AddDbLoginSchemaPrefix(item.RefElement.ParentElement.Table) + " subdata   WHERE " + DataLinkagePL(element, item.RefElement.ParentElement, "@recordid", "subdata", true, parentForeignKeys) + ")";
                            }
                            else
                            {
                                //element zobrazujúci všetky dáta (bez RAID) nemôže obsahovať PL-polia, pretože tie sa viažu na aktuálny záznam v rodičovskom okne
                                throw new Exception("Element zobrazuje všetky dáta (bez RAID) a zároveň obsahuje stĺpec (ElementId=" + item.ElementId + ") referencujúci element z PL elementu");
                            }

                            // Edits in the PL table are detected through its change time column.
                            columns.SourceTables.Add(new DataSourceTable(item.RefElement.ParentElement.Table, item.RefElement.ParentElement.DataChangedColumn));
                        }

                        columns.Add(tabColumn, alias, lsonDataFilter);

                        if (dummyPLRecordIdAdded)
                        {
                            actualColumnNumber++;
                            dummyPLRecordIdAdded = false;
                        }
                        else
                        {
                            columns.GroupByColumnNumbers.Add(actualColumnNumber++);
                        }
                    }
                }

                // The element's own TabColumn is appended under the X_TEXT alias prefixed with the
                // referenced table name, unless access is NONE or FORBIDDEN.
                if (element.HasData && element.HasTabColumn && element.RestrictedPriorAccessRight.AccessType != ElementAccessType.NONE && element.RestrictedPriorAccessRight.AccessType != ElementAccessType.FORBIDDEN)
                {
                    tableName = element.RefElement.Table;

                    tabColumn = element.TabColumn;

                    if (tabColumn.ToUpper().Contains("FROM"))
                    {
                        columns.SourceTables.Selection = SourceTablesSelection.NOTHING;
                    }

                    tabColumn = tabColumn.Replace("$srctab", tableName);
                    tabColumn = tabColumn.Replace("$srctab".ToUpper(), tableName);

                    columns.Add(tabColumn, SqlColumns.AddColumnNamePrefix(tableName, "X_TEXT"), string.Empty);
                    columns.GroupByColumnNumbers.Add(actualColumnNumber++);
                }


                // Without PL columns the list is returned here and not cached. Only the inclusive
                // variant is stored in GeneratedSqlColumns.
                if (!inclusivePLColumns)
                {
                    return columns;
                }

                // For every STANDARD combination: first the PL record id column when the
                // combination has a PL window with a parametric key, then a text flag 'True' or
                // 'False' telling whether the referenced row is linked under that combination.
                foreach (MetaGroupKey item1 in element.GroupKeys)
                {
                    if (item1.Type == EGKType.STANDARD)
                    {
                        if (element.RefElementsPL.Exists(item1) && element.RefElementsPL[item1].GroupKeys.HasUniqueParam)
                        {
                            // In DALEKNP mode the link table is not restricted in the outer query,
                            // so the PL id is read by a subquery correlated on the outer
                            // referenced key. Otherwise MAX over the joined link table is used.
                            if (element.DisplayData == DisplayDataMode.DALEKNP)
                            {
                                tabColumn = "(SELECT " + DBSQL.Max("subdale." + element.RefElementsPL[item1].GroupKeys.UniqueParam.DestKey) + "   FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + " subdale   WHERE " + DataFilter(element, "subdale", "@recordid", element.RefElement.Table + "." + element.RefElement.TabPkColumn, true, parentForeignKeys) + ")";
                            }
                            else
                            {
                                if (element.DisplayAllData)
                                {
                                    throw new Exception("Element zobrazujúci všetky dáta, ktorý nie je RAID, nemôže narábať s parametrickým kľúčom");
                                }

                                tabColumn = DBSQL.Max(element.RefTabDale + "." + element.RefElementsPL[item1].GroupKeys.UniqueParam.DestKey);
                            }

                            columns.Add(tabColumn, SqlColumns.AddColumnNamePrefix(element.RefTabDale, element.RefElementsPL[item1].GroupKeys.UniqueParam.DestKey), string.Empty);
                            // The PL id column is aggregated (MAX or subquery), so it only
                            // advances the position.
                            actualColumnNumber++;
                        }

                        alias = SqlColumns.AddColumnNamePrefix("X_GROUP", item1.ValidAlias);
                        // With one combination every listed row is linked under it, so the flag is
                        // the constant 'True'. With several, an EXISTS over the link table through
                        // DataLinkage decides, except that showing all data (not DALEKNP) gives
                        // the constant 'False'.
                        if (element.GroupKeys.Count == 1)
                        {
                            columns.Add(("'" + true.ToString() + "'"), alias, "");
                        }
                        else
                        {
                            columns.Add(element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP ? "'" + false.ToString() + "' "
                                        : "CASE WHEN EXISTS (SELECT true"
                                          + "   FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + " subdale"
                                          + "   WHERE " + DataLinkage(element, "subdale", item1, "@recordid", element.RefElement.Table + "." + element.RefElement.TabPkColumn, true, parentForeignKeys) + ") THEN '" + true.ToString() + "' ELSE '" + false.ToString() + "' END", alias, "");
                        }

                        // The flag is grouped even when it is an EXISTS subquery, because its
                        // value depends only on grouped columns.
                        columns.GroupByColumnNumbers.Add(actualColumnNumber++);
                    }
                }

                // From model version 2.00 the referenced row's closed and system flags are added,
                // unless a column already uses that alias, bare or table-qualified.
                if (AppData.AppSettings.HasDBModelVersion && AppData.AppSettings.DBModelVersion >= ConvertValue.VersionToInt32("2.00"))
                {
                    if (!columns.ContainsAlias(element.IsRecordClosedColumn) && !columns.ContainsAlias(element.RefElement.Table + "." + element.IsRecordClosedColumn))
                    {
                        columns.Add(element.RefElement.Table + "." + element.IsRecordClosedColumn, element.IsRecordClosedColumn, string.Empty);
                        columns.GroupByColumnNumbers.Add(actualColumnNumber++);
                    }

                    if (!columns.ContainsAlias(element.IsSystemRecordColumn) && !columns.ContainsAlias(element.RefElement.Table + "." + element.IsSystemRecordColumn))
                    {
                        columns.Add(element.RefElement.Table + "." + element.IsSystemRecordColumn, element.IsSystemRecordColumn, string.Empty);
                        columns.GroupByColumnNumbers.Add(actualColumnNumber++);
                    }
                }


                // Cached for the shortcut at the top of the method.
                element.GeneratedSqlColumns = columns;

                return columns;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní zoznamu vyberaných stĺpcov pre element " + element.Signature + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Callbacks used by AddNewDataRecord. copyPLRecord runs on the new, unsaved row before the
        /// key and bookkeeping columns are set. copyPLRecordRefData runs after the row has been
        /// inserted.
        /// </summary>
        public delegate void CopyPLRecordHandler(MetaElement plElement, int newPLRecordId, DataRow newPLRecord);
        public delegate void CopyPLRecordMainHandler(MetaElement plElement, int newPLRecordId, DataRow newPLRecord, bool copyDaleRefValues);
        /// <summary>
        /// Called after the user confirms the combination choice in AddNewDaleRecord, with the
        /// element and the last referenced id, when no postAction was given.
        /// </summary>
        public delegate void ReferencingGuiElementButtonReloadClickHandler(MetaElement element, int newRecordId);

        /// <summary>
        ///     <para>returns ID of new inserted record</para>
        /// </summary>
        public static int AddNewDataRecord(MetaElement element, RecordCreation recordCreation = RecordCreation.SYSTEM_DEFAULTS, CopyPLRecordHandler copyPLRecord = null, CopyPLRecordHandler copyPLRecordRefData = null)
        {
            // Filled inside the delegate run by the progress bar. If it is still null afterwards,
            // no record was created and the method throws.
            int? newId = null;

            MDI.ShowProgressBar(delegate
            {
                try
                {
                    DateTime dataRecordValidFrom;

                    DataTable table = DB.GetEmptyData(element.Table);

                    DataRow row = table.NewRow();

                    // The key is taken from the table's sequence before the row is saved, so it is
                    // known to the callbacks.
                    newId = DB.GetSeqNextValue(element.TabPkColumn, element.Table);

                    // The copy runs before the key is assigned, so any key value it copies is
                    // replaced by the new one.
                    if (copyPLRecord != null)
                    {
                        copyPLRecord(element, (Int32)newId, row);
                    }

                    row[element.TabPkColumn] = newId;

                    // The switch runs only for non-default creation without callbacks, so its
                    // SYSTEM_DEFAULTS label is not reached here. DEFAULTS_IN_RECORD uses the
                    // constant NewRecordValidFrom, and DEFAULTS_IN_TASKSTAMP uses the database
                    // time.
                    if (recordCreation != RecordCreation.SYSTEM_DEFAULTS && copyPLRecord == null && copyPLRecordRefData == null)
                    {
                        switch (recordCreation)
                        {
                            case RecordCreation.SYSTEM_DEFAULTS:
                            case RecordCreation.DEFAULTS_IN_RECORD:
                                dataRecordValidFrom = CommonConstants.NewRecordValidFrom;
                                break;
                            case RecordCreation.DEFAULTS_IN_TASKSTAMP:
                                dataRecordValidFrom = DB.SystemDateTime;
                                break;
                            case RecordCreation.TASKFLOW_DEFAULTS:
                                throw new Exception("Ukladanie predvolených hodnôt parametrického záznamu pri jeho vytvorení zatiaľ nie je implementované");
                            default:
                                throw new Exception("Neznáme nastavenie vytvárania parametrického záznamu");
                        }
                    }
                    else
                    {
                        // On the default path, a copied record starts valid from the current
                        // database time and a fresh one from NewRecordValidFrom.
                        dataRecordValidFrom = (copyPLRecord != null) ? DB.SystemDateTime : CommonConstants.NewRecordValidFrom;
                    }

                    // Sets validity start, change time and both user columns, overwriting whatever
                    // a copy callback placed there.
                    DataProcessing.SetNewDataRecordDateAndUser(row, element, dataRecordValidFrom);

                    table.Rows.Add(row);
                    DB.InsertTable(table, 100, false);

                    // Runs once the record exists in the database, so the callback can attach data
                    // that refers to the new id.
                    if (copyPLRecordRefData != null)
                    {
                        copyPLRecordRefData(element, (Int32)newId, row);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri pridávaní nového záznamu do tabuľky\n\n" + ex.Message);
                }
            });

            if (!newId.HasValue)
            {
                throw new Exception("Chyba pri pridávaní nového záznamu do tabuľky - nový záznam nezistený");
            }

            return newId.Value;
        }

        public static int AddNewRefDataRecord(MetaElement element, RecordCreation recordCreation = RecordCreation.SYSTEM_DEFAULTS)
        {
            // Creates an empty record in the referenced element's table with no copy callbacks.
            return AddNewDataRecord(element.RefElement, recordCreation, null, null);
        }

        /// <summary>
        /// <para>returns ID of new inserted record in referenced table</para>
        /// </summary>
        public static int CopyRefDataRecord(MetaElement element, Int32 refRecordId)
        {
            try
            {
                // Only the current version of the referenced record (valid-to NULL) is loaded for
                // copying.
                String filter = "SELECT * FROM " + DB.AddDbLoginSchemaPrefix(element.RefElement.Table) + " WHERE " + element.RefElement.TabPkColumn + " = @refrecordid   AND " + element.RefElement.DataValidToColumn + " IS NULL";

                System.Data.DataTable records = DB.GetDataTableFromSql(filter, new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refRecordId));

                // With no current row: if the key exists at all the record was closed meanwhile,
                // so the user is told and -1 is returned; if it never existed it throws. Several
                // current rows also throw.
                if (records.Rows.Count != 1)
                {
                    if (records.Rows.Count < 1)
                    {
                        if (RecordExists(refRecordId, element.RefElement.Table, element.RefElement.TabPkColumn))
                        {
                            MDI.ShowMessageBox("Zvolený záznam bol už vymazaný, pravdepodobne iným používateľom", "Neplatný záznam", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return -1;
                        }
                        else
                        {
                            throw new Exception("Záznam nenájdený");
                        }
                    }
                    throw new Exception("Nájdených priveľa záznamov");
                }

                Int32 newId = DB.GetSeqNextValue(element.RefElement.TabPkColumn, element.RefElement.Table);

                // The copy is added to the same DataTable that was loaded with the filter, so
                // DB.Update with that filter inserts it as a new row.
                DataRow newRow = DB.CopyRowToTable(records.Rows[0], records);

                newRow[element.RefElement.TabPkColumn] = newId;
                // The copy is valid from the current database time and belongs to the current
                // user. All other columns keep the source record's values.
                DataProcessing.SetNewDataRecordDateAndUser(newRow, element.RefElement, DB.SystemDateTime);

                DB.Update(filter, records, new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refRecordId));

                return newId;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri kopírovaní záznamu v tabuľke\n\n" + ex.Message);
            }
        }

        /// <summary>
        ///     <para>copy all values from a PL record to an existing PL record</para>
        /// </summary>
        public static void CopyPLDataRecordIntoExistingRecord(MetaElement plElement, Int32 refPlRecordIdFrom, DataRow refPlRecordTo)
        {
            try
            {
                // Same lookup as CopyRefDataRecord, but on the PL window's table, and the values
                // go into a row supplied by the caller.
                String filter = "SELECT * FROM " + DB.AddDbLoginSchemaPrefix(plElement.Table) + " WHERE " + plElement.TabPkColumn + " = @refrecordid   AND " + plElement.DataValidToColumn + " IS NULL";

                System.Data.DataTable records = DB.GetDataTableFromSql(filter, new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refPlRecordIdFrom));

                if (records.Rows.Count != 1)
                {
                    if (records.Rows.Count < 1)
                    {
                        // A record closed meanwhile only shows a message and leaves refPlRecordTo
                        // unchanged.
                        if (RecordExists(refPlRecordIdFrom, plElement.Table, plElement.TabPkColumn))
                        {
                            MDI.ShowMessageBox("Zvolený záznam bol už vymazaný, pravdepodobne iným používateľom", "Neplatný záznam", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        else
                        {
                            throw new Exception("Záznam nenájdený");
                        }
                    }
                    throw new Exception("Nájdených priveľa záznamov");
                }

                // The values are copied onto the caller's row. Saving that row is left to the
                // caller.
                DB.CopyRowToRow(records.Rows[0], refPlRecordTo);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri kopírovaní obsahu väzobného záznamu do cieľového záznamu\n\n" + ex.Message);
            }
        }

        public static void DeleteDataRecord(MetaElement element, int recordId)
        {
            try
            {
                // Reads the current version of the record with the same filter that DB.Update
                // later saves through.
                String filter = "SELECT * FROM " + DB.AddDbLoginSchemaPrefix(element.Table) + " WHERE " + element.TabPkColumn + " = @recordid   AND " + element.DataValidToColumn + " IS NULL";

                DataTable records = DB.GetDataTableFromSql(filter, new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId));


                if (records.Rows.Count != 1)
                {
                    if (records.Rows.Count < 1)
                    {
                        if (RecordExists(recordId, element.Table, element.TabPkColumn))
                        {
                            MDI.ShowMessageBox("Zvolený záznam bol už vymazaný, pravdepodobne iným používateľom", "Neplatný záznam", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        else
                        {
                            throw new Exception("Záznam nenájdený");
                        }
                    }
                    throw new Exception("Nájdených priveľa záznamov");
                }

                // The record is closed rather than removed: valid-to and change time both get the
                // database time, and the current user becomes the changer.
                records.Rows[0][element.DataValidToColumn] = DB.SystemDateTime;
                records.Rows[0][element.DataChangedColumn] = records.Rows[0][element.DataValidToColumn];
                records.Rows[0][element.DataChangedByFkColumn] = Access.CurrentUserId;

                DB.Update(filter, records, new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri mazaní záznamu z tabuľky\n\n" + ex.Message);
            }
        }

        public static void DeleteRefDataRecord(MetaElement element, int refRecordId)
        {
            // Closes the current version of the referenced record, not any link row.
            DeleteDataRecord(element.RefElement, refRecordId);
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int refRecordId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, Form parentForm, ReferencingGuiElementButtonReloadClickHandler buttonReloadClick, bool showPLColumnsInGrid)
        {
            // Entry points for the UI. They wrap a single id in an array and fill defaults, ending
            // in the overload that may ask the user which combinations to use.
            AddNewDaleRecord(element, recordId, new int[] { refRecordId }, parentForeignKeys, openPLElements, parentForm, buttonReloadClick, showPLColumnsInGrid);
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int[] refRecordsId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, Form parentForm, ReferencingGuiElementButtonReloadClickHandler buttonReloadClick, bool showPLColumnsInGrid)
        {
            AddNewDaleRecord(element, recordId, refRecordsId, parentForeignKeys, openPLElements, (Action)null, parentForm, buttonReloadClick, showPLColumnsInGrid, false);
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int refRecordId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, Action postAction, Form parentForm, ReferencingGuiElementButtonReloadClickHandler buttonReloadClick, bool showPLColumnsInGrid, bool isNewRefRecordId = false)
        {
            AddNewDaleRecord(element, recordId, new int[] { refRecordId }, parentForeignKeys, openPLElements, postAction, parentForm, buttonReloadClick, showPLColumnsInGrid, isNewRefRecordId);
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int[] refRecordsId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, Action postAction, Form parentForm, ReferencingGuiElementButtonReloadClickHandler buttonReloadClick, bool showPLColumnsInGrid, bool isNewRefRecordId = false)
        {
            try
            {
                // Checked before any dialog is shown, so an unsuitable element fails without
                // prompting the user.
                if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP)
                {
                    throw new Exception("Element zobrazujúci všetky dáta nemôže operovať s väzobnými dátami");
                }

                // Adds link rows for the chosen combinations under a progress bar, then runs
                // postAction.
                Action<MetaGroupKeys> LocalAddNewDaleRecord = delegate (MetaGroupKeys groupKeys)
                {
                    MDI.ShowProgressBar(delegate
                    {
                        try
                        {
                            AddNewDaleRecord(element, recordId, refRecordsId, parentForeignKeys, openPLElements, groupKeys, showPLColumnsInGrid, isNewRefRecordId);

                            if (postAction != null)
                            {
                                postAction();
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Chyba pri pridávaní nového záznamu do väzobnej tabuľky (2)\n\n" + ex.Message);
                        }
                    });
                };

                // Called when the selection form closes. Only OK continues. Without postAction,
                // buttonReloadClick receives the element and the last id in refRecordsId.
                MDI.OnModalFormClosedHandler OnSelectGroupKeysClosed = delegate (DialogResult dialogResult, object returnValue)
                {
                    MDI.ShowProgressBar(delegate
                    {
                        try
                        {
                            if (dialogResult == DialogResult.OK)
                            {
                                LocalAddNewDaleRecord((MetaGroupKeys)returnValue);
                                if (postAction == null && buttonReloadClick != null)
                                {
                                    buttonReloadClick(element, refRecordsId[refRecordsId.Length - 1]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Chyba pri pridávaní nového záznamu do väzobnej tabuľky (3)\n\n" + ex.Message);
                        }
                    });
                };

                // Several combinations: the user picks which ones apply, unless the grid defines
                // default names. A new referenced record uses only the new-record defaults. An
                // existing one uses the existing-record defaults and falls back to the general
                // defaults.
                if (element.GroupKeys.Count > 1)
                {
                    if (element.GuiElement == null)
                    {
                        throw new Exception("Daný element nemá priradený GUI element");
                    }

                    if (element.GuiElement is AdvancedGridWithLabel)
                    {
                        string defaultValues;
                        if (
                            (isNewRefRecordId && !string.IsNullOrEmpty(defaultValues = ((AdvancedGridWithLabel)element.GuiElement).GroupListDefaultNamesNewRecord))
                            || (!isNewRefRecordId && ((!string.IsNullOrEmpty(defaultValues = ((AdvancedGridWithLabel)element.GuiElement).GroupListDefaultNamesExistingRecord))
                            || !string.IsNullOrEmpty(defaultValues = ((AdvancedGridWithLabel)element.GuiElement).GroupListDefaultNames)))
                            )
                        {
                            // Defaults skip the dialog by calling the close handler directly with
                            // OK and the subset named in defaultValues.
                            OnSelectGroupKeysClosed(DialogResult.OK, element.GroupKeys.SubsetByNames(defaultValues));
                        }
                        else
                        {
                            // The form receives the element and reports the chosen combinations
                            // back through OnSelectGroupKeysClosed.
                            MDI.ShowForm("MetaApp.dll", "nsMetaApp.FormSelectGroupKeys", element.Signature, new object[] { element }, parentForm, OnSelectGroupKeysClosed);
                        }
                    }
                    else
                    {
                        MDI.ShowForm("MetaApp.dll", "nsMetaApp.FormSelectGroupKeys", element.Signature, new object[] { element }, parentForm, OnSelectGroupKeysClosed);
                    }
                }
                else
                {
                    // A single combination needs no choice and is used as it is.
                    LocalAddNewDaleRecord(element.GroupKeys);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri pridávaní nového záznamu do väzobnej tabuľky\n\n" + ex.Message);
            }
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int refRecordId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, MetaGroupKeys selectedGroupKeys, bool showPLColumnsInGrid)
        {
            AddNewDaleRecord(element, recordId, new int[] { refRecordId }, parentForeignKeys, openPLElements, selectedGroupKeys, showPLColumnsInGrid, false);
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int[] refRecordsId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, MetaGroupKeys selectedGroupKeys, bool showPLColumnsInGrid, bool isNewRefRecordId = false)
        {
            AddNewDaleRecord(element, recordId, refRecordsId, parentForeignKeys, openPLElements, selectedGroupKeys, null, null, showPLColumnsInGrid, isNewRefRecordId);
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int refRecordId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, MetaGroupKeys selectedGroupKeys, CopyPLRecordHandler copyPLRecord, CopyPLRecordHandler copyPLRecordRefData, bool showPLColumnsInGrid, bool isNewRefRecordId = false)
        {
            AddNewDaleRecord(element, recordId, new int[] { refRecordId }, parentForeignKeys, openPLElements, selectedGroupKeys, copyPLRecord, copyPLRecordRefData, showPLColumnsInGrid, isNewRefRecordId);
        }

        public static void AddNewDaleRecord(MetaElement element, int recordId, int[] refRecordsId, ParentForeignKeys parentForeignKeys, OpenPLRecordMode openPLElements, MetaGroupKeys selectedGroupKeys, CopyPLRecordHandler copyPLRecord, CopyPLRecordHandler copyPLRecordRefData, bool showPLColumnsInGrid, bool isNewRefRecordId = false)
        {
            MDI.ShowProgressBar(delegate
            {
                try
                {
                    // Remembers the row created per combination for opening PL windows later. With
                    // several referenced ids, each entry ends up holding the row of the last id.
                    Dictionary<MetaGroupKey, DataRow> daleRecords = new Dictionary<MetaGroupKey, DataRow>();
                    int parameterRecordId = -1;

                    if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP)
                    {
                        throw new Exception("Element zobrazujúci všetky dáta nemôže operovať s väzobnými dátami");
                    }

                    // An empty selection adds nothing and opens no window.
                    if (selectedGroupKeys.Count == 0)
                    {
                        return;
                    }


                    // Empty table with the link table's columns, filled with one row per
                    // referenced id and selected combination. Two ids and three combinations give
                    // six rows.
                    DataTable records = DB.GetEmptyData(element.RefTabDale);

                    foreach (int refRecordId in refRecordsId)
                    {
                        foreach (MetaGroupKey subset in selectedGroupKeys)
                        {
                            DataRow newRow = records.NewRow();
                            // The helper sets only key columns, possibly after creating a PL
                            // record, so validity start and creator are set here.
                            SetDaleRecordParentDataAndRefData(newRow, element, subset, recordId, refRecordId, parentForeignKeys, copyPLRecord, copyPLRecordRefData);

                            newRow[element.DataValidFromColumn] = DB.SystemDateTime;
                            newRow[element.DataCreatedByFkColumn] = Access.CurrentUserId;

                            records.Rows.Add(newRow);
                            daleRecords[subset] = newRow;

                            // parameterRecordId is the PL id just written to the row, or -1 when
                            // the combination has no parametric PL window or no id was written.
                            if (!element.RefElementsPL.Exists(subset)
                                || element.RefElementsPL[subset] == null
                                || !element.RefElementsPL[subset].GroupKeys.HasUniqueParam
                                || Convert.IsDBNull(newRow[element.RefElementsPL[subset].GroupKeys.UniqueParam.DestKey]))
                            {
                                parameterRecordId = -1;
                            }
                            else
                            {
                                parameterRecordId = Convert.ToInt32(newRow[element.RefElementsPL[subset].GroupKeys.UniqueParam.DestKey]);
                            }

                            // Clashing current links held by unique-link elements on the same link
                            // table are closed before the batch insert. The new rows are not yet
                            // in the database at this point.
                            ResolveDataConflict(element, subset, recordId, refRecordId, parameterRecordId, parentForeignKeys);
                        }
                    }

                    // The "id" column is removed before the batch insert, so no value for it is
                    // sent.
                    records.Columns.Remove("id");
                    DB.InsertTable(records, 100, false);

                    //existencia PL okien
                    Boolean showPLElement = false;

                    switch (openPLElements)
                    {
                        // NOT_OPEN never opens PL windows, OPEN_ONLY_WHILE_ONE_OBJECT opens them
                        // when at most one record is linked, and OPEN_ANY_TIME always opens them.
                        case OpenPLRecordMode.NOT_OPEN:
                            break;
                        case OpenPLRecordMode.OPEN_ONLY_WHILE_ONE_OBJECT:
                            showPLElement = refRecordsId.Length <= 1;
                            break;
                        // Like the one-object mode, except that several ids are an error instead
                        // of quietly opening nothing.
                        case OpenPLRecordMode.OPEN_ONLY_WITHIN_ONE_OBJECT:
                            if (refRecordsId.Length > 1)
                            {
                                throw new Exception("V aktuálnej implementácii nie je možné otvoriť parametrické okná pre všetky zvolené záznamy");
                            }

                            showPLElement = refRecordsId.Length <= 1;
                            break;
                        case OpenPLRecordMode.OPEN_ANY_TIME:
                            showPLElement = true;
                            break;
                        default:
                            throw new Exception("Neznámy typ predvoleného spôsobu otvárania PL okien");
                    }

                    // For each id and each combination with a PL window, parent keys of PL type
                    // are generated and the PL window is opened on its PL record. The PL id is
                    // read from the daleRecords row for that combination.
                    if (showPLElement)
                    {
                        foreach (int refRecordId in refRecordsId)
                        {
                            foreach (MetaGroupKey subset in selectedGroupKeys)
                            {
                                if (element.RefElementsPL.Exists(subset))
                                {
                                    // A combination whose PL window has no parametric key opens
                                    // the window with -1, meaning no PL record.
                                    if ((daleRecords[subset] != null) && element.RefElementsPL[subset].GroupKeys.HasUniqueParam)
                                    {
                                        parameterRecordId = Convert.ToInt32(daleRecords[subset][element.RefElementsPL[subset].GroupKeys.UniqueParam.DestKey]);
                                    }
                                    else
                                    {
                                        parameterRecordId = -1;
                                    }

                                    ParentForeignKeys newParentForeignKeys = GenerateParentForeignKeys(element, recordId, refRecordId, parameterRecordId, parentForeignKeys, subset, ParentForeignKeysGroupKeyType.PL);

                                    MDI.ShowForm(element.RefElementsPL[subset].Type.DllName, element.RefElementsPL[subset].Type.ClassName, element.RefElementsPL[subset].Signature, new object[] { element.RefElementsPL[subset] }, parameterRecordId, new ParentData(newParentForeignKeys, element, showPLColumnsInGrid, isNewRefRecordId));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri pridávaní nového záznamu do väzobnej tabuľky pre zvolené kombinácie skupín a kľúčov\n\n" + ex.Message);
                }
            });
        }

        public static void DeleteDaleRecord(MetaElement element, int recordId, int refRecordId, ParentForeignKeys parentForeignKeys)
        {
            DeleteDaleRecord(element, recordId, refRecordId, parentForeignKeys, null);
        }

        public static void DeleteDaleRecord(MetaElement element, int recordId, int refRecordId, ParentForeignKeys parentForeignKeys, MetaGroupKeys selectedGroupKeys)
        {
            // selectedGroupKeys null closes every matching link row of the referenced record. An
            // empty collection closes none.
            try
            {
                if (element.DisplayAllData && element.DisplayData != DisplayDataMode.DALEKNP)
                {
                    throw new Exception("Element zobrazujúci všetky dáta nemôže operovať s väzobnými dátami");
                }

                if ((selectedGroupKeys != null) && (selectedGroupKeys.Count == 0))
                {
                    return;
                }

                // Current link rows between recordId and the referenced record bound as
                // @refrecordid. The same text and parameter are used again to save.
                String filter = @"SELECT * FROM " + DB.AddDbLoginSchemaPrefix(element.RefTabDale) + @" WHERE " + DataFilter(element, recordId, "@refrecordid", true, parentForeignKeys);

                System.Data.DataTable records = DB.GetDataTableFromSql(filter, new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refRecordId));

                // With no current rows: a positive count over all rows, closed ones included,
                // means the links were closed meanwhile and the user is told; otherwise the method
                // throws.
                if (records.Rows.Count == 0)
                {
                    if (DaleRecordCount(recordId, refRecordId, element, parentForeignKeys) > 0)
                    {
                        MDI.ShowMessageBox("Zvolený záznam (alebo niektoré jeho časti - skupiny) bol už vymazaný alebo zmenený, pravdepodobne iným používateľom", "Neplatný záznam", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                    {
                        throw new Exception("Záznam nenájdený");
                    }
                }

                Boolean processDaleRecord;
                foreach (DataRow row in records.Rows)
                {
                    processDaleRecord = false;

                    if (selectedGroupKeys == null)
                    {
                        processDaleRecord = true;
                    }
                    else
                    {
                        foreach (MetaGroupKey subset in selectedGroupKeys)
                        {
                            // A row is closed when it belongs to any of the selected combinations.
                            if (DataProcessing.IsDaleRecordForGroupKey(row, element, subset, parentForeignKeys))
                            {
                                processDaleRecord = true;
                                break;
                            }
                        }
                    }

                    if (processDaleRecord)
                    {
                        // The link row is closed, not removed, with the database time and the
                        // current user.
                        row[element.DataValidToColumn] = DB.SystemDateTime;
                        row[element.DataChangedByFkColumn] = Access.CurrentUserId;
                    }
                }

                DB.Update(filter, records, new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refRecordId));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri mazaní záznamu z väzobnej tabuľky pre zvolené kombinácie skupín a kľúčov\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Detaches a PL record from link rows. Every current row of the PL link table that
        /// references refPlRecordId gets its parametric destination key set to NULL. The rows
        /// themselves stay current.
        /// </summary>
        public static void DeleteDaleRecordPlKey(int refPlRecordId, MetaGroupKey uniqueParamKey, bool isPLElement, string plRefTabDale, string plDataValidFromColumn, string plDataValidToColumn)
        {
            try
            {
                if (!isPLElement)
                {
                    throw new Exception("Okno nie je parametrické okno");
                }
                // The key must be of PL type with a multiple source key, as used by PL windows.
                if (!uniqueParamKey.HasMultipleSourceKey || uniqueParamKey.Type != EGKType.PL)
                {
                    throw new Exception("Zadaný kľúč nie je parametrický kľúč");
                }

                string filter = "SELECT * FROM " + DB.AddDbLoginSchemaPrefix(plRefTabDale) + " WHERE " + uniqueParamKey.DestKey
                                + " = @refrecordid   AND " + plRefTabDale + "." + plDataValidToColumn + " IS NULL";

                DataTable dataTable = DB.GetDataTableFromSql(filter, new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refPlRecordId));

                foreach (DataRow row in dataTable.Rows)
                {
                    row[uniqueParamKey.DestKey] = DBNull.Value;
                }

                DB.Update(filter, dataTable, new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refPlRecordId));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri odstraňovaní parametrického kľúča z väzobnej tabuľky\n\n" + ex.Message);
            }
        }

        public static DataTable CreateDaleRecordFromPFK(MetaElement elementWindow, ParentForeignKeys parentForeignKeys)
        {
            // Returns the existing link rows for the parent keys, adding one new unsaved row when
            // none exist.
            return GetDaleRecordsFromPFK(elementWindow, true, parentForeignKeys);
        }

        public static DataTable GetDaleRecordsFromPFK(MetaElement elementWindow, ParentForeignKeys parentForeignKeys)
        {
            return GetDaleRecordsFromPFK(elementWindow, false, parentForeignKeys);
        }

        public static DataTable GetDaleRecordsFromPFK(MetaElement elementWindow, bool createRecordIfNotFound, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                if (!elementWindow.IsWindow)
                {
                    throw new Exception("Daný element nie je okno.");
                }

                if (!elementWindow.HasData || !elementWindow.HasTable)
                {
                    throw new Exception("Daný element neobsahuje dáta.");
                }

                System.Data.DataTable result = DB.GetDataTableFromSql(DaleRecordsFromPFKSelect(elementWindow, parentForeignKeys));

                // The new row gets validity start, creator and all parent keys except the
                // parametric one. It is only added to the returned table and not saved, and the PL
                // id is left for SetDaleRecordsPLRecordIdUsingPFK.
                if (createRecordIfNotFound && result.Rows.Count == 0)
                {
                    DataRow row = result.NewRow();
                    result.Rows.Add(row);

                    row[parentForeignKeys.PLParentElement.DataValidFromColumn] = DB.SystemDateTime;
                    row[parentForeignKeys.PLParentElement.DataCreatedByFkColumn] = Access.CurrentUserId;

                    SetDaleRecordsPFKIds(result, false, elementWindow, parentForeignKeys);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní väzobných záznamov z rodičovských kľúčov\n\n" + ex.Message);
            }
        }

        public static string DaleRecordsFromPFKSelect(MetaElement elementWindow, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                if (!elementWindow.IsWindow)
                {
                    throw new Exception("Daný element nie je okno.");
                }

                if (!elementWindow.HasData || !elementWindow.HasTable)
                {
                    throw new Exception("Daný element neobsahuje dáta.");
                }

                // Only current link rows are returned, because DaleFilterFromPFK runs with
                // onlyValid true.
                return @"SELECT * FROM " + DB.AddDbLoginSchemaPrefix(parentForeignKeys.PLParentElement.RefTabDale) + @" WHERE " + DataProcessing.DaleFilterFromPFK(elementWindow, true, parentForeignKeys);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní selectu pre výber väzobných záznamov z rodičovských kľúčov\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Získa z daného referencovaného elementu (okna alebo stĺpcového elementu) časové pečiatky referencovaných dát
        /// </summary>
        public static DataTimeStamps GetRefDataTimeStamps(MetaElement element, Boolean inclusivePLColumns, Boolean useLeftJoin, ParentForeignKeys parentForeignKeys, FilterContext filterContext)
        {
            try
            {
                // Collects the latest change and validity times of the tables behind the element's
                // referenced data, so GetReferencedData can tell whether its cached table is out
                // of date.
                DataTimeStamps timeStamps = new DataTimeStamps();

                if (!element.HasRefElement)
                {
                    throw new Exception("Zadaný element nereferencuje dáta");
                }

                // Unless all data is shown, the link table must exist. In DALEKNP mode it is
                // required even though all data is shown.
                if (!element.DisplayAllData && !element.HasRefTabDale)
                {
                    throw new Exception("Zadaný element nezobrazuje všetky dáta, ale ani neobsahuje väzobnú entitu");
                }

                if (element.DisplayData == DisplayDataMode.DALEKNP && !element.HasRefTabDale)
                {
                    throw new Exception("Zadaný element zobrazuje všetky dáta a zároveň pracuje s väzbami, ale pritom neobsahuje väzobnú entitu");
                }

                // The column list also reports which tables its subqueries read, and whether
                // sources are trackable. It is returned with the stamps, so the caller reuses it
                // for the load.
                timeStamps.SqlColumns = GetColumns(element, parentForeignKeys, filterContext, inclusivePLColumns, useLeftJoin);

                // Untrackable sources: a single dummy entry is returned and no query runs.
                if (timeStamps.SqlColumns.SourceTables.Selection == SourceTablesSelection.NOTHING)
                {
                    timeStamps["dummy"] = "dummy";
                    return timeStamps;
                }

                // The UNION ALL query is built once per element and cached. Later calls only run
                // it, and timeStamps.SourceTables is filled only on the first call.
                if (String.IsNullOrEmpty(element.RefData.TimeStamps.GeneratedSql))
                {
                    // The referenced table is tracked by its change time, and the link table by
                    // its valid-from and valid-to columns, unless all data is shown outside
                    // DALEKNP mode.
                    timeStamps.SourceTables.Add(new DataSourceTable(element.RefElement.Table, element.RefElement.DataChangedColumn));

                    if (!element.DisplayAllData || element.DisplayData == DisplayDataMode.DALEKNP)
                    {
                        timeStamps.SourceTables.Add(new DataSourceTable(element.RefTabDale, element.DataValidFromColumn, element.DataValidToColumn));
                    }



                    if (!element.DisplayAllData || element.DisplayData == DisplayDataMode.DALEKNP)
                    {
                        // PL windows with a parametric key add their tables, tracked by change
                        // time.
                        foreach (MetaGroupKey subset in element.GroupKeys)
                        {
                            if (element.RefElementsPL.Exists(subset))
                            {
                                MetaElement refElementPL = element.RefElementsPL[subset];

                                if (refElementPL.GroupKeys.HasUniqueParam)
                                {
                                    timeStamps.SourceTables.Add(new DataSourceTable(refElementPL.Table, refElementPL.DataChangedColumn));
                                }
                            }
                        }
                    }



                    // Each source adds a SELECT labelled tabncolname with the aggregate maxtime. A
                    // link table adds two rows, valid-from and valid-to, because closing a link
                    // changes only valid-to.
                    foreach (DataSourceTable item in timeStamps.UniqueSourceTables)
                    {
                        // The first SELECT gets no UNION ALL because the cached text is still
                        // empty.
                        element.RefData.TimeStamps.GeneratedSql += (string.IsNullOrEmpty(element.RefData.TimeStamps.GeneratedSql) ? string.Empty : "\n UNION ALL \n");

                        switch (item.Type)
                        {
                            case SourceTableType.DATA_TABLE:
                                element.RefData.TimeStamps.GeneratedSql += "SELECT '" + item.DataChangedColumnWithDataTablePrefix + "' AS tabncolname\n     , MAX(" + item.DataChangedColumn + ") AS maxtime\n  FROM " + DB.AddDbLoginSchemaPrefix(item.Name);
                                break;
                            case SourceTableType.DALE_ENTITY:
                                element.RefData.TimeStamps.GeneratedSql += "SELECT '" + item.DataValidFromColumnWithDaleTablePrefix + "' AS tabncolname\n     , MAX(" + item.DataValidFromColumn + ") AS maxtime\n  FROM " + DB.AddDbLoginSchemaPrefix(item.Name)
                                    + "\n UNION ALL \nSELECT '" + item.DataValidToColumnWithDaleTablePrefix + "' AS tabncolname\n     , MAX(" + item.DataValidToColumn + ") AS maxtime\n  FROM " + DB.AddDbLoginSchemaPrefix(item.Name);
                                break;
                            default:
                                throw new Exception("Neznámy typ zdrojovej tabuľky");
                        }
                    }
                }

                // Fills the map from each label to its maximum time. GetReferencedData compares
                // these entries with those stored at the last load.
                timeStamps.FillFromTable(DB.GetDataTableFromSql(element.RefData.TimeStamps.GeneratedSql), "tabncolname", "maxtime");
                return timeStamps;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní časových pečiatok referencovaných dát\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Zistí, ktoré dáta sú v konflikte. Ak existujú, tak sa ukončí ich validita.
        /// </summary>
        public static void ResolveDataConflict(MetaElement element, MetaGroupKey groupKey, int recordId, int refRecordId, int refPlRecordId, ParentForeignKeys parentForeignKeys)
        {
            // Runs under a progress bar. Every meta element is checked, so the cost grows with the
            // number of elements.
            MDI.ShowProgressBar(delegate
            {
                MetaElement conflictElement = null;
                try
                {
                    String filter;
                    String sql;
                    DataTable conflictRecords;

                    // Candidates are elements that store unique links in the same link table, the
                    // given element included when it qualifies. conflictElement remembers the
                    // element being examined, so an error message can name it.
                    foreach (MetaElement item in MetaElements.All)
                    {
                        conflictElement = item;

                        if (item.IsReferencingData && item.HasData && item.RefTabDale == element.RefTabDale && item.GroupKeys.IsUnique && item.GroupKeys.Unique != null)
                        {
                            // The filter describes rows that would contradict the new link. An
                            // empty filter means none of the candidate's combinations apply.
                            filter = DataConflictFilter(item, groupKey, recordId, refRecordId, refPlRecordId, true, parentForeignKeys);

                            if (!String.IsNullOrEmpty(filter))
                            {
                                sql = @"SELECT * FROM " + DB.AddDbLoginSchemaPrefix(item.RefTabDale) + @" WHERE " + filter;

                                conflictRecords = DB.GetDataTableFromSql(sql);

                                if (conflictRecords.Rows.Count > 0)
                                {
                                    foreach (DataRow row in conflictRecords.Rows)
                                    {
                                        // Conflicting rows are closed with the database time and
                                        // the current user, then saved through the same SELECT
                                        // text.
                                        row[item.DataValidToColumn] = DB.SystemDateTime;
                                        row[item.DataChangedByFkColumn] = Access.CurrentUserId;
                                    }

                                    DB.Update(sql, conflictRecords);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    String elementSignature = element == null ? string.Empty : element.Signature;
                    String conflictElementSignature = conflictElement == null ? string.Empty : "Conflict: " + conflictElement.Signature;
                    throw new Exception("Chyba pri riešení konfliktu dát: " + elementSignature + ", " + conflictElementSignature + "\n\n" + ex.Message);
                }
            });
        }

        public static void SetNewDataRecordDateAndUser(DataRow newDataRecord, MetaElement element)
        {
            // Uses NewRecordValidFrom as the validity start.
            SetNewDataRecordDateAndUser(newDataRecord, element, CommonConstants.NewRecordValidFrom);
        }

        public static void SetNewDataRecordDateAndUser(DataRow newDataRecord, MetaElement element, DateTime dataRecordValidFrom)
        {
            // Change time equals validity start and changer equals creator, so a new record looks
            // unchanged since creation.
            newDataRecord[element.DataValidFromColumn] = dataRecordValidFrom;
            newDataRecord[element.DataChangedColumn] = newDataRecord[element.DataValidFromColumn];

            newDataRecord[element.DataCreatedByFkColumn] = Access.CurrentUserId;
            newDataRecord[element.DataChangedByFkColumn] = newDataRecord[element.DataCreatedByFkColumn];
        }

        /// <summary>
        ///     <para>attention, this method is very specific. It assumes other columns have already been initialized with default database values, except the alias columns.</para>
        ///     <para>it sets initial alias columns values in a new data row, which have a specified value in the column tag (TabColumn)</para>
        /// </summary>
        public static void SetNewDataRecordAliasValues(DataRow newDataRecord, MetaElement elementWindow)
        {
            try
            {
                Object convertedValue;

                foreach (MetaElement element in elementWindow.ChildElements)
                {
                    if (element.GuiElementHasAlias)
                    {
                        // TabColumn must be a numeric literal, stored as a double, or a
                        // single-quoted text, stored without its quotes: 'open' becomes open. Any
                        // other expression cannot be evaluated here, so the method throws.
                        if (Common.IsNumber(element.TabColumn))
                        {
                            convertedValue = ConvertValue.ToDouble(element.TabColumn);
                        }
                        else if (element.TabColumn.StartsWith("'") && element.TabColumn.EndsWith("'"))
                        {
                            convertedValue = element.TabColumn.Substring(1, element.TabColumn.Length - 2);
                        }
                        else
                        {
                            throw new Exception("Nie je možné stĺpcu s aliasom nastaviť vypočítavaný výraz ako hodnotu");
                        }

                        newDataRecord[element.GuiElementAlias] = convertedValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní hodnôt nového záznamu podľa aliasov stĺpcov\n\n" + ex.Message);
            }
        }

        public static object GetUniqueRefTabRecordId(MetaElement element, int recordId, ParentForeignKeys parentForeignKeys, AppLogInfo logInfo)
        {
            try
            {
                // Logged as a data load. The GUI name is the label text for labelled controls,
                // otherwise the control name, or empty without a GUI element. EndOperation in
                // finally closes the log entry on every exit.
                int startOperationId = AppData.AppLog.StartOperation(logInfo.WindowId, logInfo.WindowName, element.ElementId, element.GuiElement == null ? string.Empty : element.GuiElement is ControlWithLabel ? ((ControlWithLabel)element.GuiElement).Label.Text : element.GuiElement.Name, AppLogOperationType.LOAD_DATA, AppLogOperationInfo.UNIQUE_ID_DATA);

                try
                {
                    DataTable records = GetDaleData(element, recordId, true, parentForeignKeys);

                    // No current link gives DBNull, so callers can store a database null directly.
                    if (records.Rows.Count == 0)
                    {
                        return DBNull.Value;
                    }

                    // The combination is found from whichever destination key is filled, so each
                    // row must have exactly one filled destination when there are several
                    // combinations.
                    int result = GetDaleRecordRefDataRecordId(records.Rows[0], element, element.GroupKeys);

                    // Several rows are accepted only if they all point to the same referenced id.
                    // Two rows both targeting 12 return 12, while rows targeting 12 and 13 throw.
                    if (records.Rows.Count > 1)
                    {
                        foreach (DataRow row in records.Rows)
                        {
                            if (result != GetDaleRecordRefDataRecordId(row, element, element.GroupKeys))
                            {
                                throw new Exception("Priveľa záznamov. Hľadaný je jedinečný záznam.");
                            }
                        }
                    }

                    return result;
                }
                finally
                {
                    AppData.AppLog.EndOperation(startOperationId);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní ID referencovaného záznamu\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Metóda vráti SQL príkazy insert a update pre nastavenie jedinečnej väzby na referencovaný záznam
        /// </summary>
        public static string SqlToSetUniqueRefTabRecordId(MetaElement element, int recordId, object refRecordId, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                // Builds the key values for the unique combination; this can already insert a PL
                // record. refRecordId must be convertible to an int.
                var newValues = SetDaleRecordParentDataAndRefData(element, element.GroupKeys.Unique, recordId, Convert.ToInt32(refRecordId), parentForeignKeys);
                newValues[element.DataValidFromColumn] = DB.SystemDateTime;
                newValues[element.DataCreatedByFkColumn] = Access.CurrentUserId;
                // Turns the values into SQL literals, because DaleDataInsertSql and
                // DaleDataUpdateSql paste them into the text.
                DB.ConvertToSqlValues(newValues);

                // The INSERT runs first and adds a row only when none matches. The UPDATE then
                // writes the same values into the matching current row, so together they insert or
                // overwrite. The two statements are separated by semicolons.
                return DaleDataInsertSql(element, recordId, true, parentForeignKeys, newValues) + ";\n"
                  + DaleDataUpdateSql(element, recordId, true, parentForeignKeys, newValues) + ";\n";
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní ID referencovaného záznamu\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Metóda uloží jedinečnú väzbu na referencovaný záznam do väzobnej tabuľky
        /// </summary>
        [Obsolete("Metóda SetUniqueRefTabRecordId je predchodca novšej verzie metódy SqlToSetUniqueRefTabRecordId. Táto metóda sa teda už nepoužíva a slúži iba pre archiváciu starého kódu pre prípad riešenia problémov.", true)]
        public static bool SetUniqueRefTabRecordId(MetaElement element, int recordId, object refRecordId, ParentForeignKeys parentForeignKeys)
        {
            try
            {
                bool result = false;
                int compareRecordId = -1;

                System.Data.DataTable records = GetDaleData(element, recordId, true, parentForeignKeys);

                if (records.Rows.Count > 1)
                {
                    throw new Exception("Priveľa záznamov. Hľadaný je jedinečný výskyt záznamu.");
                }

                if (records.Rows.Count == 1)
                {
                    if ((refRecordId == DBNull.Value) || ((compareRecordId = GetDaleRecordRefDataRecordId(records.Rows[0], element, element.GroupKeys.Unique)) != Convert.ToInt32(refRecordId)))
                    {
                        records.Rows[0][element.DataValidToColumn] = DB.SystemDateTime;
                        records.Rows[0][element.DataChangedByFkColumn] = Access.CurrentUserId;

                        result = true;
                    }
                }

                if (refRecordId != DBNull.Value && compareRecordId != Convert.ToInt32(refRecordId))
                {
                    DataRow newRow = records.NewRow();
                    SetDaleRecordParentDataAndRefData(newRow, element, element.GroupKeys.Unique, recordId, Convert.ToInt32(refRecordId), parentForeignKeys);

                    newRow[element.DataValidFromColumn] = DB.SystemDateTime;
                    newRow[element.DataCreatedByFkColumn] = Access.CurrentUserId;

                    records.Rows.Add(newRow);
                    result = true;
                }

                if (result)
                {
                    DB.Update(DaleDataSelect(element, recordId, true, parentForeignKeys), records);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní ID referencovaného záznamu\n\n" + ex.Message);
            }
        }

        public static System.Data.DataTable GetData(int recordId, MetaElement elementWindow, List<Control> allWindowControls, Boolean virtualData)
        {
            // The window SELECT is bound to recordId through @recordid.
            return DB.GetDataTableFromSql(DataSelect(elementWindow, allWindowControls, virtualData), new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId));
        }

        public static System.Data.DataTable GetReferencedData(MetaElement element, SqlColumns sqlColumns)
        {
            // Fixed record id 1, empty parent keys, no filter context and no LEFT JOIN, with the
            // caller supplying the columns.
            return GetReferencedData(element, sqlColumns, 1, new ParentForeignKeys(), FilterContext.NO_CONTEXT, false);
        }

        /// <summary>
        /// Metóda načíta dáta referencované daným elementom pre zadané stĺpce
        /// </summary>
        public static System.Data.DataTable GetReferencedData(MetaElement element, SqlColumns sqlColumns, Int32 recordId, ParentForeignKeys parentForeignKeys, FilterContext filterContext, Boolean useLeftJoin)
        {
            return DB.GetDataTableFromSql(ReferencedDataSelect(element, sqlColumns, parentForeignKeys, filterContext, useLeftJoin), new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId));
        }

        /// <summary>
        /// Metóda načíta dáta referencované daným elementom
        /// </summary>
        public static System.Data.DataTable GetReferencedData(MetaElement element)
        {
            // Same defaults, with PL columns included and columns built by GetColumns.
            return GetReferencedData(element, 1, new ParentForeignKeys(), FilterContext.NO_CONTEXT, true, false);
        }
        /// <summary>
        /// Metóda načíta dáta referencované daným elementom
        /// </summary>
        public static System.Data.DataTable GetReferencedData(MetaElement element, Int32 recordId, ParentForeignKeys parentForeignKeys, FilterContext filterContext, Boolean inclusivePLColumns, Boolean useLeftJoin)
        {
            // Builds the columns, then runs the statement with @recordid bound to recordId.
            return GetReferencedData(element, GetColumns(element, parentForeignKeys, filterContext, inclusivePLColumns, useLeftJoin), recordId, parentForeignKeys, filterContext, useLeftJoin);
        }

        public static System.Data.DataTable GetReferencedData(int elementId)
        {
            return GetReferencedData(elementId, 1, new ParentForeignKeys(), FilterContext.NO_CONTEXT, true, false);
        }

        public static System.Data.DataTable GetReferencedData(int elementId, Int32 recordId, ParentForeignKeys parentForeignKeys, FilterContext filterContext, Boolean inclusivePLColumns, Boolean useLeftJoin)
        {
            // The element is created from its id with MetaElement.Create before loading.
            return GetReferencedData(MetaElement.Create(elementId, true), recordId, parentForeignKeys, filterContext, inclusivePLColumns, useLeftJoin);
        }

        public static System.Data.DataTable GetReferencedData(MetaElement element, Int32 recordId, ParentForeignKeys parentForeignKeys, FilterContext filterContext, Boolean windowHasData, Dictionary<string, bool> lastCall, AppLogInfo logInfo)
        {
            // Takes both flags from lastCall, preferring the element-specific entries, with the
            // same fallback rule as ReferencedDataSelect.
            return GetReferencedData(element, recordId, parentForeignKeys, filterContext, windowHasData, lastCall.ContainsKey(GetRefDataInclPLColumns + element.Signature) ? lastCall[GetRefDataInclPLColumns + element.Signature] : lastCall[GetRefDataInclPLColumns], lastCall.ContainsKey(GetRefDataUseLeftJoin + element.Signature) ? lastCall[GetRefDataUseLeftJoin + element.Signature] : lastCall[GetRefDataUseLeftJoin], lastCall, logInfo);
        }

        public static System.Data.DataTable GetReferencedData(MetaElement element, Int32 recordId, ParentForeignKeys parentForeignKeys, FilterContext filterContext, Boolean windowHasData, bool inclusivePLColumns, Dictionary<string, bool> lastCall, AppLogInfo logInfo)
        {
            // Only useLeftJoin is taken from lastCall; inclusivePLColumns is given by the caller.
            return GetReferencedData(element, recordId, parentForeignKeys, filterContext, windowHasData, inclusivePLColumns, lastCall.ContainsKey(GetRefDataUseLeftJoin + element.Signature) ? lastCall[GetRefDataUseLeftJoin + element.Signature] : lastCall[GetRefDataUseLeftJoin], lastCall, logInfo);
        }

        public static System.Data.DataTable GetReferencedData(MetaElement element, Int32 recordId, ParentForeignKeys parentForeignKeys, FilterContext filterContext, Boolean windowHasData, Boolean inclusivePLColumns, Boolean useLeftJoin, Dictionary<string, bool> lastCall, AppLogInfo logInfo)
        {
            try
            {
                // The flags are stored before any early return, so later lastCall overloads
                // rebuild the same statement shape for this element.
                lastCall[GetRefDataInclPLColumns + element.Signature] = inclusivePLColumns;
                lastCall[GetRefDataUseLeftJoin + element.Signature] = useLeftJoin;

                // Returns null during shutdown and for hidden elements, so callers must accept
                // null.
                if (ThisApplication.IsShuttingDown)
                {
                    return null;
                }
                if (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.NONE || element.RestrictedPriorAccessRight.AccessType == ElementAccessType.FORBIDDEN || (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.READ_ONLY && (!element.HasData || !element.HasTabColumn)))
                {
                    return null;
                }

                // Unlike GetUniqueRefTabRecordId, this reads GuiElement.Name directly, so the
                // element must have a GUI element.
                int startOperationId = AppData.AppLog.StartOperation(logInfo.WindowId, logInfo.WindowName, element.ElementId, element.GuiElement is ControlWithLabel ? ((ControlWithLabel)element.GuiElement).Label.Text : element.GuiElement.Name, AppLogOperationType.LOAD_DATA, AppLogOperationInfo.REFERENCED_DATA);


                try
                {
                    element.Filters.Context = filterContext;
                    DataTimeStamps timeStamps = null;
                    // Cached data is reused when it exists and either all data is shown (in
                    // DALEKNP mode only without PL windows) or it was loaded for the same record.
                    // In that case, record-bound elements and DALEKNP with PL windows still reload
                    // when the parent keys differ from those of the last load.
                    Boolean loadRefData;

                    //pokiaľ element zobrazuje všetky dáta, tak sa dáta načítajú znova iba pri zmene časových pečiatok referencovaných dát (alebo pri zmene rodičovských kľúčov, ak element pracuje s PL elementmi)
                    if (element.RefData.Data != null
                        && ((element.DisplayAllData && (element.DisplayData != DisplayDataMode.DALEKNP || element.RefElementsPL.Count <= 0)) || element.RefData.RecordId == recordId))
                    {
                        if (!element.DisplayAllData || element.DisplayData == DisplayDataMode.DALEKNP && element.RefElementsPL.Count > 0)
                        {
                            loadRefData = element.RefData.ParentForeignKeys != parentForeignKeys;
                        }
                        else
                        {
                            loadRefData = false;
                        }
                    }
                    else
                    {
                        // No cached table, or a different record for a record-bound element,
                        // always triggers a load.
                        loadRefData = true;
                    }

                    //filtre závislé od @recordid v rodičovskom okne vyžadujú nové načítanie pri zmene záznamu
                    loadRefData = loadRefData
                        || ((element.DisplayAllData & windowHasData)
                            && ((element.Filters.FixedFilters.Count > 0 && (element.Filters.FixedFiltersAreUsingParameter("@recordid") || element.Filters.FixedFiltersAreUsingParameter("@LsonDataFilter")))
                            || (element.HasTabColumn && element.TabColumn.ToLower().Contains("@recordid") && element.RefData.RecordId != recordId)));

                    // If nothing has forced a reload yet, fresh maxima are fetched and compared
                    // with those stored at the last load. Any difference, or untrackable sources,
                    // triggers a reload. The fetched stamps are kept so the reload does not query
                    // them again.
                    if (!loadRefData)
                    {
                        foreach (var item in timeStamps = GetRefDataTimeStamps(element, inclusivePLColumns, useLeftJoin, parentForeignKeys, filterContext))
                        {
                            if (timeStamps.SqlColumns.SourceTables.Selection == SourceTablesSelection.NOTHING || element.RefData.TimeStamps[item.Key] != item.Value)
                            {
                                loadRefData = true;
                                break;
                            }
                        }
                    }

                    if (loadRefData)
                    {
                        // Record id, parent keys and stamps are stored with the data so the next
                        // call can compare against them.
                        element.RefData.RecordId = recordId;
                        element.RefData.ParentForeignKeys = parentForeignKeys;
                        if (timeStamps == null)
                        {
                            timeStamps = GetRefDataTimeStamps(element, inclusivePLColumns, useLeftJoin, parentForeignKeys, filterContext);
                        }
                        // Stamps are stored only for trackable sources. With NOTHING the entries
                        // stay as they were, and the next call reloads anyway.
                        if (timeStamps.SqlColumns.SourceTables.Selection == SourceTablesSelection.ANYTHING)
                        {
                            foreach (var item in timeStamps)
                            {
                                element.RefData.TimeStamps[item.Key] = item.Value;
                            }

                            // Source tables are copied only while the stored list is empty,
                            // matching GetRefDataTimeStamps, which supplies them only when it
                            // builds its query.
                            if (element.RefData.TimeStamps.SourceTables.Count == 0 && timeStamps.SourceTables.Count > 0)
                            {
                                element.RefData.TimeStamps.SourceTables.AddRange(timeStamps.SourceTables);
                            }
                        }

                        // Loads with the column list already computed for the stamps, so
                        // GetColumns is not run a second time.
                        element.RefData.Data = GetReferencedData(element, timeStamps.SqlColumns, recordId, parentForeignKeys, filterContext, useLeftJoin);

                        // The default view sorts by the first non-id data column when alphabetical
                        // sorting applies. Otherwise it sorts by column 0, which is the MIN link
                        // key or the referenced key.
                        if (MetaAppServices.SortAlphabetically(element))
                        {
                            element.RefData.Data.DefaultView.Sort = MetaAppServices.FirstRefDataNonIdDataColumnName(element);
                        }
                        else
                        {
                            element.RefData.Data.DefaultView.Sort = element.RefData.Data.Columns[0].ColumnName;
                        }
                    }

                    // The cached table itself is returned and stays shared with later calls for
                    // this element.
                    return element.RefData.Data;
                }
                finally
                {
                    AppData.AppLog.EndOperation(startOperationId);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní referencovaných dát elementu " + element.Signature + "\n\n" + ex.Message);
            }
        }
    }
}
