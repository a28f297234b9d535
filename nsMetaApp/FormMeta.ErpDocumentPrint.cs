/*
 * Fills DevExpress XtraReports for ERP documents: a printed stock document with two parties and
 * priced item lines, a warehouse transfer listing, and an offer-evaluation report built entirely
 * in code. The first two methods query PostgreSQL through nsDB.DB with the form's RecordId. They
 * read the document number and date from form controls on the main GUI thread, set labels by name
 * through SetReportControlText, bind named table cells to columns of the item DataTable, and then
 * make that table the report's DataSource. The third method lays out bands and tables inside a
 * progress-bar call, then renders and previews the report once that call returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using nsDB;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Native;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using nsCommon;
using nsCommon.MDI;
using nsComponents;
using nsConstants;
using nsEmailServices;
using nsEnums;
using nsExceptions;
using nsInterfaces;
using nsMetaAppServices;
using nsMetaComponents;
using nsMetaObjects;
using Npgsql;

namespace nsMetaApp
{
	public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
	{
		
		#region ExportERPTlacDokumentu
		private void ExportERPTlacDokumentuFillReport(XtraReport report)
		{
			// Finds the subject linked to this document: a current dale row whose fk14 is RecordId
			// and whose fk1 points into data_subjekt. Rows with a null validto count as current.
			// If several rows match, only the first is used later.
			DataTable dtTlacovyDokument = nsDB.DB.GetDataTableFromSql(string.Format(@"
				SELECT sub.*
				  FROM {0}.dale d1
				     , {0}.data_subjekt sub
				 WHERE d1.fk14 = @recordid
				   AND sub.id = d1.fk1
				   AND d1.validto is null
				   AND sub.validto is null"
				, nsDB.DB.LoginWithQuotes), new NpgsqlParameter("recordid", RecordId));
			
			// Loads the data_subjekt row with the fixed id 1. The document side decides whether it
			// becomes the supplier or the consumer.
			DataTable dtFirmaFakturanta = nsDB.DB.GetDataTableFromSql(string.Format(@"
				SELECT * 
				  FROM {0}.data_subjekt s
				 WHERE s.id = @recordid"
				, nsDB.DB.LoginWithQuotes), new NpgsqlParameter("recordid", 1));
				
			// Item lines are reached through dale.fk20. This table feeds both the detail band
			// bindings and the footer total.
			DataTable dtPolozkyfaktury = nsDB.DB.GetDataTableFromSql(string.Format(@"
				SELECT pd.*
				  FROM {0}.dale d1
					 , {0}.data_polozka_dokladu pd
				 WHERE d1.fk14 = @recordid
				   AND d1.fk20 = pd.id
				   AND d1.validto is null
				   AND pd.validto is null"
				, nsDB.DB.LoginWithQuotes), new NpgsqlParameter("recordid", RecordId));
				
			double totalPrice = 0;
			DataRow rowSupplier = null;
			DataRow rowConsumer = null;
			string documentName = string.Empty;
			string documentNumber = string.Empty;
			string headerName = string.Empty;
			string documentValidityDate = string.Empty;
			string documentSide = string.Empty;
			// Ziskaj pomenovanie pre zostavu
			nsCommon.MDI.MDI.MainGuiThreadSafeExecution(() =>
			{
				// Controls are read inside MainGuiThreadSafeExecution and copied into captured
				// locals. The code after the call uses those locals, so it depends on the delegate
				// having run by then.
				MetaTextBoxWithLabel control = GetGuiElementByElementId<MetaTextBoxWithLabel>((int)nsEnums.MetaComponent.DocumentNumber_TextBox);
				documentNumber = control.Text;
				
				MetaEnumeratorWithLabel controlDocumentSide = GetGuiElementByElementId<MetaEnumeratorWithLabel>((int)nsEnums.MetaComponent.DocumentSideEnumerator_Enumerator);
				// The cast needs SelectedValue to be a string or null. A null value falls into the
				// else branch below.
				documentSide = (string)controlDocumentSide.SelectedValue;
				
				MetaDateTimePickerWithLabel controlValidityDate = GetGuiElementByElementId<MetaDateTimePickerWithLabel>((int)nsEnums.MetaComponent.DocumentValidityDate_DatePicker);
				// The date prints as two-digit day, two-digit month and four-digit year, separated
				// by dots.
				documentValidityDate = controlValidityDate.Value.Value.ToString("dd.MM.yyyy");
				
				// The report title is the caption of the document-number textbox, not its value.
				documentName = control.Label.Text;
			});
			// Side "N" makes the linked subject the supplier and company 1 the consumer. Any other
			// value, including null, swaps the two. The header text is the same in both branches.
			if (documentSide == "N")
			{
				rowSupplier = dtTlacovyDokument.Rows.Count > 0 ? dtTlacovyDokument.Rows[0] : null;
				rowConsumer = dtFirmaFakturanta.Rows.Count > 0 ? dtFirmaFakturanta.Rows[0] : null;
				headerName = documentName + " č.";
			}
			else
			{
				rowSupplier = dtFirmaFakturanta.Rows.Count > 0 ? dtFirmaFakturanta.Rows[0] : null;
				rowConsumer = dtTlacovyDokument.Rows.Count > 0 ? dtTlacovyDokument.Rows[0] : null;
				headerName = documentName + " č.";
			}
			
			//*** firma - dodávateľ (Vydajka) alebo odberateľ (Prijemka)
			ExportERPSkladovaTlacovaZostavaFillHeader(report, rowConsumer, rowSupplier, headerName);

			SetReportControlText(report, "labelDateVydaj", documentValidityDate);
			SetReportControlText(report, "labelDatePrint", DateTime.Now.ToString("dd.MM.yyyy"));
			SetReportControlText(report, "labelNumber", documentNumber);

			// ***tabulka
			Dictionary<string, CellBindingInfo> bindingControls = new Dictionary<string, CellBindingInfo>
			{
				{"tableCellDetailCode", new CellBindingInfo{ColumnName = "kod"}},
				{"tableCellDetailName", new CellBindingInfo {ColumnName = "nazov_polozky", TextAlignment = TextAlignment.MiddleLeft}},
				{"tableCellDetailAmount", new CellBindingInfo {ColumnName = "mnozstvo", TextAlignment = TextAlignment.MiddleRight}},
				{"tableCellDetailAmountUnit", new CellBindingInfo {ColumnName = "merna_jednotka", TextAlignment = TextAlignment.MiddleCenter}},
				{"tableCellDetailPriceAmountUnit", new CellBindingInfo {ColumnName = "jednotkova_cena_bez_dph", TextAlignment = TextAlignment.MiddleRight, FormatString = "{0:#,#0.00 €}"}},
				{"tableCellDetailSum", new CellBindingInfo {ColumnName = "celkova_cena_bez_dph", TextAlignment = TextAlignment.MiddleRight, FormatString = "{0:#,#0.00 €}"}},
			};

			// Each cell is looked up by name, searching nested controls too. Names missing from
			// the layout are skipped, but a control that has the name and is not an XRTableCell
			// makes the cast throw.
			foreach (string key in bindingControls.Keys)
			{
				XRTableCell cell = (XRTableCell) report.FindControl(key, true);
				if (cell != null)
				{
					CellBindingInfo bind = bindingControls[key];
					// The two price cells use "{0:#,#0.00 €}": thousands grouping, two decimals
					// and a trailing euro sign. Under a culture with comma grouping and a period
					// decimal, 1234.5 shows as "1,234.50 €".
					XRBinding textBinding = new XRBinding("Text", dtPolozkyfaktury, bind.ColumnName, bind.FormatString);
					cell.TextAlignment = bind.TextAlignment;
					cell.DataBindings.Add(textBinding);
				}
			}
			
			// With the item table as DataSource, the detail band repeats once per item row.
			report.DataSource = dtPolozkyfaktury;
			
			foreach (DataRow row in dtPolozkyfaktury.Rows)
			{
				// A DBNull value gives an empty string and counts as 0. Other values go through
				// Double.Parse in the current culture, which throws on non-numeric text. For
				// example, 10.5, 4.5 and a null sum to 15.
				totalPrice += row["celkova_cena_bez_dph"].ToString().Equals(string.Empty) ? 0 : Double.Parse(row["celkova_cena_bez_dph"].ToString());
			}
			
			// The fr-FR currency format puts the euro sign after the amount and uses a comma as
			// the decimal mark, so 15 prints as "15,00 €".
			SetReportControlText(report, "tableCellFooterSum", totalPrice.ToString("C2", System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR")));
		}

		/// <summary>
		/// Copies twelve data_subjekt columns into the matching Supplier and Consumer labels,
		/// skipping the block for a null row. The header label is set in every case. Reading a
		/// column name absent from the row throws ArgumentException.
		/// </summary>
		private void ExportERPSkladovaTlacovaZostavaFillHeader(XtraReport report, DataRow consumerRow, DataRow supplierRow, string headerName)
		{
			if (supplierRow != null)
			{
				SetReportControlText(report, "labelSupplierFirm", supplierRow["firma"].ToString());
				SetReportControlText(report, "labelSupplierName", supplierRow["meno"].ToString());
				SetReportControlText(report, "labelSupplierSurname", supplierRow["priezvisko"].ToString());
				SetReportControlText(report, "labelSupplierStreet", supplierRow["ulica"].ToString());
				SetReportControlText(report, "labelSupplierPSC", supplierRow["psc"].ToString());
				SetReportControlText(report, "labelSupplierTown", supplierRow["obec"].ToString());
				SetReportControlText(report, "labelSupplierICO", supplierRow["ico"].ToString());
				SetReportControlText(report, "labelSupplierDIC", supplierRow["dic"].ToString());
				SetReportControlText(report, "labelSupplierICDPH", supplierRow["icdph"].ToString());
				SetReportControlText(report, "labelSupplierTelephone", supplierRow["telefon"].ToString());
				SetReportControlText(report, "labelSupplierEmail", supplierRow["email"].ToString());
				SetReportControlText(report, "labelSupplierWeb", supplierRow["web"].ToString());
			}
			if (consumerRow != null)
			{
				SetReportControlText(report, "labelConsumerFirm", consumerRow["firma"].ToString());
				SetReportControlText(report, "labelConsumerName", consumerRow["meno"].ToString());
				SetReportControlText(report, "labelConsumerSurname", consumerRow["priezvisko"].ToString());
				SetReportControlText(report, "labelConsumerStreet", consumerRow["ulica"].ToString());
				SetReportControlText(report, "labelConsumerPSC", consumerRow["psc"].ToString());
				SetReportControlText(report, "labelConsumerTown", consumerRow["obec"].ToString());
				SetReportControlText(report, "labelConsumerICO", consumerRow["ico"].ToString());
				SetReportControlText(report, "labelConsumerDIC", consumerRow["dic"].ToString());
				SetReportControlText(report, "labelConsumerICDPH", consumerRow["icdph"].ToString());
				SetReportControlText(report, "labelConsumerTelephone", consumerRow["telefon"].ToString());
				SetReportControlText(report, "labelConsumerEmail", consumerRow["email"].ToString());
				SetReportControlText(report, "labelConsumerWeb", consumerRow["web"].ToString());
			}
			SetReportControlText(report, "labelHeaderName", headerName);
		}
		#endregion

		#region ExportERPSkladovyTransfer
		private void ExportERPSkladovyTransferFillReport(XtraReport report)
		{
			// typ_transferu comes from casting polozka_zdroja to boolean: true gives 'Výdaj',
			// false gives 'Príjem'. d2 is another dale row for the same item (fk20) that has fk29
			// set; it leads to the warehouse name in data_sklad. Because d2.validto and s.validto
			// are tested for null, items with no warehouse link are kept, with an empty
			// nazov_skladu. An item linked to two warehouses yields two rows.
			DataTable dtPolozkySkladovehoDokumentu = nsDB.DB.GetDataTableFromSql(string.Format(@"
				SELECT
					CASE WHEN
    					pd.polozka_zdroja::boolean
					THEN
    					'Výdaj'
					ELSE
    					'Príjem'
					END as typ_transferu
					, s.nazov_skladu   
					, pd.*
				FROM
					{0}.dale d1
   					CROSS JOIN {0}.data_polozka_dokladu pd
  					LEFT JOIN {0}.dale d2
    					ON d1.fk20 = d2.fk20 AND d2.fk29 is not null
					LEFT JOIN {0}.data_sklad s
    					ON d2.fk29 = s.id
				WHERE
					true
					and d1.fk14 = @recordid
					and d1.fk20 = pd.id
					and d1.validto is null
					and d2.validto is null
					and pd.validto is null
					and s.validto is null"
				, nsDB.DB.LoginWithQuotes), new NpgsqlParameter("recordid", RecordId));

			string documentNumber = string.Empty;
			string documentValidityDate = string.Empty;
			nsCommon.MDI.MDI.MainGuiThreadSafeExecution(() =>
			{
				// Unlike the first method, this scans AllControls and matches on the ElementId in
				// each control's Tag. A control whose Tag is not a MetaElement would throw here.
				foreach(Control control in AllControls) {
					switch( ((control.Tag as MetaElement).ElementId) )
					{
						// A control with the matching id but of another type is ignored, so the
						// value stays an empty string.
						case (int)nsEnums.MetaComponent.DocumentNumber_TextBox:
							if(control is MetaTextBoxWithLabel) {
								documentNumber = (control as MetaTextBoxWithLabel).Text;
							}
							break;
							
						case (int)nsEnums.MetaComponent.DocumentValidityDate_DatePicker:
							if(control is MetaDateTimePickerWithLabel) {
								documentValidityDate = (control as MetaDateTimePickerWithLabel).Value.Value.ToString("dd.MM.yyyy");
							}
							break;
					}
				}
			});
			
			SetReportControlText(report, "labelDocumentNumber", documentNumber);
			SetReportControlText(report, "labelDateVydaj", documentValidityDate);
			SetReportControlText(report, "labelDatePrint", DateTime.Now.ToString("dd.MM.yyyy"));

			// ***tabulka
			Dictionary<string, CellBindingInfo> bindingControls = new Dictionary<string, CellBindingInfo>
			{
				{"tableCellDetailCode", new CellBindingInfo{ColumnName = "kod"}},
				{"tableCellDetailName", new CellBindingInfo {ColumnName = "nazov_polozky", TextAlignment = TextAlignment.MiddleLeft}},
				{"tableCellDetailAmount", new CellBindingInfo {ColumnName = "mnozstvo", TextAlignment = TextAlignment.MiddleRight}},
				{"tableCellDetailAmountUnit", new CellBindingInfo {ColumnName = "merna_jednotka", TextAlignment = TextAlignment.MiddleCenter}},
				{"tableCellDetailTransferType", new CellBindingInfo {ColumnName = "typ_transferu", TextAlignment = TextAlignment.MiddleLeft}},
				{"tableCellDetailWarehouseName", new CellBindingInfo {ColumnName = "nazov_skladu", TextAlignment = TextAlignment.MiddleLeft}},
			};

			// Same binding loop as in the stock document, now with the transfer-type and warehouse
			// columns and no format strings.
			foreach (string key in bindingControls.Keys)
			{
				XRTableCell cell = (XRTableCell) report.FindControl(key, true);
				if (cell != null)
				{
					CellBindingInfo bind = bindingControls[key];
					XRBinding textBinding = new XRBinding("Text", dtPolozkySkladovehoDokumentu, bind.ColumnName, bind.FormatString);
					cell.TextAlignment = bind.TextAlignment;
					cell.DataBindings.Add(textBinding);
				}
			}
			
			// The detail band repeats per transfer row, and a linked item may appear more than
			// once.
			report.DataSource = dtPolozkySkladovehoDokumentu;
		}
		#endregion
		
		#region Vyhodnotenie Ponuk
		
		private void ERP_VyhodnoteniePonuk(string fileReportLayout, string fileExportPrefix){
			// Height shared by the caption cells, the data cells and the sum row.
			float rowHeight = 30;
			XtraReport report = new XtraReport ();
			// All layout happens inside the ShowProgressBar delegate. Rendering and preview follow
			// after it returns.
			nsCommon.MDI.MDI.ShowProgressBar (() => {
				report.Landscape = true;
				XRBinding textBinding;
				DetailBand detail = new DetailBand ();
				// Bands start at height 0 and take the size of the tables placed in them.
				detail.HeightF = 0;
				report.Margins = new System.Drawing.Printing.Margins (30, 30, 30, 30);
				report.Landscape = true;
				report.Bands.Add (detail);

				PageHeaderBand pageHeader = new PageHeaderBand ();
				pageHeader.HeightF = 0;
				report.Bands.Add (pageHeader);

				ReportFooterBand footerBand = new ReportFooterBand ();
				footerBand.HeightF = 0;
				footerBand.PrintAtBottom = false;
				report.Bands.Add (footerBand);

				XRPageInfo info = new XRPageInfo ();
				pageHeader.Controls.Add (info);
				info.Format = "Strana {0} z {1}";
				// "Strana {0} z {1}" prints the current page and the total page count, 145 units
				// in from the right edge of the page width.
				info.LocationF = new PointF (report.PageWidth - 145, 0);
				info.SizeF = new SizeF (75, 20);
				info.PageInfo = PageInfo.NumberOfTotal;
				
				// Every column of this table becomes one report column. It gets a cell in the data
				// table, the caption table and the sum table.
				DataTable dtbl = ERP_GetAllItemsForProject ();
				var ds = new DataSet ();
				ds.Tables.Add(dtbl);
				XRLabel nowLabel = new XRLabel ();
				nowLabel.LocationF = new PointF (0, 0);
				nowLabel.Font = new Font ("Arial", 14, FontStyle.Bold);
				nowLabel.Text = "Vyhodnotenie dodávateľských ponúk";
				nowLabel.WidthF = 600;
				pageHeader.Controls.Add (nowLabel);
				nowLabel = new XRLabel ();
				nowLabel.LocationF = new PointF (0, 30);
				nowLabel.Font = new Font ("Arial", 12, FontStyle.Regular);
				nowLabel.Text = "Projekt: " + ERP_GetProjectName () + ", deň: " + DateTime.Now.ToString ("dd.MM.yyyy");
				nowLabel.WidthF = 600;
				pageHeader.Controls.Add (nowLabel);

				#region Table on DetailBand
				
				// Despite its name, this table sits in the detail band and its cells are bound to
				// dataset columns. It therefore prints one row per data row. Its width is the page
				// width minus 66, the same as the other two tables.
				XRTable columnHeaderTable = DevExpress.XtraReports.UI.XRTable.CreateTable ( 
					new RectangleF (0, 0, report.PageWidth - 66, 30), 1, 0);
				columnHeaderTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
				columnHeaderTable.WidthF = report.PageWidth -66;
				columnHeaderTable.BorderWidth = 1;
				columnHeaderTable.HeightF = 30;
				detail.Controls.Add(columnHeaderTable);
				columnHeaderTable.BeginInit ();

				// This caption table holds the column names on a gray background. It sits in the
				// page header at y 60, below the two title labels at 0 and 30, so it repeats on
				// every page.
				XRTable table = DevExpress.XtraReports.UI.XRTable.CreateTable (new RectangleF (0, 0, report.PageWidth - 66, 30), 1, 0);
				table.WidthF = report.PageWidth - 66;
				table.Borders = DevExpress.XtraPrinting.BorderSide.All;
				table.BorderWidth = 2;
				table.HeightF = 30;
				table.Location = new Point (0, 60);
				table.Rows.FirstRow.BackColor = Color.LightGray;
				pageHeader.Controls.Add (table);
				table.BeginInit ();
				
				// Placed in the report footer, so the totals print once, after all data rows.
				XRTable sumTable = DevExpress.XtraReports.UI.XRTable.CreateTable (new RectangleF (0, 0, report.PageWidth - 66, 0), 1, 0);
				sumTable.BeginInit ();
				sumTable.WidthF = report.PageWidth - 66;
				sumTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
				sumTable.BorderWidth = 1;
				sumTable.HeightF = rowHeight;
				sumTable.LocationF = new PointF (0, 0);
				sumTable.Rows.FirstRow.BackColor = Color.LightGray;
				sumTable.Rows.FirstRow.Font = 
						new Font (sumTable.Rows.FirstRow
						.Font, FontStyle.Bold);
				footerBand.Controls.Add (sumTable);

				#endregion
				#region Footer - Sumarizer
				DataRow row = dtbl.NewRow();
				foreach (DataColumn col in dtbl.Columns){
					if (col.Ordinal == 0 && col.ColumnName.Contains("Tovar")) continue;
					double sum = 0;
					foreach (DataRow dataRow in dtbl.Rows){
						sum += ConvertValue.ToDouble(dataRow[col]);
					}
					row[col] = sum;
				}
				// The first cell is labelled "Spolu". This overwrites any sum computed for that
				// column.
				row[0] = "Spolu";
				#endregion
				#region Add Cells team
				foreach (DataColumn col in dtbl.Columns)
				{
					// Cells for heading
					if(ds.Tables[dtbl.TableName].Rows.Count > 0)
					{
						// Data cells are created only when there are rows, and each one is bound
						// to its column below. Every data cell gets the same cell_BeforePrint
						// handler with a null argument.
						XRTableCell head = AddCellToRow(columnHeaderTable.Rows.FirstRow, col.ColumnName,rowHeight,
						                                null,TextAlignment.MiddleCenter,null, null, 30);
						head.BeforePrint += new System.Drawing.Printing.PrintEventHandler((sender, e) => cell_BeforePrint(sender, e, null));
						
						textBinding = new XRBinding("Text", ds, col.ColumnName);
						head.DataBindings.Add(textBinding);
					}
					// first row cell
					((XRLabel)AddCellToRow(table.Rows.FirstRow, col.ColumnName,rowHeight,
					                                null,TextAlignment.MiddleCenter,true, null, null)).Multiline = true;
					// last row cell
					((XRLabel) AddCellToFirstRow (sumTable, col.Ordinal == 0 ? row[col].ToString() : row[col].ToString() + " €", rowHeight,
						null, TextAlignment.MiddleCenter, true,null,null)).Multiline = true;
					
				}
				// With no rows, no data cells or DataSource are set, and the report shows only
				// titles, captions and the totals row.
				if(ds.Tables[dtbl.TableName].Rows.Count > 0)
				{
					report.DataSource = ds;
					report.DataMember = dtbl.TableName;
				}
				#endregion
				
				// Closes the BeginInit calls made on each table above.
				columnHeaderTable.EndInit();
				table.EndInit();
				sumTable.EndInit();
			});
			
			// The document must be created before ShowPreview can display the pages.
			report.CreateDocument ();
			report.ShowPreview ();
		}
		#endregion
	}
}
