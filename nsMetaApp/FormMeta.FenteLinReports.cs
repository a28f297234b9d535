/*
 * Builds DevExpress report content and chart styling for the form from SQL query results. One path
 * builds an order-line report entirely in code from date, establishment and payment-method
 * selections, then colours its rows in date groups through a BeforePrint handler that keeps the
 * current group colour in report.Tag. Other methods sum customer and product-category sales, fill
 * named cells of a layout-based category report, and map invoice-type names to colours by
 * position. Those colour lookups only work while AllInvoiceTypeStrings and cellColors line up
 * index by index.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using nsCommon;
using nsCommon.MDI;
using nsDB;
using nsMetaComponents;
using nsMetaObjects;

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraCharts;

using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraCharts.Native;
using System.Globalization;
using nsComponents;

using nsMetaAppServices;

namespace nsMetaApp
{
	public partial class FormMeta : FormBasicMeta, nsInterfaces.IMetaForm
	{
        private void FenteLin_ExportObjednavkyZaObdobie(string fileReportLayout, string fileExportPrefix)
        {	
			// Back colour of the caption row in the page header.
			Color headerTableColor = Color.FromArgb(255, 247, 220);

			// Element ids 406, 418, 420 and 421 are the establishment, payment-method, start-date
			// and end-date inputs; .Value throws here, before any report is built, if one of them
			// is empty.
			int prevadzkaId = this.GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(406).SelectedValueInt.Value;
			int sposobPlatbyId = this.GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(418).SelectedValueInt.Value;
			DateTime startDate = this.GetGuiElementByElementId<MetaDateTimePickerWithLabel>(420).Value.Value;
			DateTime endDate =this.GetGuiElementByElementId<MetaDateTimePickerWithLabel>(421).Value.Value;

			XtraReport report = new XtraReport();

			// The bands, tables and bindings are built inside the progress-bar delegate; the
			// document is created and previewed only after it returns.
			MDI.ShowProgressBar(() => {

				// The query returns six columns (datum, dodaci_list_cislo, nazov_tovaru,
				// jednotkova_cena_s_dph, ks, celkova_cena), in the same order as the six captions
				// added below.
				DataTable dt = FenteLin_GetSumarObjednavokZaObdobieTable(prevadzkaId, sposobPlatbyId, startDate, endDate);
				
				DetailBand detail = new DetailBand();
				detail.HeightF = 0;
				report.Margins = new System.Drawing.Printing.Margins(30, 30, 30, 30);
				report.Landscape = true;
				report.Bands.Add(detail);

				//Page Header
				PageHeaderBand header = new PageHeaderBand();
				header.HeightF = 0;
				report.Bands.Add(header);

				XRLabel ph_label1 = new XRLabel();
				ph_label1.LocationF = new PointF(0, 0);  
				ph_label1.Font = new Font("Arial", 16);
				ph_label1.Text = "Sumár objednávok za obdobie od " + startDate.ToString("dd.MM.yyyy") + " do " + endDate.ToString("dd.MM.yyyy");
				ph_label1.WidthF = 1000;
				ph_label1.HeightF = 25;
				header.Controls.Add(ph_label1);

				XRLabel ph_label2 = new XRLabel();
				ph_label2.LocationF = new PointF(0, 25);  
				ph_label2.Font = new Font("Arial", 16, System.Drawing.FontStyle.Bold);
				ph_label2.Text = "Prevádzka: " + this.GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(406).ComboBox.ComboBox.Text;
				ph_label2.WidthF = 500;
				ph_label2.HeightF = 25;
				header.Controls.Add(ph_label2);

				XRLabel ph_label3 = new XRLabel();
				ph_label3.LocationF = new PointF(0, 50);  
				ph_label3.Font = new Font("Arial", 16);
				ph_label3.Text = "Spôsob platby: " + this.GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(418).ComboBox.ComboBox.Text;
				ph_label3.WidthF = 500;
				ph_label3.HeightF = 25;
				header.Controls.Add(ph_label3);

				XRPageInfo pi = new XRPageInfo();
				header.Controls.Add(pi);
				pi.Format = "Strana {0} z {1}";
				// Puts the "page X of Y" box near the right edge of the header, on the same line
				// as the title.
				pi.LocationF = new PointF(report.PageWidth - 145, 0);
				pi.SizeF = new System.Drawing.SizeF(75, 20);
				pi.PageInfo = PageInfo.NumberOfTotal;

				//Page Footer
				PageFooterBand footer = new PageFooterBand();
				footer.HeightF = 25;
				report.Bands.Add(footer);

				//Table Header
				XRTable reportHeaderTable1 = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, 30), 1, 0);
				reportHeaderTable1.WidthF = report.PageWidth - 66;
				reportHeaderTable1.Borders = DevExpress.XtraPrinting.BorderSide.All;
				reportHeaderTable1.BorderWidth = 2;
				reportHeaderTable1.HeightF = 30;
				// Y = 85 places the captions below the three 25-unit labels at 0, 25 and 50.
				reportHeaderTable1.Location = new Point(0, 85);
				reportHeaderTable1.Rows.FirstRow.BackColor = headerTableColor;

				header.Controls.Add(reportHeaderTable1);

				// Cells are added between BeginInit and the matching EndInit calls at the end of
				// the delegate.
				reportHeaderTable1.BeginInit();

				XRTable tableCaptionRow = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, 30), 1, 0);
				tableCaptionRow.Borders = DevExpress.XtraPrinting.BorderSide.All;
				tableCaptionRow.WidthF = report.PageWidth - 66;
				tableCaptionRow.BorderWidth = 1;
				tableCaptionRow.HeightF = 30;

				detail.Controls.Add(tableCaptionRow);

				tableCaptionRow.BeginInit();

				// Each result column becomes one bound cell in the single detail row, and every
				// cell gets the date-group colouring handler.
				foreach(DataColumn c in dt.Columns)
				{
					XRTableCell captionCell = AddCellToFirstRow(tableCaptionRow, c.ColumnName, 30);
					captionCell.BeforePrint += new System.Drawing.Printing.PrintEventHandler(FenteLin_SumarObjednavokZaObdobie_Cell_BeforePrint);
					XRBinding b = new XRBinding("Text", dt, c.ColumnName);
					captionCell.DataBindings.Add(b);

					// Any column whose name contains "cena" (both price columns) prints with
					// thousands grouping, two decimals and a trailing euro sign, e.g. 1234.5
					// becomes 1,234.50 € under an English-style culture.
					if (c.ColumnName.ToLower().Contains("cena"))
					{
						b.FormatString = "{0:#,#0.00 €}";
					}

					// Product names are left-aligned with a 4-unit left padding; the other cells
					// keep the default alignment.
					if (c.ColumnName == "nazov_tovaru")
					{
						captionCell.TextAlignment = TextAlignment.MiddleLeft;
						captionCell.Padding = new PaddingInfo(4, captionCell.Padding.Right, captionCell.Padding.Top, captionCell.Padding.Bottom);
					}
				}
				
				AddCellToFirstRow(reportHeaderTable1, "Dátum", 30);
				AddCellToFirstRow(reportHeaderTable1, "Dodací list", 30);
				AddCellToFirstRow(reportHeaderTable1, "Tovar", 30);
				AddCellToFirstRow(reportHeaderTable1, "Jednotkova cena s DPH", 30);
				AddCellToFirstRow(reportHeaderTable1, "ks", 30);
				AddCellToFirstRow(reportHeaderTable1, "Celkova cena s DPH", 30);

				report.DataSource = dt;
				report.DataMember = dt.TableName;

				tableCaptionRow.EndInit();
				reportHeaderTable1.EndInit();
			});

			report.CreateDocument();
			report.ShowPreview();
        }

		/// <summary>
		/// Alternates white and a light yellow between groups of consecutive rows with the same
		/// "datum", which works because the query orders by date. report.Tag holds the colour of
		/// the current group and is shared by all cells of the report.
		/// </summary>
		private void FenteLin_SumarObjednavokZaObdobie_Cell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			Color whiteBackColor = Color.White;
			Color alternateBackColor = Color.FromArgb(255, 249, 229);

			XRTableCell cell = (XRTableCell)sender;

			// The first row starts the first group in white and seeds report.Tag.
			if (cell.Report.CurrentRowIndex == 0)
			{
				cell.Report.Tag = cell.BackColor = whiteBackColor;
			}
			else
			{

				// The casts require "datum" to be text, which the query guarantees through
				// to_char.
				string currentDatum = (string)cell.Report.GetCurrentColumnValue("datum");
				string previousDatum = (string)cell.Report.GetPreviousColumnValue("datum");

				// A row with the same date as the previous one keeps the group colour.
				if (currentDatum == previousDatum)
				{
					cell.BackColor = (Color)cell.Report.Tag;
				}
				else
				{
					// On the first row of a new date, every cell takes the opposite of Tag. Tag
					// flips only after the last cell, so earlier cells of that row still see the
					// old colour.
					if ((Color)cell.Report.Tag == whiteBackColor)
					{
						cell.BackColor = alternateBackColor;
					}
					else
					{
						cell.BackColor = whiteBackColor;
					}

					// Change the alternating color to the next color after the last cell of the row is processed.
					if (cell.Index == (cell.Report.GetCurrentRow() as DataRowView).Row.Table.Columns.Count - 1) // Last Cell index is Column.Count - 1
					{
						if ((Color)cell.Report.Tag == whiteBackColor)
						{
							cell.Report.Tag = alternateBackColor;
						}
						else
						{
							cell.Report.Tag = whiteBackColor;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sums quantity and discounted price for one customer per establishment and product over
		/// the date range. The dale table links the records through its fk columns, and "validto is
		/// null" keeps only current rows. Price is unit price × (1 − discount/100) × pieces, with a
		/// missing discount taken as 0: 10.00 at 20 % for 3 pieces gives 24.00. Dates arrive as
		/// dd.MM.yyyy strings with quotes doubled, a null becomes an empty string, and the line
		/// date is cut to the day so the whole end day counts. Results are ordered by product name.
		/// </summary>
		private DataTable FenteLin_GetSumarZakaznikaTable(int recordId, string startDate, string endDate)
		{
			return DB.GetDataTableFromSql(@"
						select
							z.id zakaznik_id, z.zakaznik, p.id prevadzka_id, p.nazov, t.id tovar_id, t.nazov_tovaru,
							sum(tvo.pocet_ks) as pocet,
							sum(tvo.cena_za_kus_s_dph * (1 - coalesce(o.zlava_v_, 0.0)/100.0) * tvo.pocet_ks) as cena 
						from
							" + DB.LoginWithQuotes + @".zakaznik z
							cross join " + DB.LoginWithQuotes + @".dale d
							cross join " + DB.LoginWithQuotes + @".prevadzka p
							left join " + DB.LoginWithQuotes + @".dale d2 on d2.fk5 = p.id
							cross join " + DB.LoginWithQuotes + @".objednavka o
							cross join " + DB.LoginWithQuotes + @".dale d3
							cross join " + DB.LoginWithQuotes + @".tovar_v_objednavke tvo
							cross join " + DB.LoginWithQuotes + @".dale d4
							cross join " + DB.LoginWithQuotes + @".tovar t
						where true
							and z.id = " + recordId + @"
							and d.fk4 = z.id
							and d.fk5 = p.id
							and d2.fk9 = o.id
							and d3.fk9 = o.id
							and d3.fk10 = tvo.id
							and d4.fk10 = tvo.id
							and d4.fk1 = t.id
							and d.validto is null
							and d2.validto is null
							and d3.validto is null
							and d4.validto is null
							and p.validto is null
							and o.validto is null
							and tvo.validto is null
							and t.validto is null
							and z.validto is null
							and to_date(to_char(tvo.datum, 'DD.MM.YYYY'), 'DD.MM.YYYY') >= to_date('" + (startDate ?? string.Empty).Replace("'", "''") + @"', 'DD.MM.YYYY')
							and to_date(to_char(tvo.datum, 'DD.MM.YYYY'), 'DD.MM.YYYY') <= to_date('" + (endDate ?? string.Empty).Replace("'", "''") + @"', 'DD.MM.YYYY')
						group by
							1, 2, 3, 4, 5, 6
						order by
							6");
		}

        /// <summary>
        /// Fills a report that already has a layout. The totals come from a pass over the query
        /// rows, its cells are found by control name and bound to columns, and the period label is
        /// set last.
        /// </summary>
        private void FenteLin_ExportSumarKategoriiTovarovFillReport(XtraReport report, string startDate, string endDate)
        {
            double cenaSum = 0;
            double mnozstvoSum = 0;

            DataTable data = FenteLin_GetSumarKategorieTovarovTable(startDate, endDate);

            foreach (DataRow r in data.Rows)
            {
                cenaSum += r["cena"].ToDouble();
                mnozstvoSum += r["pocet"].ToDouble();
            }

            XRTable tableDate = (XRTable)report.FindControl("tableDate", true);

            // Maps layout cell names to the column, alignment and format each one shows.
            Dictionary<string, CellBindingInfo> bindings = new Dictionary<string, CellBindingInfo>
					{
						{ "tableCellKategoriaTovaru", new CellBindingInfo { ColumnName = "kategoria" } },
						{ "tableCellMnozstvo", new CellBindingInfo { ColumnName = "pocet", TextAlignment = TextAlignment.MiddleCenter } },
						{ "tableCellCena", new CellBindingInfo { ColumnName = "cena", TextAlignment = TextAlignment.MiddleCenter, FormatString = "{0:#,#0.00 €}" } }
					};

            foreach (string tableName in bindings.Keys)
            {
                XRTableCell cell = (XRTableCell)report.FindControl(tableName, true);

                // A cell that is not in the layout is skipped without error.
                if (cell != null)
                {
                    CellBindingInfo binding = bindings[tableName];

                    XRBinding b = new XRBinding("Text", data, binding.ColumnName, binding.FormatString);
                    cell.TextAlignment = binding.TextAlignment;
                    cell.DataBindings.Add(b);
                }
            }

            report.DataSource = data;

            SetReportControlText(report, "tableCellMnozstvoSum", mnozstvoSum);
            // The price total uses French currency formatting, so 1234.5 prints as 1 234,50 €
            // (comma decimals, space grouping, trailing euro sign).
            SetReportControlText(report, "tableCellCenaSum", cenaSum.ToString("C2", CultureInfo.CreateSpecificCulture("fr-FR")));

            // The layout must contain labelObdobie; otherwise FindControl gives null and the next
            // line throws.
            XRLabel labelObdobie = (XRLabel)report.FindControl("labelObdobie", true); ;
            labelObdobie.Font = new Font(report.Font.Name, 13f, FontStyle.Regular, GraphicsUnit.Pixel);

            // Shows the period strings exactly as passed in, without parsing them.
            labelObdobie.Text = "Sumár za obdobie od " + startDate + " do " + endDate;
        }

        /// <summary>
        /// The inner query prices each current order line with the order discount and filters by
        /// order date (cut to the day). The outer part attaches each product's category through a
        /// dale row with fk26, and lines without a category are summed under 'Nezaradené'. Because
        /// of the full outer join, a category with no lines in the period can still appear with
        /// null sums. Rows come out ordered by category name.
        /// </summary>
        private DataTable FenteLin_GetSumarKategorieTovarovTable(string startDate, string endDate)
        {
            return DB.GetDataTableFromSql(@"
					select
						coalesce(k.nazov,'Nezaradené') as kategoria,
						sum(T.pocet_ks) as pocet,
						sum(T.cena) as cena
					from
					(
						SELECT
							t.id,
							tvo.pocet_ks,
							tvo.cena_za_kus_s_dph * (1 - coalesce(o.zlava_v_,0.0)/100.0) * tvo.pocet_ks as cena
						FROM
							" + DB.LoginWithQuotes + @".tovar t
							cross join " + DB.LoginWithQuotes + @".dale d
							cross join " + DB.LoginWithQuotes + @".tovar_v_objednavke tvo
							cross join " + DB.LoginWithQuotes + @".dale d2
							cross join " + DB.LoginWithQuotes + @".objednavka o 
						WHERE
							true
							and d.fk1 = t.id
							and d.fk10 = tvo.id
							and d2.fk10 = tvo.id
							and d2.fk9 = o.id 
							and to_date(to_char(o.datum, 'DD.MM.YYYY'), 'DD.MM.YYYY') >= to_date('" + (startDate ?? string.Empty).Replace("'", "''") + @"', 'DD.MM.YYYY')
							and to_date(to_char(o.datum, 'DD.MM.YYYY'), 'DD.MM.YYYY') <= to_date('" + (endDate ?? string.Empty).Replace("'", "''") + @"', 'DD.MM.YYYY') 
							and d.validto is null
							and d2.validto is null
							and t.validto is null
							and tvo.validto is null
							and o.validto is null
					) as T
					left join " + DB.LoginWithQuotes + @".dale d3 on (d3.fk1 = T.id and d3.fk26 is not null)
					full outer join " + DB.LoginWithQuotes + @".data_kategoria_tovaru k on (d3.fk26 = k.id)
					where true
						and d3.validto is null
						and k.validto is null
					group by 1
					order by 1");                                
        }

		/// <summary>
		/// Lists order lines for one establishment and payment method. Through dale rows, d1 gives
		/// the establishment's customer, d2 ties that customer to the payment method, d3 links the
		/// establishment to the order, d4 the order to its lines and d5 each line to its product.
		/// The total price here is unit price × pieces with no discount. Ordering by o.datum keeps
		/// equal dates adjacent, which the date-group colouring depends on.
		/// </summary>
		private DataTable FenteLin_GetSumarObjednavokZaObdobieTable(int prevadzkaId, int sposobPlatbyId, DateTime startDate, DateTime endDate)
		{
			return DB.GetDataTableFromSql(string.Format(
				@"SELECT
                      to_char(o.datum, 'DD.MM.YYYY') datum
                    , o.externe_c dodaci_list_cislo
                    , t.nazov_tovaru
                    , tvo.cena_za_kus_s_dph jednotkova_cena_s_dph
                    , tvo.pocet_ks ks
                    , tvo.cena_za_kus_s_dph * tvo.pocet_ks celkova_cena
                FROM
                      {0}.objednavka o
                    , {0}.tovar_v_objednavke tvo
                    , {0}.tovar t
                    , {0}.dale d1
                    , {0}.dale d2
                    , {0}.dale d3
                    , {0}.dale d4
                    , {0}.dale d5
                WHERE true
                    and d1.fk5 = {1}            -- prevadzka
                    and d1.fk4 = d2.fk4         -- zakaznik
                    and d2.fk20 = {2}           -- sposob platby
                    and d1.fk5 = d3.fk5
                    and d3.fk9 = o.id           -- objednavka
                    and d3.fk9 = d4.fk9
                    and d4.fk10 = tvo.id
                    and d4.fk10 = d5.fk10
                    and d5.fk1 = t.id
                    and o.datum::date >= to_date('{3}', 'DD.MM.YYYY')
                    and o.datum::date <= to_date('{4}', 'DD.MM.YYYY')
                    and o.validto is null
                    and tvo.validto is null
                    and t.validto is null
                    and d1.validto is null
                    and d2.validto is null
                    and d3.validto is null
                    and d4.validto is null
                    and d5.validto is null
                ORDER BY o.datum", DB.LoginWithQuotes, prevadzkaId, sposobPlatbyId,
					startDate.ToString("dd.MM.yyyy"), endDate.ToString("dd.MM.yyyy")));
		}

        public Color getReportColorBasedOnInvoiceType(string invoice_type_name)
        {
            // The name's position in AllInvoiceTypeStrings picks the colour at the same position
            // in cellColors: the third name gives cellColors[2]. A name that is not found (−1), or
            // one past the end of cellColors, gives white.
            int aTypInFartyPos = AllInvoiceTypeStrings.FindIndex(a => a.Equals(invoice_type_name));

            if (aTypInFartyPos >= 0 && aTypInFartyPos < cellColors.Length)
            {
                return cellColors[aTypInFartyPos];
            }
            else { return Color.White; }
        }

        /// <summary>
        /// Colours every row of the table from the text of its cellTypZakazkyFarba cell by position
        /// in AllInvoiceTypeStrings. A later duplicate entry overrides an earlier match. Unlike
        /// getReportColorBasedOnInvoiceType there is no bounds check, so cellColors needs at least
        /// as many entries as the type list.
        /// </summary>
        private void tableRow_BeforePrint(object sender, EventArgs e)
        {
			// priradenie farby danemu riadku, podla typu dodacieho listu
			foreach (XRTableRow row in ((XRTable)sender))
			{
                int filler = 0;
                bool foundCou = false;
                foreach(string a in AllInvoiceTypeStrings)
                {
                    if (((row.Cells)["cellTypZakazkyFarba"].Text.Equals(a)))
                    {
                        row.BackColor = cellColors[filler];
                        foundCou = true;
                    }
                    filler++;
                }
                // Rows whose type text matches no known type are reset to white.
                if (!foundCou)
                {
                    row.BackColor = Color.White;
                }
            }
		}

        #region buhalterstvo_rozbor_mesiaca_a_sumar_prijmu_kategorii

        /// <summary>
        /// Extra parameter receives the chart's current granularity. The label text must parse as a
        /// date under the current culture, otherwise DateTime.Parse throws.
        /// </summary>
        private void chartPeriodProfit_CustomDrawAxisLabelForWeekGranularity(object sender, CustomDrawAxisLabelEventArgs e, DateTimeMeasurementUnit granularity)
        {
            if (e.Item.Axis is AxisX)
            {
                // Displaying the week number and year by week granularity
                if (granularity == DateTimeMeasurementUnit.Week)
                {
                    // Week numbers use the Slovak culture's week rule and first day of week,
                    // giving labels such as "Týždeň 5/" followed by the year.
                    CultureInfo ci = new CultureInfo("sk-SK");
                    Calendar calendar = ci.Calendar;
                    CalendarWeekRule calendarWeekRule = ci.DateTimeFormat.CalendarWeekRule;
                    DayOfWeek firstDayOfWeek = ci.DateTimeFormat.FirstDayOfWeek;
                    DateTime actualDate = DateTime.Parse(e.Item.Text);
                    e.Item.Text = "Týždeň " + calendar.GetWeekOfYear(actualDate, calendarWeekRule, firstDayOfWeek) + "/" + actualDate.Date.Year;
                }

                // Displaying only the year by year granularity
                if (granularity == DateTimeMeasurementUnit.Year)
                {
                    DateTime actualDate = DateTime.Parse(e.Item.Text);
                    e.Item.Text = actualDate.Date.Year.ToString();
                }
            }
        }

        private void chartPeriodProfit_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
        {
            // Only the first value of the point decides the colour; zero counts as positive and is
            // drawn green.
            double w = e.SeriesPoint.Values[0];

            Color greenColor = Color.FromArgb(0, 255, 0);
            Color redColor = Color.FromArgb(255, 0, 0);


            BarDrawOptions options = e.SeriesDrawOptions as BarDrawOptions;
            // Series drawn as anything other than bars are left unchanged.
            if (options == null)
                return;

            if (w >= 0d)
            {
                options.Color = greenColor;  // Bar color for positive values
                options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Gradient;
            }
            else
            {
                options.Color = redColor;  // Bar color for negative values
                options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Gradient;
            }
        }

        #endregion buhalterstvo_rozbor_mesiaca_a_sumar_prijmu_kategorii

        private Color getReportDetailTableColorByColumnIndex(int columnIndex, List<string> typesInReport)
        {
            // Detail columns come in groups of three, one group per invoice type plus one extra
            // group, so a cycle is columnCount × 3 columns wide.
            int columnCount = typesInReport.Count + 1;

            if (columnIndex >= 0)
            {
                // Takes columnIndex modulo the cycle, then divides by 3 to get the group. With 2
                // types the cycle is 9: index 4 gives group 1 (second type), index 10 wraps to 1
                // and gives group 0, and index 7 gives group 2, which is the extra group.
                columnIndex = (columnIndex - (columnIndex / (columnCount * 3)) * (columnCount * 3)) / 3;

                if (columnIndex >= 0 && columnIndex < cellColors.Length && columnIndex < typesInReport.Count)
                {
                    return getReportColorBasedOnInvoiceType(typesInReport[columnIndex]);
                }
                else
                {
                    // Indexes beyond the types, such as the extra group, get the colour for an
                    // empty name, which is white unless AllInvoiceTypeStrings contains an empty
                    // string.
                    return getReportColorBasedOnInvoiceType("");
                }
            }
            else
            {
                return getReportColorBasedOnInvoiceType("");
            }
        }

        /// <summary>
        /// Reads invoice types with a non-empty name, ordered by name, into an id-to-name map and
        /// returns a new dictionary copied from it.
        /// </summary>
        public Dictionary<int, string> getInvoiceTypes()
        {
            Dictionary<int, string> invoiceTypes_int_string_pos = new Dictionary<int, string>();

            foreach (DataRow row in DB.GetDataTableFromSql(@"
                SELECT  id, nazov
				FROM 
					typ_zakazkoveho_listu
				WHERE
                    nazov IS NOT NULL AND nazov <> ''
                ORDER BY 
                    nazov ASC
                ").Rows)
            {
                // Field<int> throws if id is null or not stored as an int, and Add throws if two
                // rows share an id.
                int invoiceTypeId = row.Field<int>("id");
                invoiceTypes_int_string_pos.Add(invoiceTypeId, row.Field<string>("nazov"));
            }

            return new Dictionary<int, string>(invoiceTypes_int_string_pos);
        }
	}
}
