/*
 * Builds material-quantity queries and an on-screen production-plan report for the form. Four
 * query methods run SQL through DB.GetDataTableFromSql and sum sp.mnozstvo_suroviny per surovina,
 * counting only rows whose validto is null. Big_ExportPlanVyroby takes its date from Big_GetDate
 * and loads customer/goods and goods-balance tables. It pivots them into a DataTable with one
 * column per goods id, bound to a detail-band XRTable. It then builds header and footer tables in
 * the same column order and copies the detail cell widths onto them at the end. When bShowCeny is
 * set, it adds price columns, and Big_AddSummaryTable puts per-payment-method totals into the
 * report footer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using nsCommon;
using nsDB;
using nsMetaComponents;
using nsMetaObjects;

namespace nsMetaApp
{
  public partial class FormMeta
  {
    /// <summary>
    /// Sums movement quantities per material for one document: alias d ties a movement to the
    /// document through fk32 = id, and d2 ties the same movement to a material through fk25.
    /// Grouping is by name and unit, so two materials with equal name and unit share a row. The
    /// to_char mask groups thousands with two decimals, and trim strips the padding to_char adds.
    /// </summary>
    private DataTable Big_GetSumarPrijemkyVydajky(int id)
    {
      // The id is spliced into the SQL text as its integer string.
      return DB.GetDataTableFromSql(@"
                    select 
                        s.nazov surovina,
                        trim(to_char(coalesce(sum(sp.mnozstvo_suroviny),0),'999G999G990D99')) mnozstvo,
                        s.merna_jednotka mj
                    from 
                        data_skladovy_pohyb sp
                        cross join dale d
                        cross join dale d2
                        cross join data_surovina s 
                    where true
                        and d.fk29 = sp.id
                        and d.fk32 = "
+ id +
@"
                        and d2.fk29 = sp.id
                        and d2.fk25 = s.id
                        and d.validto is null
                        and d2.validto is null
                        and sp.validto is null
                        and s.validto is null
                    group by 1, 3
                    order by 1
                    ");
    }

    /// <summary>
    /// Same sum as Big_GetSumarPrijemkyVydajky but one link further out: d3 joins the plan (fk11)
    /// to each of its documents (fk32 = pv.id), so the result totals every movement of every
    /// document in the plan.
    /// </summary>
    private DataTable Big_GetPlanVyrobySurovinovySumar(int planVyrobyId)
    {
      return DB.GetDataTableFromSql(@"
                        select
                            s.nazov surovina, 
                            trim(to_char(coalesce(sum(sp.mnozstvo_suroviny), 0), '999G999G990D99')) mnozstvo,
                            s.merna_jednotka mj
                        from
                            dale d3
                            cross join data_prijemka_vydajka pv
                            cross join dale d
                            cross join data_skladovy_pohyb sp
                            cross join dale d2
                            cross join data_surovina s
                        where true
                            and d3.fk11 = " + planVyrobyId + @"
                            and d3.fk32 = pv.id
                            and d.fk29 = sp.id
                            and d.fk32 = pv.id
                            and d2.fk29 = sp.id
                            and d2.fk25 = s.id
                            and d.validto is null
                            and d2.validto is null
                            and d3.validto is null
                            and sp.validto is null
                            and pv.validto is null
                            and s.validto is null
                        group by 1, 3
                        order by 1");
    }

    /// <summary>
    /// Stock per material as of the given date. Starting from data_surovina with left joins keeps
    /// materials that have no movements, and coalesce shows them as 0. The date test sits in the
    /// join condition and not in where, so later movements drop out without dropping the material.
    /// </summary>
    private DataTable Big_GetStavNaSklade(DateTime date)
    {
      // The date is written as dd.MM.yyyy and read back with the matching to_date mask, so both
      // sides agree on day and month order.
      return DB.GetDataTableFromSql(@"
                select 
	                s.id, 
                    s.nazov surovina, 
                    trim(to_char(coalesce(sum(sp.mnozstvo_suroviny),0),'999G999G990D99')) mnozstvo, 
                    s.merna_jednotka mj
                from 
	                data_surovina s
                    left join dale d on d.validto is null and d.fk25 = s.id and d.fk29 is not null
	                left join data_skladovy_pohyb sp on d.fk29 = sp.id and date(sp.datum) <= to_date('" + date.ToString("dd.MM.yyyy") + @"', 'dd.mm.yyyy') and sp.validto is null
                where 
                    s.validto is null
                group by 1,2
                order by 2");
    }

    /// <summary>
    /// Daily outflow per material for one month: only negative quantities in the given month and
    /// year are joined. Materials with no such movement still return one row with a null date and
    /// null sum because of the left joins.
    /// </summary>
    private DataTable Big_GetMesacnySurovinovySumar(int rok, int mesiac)
    {
      return DB.GetDataTableFromSql($@"
                select 
	                s.nazov,
                    date(sp.datum) datum,
                    sum(sp.mnozstvo_suroviny)
                from 
	                data_surovina s
                    left join dale d on d.fk25 = s.id and d.fk29 is not null and d.validto is null
	                left join data_skladovy_pohyb sp on 
    	                d.fk29 = sp.id and sp.validto is null and sp.mnozstvo_suroviny < 0 
	                    and date_part('month', sp.datum) = {mesiac} and date_part('year', sp.datum) = {rok}
                where
                    s.validto is null
                group by
	                1, 2
                order by 1
            ");
    }

    /// <summary>
    /// Returns the value of the first control whose MetaElement tag has ElementId 99, or the
    /// current time if none matches. Every control in AllControls must carry a MetaElement in Tag,
    /// or the cast throws.
    /// </summary>
    private DateTime Big_GetDate()
    {
      foreach (Control control in this.AllControls)
      {
        int elementId = ((MetaElement)control.Tag).ElementId;
        if (elementId == 99)
        {
          // Reading Value.Value throws if the picker holds no date.
          return ((MetaDateTimePickerWithLabel)control).Value.Value;
        }
      }
      return DateTime.Now;
    }

    /// <summary>
    /// Export Plánu výroby
    /// </summary>
    private void Big_ExportPlanVyroby(string fileReportLayout, string fileExportPrefix, bool bShowCeny)
    {
      // Any failure is rethrown as a new exception carrying only the Slovak message and the
      // original message text.
      try
      {
        System.Data.DataTable tableZakaznikTovarMnozstvo = null;
        System.Data.DataTable tableTovarZostatok = null;
        System.Data.DataTable table1 = null;
        System.DateTime dateTime = this.Big_GetDate();
        // Running total of ordered quantity per goods id across all report rows; it feeds the
        // Celkom footer row.
        Dictionary<int, double> dictionary = new Dictionary<int, double>();
        Font headerFont = new Font("Arial", 9f, FontStyle.Bold);
        Font xrTableFont = new Font("Arial", 9f, FontStyle.Regular);
        // totalPrice accumulates num over all rows; num holds the price total of the current row
        // only.
        double totalPrice = 0.0;
        double num = 0.0;
        float height = 30f;
        // Slovak day names for the date label in the page header.
        Dictionary<System.DayOfWeek, string> source = new Dictionary<System.DayOfWeek, string>();
        source[System.DayOfWeek.Monday] = "Pondelok";
        source[System.DayOfWeek.Tuesday] = "Utorok";
        source[System.DayOfWeek.Wednesday] = "Streda";
        source[System.DayOfWeek.Thursday] = "Štvrtok";
        source[System.DayOfWeek.Friday] = "Piatok";
        source[System.DayOfWeek.Saturday] = "Sobota";
        source[System.DayOfWeek.Sunday] = "Nedeľa";
        var xtraReport = new XtraReport();
        var detailBand = new DetailBand();
        detailBand.HeightF = 0.0f;
        xtraReport.Margins = new System.Drawing.Printing.Margins(30, 30, 30, 30);
        xtraReport.Landscape = false;

        xtraReport.Bands.Add((Band)detailBand);
        var pageHeaderBand = new PageHeaderBand();
        pageHeaderBand.HeightF = 0.0f;
        xtraReport.Bands.Add((Band)pageHeaderBand);
        var xrPageInfo = new XRPageInfo();
        pageHeaderBand.Controls.Add((XRControl)xrPageInfo);
        xrPageInfo.Format = "Strana {0} z {1}";
        xrPageInfo.LocationF = new PointF((float)xtraReport.PageWidth - 145f, 0.0f);
        xrPageInfo.SizeF = new SizeF(75f, 20f);
        xrPageInfo.PageInfo = PageInfo.NumberOfTotal;

        var reportFooterBand = new ReportFooterBand();
        reportFooterBand.HeightF = 0.0f;
        xtraReport.Bands.Add((Band)reportFooterBand);
        var dataTable1 = new DataTable("tblPlan");
        var dataSet = new DataSet();
        dataSet.Tables.Add(dataTable1);
        tableZakaznikTovarMnozstvo = this.Big_GetTableZakaznikTovarCena(dateTime);
        tableTovarZostatok = this.Big_GetTableTovarZostatok(dateTime);
        // Distinct id, zakaznik, prevadzka and sposob_platby combinations give one report row
        // each, so a customer ordering under two payment methods appears on two rows.
        table1 = new DataView(tableZakaznikTovarMnozstvo).ToTable(true, "id", "zakaznik", "prevadzka", "sposob_platby");
        var xrLabel = new XRLabel();
        xrLabel.LocationF = new PointF(0.0f, 0.0f);
        xrLabel.Font = new Font("Arial", 12f, FontStyle.Bold);
        xrLabel.Text = "Dátum: " + ((DateTime)dateTime).ToString("dd.MM.yyyy") + " (" + source[dateTime.DayOfWeek] + ")";
        xrLabel.WidthF = 300f;
        pageHeaderBand.Controls.Add((XRControl)xrLabel);
        // Detail, header and footer tables share the same width and start with one row and no
        // cells. Cells are appended later, so their order follows the order of the loops below.
        XRTable table = XRTable.CreateTable(new RectangleF(0.0f, 0.0f, (float)(xtraReport.PageWidth - 66), height), 1, 0);
        table.Borders = BorderSide.All;
        table.WidthF = (float)(xtraReport.PageWidth - 66);
        table.BorderWidth = 1;
        table.HeightF = 30f;
        table.Font = xrTableFont;
        
        detailBand.Controls.Add((XRControl)table);
        table.BeginInit();
        XRTable header = XRTable.CreateTable(new RectangleF(0.0f, 0.0f, (float)(xtraReport.PageWidth - 66), height), 1, 0);
        header.WidthF = (float)(xtraReport.PageWidth - 66);
        header.Borders = BorderSide.All;
        header.BorderWidth = 2;
        header.Font = headerFont;
        header.HeightF = 30f;
        // The header sits 30 units down, below the date label placed at the top of the page
        // header.
        header.Location = new Point(000, 30);
        header.Rows.FirstRow.BackColor = Color.LightGray;
        pageHeaderBand.Controls.Add((XRControl)header);
        header.BeginInit();
        XRTable footer = XRTable.CreateTable(new RectangleF(0.0f, 0.0f, (float)(xtraReport.PageWidth - 66), height), 1, 0);
        reportFooterBand.Controls.Add(footer);
        footer.BeginInit();
        footer.WidthF = (float)(xtraReport.PageWidth - 66);
        footer.Borders = BorderSide.All;
        footer.BorderWidth = 1;
        footer.Font = xrTableFont;
        footer.HeightF = 90f;

        footer.Rows.FirstRow.BackColor = Color.LightGray;
        footer.Rows.FirstRow.Font = headerFont;
        footer.Location = new Point(000, 0);

        // Column order is odberatel, then one double column per goods id named by that id, then
        // optionally Spolu and Komu. Header and footer loops walk tableTovarZostatok.Rows in the
        // same order, which keeps every table's cells aligned.
        dataTable1.Columns.Add(new DataColumn("odberatel", typeof(string)));
        foreach (DataRow row in tableTovarZostatok.Rows)
        {
          dataTable1.Columns.Add(new DataColumn(row["id"].ToString(), typeof(double)));
          // Seeds the total for each goods id; a repeated id would already fail at Columns.Add
          // with a duplicate column name.
          dictionary[Convert.ToInt32(row["id"])] = 0.0;
        }
        if (bShowCeny)
        {
          dataTable1.Columns.Add(new DataColumn("Spolu", typeof(string)));
          dataTable1.Columns.Add(new DataColumn("Komu", typeof(string)));
        }
        for (int index = 0; index < table1.Rows.Count; ++index)
        {
          var dataRow1 = table1.Rows[index];
          var dataRow2 = dataTable1.NewRow();
          dataTable1.Rows.Add(dataRow2);
          num = 0.0;
          dataRow2["odberatel"] = dataRow1["prevadzka"].ToString();
          foreach (DataRow row1 in (InternalDataCollectionBase)tableTovarZostatok.Rows)
          {
            // Picks the order lines for this customer and goods, then keeps only those with the
            // row's payment method. object.Equals treats two DBNull values as equal, so rows
            // without a method still match each other.
            foreach (DataRow row2 in tableZakaznikTovarMnozstvo.Select(string.Format("id={0} and tovar_id={1}", dataRow1["id"].ToString(), row1["id"].ToString())).Where(r => object.Equals(r["sposob_platby"], dataRow1["sposob_platby"])))
            {
              // DBNull converts to an empty string, so this skips lines whose pocet is a database
              // null.
              if (row2["pocet"] != null && !string.IsNullOrEmpty(row2["pocet"].ToString()))
              {
                dictionary[Convert.ToInt32(row1["id"])] +=  ConvertValue.ToDouble(row2["pocet"]);
                // Row price adds pocet times cena; for example, 3 pieces at 1.50 add 4.50.
                num += ConvertValue.ToDouble(row2["pocet"]) * ConvertValue.ToDouble(row2["cena"]);

                // The first matching line stores its quantity, and later ones add to it;
                // quantities 2 and then 3 leave 5 in the cell.
                if (dataRow2[row1["id"].ToString()] == DBNull.Value)
                  dataRow2[row1["id"].ToString()] = row2["pocet"];
                else
                  dataRow2[row1["id"].ToString()] = (double)dataRow2[row1["id"].ToString()] + Convert.ToDouble(row2["pocet"]);
              }
            }

          }
          if (bShowCeny)
          {
            // Spaces in the custom format are literal, and the decimal separator comes from the
            // current culture.
            dataRow2["Spolu"] = num.ToString("### ### ### ##0.00") + " €";
            dataRow2["Komu"] = (object)(dataRow1["sposob_platby"] == DBNull.Value ? "" : (string)dataRow1["sposob_platby"]);
          }
          totalPrice += num;
        }
        //Pridanie prazdnych riadkov
        for (int i = 0; i < 10; i++)
        {
          dataTable1.Rows.Add(dataTable1.NewRow());
        }
        foreach (DataColumn column in dataTable1.Columns)
        {
          // Each cell is bound to the dataSet column of the same name; DataMember is set to
          // tblPlan further down, before the document is created.
          var   cell = AddCellToRow(table.Rows.FirstRow, column.ColumnName, height, null, TextAlignment.MiddleCenter, null, null, 30f);
          var bBind = new XRBinding("Text", dataSet, column.ColumnName);
          cell.DataBindings.Add(bBind);
          // Only odberatel and Spolu get fixed widths; other columns keep the width they were
          // created with.
          switch (column.ColumnName)
          {
            case "odberatel":
              cell.WidthF = 100f;
              ((XRControl)cell).TextAlignment = TextAlignment.MiddleLeft;
              cell.Padding = new PaddingInfo(5, 0, 0, 0);
              break;
            case "Spolu":
              cell.WidthF = 50f;
              break;


          }
        }
        // Header cells are appended in the same order as the DataTable columns: customer, one
        // abbreviation per goods, then the optional price columns.
        AddCellToRow(header.Rows.FirstRow, "Odberateľ", height, padding:  new PaddingInfo(5, 0, 0, 0),alignment: TextAlignment.MiddleLeft,bold: false);
        foreach (DataRow row in tableTovarZostatok.Rows)
        {
          AddCellToRow(header.Rows.FirstRow, row["skratka"].ToString(), height);
        }
        if (bShowCeny)
        {
          AddCellToRow(header.Rows.FirstRow, "Spolu", height,bold: false);
          AddCellToRow(header.Rows.FirstRow, "Komu", height,bold: false);

        }

        footer.Rows.FirstRow.HeightF = height;
        // The first footer row shows per-goods totals from dictionary, printed with default number
        // formatting.
        AddCellToRow(footer.Rows.FirstRow, "Celkom", height, padding: new PaddingInfo(5, 0, 0, 0),bold: false);
        foreach (DataRow row in tableTovarZostatok.Rows)
          AddCellToRow(footer.Rows.FirstRow, dictionary[Convert.ToInt32(row["id"])].ToString(), height, bold: false);
        if (bShowCeny)
        {
          AddCellToRow(footer.Rows.FirstRow, totalPrice.ToString("### ### ### ##0.00") + " €", height,bold: false);
          // Blank filler cells give every footer row the same cell count as the detail row; the
          // width loop below indexes these rows by cell position.
          AddCellToRow(footer.Rows.FirstRow, " ", height, alignment: null, bold: false);
        }

        //Zostatok na sklade
        var zostatok = new XRTableRow();
        // The second footer row shows the stock balance column of tableTovarZostatok under each
        // goods column.
        zostatok.Font = xrTableFont;
        zostatok.HeightF = height;
        footer.Rows.Add(zostatok);
        AddCellToRow(zostatok, "Zostatok", height,bold: false);
        foreach (DataRow row in tableTovarZostatok.Rows)
        {
          AddCellToRow(zostatok, row["zostatok"].ToString(), height,bold: false);
        }
        if (bShowCeny)
        {
          AddCellToRow(zostatok, " ", height, alignment: null, bold: false);
          AddCellToRow(zostatok, " ", height, alignment: null, bold: false);
        }
        //prazdny riadok
        zostatok = new XRTableRow();
        // The third footer row leaves the first cell blank and repeats the goods abbreviations
        // under their columns.
        zostatok.Font = xrTableFont;
        zostatok.HeightF = height;
        footer.Rows.Add(zostatok);
        AddCellToRow(zostatok, " ", height, alignment: null, bold: false);
        foreach (DataRow row in tableTovarZostatok.Rows)
        {
          AddCellToRow(zostatok, row["skratka"].ToString(), height,bold: false);
        }
        if (bShowCeny)
        {
          AddCellToRow(zostatok, " ", height, alignment: null, bold: false);
          AddCellToRow(zostatok, " ", height, alignment: null, bold: false);
        }

        // Binding the DataSet with DataMember tblPlan makes the detail band repeat once per
        // DataTable row, blank rows included.
        xtraReport.DataSource = dataSet;
        xtraReport.DataMember = dataTable1.TableName;
        table.EndInit();
        if (bShowCeny)
        {
          // The summary table goes into the report footer, positioned relative to the detail
          // table.
          Big_AddSummaryTable(tableZakaznikTovarMnozstvo, headerFont, totalPrice, xtraReport, reportFooterBand, table);
        }

        // Copies each detail cell width onto the cell at the same index in the header and the
        // three footer rows. Every one of those rows needs at least as many cells as the detail
        // row.
        foreach (XRTableCell cell in table.Rows.FirstRow.Cells)
        {
          header.Rows.FirstRow.Cells[cell.Index].WidthF = cell.WidthF;
          footer.Rows.FirstRow.Cells[cell.Index].WidthF = cell.WidthF;
          footer.Rows[1].Cells[cell.Index].WidthF = cell.WidthF;
          footer.Rows[2].Cells[cell.Index].WidthF = cell.WidthF;
        }

        footer.EndInit();
        header.EndInit();
        // CreateDocument builds the pages before ShowPreview opens them in the preview window.
        xtraReport.CreateDocument();
        xtraReport.ShowPreview();
      }
      catch (System.Exception ex)
      {
        throw new System.Exception("Chyba pri exporte plánu výroby.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Adds a two-row table to the given footer band. The first row lists every active payment
    /// method from the sposob_platby table plus Celkom, and the second row holds each method's
    /// price total and the overall total. It is placed 400 units from the left and 70 units below
    /// the bottom of xrTable.
    /// </summary>
    private void Big_AddSummaryTable(DataTable tbl, Font headerFont, double totalPrice, XtraReport report, ReportFooterBand detailBand, XRTable xrTable)
    {
      var xrSumTable = new XRTable();

      xrSumTable.LocationF = new PointF(400f, xrTable.HeightF + xrTable.LocationF.Y + 70f);
      xrSumTable.WidthF = (float)(report.PageWidth - 466);
      xrSumTable.Borders = BorderSide.All;
      xrSumTable.BeginInit();
      detailBand.Controls.Add((XRControl)xrSumTable);

      //Ziskat sposoby platieb z DB
      var tblSposobyPlatieb = DB.GetDataTableFromSql("select sposob_platby from sposob_platby where validto is null order by sposob_platby");

      // Groups the lines by payment method and sums pocet times cena. The product is null when
      // either value is null, and Sum skips such terms.
      var source = from r in tbl.AsEnumerable()
                   orderby r.Field<string>("sposob_platby")
                   group r by r.Field<string>("sposob_platby") into g
                   select new
                   {
                     SposobPlatby = g.Key,
                     Suma = g.Sum<DataRow>(x => (double?)x.Field<double?>("pocet") * x.Field<double?>("cena"))
                   };
      var sposobyPlatieb = new List<string>();
      foreach (DataRow dataRow in tblSposobyPlatieb.Rows)
      {
        // Null payment-method names become empty strings here.
        sposobyPlatieb.Add(dataRow["sposob_platby"] == DBNull.Value ? "" : dataRow["sposob_platby"].ToString());
      }

      var sposobyPlatiebHodnoty = new List<string>();
      foreach (string sposobPlatby in sposobyPlatieb)
      {
        // Methods with no order lines keep this zero text.
        string sumaSposobuPlatby = "0,00 €";
        // source is a deferred query, so it is evaluated again for each payment method.
        foreach (var sposobPlatbySuma in source)
        {
          if (sposobPlatbySuma.SposobPlatby == sposobPlatby)
          {
            sumaSposobuPlatby = sposobPlatbySuma.Suma.HasValue ? sposobPlatbySuma.Suma.Value.ToString("### ### ### ##0.00") + " €" : sumaSposobuPlatby;
          }
        }
        sposobyPlatiebHodnoty.Add(sumaSposobuPlatby);
      }

      // Celkom uses the totalPrice passed in by the caller, so it always matches the total in the
      // main footer.
      sposobyPlatieb.Add("Celkom");
      sposobyPlatiebHodnoty.Add(totalPrice.ToString("### ### ### ##0.00") + " €");

      XRTableRow row = AddRowToXrTable(xrSumTable, TextAlignment.MiddleCenter, false, true, null, sposobyPlatieb.ToArray());

      // Only the first row, with the method names, gets the bold header font and grey background.
      row.Font = headerFont;
      row.BackColor = System.Drawing.Color.LightGray;
      AddRowToXrTable(xrSumTable, TextAlignment.MiddleCenter, false, true, null, sposobyPlatiebHodnoty.ToArray());
      xrSumTable.EndInit();
    }
  }
}
