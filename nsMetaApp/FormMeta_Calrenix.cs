/*
 * Fills DevExpress XtraReports from the values chosen on the form: a profit-by-period chart, three
 * kinds of work order and a revenue pivot summary. Each method first walks AllControls and picks
 * its parameters by the ElementId of the MetaElement held in each control's Tag. It then loads
 * DataTables through data helpers, binds or writes report controls found by name with FindControl,
 * and passes totals to ReportObj_wl subreports through their properties. The named bands, tables,
 * panels and subreports must already exist in the report passed in, because each lookup result is
 * cast and used directly. The revenue summary also refreshes the shared AllInvoiceTypeStrings
 * member before its color lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Native;
using DevExpress.XtraTab;
using DevExpress.XtraReports.UI;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System.Globalization;


using System.Runtime.InteropServices.ComTypes;

using nsMetaObjects;
using nsMetaComponents;
using nsInterfaces;
using nsCommon;
using nsStockReportServices;
using nsComponents;

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm
    {
        /// <summary>
        /// Turns resultList into a profit-over-time chart. The parameters are read from the form
        /// and shown in three header labels. The rows are then sorted and bound to a single series
        /// cloned from the designer's second series, and that series sums its points per
        /// InvoiceDate. The axis unit and label format follow the chosen granularity, and two draw
        /// handlers are attached last. The chart named chart1 must hold at least two series,
        /// because Series[0] and Series[1] are read by index before Clear.
        /// </summary>
        private void ExportCalrenixAutoSumarZiskovZaObdobieFillGraph(XtraReport report, List<string> resultList)
        {
            // The material detail band is removed because this report shows only the chart.
            report.Bands.Remove(report.Bands["DetailReportMaterial"]);

            #region Fill: Parameters

            DateTime? startDate = null;
            DateTime? endDate = null;
            XRChart chart = null;
            string granularity = string.Empty;
            // These defaults apply when the granularity control is absent or returns a code other
            // than D, W, M or Y: a day unit, short-date labels and the day enum.
            // granularityDisplay has no such default, so labelGranularity would then be empty.
            DateTimeMeasurementUnit graphGranularityMeasurementUnit = DateTimeMeasurementUnit.Day;
            DateTimeFormat graphGranularityDateTimeFormat = DateTimeFormat.ShortDate;
            StockReportServices.GranularityEnum granularityIndex = StockReportServices.GranularityEnum.day;
            string granularityDisplay = string.Empty;
            Color customColor = Color.LightCoral;

            // The lambda captures the locals declared above, so the values assigned inside it are
            // the ones read after it returns. The code below therefore depends on the delegate
            // having run before MainGuiThreadSafeExecution returns.
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(() =>
                {
                    foreach (Control control in AllControls)
                    {
                        // Every control in AllControls must carry a MetaElement in its Tag. A null
                        // Tag throws NullReferenceException, and a Tag of another type throws
                        // InvalidCastException. Controls whose ElementId matches no case are
                        // skipped.
                        switch (((MetaElement)control.Tag).ElementId)
                        {
                            case ELEMENTID_PROFIT_BY_PERIOD_START_DATE: // dtp
                                startDate = ((MetaDateTimePickerWithLabel)control).Value;
                                // Only the date part is kept so the range starts at midnight of
                                // the chosen day.
                                startDate = startDate.Value.Date;
                                break;

                            case ELEMENTID_PROFIT_BY_PERIOD_END_DATE: // dtp
                                endDate = ((MetaDateTimePickerWithLabel)control).Value;
                                // The end date is stretched to 23:59:59.999 so that records from
                                // the whole last day fall inside the range.
                                endDate = endDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);
                                break;

                            case ELEMENTID_PROFIT_BY_PERIOD_GRANULARITY: // granularity
                                // SelectedValue is cast straight to string, so the enumerator must
                                // return a string code. The inner switch maps each one-letter code
                                // to several values at once: the StockReportServices enum, an
                                // English word that replaces the code in granularity, the Slovak
                                // caption for labelGranularity, and the axis unit and format. For
                                // example "M" yields GranularityEnum.month, "month", "Mesiac",
                                // DateTimeMeasurementUnit.Month and DateTimeFormat.MonthAndYear.
                                granularity = (string)((MetaEnumeratorWithLabel)control).SelectedValue;

                                switch (granularity)
                                {
                                    case "D":
                                        granularityIndex = StockReportServices.GranularityEnum.day;
                                        granularity = "day";
                                        granularityDisplay = "Deň";
                                        graphGranularityMeasurementUnit = DateTimeMeasurementUnit.Day;
                                        graphGranularityDateTimeFormat = DateTimeFormat.ShortDate;
                                        break;

                                    // Week granularity leaves the axis format at ShortDate. The
                                    // custom axis-label handler receives the unit and formats week
                                    // labels.
                                    case "W":
                                        granularityIndex = StockReportServices.GranularityEnum.week;
                                        granularity = "week";
                                        granularityDisplay = "Týždeň";
                                        graphGranularityMeasurementUnit = DateTimeMeasurementUnit.Week;

                                        break;
                                    case "M":
                                        granularityIndex = StockReportServices.GranularityEnum.month;
                                        granularity = "month";
                                        granularityDisplay = "Mesiac";
                                        graphGranularityMeasurementUnit = DateTimeMeasurementUnit.Month;
                                        graphGranularityDateTimeFormat = DateTimeFormat.MonthAndYear;

                                        break;
                                    // Year granularity reuses the MonthAndYear axis format rather
                                    // than a year-only format.
                                    case "Y":
                                        granularityIndex = StockReportServices.GranularityEnum.year;
                                        granularity = "year";
                                        granularityDisplay = "Rok";
                                        graphGranularityMeasurementUnit = DateTimeMeasurementUnit.Year;
                                        graphGranularityDateTimeFormat = DateTimeFormat.MonthAndYear;

                                        break;
                                }

                                break;
                        }
                    }
                }
            );

            // This dereferences .Value, so it throws if the 1108 or 1109 control was not found
            // among AllControls.
            SetReportControlText(report, "labelStartDate", startDate.Value.ToString("dd.MM.yyyy"));
            // The names passed to SetReportControlText must match the layout exactly, including
            // the lowercase e in labelendDate. Both dates print as dd.MM.yyyy, so the end date
            // shows only its day even though it was stretched to the last millisecond.
            SetReportControlText(report, "labelendDate", endDate.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelGranularity", granularityDisplay);

            #endregion

            // FindControl with true also searches nested bands and containers, so chart1 may sit
            // anywhere in the report. If the chart is missing, this gives null and the first use
            // of chart.Series below throws.
            chart = (XRChart)report.FindControl("chart1", true);
            // The report font keeps the form's font family but fixes the size at 9.
            // GraphicsUnit.Pixel makes that a pixel size, not a point size.
            report.Font = new Font(this.Font.Name, 9, FontStyle.Regular, GraphicsUnit.Pixel);


            // The graph report hides tableAbsoluteHeader, and nothing in this method fills it.
            var tableAbsoluteHeader = (XRTable)report.FindControl("tableAbsoluteHeader", true);
            tableAbsoluteHeader.Visible = false;

            // The sort below needs InvoiceDate and ItemExpenDate as DateTime columns, and
            // InvoiceNumber and Nazov as string columns. Field<DateTime> cannot return null, so a
            // DBNull in either date column throws InvalidCastException. A DBNull in a string
            // column becomes null and sorts ahead of the other values.
            var dataTable = StockReportServices.getDataTableFromResultList(resultList);

            DataTable finalTable;

            // CopyToDataTable throws on an empty sequence, so an empty source table is used as-is.
            if (dataTable.Rows.Count > 0)
            {
                // The descending date order with the tie-breakers sets the row order in which
                // totals are shown.
                var dataRows = dataTable.AsEnumerable()
                            .OrderByDescending(r => r.Field<DateTime>("InvoiceDate"))
                            .ThenBy((r => r.Field<string>("InvoiceNumber")))
                            .ThenBy((r => r.Field<string>("Nazov")))
                            .ThenByDescending((r => r.Field<DateTime>("ItemExpenDate")));  // zoradenie pre ucely zobrazenia v Total rows

                // CopyToDataTable builds a new table with the source schema and the rows in sorted
                // order. The chart series below binds to this copy.
                finalTable = dataRows.CopyToDataTable();
            }
            else { finalTable = dataTable; }

            var customColorList = new List<Color>();
            customColorList.Add(Color.Tomato);
            customColorList.Add(Color.Olive);
            customColorList.Add(Color.Indigo);
            customColorList.Add(Color.LightSkyBlue);


// create series
            var oSeries = (Series)chart.Series[0].Clone();
            var oSeries2 = (Series)chart.Series[1].Clone();
            chart.Series.Clear();
            var seriesProfitTotal = (Series)oSeries2.Clone();
            // The series binds directly to finalTable. With an empty finalTable the series is
            // still added and simply has no points.
            seriesProfitTotal.DataSource = finalTable;
            seriesProfitTotal.Name = "Zisk";
            // InvoiceDate is the argument column and Calc is the value column, so both names must
            // exist in the table built from resultList.
            seriesProfitTotal.ArgumentDataMember = "InvoiceDate";
            seriesProfitTotal.ValueDataMembers.AddRange(new string[] { "Calc" });
            // Points that share the same InvoiceDate argument are summed into one point over Calc.
            seriesProfitTotal.SummaryFunction = "SUM([Calc])";
            chart.Series.Add(seriesProfitTotal);

// setup format
            var diagram = (XYDiagram)chart.Diagram;
            // Grid alignment and measure unit both follow the granularity, so the points aggregate
            // per day, week, month or year.
            diagram.AxisX.DateTimeGridAlignment = graphGranularityMeasurementUnit;
            diagram.AxisX.DateTimeMeasureUnit = graphGranularityMeasurementUnit;
            // For Day and Week the format stays ShortDate, while Month and Year use MonthAndYear.
            diagram.AxisX.DateTimeOptions.Format = graphGranularityDateTimeFormat;

            // These handlers are attached each time the method runs on the same chart instance, so
            // calling it again would stack them.
            chart.CustomDrawAxisLabel += (sender, e) => chartPeriodProfit_CustomDrawAxisLabelForWeekGranularity(sender, e, graphGranularityMeasurementUnit);
            // Both handlers are attached to the XRChart itself. The axis-label lambda captures the
            // unit chosen above and passes it as the third argument to the week-label method.
            chart.CustomDrawSeriesPoint += (chartPeriodProfit_CustomDrawSeriesPoint);
        }

        /// <summary>
        /// This fills the service work order. It binds header cells to the order's data, adds a
        /// labor row to the material table and passes the totals to the ReportObj_wl subreport.
        /// </summary>
        private void ExportCalrenixAutoZakazkovyListServisFillReport(XtraReport report)
        {
            // idAuto starts at -1 and only the control with ElementId 1084 changes it. If that
            // control is absent, the whole material section is skipped.
            int idAuto = -1;
            DataTable tblMAP = null;
            XRTableCell cell = null;
            string typListu = "";
            decimal zlava = 0;
            // dph keeps this default of 20 for projects other than CalrenixAuto, because only
            // CalrenixAuto reads the rate from the Dph column further down. Either way, the value
            // ends up in the subreport's DPH property.
            decimal dph = 20;
            DataRow row = null;
            DateTime datumPrijatia = DateTime.MinValue;
            string oprava = "";
            double km = 0;
            decimal sumaMaterial = 0;
            // sumaMaterial and sumaPraca stay 0 when no item rows survive the filtering, and the
            // note then prints 0.00.
            decimal sumaPraca = 0;
            string cislo = "";

            // Unlike in the graph method, this lambda wraps the entire fill, including the
            // database calls and every report change. It closes only at the end of the method.
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(() =>
            {
                // The inner Action is created and invoked at once, and Invoke on a delegate runs
                // synchronously. idAuto is therefore already set when the test below runs.
                new Action(delegate()
                {
                    #region Setup: Controls

                    foreach (Control control in AllControls)
                    {
                        switch (((MetaElement)control.Tag).ElementId)
                        {
                            case 1084: // id nakladky
                                // Convert.ToInt32 turns a null SelectedValue into 0, which passes
                                // the idAuto > -1 test and is then used as the order id. A
                                // non-numeric string throws FormatException.
                                idAuto = Convert.ToInt32(((MetaEnumeratorWithLabel)control).SelectedValue);
                                break;
                        }
                    }

                    #endregion
                }).Invoke();

            // -1 means no order was selected. In that case only the recipient panel for other
            // projects is filled.
            if (idAuto > -1)
            {
                // One table carries both the order's header columns and its item rows. Header
                // fields are read from Rows[0], and the item rows later become the subreport's
                // data. A null or empty result skips everything down to the recipient panel block.
                tblMAP = CalrenixAuto_GetMaterialAPracaByZL_Id(idAuto);

                if (tblMAP != null && tblMAP.Rows.Count > 0)
                {
                    // Only the cells in the first row of tableMaterialAPraca are matched, by cell
                    // Name, and cells with other names keep their designed content. Each XRBinding
                    // formats the column value with its pattern, so a VIN_Imp value V prints as
                    // "VIN: V".
                    foreach (XRControl c in ((XRTable) report.FindControl("tableMaterialAPraca", true)).Rows.FirstRow.Cells)
                    {
                        if (c is XRTableCell)
                        {
                            cell = (XRTableCell) c;
                            switch (cell.Name)
                            {
                                case "Predmet":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "Predmet",
                                            "Predmet: {0}"));
                                    break;

                                // zmTel and Telefon both bind NN_Telefon, with the prefixes
                                // "Telefón:" and "Tel.:" respectively.
                                case "zmTel":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "NN_Telefon",
                                            "Telefón: {0}"));
                                    break;

                                case "EcvAuto":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "ECV_Imp",
                                            "ECV: {0}"));
                                    break;

                                case "DatumVyroby":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "DatumVyroby",
                                            "Dátum výroby: {0}"));
                                    break;

                                case "VIN":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "VIN_Imp",
                                            "VIN: {0}"));
                                    break;

                                case "Znacka":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "KS_AbbrGlobal",
                                            "Značka: {0}"));
                                    break;

                                case "Model":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "KS_AbbrLocalCar",
                                        "Model: {0}") );
                                    break;

                                case "PRZ_Kod":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "PRZ_Kod",
                                            "Palivo: {0}"));
                                    break;

                                case "POH_Kod":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "POH_Kod",
                                            "Poháňanie: {0}"));
                                    break;

                                case "MotorKod":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "MotorKod", "Motor: {0}"));
                                    break;

                                case "Vyrobca":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "Vyrobca",
                                            "Výrobca: {0}"));
                                    break;

                                case "DatumPrijatia":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "DatumPrijatia",
                                            "Dátum príjatia: {0}"));
                                    break;

                                case "DatumHotovo":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "DatumHotovo",
                                            "Dátum hotovo: {0}"));
                                    break;

                                case "DatumPreberania":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "DatumPreberania",
                                            "Dátum preberania: {0}"));
                                    break;

                                case "DatumPrevzatia":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "DatumPrevzatia",
                                            "Dátum prevzatia: {0}"));
                                    break;

                                // typListu becomes ZAL only when the row has a cell named
                                // typFaktur. Without that cell, the subreport's TypList receives
                                // an empty string.
                                case "typFaktur":
                                    cell.Text = "Zákaznícka objednávka";
                                    typListu = "ZAL";
                                    break;
                                case "ZmluvnyTech":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "ZmluvnyTech",
                                            "Zmluvný technik: {0}"));
                                    break;
                                case "Vodic":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "NN_Vodic",
                                            "Zákazník: {0}"));
                                    break;
                                case "Telefon":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "NN_Telefon", "Tel.: {0}"));
                                    break;
                                case "EmailZakaznika":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "Email",
                                            "E-mail: {0}"));
                                    break;

                                case "Datum":
                                    {
                                        // The choice is made once, from the first row of tblMAP.
                                        // The chosen binding is then used for the cell whatever
                                        // the other rows hold.
                                        DateTime someDateTime;
                                        // If DatumStorna parses as a date, the order counts as
                                        // cancelled and the cancellation date is shown instead of
                                        // the modified date.
                                        if (DateTime.TryParse(tblMAP.Rows[0]["DatumStorna"].ToString(), out someDateTime))
                                            cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumStorna",
                                                "Dátum storna: {0}"));
                                        else
                                            cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumModif",
                                                "Dátum: {0}"));
                                    }
                                    break;

                                case "AutoOpravUkon":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "OpravaUkon",
                                            "Oprava | Úkon: {0}"));
                                    break;
                                case "Zlava":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "Zlava",
                                            "Sadzba zľavy: {0}"));
                                    break;
                                case "CisloKVypise":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "CisloKVypise",
                                            "Číslo FAKT: {0}"));
                                    break;
                                case "CisloF":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "CisloFaktury",
                                            "Číslo ZL: {0}"));
                                    break;
                                case "KmDovod":
                                    cell.DataBindings.Add(
                                        new XRBinding("Text", tblMAP, "Km",
                                            "Stav Km: {0}"));
                                    break;

                                // The station cell gets plain text rather than a binding. Other
                                // projects show the storage name alone. CalrenixAuto shows the
                                // storage name followed by three spaces, "Prevádzka:" and the
                                // cash-register invoice name, for example "A   Prevádzka: B".
                                case "nazovStanic":
                                    {
                                        string zakazka = "";
                                        if (ProjectConfiguration.ProjectName() == ProjectName.CalrenixAuto)
                                            zakazka = "   Prevádzka: " + Session.CashRegisterReceiveInvoiceName;

                                        cell.Text = Session.GetMyStorageName() + zakazka;
                                    }
                                    break;
                            }
                        }
                    }

                    // The print timestamp is written only when DatumPrijatia parses, and the
                    // parsed value is kept for the subreport Datum below.
                    if (DateTime.TryParse(tblMAP.Rows[0]["DatumPrijatia"].ToString(), out datumPrijatia))
                        report.FindControl("xrPageInfo9", true).Text = DateTime.Now.Date.Day + "." + DateTime.Now.Date.Month + "." +
                                                  DateTime.Now.Date.Year + "   " + DateTime.Now.ToShortTimeString();

                    // A combined brand and model text column is added for the subreport to bind
                    // to.
                    tblMAP.Columns.Add("KS_Postavy", System.Type.GetType("System.String"));
                    // Convert.ToString returns an empty string for DBNull, so a missing brand with
                    // a model M gives " M". The column is filled before the filtering below, so
                    // rows that are later deleted are processed too.
                    foreach (DataRow r in tblMAP.Rows)
                    {
                        r["KS_Postavy"] = Convert.ToString(r["KS_AbbrGlobal"]) + " " +
                                          Convert.ToString(r["KS_AbbrLocalCar"]);

                    }

                    // PopisOpravy from the first row becomes the subreport's Autozoznam text.
                    oprava = tblMAP.Rows[0]["PopisOpravy"].ToString();
                    if (tblMAP.Rows[0]["Km"].ToString() == "")
                    {
                        km = 0;
                    }
                    else
                        km = Convert.ToDouble(tblMAP.Rows[0]["Km"]);

                    // Numbers stored with the project-wide separator are converted to the current
                    // culture's separator before decimal.Parse. Otherwise parsing would fail or
                    // misread the value in a culture with a different separator.
                    zlava =
                        decimal.Parse(tblMAP.Rows[0]["Zlava"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    // Only CalrenixAuto takes the rate from the first row's Dph column. Other
                    // projects keep the default of 20 for the subreport's DPH property.
                    if (ProjectConfiguration.ProjectName() == ProjectName.CalrenixAuto)
                        dph = decimal.Parse(
                            tblMAP.Rows[0]["Dph"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                                Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));

                    // rw.Delete only marks a row as Deleted while the loop is running. A marked
                    // row stays in Rows.Count until changes are accepted, which is why the
                    // enumeration does not break.
                    foreach (DataRow rw in tblMAP.Rows)
                    {
                        // DBNull in Nazov converts to an empty string, so such rows are dropped
                        // too. A named row must hold a parsable CenaS_DPH, because decimal.Parse
                        // throws on an empty string. For example, a stored zero parses as 0 and
                        // the row is removed.
                        if (Convert.ToString(rw["Nazov"]) == "")
                            rw.Delete();
                        else if (
                            decimal.Parse(rw["CenaS_DPH"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                                Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator)) == 0)
                            rw.Delete();
                    }
                    // AcceptChanges physically removes the rows marked Deleted. After it,
                    // Rows.Count counts only kept rows and Rows[0] is the first kept row. Reading
                    // a field of a row still marked Deleted would throw
                    // DeletedRowInaccessibleException.
                    tblMAP.AcceptChanges();

                    // xrSubreport1's ReportSource must be a ReportObj_wl. From here on, everything
                    // the subreport prints besides its own layout is passed through its
                    // properties.
                    XRSubreport xrMaterial = (XRSubreport)report.FindControl("xrSubreport1", true);
                    XRSubreport xrSubreportFirma;
                    ((ReportObj_wl)xrMaterial.ReportSource).Autozoznam = oprava;

                    // With no kept rows, no labor row is added, DPHPraca is set to 20 and both
                    // sums stay 0.
                    if (tblMAP.Rows.Count > 0)
                    {
                        // NewRow gives a detached row with the current schema, including
                        // KS_Postavy. The row joins the table only at InsertAt.
                        row = tblMAP.NewRow();
                        decimal cisloDph;
                        decimal cenaSDph;

                        if (ProjectConfiguration.ProjectName() != ProjectName.CalrenixAuto)
                        {
                            // For other projects, the rate used to remove VAT from labor comes
                            // from the first kept row's DPH column.
                            cisloDph = decimal.Parse(tblMAP.Rows[0]["DPH"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                                Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                        }
                        else
                        {
                            // For CalrenixAuto the rate for taking VAT out of labor is fixed at 20
                            // and does not come from the row.
                            cisloDph = 20;
                        }

                        // The labor total is read from the first row. The formula removes VAT only
                        // when the rate is nonzero, for example 120 at 20% gives 120 / 1.2 = 100.
                        cenaSDph = decimal.Parse(tblMAP.Rows[0]["CenaCelkomPraca"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                                Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                        sumaPraca = cisloDph == 0
                            ? cenaSDph : cenaSDph / (1 + (cisloDph / 100)); // spat na cenu bez DPH                    
                        // The material total is taken as stored from the first kept row's
                        // CenaCelkomMaterial. No VAT is removed from it here.
                        sumaMaterial = decimal.Parse(tblMAP.Rows.Count > 0
                            ? tblMAP.Rows[0]["CenaCelkomMaterial"].ToString()
                                .Replace(ProjectConstants.AlwaysDecimalSeparator,
                                    Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                            : 0.ToString()); // spat na cenu bez DPH     

                        // For projects other than CalrenixAuto, labor is rounded to 2 decimals and
                        // shown as a VAT-free row placed first in the table.
                        if (ProjectConfiguration.ProjectName() != ProjectName.CalrenixAuto)
                        {
                            // The round trip through ToString("F2") and decimal.Parse rounds to
                            // two places in the current culture, so 83.3333 becomes 83.33.
                            sumaPraca = decimal.Parse(sumaPraca.ToString("F2")); // zaokruhlim na 2 des. miesta
                            sumaMaterial = decimal.Parse(sumaMaterial.ToString("F2")); // zaokruhlim na 2 des. miesta

                            row["KS_AbbrGlobal"] = "PRÁCA";
                            row["KS_AbbrLocalCar"] = "";
                            row["Mnozstvo"] = 1;
                            row["JednotkaKod"] = "hod.";
                            row["CisloKatalog"] = "";
                            row["Nazov"] = "Práca";
                            // All four price columns get the same VAT-free amount, so with a
                            // quantity of 1 the unit price equals the line total.
                            row["Cena"] = sumaPraca.ToString();
                            row["CenaS_DPH"] = sumaPraca.ToString();
                            row["CenaCelkom"] = sumaPraca.ToString();
                            row["CenaCelkomS_DPH"] = sumaPraca.ToString();
                            row["Dph"] = 0;
                            // Inserting at position 0 puts the labor row ahead of all material
                            // rows.
                            tblMAP.Rows.InsertAt(row, 0);
                            ((ReportObj_wl)xrMaterial.ReportSource).DPHPraca = 0;
                        }
                        else
                        {
                            row["KS_AbbrGlobal"] = "PRÁCA"; 
                            row["KS_AbbrLocalCar"] = "";
                            row["Mnozstvo"] = 1;
                            row["JednotkaKod"] = "hod.";
                            row["CisloKatalog"] = "";
                            row["Nazov"] = "Práca";
                            row["Cena"] = sumaPraca.ToString();
                            // For CalrenixAuto, labor gets 20% VAT added back, for example 100
                            // becomes 120. The row goes at the end and sumaPraca then holds the
                            // amount with VAT.
                            row["CenaS_DPH"] = (sumaPraca * (1 + 0.01m * 20)).ToString();
                            row["CenaCelkom"] = sumaPraca.ToString();
                            row["CenaCelkomS_DPH"] = (sumaPraca * (1 + 0.01m * 20)).ToString();  //DPH 20%
                            row["Dph"] = 20;
                            ((ReportObj_wl)xrMaterial.ReportSource).DPHPraca = 20;
                            sumaPraca = sumaPraca*(1 + 0.01m*20);
                            // Inserting at Rows.Count appends the labor row after all material
                            // rows. Because sumaPraca now includes VAT, the note below adds, for
                            // example, material 50 and labor 120 and prints 170.00.
                            tblMAP.Rows.InsertAt(row, tblMAP.Rows.Count);
                        }

                        // The firm-info subreports in FirmInfo are filled only for CalrenixAuto
                        // and only when kept rows exist. For other projects this loop visits the
                        // subreports but changes nothing.
                        foreach (XRControl c in ((XRPanel)report.FindControl("FirmInfo", true)).Controls)
                        {
                            
                            if (c is XRSubreport)
                            {
                                xrSubreportFirma = (XRSubreport) c;
                                 
                                if (ProjectConfiguration.ProjectName() == ProjectName.CalrenixAuto)
                                    oFunctions.ReportFirmInfo(ref xrSubreportFirma);                      
                            }
                        }
                    }
                    else
                    {
                        ((ReportObj_wl)xrMaterial.ReportSource).DPHPraca = 20;
                    }

                    // poznamka na koniec...
                    var xrLabel = (XRLabel) report.FindControl("xrLabel_note", true);
                    // The note prints (material + labor) rounded to 2 decimals. For example, 200
                    // gives 200.00.
                    xrLabel.Text =
                        "Táto zákazka nie je faktúru. Orientačná cena zákazky bez DPH je : " +
                        (Math.Round(sumaMaterial + sumaPraca, 2)).ToString("0.00") + " €.";
                    // CanGrow together with Multiline lets the long note wrap and makes the label
                    // taller instead of clipping the text.
                    xrLabel.CanGrow = true;
                    xrLabel.Multiline = true;

                    // The order id is concatenated straight into the SQL text. It is an int taken
                    // from the selector.
                    string query = "SELECT top 1 CisloFaktury as CF, CisloKVypise as CKV FROM dbo.tbLBezpecnostCentrum WHERE Id = " + idAuto;
                    // Only the first table of the result is read. When it has no row, cislo stays
                    // empty and the length check below keeps it empty.
                    System.Data.DataTable cisla =
                        oFunctions.FillDataSet(query).Tables[0];
                    if (cisla.Rows.Count > 0)
                    {
                        // CKV is the alias of CisloKVypise in the query above.
                        cislo = cisla.Rows[0]["CKV"].ToString();
                    }

                    // Statement numbers shorter than 7 characters are blanked, and only longer
                    // ones are passed to the subreport.
                    if (cislo.Length < 7)
                    {
                        cislo = "";
                    }

                    ((ReportObj_wl) xrMaterial.ReportSource).Cislo = cislo;
                    ((ReportObj_wl) xrMaterial.ReportSource).TxSadzbaDPHPraca.Text = "";
                    ((ReportObj_wl) xrMaterial.ReportSource).TxSadzbaDPHMaterial.Text = "";
                    ((ReportObj_wl)xrMaterial.ReportSource).TypList = typListu;
                    ((ReportObj_wl)xrMaterial.ReportSource).Zlava = zlava;
                    ((ReportObj_wl)xrMaterial.ReportSource).DPH = dph;
                    ((ReportObj_wl)xrMaterial.ReportSource).TxPriemPoh.Visible = false;
                    ((ReportObj_wl)xrMaterial.ReportSource).TxMeno.Visible = false;
                    ((ReportObj_wl)xrMaterial.ReportSource).TxDatum.Visible = false;
                    ((ReportObj_wl)xrMaterial.ReportSource).TxPodpisovyLimit.Visible = false;
                    ((ReportObj_wl)xrMaterial.ReportSource).lbZoznam.Visible = false;
                    ((ReportObj_wl)xrMaterial.ReportSource).LabelInfolabel.Visible = false;
                    ((ReportObj_wl)xrMaterial.ReportSource).SumaPraca = sumaPraca;
                    ((ReportObj_wl)xrMaterial.ReportSource).SumaMaterial = sumaMaterial;
                    ((ReportObj_wl)xrMaterial.ReportSource).Km = km.ToString();
                    ((ReportObj_wl) xrMaterial.ReportSource).Spz = tblMAP.Rows.Count > 0 ? tblMAP.Rows[0]["ECV_Imp"].ToString() : "";
                    // TryParse set datumPrijatia to DateTime.MinValue when DatumPrijatia did not
                    // parse. In exactly that case Datum is not assigned, and the subreport keeps
                    // whatever Datum it already had.
                    if (datumPrijatia != DateTime.MinValue)
                        ((ReportObj_wl)xrMaterial.ReportSource).Datum = datumPrijatia.ToString("dd.MM.yyyy");
                    ((ReportObj_wl)xrMaterial.ReportSource).DataSourceForReport_wl = tblMAP;
                }
            }
            // For projects other than CalrenixAuto, the recipient panel gets the firm-info
            // subreport, and every other child is assumed to be an XRTableCell holding the
            // disclaimer text.
            if (ProjectConfiguration.ProjectName() != ProjectName.CalrenixAuto)
            {
                XRSubreport xrSubreportFirma;
                // This block runs for every outcome of the order lookup, including a null or empty
                // tblMAP. ReportFirmInfo receives each subreport by ref.
                foreach (XRControl c in ((XRPanel)report.FindControl("panelZneniePrijimatela", true)).Controls)
                {
                    if (c is XRSubreport)
                    {
                        xrSubreportFirma = (XRSubreport)c;
                        oFunctions.ReportFirmInfo(ref xrSubreportFirma);
                    }
                    else
                    {
                        ((XRTableCell)c).Text = "Firma udáva technický stav vozidla z objektívneho hľadiska, " +
                             "ktorý je zhotoviteľnou servisnou organizáciou posúdný na základe vizuálnej obhliadky. " +
                             "Takto zistený technický stav slúži ako podklad na realizáciu opravy voziďla. " +
                             "Firma nezodpovedá za funkčnosť častí, ktoré majú charakter záručných dielov resp. inak " +
                             "zaručovaných častí v čase od dokončenia zákazky do vypršania záručnej doby. " +
                             "Táto zákazka nie je faktúrou.";
                    }
                }
            }
            });
        }

        /// <summary>
        /// This fills the gas conversion work order. It has the same header bindings as the service
        /// order, and each subreport in panelKomplet is filled with one kit order row from
        /// tblKomplet.
        /// </summary>
        private void ExportCalrenixAutoZakazkovyListLpgMontazFillReport(XtraReport report)
        {
            // As in the service order, idAuto stays -1 unless the control with ElementId 1084 sets
            // it.
            int idAuto = -1;
            DataTable tblMAP = null;
            // tblKomplet holds one row per kit order, and the ModelAuta and zlOrder columns are
            // read from it below. It can be null or empty independently of tblMAP.
            DataTable tblKomplet = null;
            XRTableCell cell = null;
            string typListu = "";
            decimal zlava = 0;
            decimal dph = 20;
            DataRow row = null;
            DateTime datumPrijatia = DateTime.MinValue;
            string oprava = "";
            double km = 0;
            decimal sumaCelkom = 0;
            string cislo = "";

            // The lambda wraps the whole fill. The inner Action runs synchronously, so idAuto is
            // set before it is tested.
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(() =>
                {
                    new Action(delegate()
                                   {
                                       #region Setup: Controls

                                       foreach (Control control in AllControls)
                                       {
                                           switch (((MetaElement) control.Tag).ElementId)
                                           {
                                               case 1084: // id nakladky
                                                   idAuto = Convert.ToInt32(((MetaEnumeratorWithLabel) control).SelectedValue);
                                                   break;
                                           }
                                       }

                                       #endregion
                                   }).Invoke();

            if (idAuto > -1)
            {
                tblMAP = CalrenixAuto_GetMaterialAPracaByZL_Id(idAuto);
                // Both lookups use the same idAuto. The kit table is loaded even when tblMAP turns
                // out empty, but it is used only inside the tblMAP check.
                tblKomplet = CalrenixAuto_GetMaterialAPracaKompletByZL_Id(idAuto);

                if (tblMAP != null && tblMAP.Rows.Count > 0)
                {
                    // This cell-to-column mapping repeats the service order's switch. The two
                    // switches are separate code, so a change to one must also be made in the
                    // other to keep them alike.
                    foreach (XRControl c in ((XRTable) report.FindControl("tableMaterialAPraca", true)).Rows.FirstRow.Cells)
                    {
                        if (c is XRTableCell)
                        {
                            cell = (XRTableCell) c;
                            switch (cell.Name)
                            {
                                case "Predmet":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Predmet",
                                        "Predmet: {0}") );
                                    break;
                                    
                                case "zmTel":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "NN_Telefon",
                                        "Telefón: {0}") );
                                    break;

                                case "EcvAuto":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "ECV_Imp",
                                        "ECV: {0}") );
                                    break;

                                case "DatumVyroby":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumVyroby",
                                        "Dátum výroby: {0}") );
                                    break;

                                case "VIN":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "VIN_Imp",
                                        "VIN: {0}") );
                                    break;

                                case "Znacka":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "KS_AbbrGlobal",
                                        "Značka: {0}") );
                                    break;

                                case "Model":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "KS_AbbrLocalCar",
                                        "Model: {0}"));
                                    break;

                                case "PRZ_Kod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "PRZ_Kod",
                                        "Palivo: {0}"));
                                    break;

                                case "POH_Kod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "POH_Kod",
                                        "Poháňanie: {0}"));
                                    break;

                                case "MotorKod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "MotorKod",
                                        "Motor: {0}"));
                                    break;

                                case "Vyrobca":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Vyrobca",
                                        "Výrobca: {0}"));
                                    break;

                                case "DatumPrijatia":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumPrijatia",
                                        "Dátum príjatia: {0}"));
                                    break;

                                case "DatumHotovo":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumHotovo",
                                        "Dátum hotovo: {0}"));
                                    break;

                                case "DatumPreberania":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumPreberania",
                                        "Dátum preberania: {0}"));
                                    break;

                                case "DatumPrevzatia":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumPrevzatia",
                                        "Dátum prevzatia: {0}"));
                                    break;

                                case "typFaktur":
                                    cell.Text = "Zákaznícka objednávka";
                                    typListu = "ZAL";
                                    break;

                                case "ZmluvnyTech":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "ZmluvnyTech",
                                        "Zmluvný technik: {0}"));
                                    break;

                                case "Vodic":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "NN_Vodic",
                                        "Zákazník: {0}"));
                                    break;

                                case "Telefon":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "NN_Telefon",
                                        "Tel.: {0}"));
                                    break;

                                case "EmailZakaznika":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Email",
                                        "E-mail: {0}"));
                                    break;

                                case "Datum":
                                    {
                                        DateTime someDateTime;
                                        if (DateTime.TryParse(tblMAP.Rows[0]["DatumStorna"].ToString(), out someDateTime))
                                            cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumStorna",
                                                "Dátum storna: {0}"));
                                        else
                                            cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumModif",
                                                "Dátum: {0}"));
                                    }
                                    break;

                                case "AutoOpravUkon":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "OpravaUkon",
                                        "Oprava | Úkon: {0}"));
                                    break;

                                case "Zlava":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Zlava",
                                        "Sadzba zľavy: {0}"));
                                    break;

                                case "CisloKVypise":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "CisloKVypise",
                                        "Číslo FAKT: {0}"));
                                    break;

                                case "CisloF":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "CisloFaktury",
                                        "Číslo ZL: {0}"));
                                    break;

                                case "KmDovod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Km",
                                        "Stav Km: {0}"));
                                    break;

                                case "nazovStanic":
                                    {
                                        string zakazka = "";
                                        if (ProjectConfiguration.ProjectName() == ProjectName.CalrenixAuto)
                                            zakazka = "   Prevádzka: " + Session.CashRegisterReceiveInvoiceName;

                                        cell.Text = Session.GetMyStorageName() + zakazka;
                                    }
                                    break;
                            }
                        }
                    }

                    // db komlpet panely
                    foreach (XRControl panel in ((XRPanel) report.FindControl("panelKomplet", true)).Controls)
                    {
                        // Each child of panelKomplet is cast to XRPanel, so panelKomplet may
                        // contain only panels. A null tblKomplet leaves all of them untouched.
                        if (tblKomplet != null)
                        {
                            if (tblKomplet.Rows.Count > 0)
                            {
                                // i restarts at 0 for each inner panel, so every panel maps its
                                // children to kit rows starting from the first. For example, two
                                // panels holding only two subreports each both show kit rows 0 and
                                // 1.
                                int i = 0;
                                foreach (XRControl control in ((XRPanel) panel).Controls.Cast<XRControl>().ToList())
                                {
                                    if (control is XRSubreport)
                                    {
                                        // Each kit subreport's source must be a ReportObj_wl. Its
                                        // order id comes from Convert.ToInt32 on zlOrder, which
                                        // throws InvalidCastException for a DBNull value.
                                        XRSubreport xrMaterialKomplet = (XRSubreport) control;

                                        // The i-th subreport gets kit row i, with its own order
                                        // data loaded by zlOrder. Subreports beyond the number of
                                        // kit rows are removed.
                                        if (i < tblKomplet.Rows.Count)
                                        {
                                            ((ReportObj_wl) xrMaterialKomplet.ReportSource).Autozoznam = tblKomplet
                                                .Rows[i]["ModelAuta"].ToString();
                                            ((ReportObj_wl) xrMaterialKomplet.ReportSource).DataSourceForReport_wl =
                                                CalrenixAuto_GetMaterialAPracaByZL_Id(
                                                    Convert.ToInt32(tblKomplet.Rows[i]["zlOrder"]));
                                        }
                                        else
                                        {
                                            // This removes the current subreport. The loop runs
                                            // over a copy of the panel's Controls.
                                            panel.Controls.Remove(control);
                                        }
                                    }

                                    // i counts every child control, not only subreports, so
                                    // non-subreport children shift which kit row each subreport
                                    // gets.
                                    i++;
                                }
                            }
                            else
                            {
                                // With an empty kit table no subreport is removed. Each one keeps
                                // its place with an empty Autozoznam, and this method sets no data
                                // source for it.
                                foreach (XRControl control in ((XRPanel) panel).Controls)
                                {
                                    if (control is XRSubreport)
                                    {
                                        XRSubreport xrMaterialKomplet = (XRSubreport) control;
                                        ((ReportObj_wl) xrMaterialKomplet.ReportSource).Autozoznam = "";
                                    }
                                }
                            }
                        }
                    }


                    // The timestamp text has no zero padding. Day, month and year are joined with
                    // dots, followed by three spaces and the short time in the current culture, so
                    // the 5th day of the 3rd month prints as 5.3. before the year.
                    if (DateTime.TryParse(tblMAP.Rows[0]["DatumPrijatia"].ToString(), out datumPrijatia))
                        report.FindControl("xrPageInfo9", true).Text = DateTime.Now.Date.Day + "." + DateTime.Now.Date.Month + "." +
                                                  DateTime.Now.Date.Year + "   " + DateTime.Now.ToShortTimeString();

                    // As in the service order, KS_Postavy is the brand and model joined by a
                    // space.
                    tblMAP.Columns.Add("KS_Postavy", System.Type.GetType("System.String"));
                    foreach (DataRow r in tblMAP.Rows)
                    {
                        r["KS_Postavy"] = Convert.ToString(r["KS_AbbrGlobal"]) + " " +
                                          Convert.ToString(r["KS_AbbrLocalCar"]);
                    }

                    // oprava is passed to xrSubreport2 as its Autozoznam below.
                    oprava = tblMAP.Rows[0]["PopisOpravy"].ToString();
                    if (tblMAP.Rows[0]["Km"].ToString() == "")
                    {
                        km = 0;
                    }
                    else
                        km = Convert.ToDouble(tblMAP.Rows[0]["Km"]);

                    // zlava and dph use the same separator conversion as in the service order. An
                    // empty Zlava string makes decimal.Parse throw FormatException.
                    zlava = decimal.Parse(tblMAP.Rows[0]["Zlava"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                        Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    if (ProjectConfiguration.ProjectName() == ProjectName.CalrenixAuto)
                        dph = decimal.Parse(tblMAP.Rows[0]["Dph"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));

                    // Rows are only marked Deleted here, and no AcceptChanges follows in this
                    // method, so they stay in Rows in that state. Because && short-circuits,
                    // CenaCelkomS_DPH is parsed only when CenaS_DPH is zero.
                    foreach (DataRow rw in tblMAP.Rows)
                    {
                        // A row is dropped when it has no name or when both its unit price and
                        // total with VAT are zero. The service order instead drops a row on a zero
                        // unit price alone.
                        if (rw["Nazov"].ToString() == "" || (Decimal.Parse(rw["CenaS_DPH"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator, Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator)) == 0 && Decimal.Parse(rw["CenaCelkomS_DPH"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator, Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator)) == 0))
                            rw.Delete();
                    }

                    // xrSubreport2 must exist and have a ReportObj_wl source. This method sets
                    // only its Autozoznam.
                    XRSubreport xrMaterial = (XRSubreport) report.FindControl("xrSubreport2", true);
                   
                    ((ReportObj_wl) xrMaterial.ReportSource).Autozoznam = oprava;
                }
            }
            // The recipient panel is handled as in the service order, and this block runs whether
            // or not an order was found.
            if (ProjectConfiguration.ProjectName() != ProjectName.CalrenixAuto)
            {
                XRSubreport xrSubreportFirma;
                foreach (XRControl c in ((XRPanel)report.FindControl("panelZneniePrijimatela", true)).Controls)
                {
                    if (c is XRSubreport)
                    {
                        xrSubreportFirma = (XRSubreport)c;
                        oFunctions.ReportFirmInfo(ref xrSubreportFirma);
                    }
                    else
                    {
                        ((XRTableCell)c).Text = "Firma udáva technický stav vozidla z objektívneho hľadiska, " +
                             "ktorý je zhotoviteľnou servisnou organizáciou posúdný na základe vizuálnej obhliadky. " +
                             "Takto zistený technický stav slúži ako podklad na realizáciu opravy voziďla. " +
                             "Firma nezodpovedá za funkčnosť častí, ktoré majú charakter záručných dielov resp. inak " +
                             "zaručovaných častí v čase od dokončenia zákazky do vypršania záručnej doby. " +
                             "Táto zákazka nie je faktúrou.";
                    }
                }
            }
                });
        }

        /// <summary>
        /// This fills the goods-sale work order. It has no labor row, the VAT rate always comes
        /// from the data, and the discount shown in the subreport is forced to 0.
        /// </summary>
        private void ExportCalrenixAutoZakazkovyListPredajTovaruFillReport(XtraReport report)
        {
            // idAuto comes from the control with ElementId 1084. The same id is used both for the
            // order lookup and for the invoice query in the header switch.
            int idAuto = -1;
            DataTable tblMAP = null;
            XRTableCell cell = null;
            string typListu = "";
            // This default of 20 is replaced from the first row, for every project, whenever
            // tblMAP has rows.
            decimal dph = 20;
            DataRow row = null;
            DateTime datumPrijatia = DateTime.MinValue;
            // Accumulates CenaCelkomS_DPH over the rows the filter below keeps. Together with dph,
            // it produces the price in the note.
            decimal sumaCelkomSDph = 0;
            decimal sumaCelkomBezDph = 0;
            string cislo = "";

            // The lambda wraps the whole fill. The inner Action below runs synchronously, so
            // idAuto is set before it is tested.
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(() =>
            {
                new Action(delegate()
                {
                    #region Setup: Controls

                    foreach (Control control in AllControls)
                    {
                        switch (((MetaElement) control.Tag).ElementId)
                        {
                            case 1084: // id nakladky
                                idAuto = Convert.ToInt32(((MetaEnumeratorWithLabel) control).SelectedValue);
                                break;
                        }
                    }

                    #endregion
                }).Invoke();

            if (idAuto > -1)
            {
                tblMAP = CalrenixAuto_GetMaterialAPracaByZL_Id(idAuto);

                // A null or empty table skips the header, totals and subreport setup. This method
                // has no recipient-panel block after it.
                if (tblMAP != null && tblMAP.Rows.Count > 0)
                {
                    // The header mapping matches the other two orders, except that AutoOpravUkon
                    // and Zlava have no case here and typListuPrvysRiadok is added.
                    foreach (XRControl c in ((XRTable) report.FindControl("tableMaterialAPraca", true)).Rows.FirstRow.Cells)
                    {
                        if (c is XRTableCell)
                        {
                            cell = (XRTableCell) c;
                            switch (cell.Name)
                            {
                                case "Predmet":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Predmet",
                                        "Predmet: {0}") );
                                    break;
                                    
                                case "zmTel":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "NN_Telefon",
                                        "Telefón: {0}") );
                                    break;

                                case "EcvAuto":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "ECV_Imp",
                                        "ECV: {0}") );
                                    break;

                                case "DatumVyroby":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumVyroby",
                                        "Dátum výroby: {0}") );
                                    break;

                                case "VIN":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "VIN_Imp",
                                        "VIN: {0}") );
                                    break;

                                case "Znacka":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "KS_AbbrGlobal",
                                        "Značka: {0}") );
                                    break;

                                case "Model":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "KS_AbbrLocalCar",
                                        "Model: {0}"));
                                    break;

                                case "PRZ_Kod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "PRZ_Kod",
                                        "Palivo: {0}"));
                                    break;

                                case "POH_Kod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "POH_Kod",
                                        "Poháňanie: {0}"));
                                    break;

                                case "MotorKod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "MotorKod",
                                        "Motor: {0}"));
                                    break;

                                case "Vyrobca":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Vyrobca",
                                        "Výrobca: {0}"));
                                    break;

                                case "DatumPrijatia":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumPrijatia",
                                        "Dátum príjatia: {0}"));
                                    break;

                                case "DatumHotovo":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumHotovo",
                                        "Dátum hotovo: {0}"));
                                    break;

                                case "DatumPreberania":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumPreberania",
                                        "Dátum preberania: {0}"));
                                    break;

                                case "DatumPrevzatia":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumPrevzatia",
                                        "Dátum prevzatia: {0}"));
                                    break;

                                case "typFaktur":
                                    cell.Text = "Zákaznícka objednávka";
                                    typListu = "ZAL";
                                    break;

                                case "ZmluvnyTech":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "ZmluvnyTech",
                                        "Zmluvný technik: {0}"));
                                    break;

                                case "Vodic":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "NN_Vodic",
                                        "Zákazník: {0}"));
                                    break;

                                case "Telefon":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "NN_Telefon",
                                        "Tel.: {0}"));
                                    break;

                                case "EmailZakaznika":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Email",
                                        "E-mail: {0}"));
                                    break;

                                case "Datum":
                                {
                                    DateTime someDateTime;
                                    if (DateTime.TryParse(tblMAP.Rows[0]["DatumStorna"].ToString(), out someDateTime))
                                        cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumStorna", "Dátum storna: {0}"));
                                    else
                                        cell.DataBindings.Add(new XRBinding("Text", tblMAP, "DatumModif","Dátum: {0}"));
                                }
                                    break;

                                case "CisloKVypise":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "CisloKVypise",
                                        "Číslo FAKT: {0}"));
                                    break;

                                case "CisloF":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "CisloFaktury",
                                        "Číslo ZL: {0}"));
                                    break;

                                case "KmDovod":
                                    cell.DataBindings.Add(new XRBinding("Text", tblMAP, "Km",
                                        "Stav Km: {0}"));
                                    break;

                                case "nazovStanic":
                                {
                                    string zakazka = "";
                                    if (ProjectConfiguration.ProjectName() == ProjectName.CalrenixAuto)
                                        zakazka = "   Prevádzka: " + Session.CashRegisterReceiveInvoiceName;

                                    cell.Text = Session.GetMyStorageName() + zakazka;
                                }
                                    break;

                                case "typListuPrvysRiadok":
                                    cell.Text = "Faktúra";

                                    // The header caption defaults to Faktúra. The query only
                                    // confirms that an invoice with this id exists, because its
                                    // popis column is the constant Faktúra.
                                    System.Data.DataTable tblTypListu =
                                        oFunctions.FillDataSet("SELECT 'Faktúra' as popis, ti.Nazov as nazov FROM tbInvoice as i INNER JOIN tbInvoiceType as ti ON ti.Kod = i.InvoiceType WHERE i.Id = " + idAuto).Tables[0];

                                    if (tblTypListu.Rows.Count > 0)
                                    {
                                        cell.Text = tblTypListu.Rows[0]["popis"].ToString();
                                    }
                                    break;
                            }
                        }
                    }

                    if (DateTime.TryParse(tblMAP.Rows[0]["DatumPrijatia"].ToString(), out datumPrijatia))
                        report.FindControl("xrPageInfo9", true).Text = DateTime.Now.Date.Day + "." + DateTime.Now.Date.Month + "." +
                                                  DateTime.Now.Date.Year + "   " + DateTime.Now.ToShortTimeString();

                    tblMAP.Columns.Add("KS_Postavy", System.Type.GetType("System.String"));
                    foreach (DataRow r in tblMAP.Rows)
                    {
                        r["KS_Postavy"] = Convert.ToString(r["KS_AbbrGlobal"]) + " " +
                                          Convert.ToString(r["KS_AbbrLocalCar"]);
                    }

                    // Here the VAT rate is always read from the first row for every project, while
                    // the other orders use it only for CalrenixAuto.
                    dph = decimal.Parse(tblMAP.Rows[0]["Dph"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator,
                        Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));

                    // Each kept row adds its CenaCelkomS_DPH, so rows of 60 and 40 give 100, and
                    // removed rows are never counted. A kept row needs a parsable CenaCelkomS_DPH.
                    // No AcceptChanges follows, so removed rows stay marked Deleted in the table
                    // that becomes the data source.
                    foreach (DataRow rw in tblMAP.Rows)
                    {
                        if (rw["Nazov"].ToString() == "" || (Decimal.Parse(rw["CenaS_DPH"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator, Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator)) == 0 && Decimal.Parse(rw["CenaCelkomS_DPH"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator, Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator)) == 0))
                            rw.Delete();
                        else
                            sumaCelkomSDph += Decimal.Parse(rw["CenaCelkomS_DPH"].ToString().Replace(ProjectConstants.AlwaysDecimalSeparator, Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    }

                    // xrSubreport8 is the goods-sale subreport. FirmInfo and signArea are searched
                    // inside its ReportSource, not in the main report, and ReportFirmInfo runs on
                    // firm subreports only for CalrenixAuto.
                    XRSubreport xrMaterial = (XRSubreport) report.FindControl("xrSubreport8", true);
                    XRSubreport xrSubreportFirma;
                    foreach (XRControl c in ((XRPanel)xrMaterial.ReportSource.FindControl("FirmInfo", true)).Controls)
                    {                    
                        if (c is XRSubreport)
                        {
                            xrSubreportFirma = (XRSubreport) c;
                            if (ProjectConfiguration.ProjectName() == ProjectName.CalrenixAuto)
                                oFunctions.ReportFirmInfo(ref xrSubreportFirma);
                        }
                    }
                    // signArea must be an XRPanel inside the subreport's source. Subreports in it
                    // with other names stay visible.
                    foreach(XRControl c in ((XRPanel)xrMaterial.ReportSource.FindControl("signArea",true)).Controls)
                    {
                        if (c is XRSubreport)
                        {
                            // Two specific signature subreports are hidden by name on the
                            // goods-sale form.
                            if (((XRSubreport) c).Name == "xrSubreport9")
                                ((XRSubreport) c).Visible = false;
                            if (((XRSubreport) c).Name == "xrSubreport19")
                                ((XRSubreport) c).Visible = false;
                        }
                    }

                    // xrLabel_note is looked up in the main report, not in the subreport.
                    var xrLabel = (XRLabel) report.FindControl("xrLabel_note", true);
                    // The note derives the price without VAT from the VAT-inclusive total. The VAT
                    // share total*dph/(100+dph) is rounded to cents and subtracted. With a total
                    // of 120 and dph 20 the share is 20, which gives 100.00.
                    xrLabel.Text =
                        "Táto zákazka nie je faktúru. Orientačná cena zákazky bez DPH je : " +
                        (sumaCelkomSDph - Math.Round(sumaCelkomSDph*(dph/(100 + dph)), 2)).ToString("0.00") + " €.";
                    xrLabel.CanGrow = true;
                    xrLabel.Multiline = true;

                    ((ReportObj_wl) xrMaterial.ReportSource).TxZlava.Text = "0";
                    ((ReportObj_wl) xrMaterial.ReportSource).DataSourceForReport_wl = tblMAP;
                }
            }
            });
        }

        #region AppMethods

        /// <summary>
        /// This builds the revenue summary report as a pivot table. It has one row per period, a
        /// Material/Praca/Spolu column triple per invoice type plus a grand-total triple, and a
        /// footer row of column sums.
        /// </summary>
        private void ExportCalrenixAutoSumarTrziebFillReport(XtraReport report)
        {
            // Defaults to true, so without the ElementId 705 checkbox the query is asked for
            // amounts with VAT and labelDph reads "Tržby s DPH".
            bool bDph = true;
            DateTime? startDate = null;
            DateTime? endDate = null;
            // Holds the one-letter code until the inner switch replaces it with day, week, month
            // or year, which is the value the query receives. An unknown code is passed through
            // unchanged.
            string granularity = string.Empty;
            string granularityDisplay = string.Empty;
            Color customColor = Color.LightCoral;
            DataRow row = null;
            // Collects the distinct column-0 values, and each of them gets its own column triple.
            System.Collections.Generic.HashSet<string> invoiceNumbersList = null;
            // Collects the distinct column-1 period keys, and each of them gets one detail row.
            System.Collections.Generic.HashSet<string> periodsList = null;

            #region Fill: Parameters

            // As in the other methods, values set inside the delegate are read right after it.
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(() =>
            {
                foreach (Control control in AllControls)
                {
                    switch (((MetaElement) control.Tag).ElementId)
                    {
                        // Unlike the profit graph, these dates are not truncated, so the selected
                        // time of day passes through to the query.
                        case 702: // dtp
                            startDate = ((MetaDateTimePickerWithLabel) control).Value;

                            break;

                        case 703: // dtp
                            endDate = ((MetaDateTimePickerWithLabel) control).Value;
                            break;

                        case 704: // granularity
                            granularity = (string) ((MetaEnumeratorWithLabel) control).SelectedValue;

                            switch (granularity)
                            {
                                case "D":
                                    granularity = "day";
                                    granularityDisplay = "Deň";
                                    break;

                                case "W":
                                    granularity = "week";
                                    granularityDisplay = "Týždeň";
                                    break;

                                case "M":
                                    granularity = "month";
                                    granularityDisplay = "Mesiac";
                                    break;

                                case "Y":
                                    granularity = "year";
                                    granularityDisplay = "Rok";
                                    break;
                            }

                            break;

                        case 705: // chb
                            // Checked maps directly to bDph, which is passed to the query and also
                            // picks the labelDph caption.
                            bDph = ((MetaCheckBox) control).Checked;
                            break;
                    }
                }
            });

            SetReportControlText(report, "labelStartDate", startDate.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelendDate", endDate.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelGranularity", granularityDisplay);
            SetReportControlText(report, "labelDph", bDph ? "Tržby s DPH" : " Tržby bez DPH");

            #endregion

            // The font follows the same rule as in the graph: the form's font family at 9 pixels.
            report.Font = new Font(this.Font.Name, 9, FontStyle.Regular, GraphicsUnit.Pixel);

            #region Make Pivot Table

            // Rows are read by position. Column 0 is the invoice type, 1 is the period key, and 2,
            // 3 and 4 are material, labor and total, so the query's column order must match.
            var totalTable = CaldeRex_GetTableSumarTrzieb(granularity, startDate, endDate, bDph);
            // This member is updated here, presumably for the color helpers called below.
            AllInvoiceTypeStrings = getInvoiceTypes().Values.ToList();

            // Tuple<string, string> compares by value, so a freshly built tuple with the same two
            // strings finds an existing key. The dictionary groups rows by (type, period).
            var invoiceTypesData = new System.Collections.Generic.Dictionary<Tuple<string, string>, List<DataRow>>();
            invoiceNumbersList = new System.Collections.Generic.HashSet<string>();
            periodsList = new System.Collections.Generic.HashSet<string>();

            // Rows are grouped by (invoice type, period), and the distinct invoice types and
            // periods are collected in the order they first appear.
            foreach (DataRow r in totalTable.Rows)
            {
                if (!invoiceTypesData.ContainsKey(new Tuple<string, string>(r[0].ToString(), r[1].ToString())))
                {
                    invoiceTypesData.Add(new Tuple<string, string>(r[0].ToString(), r[1].ToString()), new List<DataRow>() { r });
                }
                else
                {
                    invoiceTypesData[new Tuple<string, string>(r[0].ToString(), r[1].ToString())].Add(r);
                }

                // The order in which types are first seen sets the left-to-right order of their
                // column triples, because all later loops enumerate this set.
                if (!invoiceNumbersList.Contains(r[0].ToString()))
                {
                    invoiceNumbersList.Add(r[0].ToString());
                }

                if (!periodsList.Contains(r[1].ToString()))
                {
                    periodsList.Add(r[1].ToString());
                }
            }

            // Periods are sorted by the first whitespace-free token parsed as a date, so each
            // period key from the query must start with a parsable date. A HashSet built from an
            // ordered sequence keeps that order here only because nothing is removed, and later
            // code enumerates it to lay out rows.
            periodsList = new System.Collections.Generic.HashSet<string>(periodsList.OrderBy(x => DateTime.Parse(Regex.Match(x, @"[^\s]+").ToString())));

            // Column 0 is the string period column. Every column added in the loop below is
            // Double, and the footer relies on that to tell the two kinds apart.
            DataTable dataTable = new DataTable();
            DataColumn dtCol = new DataColumn();
            dtCol.DataType = typeof(String);
            // The name tableCellPeriod is compared literally later on to pick out the period cell.
            dtCol.ColumnName = "tableCellPeriod";
            dtCol.Caption = "Obdobie";
            dataTable.Columns.Add(dtCol);

            // One column triple of Material, Praca and Spolu is made per invoice type plus one
            // extra triple at the end that holds the per-period grand totals. With 2 invoice types
            // that is 1 + 3*3 = 10 columns.
            for (int i = 0; i < invoiceNumbersList.Count + 1; i++)
            {
                // Column names carry the triple index. With two types, tableCellMaterial0 belongs
                // to the first type and tableCellMaterial2 holds the grand totals.
                dataTable.Columns.Add(new DataColumn() { DataType = typeof(Double), ColumnName = "tableCellMaterial" + i, Caption = "Material" });
                dataTable.Columns.Add(new DataColumn() { DataType = typeof(Double), ColumnName = "tableCellPraca" + i, Caption = "Práca" });
                dataTable.Columns.Add(new DataColumn() { DataType = typeof(Double), ColumnName = "tableCellSum" + i, Caption = "Spolu" });
            }


            // create total row
            row = dataTable.NewRow();

            // Periods are laid out in the date order set above, one valueRow each. innerCounter
            // starts at 1. With types A and B, A fills columns 1 to 3 and B fills 4 to 6, and the
            // grand totals sit in 7 to 9, since Count is 10 and Count - 3 is 7.
            foreach (var period in periodsList)
            {
                DataRow valueRow = dataTable.NewRow();
                valueRow[0] = period;
                int innerCounter = 1;

                foreach (var invoiceType in invoiceNumbersList)
                {
                    if (invoiceTypesData.ContainsKey(new Tuple<string, string>(invoiceType, valueRow[0].ToString())))
                    {
                        var keyMapping = new Tuple<string, string>(invoiceType, valueRow[0].ToString());
                        // Only the first row for a given invoice type and period key is used. Any
                        // further rows grouped under the same key in invoiceTypesData are ignored.
                        valueRow[innerCounter] = invoiceTypesData[keyMapping][0][2].ToString();
                        row[innerCounter] = ConvertValue.ToDouble(row[innerCounter]) + ConvertValue.ToDouble(invoiceTypesData[keyMapping][0][2]);
                        innerCounter++;
                        valueRow[innerCounter] = invoiceTypesData[keyMapping][0][3].ToString();
                        row[innerCounter] = ConvertValue.ToDouble(row[innerCounter]) + ConvertValue.ToDouble(invoiceTypesData[keyMapping][0][3]);
                        innerCounter++;
                        valueRow[innerCounter] = invoiceTypesData[keyMapping][0][4].ToString();
                        row[innerCounter] = ConvertValue.ToDouble(row[innerCounter]) + ConvertValue.ToDouble(invoiceTypesData[keyMapping][0][4]);
                        innerCounter++;

                        // The last three columns accumulate the period's total across all invoice
                        // types. For example, Material 100 and 50 from two types give 150 in
                        // column Count - 3.
                        valueRow[dataTable.Columns.Count - 3] = ConvertValue.ToDouble(valueRow[dataTable.Columns.Count - 3]) + ConvertValue.ToDouble(invoiceTypesData[keyMapping][0][2]);
                        valueRow[dataTable.Columns.Count - 2] = ConvertValue.ToDouble(valueRow[dataTable.Columns.Count - 2]) + ConvertValue.ToDouble(invoiceTypesData[keyMapping][0][3]);
                        valueRow[dataTable.Columns.Count - 1] = ConvertValue.ToDouble(valueRow[dataTable.Columns.Count - 1]) + ConvertValue.ToDouble(invoiceTypesData[keyMapping][0][4]);

                    }
                    else
                    {
                        // When a type has no data for this period, zeros are written so the column
                        // positions of the following types stay aligned with the header triples.
                        valueRow[innerCounter++] = 0;
                        valueRow[innerCounter++] = 0;
                        valueRow[innerCounter++] = 0;
                    }
                }

                // These lines add this period's grand total into the total row. That row is never
                // added to dataTable and is only read later to fill tableSum.
                row[dataTable.Columns.Count - 3] = ConvertValue.ToDouble(row[dataTable.Columns.Count - 3]) + ConvertValue.ToDouble(valueRow[dataTable.Columns.Count - 3]);
                row[dataTable.Columns.Count - 2] = ConvertValue.ToDouble(row[dataTable.Columns.Count - 2]) + ConvertValue.ToDouble(valueRow[dataTable.Columns.Count - 2]);
                row[dataTable.Columns.Count - 1] = ConvertValue.ToDouble(row[dataTable.Columns.Count - 1]) + ConvertValue.ToDouble(valueRow[dataTable.Columns.Count - 1]);

                // Each period row is added only after all its type triples and grand totals have
                // been written.
                dataTable.Rows.Add(valueRow);
            }

            #endregion

            #region Fill: Nested Columns for main table

            // The designer's first-row cells are cleared and rebuilt, one per dataTable column,
            // between BeginInit and EndInit.
            var tableData = (XRTable)report.FindControl("tableData", true);
            tableData.BeginInit();
            tableData.Rows.FirstRow.Cells.Clear();

            int index = 0;

            foreach (DataColumn col in dataTable.Columns)
            {
                XRTableCell cell = new XRTableCell();
                // The cell name also serves as the binding member below, so it must equal the
                // column name.
                cell.Name = col.ColumnName;
                cell.TextAlignment = TextAlignment.MiddleCenter;
                // index counts only value columns because the period column is skipped before the
                // increment. Color lookup therefore works in value-column order, 0 to
                // 3*(types+1)-1.
                cell.BackColor = "tableCellPeriod".Equals(cell.Name) ? customColor : getReportDetailTableColorByColumnIndex(index++, invoiceNumbersList.ToList());
                // Columns whose names start with tableCellSum are bold. That covers each type's
                // Spolu column and the grand-total Spolu column.
                cell.Font = (cell.Name.Contains("tableCellSum") ? new Font(report.Font, FontStyle.Bold) : report.Font);
                // Every value cell uses the format with two decimals and a euro sign. The period
                // cell shows its raw text.
                XRBinding b = new XRBinding("Text", dataTable, cell.Name, "tableCellPeriod".Equals(cell.Name) ? "" : "{0:#,#0.00 €}");
                // Each cell binds to dataTable, which becomes the report's data source just below.
                cell.DataBindings.Add(b);
                tableData.Rows.FirstRow.Cells.Add(cell);
            }

            // The detail band runs once per period row of dataTable, and the detached total row is
            // not part of it.
            report.DataSource = dataTable;

            tableData.Borders = BorderSide.All;
            tableData.EndInit();

            #endregion

            #region Fill: Header Table

            // tableSubHeader gets 1 + 3*(types + 1) cells, the same count and order as the data
            // columns, so each caption sits above its column.
            var tableSubHeader = (XRTable)report.FindControl("tableSubHeader", true);
            tableSubHeader.BeginInit();

            tableSubHeader.Borders = BorderSide.All;
            tableSubHeader.Font = new Font(report.Font, FontStyle.Bold);
            tableSubHeader.Rows.FirstRow.Cells.Clear();

            tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
            {
                Text = "Obdobie",
                TextAlignment = TextAlignment.MiddleCenter,
                BackColor = customColor
            });

            for (int i = 0; i < invoiceNumbersList.Count + 1; i++)
            {
                // The extra final triple has no invoice type and gets an empty string. That gives
                // the color the lookup returns for "", and it lines up with the CELKOVO header
                // cells.
                string invoiceType = i < invoiceNumbersList.Count ? invoiceNumbersList.ToList()[i] : "";
                // All three caption cells of a triple take the color returned for their invoice
                // type, so they share one color.
                tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
                {
                    Text = "Materiál",
                    TextAlignment = TextAlignment.MiddleCenter,
                    BackColor = getReportColorBasedOnInvoiceType(invoiceType)
                });

                tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
                {
                    Text = "Práca",
                    TextAlignment = TextAlignment.MiddleCenter,
                    BackColor = getReportColorBasedOnInvoiceType(invoiceType)
                });
                tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
                {
                    Text = "Spolu",
                    TextAlignment = TextAlignment.MiddleCenter,
                    BackColor = getReportColorBasedOnInvoiceType(invoiceType)
                });
            }

            tableSubHeader.EndInit();

            #endregion

            #region Fill: Absolute Header Table

            // tableAbsoluteHeader is rebuilt with one empty leading cell, three cells per type and
            // three CELKOVO cells. That is again 1 + 3*(types + 1) cells, so each group spans its
            // type's triple.
            var tableAbsoluteHeader = (XRTable)report.FindControl("tableAbsoluteHeader", true);
            tableAbsoluteHeader.BeginInit();

            // The table has no bottom border, and the group edges come from the left and right
            // borders of each triple's outer cells.
            tableAbsoluteHeader.Borders = BorderSide.Top | BorderSide.Left  | BorderSide.Right ;
            tableAbsoluteHeader.TextAlignment = TextAlignment.MiddleCenter;
            tableAbsoluteHeader.Font = new Font(report.Font, FontStyle.Bold);
            tableAbsoluteHeader.Rows.FirstRow.Cells.Clear();

            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
            {
                Text = string.Empty,
            });

            // Each invoice type gets three header cells so they span its Material/Praca/Spolu
            // columns. The middle cell carries the name, and only the outer cells draw the left or
            // right border.
            foreach (var item in invoiceNumbersList)
            {
                tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
                {
                    Text = string.Empty,
                    Borders = BorderSide.Left | BorderSide.Top,
                    BackColor = getReportColorBasedOnInvoiceType(item)
                });

                tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
                {
                    Text = item,
                    Borders = BorderSide.Top,
                    BackColor = getReportColorBasedOnInvoiceType(item)
                });

                tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
                {
                    Text = string.Empty,
                    Borders = BorderSide.Top | BorderSide.Right,
                    BackColor = getReportColorBasedOnInvoiceType(item)
                });
            }

            // The CELKOVO cells get no BackColor, so they keep the table default. The grand-total
            // data columns take their color from the index lookup instead.
            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
            {
                Text = string.Empty,
                Borders = BorderSide.Left | BorderSide.Top
            });

            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
            {
                Text = "CELKOVO",
                Borders = BorderSide.Top
            });

            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell()
            {
                Text = string.Empty,
                Borders = BorderSide.Top | BorderSide.Right
            });

            tableAbsoluteHeader.EndInit();

            #endregion

            #region Fill Table: Absolute Total Row

            // tableSum is the footer built from the detached total row, with one cell per
            // dataTable column in the same order.
            var tableSum = (XRTable)report.FindControl("tableSum", true);
            tableSum.BeginInit();
            tableSum.Borders = BorderSide.All;
            tableSum.BorderWidth = 2;
            tableSum.TextAlignment = TextAlignment.MiddleCenter;
            tableSum.Rows.FirstRow.Cells.Clear();
            // index is reset to 0, so the footer colors follow the same value-column sequence as
            // the detail cells.
            index = 0;

            foreach (DataColumn col in dataTable.Columns)
            {
                // Only the period column is typed string. Every other column is Double and gets a
                // summed value.
                if (col.DataType.Equals(typeof(string)))
                {
                    // The period column's footer cell shows the caption Spolu in the period color.
                    tableSum.Rows.FirstRow.Cells.Add(new XRTableCell()
                    {
                        Text = "Spolu",
                        BackColor = customColor
                    });
                }
                else
                {
                    // C2 with the fr-FR culture gives two decimals, a comma as the decimal
                    // separator, a space as the group separator and a trailing euro sign, so
                    // 1234.5 prints as 1 234,50 €. This footer format ignores the current culture,
                    // while the detail cells apply the "#,#0.00 €" pattern in the current culture.
                    tableSum.Rows.FirstRow.Cells.Add(new XRTableCell()
                    {
                        Text = ConvertValue.ToDouble(row[col]).ToString("C2", CultureInfo.CreateSpecificCulture("fr-FR") ),
                        BackColor = getReportDetailTableColorByColumnIndex(index++, invoiceNumbersList.ToList()),  
                        Font = (col.ColumnName.Contains("tableCellSum") ? new Font(report.Font, FontStyle.Bold) : report.Font)
                    });
                }
            }

            tableSum.EndInit();

            #endregion

            // Landscape gives room for the columns, which grow by three with each invoice type.
            report.Landscape = true;
        }

        #endregion
    }
}
