/*
 * Builds and previews two printable DevExpress reports for the current record (RecordId), plus a
 * helper that appends a formatted row of amounts to an XRTable. The summary report is assembled
 * entirely in code inside an MDI.ShowProgressBar delegate: header and detail tables are created,
 * their cells are bound to columns of the table returned by Big_GetSumarPrijemkyVydajky, and the
 * document is generated before the preview opens. The delivery note loads a saved layout, then
 * Big_ExportDodaciListFillReport fills named labels from one SQL row and binds named table cells
 * to a goods query. Form controls are read and written only through
 * MDI.MainGuiThreadSafeExecution, with values carried out of those delegates in captured locals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using nsInterfaces;
using nsEnums;

using nsCommon;
using nsCommon.MDI;
using nsMetaComponents;
using nsConstants;
using Npgsql;
using nsAppObjects;
using nsComponents;
using nsMetaObjects;
using nsMetaAppServices;
using nsDB;
using nsLSON;
using System.Data;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using System.Drawing;

namespace nsMetaApp
{
    #region Partial class FormMeta - Big_ methods

    public partial class FormMeta : FormBasicMeta, IMetaForm
    {

        /// <summary>
        /// Tlač sumárnej zostavy surovín.
        /// </summary>
        private void Big_ExportSumarPrijemkuVydajky(string fileReportLayout, string fileExportPrefix)
        {
            // Any failure while building or previewing is rethrown as a new Exception whose
            // message is a fixed Slovak prefix followed by the original message.
            try
            {
                //Vytvoríme dynamicky sumárnu zostavu surovín

                DevExpress.XtraReports.UI.XtraReport xtraReport = new DevExpress.XtraReports.UI.XtraReport();

                MDI.ShowProgressBar(new MethodInvoker(delegate
                {
                    // One height is shared by the page header band, both tables and every added
                    // cell, so header and data rows line up.
                    float rowHeight = 30;

                    // These defaults are overwritten inside the GUI-thread delegate below; they
                    // stay as they are only if that delegate does not assign them.
                    DateTime date = DateTime.MinValue;
                    string title = "";
                    MetaTextBoxWithLabel mtbCislo = null;
                    string cislo = "";

                    DevExpress.XtraReports.UI.DetailBand detailBand1 = new DevExpress.XtraReports.UI.DetailBand();
                    // The detail band starts at zero height; its content is the detail table added
                    // to it further down.
                    detailBand1.HeightF = 0;

                    xtraReport.Margins = new System.Drawing.Printing.Margins(50, 50, 50, 50);
                    xtraReport.Landscape = false;

                    xtraReport.Bands.Add(detailBand1);

                    //Vytvoríme hlavičku reportu
                    PageHeaderBand ph = new PageHeaderBand();
                    ph.HeightF = rowHeight;
                    ph.Padding = new PaddingInfo(0, 0, 0, 0);

                    xtraReport.Bands.Add(ph);

                    // The rows of this table drive the report: the detail band is repeated once
                    // per row through the DataSource and bindings set below.
                    DataTable dt = Big_GetSumarPrijemkyVydajky(RecordId);

                    // The three form controls are looked up by fixed element ids and read here,
                    // and their values are copied into the outer locals for use in the heading.
                    MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate
                    {
                        MetaEnumeratorWithLabel metaComboBox = GetGuiElementByElementId<MetaEnumeratorWithLabel>(419);
                        MetaDateTimePickerWithLabel mdtp = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(415);
                        mtbCislo = GetGuiElementByElementId<MetaTextBoxWithLabel>(509);
                        cislo = mtbCislo.Text;

                        // An empty date picker falls back to 1 January of year 1, so the heading
                        // then shows 01.01.0001.
                        date = mdtp.Value.HasValue ? mdtp.Value.Value : new DateTime(1, 1, 1);
                        title = metaComboBox.SelectedValue.ToString();
                    }));

                    //Pridáme do reportu hlavičky tabuľky a priradíme im header
                    XRTable headerTable = XRTable.CreateTable(new System.Drawing.RectangleF(0, 50, xtraReport.PageWidth - 100, rowHeight), 1, 0);
                    // PageWidth minus 100 equals the page width minus the 50 + 50 left and right
                    // margins set above, so the table spans the printable width.
                    headerTable.WidthF = xtraReport.PageWidth - 100;
                    headerTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
                    headerTable.BorderWidth = 2;
                    headerTable.HeightF = rowHeight;
                    // CreateTable was asked for one row and zero columns, so the cells come only
                    // from the AddCellToRow calls below.
                    headerTable.Rows.FirstRow.BackColor = Color.LightGray;

                    ph.Controls.Add(headerTable);

                    // Paired with headerTable.EndInit after all cells are added, so the table lays
                    // out its cells once at the end.
                    headerTable.BeginInit();


                    //Pridáme Nadpis
                    XRLabel mainHeadLabel = new XRLabel();
                    mainHeadLabel.LocationF = new PointF(0, 0);
                    // The heading joins the selected combo value, the number text and the date,
                    // e.g. title "Príjemka", number "12" and 5 March 2024 give "Príjemka surovín,
                    // č. 12, deň: 05.03.2024".
                    mainHeadLabel.Text = title + " surovín, č. " + cislo + ", deň: " + date.ToString("dd.MM.yyyy");
                    mainHeadLabel.WidthF = 800;
                    mainHeadLabel.Font = new Font("Arial", 20, FontStyle.Bold);

                    ph.Controls.Add(mainHeadLabel);

                    // Positioned at y = 0 inside the detail band, while the header table sits at y
                    // = 50 in the page header, below the heading label.
                    XRTable detailTable = XRTable.CreateTable(new System.Drawing.RectangleF(0, 0, xtraReport.PageWidth - 100, rowHeight), 1, 0);
                    detailTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
                    detailTable.WidthF = xtraReport.PageWidth - 100;
                    detailTable.BorderWidth = 1;
                    detailTable.HeightF = rowHeight;

                    //Pridáme detailbandu tabuľky
                    detailBand1.Controls.Add(detailTable);

                    detailTable.BeginInit();

                    // The header row gets three plain text cells in the same order as the three
                    // bound cells of the detail row, so the columns match.
                    AddCellToRow(headerTable.Rows.FirstRow, "Surovina", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
                    AddCellToRow(headerTable.Rows.FirstRow, "Množstvo", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
                    AddCellToRow(headerTable.Rows.FirstRow, "Merná jednotka", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);

                    // Each detail cell has a caption but also a Text binding to a column of dt
                    // (surovina, mnozstvo, mj), so every printed row shows that row's values.
                    XRTableCell c1 = AddCellToRow(detailTable.Rows.FirstRow, "Surovina", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
                    XRBinding binding = new XRBinding("Text", dt, "surovina");
                    c1.DataBindings.Add(binding);
                    // Only the quantity cell is right-aligned and has 5 units of right padding as
                    // well as left padding.
                    XRTableCell c2 = AddCellToRow(detailTable.Rows.FirstRow, "Množstvo", rowHeight, new PaddingInfo(5, 5, 0, 0), TextAlignment.MiddleRight);
                    binding = new XRBinding("Text", dt, "mnozstvo");
                    c2.DataBindings.Add(binding);
                    XRTableCell c3 = AddCellToRow(detailTable.Rows.FirstRow, "Merná jednotka", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
                    binding = new XRBinding("Text", dt, "mj");
                    c3.DataBindings.Add(binding);

                    // DataMember is set to dt's TableName so the report resolves the same table
                    // that the cell bindings refer to.
                    xtraReport.DataSource = dt;
                    xtraReport.DataMember = dt.TableName;

                    headerTable.EndInit();
                    detailTable.EndInit();

                    // The document is generated inside the progress-bar delegate, so ShowPreview
                    // below opens an already built document.
                    xtraReport.CreateDocument();
                }));

                xtraReport.ShowPreview();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri exporte plánu výroby.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Pridá hodnoty na prislúchajúce riadky xrTable
        /// </summary>
        private void AddHodnotyToTable(DevExpress.XtraReports.UI.XRTable xrTable, List<string> sposobPlatby, Dictionary<string, object> rowValues)
        {
            // An empty dictionary adds no row at all; a non-empty one must contain the keys "rok",
            // "mesiac" and "spolu" or the indexer throws.
            if (rowValues.Count == 0) return;

            List<string> rowValuesArr = new List<string>();

            // The row is built left to right: rok, mesiac, one cell per entry of sposobPlatby in
            // list order, and spolu last.
            rowValuesArr.Add(Convert.ToString(rowValues["rok"]));
            rowValuesArr.Add(Convert.ToString(rowValues["mesiac"]));

            foreach (string sposob in sposobPlatby)
            {
                // A sposob that is not a key of rowValues still gets a cell showing zero, so every
                // row has as many cells as sposobPlatby has entries plus three. With sposobPlatby
                // ["A","B"] and only "A" present, the row has five cells and the B cell shows the
                // formatted 0.
                if (rowValues.Keys.Contains(sposob))
                {
                    rowValuesArr.Add(nsCommon.ConvertValue.ToDouble(rowValues[sposob]).ToString("### ### ### ##0.00") + " €");
                }
                else
                {
                    rowValuesArr.Add((0).ToString("### ### ### ##0.00") + " €");
                }
            }

            rowValuesArr.Add(nsCommon.ConvertValue.ToDouble(rowValues["spolu"]).ToString("### ### ### ##0.00") + " €");

            //Pridáme riadok
            XRTableRow newRow = AddRowToXrTable(xrTable, rowValuesArr.ToArray());

            // All cells of the new row, including rok and mesiac, are right-aligned with 5 units
            // of left and 10 of right padding.
            foreach (XRTableCell xrc in newRow.Cells)
            {
                xrc.TextAlignment = TextAlignment.MiddleRight;
                xrc.Padding = new PaddingInfo(5, 10, 0, 0);
            }
        }

        /// <summary>
        /// Tlač dodacieho listu.
        /// </summary>
        private void Big_ExportDodaciList(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();
                // The layout file must define the controls that the fill method looks up by name;
                // labels and cells it cannot find are skipped rather than reported.
                report.LoadLayout(fileReportLayout);

                MDI.ShowProgressBar(new MethodInvoker(delegate
                {
                    Big_ExportDodaciListFillReport(report);
                }));

                // CreateDocument runs after the progress-bar delegate has bound all data, so the
                // generated pages reflect the filled labels and goods table.
                report.CreateDocument();
                report.ShowPreview();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy dodacieho listu.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Fills a delivery-note report loaded from a layout. It first makes sure the order has an
        /// external number: a blank text box gets a new number from the database, which is written
        /// back to the form and saved. It then sets the header labels from a single order row,
        /// binds the goods table cells to a per-item query and writes the totals into three named
        /// cells. It throws if the order, its premises or its customer cannot be loaded.
        /// </summary>
        private void Big_ExportDodaciListFillReport(DevExpress.XtraReports.UI.XtraReport report)
        {
            //Určíme externé číslo objednávky

            string externeCislo = "";

            MetaTextBoxWithLabel textBoxExterneCislo = GetGuiElementByElementId<MetaTextBoxWithLabel>(344);
            string currentExterneCislo = "";
            // The text box is read on the GUI thread and its value is kept in a local for the
            // checks below.
            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate
            {
                currentExterneCislo = textBoxExterneCislo.Text;
            }));

            // Whitespace counts as blank, so a number is generated only when the box has no
            // visible content.
            if (string.IsNullOrWhiteSpace(currentExterneCislo))
            {
                // The number comes from the database function f_objednavka_get_externe_cislo and
                // is cast to string.
                externeCislo = (string)DB.GetFirstValueFromSql("select f_objednavka_get_externe_cislo()");

                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate
                {
                    textBoxExterneCislo.Text = externeCislo;
                }));

                // SaveData(false) stores the newly assigned number with the record before printing
                // continues.
                SaveData(false);
            }
            else
            {
                externeCislo = currentExterneCislo;
            }


            //Načítame dáta z DB
            DataTable dt = DB.GetDataTableFromSql(@"
                    select 
                        o.objednavka_c, to_char(o.datum, 'DD.MM.YYYY') datum, 
                        p.nazov prevadzka_nazov, p.ulica prevadzka_ulica, p.kontaktna_osoba prevadzka_kontaktna_osoba, 
                        coalesce(p.psc||' '||p.mesto, p.mesto) prevadzka_mesto, p.telefon prevadzka_telefon,
                        z.zakaznik zakaznik_nazov, z.ulica zakaznik_ulica, 
                        coalesce(z.psc||' '||z.mesto, z.mesto) zakaznik_mesto, z.ico ico, z.dic dic, z.ic_dph ic_dph
                    from 
                        objednavka o, prevadzka p, zakaznik z, dale d, dale d2
                    where 
	                    o.id = " + RecordId + @" and o.validto is null
                        and d.fk9 = o.id and d.fk5 = p.id and p.validto is null and d.validto is null
                        and d2.fk5 = p.id and d2.fk4 = z.id and z.validto is null and d2.validto is null");

            // The query joins the order to its premises through one dale row and the premises to
            // its customer through another, keeping only rows whose validto is null; if any link
            // is missing the join yields no rows and this throws.
            if (dt.Rows.Count == 0)
            {
                throw new Exception("Nepodarilo sa načítať potrebné dáta pre tlač dodacieho listu.");
            }

            // Only the first row is used if the joins return several.
            DataRow dr = dt.Rows[0];

            // In the query, coalesce(psc||' '||mesto, mesto) gives "postcode city" and falls back
            // to the city alone when the postcode is null, because in PostgreSQL concatenating
            // with null yields null.
            SetReportControlText(report, "labelDatum", dr["datum"]);
            SetReportControlText(report, "labelDodaciListCislo", dr["objednavka_c"]);
            SetReportControlText(report, "labelDodaciListExterneCislo", externeCislo);

            SetReportControlText(report, "labelOdberatelNazov", dr["zakaznik_nazov"]);
            SetReportControlText(report, "labelOdberatelUlica", dr["zakaznik_ulica"]);
            SetReportControlText(report, "labelOdberatelMesto", dr["zakaznik_mesto"]);

            SetReportControlText(report, "labelPrevadzkaNazov", dr["prevadzka_nazov"]);
            SetReportControlText(report, "labelPrevadzkaUlica", dr["prevadzka_ulica"]);
            SetReportControlText(report, "labelPrevadzkaMesto", dr["prevadzka_mesto"]);
            SetReportControlText(report, "labelTelefon", dr["prevadzka_telefon"]);
            SetReportControlText(report, "labelKontaktnaOsoba", dr["prevadzka_kontaktna_osoba"]);

            SetReportControlText(report, "labelICO", dr["ico"]);
            SetReportControlText(report, "labelDIC", dr["dic"]);
            SetReportControlText(report, "labelDIC", dr["dic"]);
            SetReportControlText(report, "labelICDPH", dr["ic_dph"]);

            //Načítame tovar
            DataTable tovarDT = DB.GetDataTableFromSql(@"
                    SELECT 
                        (	SELECT 
    		                    NAZOV_TOVARU
    	                    FROM 
        	                    TOVAR subdata, DALE subdale   
                            WHERE 
        	                    subdale.FK10 = TOVAR_V_OBJEDNAVKE.ID AND subdale.FK1 = subdata.ID 
                                AND subdale.VALIDTO IS NULL 
                                AND subdata.VALIDTO IS NULL
                        ) tovar, 
                        CENA, 
                        POCET_KS pocet, 
                        cena * pocet_ks celkom,
                        cena * 1.2 cena_s_dph,
                        cena * pocet_ks * 1.2 celkom_s_dph,
                        cena * pocet_ks * 0.2 dph
                    FROM 
	                    TOVAR_V_OBJEDNAVKE, DALE 
                    WHERE 
	                    DALE.FK9 = " + RecordId + @" AND DALE.FK10 = TOVAR_V_OBJEDNAVKE.ID 
                        AND DALE.VALIDTO IS NULL   
                        AND TOVAR_V_OBJEDNAVKE.VALIDTO IS NULL
                        AND POCET_KS > 0
					ORDER BY 
						TOVAR");

            //Pripravíme tabuľku tovaru
            DevExpress.XtraReports.UI.XRTable tableTovar = (DevExpress.XtraReports.UI.XRTable)report.FindControl("tableTovar", true);

            Dictionary<string, CellBindingInfo> bindedCells = new Dictionary<string, CellBindingInfo>() { 
                { "tableCellTovar", new CellBindingInfo() { ColumnName = "tovar" } },
                { "tableCellMnozstvo", new CellBindingInfo() { ColumnName = "pocet", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter } },
                { "tableCellCena", new CellBindingInfo() { ColumnName = "cena", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter, FormatString="{0:#,#0.00## €}"} },
                { "tableCellCelkom", new CellBindingInfo() { ColumnName = "celkom", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter, FormatString="{0:#,#0.00## €}"} },
                
                { "tableCellCenaSDph", new CellBindingInfo() { ColumnName = "cena_s_dph", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter, FormatString="{0:#,#0.00## €}"} },
                { "tableCellDph", new CellBindingInfo() { ColumnName = "dph", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter, FormatString="{0:#,#0.00## €}"} },
                { "tableCellCelkomSDph", new CellBindingInfo() { ColumnName = "celkom_s_dph", TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter, FormatString="{0:#,#0.00## €}"} }
                };

            // Each entry maps a cell name in the layout to a column of tovarDT, an alignment and
            // an optional format such as "{0:#,#0.00## €}", which shows two to four decimals, e.g.
            // 1234.5 as 1,234.50 € with a comma-grouping culture.
            foreach (string key in bindedCells.Keys)
            {
                DevExpress.XtraReports.UI.XRTableCell dxCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(key, true);

                // A cell missing from the layout is skipped without an error, so a layout may omit
                // any of these columns.
                if (dxCell != null)
                {
                    CellBindingInfo cbi = bindedCells[key];
                    // The goods query computes per-item values, e.g. cena 10 and pocet_ks 3 give
                    // celkom 30, cena_s_dph 12, celkom_s_dph 36 and dph 6. It excludes items with
                    // pocet_ks of zero or less and orders by tovar.
                    XRBinding textBinding = new XRBinding("Text", tovarDT, cbi.ColumnName, cbi.FormatString);
                    dxCell.TextAlignment = cbi.TextAlignment;
                    dxCell.DataBindings.Add(textBinding);
                }
            }

            // Setting the DataSource makes the bound cells repeat once per goods row when the
            // document is created.
            report.DataSource = tovarDT;
            

            // The totals apply the same order filter and pocet_ks > 0 condition as the goods
            // query, so they sum exactly the printed rows.
            DataTable celkomDT = DB.GetDataTableFromSql(@"
                    SELECT 
                        sum(cena * pocet_ks) spolu,
                        sum(cena * pocet_ks) * 0.2 dph,
                        sum(cena * pocet_ks) * 1.2 spolu_s_dph
                    FROM 
	                    TOVAR_V_OBJEDNAVKE, DALE 
                    WHERE 
	                    DALE.FK9 = " + RecordId + @" AND DALE.FK10 = TOVAR_V_OBJEDNAVKE.ID 
                        AND DALE.VALIDTO IS NULL   
                        AND TOVAR_V_OBJEDNAVKE.VALIDTO IS NULL
                        AND POCET_KS > 0");

            if (celkomDT.Rows.Count > 0)
            {
                dr = celkomDT.Rows[0];

                // Totals are written as fixed text instead of bindings, formatted as a double with
                // a space-grouped pattern and a trailing euro sign.
                SetReportControlText(report, "tableCellSpolu", nsCommon.ConvertValue.ToDouble(dr["spolu"]).ToString("### ### ###.00 €"));
                SetReportControlText(report, "tableCellSpoluDph", nsCommon.ConvertValue.ToDouble(dr["dph"]).ToString("### ### ###.00 €"));
                SetReportControlText(report, "tableCellSpoluSDph", nsCommon.ConvertValue.ToDouble(dr["spolu_s_dph"]).ToString("### ### ###.00 €"));

            }
        }
    }
    #endregion
}
