/*
 * Builds the error texts and reporting used when a Cenkros offer import fails, and produces
 * several DevExpress XtraReport exports. Two of the exports build their report entirely in code:
 * each DataTable row becomes one row of an XRTable placed in a single DetailBand through
 * AddRowToXrTable. The other exports load a layout file and hand the report to a fill method. Long
 * steps run inside MDI.ShowProgressBar. Most exports catch any exception and rethrow a new one
 * whose Slovak message has the inner message appended after two newlines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using nsAppObjects;
using nsConstants;
using nsMetaObjects;
using nsInterfaces;
using nsDB;
using nsCommon;
using nsCommon.MDI;
using nsMetaComponents;
using nsComponents;
using nsEnums;
using DevExpress.XtraReports.UI;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Data.OleDb;

using DevExpress.XtraPrinting;
using System.IO;
using nsExceptions;
using des=DevExpress.XtraEditors;

namespace nsMetaApp
{
  public partial class  FormMeta:FormBasicMeta,IMetaForm,IForm
  {
    //
    // METODY PRE IMPORT PONUKY CENKROS
    //
    string GetErrorMessageForCenkrosRow (DataTable dataCenkros, int position, Dictionary<string, int> columns) {

      // Gets one "caption: value" piece for each entry in columns; the pieces are joined at the
      // end.
      List<string> columnsMessages = new List<string>();

      // Maps column keys to their Excel header captions. A key in columns that is missing here
      // makes the indexer throw KeyNotFoundException.
      var kodyStlpcovCenkrosExcel = new Dictionary<string, string> {
        {"cislo", "Č."},
        {"kod_polozky", "Kód položky"},
        {"popis_polozky", "Popis"},
        {"mj", "MJ"},
        {"norma", "Norma"},
        {"mnozstvo", "Množstvo celkom"},
        {"jednotkova_cena", "Cena jednotková"},
        {"celkova_cena", "Cena celkom"}
        };

      foreach (var columnItem in columns) {

        // columnItem.Value is a column index into dataCenkros and position is the row index. For
        // example, {"mj", 3} with "ks" in that cell gives "MJ: ks".
        var columnMessage =
          kodyStlpcovCenkrosExcel[columnItem.Key] + ": " +
          dataCenkros.Rows[position][columnItem.Value];

        columnsMessages.Add(columnMessage);
      }

      // An empty columns dictionary yields an empty string.
      return string.Join(Environment.NewLine, columnsMessages.ToArray());
    }

    string GetErrorMessageForCenkrosColumn (int wrongColumnIndexKlasickyZaznam, int wrongColumnIndexKompletRow, int wrongColumnIndexSummaryRow, int rowIndex) {

      List<string> columnsMessages = new List<string>();
      // Distinct drops repeated indexes so one cell is not named twice, and OrderBy lists them
      // left to right. For example, indexes 4, 2, 4 become 2, 4.
      var sortedIndexes = new int[] { wrongColumnIndexKlasickyZaznam, wrongColumnIndexKompletRow, wrongColumnIndexSummaryRow }.Distinct().OrderBy(i => i);

      foreach (int index in sortedIndexes) {
        // Calls the two-argument overload, so every listed cell gets the same rowIndex.
        columnsMessages.Add(GetErrorMessageForCenkrosColumn(index, rowIndex));
      }
      // Each cell reference is separated by a comma and a space.
      return string.Join(", ", columnsMessages);
    }

    string GetErrorMessageForCenkrosColumn(int columnIndex, int rowIndex) {

      // The row number is appended exactly as passed in, with no offset added.
      return ExcelFiles.GetExcelColumnName(columnIndex) + " " + rowIndex;
    }

    void HandleCenkrosError (string errorMessage, string errorTitle, int fileId) {

      // The user is shown the message box first. After that, the same text plus the file id is
      // sent through SendExceptionEmail.
      MDI.ShowMessageBox(errorMessage, errorTitle, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

      nsExceptions.Exceptions.SendExceptionEmail(errorMessage + Environment.NewLine + Environment.NewLine + "ID súboru: " + fileId);
    }

    //
    // METODY PRE IMPORT PONUKY CENKROS
    //



    //
    // SPECIFICKE EXPORTY PONUKY
    //
    private void ExportSkladSytaNexPonuka(string fileReportLayout, string fileExportPrefix)
    {
      XtraReport report = new XtraReport();
      DetailBand detail = new DetailBand();

      // Margins of 10 on each side, landscape orientation.
      report.Margins = new Margins(10,10,10,10);
      report.Landscape = true;

      report.Bands.Add(detail);

      // Returns one row per offer variant with its total, the sum of price × coefficient × count.
      // For example, lines of 10 × 1.2 × 3 and 5 × 1 × 2 give 46. max(r_variant) simply returns
      // the grouped variant.
      DataTable variants = DB.GetDataTableFromSql("select max(r_variant) variant,sum(r_cena_ponuka*r_koeficient*r_pocet) as cena_celkom from ponuka_sumar(" + RecordId + ") group by r_variant");

      // Vertical offset where the next variant's table starts. It is advanced after each table.
      float positionY = 0f;

      foreach (DataRow var in variants.Rows)
      {
        // Per-variant detail uses the same price × coefficient × count expression, so the row
        // totals add up to the variant total from the first query.
        DataTable data = DB.GetDataTableFromSql("select *,r_cena_ponuka*r_koeficient*r_pocet as cena_celkom from ponuka_sumar(" + RecordId + ") where r_variant = " + var["variant"].ToString());

        XRTable tbl = new XRTable();

        tbl.LocationF = new PointF(0, positionY);
        // Subtracting 20 leaves room for the left and right margins of 10 each.
        tbl.WidthF = report.PageWidth - 20;

        tbl.Borders = DevExpress.XtraPrinting.BorderSide.All;

        // Rows are added between BeginInit and EndInit so the table lays them out once at the end.
        tbl.BeginInit();

        detail.Controls.Add(tbl);

        // Silver header row; its seven captions match the seven detail columns below.
        AddRowToXrTable(tbl, Color.Silver, new string[] { "Typ", "Druh", "Tovar", "Cena 1 ks", "Pocet", "Koeficient", "Cena celkom" });

        foreach (DataRow dataRow in data.Rows)
        {
          // A DBNull value becomes an empty cell instead of the text of DBNull.
          AddRowToXrTable(tbl,
            new string[] {
            (dataRow["r_typ"] == DBNull.Value ? "" : dataRow["r_typ"].ToString()),
            (dataRow["r_druh"] == DBNull.Value ? "" : dataRow["r_druh"].ToString()),
            (dataRow["r_tovar"] == DBNull.Value ? "" : dataRow["r_tovar"].ToString()),
            (dataRow["r_cena_ponuka"] == DBNull.Value ? "" : dataRow["r_cena_ponuka"].ToString()),
            (dataRow["r_pocet"] == DBNull.Value ? "" : dataRow["r_pocet"].ToString()),
            (dataRow["r_koeficient"] == DBNull.Value ? "" : dataRow["r_koeficient"].ToString()),
            (dataRow["cena_celkom"] == DBNull.Value ? "" : dataRow["cena_celkom"].ToString())}
          );
        }

        // An empty row separates the detail lines from the variant summary row.
        AddRowToXrTable(tbl, new string[] { "" });

        // SkyBlue summary row with the variant number and its total from the grouped query.
        AddRowToXrTable(tbl, Color.SkyBlue, new string[] { "Variant:", var["variant"].ToString(), "Cena:", var["cena_celkom"].ToString() });

        tbl.EndInit();

        // The next table starts 50 units below the bottom of this one, which is known only after
        // EndInit.
        positionY = tbl.LocationF.Y + tbl.HeightF + 50;
      }

      string fileName = "";

      // fileName is assigned inside the delegate and read after ShowProgressBar returns to open
      // the exported file.
      MDI.ShowProgressBar(delegate
      {
        fileName = Path.GetTempPath() + "\\ponuka";

        // If the record has a popis value, the name uses it with prohibited characters removed.
        // Otherwise it uses a 5-character random string.
        if (Data["popis"] != null)
        {
          fileName += "_" + nsCommon.Common.RemoveAllProhibitedCharsForVariableName(Data["popis"].ToString());
        }
        else
        {
          fileName += "_" + nsCommon.Common.GenerateRandomString(5);
        }

        fileName += ".xlsx";

        report.ExportToXlsx(fileName);
      });

      // Opens the exported .xlsx with the program the system associates with it.
      nsCommon.Common.OpenFileUsingSystemDefaultProgram(fileName, null);
    }

    private void ExportSkladSytaNexPohyby(string fileReportLayout, string fileExportPrefix)
    {
      try
      {
        // The movement table is queried first, so a query error surfaces before any report objects
        // are built.
        DataTable resultTable = GetTableSytaNexPohyby();
        XtraReport report = new XtraReport();
        DetailBand detail = new DetailBand();

        report.Margins = new Margins(10,10,10,10);
        report.Landscape = true;

        report.Bands.Add(detail);

        float positionY = 0f;

        string dateFrom = "";
        string dateTo = "";

        // The period start and end come from the first value of export_pohybov, formatted
        // dd.mm.yyyy. The same table bounds the date filters in GetTableSytaNexPohyby.
        object dateFromTemp = DB.GetFirstValueFromSql(@"select to_char(obdobie_od,'dd.mm.yyyy') from export_pohybov");
        if (dateFromTemp != null && dateFromTemp != DBNull.Value) dateFrom = dateFromTemp.ToString();

        dateFromTemp = DB.GetFirstValueFromSql(@"select to_char(obdobie_do,'dd.mm.yyyy') from export_pohybov");
        if (dateFromTemp != null && dateFromTemp != DBNull.Value) dateTo = dateFromTemp.ToString();

        // Both dates are required. The thrown exception is caught below and wrapped again.
        if (String.IsNullOrEmpty(dateFrom) || String.IsNullOrEmpty(dateTo))
        {
            throw new Exception("Export pohybov nie je možné vykonať, pretože v databáze chýba údaj za aké obdobie sa má export spraviť.");
        }

        // nadpis
        XRLabel label1 = new XRLabel();
        label1.Text = String.Format("Export prijatych/vydanych pneumatik za obdobie: {0} - {1}.", dateFrom, dateTo);
        // The stock column is reported as of the database system date, matching the SKLADOM
        // subquery, which sums all movements with no date filter.
        label1.Text += " Pocet na sklade ('Skladom') k datumu: " + DB.SystemDateTime.ToString("dd.MM.yyyy") + ".";
        label1.LocationF = new PointF(0, positionY);
        label1.Width = 800;
        detail.Controls.Add(label1);

        // Places the table 10 units below the title label.
        positionY += label1.HeightF + 10;

        // tabulka
        XRTable tbl = new XRTable();

        tbl.LocationF = new PointF(0, positionY);
        tbl.WidthF = report.PageWidth - 20;

        tbl.Borders = DevExpress.XtraPrinting.BorderSide.All;

        tbl.BeginInit();

        detail.Controls.Add(tbl);        
        

        // The header row is added without a colour, unlike the offer export.
        AddRowToXrTable(tbl, new string[] { "Id", "Typ", "Výrobca", "Priemer", "Rozmer", "Dezén", "Nosnosť/Plátna", "Duša", "Skladom", "Vydaných", "Prijatých" });

        // Rows keep the query order, ascending vydanych. Because issues are negative, the tyres
        // with the most issues come first.
        foreach (DataRow dataRow in resultTable.Rows)
        {
          AddRowToXrTable(tbl,
            new string[] {
            dataRow["id"].ToString(),
            (dataRow["typ"] == DBNull.Value ? "" : dataRow["typ"].ToString()),
            (dataRow["vyrobca"] == DBNull.Value ? "" : dataRow["vyrobca"].ToString()),
            (dataRow["priemer"] == DBNull.Value ? "" : dataRow["priemer"].ToString()),
            (dataRow["rozmer"] == DBNull.Value ? "" : dataRow["rozmer"].ToString()),
            (dataRow["dezen"] == DBNull.Value ? "" : dataRow["dezen"].ToString()),
            (dataRow["nosnost"] == DBNull.Value ? "" : dataRow["nosnost"].ToString()),
            (dataRow["typ_duse"] == DBNull.Value ? "" : dataRow["typ_duse"].ToString()),
            (dataRow["skladom"] == DBNull.Value ? "" : dataRow["skladom"].ToString()),
            (dataRow["vydanych"] == DBNull.Value ? "" : dataRow["vydanych"].ToString()),
            (dataRow["prijatych"] == DBNull.Value ? "" : dataRow["prijatych"].ToString())}
          );
        }

        tbl.EndInit();

        // CreateDocument builds the pages before ShowPreview displays them.
        report.CreateDocument();
        report.ShowPreview();
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri exporte odstúpenia od zmluvy." + "\n\n" + ex.Message);
      }
    }

    private DataTable GetTableSytaNexPohyby() {

      // Each attribute and each sum is a left join to a subquery over dale paired with another
      // table, so a tyre with no links still appears with NULL attributes or zero counts. Every
      // subquery keeps only rows whose validto is null on both tables. Issued, received and
      // returned sums are limited to the export_pohybov period.
      try {

                // Returns are positive movements: they are taken out of received and set against
                // issued, which is negative. For example, 8 received, 3 issued and 2 returned shows
                // as -1 issued and 8 received, which add up to the stock of 7.
                // COALESCE turns items with no movements into 0 instead of NULL.
                return DB.GetDataTableFromSql(@"
					select 
						subdata.id
						, typ_pneumatiky.typ_pneumatiky as typ
						, vyrobca.nazov as vyrobca
						, subdata.priemer as priemer
						, subdata.rozmer as rozmer
						, subdata.dezen as dezen
						, subdata.nosnostplatna as nosnost
						, dusa.typ_duse as typ_duse
						, COALESCE(sklad.skladom,0) as skladom
						, COALESCE(vydaj.vydanych,0) + COALESCE(vratky.vratenych,0) as vydanych
						, COALESCE(prijem.prijatych,0) - COALESCE(vratky.vratenych,0) as prijatych
					from 
						pneumatika subdata
    
					----- VYROBCA ----- 
					left join 
					(
						select subdale2.fk1, subdata2.nazov
						from dale subdale2, vyrobca subdata2
						where
    						subdale2.fk1 is not null 
							and subdale2.fk18 = subdata2.id
							and subdale2.validto is null
							and subdata2.validto is null 
					) as vyrobca on (vyrobca.fk1 = subdata.id)

					----- TYP PNEUMATIKY ----- 
					left join 
					(
						select subdale4.fk4, subdata4.typ_pneumatiky
						from dale subdale4, typ_pneumatiky subdata4
						where
    						subdale4.fk4 is not null 
							and subdale4.fk10 = subdata4.id
							and subdale4.validto is null
							and subdata4.validto is null 
					) as typ_pneumatiky on (typ_pneumatiky.fk4 = subdata.id)

					----- SKLADOM -----
					left join 
					(
						select subdale3.fk4, sum(subdata3.mnozstvo) as skladom
						from dale subdale3, pohyb subdata3
						where
    						subdale3.fk4 is not null 
							and subdale3.fk3 = subdata3.id
							and subdale3.validto is null
							and subdata3.validto is null 
						group by
    						1
					) as sklad on (sklad.fk4 = subdata.id)

					----- VYDAJ -----
					left join 
					(
						select subdale3.fk4, sum(subdata3.mnozstvo) as vydanych
						from dale subdale3, pohyb subdata3
						where
    						subdale3.fk4 is not null 
							and subdale3.fk3 = subdata3.id
							and subdata3.mnozstvo < 0
							and subdata3.datum >= (select obdobie_od from export_pohybov)
							and subdata3.datum <= (select obdobie_do from export_pohybov)
							and subdale3.validto is null
							and subdata3.validto is null 
						group by
    						1
					) as vydaj on (vydaj.fk4 = subdata.id)

					----- PRIJEM -----
					left join 
					(
						select subdale3.fk4, sum(subdata3.mnozstvo) as prijatych
						from dale subdale3, pohyb subdata3
						where
    						subdale3.fk4 is not null 
							and subdale3.fk3 = subdata3.id
							and subdata3.mnozstvo > 0
							and subdata3.datum >= (select obdobie_od from export_pohybov)
							and subdata3.datum <= (select obdobie_do from export_pohybov)
							and subdale3.validto is null
							and subdata3.validto is null 
						group by
    						1
					) as prijem on (prijem.fk4 = subdata.id)

					----- VRATENYCH -----
					left join 
					(
						select subdale3.fk4, sum(subdata3.mnozstvo) as vratenych
						from dale subdale3, pohyb subdata3
						where
    						subdale3.fk4 is not null 
							and subdale3.fk3 = subdata3.id
							and subdata3.vratene = 'True'
							and subdata3.datum >= (select obdobie_od from export_pohybov)
							and subdata3.datum <= (select obdobie_do from export_pohybov)
							and subdale3.validto is null
							and subdata3.validto is null 
						group by
    						1
					) as vratky on (vratky.fk4 = subdata.id)

					----- DUSA -----
					left join 
					(
						select subdale5.fk1, subdata5.typ as typ_duse
						from dale subdale5, typ_duse subdata5
						where
    						subdale5.fk1 is not null 
							and subdale5.fk20 = subdata5.id
							and subdale5.validto is null
							and subdata5.validto is null 
					) as dusa on (dusa.fk1 = subdata.id)

					----- KONIEC -----
					where
						subdata.validto is null
					order by
						vydanych ASC;
				");

      } catch (Exception e) {

        // Wraps the query error with its own message so the caller's wrapper shows both levels.
        throw new Exception("Chyba pri ziskavani tabulky sumarizacie pohybov pneumatik." + "\n\n" + e.Message);
      }
    }

    //
    // SPECIFICKE EXPORTY PONUKY
    //

    //
    // EXPORT DODACIEHO LISTU
    //
    void HomeBakery_ExportDodaciList(string fileReportLayout, string fileExportPrefix) {

      try {

        XtraReport report = new XtraReport();
        // The layout file must load before the fill method can find the report's controls.
        report.LoadLayout(fileReportLayout);    

        // Only the filling runs under the progress bar. Document creation and preview happen after
        // it closes.
        MDI.ShowProgressBar(delegate {
          Big_ExportDodaciListFillReport(report);
      });

        report.CreateDocument();
        report.ShowPreview();

      } catch (Exception ex) {

        throw new Exception("Chyba pri vytváraní tlačovej zostavy dodacieho listu." + "\n\n" + ex.Message);
      }
    }

    void HomeBakery_DodaciList_CellBeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
    {
      // The handler expects an XRTableCell sender; for any other control the cast throws
      // InvalidCastException.
      var tableCell = (XRTableCell)sender;

      // Only the discount cell is changed, and only when it has text.
      if (tableCell.Name == "tableCellZlava" && tableCell.Text != String.Empty)
      {
        // A zero discount is blanked. Any other value gets a percent sign, so "5" prints as "5 %".
        if (ConvertValue.ToDouble(tableCell.Text) == 0)
        {
          tableCell.Text = String.Empty;
        }
        else
        {
          tableCell.Text += " %";
        }
      }

    }

    //
    // EXPORT SUMARA ZAKAZNIKA
    //
    void HomeBakery_ExportSumarZakaznika(string fileReportLayout, string fileExportPrefix) {

      try {

        // Without a selection in element 378 the method returns silently and no report is
        // produced.
        if (GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(378).SelectedValueInt.HasValue == false)
        {
          return;
        }

        XtraReport report = new XtraReport();

        // Here both the layout loading and CreateDocument run under the progress bar, and only the
        // preview runs after it.
        MDI.ShowProgressBar(delegate {
          report.LoadLayout(fileReportLayout);
          // Passes the selected id and the dates from pickers 391 and 392 as dd.MM.yyyy strings.
          // An empty picker makes .Value.Value throw, which ends up in the wrapped exception.
          HomeBakery_ExportSumarZakaznikaFillReport(report,
                                                    GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(378).SelectedValueInt.Value,
                                                    GetGuiElementByElementId<MetaDateTimePickerWithLabel>(391).Value.Value.ToString("dd.MM.yyyy"),
                                                    GetGuiElementByElementId<MetaDateTimePickerWithLabel>(392).Value.Value.ToString("dd.MM.yyyy"));

          report.CreateDocument();
      });

        report.ShowPreview();

      } catch (Exception ex) {

        throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáru zakazníka." + "\n\n" + ex.Message);
      }
    }

    //
    // EXPORT SUMARA KATEGORII TOVAROV
    //
    void HomeBakery_ExportSumarKategorieTovarov(string fileReportLayout, string fileExportPrefix) {

      try {

        XtraReport report = new XtraReport();

        MDI.ShowProgressBar(delegate {
          report.LoadLayout(fileReportLayout);
          // The period comes from pickers 373 and 374, formatted dd.MM.yyyy. An empty picker
          // throws, as in the customer summary.
          FenteLin_ExportSumarKategoriiTovarovFillReport(report,
                                                           GetGuiElementByElementId<MetaDateTimePickerWithLabel>(373).Value.Value.ToString("dd.MM.yyyy"),
                                                           GetGuiElementByElementId<MetaDateTimePickerWithLabel>(374).Value.Value.ToString("dd.MM.yyyy"));

          report.CreateDocument();
      });

        // The preview is shown after the progress bar closes, once CreateDocument has finished
        // inside it.
        report.ShowPreview();

      } catch (Exception ex) {

        throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáru katogorií tovarov." + "\n\n" + ex.Message);
      }
    }
  }
}
