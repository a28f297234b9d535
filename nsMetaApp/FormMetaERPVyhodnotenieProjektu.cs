/*
 * Builds a DevExpress project-evaluation report for one record. It loads the summary figures, the
 * main items, their links and the remaining linked items into DataTables, then lays them out in a
 * page header and a detail band. The header holds a labelled summary table. The detail band groups
 * linked items beneath the main item or set they are tied to, then lists ungrouped main items, and
 * after a page break a second table shows linked items that no group took. A second method runs a
 * separate summary fill under a progress bar and then builds and previews the report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using System.Data;
using System.Data.SqlClient;

using nsCommon;
using nsComponents;
using nsConstants;
using nsCommon.MDI;
using nsEnums;
using nsExceptions;
using nsInterfaces;
using nsMetaComponents;

namespace nsMetaApp
{
   public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
   {
      /// <summary>
      /// Fills the given report for recordId; project number and name only shape the caption, and
      /// all other content comes from the five tables loaded below.
      /// </summary>
      private void ExportERPVyhodnotenieProjektuFillReport(XtraReport report, int recordId, string projectNumber, string projectName)
      {
         // The shared page-header print counter starts from zero on every fill.
         _reportPageHeaderPrintCount = 0;
         DataTable vyhodnoteniaData = ERP_GetDataTableVyhodnotenieProjektu(recordId);
         DataTable polozkyData = ERP_GetDataTableVyhodnotenieProjektuPolozky(recordId);
         DataTable prepojeniaData = ERP_GetDataTableVyhodnotenieProjektuPolozkyPrepojenia(recordId);
         // The child_id values of all links are joined with commas, for example 4, 9 and 12 become
         // "4,9,12", and passed on to select the linked items that are not main items.
         DataTable nezaradeneData = ERP_GetDataTableVyhodnotenieProjektuPolozkyNezaradene(recordId, string.Join(",", prepojeniaData.AsEnumerable().Select(x => (int)x.Field<int>("child_id")).ToList()));
         DataTable prepojeniaVsetky = ERP_GetDataTableVyhodnotenieProjektuPolozkyPrepojeniaVsetky(recordId);

         PaddingInfo commonPadding = new PaddingInfo(3, 3, 3, 3);

         // Maps database column names to printed captions; every column of the summary and item
         // tables must have a key here, or the indexer throws KeyNotFoundException.
         Dictionary<string, string> columnsHeaders = new Dictionary<string, string>
         {
            { "vysutazena_cena", "Vysúťažená cena" },
            { "odhadovane_naklady", "Odhadované náklady" },
            { "rozpocet", "Odhadované výnosy - Rozpočet" },
            { "naklady", "Náklady" },
            { "vynosy", "Výnosy" },
            { "zisk", "Zisk" },

            { "cislo_dokladu", "Doklad" },
            { "nazov_polozky", "Položka" },
            { "strana", "Strana" },
            { "cena", "Cena bez DPH" },
            { "mnozstvo", "Množstvo" },
            { "merna_jednotka", "MJ" },
            { "posobnost", "Pôsobnosť" }
         };
         report.Margins = new System.Drawing.Printing.Margins(30, 30, 30, 30);

         DevExpress.XtraReports.UI.PageHeaderBand headerBand = AddHeaderToReport(report);
         DevExpress.XtraReports.UI.DetailBand detailBand = AddDetailBandToReport(report);

         AddPageInfoToPageHeader(report, headerBand);
         AddFooterToReport(report);
         // The " - " separator is added only when a number exists, so number "P-7" with name
         // "Most" gives "Vyhodnotenie projektu P-7 - Most", and an empty number gives just the
         // prefix and the name.
         AddReportsCaption(report, headerBand, "Vyhodnotenie projektu " + projectNumber + (projectNumber == string.Empty ? "" : " - ") + projectName);

         #region naplnenie hlavicky vyhodnotenia projektu
         XRTable vyhodnotenieTable = AddTableToHeader(report, headerBand);
         vyhodnotenieTable.BeginInit();
         vyhodnotenieTable.Rows.Clear();


         // Each summary column becomes one row of label and value, so the table is transposed from
         // the single data row.
         foreach (DataColumn column in vyhodnoteniaData.Columns)
         {
            XRTableRow vyhodnotenieRow = new XRTableRow();
            AddCellToRow(vyhodnotenieRow, columnsHeaders[column.ColumnName], 30, commonPadding, TextAlignment.MiddleLeft, false);
            // Only row 0 is read, so the summary query must return at least one row. The custom
            // format groups digits in threes with literal spaces and shows at most two decimals.
            AddCellToRow(vyhodnotenieRow, ConvertValue.ToDouble(vyhodnoteniaData.Rows[0][column]).ToString("### ### ### ###.##"), 30, null, TextAlignment.MiddleCenter, false);
            vyhodnotenieTable.Rows.Add(vyhodnotenieRow);
         }
         // The height is fixed at 150 whatever the number of summary columns.
         vyhodnotenieTable.HeightF = (10 * 15);
         vyhodnotenieTable.EndInit();
         #endregion

         // Reserves 30 units per main item, for example 8 items give 240.
         detailBand.HeightF = polozkyData.Rows.Count * 30;

         #region naplnenie hlavicky tabulky polozok
         XRTable vyhodnotenieTablePolozkyHeader = AddTableToHeader(report, headerBand);
         XRTable vyhodnotenieTablePolozky = AddTableToReportDetail(report, detailBand);

         vyhodnotenieTablePolozkyHeader.BeginInit();
         vyhodnotenieTablePolozky.BeginInit();
         vyhodnotenieTablePolozky.Rows.Clear();
         // The handler captures both header tables so it can adjust them each time the page header
         // prints.
         headerBand.BeforePrint += (sender, e) => ERP_VyhodnotenieProjektu_PageHeaderBeforePrint(sender, e, vyhodnotenieTable, vyhodnotenieTablePolozkyHeader);
         vyhodnotenieTablePolozkyHeader.LocationF = new PointF(vyhodnotenieTablePolozkyHeader.LocationF.X, 250);

         foreach (DataColumn column in polozkyData.Columns)
         {
            if (column.ColumnName == "polozka_id" || column.ColumnName == "komplet_id")
               continue;

            // Header cells follow the column order of the items query, while data rows below are
            // built in a fixed order (document, name, quantity, unit, side, scope, price), so the
            // query must return columns in that order for captions to line up. Quantity and unit
            // get a narrow width of 35.
            AddCellToFirstRow(vyhodnotenieTablePolozkyHeader, columnsHeaders[column.ColumnName], 30, null, TextAlignment.MiddleCenter, true, null,
               column.ColumnName == "merna_jednotka" || column.ColumnName == "mnozstvo" ? (float?)35 : null);
         }

         // tempPolozky holds the polozka_id of every linked item already placed in a group, so
         // each is placed at most once; parovaniePolozky maps a group key to the rows printed
         // under it.
         HashSet<int> tempPolozky = new HashSet<int>();
         Dictionary<int, List<DataRow>> parovaniePolozky = new Dictionary<int, List<DataRow>>();

         foreach (DataRow prepojenieRow in prepojeniaData.Rows)
         {
            // A link with no komplet_id is grouped under its own polozka_id, otherwise under its
            // komplet_id; the two branches differ only in that key.
            if (prepojenieRow["komplet_id"].ToString() == string.Empty)
            {
               if (!parovaniePolozky.ContainsKey(ConvertValue.ToInt(prepojenieRow["polozka_id"])))
                  parovaniePolozky.Add(ConvertValue.ToInt(prepojenieRow["polozka_id"]), new List<DataRow>());

               parovaniePolozky[ConvertValue.ToInt(prepojenieRow["polozka_id"])].Add(prepojenieRow);

               // This filter is an exact string match, so a linked item whose komplet_id lists
               // several ids, such as "12,15", never matches here and is handled by the pass
               // further down.
               foreach (DataRow kompletRow in nezaradeneData.Select("komplet_id = '" + prepojenieRow["child_id"] + "'"))
               {
                  // An item reachable from two links stays under the first group that reaches it.
                  if (!tempPolozky.Contains(ConvertValue.ToInt(kompletRow["polozka_id"])))
                  {
                     tempPolozky.Add(ConvertValue.ToInt(kompletRow["polozka_id"]));
                     parovaniePolozky[ConvertValue.ToInt(prepojenieRow["polozka_id"])].Add(kompletRow);
                  }
               }

            }
            else
            {
               if (!parovaniePolozky.ContainsKey(ConvertValue.ToInt(prepojenieRow["komplet_id"])))
                  parovaniePolozky.Add(ConvertValue.ToInt(prepojenieRow["komplet_id"]), new List<DataRow>());

               parovaniePolozky[ConvertValue.ToInt(prepojenieRow["komplet_id"])].Add(prepojenieRow);

               foreach (DataRow kompletRow in nezaradeneData.Select("komplet_id = '" + prepojenieRow["child_id"] + "'"))
               {
                  if (!tempPolozky.Contains(ConvertValue.ToInt(kompletRow["polozka_id"])))
                  {
                     tempPolozky.Add(ConvertValue.ToInt(kompletRow["polozka_id"]));
                     parovaniePolozky[ConvertValue.ToInt(prepojenieRow["komplet_id"])].Add(kompletRow);
                  }
               }
            }
         }


         // Second pass for items still unplaced whose komplet_id may hold several comma-separated
         // ids.
         foreach (DataRow row in nezaradeneData.Rows)
         {
            if (!tempPolozky.Contains(ConvertValue.ToInt(row["polozka_id"])) && row["komplet_id"].ToString() != string.Empty)
            {
               string[] kompletArr = row["komplet_id"].ToString().Split(',');
               foreach (string kompletId in kompletArr)
               {
                  DataRow[] rows = prepojeniaVsetky.Select("child_id = " + kompletId);
                  // Only the first link with that child_id is used, and its group key is derived
                  // the same way as above; the item is added only to a group that already exists.
                  if (rows.Count() != 0 && parovaniePolozky.ContainsKey(rows[0]["komplet_id"].ToString() == string.Empty ? ConvertValue.ToInt(rows[0]["polozka_id"]) : ConvertValue.ToInt(rows[0]["komplet_id"])))
                  {
                     tempPolozky.Add(ConvertValue.ToInt(row["polozka_id"]));
                     if (rows[0]["komplet_id"].ToString() == string.Empty)
                        parovaniePolozky[ConvertValue.ToInt(rows[0]["polozka_id"])].Add(row);
                     else
                        parovaniePolozky[ConvertValue.ToInt(rows[0]["komplet_id"])].Add(row);
                     // Stops at the first id that finds a group, so for "12,15" the id 15 is tried
                     // only when 12 finds none.
                     break;
                  }
               }
            }
         }

         foreach (KeyValuePair<int, List<DataRow>> kvp in parovaniePolozky)
         {
            // The group key is looked up as polozka_id in the main items, and element 0 is read,
            // so every key must exist in polozkyData.
            DataRow[] hlavnaPolozkaRows = polozkyData.Select("polozka_id = " + kvp.Key);
            XRTableRow hlavnaPolozkaRow = new XRTableRow();
            AddCellToRow(hlavnaPolozkaRow, hlavnaPolozkaRows[0]["cislo_dokladu"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(hlavnaPolozkaRow, hlavnaPolozkaRows[0]["nazov_polozky"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(hlavnaPolozkaRow, ConvertValue.ToDouble(hlavnaPolozkaRows[0]["mnozstvo"]).ToString("0.##"), 30, commonPadding, TextAlignment.MiddleCenter, true, null, 35f);
            AddCellToRow(hlavnaPolozkaRow, hlavnaPolozkaRows[0]["merna_jednotka"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter, true, null, 35f);
            AddCellToRow(hlavnaPolozkaRow, hlavnaPolozkaRows[0]["strana"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(hlavnaPolozkaRow, hlavnaPolozkaRows[0]["posobnost"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(hlavnaPolozkaRow, ConvertValue.ToDouble(hlavnaPolozkaRows[0]["cena"]).ToString("### ### ### ###.##"), 30, commonPadding, TextAlignment.MiddleCenter);

            // Main rows are bold on light sky blue; linked rows below are italic on powder blue.
            hlavnaPolozkaRow.BackColor = Color.LightSkyBlue;
            hlavnaPolozkaRow.Font = new Font(hlavnaPolozkaRow.Font, FontStyle.Bold);
            vyhodnotenieTablePolozky.Rows.Add(hlavnaPolozkaRow);

            foreach (DataRow row in kvp.Value)
            {
               // A linked row is skipped only when both quantity and price are empty or zero;
               // either one alone keeps it.
               if ((row["mnozstvo"].ToString() == string.Empty || ConvertValue.ToDouble(row["mnozstvo"]) == 0) && (row["cena"].ToString() == string.Empty || ConvertValue.ToDouble(row["cena"]) == 0))
                  continue;
               XRTableRow prepojenaPolozkaRow = new XRTableRow();
               AddCellToRow(prepojenaPolozkaRow, row["cislo_dokladu"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
               AddCellToRow(prepojenaPolozkaRow, row["nazov_polozky"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
               AddCellToRow(prepojenaPolozkaRow, ConvertValue.ToDouble(row["mnozstvo"]).ToString("0.##"), 30, commonPadding, TextAlignment.MiddleCenter, true, null, 35f);
               AddCellToRow(prepojenaPolozkaRow, row["merna_jednotka"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter, true, null, 35f);
               AddCellToRow(prepojenaPolozkaRow, row["strana"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
               AddCellToRow(prepojenaPolozkaRow, row["posobnost"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
               AddCellToRow(prepojenaPolozkaRow, ConvertValue.ToDouble(row["cena"]).ToString("### ### ### ###.##"), 30, commonPadding, TextAlignment.MiddleCenter);

               prepojenaPolozkaRow.BackColor = Color.PowderBlue;
               prepojenaPolozkaRow.Font = new Font(prepojenaPolozkaRow.Font, FontStyle.Italic);
               vyhodnotenieTablePolozky.Rows.Add(prepojenaPolozkaRow);
            }
         }

         DataRow[] nezaradenePolozkyRows;

         // An empty "not in ()" list is not a valid DataTable filter, so this branch is guarded.
         // With no groups at all, every main item is printed in this table.
         if (parovaniePolozky.Keys.Count == 0)
            nezaradenePolozkyRows = polozkyData.Select();
         else
            nezaradenePolozkyRows = polozkyData.Select("polozka_id not in (" + string.Join(",", parovaniePolozky.Keys.ToList()) + ")");

         // Main items without any group are styled like group heads but have no rows beneath them.
         foreach (DataRow row in nezaradenePolozkyRows)
         {
            XRTableRow nezaradenaRow = new XRTableRow();
            AddCellToRow(nezaradenaRow, row["cislo_dokladu"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(nezaradenaRow, row["nazov_polozky"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(nezaradenaRow, ConvertValue.ToDouble(row["mnozstvo"]).ToString("0.##"), 30, commonPadding, TextAlignment.MiddleCenter, true, null, 35f);
            AddCellToRow(nezaradenaRow, row["merna_jednotka"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter, true, null, 35f);
            AddCellToRow(nezaradenaRow, row["strana"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(nezaradenaRow, row["posobnost"].ToString(), 30, commonPadding, TextAlignment.MiddleCenter);
            AddCellToRow(nezaradenaRow, ConvertValue.ToDouble(row["cena"]).ToString("### ### ### ###.##"), 30, commonPadding, TextAlignment.MiddleCenter);

            nezaradenaRow.BackColor = Color.LightSkyBlue;
            nezaradenaRow.Font = new Font(nezaradenaRow.Font, FontStyle.Bold);
            vyhodnotenieTablePolozky.Rows.Add(nezaradenaRow);
         }
         vyhodnotenieTablePolozkyHeader.EndInit();
         #endregion


         #region naplnenie necisloveho podhladu
         // The page break sits at the bottom of the item table, so the next table starts on a new
         // page.
         XRPageBreak pageBreak = new XRPageBreak();
         pageBreak.LocationF = new PointF(0, vyhodnotenieTablePolozky.HeightF);
         detailBand.Controls.Add(pageBreak);

         XRTable polozkyNecislove = AddTableToReportDetail(report, detailBand);
         polozkyNecislove.BeginInit();
         // The second table is placed at the same Y as the page break, directly after it.
         polozkyNecislove.LocationF = new PointF(polozkyNecislove.LocationF.X, vyhodnotenieTablePolozky.HeightF);


         // The table returned by AddTableToReportDetail already has a first row, which is shaded
         // gray here.
         polozkyNecislove.Rows.FirstRow.BackColor = Color.LightGray;

         foreach (DataRow row in nezaradeneData.Rows)
         {
            // Lists only linked items that neither pass placed in a group, with the same
            // empty-or-zero filter as grouped rows.
            if (!tempPolozky.Contains(ConvertValue.ToInt(row["polozka_id"])))
            {
               if ((row["mnozstvo"].ToString() == string.Empty || ConvertValue.ToDouble(row["mnozstvo"]) == 0) && (row["cena"].ToString() == string.Empty || ConvertValue.ToDouble(row["cena"]) == 0))
                  continue;
               XRTableRow polozkyNecisloveRow = new XRTableRow();

               // Cells follow the column order of nezaradeneData minus the two id columns; only
               // the price is number-formatted.
               foreach (DataColumn column in nezaradeneData.Columns)
               {
                  if (column.ColumnName == "komplet_id" || column.ColumnName == "polozka_id")
                     continue;

                  AddCellToRow(polozkyNecisloveRow, column.ColumnName == "cena" ? ConvertValue.ToDouble(row[column]).ToString("### ### ### ###.##") : row[column].ToString(), 30, commonPadding, TextAlignment.MiddleCenter, true, null,
                     column.ColumnName == "merna_jednotka" || column.ColumnName == "mnozstvo" ? (float?)35 : null);
               }

               polozkyNecislove.Rows.Add(polozkyNecisloveRow);
            }
         }

         vyhodnotenieTablePolozkyHeader.EndInit();
         vyhodnotenieTablePolozky.EndInit();
         polozkyNecislove.EndInit();

         #endregion
      }

      /// <summary>
      /// Builds a report through the summary fill, then renders it and opens a preview.
      /// </summary>
      private void ERP_VyhodnotenieProjektuSumar(string fileReportLayout, string fileExportPrefix)
      {
         string projectNumber;
         string projectName;
         XtraReport report = new XtraReport();
         // The project number and name are read from two text boxes found by element id inside the
         // progress-bar delegate, and the report is filled there.
         MDI.ShowProgressBar(new MethodInvoker(delegate ()
         {
            projectNumber = GetGuiElementByElementId<MetaTextBoxWithLabel>(1819).Text;
            projectName = GetGuiElementByElementId<MetaTextBoxWithLabel>(1256).Text;
            ExportERPVyhodnotenieProjektuSumarFillReport(report, RecordId, projectName, projectNumber);
         }));
         // The document can be built only after the delegate has filled the report.
         report.CreateDocument();
         report.ShowPreview();
      }
   }
}
