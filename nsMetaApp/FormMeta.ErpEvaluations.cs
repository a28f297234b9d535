/*
 * Builds two print previews with DevExpress XtraReports. The selection-procedure evaluation builds
 * its whole layout in code inside an MDI.ShowProgressBar delegate. Item rows from
 * ERP_GetAllItemsForVyberoveKonanie are reshaped by ERP_ProccessVyhodnotenieItems into one table.
 * That table drives a column-heading row in the page header, a data-bound detail row and a totals
 * row in the report footer. The project evaluation reads two form fields and hands report filling
 * to ExportERPVyhodnotenieProjektuFillReport. Both methods render and preview only after the
 * delegate returns.
 */
#region Using Directives

using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using nsCommon;
using nsCommon.MDI;
using nsInterfaces;
using nsMetaComponents;
using System.Drawing.Printing;
using System.Drawing;

using DevExpress.XtraReports.UI;

#endregion

namespace nsMetaApp

{
    public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
    {
        /// <summary> Special Print - Vyhodnotenie vyberoveho konania
        /// </summary>

        private void ERP_VyhodnotenieVyberovehoKonania(string fileReportLayout, string fileExportPrefix)
        {
            // One row height is shared by the heading, detail and totals tables so their rows
            // match.
            float rowHeight = 30;
            // The report is declared outside the delegate so the CreateDocument and ShowPreview
            // calls after ShowProgressBar can reach the layout built inside it.
            XtraReport report = new XtraReport();
            MDI.ShowProgressBar(() =>
            {
                report.Landscape = true;

                DetailBand detail = new DetailBand();
                detail.HeightF = 0;
                report.Margins = new System.Drawing.Printing.Margins(30, 30, 30, 30);
                report.Landscape = true;
                report.Bands.Add(detail);

                // Page header
                PageHeaderBand pageHeader = new PageHeaderBand();
                pageHeader.HeightF = 0;
                report.Bands.Add(pageHeader);

                // page numbering
                XRPageInfo pageNumbering = new XRPageInfo();
                pageHeader.Controls.Add(pageNumbering);
                pageNumbering.Format = "Strana {0} z {1}";
                // The label is placed by its left edge, so it starts 145 units before the
                // printable width and runs 75 units toward the right side.
                pageNumbering.LocationF = new PointF(report.PageWidth - 145, 0);
                pageNumbering.SizeF = new SizeF(75, 20);
                // NumberOfTotal fills {0} with the current page and {1} with the page count.
                pageNumbering.PageInfo = PageInfo.NumberOfTotal;

                // Report footer
                ReportFooterBand reportFooter = new ReportFooterBand();
                reportFooter.HeightF = 0;
                reportFooter.PrintAtBottom = false;
                report.Bands.Add(reportFooter);

                // Page footer
                PageFooterBand pageFooter = new PageFooterBand();
                pageFooter.HeightF = 0;
                report.Bands.Add(pageFooter);

                // page footer
                XRPageInfo pageFooterMessage = new XRPageInfo();
                pageFooter.Controls.Add(pageFooterMessage);
                pageFooterMessage.Format = "* takto označené položky sa nezhodujú so žiadnou položkou z výberového konania.";
                pageFooterMessage.LocationF = new PointF(0, 0);
                pageFooterMessage.SizeF = new SizeF(700, 20);
                // With PageInfo.None, no page data is inserted, so the footer prints the format
                // text as a fixed note.
                pageFooterMessage.PageInfo = PageInfo.None;


                // The raw item table is kept alongside the processed one because each detail
                // cell's BeforePrint handler receives it.
                var tblTovarDoklad = ERP_GetAllItemsForVyberoveKonanie();

                var tblSource = ERP_ProccessVyhodnotenieItems(tblTovarDoklad);

                XRLabel xlbl = new XRLabel();
                xlbl.LocationF = new PointF(0, 0);
                xlbl.Font = new Font("Arial", 14, FontStyle.Bold);
                xlbl.Text = "Vyhodnotenie dodávateľských ponúk";
                xlbl.WidthF = 600;
                pageHeader.Controls.Add(xlbl);

                xlbl = new XRLabel();
                xlbl.LocationF = new PointF(0, 30);
                xlbl.Font = new Font("Arial", 12, FontStyle.Regular);
                xlbl.Text = "Výberové konanie: " + ERP_GetDokladCislo() + ", deň: " + DateTime.Now.ToString("dd.MM.yyyy");
                xlbl.WidthF = 600;
                pageHeader.Controls.Add(xlbl);

                // All three tables use the same width, PageWidth minus 66, so their columns line
                // up. Each starts with one row and no cells, and cells are appended per column
                // below.
                var xrTableHeader = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, rowHeight), 1, 0);
                xrTableHeader.Borders = BorderSide.Top | BorderSide.Bottom | BorderSide.Right | BorderSide.Left;
                xrTableHeader.WidthF = report.PageWidth - 66;
                xrTableHeader.BorderWidth = 1;
                xrTableHeader.HeightF = 30;
                detail.Controls.Add(xrTableHeader);
                // Each BeginInit is paired with an EndInit after all cells are added.
                xrTableHeader.BeginInit();


                var xrtHlavicka = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, rowHeight), 1, 0);
                xrtHlavicka.WidthF = report.PageWidth - 66;
                xrtHlavicka.Borders = BorderSide.Top | BorderSide.Bottom | BorderSide.Right | BorderSide.Left;
                xrtHlavicka.BorderWidth = 2;
                xrtHlavicka.HeightF = rowHeight;
                xrtHlavicka.Location = new Point(0, 60);
                xrtHlavicka.Rows.FirstRow.BackColor = System.Drawing.Color.LightGray;
                pageHeader.Controls.Add(xrtHlavicka);
                xrtHlavicka.BeginInit();

