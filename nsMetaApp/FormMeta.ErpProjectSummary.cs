/*
 * Builds DevExpress project-evaluation reports and the form lookups and queries that feed them.
 * The summary fill puts project totals in the page header, then groups item rows under the
 * positions they link to, sums each group's cost, and lists the remaining items with a zero cost
 * column. After a page break it prints the total of unassigned items that no group absorbed. The
 * evaluation entry point requires a project to be selected in the combo box, runs the fill inside
 * the progress bar call, and then builds and previews the report. A cell BeforePrint handler
 * colours the lowest value in a row and flags marked item names, and the remaining helpers read
 * form fields or load a project's items from PostgreSQL.
 */
using System;
using System.Windows.Forms; 
using System.Linq;  
using System.Collections.Generic;
using System.Data;  
using System.Security.Cryptography; 
using System.Xml.Linq;

using Npgsql;

using nsAppObjects;
using nsInterfaces;
using nsMetaObjects;
using nsComponents;
using nsCommon;
using nsMetaAppServices;
using nsConstants;
using DevExpress.Data.Filtering;
using nsEmailServices;
using nsMetaComponents;
using DocumentFormat.OpenXml;

namespace nsMetaApp
{    
	public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
	{
		#region ERP_VyhodnotenieProjektu_Sumarny

		/// <summary>
		/// Expects recordId to give a header query with at least one row, since only Rows[0] is
		/// read. Every header and item column name except polozka_id must be a key of columnNames,
		/// or the indexer throws KeyNotFoundException.
		/// </summary>
		private void ExportERPVyhodnotenieProjektuSumarFillReport(DevExpress.XtraReports.UI.XtraReport report, int recordId, string projectName, string projectNumber)
		{
			// Reset here so a count left over from an earlier report does not carry into this one.
			_reportPageHeaderPrintCount = 0;
			DevExpress.XtraPrinting.PaddingInfo padding = new DevExpress.XtraPrinting.PaddingInfo(3, 3, 3, 3);

			// Maps query column names to printed captions. Both the totals table and the item
			// column header look their captions up here by column name.
			Dictionary<string, string> columnNames = new Dictionary<string, string> { 
				{ "vysutazena_cena", "Vysúťažená cena" },
				{ "odhadovane_naklady", "Odhadované náklady" },
				{ "rozpocet", "Rozpočet" },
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
			DevExpress.XtraReports.UI.PageHeaderBand pageHeader    = AddHeaderToReport(report);
			DevExpress.XtraReports.UI.DetailBand     detail        = AddDetailBandToReport(report);
			AddPageInfoToPageHeader(report, pageHeader);
			AddFooterToReport(report);
			// The " - " separator is added only for a non-empty projectNumber: number "P-7" and
			// name "Hala" give "Vyhodnotenie projektu P-7 - Hala", while an empty number gives
			// "Vyhodnotenie projektu Hala".
			AddReportsCaption(report, pageHeader, string.Concat("Vyhodnotenie projektu ", projectNumber, (projectNumber == String.Empty) ? "" : " - ", projectName));

			// DataTable s hlavičkou zostavy
			DataTable tblVyhodnotenieProjektu               = ERP_GetDataTableVyhodnotenieProjektu(recordId);
			// DataTable s položkami
			DataTable tblVyhodnotenieProjektuPolozky        = ERP_GetDataTableVyhodnotenieProjektuPolozky(recordId);
			// DataTable s napojeniami položiek
			DataTable tblVyhodnotenieProjektuPolozkyPrepojenia = ERP_GetDataTableVyhodnotenieProjektuPolozkyPrepojenia(recordId);
			// DataTable s nezaradenými položkami
			DataTable tblVyhodnotenieProjektuPolozkyNezaradene = ERP_GetDataTableVyhodnotenieProjektuPolozkyNezaradene(recordId, string.Join(",", tblVyhodnotenieProjektuPolozkyPrepojenia.AsEnumerable().Select(x => x.Field<int>("child_id")).ToList()));
			// DataTable s napojeniami všetky
			DataTable tblVyhodnotenieProjektuPolozkyPrepojeniaVsetky = ERP_GetDataTableVyhodnotenieProjektuPolozkyPrepojeniaVsetky(recordId);

			DevExpress.XtraReports.UI.XRTable tableHeader = AddTableToHeader(report, pageHeader);
			tableHeader.BeginInit();
                tableHeader.Rows.Clear();

                // Adds one two-cell row per column of the header query, with the caption on the
                // left and the value from the first data row on the right, so the totals table
                // grows with the number of columns the query returns.
                foreach (DataColumn column in tblVyhodnotenieProjektu.Columns)
				{
					DevExpress.XtraReports.UI.XRTableRow rowHeader = new DevExpress.XtraReports.UI.XRTableRow();
					AddCellToRow(rowHeader, columnNames[column.ColumnName], 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, false);
					AddCellToRow(rowHeader, ConvertValue.ToDouble(tblVyhodnotenieProjektu.Rows[0][column]).ToString("### ### ### ###.##"), 30F, null, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, false);

					tableHeader.Rows.Add(rowHeader);
				}
				tableHeader.HeightF = 150;
			tableHeader.EndInit();

			// Reserves 30 units of detail height per item row, matching the 30F row height passed
			// for each cell below.
			detail.HeightF = tblVyhodnotenieProjektuPolozky.Rows.Count * 30F;

			DevExpress.XtraReports.UI.XRTable tableHeaderPolozky = AddTableToHeader(report, pageHeader);
			DevExpress.XtraReports.UI.XRTable tablePolozky = AddTableToReportDetail(report, detail);
			tableHeaderPolozky.BeginInit();
			tablePolozky.BeginInit();
                tablePolozky.Rows.Clear();

                // The closure captures both header tables so the shared handler can reach them
                // each time the page header prints.
                pageHeader.BeforePrint += delegate (object sender, System.Drawing.Printing.PrintEventArgs e)
                {
                    ERP_VyhodnotenieProjektu_PageHeaderBeforePrint(sender, e, tableHeader, tableHeaderPolozky);
                };
                tableHeaderPolozky.PrintOnPage += ERP_VyhodnotenieProjektuSumar_PrintOnPage;
                // Places the item column header at Y = 250, below the totals table, whose height
                // is set to 150.
                tableHeaderPolozky.LocationF = new System.Drawing.PointF(tableHeaderPolozky.LocationF.X, 250F);

                // Header captions follow the column order of the item query. The data rows below
                // add cells in a fixed order: document, name, quantity, unit, side, scope, price.
                // The query must return its columns in that same order for each caption to sit
                // over its value.
                foreach (DataColumn column in tblVyhodnotenieProjektuPolozky.Columns)
                {
					if (column.ColumnName != "polozka_id")
						AddCellToFirstRow(
							tableHeaderPolozky, 
							columnNames[column.ColumnName], 
							30F, 
							null, 
							DevExpress.XtraPrinting.TextAlignment.MiddleCenter, 
							true, 
							null, 
							(column.ColumnName == "merna_jednotka" || column.ColumnName == "mnozstvo") ? (float?)35F : null, 
							null
							);
				}

				// Extra last column that holds each group's summed cost, filled by the group rows
				// built below.
				AddCellToFirstRow(tableHeaderPolozky, "Náklady", 30F, null, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);

				// Holds the polozka_id of each unassigned item already attached to a group, so an
				// item joins at most one group even when several links point to it.
				HashSet<int> hsNezaradeneImported = new HashSet<int>();

				// The group key is the link's polozka_id for a main position (empty komplet_id),
				// otherwise its komplet_id. The list collects the link rows and the attached
				// unassigned rows, whose cena values are summed later.
				Dictionary<int, List<DataRow>> dictionaryPositions = new Dictionary<int, List<DataRow>>();
				foreach (DataRow row in tblVyhodnotenieProjektuPolozkyPrepojenia.Rows)
				{
					// Example: a link with empty komplet_id, polozka_id 7 and child_id 40 opens
					// group 7 and pulls in every unattached unassigned row whose komplet_id is
					// exactly '40'.
					if (row["komplet_id"].ToString() == String.Empty)                              // Hlavna pozicia
					{
						// Add key if does not exists
						if (!dictionaryPositions.ContainsKey(ConvertValue.ToInt(row["polozka_id"])))
							dictionaryPositions.Add(ConvertValue.ToInt(row["polozka_id"]), new List<DataRow>());

						// Add main position
						dictionaryPositions[ConvertValue.ToInt(row["polozka_id"])].Add(row);

						// Add kompletPositions
						foreach (DataRow nezaradene in tblVyhodnotenieProjektuPolozkyNezaradene.Select("komplet_id = '" + row["child_id"] + "'"))
						{
							if (!hsNezaradeneImported.Contains(ConvertValue.ToInt(nezaradene["polozka_id"])))
							{
								hsNezaradeneImported.Add(ConvertValue.ToInt(nezaradene["polozka_id"]));
								dictionaryPositions[ConvertValue.ToInt(row["polozka_id"])].Add(nezaradene);
							}
						}
					}
					else                                                                           // Kompletna pozicia
					{
						// Add key if does not exists
						if (!dictionaryPositions.ContainsKey(ConvertValue.ToInt(row["komplet_id"])))
							dictionaryPositions.Add(ConvertValue.ToInt(row["komplet_id"]), new List<DataRow>());

						// Add kompletPosition
						dictionaryPositions[ConvertValue.ToInt(row["komplet_id"])].Add(row);

						// Add kompletPositions
						foreach (DataRow nezaradene in tblVyhodnotenieProjektuPolozkyNezaradene.Select("komplet_id = '" + row["child_id"] + "'"))
						{
							if (!hsNezaradeneImported.Contains(ConvertValue.ToInt(nezaradene["polozka_id"])))
							{
								hsNezaradeneImported.Add(ConvertValue.ToInt(nezaradene["polozka_id"]));
								dictionaryPositions[ConvertValue.ToInt(row["komplet_id"])].Add(nezaradene);
							}
						}
					}
				}

				// Second pass for unassigned items that no exact komplet_id match caught, such as
				// those with a comma-separated list. Each listed id is looked up as child_id among
				// all links, and the item joins the group that link resolves to, but only if that
				// group already exists.
				foreach (DataRow row in tblVyhodnotenieProjektuPolozkyNezaradene.Rows)
				{
					if (!hsNezaradeneImported.Contains(ConvertValue.ToInt(row["polozka_id"])))
					{
						string[] kompletPositions = row["komplet_id"].ToString().Split(',');
						if (row["komplet_id"].ToString() != String.Empty)
						{
							foreach (string strKompletPosition in kompletPositions)
							{
								// Only the first link with this child_id counts: an empty
								// komplet_id on it selects its polozka_id as the key, otherwise
								// its komplet_id. Example: komplet_id '12,15', where 12 has no
								// link and 15 links with polozka_id 7 and an empty komplet_id,
								// puts the item into group 7 if that group exists.
								DataRow[] kompletRow = tblVyhodnotenieProjektuPolozkyPrepojeniaVsetky.Select("child_id = " + strKompletPosition);
								if (kompletRow.Count() != 0 && dictionaryPositions.ContainsKey(kompletRow[0]["komplet_id"].ToString() == String.Empty ? ConvertValue.ToInt(kompletRow[0]["polozka_id"]) : ConvertValue.ToInt(kompletRow[0]["komplet_id"])))
								{
									hsNezaradeneImported.Add(ConvertValue.ToInt(row["polozka_id"]));
									if (kompletRow[0]["komplet_id"].ToString() == String.Empty)
										dictionaryPositions[ConvertValue.ToInt(kompletRow[0]["polozka_id"])].Add(row);
									else
										dictionaryPositions[ConvertValue.ToInt(kompletRow[0]["komplet_id"])].Add(row);
									// Stops at the first id that reaches an existing group, so the
									// item is added only once.
									break;
								}
							}
						}
					}
				}

				// Adds one highlighted row per group. The item columns come from the item table
				// row whose polozka_id equals the group key; that row must exist, because row[0]
				// is read. The last cell holds the group total.
				foreach (KeyValuePair<int, List<DataRow>> item in dictionaryPositions)
				{
					DataRow[] row = tblVyhodnotenieProjektuPolozky.Select("polozka_id = " + item.Key);
					DevExpress.XtraReports.UI.XRTableRow rowPolozky = new DevExpress.XtraReports.UI.XRTableRow();
					AddCellToRow(rowPolozky, row[0]["cislo_dokladu"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
					AddCellToRow(rowPolozky, row[0]["nazov_polozky"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
					AddCellToRow(rowPolozky, ConvertValue.ToDouble(row[0]["mnozstvo"]).ToString("0.##"), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true, null, 35F);
					AddCellToRow(rowPolozky, row[0]["merna_jednotka"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true, null, 35F);
					AddCellToRow(rowPolozky, row[0]["strana"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
					AddCellToRow(rowPolozky, row[0]["posobnost"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
					AddCellToRow(rowPolozky, ConvertValue.ToDouble(row[0]["cena"]).ToString("### ### ### ###.##"), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);

					// Sums cena over every row in the group: link rows of 100 and 250.5 plus an
					// attached item of 49.5 print 400.
					double price = 0.0;
					foreach (DataRow price_row in item.Value)
					{
						price += ConvertValue.ToDouble(price_row["cena"]);
					}

					AddCellToRow(rowPolozky, price.ToString("### ### ### ###.##"), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);

					rowPolozky.BackColor = System.Drawing.Color.LightSkyBlue;
					rowPolozky.Font = new System.Drawing.Font(rowPolozky.Font, System.Drawing.FontStyle.Bold);

					tablePolozky.Rows.Add(rowPolozky);
				}

				DataRow[] nezaradeneRows;
				// With no groups the filter would become "not in ()", which is not a valid filter
				// expression, so every item is taken instead.
				if (dictionaryPositions.Keys.Count == 0)
					nezaradeneRows = tblVyhodnotenieProjektuPolozky.Select();
                else
					nezaradeneRows = tblVyhodnotenieProjektuPolozky.Select("polozka_id not in (" + string.Join(",", dictionaryPositions.Keys.ToList()) + ")");
				
				// Items that are not group keys use the same cell layout, but their cost column is
				// given a zero value because no group cost belongs to them.
				foreach (DataRow row in nezaradeneRows)
					{
						DevExpress.XtraReports.UI.XRTableRow rowPolozky = new DevExpress.XtraReports.UI.XRTableRow();
						AddCellToRow(rowPolozky, row["cislo_dokladu"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
						AddCellToRow(rowPolozky, row["nazov_polozky"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
						AddCellToRow(rowPolozky, ConvertValue.ToDouble(row["mnozstvo"]).ToString("0.##"), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true, null, 35F);
						AddCellToRow(rowPolozky, row["merna_jednotka"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true, null, 35F);
						AddCellToRow(rowPolozky, row["strana"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
						AddCellToRow(rowPolozky, row["posobnost"].ToString(), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
						AddCellToRow(rowPolozky, ConvertValue.ToDouble(row["cena"]).ToString("### ### ### ###.##"), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
						AddCellToRow(rowPolozky, ConvertValue.ToDouble("0.0").ToString("### ### ### ###.##"), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);

						rowPolozky.BackColor = System.Drawing.Color.LightSkyBlue;
						rowPolozky.Font = new System.Drawing.Font(rowPolozky.Font, System.Drawing.FontStyle.Bold);

						tablePolozky.Rows.Add(rowPolozky);
					}

				tableHeaderPolozky.EndInit();

				// Page Break
				DevExpress.XtraReports.UI.XRPageBreak pageBreakCurrent = new DevExpress.XtraReports.UI.XRPageBreak();
				// The break sits directly below the item table, so the unassigned total begins on
				// a new page.
				pageBreakCurrent.LocationF = new System.Drawing.PointF(0F, tablePolozky.HeightF);
				detail.Controls.Add(pageBreakCurrent);

				// Nezaradene polozky
				DevExpress.XtraReports.UI.XRTable tableNezaradene = AddTableToReportDetail(report, detail);
				tableNezaradene.BeginInit();
				// Uses the same Y as the page break, placing the table after it.
				tableNezaradene.LocationF = new System.Drawing.PointF(tableNezaradene.LocationF.X, tablePolozky.HeightF);

				// Totals cena only for unassigned items that neither grouping pass attached. For
				// example, unassigned items of 30 and 20, where the 30 was attached to a group,
				// give 20.
				double totalCostNezaradene = 0.0;
				foreach (DataRow row in tblVyhodnotenieProjektuPolozkyNezaradene.Rows)
					if (!hsNezaradeneImported.Contains(ConvertValue.ToInt(row["polozka_id"])))
						totalCostNezaradene += ConvertValue.ToDouble(row["cena"]);

				// Single row with a caption cell followed by the total cell.
				AddCellToFirstRow(tableNezaradene, "Nezaradené položky", 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
				AddCellToFirstRow(tableNezaradene, totalCostNezaradene.ToString("### ### ### ###.##"), 30F, padding, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);

				tableHeaderPolozky.EndInit();
			tablePolozky.EndInit();
			tableNezaradene.EndInit();
		}
		#endregion

		#region ERP_Vyhodnotenie_Projektu

		/// <summary>
		/// Builds a report only when the project combo (element 4522) has a selected row. Otherwise
		/// it warns, opens the combo's popup so a project can be picked, and returns without
		/// building anything.
		/// </summary>
		private void ERP_Zostavy_VyhodnotenieProjektu(string fileReportLayout, string fileExportPrefix)
		{
			DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();

            // Vyhodnotenie Projektu GUI
            MetaAdvancedComboBoxWithLabel comboBoxProject = GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(4522);

			// No Project Selected!!
			if (comboBoxProject.ComboBox.ComboBox.SelectedRow == null) 
			{
				nsCommon.MDI.MDI.ShowMessageBox(
					"Pre spustenie zostavy je nutné vybrať projekt." + Environment.NewLine + Environment.NewLine + "Prosím, vyberte projekt a následne spustite zostavu.", 
					"Výber projektu", 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Exclamation
				);

				// Show popup
				comboBoxProject.ShowPopup();

				// Stop
				return;
			}							

            // ProgressBar
            nsCommon.MDI.MDI.ShowProgressBar(() => {
                // Get values
                string projectNumber   = comboBoxProject.ComboBox.ComboBox.SelectedRowValueInColumn("c4545").ToString();
                string projectName     = comboBoxProject.ComboBox.ComboBox.SelectedRowValueInColumn("c4523").ToString();
                // The value in c4561 must be a boxed int, because the direct cast throws
                // InvalidCastException for any other type, such as long or DBNull.
                int    recordId        = (int)comboBoxProject.ComboBox.ComboBox.SelectedRowValueInColumn("c4561");

                // Layout template - Code
                ExportERPVyhodnotenieProjektuFillReport(report, recordId, projectName, projectNumber);
            });		

			// The document is generated and previewed after ShowProgressBar returns, from whatever
			// the fill call placed in report.
			report.CreateDocument();
			report.ShowPreview();
		}
		#endregion

		#region ERP_OptimalizaciaMnozstiev
		/// <summary>
		/// Numeric text is compared with the other values in the same data row. Any other text is
		/// treated as an item name and looked up in tblTovarDoklad.
		/// </summary>
		private void cell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e, DataTable tblTovarDoklad)
		{
			DevExpress.XtraReports.UI.XRTableCell cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
			object[]           currValues = ((System.Data.DataRowView)cell.Report.GetCurrentRow()).Row.ItemArray;
			double             currentValue;
			double             value;
			string             currentText = cell.Text;

			// Set default color
			cell.BackColor = System.Drawing.Color.White;            
			
			
			// The cell text is parsed with Common.DefaultCultureInfo. Text that fails to parse is
			// taken as an item name, and a null tblTovarDoklad leaves such a cell white and
			// unchanged.
			if (!double.TryParse(cell.Text, System.Globalization.NumberStyles.Any, Common.DefaultCultureInfo, out currentValue))
			{
                if (tblTovarDoklad == null)
                    return;

				// The first row whose trimmed name equals the cell's trimmed text decides. If its
				// red flag is set, the cell turns Tomato and " *" is appended to its text.
				DataRow docItemRow = tblTovarDoklad.AsEnumerable().Where(x => x["nazov_polozky"].ToString().Trim() == cell.Text.Trim()).FirstOrDefault();

				if (docItemRow != null)
				{
					if (ConvertValue.ToBool(docItemRow["red"]))
					{
						cell.BackColor = System.Drawing.Color.Tomato;
						cell.Text = cell.Text + " *";
					}
				}
				return;
			}

			// Scans the row from index 1, skipping the first column. Each non-null value there
			// must be a string, since the direct cast throws otherwise, and it is parsed with the
			// current culture rather than DefaultCultureInfo.
			for (int i = 1; i < currValues.Length; i++)
            {
				if (currValues[i] != DBNull.Value && double.TryParse((string)(currValues[i]), System.Globalization.NumberStyles.Any, null, out value) && currentValue > value)
				{
					currentText = (string)(currValues[i]);
					break;
				}
			}

			// currentText still equals the cell text only when no smaller value was found, so
			// green marks the row's lowest value. Example: values '12', '9' and '15' make only the
			// '9' cell green.
			if (cell.Text == currentText)
				cell.BackColor = System.Drawing.Color.PaleGreen;

			// Green and white numeric cells alike get their text rewritten as the converted value
			// followed by " €".
			cell.Text = ConvertValue.ToDouble(cell.Text) + " €";
		}

		private string ERP_GetProjectName()
		{
            // Every control in AllControls must carry a MetaElement in Tag. A null Tag throws
            // NullReferenceException and any other type throws InvalidCastException, before the
            // search reaches a match.
            foreach (System.Windows.Forms.Control item in this.AllControls)
			{
				if (((MetaElement)item.Tag).ElementId == 1256)
					return ((nsMetaComponents.MetaTextBoxWithLabel)item).Text;
			}

			// Returned when no control has element id 1256.
			return String.Empty;
		}

		private string ERP_GetDokladCislo()
		{
			return GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>(190).Text;
		}
		#endregion

		private DataTable ERP_GetAllItemsForProject()
		{
			// The WHERE clause turns the cross joins into joins through three separate dale link
			// rows: project to item via fk41/fk20, item to document via fk20/fk14, and document to
			// type via fk14/fk12. The name is suffixed with the code, so 'Cement' and 'C01' give
			// 'Cement [C01]', and a null kod makes the whole name null under PostgreSQL's ||
			// rules. The schema comes from LoginWithQuotes through string.Format, and the project
			// id comes in as a parameter.
			string sql = string.Format(@"
				select 
					dd.cislo_dokladu,
					dd.firma,
					dtd.zakladny_typ,
					dpd.nazov_polozky || ' [' || dpd.kod || ']' AS nazov_polozky, 
                    dpd.kod,
					dpd.mnozstvo,
					dpd.jednotkova_cena_bez_dph AS cena
				from 
					{0}.data_projekt dp
					CROSS JOIN {0}.dale d
					CROSS JOIN {0}.data_polozka_dokladu dpd
					CROSS JOIN {0}.dale d2
					CROSS JOIN {0}.data_doklad dd
					CROSS JOIN {0}.dale d3
					CROSS JOIN {0}.data_typ_dokladu dtd
				WHERE TRUE
					AND dp.validto is null
					AND d.validto is null
					AND d2.validto is null
					AND d3.validto is null
					AND dd.validto is null
					AND dpd.validto is null
					AND dp.id = @recordid
					AND dtd.strana = 'N'
					AND dtd.danova_kategoria = 'N'
					AND d.fk41 = dp.id
					AND d.fk20 = dpd.id
					AND d2.fk20 = dpd.id
					AND d2.fk14 = dd.id
					AND d3.fk14 = dd.id
					AND d3.fk12 = dtd.id
				ORDER BY
					dpd.nazov_polozky;
			    ", nsDB.DB.LoginWithQuotes);

			// Bound to the form's RecordId property, so the query uses the record the form
			// currently holds.
			var par = new NpgsqlParameter("recordid", RecordId);

			System.Data.DataTable dt = nsDB.DB.GetDataTableFromSql(sql, par);
			return ERP_ProccessVyhodnotenieItems(dt);
		}
	}
}
