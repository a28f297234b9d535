using System.Collections.Generic;
using System.Data;
using System;
using System.Globalization;
using System.Linq;
using Npgsql;
using nsDB;

namespace nsStockReportServices
{
    /// <summary>
    /// Profit of the work orders of a period. Every issue is priced first-in-first-out against the
    /// receipts before it (StockCard.withdrawStockCardEntry), and each priced part is one line of
    /// the result list: "type;order date;order number;item;amount;selling price;purchase price;
    /// purchase date;praca", with the decimal point as separator.
    /// </summary>
    public class StockReportServices
    {
        public enum GranularityEnum { day, week, month, year }

        private const string Profit_SQL = @"
                SELECT poloz.typ_sklad_pohybu, poloz.nazov_polozky, poloz.mnozstvo, poloz.nakupna_cena_bez_dph,
                 (COALESCE(poloz.zaklad_bez_dph, 0) + COALESCE(poloz.priplatok_bez_dph, 0))
                 * CASE WHEN mat.praca = 'True' THEN 1 ELSE 1 - COALESCE(zakaz.zlava_na_material_v_, 0) / 100.0 END AS predajna_cena,
                 zakaz.cislo, zakaz.datum_prijatia, mat.id AS mat_id, mat.nazov AS mat_nazov, mat.praca AS mat_praca,
                 (SELECT tzl.nazov FROM dale d3 JOIN typ_zakazkoveho_listu tzl ON d3.fk20 = tzl.id
                  WHERE d3.fk13 = zakaz.id AND d3.validto IS NULL LIMIT 1) AS typ_zakazky,
                 CASE WHEN poloz.typ_sklad_pohybu = @vydaj THEN zakaz.datum_prijatia ELSE poloz.validfrom END AS sorting_date
                FROM polozka_dokladu AS poloz
                JOIN dale ref ON poloz.id = ref.fk15
                LEFT JOIN zakazkovy_list AS zakaz ON ref.fk13 = zakaz.id
                JOIN material_a_praca AS mat ON ref.fk8 = mat.id
                WHERE poloz.validto IS NULL AND mat.validto IS NULL AND zakaz.validto IS NULL AND ref.validto IS NULL
                 AND CASE WHEN poloz.typ_sklad_pohybu = @vydaj THEN zakaz.datum_prijatia ELSE poloz.validfrom END <= @do
                ORDER BY sorting_date, poloz.id";

