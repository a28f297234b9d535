/*
 * Builds per-material stock ledgers and a daily stock-value time series from one SQL query over
 * document line items. StockCard keeps each material's receipts as a first-in-first-out queue of
 * StockRecord batches, and issues are taken from the oldest batch first. StockCardsContainer runs
 * the query when it is constructed and walks the date-sorted rows. It fills three dictionaries:
 * all receipts, all issues, and a running store that replays both in order. At each change of
 * calendar day it snapshots the running store's value per Sklad label into
 * TimeSeriesGraphValuesHolder, which keeps one date-to-value series per label plus a total series
 * at index 0.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Globalization;
using System.Linq;
using nsDB;

namespace nsStockReportServices
{
    /// <summary>
    /// One material's stock: an ID, display fields and a queue of batches whose front is the oldest
    /// receipt as long as entries are added in date order.
    /// </summary>
    public class StockCard : ICloneable
    {
        public int ID { get; private set; }
        public string Nazov { get; private set; } = "";
        public bool Praca { get; private set; }
        public string Sklad { get; private set; } = "";
        public Queue<StockRecord> StockRecords { get; private set; }

        public StockCard(int id, string nazov, string praca, string sklad)
        {
            InitializeStockCard(id, nazov, praca, sklad);
        }

        /// <summary>
        /// Each record is copied through the StockRecord copy constructor, so withdrawals on the
        /// copy never change the original's batches; Praca goes through ToString, giving "True" or
        /// "False", which the parse in InitializeStockCard reads back unchanged.
        /// </summary>
        public StockCard(StockCard i)
        {
            InitializeStockCard(i.ID, i.Nazov, i.Praca.ToString(), i.Sklad);

            foreach (StockRecord sr in i.StockRecords)
            {
                StockRecord srCopy = new StockRecord(sr);
                StockRecords.Enqueue(srCopy);
            }
        }

        private void InitializeStockCard(int id, string nazov, string praca,  string sklad)
        {
            // IDs of 0 and above are accepted; any negative ID throws before a field is set.
            if (id > -1)
            {
                ID = id;
            }
            else
            {
                throw new Exception("Neplatne / neexistujuce ID prijatej polozky - " + id);
            }

            Nazov = nazov;
            // Only the exact, case-sensitive string "True" sets Praca; any other text gives false,
            // and a null string throws.
            Praca = praca.Equals("True") ? true : false;
            StockRecords = new Queue<StockRecord>();
            Sklad = sklad;
        }

        /// <summary>
        /// The new batch goes to the back of the queue, behind all older batches.
        /// </summary>
        public void addStockCardEntry(double amount, double price, DateTime storedAt)
        {
            StockRecord newStockCardRecord = new StockRecord(amount, price, storedAt);
            StockRecords.Enqueue(newStockCardRecord);
        }

        public void addStockCardEntry(StockRecord sr)
        {
            StockRecords.Enqueue(sr);
        }

        /// <summary>
        /// Takes amount from the oldest batches first, editing them in place. When calculateProfit
        /// is true it returns lines "Nazov;amount;price;date;ID", one per batch drawn on; otherwise
        /// the list is empty.
        /// </summary>
        public List<string>  withdrawStockCardEntry(double amount, bool calculateProfit)
        {
            
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";

            // A zero amount leaves the card untouched.
            if (amount == 0)
            {
                return new List<string>();
            }

            // With no batches, nothing is recorded and the card stays empty; the single returned
            // line carries price 0, whatever calculateProfit is.
            if (StockRecords.Count == 0)
            {
                List<string> ret = new List<string>();
                ret.Add(Nazov + ";" + amount.ToString(provider) + ";0;Nebolo skladom;" + ID );
                return ret;
            }

            // expenditure has already reduced the front batch before either branch runs, so both
            // branches see the updated amount.
            double batchRemainder = StockRecords.First().expenditure(amount);
            // Only a strictly positive remainder keeps the batch at the front; a remainder of
            // exactly 0 goes to the else branch.
            if (batchRemainder > 0)
            {
                //amount will be stocked

                if (calculateProfit)
                {
                    List<string> ret = new List<string>();
                    ret.Add(Nazov + ";" + amount.ToString(provider) + ";" + StockRecords.First().Price.ToString(provider) + ";" +
                             StockRecords.First().Date.ToString() + ";" + ID);
                    return ret;
                }
                else
                {
                    return new List<string>();
                }

            }
            else
            {
                //bude nedostatok sarzii, ale vieme z toho zrealizovat vydaj

                List<string> ret = new List<string>();

                if (calculateProfit)
                {
                    string str;
                    // The single batch is not removed: the whole amount is booked at its price and
                    // the batch keeps a zero or negative amount, e.g. 10 held and 15 taken leaves
                    // -5.
                    if (StockRecords.Count == 1)
                    {
                        str = Nazov + ";" + amount.ToString(provider) + ";" + StockRecords.First().Price.ToString(provider) + ";" + StockRecords.First().Date.ToString() + ";" + ID;                    
                    }
                    else
                    {
                        // amount + batchRemainder is the part the oldest batch covered: with amount 15 and
                        // batchRemainder -5 this line books 10 at the old batch's price, and the recursion
                        // books the remaining 5 at the next batch's price.
                        str = Nazov + ";" + (amount + batchRemainder).ToString(provider) + ";" + StockRecords.First().Price.ToString(provider) + ";" + StockRecords.First().Date.ToString() + ";" + ID;
                        StockRecords.Dequeue();
                        // The recursion's lines come first and str is added after them, so the
                        // list runs from the newest batch drawn on to the oldest.
                        ret = new List<string>(withdrawStockCardEntry(-batchRemainder, calculateProfit));
                    }

                    ret.Add(str);
                    return ret;
                }
                else
                {
                    //negative batchRemainder - stock -
                    StockRecord sr = StockRecords.Dequeue();

                    // The last batch is put back. Its amount is already zero or negative after
                    // expenditure, so makeAmountNegative leaves it as is and the deficit stays on
                    // the card. The next withdrawal meets it first: front -5, next batch 20,
                    // taking 3 gives remainder -8, the -5 batch is dropped and 8 comes from the
                    // 20.
                    if (StockRecords.Count == 0)
                    {
                        sr.makeAmountNegative();
                        StockRecords.Enqueue(sr);
                        return new List<string>();
                    }
                    else
                    {
                        // The dequeued batch is dropped and the rest of the issue, -batchRemainder, is taken
                        // from the next batch in the same first-in-first-out way.
                        ret = withdrawStockCardEntry(-batchRemainder, calculateProfit);
                        return ret;
                    }
                }

            }

        }

        /// <summary>
        /// Net amount: negative deficit batches lower it, so -5 and 20 give 15.
        /// </summary>
        public double getStoredItemsAmount()
        {
            double ret = 0;
            foreach (StockRecord sr in StockRecords)
            {
                ret += sr.Amount;
            }

            return ret;
        }

        public object Clone()
        {
            return new StockCard(this);
        }

        /// <summary>
        /// Values the batches in queue order, clamping the running value at 0 after each batch so a
        /// deficit cannot make the total negative.
        /// </summary>
        public double getStoredItemsValue()
        {
            double value = 0; // penazny ekvivalent hodnoty skladu
            double skladStav = 0;

            foreach (StockRecord sr in StockRecords)
            {
                skladStav += sr.Amount;
                // This holds only when the earlier running total was negative. With -5 at price
                // p1, then 20 at p2, the first step adds -5*p1 and is clamped to 0. At the second
                // step skladStav is 15, which is less than 20, so only 15*p2 is added: the part
                // left after covering the deficit.
                if (skladStav < sr.Amount)
                {
                    value += skladStav * sr.Price;
                }
                else
                {
                    value += sr.Amount * sr.Price;
                }
                if (value < 0)
                {
                    value = 0;
                }
            }

            return value;
        }
    }

    /// <summary>
    /// Loads all stock movements once per instance and serves copies of the ledgers and the graph
    /// series built from them.
    /// </summary>
    class StockCardsContainer
    {
        /// <summary>
        /// Every receipt row becomes one batch on its material's card here; nothing is ever
        /// withdrawn from this dictionary.
        /// </summary>
        private Dictionary<int, StockCard> allStockInputs; // <material ID, StockCard>
        /// <summary>
        /// Every issue row is stored as a positive batch, keyed by material ID like the receipts.
        /// </summary>
        private Dictionary<int, StockCard> allStockOutputs;

        /// <summary>
        /// Gives one row per line item and movement type, with sorting_date taken from validfrom
        /// for receipts and from datum_prijatia for issues. Rows are ordered by that date and rows
        /// without a material are dropped. $$$TO_DATE$$$ follows the last WHERE condition, so any
        /// text put in its place must begin with AND.
        /// </summary>
        private string Stock_Inputs_Outputs_SQL = @"
                SELECT * FROM 
                (SELECT info.poloz_id, 
                 MAX(info.mat_id) as mat_id,
                 MAX(info.nazov_polozky) as poloz_nazov,
                 MAX(info.typ_sklad_pohybu) as poloz_typ_sklad_pohybu, 
                 MAX(info.validfrom) as poloz_validfrom, 
                 MAX(info.zaklad_bez_dph) as poloz_zaklad_bez_dph,
                 MAX(info.priplatok_bez_dph) as poloz_priplatok_bez_dph, 
                 MAX(info.mnozstvo) as poloz_mnozstvo, 
                 MAX(info.nevyberat_sklad_kartu) as poloz_nevyberat_sklad_kartu,
                 MAX(info.nakupna_cena_bez_dph) as poloz_nakupna_cena_bez_dph,
                 MAX(info.zaratat_do_kompletu) as poloz_zaratat_do_kompletu, 

                 MAX(info.cislo) as zakaz_cislo,
                 MAX(info.datum_prijatia) as zakaz_datum_prijatia,  

                 MAX(info.mat_nazov) as mat_nazov,
                 MAX(info.mat_praca) as mat_praca,
                 MAX(info.sklad) as mat_sklad,
 
                 MAX(info.fk13) as fk13_zakazka_id,
                 MAX(info.fk15) as fk15_polozka_id,
                 MAX(info.fk8) as fk8_material_id,
                 CASE
                         WHEN info.typ_sklad_pohybu = '$$$INPUT_STRING$$$' THEN MAX(info.validfrom)
                         WHEN info.typ_sklad_pohybu = '$$$OUTPUT_STRING$$$' THEN MAX(info.datum_prijatia)
                 END as sorting_date
                FROM
                (SELECT
                  poloz.id as poloz_id,
                  poloz.typ_sklad_pohybu, poloz.nazov_polozky, poloz.zaklad_bez_dph, poloz.priplatok_bez_dph,
                  poloz.mnozstvo, poloz.nevyberat_sklad_kartu, poloz.nakupna_cena_bez_dph, poloz.zaratat_do_kompletu, poloz.validfrom,
                  zakaz.cislo, zakaz.datum_prijatia,
                  mat.id as mat_id, mat.nazov as mat_nazov, mat.praca as mat_praca, decode_enum('nazov_skladu', mat.sklad) AS sklad,
                  ref.fk13, ref.fk15, ref.fk8
                FROM polozka_dokladu as poloz 
                JOIN dale ref ON poloz.id = ref.fk15
                LEFT JOIN zakazkovy_list as zakaz ON ref.fk13 = zakaz.id
                LEFT JOIN material_a_praca as mat ON ref.fk8 = mat.id
                WHERE 
                poloz.validto is null AND
                mat.validto is null AND
                zakaz.validto is null AND
                ref.validto is null
                ) info
                GROUP BY info.poloz_id,info.typ_sklad_pohybu                
                ORDER by sorting_date) all_data_sorted
                WHERE all_data_sorted.mat_id IS NOT NULL
                $$$TO_DATE$$$";

        /// <summary>
        /// Replaced with a fresh holder on each load.
        /// </summary>
        private TimeSeriesGraphValuesHolder graphValuesHolder = new TimeSeriesGraphValuesHolder();
        

        public StockCardsContainer()
        {
            // default(DateTime) stands for no end date; the query is then left without a date
            // condition.
            InitStockCards(default(DateTime));
        }

        public StockCardsContainer(DateTime toDate)
        {
            InitStockCards(toDate);
        }
        public List<string> getStockLabelNames()
        {
            // Returns a new list; index 0 is the total series label.
            return new List<string>(graphValuesHolder.stockLabelNames);
        }

        public int getStockLabelIndex(string labelName)
        {

            // The index matches the position of that label's series in
            // getTimeSeriesStockSumValueList; an unknown label gives -1.
            return graphValuesHolder.stockLabelNames.IndexOf(labelName);
        }


        public List<Dictionary<DateTime, double>> getTimeSeriesStockSumValueList()
        {
            // The outer list is new, but its dictionaries are the holder's own, so changing one
            // changes the stored series.
            return new List<Dictionary<DateTime, double>>(graphValuesHolder.timeSeriesStockSumValueList);
        }

        public Dictionary<int, StockCard> getAllInputsDeepCopy()
        {
            return deepDictionaryCopy<int, StockCard>(allStockInputs);
        }

        public Dictionary<int, StockCard> getAllOutputsDeepCopy()
        {
            return deepDictionaryCopy<int, StockCard>(allStockOutputs);
        }

        public static Dictionary<TKey, TValue> deepDictionaryCopy<TKey, TValue>(Dictionary<TKey, TValue> original) where TValue : ICloneable
        {
            // Keeps the original's comparer and capacity, and clones each value so the copy's
            // cards are independent.
            Dictionary<TKey, TValue> ret = new Dictionary<TKey, TValue>(original.Count, original.Comparer);
            foreach (KeyValuePair<TKey, TValue> entry in original)
            {
                ret.Add(entry.Key, (TValue)entry.Value.Clone());
            }
            return ret;
        }

        public void InitStockCards(DateTime toDate)
        {
            // Replace rewrites the field itself, so the placeholders are gone after the first call
            // and any later call runs that same query with its first date condition.
            if (toDate != default(DateTime))
            {
                string toDateStr = toDate.ToString("yyyy-MM-dd");

                // The date is written as yyyy-MM-dd; receipts are cut off by validfrom and issues
                // by datum_prijatia, the same dates used for sorting.
                Stock_Inputs_Outputs_SQL = Stock_Inputs_Outputs_SQL.Replace("$$$TO_DATE$$$", @"
                  AND
                    CASE
                       WHEN poloz_typ_sklad_pohybu = '$$$INPUT_STRING$$$' THEN poloz_validfrom <= '" + toDateStr + @"'
                       WHEN poloz_typ_sklad_pohybu = '$$$OUTPUT_STRING$$$' THEN  zakaz_datum_prijatia <= '" + toDateStr + @"'
                    END");
            }
            else
            {
                Stock_Inputs_Outputs_SQL = Stock_Inputs_Outputs_SQL.Replace("$$$TO_DATE$$$", "");
            }

            // These replacements must follow the $$$TO_DATE$$$ step, because the inserted date
            // condition contains these placeholders too.
            Stock_Inputs_Outputs_SQL = Stock_Inputs_Outputs_SQL.Replace("$$$INPUT_STRING$$$", StockReportServicesConstants.STOCK_INPUT_STRING);
            Stock_Inputs_Outputs_SQL = Stock_Inputs_Outputs_SQL.Replace("$$$OUTPUT_STRING$$$", StockReportServicesConstants.STOCK_OUTPUT_STRING);

            initAndLoadStorageData(Stock_Inputs_Outputs_SQL);
        }


        /// <summary>
        /// The first row seen for an ID creates the card with that row's name, Praca and Sklad;
        /// later rows only add batches and never change those fields.
        /// </summary>
        private void addToStock(int ItemID, string ItemNazov, string ItemPraca, string ItemSklad, double ItemAmount, double ItemPrice, DateTime ItemDate, ref Dictionary<int, StockCard> store)
        {
            if (store.ContainsKey(ItemID))
            {
                //already contains such an item
                store[ItemID].addStockCardEntry(ItemAmount, ItemPrice, ItemDate);
            }
            else
            {
                //new stock item
                StockCard sc = new StockCard(ItemID, ItemNazov, ItemPraca, ItemSklad);
                sc.addStockCardEntry(ItemAmount, ItemPrice, ItemDate);
                store.Add(ItemID, sc);
            }
        }

        private double getItemValueInStock(int ItemID, ref Dictionary<int, StockCard> store)
        {
            if (store.ContainsKey(ItemID))
            {
                // A card whose net amount is zero or negative is valued at 0.
                if (store[ItemID].getStoredItemsAmount() > 0)
                {
                    return store[ItemID].getStoredItemsValue();
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns two parallel lists: Sklad labels in the order first met while enumerating the
        /// store, and the summed value of each.
        /// </summary>
        public Tuple<List<string>, List<double>> getStockSumValueForEachIndividualStockLabel(ref Dictionary<int, StockCard> store)
        {
            List<string> stockLabelName = new List<string>();
            List<double> stockLabelValue = new List<double>();
            
            double addedValue = 0;
            double stockSum = 0;

            foreach (KeyValuePair<int, StockCard> entry in store)
            {
                int itemID = entry.Key;
                StockCard itemStockCard = entry.Value;
                // Cards with Praca true carry no stock value.
                if (itemStockCard.Praca) continue;
                addedValue = getItemValueInStock(itemStockCard.ID, ref store);
                if (stockLabelName.Contains(itemStockCard.Sklad))
                {
                    int index = stockLabelName.IndexOf(itemStockCard.Sklad);
                    stockLabelValue[index] += addedValue;
                }
                else
                {
                    stockLabelName.Add(itemStockCard.Sklad);
                    stockLabelValue.Add(addedValue);
                }

                // stockSum is summed but not returned; the total series is computed again in
                // AddValuesToDateForEachStockLabel.
                stockSum += addedValue;
            }

            return new Tuple<List<string>, List<double>>(stockLabelName, stockLabelValue);
        }

        /// <summary>
        /// Issues amount from an existing card without profit lines and discards its returned list.
        /// </summary>
        private void withdrawFromStock(int ItemID, string ItemNazov, string ItemPraca, string ItemSklad, double ItemAmount, double ItemPrice, DateTime ItemDate, ref Dictionary<int, StockCard> store)
        {
            if (store.ContainsKey(ItemID))
            {
                //already contains such an item
                store[ItemID].withdrawStockCardEntry(ItemAmount, false);
            }
            else
            {
                //new stock item
                StockCard sc = new StockCard(ItemID, ItemNazov, ItemPraca.ToString(), ItemSklad);
                // A material issued before any receipt starts as one negative batch, recording the
                // deficit that later receipts are set against.
                sc.addStockCardEntry(-ItemAmount, ItemPrice, ItemDate);
                store.Add(ItemID, sc);
            }
        }

        private List<string> initAndLoadStorageData(string SQLstring)
        {
            List<string> outputCsv = new List<string>();
            List<string> profitsCsv = new List<string>();
            // Only rows with a null purchase price are added below this header. InitStockCards
            // ignores the returned list.
            outputCsv.Add("ID;Nazov;Mnozstvo;Cena;jePraca?");

            // Resetting here makes every load start empty.
            allStockInputs = new Dictionary<int, StockCard>();
            allStockOutputs = new Dictionary<int, StockCard>();
            graphValuesHolder = new TimeSeriesGraphValuesHolder();

            int itemID;
            double itemPrice, itemAmount;
            DateTime itemDate = new DateTime();
            string itemNazov, itemPraca, itemSklad, typSkladPohybu;
            // Replays receipts and issues in query order, so its state after each row is the stock
            // at that point in time.
            Dictionary<int, StockCard> currentWarehouseStore = new Dictionary<int, StockCard>();

            DataTable dt = DB.GetDataTableFromSql(SQLstring);

            DateTime lastGraphTimeAdded = default(DateTime);
            DateTime sortingDateTime = default(DateTime);
            foreach (DataRow dr in dt.Rows)
            {
                {
                    itemID = dr.Field<int>("mat_id");
                    itemAmount = dr.Field<Double>("poloz_mnozstvo");
                    // A missing purchase price values the batch at 0.
                    itemPrice = !dr.IsNull("poloz_nakupna_cena_bez_dph") ? dr.Field<Double>("poloz_nakupna_cena_bez_dph") : 0;
                    itemDate = !dr.IsNull("sorting_date") ? dr.Field<DateTime>("sorting_date") : new DateTime();
                    itemNazov = dr.Field<string>("poloz_nazov");
                    itemPraca = dr.Field<string>("mat_praca");
                    // Rows without a Sklad value are grouped under the label "Bez zaradenia".
                    itemSklad = (!dr.IsNull("mat_sklad")) ? dr.Field<string>("mat_sklad") : "Bez zaradenia";
                    typSkladPohybu = dr.Field<string>("poloz_typ_sklad_pohybu");

                    if (lastGraphTimeAdded == default(DateTime))
                    {
                        lastGraphTimeAdded = itemDate;
                    }
                    else if (lastGraphTimeAdded.Date != itemDate.Date)
                    {
                        // The snapshot is taken before the new day's row is applied, so each point
                        // is the closing state of the earlier day: rows on the 1st, 1st and 3rd
                        // give a point dated the 1st, holding both rows of the 1st, when the row
                        // of the 3rd arrives.
                        Tuple<List<string>, List<double>> addedStockSumLabelsTime = getStockSumValueForEachIndividualStockLabel(ref currentWarehouseStore);
                        graphValuesHolder.AddValuesToDateForEachStockLabel(lastGraphTimeAdded.Date, addedStockSumLabelsTime);
                        // Remembers the last day already written, so the closing snapshot after
                        // the loop is not duplicated.
                        sortingDateTime = lastGraphTimeAdded.Date;
                        lastGraphTimeAdded = itemDate.Date;
                    }

                    if (dr.IsNull("poloz_nakupna_cena_bez_dph"))
                    {
                        outputCsv.Add(itemID + ";" + itemNazov + ";" + itemAmount + ";NULL;" + itemPraca + ";" + typSkladPohybu); //Vypise nulovu nakupnu cenu
                    }

                    // Rows of any other movement type change no store.
                    if (typSkladPohybu.Equals(StockReportServicesConstants.STOCK_INPUT_STRING))
                    {
                        addToStock(itemID, itemNazov, itemPraca, itemSklad, itemAmount, itemPrice, itemDate, ref allStockInputs);
                        addToStock(itemID, itemNazov, itemPraca, itemSklad, itemAmount, itemPrice, itemDate, ref currentWarehouseStore);
                    }
                    else if (typSkladPohybu.Equals(StockReportServicesConstants.STOCK_OUTPUT_STRING))
                    {
                        addToStock(itemID, itemNazov, itemPraca, itemSklad, itemAmount, itemPrice, itemDate, ref allStockOutputs);
                        withdrawFromStock(itemID, itemNazov, itemPraca, itemSklad, itemAmount, itemPrice, itemDate, ref currentWarehouseStore);
                    }
                }
            }
            // Writes the last day's closing snapshot; with no rows both dates are default and
            // nothing is added.
            if (lastGraphTimeAdded != sortingDateTime)
            {
                if (lastGraphTimeAdded != default(DateTime))
                {
                    Tuple<List<string>, List<double>> addedStockSumLabelsTime = getStockSumValueForEachIndividualStockLabel(ref currentWarehouseStore);
                    graphValuesHolder.AddValuesToDateForEachStockLabel(lastGraphTimeAdded.Date, addedStockSumLabelsTime);
                }
            }

            return outputCsv;
        }

        /// <summary>
        /// Starts from a copy of every receipt, then takes every recorded issue from it. All
        /// receipts are present before any issue is applied, so this gives the net balance over the
        /// loaded period rather than a dated replay.
        /// </summary>
        public Dictionary<int, StockCard> getStockBalanceToTheEndDate()
        {
            Dictionary<int, StockCard> stockBalance = getAllInputsDeepCopy();

            foreach (KeyValuePair<int, StockCard> entry in allStockOutputs)
            {
                int itemID = entry.Key;
                StockCard itemStockCard = entry.Value;
                // Dequeuing consumes the container's own issue queues, so after one call
                // allStockOutputs holds no records for cards whose Praca is false. Cards with
                // Praca true are skipped and keep their received batches.
                while (itemStockCard.StockRecords.Count > 0 && itemStockCard.Praca == false)
                {
                    StockRecord sr = itemStockCard.StockRecords.Dequeue();
                    withdrawFromStock(itemID, itemStockCard.Nazov, itemStockCard.Praca.ToString(), itemStockCard.Sklad, sr.Amount, sr.Price, sr.Date, ref stockBalance);
                }
            }

            return stockBalance;
        }

    }

    /// <summary>
    /// Keeps parallel lists: stockLabelNames[i] names the series timeSeriesStockSumValueList[i].
    /// </summary>
    class TimeSeriesGraphValuesHolder
    {
        public List<Dictionary<DateTime, double>> timeSeriesStockSumValueList { get; private set; }
        public List<string> stockLabelNames = new List<string>();

        public TimeSeriesGraphValuesHolder()
        {
            timeSeriesStockSumValueList = new List<Dictionary<DateTime, double>>();
            // The total label and its series are always at index 0.
            stockLabelNames.Add(StockReportServicesConstants.ALL_STOCK_LABELS_SUM_GRAPHSERIE_NAME);
            timeSeriesStockSumValueList.Add(new Dictionary<DateTime, double>());
        }

        public void AddValuesToDateForEachStockLabel(DateTime date, Tuple<List<string>, List<double>> stockLabelValueTuple)
        {
            //Add values to the timeSeries
            List<string> stockLabels = stockLabelValueTuple.Item1;
            List<double> stockValues = stockLabelValueTuple.Item2;
            int index = 0;
            double stockSum = 0;
            foreach (string stockLabel in stockLabels)
            {
                int stockLabelIndex = stockLabelNames.FindIndex(label => label.Equals(stockLabel));

                if (stockLabelIndex == -1)
                {
                    stockLabelNames.Add(stockLabel);
                    timeSeriesStockSumValueList.Add(new Dictionary<DateTime, double>());
                    // A newly added label is the last entry, so this lookup returns its new index.
                    stockLabelIndex = stockLabelNames.FindIndex(label => label.Equals(stockLabel));
                }

                // A series' first point is preceded by a 0 dated one day earlier, so the graph
                // starts from zero.
                if (timeSeriesStockSumValueList[stockLabelIndex].Count == 0) //Prida aj pociatocnu 0vu polozku
                {
                    timeSeriesStockSumValueList[stockLabelIndex].Add(date.AddDays(-1).Date, 0.000);
                }

                // Dictionary.Add throws on a date already present, so each date may be passed only
                // once. Labels missing from a snapshot get no point for that date.
                timeSeriesStockSumValueList[stockLabelIndex].Add(date, stockValues[index]);
                stockSum += stockValues[index];
                index++;
            }
            //Increase the "Sklady spolu label"
            int allStockLabelsIndex = stockLabelNames.FindIndex(label => label.Equals(StockReportServicesConstants.ALL_STOCK_LABELS_SUM_GRAPHSERIE_NAME));
            //Prida aj pociatocnu 0vu polozku

            if (timeSeriesStockSumValueList[allStockLabelsIndex].Count == 0)
            {
                timeSeriesStockSumValueList[allStockLabelsIndex].Add(date.AddDays(-1).Date, 0.000);
            }
            // The total is the sum of the values passed in this call only.
            timeSeriesStockSumValueList[allStockLabelsIndex].Add(date, stockSum);

        }
    }

    /// <summary>
    /// One batch: an amount, which may go negative as a deficit, with its unit price and date.
    /// </summary>
    public class StockRecord
    {
        public double Amount { get; private set; }
        public double Price { get; private set; }
        public DateTime Date { get; private set; }

        public StockRecord(double amount, double price, DateTime storeAt)
        {
            this.Amount = amount;
            this.Price = price;
            this.Date = storeAt;
        }

        public StockRecord(StockRecord rec)
        {
            this.Amount = rec.Amount;
            this.Price = rec.Price;
            this.Date = rec.Date;
        }

        /// <summary>
        /// Only a positive amount is flipped; zero and negative amounts stay as they are.
        /// </summary>
        public void makeAmountNegative()
        {
            if (this.Amount > 0)
            {
                this.Amount = -this.Amount;
            }
        }
        
        /// <summary>
        /// Subtracts in place and returns the new amount; e.g. 10 minus 15 returns -5, and a
        /// negative result is the shortfall.
        /// </summary>
        public double expenditure(double howMuch)
        {
            double ret = this.Amount - howMuch;
            this.Amount = this.Amount - howMuch;
            return ret;
        }

        public double getAmount()
        {
            return this.Amount;
        }

        public double getPrice()
        {
            return this.Price;
        }
    }


    /// <summary>
    /// The two movement strings are substituted into the query and compared with each row's
    /// poloz_typ_sklad_pohybu, so they must match the stored values exactly.
    /// </summary>
    public static class StockReportServicesConstants
    {
        public static string ALL_STOCK_LABELS_SUM_GRAPHSERIE_NAME { get { return "Sklady spolu"; } }
        public const string STOCK_INPUT_STRING = "Príjem";
        public const string STOCK_OUTPUT_STRING = "Výdaj";
    }
}