                var xrtFooter = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, 0), 1, 0);
                xrtFooter.BeginInit();
                xrtFooter.WidthF = report.PageWidth - 66;
                xrtFooter.Borders = BorderSide.Top | BorderSide.Bottom | BorderSide.Right | BorderSide.Left;
                xrtFooter.BorderWidth = 1;
                xrtFooter.HeightF = rowHeight;
                xrtFooter.LocationF = new PointF(0, 0);
                xrtFooter.Rows.FirstRow.BackColor = Color.LightGray;
                xrtFooter.Rows.FirstRow.Font = new Font(xrtFooter.Rows.FirstRow.Font, FontStyle.Bold);
                reportFooter.Controls.Add(xrtFooter);

                // The totals row takes tblSource's schema but is never added to the table. It only
                // supplies the footer texts.
                DataRow drTotals = tblSource.NewRow();

                foreach (DataColumn c in tblSource.Columns)
                {
                    // A first column named with Tovar is skipped. Every other column is summed
                    // over all rows. For example, values 10 and 5.5 give 15.5, shown as "15.5 €".
                    // With no rows, each sum is 0.
                    if (c.Ordinal == 0 && c.ColumnName.Contains("Tovar"))
                        continue;

                    double sum = 0;
                    foreach (DataRow r in tblSource.Rows)
                    {
                        sum += ConvertValue.ToDouble(r[c]);
                    }

                    drTotals[c] = sum;
                }

                // This overwrites column 0 in every case, including when it was summed because its
                // name lacked Tovar.
                drTotals[0] = "Spolu";

                foreach (DataColumn c in tblSource.Columns)
                {
                    // Detail cells are created only when data exists. Heading and totals cells are
                    // added for every column regardless.
                    if (tblSource.Rows.Count > 0)
                    {
                        var xrTableCell = AddCellToRow(xrTableHeader.Rows[0], c.ColumnName, rowHeight, null, TextAlignment.MiddleCenter, null, null, 30f);

                        //Event
                        xrTableCell.BeforePrint += (sender, e) => { cell_BeforePrint(sender, e, tblTovarDoklad); };

                        // The binding uses the column name, and the report's DataSource set below
                        // repeats this row once per tblSource row.
                        XRBinding b = new XRBinding("Text", tblSource, c.ColumnName);
                        xrTableCell.DataBindings.Add(b);
                    }
                    ((XRLabel)AddCellToRow(xrtHlavicka.Rows[0], c.ColumnName, rowHeight, bMultiline: true)).Multiline = true;
                    // Column 0 shows the label, and every other column gets a euro suffix.
                    AddCellToFirstRow(xrtFooter, c.Ordinal == 0 ? drTotals[c].ToString() : drTotals[c].ToString() + " €", rowHeight, bMultiline: true).Multiline = true;
                }


                if (tblSource.Rows.Count > 0)
                {
                    report.DataSource = tblSource;
                    report.DataMember = tblSource.TableName;
                }
                xrTableHeader.EndInit();
                xrtHlavicka.EndInit();
                xrtFooter.EndInit();
            });

            report.CreateDocument();
            report.ShowPreview();
        }



        /// <summary> Special Print - Vyhodnotenie projektu
        /// </summary>

        private void ERP_VyhodnotenieProjektu(string fileReportLayout, string fileExportPrefix)
        {
            XtraReport report = new XtraReport();
            MDI.ShowProgressBar(() =>
            {
                // The text of two form elements, looked up by numeric id, is passed with RecordId
                // to the fill method.
                string projectNumber = GetGuiElementByElementId<MetaTextBoxWithLabel>(1819).Text;
                string projectName = GetGuiElementByElementId<MetaTextBoxWithLabel>(1256).Text;
                ExportERPVyhodnotenieProjektuFillReport(report, RecordId, projectNumber, projectName);
            });

            report.CreateDocument();
            report.ShowPreview();
        }
    }
}