        /// <summary>
        /// Returns one row per order type and period: type, period, material, labour and total
        /// profit. resList gets the lines of the issues in the period, typZakazokList the types met.
        /// </summary>
        public DataTable getProfitOfPeriodByGranularity(ref List<string> resList, ref List<string> typZakazokList, DateTime startDate, DateTime endDate, GranularityEnum granularity)
        {
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            Dictionary<int, StockCard> store = new Dictionary<int, StockCard>();

            DataTable dt = DB.GetDataTableFromSql(Profit_SQL, DB.newNpgsqlParameterCollectionFromArray(
                new NpgsqlParameter("vydaj", StockReportServicesConstants.STOCK_OUTPUT_STRING), new NpgsqlParameter("do", endDate)));

            foreach (DataRow dr in dt.Rows)
            {
                if (dr.IsNull("sorting_date")) continue;
                int itemID = Convert.ToInt32(dr["mat_id"]);
                double amount = dr.IsNull("mnozstvo") ? 0 : Convert.ToDouble(dr["mnozstvo"]);
                DateTime date = Convert.ToDateTime(dr["sorting_date"]);
                string praca = Convert.ToString(dr["mat_praca"]);
                if (!store.ContainsKey(itemID))
                {
                    store.Add(itemID, new StockCard(itemID, Convert.ToString(dr["mat_nazov"]), praca, ""));
                }

                if (Convert.ToString(dr["typ_sklad_pohybu"]) == StockReportServicesConstants.STOCK_INPUT_STRING)
                {
                    store[itemID].addStockCardEntry(amount, dr.IsNull("nakupna_cena_bez_dph") ? 0 : Convert.ToDouble(dr["nakupna_cena_bez_dph"]), date);
                    continue;
                }

                // Labour is not stocked: its whole selling price is profit.
                List<string> priced = store[itemID].Praca
                    ? new List<string> { dr["nazov_polozky"] + ";" + amount.ToString(provider) + ";0;" + date + ";" + itemID }
                    : store[itemID].withdrawStockCardEntry(amount, true);
                if (date < startDate) continue;

                string typ = dr.IsNull("typ_zakazky") ? "" : (string)dr["typ_zakazky"];
                if (!typZakazokList.Contains(typ)) typZakazokList.Add(typ);
                foreach (string line in priced)
                {
                    // line: name;amount;purchase price;purchase date (or a text when not stocked);ID
                    string[] p = line.Split(';');
                    resList.Add(typ + ";" + date.ToString("yyyy-MM-dd HH:mm:ss") + ";" + dr["cislo"] + ";" + p[0] + ";" + p[1] + ";" +
                        Convert.ToDouble(dr["predajna_cena"]).ToString(provider) + ";" + p[2] + ";" + p[3] + ";" + store[itemID].Praca);
                }
            }

            DataTable lines = getDataTableFromResultList(resList);
            DataTable output = new DataTable();
            output.Columns.Add("typ", typeof(string));
            output.Columns.Add("obdobie", typeof(string));
            output.Columns.Add("material", typeof(double));
            output.Columns.Add("praca", typeof(double));
            output.Columns.Add("spolu", typeof(double));

            foreach (var group in lines.AsEnumerable().GroupBy(r => new Tuple<string, string>(r.Field<string>("InvoiceType"), getPeriodName(r.Field<DateTime>("InvoiceDate"), granularity))))
            {
                double material = group.Where(r => !r.Field<bool>("Praca")).Sum(r => r.Field<double>("Calc"));
                double praca = group.Where(r => r.Field<bool>("Praca")).Sum(r => r.Field<double>("Calc"));
                output.Rows.Add(group.Key.Item1, group.Key.Item2, material, praca, material + praca);
            }

            return output;
        }

        /// <summary>
        /// The period a date falls in, starting with the first day of the period so that the
        /// reports can sort the periods by their first word.
        /// </summary>
        private static string getPeriodName(DateTime date, GranularityEnum granularity)
        {
            switch (granularity)
            {
                case GranularityEnum.week:
                    DateTime monday = date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
                    return monday.ToShortDateString() + " - " + monday.AddDays(6).ToShortDateString();
                case GranularityEnum.month:
                    return new DateTime(date.Year, date.Month, 1).ToShortDateString() + " " + date.ToString("MMMM yyyy");
                case GranularityEnum.year:
                    return new DateTime(date.Year, 1, 1).ToShortDateString() + " " + date.Year;
                default:
                    return date.Date.ToShortDateString();
            }
        }

        /// <summary>
        /// The lines of getProfitOfPeriodByGranularity as a table; Calc is the profit of the line,
        /// amount times the difference of selling and purchase price.
        /// </summary>
        public static DataTable getDataTableFromResultList(List<string> resultList)
        {
            DataTable table = new DataTable();
            table.Columns.Add("InvoiceType", typeof(string));
            table.Columns.Add("InvoiceDate", typeof(DateTime));
            table.Columns.Add("InvoiceNumber", typeof(string));
            table.Columns.Add("Nazov", typeof(string));
            table.Columns.Add("ItemExpenDate", typeof(DateTime));
            table.Columns.Add("Praca", typeof(bool));
            table.Columns.Add("Calc", typeof(double));

            foreach (string line in resultList)
            {
                string[] p = line.Split(';');
                double amount = double.Parse(p[4], CultureInfo.InvariantCulture);
                double sell = double.Parse(p[5], CultureInfo.InvariantCulture);
                double buy = double.Parse(p[6], CultureInfo.InvariantCulture);
                DateTime invoiceDate = DateTime.Parse(p[1], CultureInfo.InvariantCulture);
                DateTime expenDate;
                // An issue with nothing in stock carries a text instead of the purchase date.
                if (!DateTime.TryParse(p[7], out expenDate)) expenDate = invoiceDate;
                table.Rows.Add(p[0], invoiceDate, p[2], p[3], expenDate, bool.Parse(p[8]), amount * (sell - buy));
            }

            return table;
        }
    }
}
