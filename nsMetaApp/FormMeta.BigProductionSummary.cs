/*
 * Builds a monthly production summary report in code and opens it in a print preview. The delegate
 * handed to MDI.ShowProgressBar builds everything: a zero-height detail band, a page header band
 * holding a one-row grey header table, and a one-row content table whose cells are bound to
 * columns of the table returned by Big_GetTableProductionSummary. ShowPreview is then called on
 * the same report object that the delegate filled in. Any exception is replaced by a new one that
 * carries only the caught message.
 */
using System;
using System.Windows.Forms;

using System.Drawing.Printing;

using nsCommon;
using nsCommon.MDI;
using nsDB;

using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Drawing;

namespace nsMetaApp
{
	public partial class FormMeta : FormBasicMeta
	{
		void Big_ExportMesacnySumarProdukcia(string fileReportLayout, string fileExportPrefix)
		{
			try
			{
				// Created outside the delegate so the report built inside it is still in scope for
				// ShowPreview afterwards.
				XtraReport report = new XtraReport();

				MDI.ShowProgressBar
				(
					new MethodInvoker
					(
						delegate ()
						{
							float rowHeight = 30;

							#region Vytvorenie sekcie DetailBand
						    // The detail band prints once for each record of report.DataSource, so
						    // the bound content row repeats for each row of reportTable.
						    DetailBand detailBand = new DetailBand();
							detailBand.HeightF = 0;

							report.Margins = new Margins(30, 30, 30, 30);
							report.Landscape = false;

							report.Bands.Add(detailBand);
							#endregion

						    #region Vytvorenie sekcie PageHeaderBand 

						    // A page header band prints at the top of every page, so the column
						    // titles repeat on each page.
						    PageHeaderBand pageHeaderBand = new PageHeaderBand();
						    pageHeaderBand.HeightF = rowHeight;
						    pageHeaderBand.Padding = new PaddingInfo(0, 0, 0, 0);

						    report.Bands.Add(pageHeaderBand);
						    #endregion

						    // This table must contain the columns rok, mesiac, tovar_id,
						    // nazov_tovaru, objednane, spravene and odpad, because the bindings
						    // below name them.
						    var reportTable = Big_GetTableProductionSummary();

						    // Width is PageWidth minus 66, which is 6 units narrower than the
						    // space between the two 30-unit margins. For example, a PageWidth of
						    // 850 gives tables 784 wide within a printable 790.
						    var headerTable = XRTable.CreateTable(new RectangleF(0f, 0f, report.PageWidth - 66, 30f), 1, 0);
						    headerTable.WidthF = report.PageWidth - 66;
						    headerTable.Borders = BorderSide.All;
						    headerTable.BorderWidth = 2;
						    headerTable.HeightF = rowHeight;
						    headerTable.Rows.FirstRow.BackColor = Color.LightGray;

						    pageHeaderBand.Controls.Add(headerTable);

						    // Cells are added between BeginInit and EndInit so the table lays out
						    // its columns once, after all of them exist.
						    headerTable.BeginInit();

						    var contentTable = XRTable.CreateTable(new RectangleF(0f, 0f, report.PageWidth - 66, 30f), 1, 0);
						    contentTable.Borders = BorderSide.All;
						    contentTable.WidthF = report.PageWidth - 66;
						    contentTable.BorderWidth = 1;
						    contentTable.HeightF = rowHeight;

						    detailBand.Controls.Add(contentTable);

						    contentTable.BeginInit();

						    #region vypocet spolu za rok, mesiac, pre vsetky spravene faktury

						    // Header cells are added in the same order as the bound content cells
						    // so each title sits above its column.
						    AddCellToRow(headerTable.Rows.FirstRow,
                                            "Rok", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    AddCellToRow(headerTable.Rows.FirstRow,
                                            "Mesiac", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    AddCellToRow(headerTable.Rows.FirstRow,
						                    "Tovar ID", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    AddCellToRow(headerTable.Rows.FirstRow,
						                    "Tovar Nazov", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    AddCellToRow(headerTable.Rows.FirstRow,
						                    "Objednane", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    AddCellToRow(headerTable.Rows.FirstRow,
						                    "Spravene", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    AddCellToRow(headerTable.Rows.FirstRow,
						                    "Odpad", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);

						    // The literal text is only a placeholder, because the binding on Text
						    // replaces it with the rok value of each record.
						    var cellRok = AddCellToRow(contentTable.Rows.FirstRow,
						        "Rok", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    var binding = new XRBinding("Text", reportTable, "rok");
						    cellRok.DataBindings.Add(binding);

						    var cellMesiac = AddCellToRow(contentTable.Rows.FirstRow,
						        "Mesiac", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    binding = new XRBinding("Text", reportTable, "mesiac");
						    cellMesiac.DataBindings.Add(binding);

						    var cellTovarId = AddCellToRow(contentTable.Rows.FirstRow,
						        "Tovar ID", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    binding = new XRBinding("Text", reportTable, "tovar_id");
						    cellTovarId.DataBindings.Add(binding);

						    var cellTovarNazov = AddCellToRow(contentTable.Rows.FirstRow,
						        "Tovar Nazov", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    binding = new XRBinding("Text", reportTable, "nazov_tovaru");
						    cellTovarNazov.DataBindings.Add(binding);

						    var cellObjednane = AddCellToRow(contentTable.Rows.FirstRow,
						        "objednane", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    binding = new XRBinding("Text", reportTable, "objednane");
						    cellObjednane.DataBindings.Add(binding);

						    var cellSpravene = AddCellToRow(contentTable.Rows.FirstRow,
						        "spravene", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    binding = new XRBinding("Text", reportTable, "spravene");
						    cellSpravene.DataBindings.Add(binding);
						    
						    var cellOdpad = AddCellToRow(contentTable.Rows.FirstRow,
						        "odpad", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    binding = new XRBinding("Text", reportTable, "odpad");
						    cellOdpad.DataBindings.Add(binding);

						    // DataMember is set to the table's own name so the bindings resolve
						    // against that table.
						    report.DataSource = reportTable;
                            report.DataMember = reportTable.TableName;
						    
						    #endregion

						    headerTable.EndInit();
						    contentTable.EndInit();

						    // Generates the pages inside the delegate, so the preview opened
						    // afterwards shows a finished document.
						    report.CreateDocument();
						}));

				report.ShowPreview();
			}
			catch (Exception exc)
			{
				// Only the caught message is carried over, so the original exception type and
				// stack trace are not kept.
				throw new Exception("Chyba pri exporte plánu výroby." + "\n\n" + exc.Message);
			}
		}
	}
}
