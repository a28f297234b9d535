/*
 * Builds and previews a printable purchase order for the current record with DevExpress
 * XtraReports. Objednavky_TlacovaZostava reads the order's line items, their totals and the
 * supplier's own company row through the three query helpers below. It takes the order number,
 * date, customer and deposit from the form's GUI elements. The header band holds the supplier
 * block on the left, the customer block from x = 350 and a column caption table, the detail band
 * repeats one bound row per item, and the report footer shows the sum row. The three tables share
 * the column order of the item query, so their cells line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using nsDB;
using nsMetaObjects;
using nsMetaComponents;
using nsCommon;
using nsConstants;

using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using nsAppObjects;
using nsMDI = nsCommon.MDI.MDI;


namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, nsInterfaces.IMetaForm, nsInterfaces.IForm
    {
        
        /// <summary>
        /// Everything except export naming and preview happens inside the progress-bar delegate,
        /// which fills the captured locals declared here; cisloObjednavky is read again after
        /// ShowProgressBar to name the exported file.
        /// </summary>
        private void Objednavky_TlacovaZostava(string fileReportLayout, string fileExportPrefix)
        {
            DataTable tovaryVObjednavkeTbl = null;
            DataTable tovaryVObjednavkeTblSum = null;
            DataRow companyInfoRow = null;
            XtraReport report = new XtraReport();
            double cisloObjednavky = 0;
            
            // Maps the item query's column names to Slovak caption texts for the header table; the
            // dictionary indexer throws KeyNotFoundException for any item column not listed here.
            var columnMap = new Dictionary<string, string>() 
                { 
                    { "tovar", "Názov tovaru" }, { "mnozstvo", "Množstvo" }, { "cena", "Cena" }, { "celkova_cena", "Celková cena" }
                };

            nsMDI.ShowProgressBar(() =>
            {
                tovaryVObjednavkeTbl = Objednavky_GetTableTovaryVObjednavke(this.RecordId);
                tovaryVObjednavkeTblSum = Objednavky_GetTableTovaryVObjednavkeSum(this.RecordId);
                // Only the first row of data_moja_firma is used, and the indexer expects at least
                // one row to exist.
                companyInfoRow = Objednavky_GetCompanyInfoTable(DB.LoginWithQuotes).Rows[0];

                report.Margins = new System.Drawing.Printing.Margins(30, 30, 30, 30);
                // .Value.Value throws InvalidOperationException when the order-number box is
                // empty. The same applies to the date box below.
                cisloObjednavky = GetGuiElementByElementId<nsMetaComponents.MetaNumberBoxWithLabel>((ushort) MyConstants.Element.DataObjednavky_CisloObjednavky).Value.Value;
                PageHeaderBand headerBand = AddHeaderToReport(report);
                AddPageInfoToPageHeader(report, headerBand);
                // The caption joins the number as a double, so order 15 reads "Objednávka č. 15".
                AddReportsCaption(report, headerBand, "Objednávka č. " + cisloObjednavky).Font = new Font("Arial", 18, FontStyle.Bold);

                XRLabel xlblLeftTableCouncilNumber = new XRLabel();
                xlblLeftTableCouncilNumber.Text = "Dátum:";
                xlblLeftTableCouncilNumber.WidthF = 50;
                xlblLeftTableCouncilNumber.LocationF = new PointF(0f, 30f);
                xlblLeftTableCouncilNumber.Font = new Font(xlblLeftTableCouncilNumber.Font, FontStyle.Bold);
                headerBand.Controls.Add(xlblLeftTableCouncilNumber);

                XRLabel xlblLeftTableCouncilDate = new XRLabel();
                xlblLeftTableCouncilDate.Text = GetGuiElementByElementId<nsMetaComponents.MetaDateTimePickerWithLabel>((ushort) MyConstants.Element.DataObjednavky_DatumVkladania).Value.Value.ToString("dd.MM.yyyy");
                // The date value sits right after its 50-wide caption, at x = 0 + 50 and the same
                // y = 30.
                xlblLeftTableCouncilDate.LocationF = new PointF(xlblLeftTableCouncilNumber.LocationF.X + xlblLeftTableCouncilNumber.WidthF, xlblLeftTableCouncilNumber.LocationF.Y);
                headerBand.Controls.Add(xlblLeftTableCouncilDate);


                XRLabel xlblCompany = new XRLabel();
                xlblCompany.LocationF = new PointF(0f, 75f);
                xlblCompany.Text = "Dodávateľ:";
                xlblCompany.Font = new Font(xlblCompany.Font, FontStyle.Bold);
                headerBand.Controls.Add(xlblCompany);

                XRLabel xlblCompanyInfo = new XRLabel();
                // Each supplier label is stacked under the previous one by adding that label's y
                // and height, so the blocks follow each other without fixed offsets.
                xlblCompanyInfo.LocationF = new PointF(xlblCompany.LocationF.X, xlblCompany.LocationF.Y + xlblCompany.HeightF);
                xlblCompanyInfo.Text = companyInfoRow["nazov"] + Environment.NewLine + companyInfoRow["ulica"] + Environment.NewLine + companyInfoRow["obec"] + " " + companyInfoRow["psc"];
                xlblCompanyInfo.Multiline = true;
                xlblCompanyInfo.WidthF = 150;
                headerBand.Controls.Add(xlblCompanyInfo);
                
                XRLabel xlblCompanyInfo2 = new XRLabel();
                xlblCompanyInfo2.LocationF = new PointF(xlblCompanyInfo.LocationF.X, xlblCompanyInfo.LocationF.Y + xlblCompanyInfo.HeightF);
                xlblCompanyInfo2.Text = "IČO: " + companyInfoRow["ico"] + Environment.NewLine + "DIČ: " + companyInfoRow["dic"] + Environment.NewLine + "IČ DPH: " + companyInfoRow["icdph"];
                xlblCompanyInfo2.WidthF = 150;
                xlblCompanyInfo2.Multiline = true;
                headerBand.Controls.Add(xlblCompanyInfo2);


                XRPictureBox xlblPictureBox = new XRPictureBox();
                xlblPictureBox.Image = Objednavky_GetCompanyLogo(DB.LoginWithQuotes);
                xlblPictureBox.SizeF = new SizeF(100, 80);
                // The logo goes to the right of the 150-wide address block (x = 150) and 12 units
                // above its top, scaled with Squeeze to fit 100 by 80.
                xlblPictureBox.LocationF = new PointF(xlblCompanyInfo.LocationF.X + xlblCompanyInfo.WidthF, xlblCompanyInfo.LocationF.Y - 12);
                xlblPictureBox.Sizing = ImageSizeMode.Squeeze;
                headerBand.Controls.Add(xlblPictureBox);


                XRLabel xrlblRightTable = new XRLabel();
                xrlblRightTable.Text = "Odberateľ:";
                xrlblRightTable.Font = new Font(xrlblRightTable.Font, FontStyle.Bold);
                xrlblRightTable.LocationF = new PointF(350, xlblCompany.LocationF.Y);
                headerBand.Controls.Add(xrlblRightTable);

                XRLabel xlblRightTableCompany = new XRLabel();
                xlblRightTableCompany.Text = GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_Odberatel).Text.Trim();
                xlblRightTableCompany.LocationF = new PointF(xrlblRightTable.LocationF.X, xrlblRightTable.LocationF.Y + xrlblRightTable.HeightF);
                xlblRightTableCompany.WidthF = 250;
                xlblRightTableCompany.HeightF = 10;
                headerBand.Controls.Add(xlblRightTableCompany);

                XRLabel xlblRightTableName = new XRLabel();
                xlblRightTableName.Text = 
                    GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort) MyConstants.Element.DataObjednavky_ContactNazov).Text.Trim() + " " +
                    GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_ContactPriezvisko).Text.Trim();
                xlblRightTableName.LocationF = new PointF(xlblRightTableCompany.LocationF.X, xlblRightTableCompany.LocationF.Y + xlblRightTableCompany.HeightF);
                xlblRightTableName.WidthF = 250;
                xlblRightTableName.HeightF = 10;
                headerBand.Controls.Add(xlblRightTableName);

                var list = new List<string>()
                { 
                    GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_Ulica).Text.Trim(), 
                    GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_Mesto).Text.Trim(), 
                    GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_Psc).Text.Trim()
                };

                // Empty parts are dropped before joining, so street "Hlavná 1", an empty city and
                // postcode "81101" give "Hlavná 1, 81101" with no doubled comma.
                string odberatel = String.Join(", ", list.Where(x => !string.IsNullOrEmpty(x))); 

                XRLabel xlblRightTableCompany2 = new XRLabel();
                xlblRightTableCompany2.Text = "Adresa:";
                xlblRightTableCompany2.LocationF = new PointF(xlblRightTableName.LocationF.X, xlblRightTableName.LocationF.Y + xlblRightTableName.HeightF);
                xlblRightTableCompany2.WidthF = 60;
                xlblRightTableCompany2.HeightF = 10;
                headerBand.Controls.Add(xlblRightTableCompany2);

                XRLabel xlblRightTableCompany3 = new XRLabel();
                xlblRightTableCompany3.Text = odberatel;
                xlblRightTableCompany3.LocationF = new PointF(xlblRightTableCompany2.LocationF.X + xlblRightTableCompany2.WidthF, xlblRightTableCompany2.LocationF.Y);
                xlblRightTableCompany3.WidthF = 250;
                xlblRightTableCompany3.HeightF = 10;
                headerBand.Controls.Add(xlblRightTableCompany3);


                string telefon = string.Empty;
                XRLabel xlblRightTableCouncil3 = null;
                if (!string.IsNullOrEmpty(telefon))
                {
                    XRLabel xlblRightTableCouncil6 = new XRLabel();
                    xlblRightTableCouncil6.Text = "Telefón:";
                    xlblRightTableCouncil6.LocationF = new PointF(xlblRightTableCompany2.LocationF.X, xlblRightTableCompany3.LocationF.Y + xlblRightTableCompany3.HeightF);
                    xlblRightTableCouncil6.WidthF = 60;
                    xlblRightTableCouncil6.HeightF = 10;
                    headerBand.Controls.Add(xlblRightTableCouncil6);

                    xlblRightTableCouncil3 = new XRLabel();
                    xlblRightTableCouncil3.Text = telefon;
                    xlblRightTableCouncil3.LocationF = new PointF(xlblRightTableCouncil6.LocationF.X + xlblRightTableCouncil6.WidthF, xlblRightTableCouncil6.LocationF.Y);
                    xlblRightTableCouncil3.WidthF = 250;
                    xlblRightTableCouncil3.HeightF = 10;
                    headerBand.Controls.Add(xlblRightTableCouncil3);
                }

                XRLabel xlblRightTableCouncil7 = new XRLabel();
                xlblRightTableCouncil7.Text = "IČO:";
                xlblRightTableCouncil7.WidthF = 60;
                xlblRightTableCouncil7.HeightF = 10;
                // The IČO row goes under the phone row when a phone is shown, and otherwise
                // directly under the address row; the IČO, DIČ and IČ DPH rows then stack from
                // there.
                if (!string.IsNullOrEmpty(telefon)) {
                    xlblRightTableCouncil7.LocationF = new PointF(xrlblRightTable.LocationF.X, xlblRightTableCouncil3.LocationF.Y + xlblRightTableCouncil3.HeightF);
                } else {
                    xlblRightTableCouncil7.LocationF = new PointF(xrlblRightTable.LocationF.X, xlblRightTableCompany3.LocationF.Y + xlblRightTableCompany3.HeightF);
                }
                headerBand.Controls.Add(xlblRightTableCouncil7);
                XRLabel xlblRightTableCouncil8 = new XRLabel();
                xlblRightTableCouncil8.Text = GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_Ico).Text;
                xlblRightTableCouncil8.WidthF = 100;
                xlblRightTableCouncil8.HeightF = 10;
                xlblRightTableCouncil8.LocationF = new PointF(xlblRightTableCouncil7.LocationF.X + xlblRightTableCouncil7.WidthF, xlblRightTableCouncil7.LocationF.Y);
                headerBand.Controls.Add(xlblRightTableCouncil8);

                XRLabel xlblRightTableCouncil9 = new XRLabel();
                xlblRightTableCouncil9.Text = "DIČ:";
                xlblRightTableCouncil9.WidthF = 60;
                xlblRightTableCouncil9.HeightF = 10;
                xlblRightTableCouncil9.LocationF = new PointF(xrlblRightTable.LocationF.X, xlblRightTableCouncil7.LocationF.Y + xlblRightTableCouncil7.HeightF);
                headerBand.Controls.Add(xlblRightTableCouncil9);
                XRLabel xlblRightTableCouncil10 = new XRLabel();
                xlblRightTableCouncil10.Text = GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_Dic).Text;
                xlblRightTableCouncil10.WidthF = 100;
                xlblRightTableCouncil10.HeightF = 10;
                xlblRightTableCouncil10.LocationF = new PointF(xlblRightTableCouncil9.LocationF.X + xlblRightTableCouncil9.WidthF, xlblRightTableCouncil9.LocationF.Y);
                headerBand.Controls.Add(xlblRightTableCouncil10);

                XRLabel xlblRightTableCouncil11 = new XRLabel();
                xlblRightTableCouncil11.Text = "IČ DPH:";
                xlblRightTableCouncil11.WidthF = 60;
                xlblRightTableCouncil11.HeightF = 10;
                xlblRightTableCouncil11.LocationF = new PointF(xrlblRightTable.LocationF.X, xlblRightTableCouncil9.LocationF.Y + xlblRightTableCouncil9.HeightF);
                headerBand.Controls.Add(xlblRightTableCouncil11);
                XRLabel xlblRightTableCouncil12 = new XRLabel();
                xlblRightTableCouncil12.Text = GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_IcDph).Text;
                xlblRightTableCouncil12.WidthF = 100;
                xlblRightTableCouncil12.HeightF = 10;
                xlblRightTableCouncil12.LocationF = new PointF(xlblRightTableCouncil11.LocationF.X + xlblRightTableCouncil11.WidthF, xlblRightTableCouncil11.LocationF.Y);
                headerBand.Controls.Add(xlblRightTableCouncil12);

                // GetValueOrDefault turns an empty deposit box into 0, which prints as "Uhradená
                // záloha:  0 €".
                var uhradenaZaloha = GetGuiElementByElementId<MetaCurrencyBoxWithLabel>((ushort)MyConstants.Element.DataObjednavky_UhradenaZaloha).Value.GetValueOrDefault();
                XRLabel xlblResult = new XRLabel();
                // In this custom format the spaces are literal characters between digit groups, so
                // groups the value doesn't fill leave leading spaces; Trim removes them, so 1234.5
                // gives "1 234" followed by the culture's decimal separator, then "5 €".
                xlblResult.Text = "Uhradená záloha:  " + ConvertValue.ToDouble(uhradenaZaloha).ToString("### ### ### ##0.## €").Trim();
                xlblResult.LocationF = new PointF(xrlblRightTable.LocationF.X, xlblRightTableCouncil12.LocationF.Y + xlblRightTableCouncil12.HeightF + 20);
                xlblResult.Font = new Font(xlblResult.Font, FontStyle.Bold);
                xlblResult.WidthF = 200;
                headerBand.Controls.Add(xlblResult);
                
                var detailBand = AddDetailBandToReport(report);
                // tableTop sits in the header band and tableCenter in the detail band; they get
                // matching cells per column so the caption row lines up over the repeated item
                // rows.
                var tableTop = AddTableToHeader(report, headerBand);
                var tableCenter = AddTableToReportDetail(report, detailBand);

                // Cells are added between BeginInit and EndInit, so the tables settle their cell
                // widths once at EndInit instead of after every added cell.
                tableTop.BeginInit();
                tableCenter.BeginInit();

                tableTop.Font = new Font(tableTop.Font, FontStyle.Bold);

                // One caption cell and one bound detail cell are made per item-table column, in
                // column order; that order also decides where the footer's sum cells fall.
                foreach (DataColumn col in tovaryVObjednavkeTbl.Columns)
                {
                    var cellTop = AddCellToFirstRow(tableTop, columnMap[col.ColumnName], 30, default(PaddingInfo?), TextAlignment.MiddleCenter);
                    var cellCenter = new XRTableCell();
                    cellCenter.TextAlignment = TextAlignment.MiddleCenter;
                    
                    // The binding ties each detail cell's Text to a column of the item table; with
                    // report.DataSource set to the same table, the detail band prints once per
                    // item row.
                    XRBinding nBndCenter = new XRBinding("Text", tovaryVObjednavkeTbl, col.ColumnName);

                    // Matches both cena and celkova_cena, so a price of 1234.5 prints as "1,234.50
                    // €" with the culture's group and decimal separators.
                    if (col.ColumnName.Contains("cena"))
                    {
                        nBndCenter.FormatString = "{0:#,#0.00 €}"; 
                    }

                    // The item name column is fixed at 250 wide and left aligned, and the caption
                    // cell copies that width so the two columns stay aligned.
                    if (col.ColumnName.Contains("tovar"))
                    {
                        cellCenter.WidthF = 250;
                        cellCenter.TextAlignment = TextAlignment.MiddleLeft;
                        cellCenter.Padding = new PaddingInfo(4, 4, 4, 4);
                        cellTop.WidthF = cellCenter.WidthF;
                    }

                    cellCenter.DataBindings.Add(nBndCenter);
                    tableCenter.Rows.FirstRow.Cells.Add(cellCenter);
                }
                // Places the caption table at y = 200, below the stacked supplier and customer
                // labels.
                tableTop.LocationF = new PointF(0, 200);

                tableTop.EndInit();
                tableCenter.EndInit();


                //// Sumar
                ReportFooterBand footerBand = new ReportFooterBand();
                // The footer band holds only the sum table, which starts at its top-left corner.
                footerBand.HeightF = 0;
                report.Bands.Add(footerBand);

                // One row with no cells yet; the sum cells are added below, one per column of the
                // sum query.
                XRTable tableBottom = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, 30), 1, 0);
                tableBottom.WidthF = report.PageWidth - 66;
                tableBottom.Borders = (BorderSide.All);
                tableBottom.BorderWidth = 2;
                tableBottom.HeightF = 30;
                tableBottom.Location = new Point(0, 0);
                tableBottom.Rows.FirstRow.BackColor = Color.LightGray;

                footerBand.Controls.Add(tableBottom);
                tableBottom.BeginInit();
                tableBottom.Font = new Font(tableBottom.Font, FontStyle.Bold);

                // An aggregate query without GROUP BY returns one row even when the order has no
                // items, in which case the sums are NULL and print as blanks.
                if (tovaryVObjednavkeTblSum.Rows.Count > 0)
                {
                    foreach (DataColumn col in tovaryVObjednavkeTblSum.Columns)
                    {
                        // The sum query's column order matches the item query's (name, quantity,
                        // price, total), so each sum cell falls under its column; its cena is an
                        // empty string, so the price cell stays blank.
                        var cellBottom = AddCellToFirstRow(tableBottom, tovaryVObjednavkeTblSum.Rows[0][col].ToString(), 30, default(PaddingInfo?), TextAlignment.MiddleCenter);

                        if (col.ColumnName.Contains("celkova_cena"))
                        {
                            // DBNull.ToString() yields an empty string, so a NULL total leaves the
                            // cell blank instead of reaching ConvertValue.
                            cellBottom.Text = tovaryVObjednavkeTblSum.Rows[0][col].ToString() == string.Empty ? string.Empty : ConvertValue.ToDouble(tovaryVObjednavkeTblSum.Rows[0][col]).ToString("### ### ### ###.## €").Trim();
                        }
                        if (col.ColumnName.Contains("tovar"))
                        {
                            // Keeps the "Spolu" cell as wide as the name column above it so the
                            // totals sit under their columns.
                            cellBottom.WidthF = 250;
                        }
                    }
                }

                tableBottom.EndInit();


                // Setting the data source here, after all bindings exist, makes the detail band
                // iterate over the item rows.
                report.DataSource = tovaryVObjednavkeTbl;

            });

            // For example, prefix "Objednavka_" and order 15 give the default export name
            // "Objednavka_15".
            report.ExportOptions.PrintPreview.DefaultFileName = fileExportPrefix + cisloObjednavky;
            // CreateDocument renders the pages from the bands and data source set up above, and
            // ShowPreview then opens them for printing or export.
            report.CreateDocument();
            report.ShowPreview(); 
        }


        /// <summary>
        /// Returns the current line items of one order, with columns tovar, mnozstvo, cena and
        /// celkova_cena, which must all be keys of columnMap. Rows of dale link the order (fk6) to
        /// each item (fk5), and rows with validto set are left out on both sides. A missing price
        /// becomes 0.0, so it prints as 0.00 €.
        /// </summary>
        private System.Data.DataTable Objednavky_GetTableTovaryVObjednavke(int objednavkaId)
        {
            return nsDB.DB.GetDataTableFromSql(
                String.Format(@"
                SELECT 
                      tvo.tovar
                    , tvo.mnozstvo
                    , coalesce(tvo.cena, 0.0) cena
                    , tvo.celkova_cena
                FROM

                      {0}.dale d1
                    , {0}.data_tovar_v_objednavke tvo
                WHERE true
                  and d1.fk6 = {1}
                  and d1.fk5 = tvo.id
                  and d1.validto is null
                  and tvo.validto is null"  
                , nsDB.DB.LoginWithQuotes, objednavkaId)); 
        }


        /// <summary>
        /// Returns one summary row over the same join and filters as the item query. The literal
        /// "Spolu" fills the name column and an empty cena keeps the price column blank.
        /// sum_celkova_cena still contains "celkova_cena", so the footer formats it as money.
        /// </summary>
        private System.Data.DataTable Objednavky_GetTableTovaryVObjednavkeSum(int objednavkaId)
        {
            return nsDB.DB.GetDataTableFromSql(
                String.Format(@"
                SELECT 
	                  'Spolu' tovar
	                , sum(tvo.mnozstvo) sum_mnozstvo
	                , '' cena
                    , sum(tvo.celkova_cena) sum_celkova_cena
                FROM 
	                  {0}.dale d1
                    , {0}.data_tovar_v_objednavke tvo
                WHERE true
                  and d1.fk6 = {1}
                  and d1.fk5 = tvo.id
                  and d1.validto is null
                  and tvo.validto is null
            ", nsDB.DB.LoginWithQuotes, objednavkaId));
        }
       

        /// <summary>
        /// Reads every column of data_moja_firma in the given schema; the caller expects nazov,
        /// ulica, obec, psc, ico, dic and icdph, and uses only the first row.
        /// </summary>
        private System.Data.DataTable Objednavky_GetCompanyInfoTable(string schemaName)
        {
            return nsDB.DB.GetDataTableFromSql(String.Format(@"
                SELECT * FROM {0}.data_moja_firma;", schemaName));
        }
    }
}
