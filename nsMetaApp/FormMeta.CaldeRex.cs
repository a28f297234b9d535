using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraReports.UI;
using Npgsql;
using nsDB;
using nsStockReportServices;

namespace nsMetaApp
{
    public partial class FormMeta
    {
        /// <summary>
        /// Value of the stock of each warehouse today: the issues are taken first-in-first-out
        /// from the receipts, and the rest is valued at the prices of its batches.
        /// </summary>
        private void ExportCaldeRexHodnotaSkladovychZasobFillReport(XtraReport report)
        {
            var container = new StockCardsContainer(DateTime.Now);
            var balance = container.getStockBalanceToTheEndDate();
            var values = container.getStockSumValueForEachIndividualStockLabel(ref balance);

            var table = new DataTable();
            table.Columns.Add("Sklad", typeof(string));
            table.Columns.Add("Hodnota", typeof(double));
            for (int i = 0; i < values.Item1.Count; i++)
                table.Rows.Add(values.Item1[i], values.Item2[i]);
            table.Rows.Add(StockReportServicesConstants.ALL_STOCK_LABELS_SUM_GRAPHSERIE_NAME, values.Item2.Sum());

            report.DataSource = table;
        }

        /// <summary>
        /// Profit of each order up to today: selling price (material after the order's discount) less
        /// the first-in-first-out purchase price of the issued items, split into material and labour.
        /// </summary>
        private void ExportCaldeRexSumarZiskovNaZakazkuFillReport(XtraReport report)
        {
            var resultList = new List<string>();
            var typZakazokList = new List<string>();
            new StockReportServices().getProfitOfPeriodByGranularity(ref resultList, ref typZakazokList, DateTime.MinValue, DateTime.Now, StockReportServices.GranularityEnum.year);

            var table = new DataTable();
            table.Columns.Add("Zakazka", typeof(string));
            table.Columns.Add("Typ", typeof(string));
            table.Columns.Add("Datum", typeof(DateTime));
            table.Columns.Add("Material", typeof(double));
            table.Columns.Add("Praca", typeof(double));
            table.Columns.Add("Spolu", typeof(double));
            foreach (var order in StockReportServices.getDataTableFromResultList(resultList).AsEnumerable()
                .GroupBy(r => r.Field<string>("InvoiceNumber")).OrderBy(g => g.First().Field<DateTime>("InvoiceDate")))
            {
                double material = order.Where(r => !r.Field<bool>("Praca")).Sum(r => r.Field<double>("Calc"));
                double praca = order.Where(r => r.Field<bool>("Praca")).Sum(r => r.Field<double>("Calc"));
                table.Rows.Add(order.Key, order.First().Field<string>("InvoiceType"), order.First().Field<DateTime>("InvoiceDate"), material, praca, material + praca);
            }

            report.DataSource = table;
        }

        /// <summary>
        /// The priced items behind the profit of the period, one row per issued batch, in the
        /// order of the orders.
        /// </summary>
        private void ExportCaldeRexSumarZiskovZaObdobieFillReportListItems(XtraReport report, List<string> resultList)
        {
            // The chart band is removed because this part shows only the list.
            report.Bands.Remove(report.Bands["DetailReportGraph"]);

            var table = StockReportServices.getDataTableFromResultList(resultList);
            ((DetailReportBand)report.Bands["DetailReportMaterial"]).DataSource = table.Rows.Count == 0 ? table : table.AsEnumerable()
                .OrderBy(r => r.Field<DateTime>("InvoiceDate")).ThenBy(r => r.Field<string>("InvoiceNumber")).CopyToDataTable();
        }

