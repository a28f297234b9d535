/*
 * Builds DataTables for an evaluation view of the current form record from SQL over the dale link
 * table, reading only rows whose validto is null. Through its fk columns, dale ties together
 * documents (data_doklad), their items (data_polozka_dokladu), document types and document states.
 * ERP_GetAllItemsForVyberoveKonanie gathers the documents linked to RecordId through fk14/fk21
 * chains and pairs their items with the record's own items by trimmed name and code.
 * ERP_ProccessVyhodnotenieItems pivots rows of that shape into one row per item and one price
 * column per document number, so it depends on the column names the first query returns. The other
 * four methods take a record id matched against fk41 and return totals, item lists, items reached
 * through fk18 links, and items outside a given id set.
 */
#region using


using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Npgsql;
using nsCommon;
using nsConstants;
using nsDB;
using nsEmailServices;
using nsEnums;
using nsInterfaces;
using nsMetaComponents;
using nsMetaObjects;
using System.Xml.Serialization;

#endregion

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm
    {
        #region


        /// <summary>
        /// The left side of the FULL JOIN holds the record's own items: dale rows with fk14 =
        /// recordid, pointing by fk20 to an item. The right side holds items of the linked
        /// documents, limited to documents with strana 'N', zakladny_typ 'P', posobnost 'E' and
        /// danova_kategoria 'N'. Pairs match on trimmed nazov_polozky and kod. Name, code and
        /// quantity come from the record's item when one matched, else from the linked item. cena
        /// always comes from the linked item, and red is true when no record item matched. In
        /// PostgreSQL, || with NULL yields NULL, so a NULL kod leaves nazov_polozky NULL.
        /// </summary>
        private DataTable ERP_GetAllItemsForVyberoveKonanie()
        {
            // The doklady CTE runs two recursive walks. The upward walk starts at rows with fk14 =
            // recordid, steps to rows whose fk14 equals the previous fk21, and yields each fk21.
            // The downward walk starts at rows with fk21 = recordid, steps to rows whose fk21
            // equals the previous fk14, and yields each fk14. A revisited fk14 sets cycle, and
            // such a row is returned but not extended, which bounds the walk on looping links.
            // UNION ALL keeps duplicates, so a document reached twice repeats its item rows.
            // recordid is bound as an Npgsql parameter, and only the schema prefix goes through
            // string.Format.
            return (DB.GetDataTableFromSql(
                string.Format(@"
				WITH doklady AS
                (
                  (
                    WITH RECURSIVE search_doklady_nadradene(child_id, parent_id, path, cycle) AS (
                          SELECT 
                              d1.fk14, d1.fk21, ARRAY[d1.fk14], false
                          FROM 
                              {0}.dale d1
                          WHERE 
                              d1.fk14 = @recordid
                              AND d1.validto IS NULL
                      UNION ALL
                          SELECT 
                              d1.fk14, d1.fk21, (path || d1.fk14), d1.fk14 = ANY(path)
                          FROM
                              search_doklady_nadradene AS sdn, 
                              {0}.dale d1
                          WHERE 
                              d1.fk14 = sdn.parent_id
                              AND d1.validto IS NULL
                              AND NOT cycle
                    )
                    SELECT parent_id as doklad_id FROM search_doklady_nadradene 
                  )
                  UNION ALL
                  (
                    WITH RECURSIVE search_doklady_podradene(child_id, parent_id, path, cycle) AS (
                          SELECT 
                              d1.fk14, d1.fk21, ARRAY[d1.fk14], false
                          FROM 
                              {0}.dale d1
                          WHERE 
                              d1.fk21 = @recordid
                              AND d1.validto IS NULL
                      UNION ALL
                          SELECT 
                              d1.fk14, d1.fk21, (path || d1.fk14), d1.fk14 = ANY(path)
                          FROM
                              search_doklady_podradene AS sdp, 
                              {0}.dale d1
                          WHERE 
                              d1.fk21 = sdp.child_id
                              AND d1.validto IS NULL
                              AND NOT cycle
                    )
                    SELECT child_id as doklad_id FROM search_doklady_podradene
                  )
                )

                SELECT 
                    dok.cislo_dokladu,
                    dok.firma,
                    dok.zakladny_typ,
	                CASE 
    	                WHEN pd_povodna.id IS NULL
                        THEN
			                pd_suvisiaca.nazov_polozky || ' [' || pd_suvisiaca.kod || ']'
                        ELSE
        	                pd_povodna.nazov_polozky || ' [' || pd_povodna.kod || ']'
                    END as nazov_polozky,
                    CASE
                        WHEN pd_povodna.id IS NULL
                        THEN
                            pd_suvisiaca.kod 
                        ELSE
                            pd_povodna.kod 
                    END as kod,
                    CASE
    	                WHEN pd_povodna.id IS NULL
                        THEN
           	                pd_suvisiaca.mnozstvo
                        ELSE
        	                pd_povodna.mnozstvo
                    END as mnozstvo,
                    pd_suvisiaca.jednotkova_cena_bez_dph as cena,
                    CASE
    	                WHEN pd_povodna.id IS NULL
                        THEN TRUE
                        ELSE FALSE
                    END as red
                FROM 
                    ( 
    	                {0}.dale d1
		                JOIN {0}.data_polozka_dokladu pd_povodna 
        	                 ON d1.fk14 = @recordid 
             	                AND d1.fk20 = pd_povodna.id 
                                AND d1.validto IS NULL 
                                AND pd_povodna.validto IS NULL
                    ) 
                    FULL JOIN 
                    (
    	                doklady recur_dok
                        JOIN {0}.dale d2
        	                 ON recur_dok.doklad_id = d2.fk14 
             	                AND d2.validto IS NULL
                        JOIN {0}.data_polozka_dokladu pd_suvisiaca
        	                 ON d2.fk20 = pd_suvisiaca.id 
             	                AND pd_suvisiaca.validto IS NULL
                        JOIN {0}.data_doklad dok
        	                 ON d2.fk14 = dok.id
             	                AND dok.strana = 'N'
			                    AND dok.zakladny_typ = 'P'
			                    AND dok.posobnost = 'E'
			                    AND dok.danova_kategoria = 'N'
                                AND dok.validto IS NULL
                    )
                     ON trim(pd_povodna.nazov_polozky) = trim(pd_suvisiaca.nazov_polozky)
		                    AND trim(pd_povodna.kod) = trim(pd_suvisiaca.kod)
                order by
                    pd_suvisiaca.nazov_polozky;
			    ", DB.LoginWithQuotes),
                new NpgsqlParameter("recordid", RecordId)));
        }

        /// <summary>
        /// Returns a table named "tovar" with one row per distinct pair of trimmed nazov_polozky
        /// and kod, and one string column per document number holding that document's price for the
        /// item. Only rows whose zakladny_typ lower-cases to "p" fill cells; any other row only
        /// makes sure its item gets a row. Headers are renamed at the end, so the returned column
        /// names are display titles, not document numbers.
        /// </summary>
        private DataTable ERP_ProccessVyhodnotenieItems(DataTable dbEntries)
        {
            // Maps an item key to a map from trimmed cislo_dokladu to the DataRow whose cena is
            // shown, so there is at most one row per item and document.
            var products = new Dictionary<Tuple<String, String>, Dictionary<String, DataRow>>();
            // Holds the document numbers that already have a column, so a number carried by many
            // rows still yields exactly one column.
            var usedIds = new HashSet<String>();
            // Collects display titles in the order the document numbers are first seen; entry i is
            // meant for result column i + 1.
            var colNames = new List<String>();

            foreach (DataRow row in dbEntries.Rows)
            {
                var prodName = ConvertValue.ToStringDealWithDbNull(row["nazov_polozky"]).Trim();
                var prodCode = ConvertValue.ToStringDealWithDbNull(row["kod"]).Trim();
                // Tuple compares by value, so rows with the same trimmed name and code share one
                // entry. The query already appends " [kod]" to nazov_polozky, so the code is also
                // part of the name text.
                var prodKey = new Tuple<String, String>(prodName, prodCode);
                if (!products.ContainsKey(prodKey))
                {
                    products[prodKey] = new Dictionary<String, DataRow>();
                }
                // The comparison ignores case. Record items that found no match carry a NULL
                // zakladny_typ from the full join, so they skip this block and keep empty cells.
                if (ConvertValue.ToStringDealWithDbNull(row["zakladny_typ"]).ToLower() == "p")
                {
                    var currentKey = ConvertValue.ToStringDealWithDbNull(row["cislo_dokladu"]).Trim();
                    // When a second row arrives for the same item and document, the lower price is
                    // kept. It can come from a document the recursive query reached twice, or from
                    // several matching record items. For example, with 12.5 stored and 10.0
                    // arriving, 10.0 is written. The stored row belongs to dbEntries, so the
                    // caller's table is changed too. Both values are unboxed as Double for the
                    // comparison.
                    if (products[prodKey].ContainsKey(currentKey))
                    {
                        products[prodKey][currentKey]["cena"] =
                            ((Double)row["cena"] < (Double)products[prodKey][currentKey]["cena"]) ? row["cena"] : products[prodKey][currentKey]["cena"];
                    }
                    else
                    {
                        // The first row for this item and document is stored by reference; the
                        // ContainsKey check above keeps Add from meeting a duplicate key.
                        products[prodKey].Add(currentKey, row);
                    }
                    // The title uses firma from the first row seen for the document. For example,
                    // number "15" with firma "F" gives the two-line header "Ponuka 15\r\nF".
                    if (!usedIds.Contains(currentKey))
                    {
                        usedIds.Add(currentKey);
                        colNames.Add(
                            string.Format(
                                "Ponuka {0}\r\n{1}",
                                currentKey,
                                ConvertValue.ToStringDealWithDbNull(row["firma"]))
                                );
                    }
                }
            }
            // Columns start out named "Tovar" and by document number, so cells can be addressed
            // with the keys of the inner maps.
            var res = new DataTable("tovar");
            res.Columns.Add("Tovar", typeof(String));
            // Column order follows the enumeration of usedIds; titles are later assigned to the
            // columns by position from colNames.
            foreach (String id in usedIds)
            {
                res.Columns.Add(id, typeof(String));
            }
            // Every item key becomes a row, including keys that no document priced.
            foreach (KeyValuePair<Tuple<String, String>, Dictionary<String, DataRow>> prodRow in products)
            {
                var newRow = res.NewRow();
                // Item1 is the name text from the query, which already carries the code in
                // brackets.
                newRow["Tovar"] = prodRow.Key.Item1;
                foreach (KeyValuePair<String, DataRow> pair in prodRow.Value)
                {
                    // Prices are written as invariant-culture strings, so the decimal separator
                    // does not depend on the user's locale. An item the offer gives no price for
                    // stays empty, as one the offer lacks, and counts 0 in the total.
                    if (pair.Value["cena"] != DBNull.Value)
                        newRow[pair.Key] = ConvertValue.ToInvariantString(pair.Value["cena"]);
                }
                res.Rows.Add(newRow);
            }
            // The renaming happens only after all cells are written, because the loops above find
            // columns by "Tovar" and by document number. Renaming earlier would break those
            // lookups.
            res.Columns[0].ColumnName = "Tovar\r\n(jednot.cena bez DPH)";
            for (int i = 1; i < res.Columns.Count; i++)
            {
                // Column 0 is the item column, hence the offset. For example, columns Tovar, "15"
                // and "22" take colNames[0] and colNames[1] for the last two.
                res.Columns[i].ColumnName = colNames[i - 1];
            }
            // Empty input gives a table with only the item column and no rows.
            return res;
        }

        /// <summary>
        /// Returns the project figures vysutazena_cena and odhadovane_naklady from data_projekt,
        /// plus rozpocet, naklady, vynosy and zisk = vynosy - naklady. For example, vynosy 1000.0
        /// and naklady 750.0 give zisk 250.0. Without a current data_projekt row whose id is
        /// recordId, the result has no rows. recordId is an Int32 formatted into the text through
        /// {1}.
        /// </summary>
        private DataTable ERP_GetDataTableVyhodnotenieProjektu(Int32 recordId)
        {
            // X, Y and Z are aggregates without GROUP BY, so each yields one row, and COALESCE
            // turns an empty sum into 0.0; the cross join therefore keeps the project row even
            // when nothing is linked. Each one starts at dale rows with fk41 = project and fk20 =
            // item, reaches the item's document through another dale row's fk14, and requires a
            // current state with storno 'False'. X takes strana 'P', zakladny_typ 'RO', posobnost
            // 'I' and danova_kategoria 'N'. Y takes strana 'N' and Z takes strana 'P', both
            // needing urcuje_zisk 'True'. X and Z drop items that have a current fk34 link to a
            // current item; Y does not.
            return (DB.GetDataTableFromSql(
                string.Format(@"
                SELECT
	                  p.vysutazena_cena vysutazena_cena
	                , p.odhadovane_naklady odhadovane_naklady
	                , rozpocet
                    , naklady
                    , vynosy
                    , vynosy - naklady zisk
                FROM
	                  {0}.data_projekt p
	                , (
    	                SELECT
                              COALESCE(SUM(p_roz.celkova_cena_bez_dph), 0.0) rozpocet
                        FROM
                            {0}.dale d_roz1
	                        JOIN {0}.data_polozka_dokladu p_roz
    	                        ON p_roz.id = d_roz1.fk20
                                    AND p_roz.validto is null
                            JOIN {0}.dale d_roz2
    	                        ON d_roz2.fk20 = p_roz.id
                                    AND d_roz2.validto is null
                            JOIN {0}.data_doklad dok_roz
    	                        ON dok_roz.id = d_roz2.fk14
                                    AND dok_roz.strana = 'P'
                                    AND dok_roz.zakladny_typ = 'RO'
                                    AND dok_roz.posobnost = 'I'
                                    AND dok_roz.danova_kategoria = 'N'
                                    AND dok_roz.validto is null
                            JOIN {0}.dale d_roz4
    	                        ON d_roz4.fk14 = dok_roz.id
                                    AND d_roz4.validto is null
                            JOIN {0}.data_stav_dokladu sd_roz
    	                        ON sd_roz.id = d_roz4.fk47
                                    AND sd_roz.storno = 'False'
                                    AND sd_roz.validto is null
                        WHERE true
                          and d_roz1.fk41 = {1}
                          and not exists (
            	              SELECT
                	                1
                              FROM
                	                {0}.dale d
                	              , {0}.data_polozka_dokladu pd_komplet
                              WHERE true
                                and d.fk20 = p_roz.id
                                and d.fk34 = pd_komplet.id 
                                and pd_komplet.validto is null
                                and d.validto is null
                          )
                          and d_roz1.validto is NULL
	                  ) as X
                      , (
      	                    SELECT
	                              COALESCE(SUM(p_nak.celkova_cena_bez_dph), 0.0) naklady
                            FROM
	                            {0}.dale d_nak1
	                            JOIN {0}.data_polozka_dokladu p_nak
    	                            ON p_nak.id = d_nak1.fk20
                                        AND p_nak.validto is null
                                JOIN {0}.dale d_nak2
    	                            ON d_nak2.fk20 = p_nak.id
                                        AND d_nak2.validto is null
                                JOIN {0}.data_doklad dok_nak
    	                            ON dok_nak.id = d_nak2.fk14
                                        AND dok_nak.strana = 'N'
                                        AND dok_nak.validto is null
                                JOIN {0}.dale d_nak3
		                            ON d_nak3.fk14 = dok_nak.id
                                        AND d_nak3.validto is null
                                JOIN {0}.data_typ_dokladu td_nak
    	                            ON td_nak.id = d_nak3.fk12
                                        AND td_nak.urcuje_zisk = 'True'
                                        AND td_nak.validto is null
                                JOIN {0}.dale d_nak4
    	                            ON d_nak4.fk14 = dok_nak.id
                                        AND d_nak4.validto is null
                                JOIN {0}.data_stav_dokladu sd_nak
    	                            ON sd_nak.id = d_nak4.fk47
                                        AND sd_nak.storno = 'False'
                                        AND sd_nak.validto is null
                            where true
                                and d_nak1.fk41 = {1}
                                and d_nak1.validto is null
      	                ) as Y
                      , (
      	                  SELECT
          		                COALESCE(SUM(p_vyn.celkova_cena_bez_dph), 0.0) vynosy
                          FROM
                                {0}.dale d_vyn1
	                            JOIN {0}.data_polozka_dokladu p_vyn
    	                            ON p_vyn.id = d_vyn1.fk20
                                        AND p_vyn.validto is null
                                JOIN {0}.dale d_vyn2
    	                            ON d_vyn2.fk20 = p_vyn.id
                                        AND d_vyn2.validto is null
                                JOIN {0}.data_doklad dok_vyn
    	                            ON dok_vyn.id = d_vyn2.fk14
                                        AND dok_vyn.strana = 'P'
                                        AND dok_vyn.validto is null
                                JOIN {0}.dale d_vyn3
		                            ON d_vyn3.fk14 = dok_vyn.id
                                        AND d_vyn3.validto is null
                                JOIN {0}.data_typ_dokladu td_vyn
    	                            ON td_vyn.id = d_vyn3.fk12
                                        AND td_vyn.urcuje_zisk = 'True'
                                        AND td_vyn.validto is null
                                JOIN {0}.dale d_vyn4
    	                            ON d_vyn4.fk14 = dok_vyn.id
                                        AND d_vyn4.validto is null
                                JOIN {0}.data_stav_dokladu sd_vyn
    	                            ON sd_vyn.id = d_vyn4.fk47
                                        AND sd_vyn.storno = 'False'
                                        AND sd_vyn.validto is null
      	                  WHERE true 
          	                and d_vyn1.fk41 = {1}
                            and not exists (
            	                SELECT
                	                  1
                                FROM
                	                  {0}.dale d
                	                , {0}.data_polozka_dokladu pd_komplet
                                WHERE true
                                  and d.fk20 = p_vyn.id
                                  and d.fk34 = pd_komplet.id 
                                  and pd_komplet.validto is null
                                  and d.validto is null
                            )
      	   	                and d_vyn1.validto is null
      	                ) as Z
                WHERE true
                  and p.id = {1}
                  and p.validto is null",
                    DB.LoginWithQuotes, recordId)));
        }

        /// <summary>
        /// Lists items of strana 'P' documents that have a type with urcuje_zisk 'True' and a state
        /// with storno 'False'. Like the Z subquery of the totals, it leaves out items with a
        /// current fk34 link to a current item. The side is returned decoded by
        /// decode_enum('strana_dokladu', ...).
        /// </summary>
        private DataTable ERP_GetDataTableVyhodnotenieProjektuPolozky(Int32 recordId)
        {
            // Unlike the totals, the project link sits on the document here: d1.fk41 names the
            // project and d1.fk14 the document, and every current item of that document joins
            // through d4.fk20. ORDER BY 1, 2 sorts by polozka_id, then by cislo_dokladu.
            return (DB.GetDataTableFromSql(
                string.Format(@"
                SELECT
                      p.id polozka_id
                    , dok.cislo_dokladu
	                , p.nazov_polozky
                    , p.mnozstvo
                    , p.merna_jednotka
                    , {0}.decode_enum('strana_dokladu', dok.strana) strana
                    , p.posobnost
                    , p.celkova_cena_bez_dph cena
                FROM
                        {0}.dale d1
                        JOIN {0}.data_doklad dok 
                            ON dok.id = d1.fk14
                                AND dok.strana = 'P'
                                AND dok.validto is null
                        JOIN {0}.dale d2 
                            ON d2.fk14 = dok.id
                                AND d2.validto is null
                        JOIN {0}.data_typ_dokladu td
                            ON td.id = d2.fk12
                                AND td.urcuje_zisk = 'True'
                                AND td.validto is null
                        JOIN {0}.dale d3
                            ON d3.fk14 = dok.id
                                AND d3.validto is null
                        JOIN {0}.data_stav_dokladu sd
                            ON sd.id = d3.fk47
                                AND sd.storno = 'False'
                                AND sd.validto is null
                        JOIN {0}.dale d4
                            ON d4.fk14 = dok.id
                                AND d4.validto is null
                        JOIN {0}.data_polozka_dokladu p
                            ON p.id = d4.fk20
                                AND p.validto is null
                WHERE true 
                    and d1.fk41 = {1}
                    and not exists (
            	        SELECT
                	        1
                        FROM
                	        {0}.dale d
                	        , {0}.data_polozka_dokladu pd_komplet
                        WHERE true
                        and d.fk20 = p.id
                        and d.fk34 = pd_komplet.id 
                        and pd_komplet.validto is null
                        and d.validto is null
                    )
                    and d1.validto is null
                ORDER BY 1, 2
             ",
                    DB.LoginWithQuotes, recordId)));
        }

        /// <summary>
        /// The starting items are items linked to the project by fk41 on the same dale row as fk20,
        /// on strana 'P' documents with urcuje_zisk 'True' and storno 'False', and they must have a
        /// dale row with a non-null fk18. The inner recursion climbs from child fk20 to parent
        /// fk18, keeping the starting item as polozka_id. komplet_id is one fk34 of the starting
        /// item, picked by GROUP BY and LIMIT 1 with no ORDER BY, so which one is picked among
        /// several is not fixed. The outer recursion then descends from each ancestor along rows
        /// whose fk18 is the current child.
        /// </summary>
        private DataTable ERP_GetDataTableVyhodnotenieProjektuPolozkyPrepojenia(Int32 recordId)
        {
            // Example: start item A has a dale row with fk20 = A and fk18 = B, and B has a row
            // with fk20 = B and fk18 = C. The inner walk yields B, since A is dropped by child_id
            // <> polozka_id. The descent from B adds every row with fk18 = B, which is A again and
            // any sibling A2. After the final filter, B and A2 remain, both with polozka_id A.
            // Listed items are not filtered by strana or storno. The komplet and predaj columns
            // come through LEFT JOINs on komplet_id and polozka_id, so they are NULL without a
            // current match. ORDER BY 3 sorts by komplet_id.
            return (DB.GetDataTableFromSql(
                string.Format(@"
                WITH RECURSIVE search_polozky(child_id, parent_id, path, cycle, polozka_id, komplet_id) AS (
                    SELECT
                          d.fk20
                        , d.fk18
                        , ARRAY[d.fk20]
                        , false
                        , polozka_id
                        , komplet_id
                    FROM
                          {0}.dale d
                        , {0}.data_polozka_dokladu pd
                        , (
                            WITH RECURSIVE search_polozky(child_id, parent_id, path, cycle, polozka_id, komplet_id) AS (
                              SELECT
                                    d5.fk20
                                  , d5.fk18
                                  , ARRAY[d5.fk20]
                                  , false
                                  , d5.fk20
                                  , (SELECT 
                  		                  d4.fk34 
                  	                 FROM 
                     	                  {0}.dale d4
                     	                , {0}.data_polozka_dokladu pd_komplet
                                     WHERE true
                                       and d4.fk20 = pd.id 
                                       and d4.fk34 = pd_komplet.id 
                                       and d4.validto is null
                                       and pd_komplet.validto is null 
                                     GROUP BY fk20, fk34
                                     LIMIT 1) komplet_id
                               FROM
                                    {0}.dale d1
                                  , {0}.dale d2
                                  , {0}.dale d3
                                  , {0}.dale d4
                                  , {0}.dale d5
                                  , {0}.data_polozka_dokladu pd
                                  , {0}.data_doklad dok
                                  , {0}.data_typ_dokladu td
                                  , {0}.data_stav_dokladu sd
                              WHERE true
                                and d1.fk41 = {1}
                                and d1.fk20 = pd.id
                                and d2.fk20 = d1.fk20
                                and d2.fk14 = dok.id
                                and dok.strana = 'P'
                                and d3.fk14 = dok.id
                                and d3.fk12 = td.id
                                and td.urcuje_zisk = 'True'
                                and d4.fk14 = dok.id
                                and d4.fk47 = sd.id
                                and sd.storno = 'False'
                                and d5.fk20 = pd.id
                                and d5.fk18 is not null
                                and d1.validto is null
                                and d2.validto is null
                                and d3.validto is null
                                and d4.validto is null
                                and d5.validto is null
                                and pd.validto is null
                                and dok.validto is null
                                and td.validto is null
                                and sd.validto is null
                            UNION ALL
                              SELECT
                                    d.fk20
                                  , d.fk18
                                  , path || d.fk20
                                  , d.fk20 = ANY(path)
                                  , sp.polozka_id
                                  , sp.komplet_id
                              FROM
                                    search_polozky sp
                                  , {0}.dale d
                                  , {0}.data_polozka_dokladu pd
                              WHERE true
                                and d.fk20 = sp.parent_id
                                and d.fk18 = pd.id
                                and d.fk18 is not null
                                and d.validto is null
                                and pd.validto is null
                                and not cycle
                          )
                          SELECT
                                *
                          FROM
                                search_polozky
                          WHERE true
                            and child_id <> polozka_id
                    ) as X
                    WHERE true
                      and pd.id = d.fk20
                      and pd.id = X.child_id         
                      and d.fk18 is not null
                      and d.validto is null
                      and pd.validto is null
                  UNION ALL
                    SELECT
                          d.fk20
                        , d.fk18
                        , path || d.fk20
                        , d.fk20 = ANY(path)
                        , sp.polozka_id
                        , sp.komplet_id
                    FROM
                          search_polozky sp
                        , {0}.dale d
                        , {0}.data_polozka_dokladu pd
                    WHERE true
                      and d.fk18 = sp.child_id
                      and d.fk20 = pd.id
                      and d.fk20 is not null
                      and d.validto is null
                      and pd.validto is null
                      and not cycle
                )
                SELECT 
                      sp.polozka_id
                    , sp.child_id
                    , sp.komplet_id
                    , dok.cislo_dokladu
                    , pd.nazov_polozky
                    , pd.mnozstvo
                    , pd.merna_jednotka
                    , pd.posobnost
                    , {0}.decode_enum('strana_dokladu', dok.strana) strana
                    , pd.celkova_cena_bez_dph cena
                    , dok_komplet.cislo_dokladu cislo_dokladu_komplet
                    , pd_komplet.nazov_polozky nazov_polozky_komplet
                    , pd_komplet.mnozstvo mnozstvo_komplet
                    , pd_komplet.merna_jednotka merna_jednotka_komplet
                    , {0}.decode_enum('strana_dokladu', dok_komplet.strana) strana_komplet
                    , pd_komplet.celkova_cena_bez_dph cena_komplet
                    , dok_predaj.cislo_dokladu cislo_dokladu_predaj
                    , pd_predaj.nazov_polozky nazov_polozky_predaj
                    , pd_predaj.mnozstvo mnozstvo_predaj
                    , pd_predaj.merna_jednotka merna_jednotka_predaj
                    , {0}.decode_enum('strana_dokladu', dok_predaj.strana) strana_predaj
                    , pd_predaj.celkova_cena_bez_dph cena_predaj
                FROM
                      search_polozky sp
                      CROSS JOIN {0}.dale d
                      CROSS JOIN {0}.dale d2
                      CROSS JOIN {0}.data_typ_dokladu td
                      CROSS JOIN {0}.data_doklad dok
                      CROSS JOIN {0}.data_polozka_dokladu pd
                      LEFT JOIN 
                      (
      	                {0}.dale d3
                        JOIN {0}.data_polozka_dokladu pd_komplet
        	                ON d3.fk20 = pd_komplet.id
                               AND pd_komplet.validto is null
                        JOIN {0}.data_doklad dok_komplet
        	                ON d3.fk14 = dok_komplet.id
                               AND dok_komplet.validto is null
                      ) ON d3.fk20 = sp.komplet_id
       	                   AND d3.validto is null
                      LEFT JOIN
                      (
      	                {0}.dale d4
		                JOIN {0}.data_polozka_dokladu pd_predaj
        	                ON d4.fk20 = pd_predaj.id
                               AND pd_predaj.validto is null
                        JOIN {0}.data_doklad dok_predaj
        	                ON d4.fk14 = dok_predaj.id
                               AND dok_predaj.validto is null
                      ) ON d4.fk20 = sp.polozka_id
      	                   AND d4.validto is null
                WHERE TRUE
                  and d.fk20 = sp.child_id
                  and d.fk20 = pd.id
                  and d.fk14 = d2.fk14
                  and d2.fk14 = dok.id
                  and d2.fk12 = td.id
                  and td.urcuje_zisk = 'True'
                  and sp.child_id <> sp.polozka_id
                  --and pd.mnozstvo is not null and pd.mnozstvo <> 0
                  --and pd.celkova_cena_bez_dph is not null and pd.celkova_cena_bez_dph <> 0
                  and d.validto is null
                  and d2.validto is null
                  and td.validto is null
                  and dok.validto is null
                  and pd.validto is null
                ORDER BY 3
                ",
                    DB.LoginWithQuotes, recordId)));
        }

        /// <summary>
        /// Lists items linked to project recordId by fk41 on the same dale row as fk20, on strana
        /// 'N' documents with urcuje_zisk 'True' and storno 'False'. Item ids given in ids are left
        /// out. For each item, komplet_id is text: the item's own fk34 link when it has one,
        /// otherwise the fk34 links collected up its fk18 ancestors.
        /// </summary>
        private DataTable ERP_GetDataTableVyhodnotenieProjektuPolozkyNezaradene(Int32 recordId, String ids)
        {
            // Only comma-separated parts that parse as Int64 after trimming are kept, and a null
            // ids acts as an empty string. For example, "12, x , 7" becomes "12,7". An input like
            // "a,b" becomes empty, and then no IN clause is added at all, because "not in ()" is
            // not valid SQL.
            var safeIds = String.Join(",", (ids ?? String.Empty).Split(',')
                .Select(s => s.Trim())
                .Where(s => { Int64 n; return Int64.TryParse(s, out n); }));
            // The optional clause is concatenated before string.Format runs, so its {2} is still
            // filled with safeIds. It lands ahead of the "--" on the same line, so the rest of
            // that line stays a comment while the clause takes effect. For an item with no fk34
            // link, a correlated recursive query climbs its fk18 parents and appends each level's
            // fk34, or NULL, to an array. array_to_string drops the NULLs. ORDER BY 1 DESC LIMIT 1
            // keeps the greatest text, so "9" wins over "12,30". An item with no fk18 parent gets
            // NULL.
            return (DB.GetDataTableFromSql(
                string.Format(@"
                SELECT
	                  dok.cislo_dokladu
                    , pd.nazov_polozky
                    , pd.mnozstvo
                    , pd.merna_jednotka
                    , {0}.decode_enum('strana_dokladu', dok.strana) strana
                    , pd.posobnost
                    , pd.celkova_cena_bez_dph cena
                    , CASE
    	                WHEN ( SELECT 
                                    d4.fk34 
                               FROM 
                                    {0}.dale d4
                                  , {0}.data_polozka_dokladu pd_komplet
                               WHERE true
                                 and d4.fk20 = pd.id 
                                 and d4.fk34 = pd_komplet.id 
                                 and d4.validto is null
                                 and pd_komplet.validto is null 
                               GROUP BY fk20, fk34
                               LIMIT 1) is null
                        THEN 
                        (
        	                WITH RECURSIVE search_polozky(child_id, parent_id, path, cycle, polozka_id, komplet_id) AS (
                              SELECT
                                    d1.fk20
                                  , d1.fk18
                                  , ARRAY[d1.fk20]
                                  , false
                                  , d1.fk20
                                  , ARRAY[(SELECT 
                                          d4.fk34 
                                     FROM 
                                          {0}.dale d4
                                        , {0}.data_polozka_dokladu pd_komplet
                                     WHERE true
                                       and d4.fk20 = d1.fk20 
                                       and d4.fk34 = pd_komplet.id 
                                       and d4.validto is null
                                       and pd_komplet.validto is null 
                                     GROUP BY fk20, fk34
                                     LIMIT 1)] komplet_id
                              FROM
                                    {0}.dale d1
                              WHERE true
                                and d1.fk20 = pd.id
                                and d1.fk18 is not null
                                and d1.validto is null
                              UNION ALL
                              SELECT
                                    d.fk20
                                  , d.fk18
                                  , path || d.fk20
                                  , d.fk20 = ANY(path)
                                  , sp.polozka_id
                                  , sp.komplet_id || (SELECT 
                                                            d4.fk34 
                                                       FROM 
                                                            {0}.dale d4
                                                          , {0}.data_polozka_dokladu pd_komplet
                                                       WHERE true
                                                         and d4.fk20 = d.fk20 
                                                         and d4.fk34 = pd_komplet.id 
                                                         and d4.validto is null
                                                         and pd_komplet.validto is null 
                                                       GROUP BY fk20, fk34
                                                       LIMIT 1)
                              FROM
                                    search_polozky sp
                                  , {0}.dale d
                                  , {0}.data_polozka_dokladu pd
                              WHERE true
                                and d.fk20 = sp.parent_id
                                and d.fk18 = pd.id
                                and d.fk18 is not null
                                and d.validto is null
                                and pd.validto is null
                                and not cycle
                              )
                              SELECT
                                array_to_string(komplet_id, ',')
                              FROM
                                search_polozky
                              WHERE true
                              and child_id <> polozka_id
                              ORDER BY 1 DESC
                              LIMIT 1
                        )
                        ELSE
                        (
        	                SELECT 
                                  d4.fk34::varchar
                             FROM 
                                  {0}.dale d4
                                , {0}.data_polozka_dokladu pd_komplet
                             WHERE true
                               and d4.fk20 = pd.id 
                               and d4.fk34 = pd_komplet.id 
                               and d4.validto is null
                               and pd_komplet.validto is null 
                             GROUP BY fk20, fk34
                             LIMIT 1
                        )
                      END  komplet_id
                    , pd.id polozka_id
                FROM
	                  {0}.dale d1
	                , {0}.dale d2
                    , {0}.dale d3
                    , {0}.dale d4
                    , {0}.data_doklad dok
                    , {0}.data_typ_dokladu td
                    , {0}.data_polozka_dokladu pd
                    , {0}.data_stav_dokladu sd
                WHERE true
                  and d1.fk41 = {1}
                  and d1.fk20 = pd.id
                  and d2.fk20 = d1.fk20
                  and d2.fk14 = dok.id
                  and dok.strana = 'N'
                  and d3.fk14 = dok.id
                  and d3.fk12 = td.id
                  and td.urcuje_zisk = 'True'
                  and d4.fk14 = dok.id
                  and d4.fk47 = sd.id
                  and sd.storno = 'False'" + (safeIds != String.Empty ? " and pd.id not in ({2}) " : String.Empty) + @"--and pd.mnozstvo is not null and pd.mnozstvo <> 0
                  --and pd.celkova_cena_bez_dph is not null and pd.celkova_cena_bez_dph <> 0
                  and d1.validto is null
                  and d2.validto is null
                  and d3.validto is null
                  and d4.validto is null
                  and dok.validto is null
                  and td.validto is null
                  and pd.validto is null
                  and sd.validto is null              
            ",
                    DB.LoginWithQuotes, recordId, safeIds)));
        }

        #endregion
    }
}
