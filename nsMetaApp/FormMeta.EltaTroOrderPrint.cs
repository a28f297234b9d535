/*
 * Builds and shows a print preview of one order. It reads the order's goods lines and their totals
 * from the database, and takes supplier, customer, date, logo and deposit values from the form's
 * GUI elements. These are laid out in an XtraReport with three parts: absolutely positioned header
 * labels, a detail table bound to the goods rows, and a one-row footer with the totals. All report
 * building runs inside the progress-bar action. Setting the default file name, creating the
 * document and showing the preview happen after that call returns. The two query methods share the
 * same join and filters and differ only in aggregation, which keeps the detail and footer columns
 * in the same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using nsCommon;
using nsCommon.MDI;
using nsDB;
using nsInterfaces;
using nsMetaComponents;
using nsMetaObjects;
using System.Windows;                         
using System.Net.Mail;
using DevExpress.XtraReports.Parameters;
using nsAppObjects;
using nsComponents;
using nsEmailServices;
using nsEnums;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Native;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm
    {
        /// <summary>
        /// Builds the whole report in a local XtraReport. The order number is the only value
        /// computed inside the progress-bar action that is read after it.
        /// </summary>
        private void EltaTro_TlacovaZostava(string fileReportLayout, string fileExportPrefix)
        {
            // These tables are only assigned and read inside the progress-bar lambda. Declaring
            // them here just lets the lambda capture them.
            DataTable tovaryVObjednavkeTbl;
            DataTable tovaryVObjednavkeTblSum;
            var report = new XtraReport();
            // Starts at 0.0, so if the lambda never assigns it, the default export name ends in
            // "0".
            var cisloObjednavky = 0.0;
            // Maps SQL column names to header captions. Every column returned by
            // EltaTro_GetTableTovaryVObjednavke must have a key here, or the indexer throws
            // KeyNotFoundException while the header is being built.
            var columnMap = new Dictionary<string, string>()
            {
                { "tovar", "Názov tovaru" },
                { "mnozstvo", "Množstvo" },
                { "cena", "Cena" },
                { "celkova_cena", "Celková cena" },
            };
            MDI.ShowProgressBar(() =>
            {
                // Both queries filter on the current RecordId. The detail query feeds the bound
                // rows and column headers, and the sum query feeds the footer row.
                tovaryVObjednavkeTbl = EltaTro_GetTableTovaryVObjednavke(RecordId);
                tovaryVObjednavkeTblSum = EltaTro_GetTableTovaryVObjednavkeSum(RecordId);

                // The second .Value unwraps the number box's nullable value, so an empty
                // order-number box throws here and the report is not built.
                cisloObjednavky = GetGuiElementByElementId<MetaNumberBoxWithLabel>(
                    (int) ControlEnum.FormInputVystupneFaktury_CisloObjednavky).Value.Value;

                // Every margin is 30, and the footer table width below is derived from PageWidth
                // minus a fixed 66.
                report.Margins = new Margins(30, 30, 30, 30);

                // All header labels below are added to this band with absolute LocationF values,
                // so each position is either computed by hand or taken from a neighbouring label.
                var pageHeaderBand =  AddHeaderToReport(report);
                AddPageInfoToPageHeader(report, pageHeaderBand);
                // The caption text includes the order number, and its font is replaced on the
                // control that AddReportsCaption returns.
                AddReportsCaption(report, pageHeaderBand, "Objednávka č. " + cisloObjednavky).Font = 
                    new Font("Arial", 18, FontStyle.Bold);;

                var datumLbl = new XRLabel();
                datumLbl.Text = "Dátum:";
                datumLbl.WidthF = 50f;
                // The date row sits at y=30. Its value label starts at X 0 + width 50 = 50, on the
                // same line.
                datumLbl.LocationF = new PointF(0,30);
                datumLbl.Font = new Font(datumLbl.Font, FontStyle.Bold);
                pageHeaderBand.Controls.Add(datumLbl);

                var datumValueLbl = new XRLabel();
                datumValueLbl.Text = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(
                    (int) ControlEnum.FormMetaVstupnaFaktura_DatumPodatia).Value.Value.ToString("dd.MM.yyyy");
                datumValueLbl.LocationF = new PointF(datumLbl.LocationF.X + datumLbl.WidthF,
                    datumLbl.LocationF.Y);
                pageHeaderBand.Controls.Add(datumValueLbl);

                var dodavatelLbl = new XRLabel();
                // The supplier block starts at y=75. The value label goes directly below it,
                // offset by the caption's HeightF, which keeps its default because it is never
                // set.
                dodavatelLbl.LocationF = new PointF(0, 75);
                dodavatelLbl.Text = "Dodávateľ:";
                dodavatelLbl.Font = new Font(dodavatelLbl.Font, FontStyle.Bold);
                pageHeaderBand.Controls.Add(dodavatelLbl);

                var dodavatelValueLbl = new XRLabel();
                dodavatelValueLbl.LocationF = new PointF(dodavatelLbl.LocationF.X,
                    dodavatelLbl.LocationF.Y + dodavatelLbl.HeightF);
                // Fixed supplier text on three lines, which is why Multiline is turned on and the
                // width is widened to 150.
                dodavatelValueLbl.Text = "Vzorová firma, spol. s r.o." + Environment.NewLine + 
                                "Hlavná 1" + Environment.NewLine + "Mesto 000 00";
                dodavatelValueLbl.Multiline = true;
                dodavatelValueLbl.WidthF = 150f;
                pageHeaderBand.Controls.Add(dodavatelValueLbl);

                var dodavatelIdLbl = new XRLabel();
                // The identifier lines are stacked under the address using the value label's
                // unmodified height.
                dodavatelIdLbl.LocationF = new PointF(dodavatelValueLbl.LocationF.X,
                    dodavatelValueLbl.LocationF.Y + dodavatelValueLbl.HeightF);
                dodavatelIdLbl.Text = "IČO: 12345678" + Environment.NewLine +
                                      "DIČ: 1234567890" + Environment.NewLine +
                                      "IČ DPH: SK1234567890";
                dodavatelIdLbl.WidthF = 150f;
                dodavatelIdLbl.Multiline = true;
                pageHeaderBand.Controls.Add(dodavatelIdLbl);

                var logo = new XRPictureBox();
                // Takes the image from the form's logo element cast to PictureEdit. It is placed
                // to the right of the supplier address (x = 0 + 150 = 150) and 12 units above that
                // label's top.
                logo.Image = ((PictureEdit) GetGuiElementByElementId<MetaPictureFileBox>(
                    (int) ControlEnum.FormMetaEltaTro_Logo)).Image;
                logo.SizeF = new SizeF(100, 80);
                logo.LocationF = new PointF(
                    dodavatelValueLbl.LocationF.X + dodavatelValueLbl.WidthF,
                    dodavatelValueLbl.LocationF.Y - 12);
                // Squeeze scales an image larger than 100x80 down proportionally, and leaves a
                // smaller one at its own size.
                logo.Sizing = ImageSizeMode.Squeeze;
                pageHeaderBand.Controls.Add(logo);

                var odberatelLbl = new XRLabel();
                odberatelLbl.Text = "Odberateľ:";
                odberatelLbl.Font = new Font(odberatelLbl.Font, FontStyle.Bold);
                // The customer column starts at x=350, on the same y as the supplier caption, so
                // both blocks begin on one line.
                odberatelLbl.LocationF = new PointF(350, dodavatelLbl.LocationF.Y);
                pageHeaderBand.Controls.Add(odberatelLbl);
                
                var odberatelValueLbl = new XRLabel();
                // The company name comes from the text box registered as
                // FormMetaVstupnaFaktura_Dodavatel and is trimmed.
                odberatelValueLbl.Text = GetGuiElementByElementId<MetaTextBoxWithLabel>(
                    (int) ControlEnum.FormMetaVstupnaFaktura_Dodavatel).Text.Trim();
                odberatelValueLbl.LocationF = new PointF(odberatelLbl.LocationF.X,
                    odberatelLbl.LocationF.Y + odberatelLbl.HeightF);
                odberatelValueLbl.WidthF = 250;
                // From here on each customer row is 10 high, and every next row is placed at the
                // previous row's Y plus 10.
                odberatelValueLbl.HeightF = 10;
                pageHeaderBand.Controls.Add(odberatelValueLbl);  
                
                var odberatelMenoPriezviskoLbl = new XRLabel();
                // First name and surname are trimmed and joined with one space. If both are empty,
                // the label holds a single space.
                odberatelMenoPriezviskoLbl.Text = GetGuiElementByElementId<MetaTextBoxWithLabel>(
                        (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_Meno).Text.Trim() + 
                            " " + GetGuiElementByElementId<MetaTextBoxWithLabel>(
                                (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_Priezvisko).Text.Trim();    
                odberatelMenoPriezviskoLbl.LocationF = new PointF(odberatelValueLbl.LocationF.X,
                    odberatelValueLbl.LocationF.Y + odberatelValueLbl.HeightF);
                odberatelMenoPriezviskoLbl.WidthF = 250;
                odberatelMenoPriezviskoLbl.HeightF = 10;
                pageHeaderBand.Controls.Add(odberatelMenoPriezviskoLbl); 
                
                // Street, city and postal code are trimmed, empty parts are dropped, and the rest
                // are joined with ", ". For example "Hlavná 1", "", "01001" gives "Hlavná 1,
                // 01001", and three empty parts give an empty string.
                var odberatelAdresaFullAdresa = string.Join(", ",
                    new List<string>()
                    {
                        GetGuiElementByElementId<MetaTextBoxWithLabel>(
                                (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_Ulica).Text.Trim(),
                        GetGuiElementByElementId<MetaTextBoxWithLabel>(
                                (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_Mesto).Text.Trim(),
                        GetGuiElementByElementId<MetaTextBoxWithLabel>(
                                (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_PSC).Text.Trim(),
                    }.Where(x => !string.IsNullOrEmpty(x)));    
                var odberatelAdresaLbl = new XRLabel();
                odberatelAdresaLbl.Text = "Adresa:";
                odberatelAdresaLbl.LocationF = new PointF(odberatelMenoPriezviskoLbl.LocationF.X,
                    odberatelMenoPriezviskoLbl.LocationF.Y + odberatelMenoPriezviskoLbl.HeightF);
                odberatelAdresaLbl.WidthF = 60;
                // Each row is 10 high, so the following labels are laid out below this label.
                odberatelAdresaLbl.HeightF = 10;
                pageHeaderBand.Controls.Add(odberatelAdresaLbl);  
                
                var odberatelAdresaValueLbl = new XRLabel();
                odberatelAdresaValueLbl.Text = odberatelAdresaFullAdresa;
                // Placed at caption X + 60 (410 for the x=350 column) and on the caption's Y, so
                // caption and value share one row.
                odberatelAdresaValueLbl.LocationF = new PointF(odberatelAdresaLbl.LocationF.X + odberatelAdresaLbl.WidthF,
                    odberatelMenoPriezviskoLbl.LocationF.Y + odberatelMenoPriezviskoLbl.HeightF);
                odberatelAdresaValueLbl.WidthF = 250;
                odberatelAdresaValueLbl.HeightF = 10;        
                pageHeaderBand.Controls.Add(odberatelAdresaValueLbl);     
                
                // The phone rows are only created when this string is non-empty. Otherwise the
                // next row follows the address row directly.
                var odberatelMobilTelefonValue = string.Empty;    
                XRLabel odberatelMobilTelefonLbl = null;
                XRLabel odberatelMobilTelefonValueLbl = null;
                if (!string.IsNullOrEmpty(odberatelMobilTelefonValue))
                {
                    odberatelMobilTelefonLbl = new XRLabel();
                    odberatelMobilTelefonLbl.Text = "Telefón:";
                    odberatelMobilTelefonLbl.LocationF = new PointF(odberatelAdresaLbl.LocationF.X,
                        odberatelAdresaValueLbl.LocationF.Y + odberatelAdresaValueLbl.HeightF);
                    odberatelMobilTelefonLbl.WidthF = 60;
                    odberatelMobilTelefonLbl.HeightF = 10;
                    pageHeaderBand.Controls.Add(odberatelMobilTelefonLbl);  
                    
                    odberatelMobilTelefonValueLbl = new XRLabel();
                    odberatelMobilTelefonValueLbl.Text = odberatelMobilTelefonValue;
                    odberatelMobilTelefonValueLbl.LocationF = new PointF(odberatelMobilTelefonLbl.LocationF.X + 
                                                                         odberatelMobilTelefonLbl.WidthF,
                        odberatelMobilTelefonLbl.LocationF.Y);
                    odberatelMobilTelefonValueLbl.WidthF = 250;
                    odberatelMobilTelefonValueLbl.HeightF = 10;        
                    pageHeaderBand.Controls.Add(odberatelMobilTelefonValueLbl);                 
                }
                
                var odberatelICOLbl = new XRLabel();
                odberatelICOLbl.Text = "IČO:";
                odberatelICOLbl.WidthF = 60;
                odberatelICOLbl.HeightF = 10;
                // The same test as above picks the anchor row. odberatelMobilTelefonValueLbl is
                // only non-null when that block ran, so reading it in the other case would throw.
                if (!string.IsNullOrEmpty(odberatelMobilTelefonValue))
                {
                    odberatelICOLbl.LocationF = new PointF(odberatelMenoPriezviskoLbl.LocationF.X,
                        odberatelMobilTelefonValueLbl.LocationF.Y + odberatelMobilTelefonValueLbl.HeightF);
                }
                else
                {
                    odberatelICOLbl.LocationF = new PointF(odberatelMenoPriezviskoLbl.LocationF.X,
                        odberatelAdresaValueLbl.LocationF.Y + odberatelAdresaValueLbl.HeightF);
                }

                pageHeaderBand.Controls.Add(odberatelICOLbl);
                
                var odberatelICOValueLbl = new XRLabel();
                // The IČO, DIČ and IČ DPH rows each use a 60-wide caption and a 100-wide value at
                // caption X + 60, stacked 10 apart.
                odberatelICOValueLbl.Text = GetGuiElementByElementId<MetaTextBoxWithLabel>(
                    (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_ICO).Text;
                odberatelICOValueLbl.WidthF = 100;
                odberatelICOValueLbl.HeightF = 10;
                odberatelICOValueLbl.LocationF = new PointF(
                    odberatelICOLbl.LocationF.X + odberatelICOLbl.WidthF, odberatelICOLbl.LocationF.Y); 
                pageHeaderBand.Controls.Add(odberatelICOValueLbl);

                var odberatelDICLbl = new XRLabel();
                odberatelDICLbl.Text = "DIČ:";
                odberatelDICLbl.WidthF = 60;
                odberatelDICLbl.HeightF = 10;  
                odberatelDICLbl.LocationF = new PointF(odberatelMenoPriezviskoLbl.LocationF.X,
                    odberatelICOLbl.LocationF.Y + odberatelICOLbl.HeightF);
                pageHeaderBand.Controls.Add(odberatelDICLbl);
                
                var odberatelDICValueLbl = new XRLabel();
                odberatelDICValueLbl.Text = GetGuiElementByElementId<MetaTextBoxWithLabel>(
                    (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_DIC).Text;
                odberatelDICValueLbl.WidthF = 100;
                odberatelDICValueLbl.HeightF = 10;
                odberatelDICValueLbl.LocationF = new PointF(odberatelDICLbl.LocationF.X + odberatelDICLbl.WidthF,
                    odberatelDICLbl.LocationF.Y); 
                pageHeaderBand.Controls.Add(odberatelDICValueLbl);                              

                var odberatelICDPHLbl = new XRLabel();
                odberatelICDPHLbl.Text = "IČ DPH:";
                odberatelICDPHLbl.WidthF = 60;
                // Like the other rows in the block it is 10 high, so the deposit line below is
                // pushed down by 10 plus the 20 gap.
                odberatelICDPHLbl.HeightF = 10;
                odberatelICDPHLbl.LocationF = new PointF(odberatelMenoPriezviskoLbl.LocationF.X,
                    odberatelDICLbl.LocationF.Y + odberatelDICLbl.HeightF);
                pageHeaderBand.Controls.Add(odberatelICDPHLbl);

                var odberatelICDPHValueLbl = new XRLabel();
                odberatelICDPHValueLbl.Text = GetGuiElementByElementId<MetaTextBoxWithLabel>(
                    (int) ControlEnum.FormMetaVstupnaFaktura_KontaktnaOsoba_ICDPH).Text;
                odberatelICDPHValueLbl.WidthF = 100;
                odberatelICDPHValueLbl.HeightF = 10;
                odberatelICDPHValueLbl.LocationF = new PointF(odberatelICDPHLbl.LocationF.X +
                                                          odberatelICDPHLbl.WidthF,
                    odberatelICDPHLbl.LocationF.Y);
                pageHeaderBand.Controls.Add(odberatelICDPHValueLbl);
                
                var sumaZalohyLbl = new XRLabel();

                // GetValueOrDefault makes an empty currency box print as 0 instead of throwing.
                var sumaZalohy = GetGuiElementByElementId<MetaCurrencyBoxWithLabel>(
                    (int)ControlEnum.FormInputVystupneFaktury_UhradenaZaloha).Value.GetValueOrDefault();

                // The spaces in the custom format are literal group separators. Unused leading #
                // positions leave only spaces, which Trim removes. For example 1234.5 gives "1
                // 234,5 €" with a comma decimal separator, or "1 234.5 €" with a dot. The 0
                // placeholder makes 0 print as "0 €".
                sumaZalohyLbl.Text = "Uhradená záloha:  " + ConvertValue.ToDouble(sumaZalohy).ToString("### ### ### ##0.## €").Trim();
                // Sits 20 units below the IČ DPH row, and is bold and 200 wide so the longer text
                // fits.
                sumaZalohyLbl.LocationF = new PointF(odberatelMenoPriezviskoLbl.LocationF.X,
                    odberatelICDPHLbl.LocationF.Y + odberatelICDPHLbl.HeightF + 20);
                sumaZalohyLbl.Font = new Font(sumaZalohyLbl.Font, FontStyle.Bold);
                sumaZalohyLbl.WidthF = 200;
                pageHeaderBand.Controls.Add(sumaZalohyLbl);                   

                var detailTable = AddDetailBandToReport(report);
              
                // The header table goes into the page header band and the detail table into the
                // detail band. Both are filled cell by cell in the loop below.
                var headerTable = AddTableToHeader(report, pageHeaderBand);
                var reportTable = AddTableToReportDetail(report, detailTable);

                ((ISupportInitialize)headerTable).BeginInit();
                ((ISupportInitialize)reportTable).BeginInit();
                headerTable.Font = new Font(headerTable.Font, FontStyle.Bold);

                // Each column adds one header cell and one detail cell in the same order, so the
                // header cells line up over the bound detail cells.
                foreach(DataColumn column in tovaryVObjednavkeTbl.Columns)
                {
                    var headerCell = AddCellToFirstRow(headerTable, columnMap[column.ColumnName], 30, null,
                        TextAlignment.MiddleCenter);

                    var reportCell = new XRTableCell();
                    reportCell.TextAlignment = TextAlignment.MiddleCenter;
                   
                    // Binds the cell's Text to the column of the same name in the table that later
                    // becomes the report's DataSource.
                    var reportCellBinding = new XRBinding("Text", tovaryVObjednavkeTbl, column.ColumnName);
                    // Contains("cena") matches both cena and celkova_cena. For example 1234.5
                    // displays as "1,234.50 €", using the culture's group and decimal separators.
                    if (column.ColumnName.Contains("cena"))
                    {
                        reportCellBinding.FormatString = "{0:#,#0.00 €}";
                    }

                    // The goods name column is widened to 250, left-aligned and padded. Copying
                    // the width to the header cell keeps the header column the same width as the
                    // data below it.
                    if (column.ColumnName.Contains("tovar"))
                    {
                        reportCell.WidthF = 250;
                        reportCell.TextAlignment = TextAlignment.MiddleLeft;
                        reportCell.Padding = new PaddingInfo(4,4,4,4);
                        headerCell.WidthF = reportCell.WidthF;
                    }
                    
                    reportCell.DataBindings.Add(reportCellBinding);
                   
                    reportTable.Rows.FirstRow.Cells.Add(reportCell);
                }

                // The header table is placed at y=200 in the page header, below the customer block
                // and the deposit line.
                headerTable.LocationF = new PointF(0, 200);
                ((ISupportInitialize)headerTable).EndInit();
                ((ISupportInitialize)reportTable).EndInit();


                var footerBand = new ReportFooterBand();
                // The footer band's height is set to 0. The 30-high totals table is placed at its
                // top-left.
                footerBand.HeightF = 0;
                report.Bands.Add(footerBand);
                // Creates one row with no cells. The loop below appends one cell per sum column
                // through AddCellToFirstRow.
                var footerTable = XRTable.CreateTable(new RectangleF(
                    0, 0, report.PageWidth-66, 30), 1, 0);
                footerTable.WidthF = report.PageWidth-66;
                footerTable.Borders = BorderSide.All;
                footerTable.BorderWidth = 2;
                footerTable.HeightF = 30;
                footerTable.Location = new Point(0, 0);
                footerTable.Rows.FirstRow.BackColor = Color.LightGray;
                footerBand.Controls.Add(footerTable);
                ((ISupportInitialize)(footerTable)).BeginInit();
                footerTable.Font = new Font(footerTable.Font, FontStyle.Bold);
                
                // An aggregate query without GROUP BY returns one row even when the order has no
                // goods. In that case the sums are DBNull and their cells show empty text.
                if (tovaryVObjednavkeTblSum.Rows.Count > 0)
                {
                    // The sum columns come in the same order as the detail columns: tovar,
                    // sum_mnozstvo, cena, sum_celkova_cena. Each footer cell therefore sits under
                    // the matching detail column even though the names differ.
                    foreach (DataColumn column in tovaryVObjednavkeTblSum.Columns)
                    {
                        var cell = AddCellToFirstRow(footerTable,
                            tovaryVObjednavkeTblSum.Rows[0][column].ToString(),
                            30, null);

                        if (column.ColumnName.Contains("celkova_cena"))
                        {
                            // An empty total stays empty. Otherwise it is formatted with
                            // space-separated groups and then trimmed, for example 2500.75 gives
                            // "2 500,75 €" or "2 500.75 €" depending on the culture.
                            cell.Text = tovaryVObjednavkeTblSum.Rows[0][column].ToString() == string.Empty ? 
                                string.Empty :
                                ConvertValue.ToDouble(tovaryVObjednavkeTblSum.Rows[0][column]).ToString(
                                    "### ### ### ###.## €").Trim();
                        }
                        
                        // Uses the same width of 250 as the goods column in the header and detail,
                        // so the "Spolu" cell lines up with it.
                        if (column.ColumnName.Contains("tovar"))
                        {
                            cell.WidthF = 250;
                        }
                    }
                }

                ((ISupportInitialize)footerTable).EndInit();

                // The report's data source is the same table the detail bindings name, so the
                // detail band repeats once per goods row.
                report.DataSource = tovaryVObjednavkeTbl;

            });

            // The default export name is the prefix followed by the order number. For example
            // prefix "Obj_" with 15.0 gives "Obj_15".
            report.ExportOptions.PrintPreview.DefaultFileName = $"{fileExportPrefix}{cisloObjednavky}";

            // Builds the pages from the configured bands before the preview window opens.
            report.CreateDocument();
            report.ShowPreview();
        }

        /// <summary>
        /// Returns the goods lines of one order. Rows of dale link the order (fk6) to goods rows
        /// (fk5), and only rows where validto is null on both sides are used. The column names must
        /// match the columnMap keys and the "cena"/"tovar" checks, and a missing price is returned
        /// as 0.0. The order id is inserted into the SQL text as an integer.
        /// </summary>
        private DataTable EltaTro_GetTableTovaryVObjednavke(int objednavkaId)
        {
            return DB.GetDataTableFromSql($@"
                SELECT 
                      tvo.tovar
                    , tvo.mnozstvo
                    , coalesce(tvo.cena, 0.0) cena
                    , tvo.celkova_cena
                FROM

                      {DB.LoginWithQuotes}.dale d1
                    , {DB.LoginWithQuotes}.data_tovar_v_objednavke tvo
                WHERE true
                  and d1.fk6 = {objednavkaId}
                  and d1.fk5 = tvo.id
                  and d1.validto is null
                  and tvo.validto is null");
        }
        
        /// <summary>
        /// Uses the same join and filters as the detail query but returns one aggregate row. The
        /// literal 'Spolu' label and the empty cena column keep four columns in the detail query's
        /// order, so the footer cells align.
        /// </summary>
        private DataTable EltaTro_GetTableTovaryVObjednavkeSum(int objednavkaId)
        {
            return DB.GetDataTableFromSql($@"
                SELECT 
	                  'Spolu' tovar
	                , sum(tvo.mnozstvo) sum_mnozstvo
	                , '' cena
                    , sum(tvo.celkova_cena) sum_celkova_cena
                FROM 
	                  {DB.LoginWithQuotes}.dale d1
                    , {DB.LoginWithQuotes}.data_tovar_v_objednavke tvo
                WHERE true
                  and d1.fk6 = {objednavkaId}
                  and d1.fk5 = tvo.id
                  and d1.validto is null
                  and tvo.validto is null
            ");
        }
    }
}