        /// <summary>
        /// The material lines of a work order, each with the order's own data (vehicle, customer,
        /// dates, discount, VAT rate) and its totals: CenaCelkomPraca the labour with VAT,
        /// CenaCelkomMaterial the material without VAT.
        /// </summary>
        private DataTable CalrenixAuto_GetMaterialAPracaByZL_Id(int idZakazkovyList)
        {
            return DB.GetDataTableFromSql($@"
                WITH p AS (
                 SELECT map.nazov, map.merna_jednotka, map.katalogove_cislo, map.praca, pd.id, pd.mnozstvo,
                  COALESCE(pd.zaklad_bez_dph, 0) + COALESCE(pd.priplatok_bez_dph, 0) AS cena,
                  COALESCE(pd.zaklad_s_dph, 0) + COALESCE(pd.priplatok_s_dph, 0) AS cena_s_dph
                 FROM {DB.LoginWithQuotes}.dale d
                 JOIN {DB.LoginWithQuotes}.polozka_dokladu pd ON d.fk15 = pd.id AND pd.validto IS NULL
                 JOIN {DB.LoginWithQuotes}.material_a_praca map ON d.fk8 = map.id AND map.validto IS NULL
                 WHERE d.fk13 = @id AND d.validto IS NULL)
                SELECT p.nazov AS ""Nazov"", p.merna_jednotka AS ""JednotkaKod"", p.katalogove_cislo AS ""CisloKatalog"",
                 p.mnozstvo AS ""Mnozstvo"", p.cena AS ""Cena"", p.cena_s_dph AS ""CenaS_DPH"",
                 p.cena * COALESCE(p.mnozstvo, 0) AS ""CenaCelkom"", p.cena_s_dph * COALESCE(p.mnozstvo, 0) AS ""CenaCelkomS_DPH"",
                 (SELECT COALESCE(sum(cena_s_dph * mnozstvo), 0) FROM p WHERE praca = 'True') AS ""CenaCelkomPraca"",
                 (SELECT COALESCE(sum(cena * mnozstvo), 0) FROM p WHERE praca <> 'True') AS ""CenaCelkomMaterial"",
                 COALESCE(zl.zlava_na_material_v_, 0) AS ""Zlava"", zl.dph AS ""Dph"", zl.cislo AS ""CisloFaktury"",
                 zl.cislo_k_vypisu AS ""CisloKVypise"", zl.predmet AS ""Predmet"", zl.vodic AS ""NN_Vodic"",
                 zl.telefon AS ""NN_Telefon"", zl.email AS ""Email"", zl.vyrobca AS ""Vyrobca"", zl.znacka AS ""KS_AbbrGlobal"",
                 zl.model AS ""KS_AbbrLocalCar"", zl.ecv AS ""ECV_Imp"", zl.vin AS ""VIN_Imp"", zl.motor AS ""MotorKod"",
                 zl.palivo AS ""PRZ_Kod"", zl.pohon AS ""POH_Kod"", zl.datum_vyroby AS ""DatumVyroby"", zl.km AS ""Km"",
                 zl.zmluvny_technik AS ""ZmluvnyTech"", zl.oprava_ukon AS ""OpravaUkon"", zl.popis_opravy AS ""PopisOpravy"",
                 zl.datum_prijatia AS ""DatumPrijatia"", zl.datum_hotovo AS ""DatumHotovo"", zl.datum_preberania AS ""DatumPreberania"",
                 zl.datum_prevzatia AS ""DatumPrevzatia"", zl.datum_storna AS ""DatumStorna"", zl.lastchange AS ""DatumModif""
                FROM {DB.LoginWithQuotes}.zakazkovy_list zl
                JOIN p ON p.praca <> 'True'
                WHERE zl.id = @id AND zl.validto IS NULL
                ORDER BY p.id", new NpgsqlParameter("id", idZakazkovyList));
        }

        /// <summary>
        /// The kits (komplet) of a work order: one row per kit with its work order, as the
        /// complete work order sheet prints them.
        /// </summary>
        private DataTable CalrenixAuto_GetMaterialAPracaKompletByZL_Id(int idZakazkovyList)
        {
            return DB.GetDataTableFromSql($@"
                SELECT k.nazov AS ""ModelAuta"", zl.id AS ""zlOrder""
                FROM {DB.LoginWithQuotes}.zakazkovy_list zl
                JOIN {DB.LoginWithQuotes}.dale d1 ON d1.fk13 = zl.id AND d1.validto IS NULL
                JOIN {DB.LoginWithQuotes}.dale d2 ON d2.fk15 = d1.fk15 AND d2.fk9 IS NOT NULL AND d2.validto IS NULL
                JOIN {DB.LoginWithQuotes}.komplet k ON d2.fk9 = k.id AND k.validto IS NULL
                WHERE zl.id = @id AND zl.validto IS NULL
                GROUP BY k.id, k.nazov, zl.id
                ORDER BY k.id", new NpgsqlParameter("id", idZakazkovyList));
        }
    }
}
