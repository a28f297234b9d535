/*
 * Queues automatic emails as database rows and offers helpers that read element metadata.
 * SendEmail(MetaEmail…) runs the email's SQL for a record and turns every result row into one
 * pending row of app_notification or app_email, depending on the database model version, then
 * saves them in one update. The MetaElement overloads use the element's kind and whether the
 * record is new to decide whether to queue its emails. The remaining helpers pick checked group
 * keys from a record, decide whether an element's combo box sorts alphabetically, and find the
 * first reference-data column that is not an id column.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using nsMetaObjects;
using nsEnums;
using nsCommon;
using nsAppObjects;
using nsMetaComponents;
using nsComponents;
using nsInterfaces;
using nsDB;

namespace nsMetaAppServices
{
    public static class MetaAppServices
    {
        #region Email Functions

        public static void SendEmail(MetaEmail email, int recordId)
        {
            // -1 stands for no referenced record and is bound as @refrecordid like any other
            // value.
            MetaAppServices.SendEmail(email, recordId, -1);
        }

        public static void SendEmail(MetaEmail email, int recordId, int refRecordId)
        {
            try
            {
                // Both parameters are always bound, whether or not the email's SQL refers to them.
                // Result columns are read by position: 0 is the recipient, 1 the subject, 2 the
                // text and the optional 3 the notification type.
                DataTable emailData = DB.GetDataTableFromSql
                    (email.SqlSelect.ReplaceMetaVariables(),
                    DB.newNpgsqlParameterCollectionFromArray(
                        new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId),
                        new NpgsqlParameter("@refrecordid".WithoutSqlParameterPrefix(), refRecordId)
                        ));

                DataTable emailTable;
                if (nsAppObjects.AppData.AppSettings.IsDBModelVersionOrHigher("2.00"))
                    emailTable = DB.GetEmptyData("app_notification");
                else
                    emailTable = DB.GetEmptyData("app_email");

                DataRow emailRow;
                // One timestamp from the database is used for validfrom and lastchange of every
                // row queued in this call.
                DateTime now = DB.SystemDateTime;
                foreach (DataRow emailDataRow in emailData.Rows)
                {
                    emailRow = emailTable.NewRow();
                    if (nsAppObjects.AppData.AppSettings.IsDBModelVersionOrHigher("2.00"))
                    {
                        emailRow["recordid"] = recordId;
                        emailRow["refrecordid"] = refRecordId;
                        // A sequence value is taken per row as it is built, before anything is
                        // saved.
                        emailRow["notificationid"] = DB.GetSeqNextValue("notificationid", "app_notification");
                        emailRow["notificationrecipient"] = emailDataRow[0];
                        emailRow["notificationsubject"] = emailDataRow[1];
                        // DBNull text is kept as DBNull. Any other value is cast to string, so a
                        // non-string third column throws InvalidCastException.
                        emailRow["notificationtext"] = Convert.IsDBNull(emailDataRow[2]) ? emailDataRow[2] : ((string)emailDataRow[2]).ReplaceRftTextWithPlainText();
                        // The type column is read only when the query returns exactly four
                        // columns. Otherwise, or when that column holds DBNull, the type is "E".
                        if (emailData.Columns.Count == 4)
                            emailRow["notificationtype"] = Convert.IsDBNull(emailDataRow[3]) ? "E" : emailDataRow[3];
                        else
                            emailRow["notificationtype"] = "E";
                    }
                    else
                    {
                        emailRow["emailid"] = DB.GetSeqNextValue("emailid", "app_email");
                        emailRow["emailto"] = emailDataRow[0];
                        emailRow["emailsubject"] = emailDataRow[1];
                        emailRow["emailtext"] = Convert.IsDBNull(emailDataRow[2]) ? emailDataRow[2] : ((string)emailDataRow[2]).ReplaceRftTextWithPlainText();
                    }
                    // Stored as the text "False", marking the row as not yet sent.
                    emailRow["wassent"] = false.ToString();
                    emailRow["validfrom"] = now;
                    emailRow["lastchange"] = now;
                    emailRow["createdbyfk"] = Access.CurrentUserId;
                    emailRow["changedbyfk"] = Access.CurrentUserId;
                    emailTable.Rows.Add(emailRow);
                }
                // All rows built above are saved in a single call.
                DB.UpdateTable(emailTable);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri odosielaní automatického emailu\n\n" + e.Message);
            }
        }

        public static void SendEmail(MetaElement element, int recordId, bool isNewRecord)
        {
            SendEmail(element, recordId, -1, isNewRecord);
        }

        public static void SendEmail(MetaElement element, int recordId, int refRecordId, bool isNewRecord)
        {
            try
            {
                // Timed emails are rejected because, per the message, the server sends them at
                // defined intervals.
                if (element.ElementId == (int)ESpecialElementId.AppTimedEmails)
                    throw new Exception("Odosielanie časových emailov nemôže byť vykonané na strane klienta, pretože časové emaily odosiela server v definovaných intervaloch");

                // A window with a new record, or referencing data with a changed record, queues
                // every email of the element. A non-window, non-referencing element with a changed
                // record throws. A non-referencing window with a changed record, and a non-window
                // element with a new record, do nothing.
                if ((element.IsWindow & isNewRecord) || (element.IsReferencingData & !isNewRecord))
                {
                    // poslanie emailov pri vložení/zmene dát okna  
                    // poslanie emailov pri vložení/zmene referencovaných dát              
                    foreach (MetaEmail email in element.Emails)
                        MetaAppServices.SendEmail(email, recordId, refRecordId);
                }
                else if (!element.IsWindow & !isNewRecord)
                {
                    // poslanie emailov pri zmene dát   
                    throw new Exception("Odosielanie emailu pri zmene dát konkrétnej položky okna zatiaľ nie je implementované");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri odosielaní automatických emailov pre daný element\n\n" + e.Message);
            }
        }
        #endregion Email Functions

        #region Element Functions

        public static MetaGroupKeys GetCheckedGroupKeys(MetaElement element, DataRow record)
        {
            try
            {
                MetaGroupKeys ret = new MetaGroupKeys();
                // Only CheckBox keys are considered, and each counts as checked when its
                // X_GROUP-prefixed column holds true. A DBNull value or a missing column throws
                // and is wrapped below. The returned keys keep the order of element.GroupKeys.
                foreach (MetaGroupKey mgk in element.GroupKeys)
                    if (mgk.Type == EGKType.CheckBox && Convert.ToBoolean(record[SqlColumns.AddColumnNamePrefix("X_GROUP", mgk.ValidAlias)]))
                        ret.Add(mgk);

                return ret;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri získavaní zoznamu označených skupín v zázname\n\n" + e.Message);
            }
        }

        public static bool SortAlphabetically(MetaElement element)
        {
            // Returns true for plain combo box types and for advanced combo boxes with fewer than
            // two columns: an AdvancedComboBox with one column returns true, one with three
            // returns false. A missing GUI element, or any other type, returns false.
            if (element.GuiElement != null)
            {
                if (
                    !(element.GuiElement is ComboBox) &&
                    !(element.GuiElement is ComboBoxWithButtons) &&
                    !(element.GuiElement is MetaComboBoxWithLabel) &&
                    !(element.GuiElement is AdvancedComboBox && ((AdvancedComboBox)element.GuiElement).Columns.Count < 2) &&
                    !(element.GuiElement is AdvancedComboBoxWithButtons && ((AdvancedComboBoxWithButtons)element.GuiElement).Columns.Count < 2) &&
                    !(element.GuiElement is MetaAdvancedComboBoxWithLabel && ((MetaAdvancedComboBoxWithLabel)element.GuiElement).ComboBox.Columns.Count < 2))
                    return false;
                else
                    return true;
            }
            else
                return false;
        }

        public static string FirstRefDataNonIdDataColumnName(MetaElement element)
        {
            try
            {
                // A column is returned when it matches neither the prefixed primary key of the
                // referenced element's table nor, unless DisplayAllData is set, the prefixed key
                // of RefTabDale. Each check is skipped when its table is absent, and names compare
                // case-insensitively through ToUpper. For example, if the first column is the
                // referenced table's prefixed key, the second column is returned.
                foreach (DataColumn dc in element.RefData.Data.Columns)
                    if (
                        (!element.HasRefElement || !element.RefElement.HasTable || dc.ColumnName.ToUpper() != SqlColumns.AddColumnNamePrefix(element.RefElement.Table, element.RefElement.TabPkColumn).ToUpper()) &&
                        (element.DisplayAllData || !element.HasRefTabDale || dc.ColumnName.ToUpper() != SqlColumns.AddColumnNamePrefix(element.RefTabDale, element.RefTabDalePkColumn).ToUpper()))
                        return dc.ColumnName;

                // Reached only when every column is an id column, including when RefData has no
                // columns at all.
                throw new Exception("Stĺpec nenájdený");
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri zisťovaní názvu prvého dátového stĺpca odlišného od identifikačného stĺpca\n\n" + e.Message);
            }
        }
        #endregion Element Functions
    }
}
