/*
 * Builds sales data for a metadata-driven form and fills a customer sales-summary report. One
 * helper sums order items per material or labour record and per order-list type within a date
 * range, and another takes the sorted distinct type names from that result. The report filler
 * reads the dates and customer mode from form controls on the GUI thread, sets header labels, and
 * queries a database function. It then creates one bound data cell for each returned column under
 * a fixed five-caption sub-header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using nsInterfaces;
using nsCommon;
using nsComponents;
using nsMetaAppServices;
using nsMetaObjects;
using nsMetaComponents;
using nsDB;
using System.Drawing;
using nsEnums;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using nsEmailServices;

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm
    {
        /// <summary>
        /// Both dates must have values, because .Value is read, and ids must not be empty, or the
        /// SQL gets an empty "in ()" list.
        /// </summary>
        private DataTable CalrenixAuto_GetTableTrzbyMAP(List<int> ids, DateTime? startDate, DateTime? endDate)
        {
            // The CTE follows link rows in dale from a material_a_praca row (fk8) to an order item
            // (fk15), from that item to an order list (fk13), and from that list to its type
            // (fk20). It groups by material id and type name. For non-labour rows, the price with
            // surcharge is reduced by the list's material discount, so base 10, surcharge 2,
            // discount 20 and quantity 3 gives 12 × 0.8 × 3 = 28.8. MAX over the 'True'/'False'
            // text marks a fixed price if any matching set has it. The outer left join keeps every
            // requested id, with NULL figures when it has no sales.
            return DB.GetDataTableFromSql($@"
                with map_vypocet as
                (
	                select 
		                  map.id as map_id
		                , tzl.nazov as zakazkovy_list
                        , SUM (pd.mnozstvo) as mnozstvo
                        , SUM((
                          case when map.praca = 'True' then
                              coalesce(pd.zaklad_s_dph,0) + coalesce(pd.priplatok_s_dph,0)
                          else
                              (coalesce(pd.zaklad_s_dph,0) + coalesce(pd.priplatok_s_dph,0)) * coalesce(1 - zl.ZLAVA_NA_MATERIAL_V_/100.0,1)
                          end	
                        ) * COALESCE(pd.mnozstvo, 0)) as suma
    	                , COUNT(*) as pocet_vyskytov
                        , MAX(COALESCE (k.s_pevne_urcenou_cenou_kompletu, 'False'))::boolean as pevna_cena
                    from
		                  (
                              {DB.LoginWithQuotes}.material_a_praca map
                              cross join {DB.LoginWithQuotes}.dale d1
                              cross join {DB.LoginWithQuotes}.polozka_dokladu pd
                              cross join {DB.LoginWithQuotes}.dale d2
                              cross join {DB.LoginWithQuotes}.zakazkovy_list zl
                              cross join {DB.LoginWithQuotes}.dale d3
                              cross join {DB.LoginWithQuotes}.typ_zakazkoveho_listu tzl
                          )
                          left join {DB.LoginWithQuotes}.dale d4 on d4.fk15 = d1.fk15 and d4.fk9 is not null and d4.validto is null
		                  left join {DB.LoginWithQuotes}.komplet k on d4.fk9 = k.id and k.validto is null 
                    where true
                      and map.id in ({string.Join(",", ids)})
                      and d1.fk8 = map.id
                      and d1.fk15 = pd.id
                      and d2.fk15 = d1.fk15
                      and d2.fk13 = zl.id
                      and d3.fk13 = d2.fk13
                      and d3.fk20 = tzl.id
                      and zl.datum_prijatia::date >= to_date('{startDate.Value.ToString("dd.MM.yyyy")}', 'DD.MM.YYYY')
                      and zl.datum_prijatia::date <= to_date('{endDate.Value.ToString("dd.MM.yyyy")}', 'DD.MM.YYYY')
                      and d1.validto is null
                      and d2.validto is null
                      and d3.validto is null
                      and zl.validto is null
                      and tzl.validto is null
                      and pd.validto is null
                      and map.validto is null
                group by
                      1
                    , 2
                )

                select
                    zakazkovy_list
	                , coalesce(k.nazov || ' - ' , '') || map.nazov as nazov
                    , mnozstvo
                    , map.merna_jednotka mj
                    , suma
                    , pocet_vyskytov
                    , pevna_cena
                from
	                {DB.LoginWithQuotes}.material_a_praca map
                    left join {DB.LoginWithQuotes}.dale d on d.fk8 = map.id and d.fk17 is not null and d.validto is null
                    left join {DB.LoginWithQuotes}.kategoria_materialu k on d.fk17 = k.id and k.validto is null
                    left join map_vypocet v on map.id = v.map_id
                where
	                map.id in ({string.Join(",", ids)})
                order by
                    nazov");
        }

        /// <summary>
        /// Returns the order-list type names found in a table from CalrenixAuto_GetTableTrzbyMAP,
        /// so they can be used as grouping keys.
        /// </summary>
        private List<string> CalrenixAuto_GetTypyZakazkovychListov(DataTable tbl)
        {
            // Distinct on the anonymous type compares the name value, so each type appears once,
            // in ascending order.
            var typyZl = tbl
                .AsEnumerable()
                .Select(row => new { nazov = row.Field<string>("zakazkovy_list") })
                .Distinct()
                .OrderBy(r => r.nazov);
            var result = new List<string>();
            // Null names come from items without sales in the range, from the outer left join, and
            // are dropped here.
            foreach (var typZl in typyZl)
                if (!string.IsNullOrEmpty(typZl.nazov))
                    result.Add(typZl.nazov);
            return result;
        }

        /// <summary>
        /// The report must already contain the named labels and the tables tableAbsoluteHeader,
        /// tableData and tableSubHeader, because FindControl results are used without null checks.
        /// </summary>
        private void ExportCalrenixAutoSumarTrziebZakaznikovFillReport(DevExpress.XtraReports.UI.XtraReport report)
        {
            DateTime? startDate = null, endDate = null;
            string zakaznici = null;
            // The control values are read inside the main-GUI-thread delegate and copied into the
            // captured locals, which are used after it returns.
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(new System.Windows.Forms.MethodInvoker(() => {
                startDate = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(942).Value;
                endDate = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(943).Value;
                zakaznici = Convert.ToString(GetGuiElementByElementId<MetaEnumeratorWithLabel>(945).SelectedValue);
            }));
            SetReportControlText(report, "labelStartDate", startDate.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelendDate", endDate.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelGranularity", string.Empty);
            SetReportControlText(report, "labelDph", string.Empty);
            SetReportControlText(report, "label5", string.Empty);
            SetReportControlText(report, "labelFootNote", "Všetky sumy su uvedené s DPH.");
            // The absolute header table is hidden, and the granularity and VAT labels are blanked,
            // because this summary uses none of them.
            report.FindControl("tableAbsoluteHeader", true).Visible = false;
            // Only the exact value "dileri" switches the caption to dealers; every other value,
            // including null, shows customers.
            if (zakaznici == "dileri")
                SetReportControlText(report, "label4", "Díleri");
            else
                SetReportControlText(report, "label4", "Zákazníci");

            report.Font = new Font(this.Font.Name, 9, FontStyle.Regular, GraphicsUnit.Pixel);

            // The customer selector value has its single quotes doubled before it goes into the
            // SQL literal. row_number ranks rows by spolu from highest to lowest, so rank 1 is the
            // largest total.
            var tbl = DB.GetDataTableFromSql($@"
                SELECT 
                    row_number() over (order by spolu desc) as poradie, * 
                FROM {DB.Login}.sumar_trzieb_zakaznici('" + startDate.Value.ToString("dd.MM.yyyy") + "', '" + endDate.Value.ToString("dd.MM.yyyy") + "', '" + (zakaznici ?? string.Empty).Replace("'", "''") + "');");
            
            DevExpress.XtraReports.UI.XRTable tableData = (DevExpress.XtraReports.UI.XRTable)report.FindControl("tableData", true);
            tableData.BeginInit();
            tableData.Borders = DevExpress.XtraPrinting.BorderSide.All;
            // Cells from any earlier fill are cleared so that columns are not added twice.
            tableData.Rows.FirstRow.Cells.Clear();

            DevExpress.XtraReports.UI.XRTable tableSubHeader = (DevExpress.XtraReports.UI.XRTable)report.FindControl("tableSubHeader", true);
            tableSubHeader.BeginInit();
            tableSubHeader.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            tableSubHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            tableSubHeader.Font = new Font(report.Font, FontStyle.Bold);
            tableSubHeader.Rows.FirstRow.Cells.Clear();
            // The five fixed captions line up with data cells only if the database function
            // returns, after poradie, the customer column and then material, labour and total in
            // that order.
            tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell { Text = "Poradie", Borders = BorderSide.Left | BorderSide.Top });
            tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell { Text = "Zákazník/Díler", Borders = BorderSide.Left | BorderSide.Top });
            tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell { Text = "Materiál", Borders = BorderSide.Left | BorderSide.Top });
            tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell { Text = "Práca", Borders = BorderSide.Left | BorderSide.Top });
            tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell { Text = "Spolu", Borders = BorderSide.Left | BorderSide.Top });

            // One data cell is created for each result column, in column order and named after the
            // column, so new columns from the function show up without header captions.
            foreach (DataColumn column in tbl.Columns)
            {
                var cell = new DevExpress.XtraReports.UI.XRTableCell();
                cell.Name = column.ColumnName;
                cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

                string sFormat;
                // The customer name and the total are bold. The rank and the customer name have no
                // format, and every other column is shown as an amount with up to two decimals and
                // a euro sign.
                switch (cell.Name.ToLower())
                {
                    case "odberatel": sFormat = "";                  
                        cell.Font = new Font(this.Font.Name, 10, FontStyle.Bold, GraphicsUnit.Pixel);
                        break;
                    case "spolu":
                        sFormat = "{0:### ### ### ##0.## €}";
                        cell.Font = new Font(this.Font.Name, 10, FontStyle.Bold, GraphicsUnit.Pixel);
                        break;
                    case "poradie":
                        sFormat = "";
                        cell.Font = new Font(this.Font.Name, 10, FontStyle.Regular, GraphicsUnit.Pixel);
                        break;
                    default: sFormat = "{0:### ### ### ##0.## €}";
                        cell.Font = new Font(this.Font.Name, 10, FontStyle.Regular, GraphicsUnit.Pixel);
                        break;
                }

                // The binding links each cell's Text to its column of tbl, so the report prints
                // one row per result row.
                var binding = new DevExpress.XtraReports.UI.XRBinding("Text", tbl, cell.Name, sFormat);
                cell.DataBindings.Add(binding);
                tableData.Rows.FirstRow.Cells.Add(cell);
            }
            // EndInit closes the BeginInit calls above, after all cells have been added.
            tableData.EndInit();
            tableSubHeader.EndInit();
            // The data source is set after the bindings, and it is the same table they refer to.
            report.DataSource = tbl;
        }
    }
}
