/*
 * Imports document items into the database and reads project-evaluation data for a printed report.
 * On the import side, a Cenkros spreadsheet table is walked from a given position: each row is
 * classified by which of its mapped columns are empty or filled, and classic records and komplet
 * member rows become new data_polozka_dokladu rows, linked through dale rows to the document, the
 * enclosing komplet and goods/service cards. Import rows with no id, doklad and polozka get a new
 * data item plus an empty item, joined by a dale link. On the report side, recursive SQL gathers
 * item links and a sum of unlinked items, and two print handlers hide header and summary tables,
 * one of them using the _reportPageHeaderPrintCount field. Every statement runs through DB against
 * the schema named by DB.LoginWithQuotes, and several insert helpers rethrow failures as a plain
 * Exception whose Slovak text ends with the inner message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using nsComponents;
using nsInterfaces;
using nsDB;
using nsEnums;
using nsExceptions;
using nsAppObjects;
using Npgsql;
using NpgsqlTypes;
using nsMetaComponents;
using nsCommon;
using nsConstants;
using nsLSON;
using nsMetaAppServices;

namespace nsMetaApp
{
	public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
	{
		//---------<GetData---------//


		private DataTable ERP_GetDataTableVyhodnotenieProjektuPolozkyPrepojeniaVsetky(int recordId)
		{
			// Two nested recursive CTEs. The inner one starts from items linked to recordId
			// through dale.fk41 whose document has strana 'P', a type with urcuje_zisk 'True' and
			// a state with storno 'False'. From each such item it walks upward along fk18, and
			// komplet_id is the first fk34 found for that item. Its rows other than the starting
			// item seed the outer CTE, which walks downward (dale rows whose fk18 is the current
			// child) to collect descendants. In both walks the path array and cycle flag stop the
			// recursion once an id repeats.
			var query =
				$@"
                WITH RECURSIVE search_polozky(child_id, parent_id, path, cycle, polozka_id, komplet_id) AS (
                    SELECT
                          d.fk20
                        , d.fk18
                        , ARRAY[d.fk20]
                        , false
                        , polozka_id
                        , komplet_id
                    FROM
                          {DB.LoginWithQuotes}.dale d
                        , {DB.LoginWithQuotes}.data_polozka_dokladu pd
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
                     	                  {DB.LoginWithQuotes}.dale d4
                     	                , {DB.LoginWithQuotes}.data_polozka_dokladu pd_komplet
                                     WHERE true
                                       and d4.fk20 = pd.id 
                                       and d4.fk34 = pd_komplet.id 
                                       and d4.validto is null
                                       and pd_komplet.validto is null 
                                     GROUP BY fk20, fk34
                                     LIMIT 1) komplet_id
                              FROM
                                    {DB.LoginWithQuotes}.dale d1
                                  , {DB.LoginWithQuotes}.dale d2
                                  , {DB.LoginWithQuotes}.dale d3
                                  , {DB.LoginWithQuotes}.dale d4
                                  , {DB.LoginWithQuotes}.dale d5
                                  , {DB.LoginWithQuotes}.data_polozka_dokladu pd
                                  , {DB.LoginWithQuotes}.data_doklad dok
                                  , {DB.LoginWithQuotes}.data_typ_dokladu td
                                  , {DB.LoginWithQuotes}.data_stav_dokladu sd
                              WHERE true
                                and d1.fk41 = {recordId}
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
                                  , {DB.LoginWithQuotes}.dale d
                                  , {DB.LoginWithQuotes}.data_polozka_dokladu pd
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
                        , {DB.LoginWithQuotes}.dale d
                        , {DB.LoginWithQuotes}.data_polozka_dokladu pd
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
                FROM
                      search_polozky sp
                WHERE TRUE
                  and sp.child_id <> sp.polozka_id";

			// Each row pairs a starting item (polozka_id) with an item reached through the
			// fk18/fk20 links (child_id) and the komplet_id found for the start. Rows where the
			// two ids are equal are dropped.
			return DB.GetDataTableFromSql(query);
		}

		private static string ToIdList(string ids)
		{
			// Every comma-separated piece is trimmed, parsed as an int and written back with the
			// invariant culture, so only integers reach the NOT IN list; for example " 5,12 "
			// becomes "5, 12". A non-numeric piece, or an empty input (which splits into one empty
			// piece), throws FormatException.
			return string.Join(", ", ids.Split(',').Select(x => int.Parse(x.Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
		}

		private DataTable ERP_GetDataTableVyhodnotenieProjektuPolozkyNezaradeneSumar(string ids)
		{
			// Converting the ids first makes a malformed list fail before any SQL is built.
			var idList = ToIdList(ids);
			// Sums celkova_cena_bez_dph of items on documents with strana 'N' and a type with
			// urcuje_zisk 'True' that share a document with a dale row pointing at RecordId,
			// leaving out the given ids. The project id comes from the RecordId member, not from a
			// parameter. With no matching rows, SUM yields a single row holding NULL.
			var query =
				$@"
                SELECT
                      SUM(pd.celkova_cena_bez_dph) cena
                FROM
	                  {DB.LoginWithQuotes}.dale d1
	                , {DB.LoginWithQuotes}.dale d2
                    , {DB.LoginWithQuotes}.dale d3
                    , {DB.LoginWithQuotes}.data_doklad dok
                    , {DB.LoginWithQuotes}.data_typ_dokladu td
                    , {DB.LoginWithQuotes}.data_polozka_dokladu pd
                WHERE true
                  and d1.fk41 = {RecordId}
                  and d1.fk14 = d2.fk14
                  and d2.fk14 = dok.id
                  and d2.fk20 = pd.id
                  and dok.id = d3.fk14
                  and d3.fk12 = td.id
                  and dok.strana = 'N'
                  and td.urcuje_zisk = 'True'
                  and pd.id not in ({idList})
                  and d1.validto is null
                  and d2.validto is null
                  and d3.validto is null
                  and dok.validto is null
                  and td.validto is null
                  and pd.validto is null              
            ";

			return DB.GetDataTableFromSql(query);
		}

		//---------<SetData---------//
		void ERP_VyhodnotenieProjektu_PageHeaderBeforePrint(
			  object sender
			, PrintEventArgs e
			, XRTable headerTable
			, XRTable detailHeaderTable
		)
		{
			// _reportPageHeaderPrintCount is a field that nothing here resets, so only the first
			// header print after it was last zeroed keeps the full header.
			_reportPageHeaderPrintCount++;

			// From the second print on, the top header table is collapsed to zero height and
			// hidden, and the detail header is moved to Y = 80 while keeping its X.
			if (_reportPageHeaderPrintCount > 1)
			{
				headerTable.HeightF = 0;
				headerTable.Visible = false;
				detailHeaderTable.LocationF = new PointF(detailHeaderTable.LocationF.X, 80);
			}
		}

		void ERP_VyhodnotenieProjektuSumar_PrintOnPage(object sender, PrintOnPageEventArgs e)
		{
			// PageIndex is zero-based, so with PageCount 3 this matches PageIndex 2. The summary
			// table is hidden on the last page only and stays visible on every earlier one.
			if (e.PageIndex == e.PageCount - 1)
			{
				(sender as XRTable).Visible = false;
			}
		}

		//---------------------------------------<Methods---------------------------------------//

		private Dictionary<int, DataTable> ERP_GetDataSetPolozkyDokladov(DataTable importDt)
		{
			// Maps each distinct id in the import table to the table that
			// ERP_GetDataTablePolozkyDokladu returns for it.
			var func = new Dictionary<int, DataTable>();

			foreach (DataRow r in importDt.Rows)
			{
				// Rows with a null or empty id are skipped; an id that is not an integer makes
				// int.Parse throw.
				if (!Common.IsNullOrEmpty(r["id"].ToString()))
				{
					var id = int.Parse(r["id"].ToString());
					// A repeated id keeps its first result, so each id is queried once.
					if (!func.ContainsKey(id))
					{
						func.Add(id, ERP_GetDataTablePolozkyDokladu(id));
					}
				}
			}

			return func;
		}

		private bool HasMissingPairData(DataRow dataRow)
		{
			// True when any one of id, doklad or polozka is empty, unlike HasEmptyPairData, which
			// needs all three to be empty.
			return Common.IsNullOrEmpty(dataRow["id"].ToString())
				|| Common.IsNullOrEmpty(dataRow["doklad"].ToString())
				|| Common.IsNullOrEmpty(dataRow["polozka"].ToString());
		}

		private bool HasEmptyPairData(DataRow dataRow)
		{
			// True only when id, doklad and polozka are all empty, the case for which
			// InsertPolozkyWithEmptyPairData creates new items.
			return Common.IsNullOrEmpty(dataRow["id"].ToString())
				&& Common.IsNullOrEmpty(dataRow["doklad"].ToString())
				&& Common.IsNullOrEmpty(dataRow["polozka"].ToString());
		}

		private void InsertPolozkyWithEmptyPairData(DataTable importDt, int idDoklad)
		{
			int kartaId;
			int dummyPolozkaId;
			int newPolozkaId;

			foreach (DataRow r in importDt.Rows)
			{
				// Rows with any of the three fields filled are left untouched here.
				if (HasEmptyPairData(r))
				{
					// The card is looked up before anything is inserted; -1 means no card with
					// this trimmed name and exact code exists.
					kartaId = KartaTovaruSluzbyExists(r["nazov_polozky"].ToString(), r["kod"].ToString());

					// Two items are created per row: one holding the imported values, and an empty
					// one that becomes the fk18 side of its dale link.
					newPolozkaId = InsertNewPolozkaDokladu(r["nazov_polozky"].ToString(), r["kod"].ToString(), r["mnozstvo"].ToString(), r["merna_jednotka"].ToString(), r["jednotkova_cena_bez_dph"].ToString());
					dummyPolozkaId = InsertEmptyPolozka();

					InsertAndLinkNewPolozkaDokladu(dummyPolozkaId, newPolozkaId, idDoklad, kartaId);
				}
			}
		}

		private int KartaTovaruSluzbyExists(string nazovTovaru, string kod)
		{
			try
			{
				// The name is compared after trimming on both sides, while kod must match exactly.
				// Single quotes are doubled so the values stay inside their SQL string literals. A
				// null kod becomes an empty literal, and a null name throws inside Trim and is
				// rewrapped below.
				var query =
					$@"
				SELECT 
					id
				FROM 
					{DB.LoginWithQuotes}.data_tovar_alebo_sluzba
				WHERE true
					and trim(nazov) = '{nazovTovaru.Trim().Replace("'", "''")}'
					and kod = '{kod?.Replace("'", "''")}'
					and validto is null";

				var result = DB.GetFirstValueFromSql(query);

				// If several cards match, the first id returned by the query is used; no match
				// gives -1.
				return result == null ? -1 : int.Parse(result.ToString());
			}
			catch (Exception e)
			{
				// The new exception carries only the inner message text, not the inner exception
				// object or its stack trace.
				throw new Exception(
				$"Chyba pri zistovaní, či pre položku s názvom = {nazovTovaru} a kódom = {kod} má kartu tovaru alebo sluzby"
					+ Environment.NewLine + Environment.NewLine + e.Message);
			}
		}

		private int InsertAndLinkNewPolozkaDokladu(int dummyPolozkaId, int newPolozkaId, int idDoklad, int idKarta)
		{
			// One dale row joins the document, the new item (fk20) and the dummy item (fk18); the
			// dummy's data columns are then cleared.
			InsertLinkPolozkaDoklad(newPolozkaId, dummyPolozkaId, idDoklad);
			RemoveDataFromPolozkaDokladu(dummyPolozkaId);

			// -1 from KartaTovaruSluzbyExists means no card was found, so no card link is written.
			if (idKarta != -1)
			{
				LinkKartaWithPolozka(idKarta, newPolozkaId);
			}

			return newPolozkaId;
		}

		private int InsertNewPolozkaDokladu(string nazovPolozky, string kod, string mnozstvo, string mernaJednotka, string cena)
		{
			try
			{
				var castka = 0.0;
				var cast = 0.0;

				object okMnozstvo = null;
				object okCastka = null;
				// double.TryParse uses the current culture and leaves 0 in its out value on
				// failure. okCastka and okMnozstvo stay null for text that does not parse.
				if (double.TryParse(cena, out castka))
				{
					okCastka = castka;
				}
				if (double.TryParse(mnozstvo, out cast))
				{
					okMnozstvo = cast;
				}

				// The s_dph columns are computed in SQL as the net value times (100 + 20) / 100,
				// so a unit price of 10 gives 12. The totals apply the same factor to
				// @jednotkovaCenaAndMnozstvo, and a NULL parameter yields NULL in the derived
				// column.
				var query =
					$@"
					INSERT INTO {DB.LoginWithQuotes}.data_polozka_dokladu(id, validfrom, lastchange, createdbyfk, changedbyfk, kod, mnozstvo, merna_jednotka,
						jednotkova_cena_bez_dph, jednotkova_cena_s_dph, celkova_cena_bez_dph, celkova_cena_s_dph, nazov_polozky)
					VALUES (@newid, now(), now(), {nsAppObjects.Access.CurrentUserId}, {nsAppObjects.Access.CurrentUserId}, @kod, @mnozstvo, @mernaJednotka,
							@jednotkovaCena,
							@jednotkovaCena * (100 + {20}) / 100,
							@jednotkovaCenaAndMnozstvo,
							@jednotkovaCenaAndMnozstvo * (100 + {20}) / 100,
							@nazovPolozky)";

				// The id is drawn from the sequence before the insert, so it can be returned
				// without reading the row back.
				var newId = DB.GetSeqNextValue("id", "data_polozka_dokladu");

				// A blank or unparsable price or quantity is stored as NULL. The total is NULL
				// only when both fail to parse. If just one parses, the other counts as 0, so
				// price "10" with quantity "abc" stores a total of 0. Trim on a null argument
				// throws and is rewrapped below.
				DB.ExecuteSql(query, DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter[]
				{
					new NpgsqlParameter("newid", newId),
					new NpgsqlParameter("jednotkovaCena", cena.Trim() == string.Empty ? null : okCastka) {NpgsqlDbType = NpgsqlDbType.Numeric},
					new NpgsqlParameter("mnozstvo", mnozstvo.Trim() == string.Empty ? null : okMnozstvo) {NpgsqlDbType = NpgsqlDbType.Numeric},
					new NpgsqlParameter("jednotkovaCenaAndMnozstvo", okCastka == null && okMnozstvo == null ? null : (object)(castka * cast)) {NpgsqlDbType = NpgsqlDbType.Numeric},
					new NpgsqlParameter("kod", kod.Trim()),
					new NpgsqlParameter("mernaJednotka", mernaJednotka.Trim()),
					new NpgsqlParameter("nazovPolozky", nazovPolozky.Trim()),
				}));

				return newId;
			}
			catch (Exception e)
			{
				throw new Exception(
				  "Chyba pri vytváraní novéj položky dokladov s dátami."
				+ Environment.NewLine + Environment.NewLine
				+ e.Message);
			}
		}

		private void InsertLinkPolozkaDoklad(int polozkaIdNova, int polozkaIdPovodna, int dokladId)
		{
			try
			{
				// One dale row carries the document (FK14), the source item (FK18) and the new
				// item (FK20). All three are ints, so they are interpolated directly.
				var query =
				$@"INSERT INTO {DB.LoginWithQuotes}.dale (FK14, FK18, FK20, createdbyfk) VALUES ({dokladId}, {polozkaIdPovodna}, {polozkaIdNova}, {nsAppObjects.Access.CurrentUserId})";

				DB.ExecuteSql(query);
			}
			catch (Exception e)
			{
				throw new Exception(
				  "Chyba pri prepájaní dokladu s pôvodnou položkou zdroja a novo vytvorenou položkou dokladu."
				+ Environment.NewLine + Environment.NewLine
				+ e.Message);
			}
		}

		private int InsertEmptyPolozka()
		{
			try
			{
				// Only id, timestamps and user columns are filled, leaving every data column NULL.
				// InsertPolozkyWithEmptyPairData uses this item as the FK18 side of the link.
				var query =
				$@"
			    INSERT INTO {DB.LoginWithQuotes}.data_polozka_dokladu(id, validfrom, lastchange, createdbyfk, changedbyfk)
                VALUES (@newid, now(), now(), {nsAppObjects.Access.CurrentUserId}, {nsAppObjects.Access.CurrentUserId})";

				var newId = DB.GetSeqNextValue("id", "data_polozka_dokladu");

				DB.ExecuteSql(query, new NpgsqlParameter("newid", newId));

				return newId;
			}
			catch (Exception e)
			{
				throw new Exception(
				  "Chyba pri vytváraní novéj prázdnej položky dokladu."
				+ Environment.NewLine + Environment.NewLine
				+ e.Message);
			}
		}

		private void RemoveDataFromPolozkaDokladu(int idPolozka)
		{
			try
			{
				// Each interpolated {"null"} places the SQL keyword NULL in the statement,
				// clearing the price, quantity, unit, name and code columns of the given item.
				DB.ExecuteSql(
				$@"
                    UPDATE {DB.LoginWithQuotes}.data_polozka_dokladu
                       SET jednotkova_cena_bez_dph = {"null"}
                         , jednotkova_cena_s_dph = {"null"}
                         , celkova_cena_bez_dph = {"null"}
						 , celkova_cena_s_dph = {"null"}
						 , nazov_polozky = {"null"}
						 , mnozstvo = {"null"}
						 , merna_jednotka = {"null"}
						 , kod = {"null"}
                     WHERE id = {idPolozka} ;");
			}
			catch (Exception e)
			{
				throw new Exception(
				  "Chyba pri vymazávaní dočasných dát z dummy položky."
				+ Environment.NewLine + Environment.NewLine
				+ e.Message);
			}
		}

		private void LinkKartaWithPolozka(int idKarta, int polozkaId)
		{
			// Writes a dale row joining the item (FK20) to the card (FK8). Unlike the other
			// inserts here, a failure propagates without a wrapping message.
			DB.ExecuteSql(
				$"INSERT INTO {DB.LoginWithQuotes}.dale (FK20, FK8, createdbyfk) VALUES ({polozkaId}, {idKarta}, {nsAppObjects.Access.CurrentUserId})");
		}

		private int SkipCount_Cenkros(DataTable dt)
		{
			// Counts the leading rows that IsSkipRow_Cenkros accepts, which is the index of the
			// first data row. There is no bound check, so a table made only of skip rows throws
			// once the index passes the last row.
			var skipCount = 0;
			while (IsSkipRow_Cenkros(dt.Rows[skipCount]))
			{
				skipCount++;
			}
			return skipCount;
		}

		//---------<Row properties---------//
		private bool IsSkipRow_Cenkros(DataRow dataRow)
		{
			// A row in which every cell prints as empty (DBNull included) is skipped.
			if (dataRow.ItemArray.All(x => x.ToString() == string.Empty))
			{
				return true;
			}

			// Otherwise the row is skipped only if its cells read 1, 2, 3, ... in order, like a
			// column-numbering row; for example "1","2","4" fails at the third cell.
			for (int i = 1; i <= dataRow.ItemArray.Count(); i++)
			{
				if (dataRow.ItemArray[i - 1].ToString() != i.ToString())
				{
					return false;
				}
			}

			return true;
		}

		private bool IsKompletRow_Cenkros(DataRow dataRow, Dictionary<string, int> columns)
		{
			int ignoredColumnIndex;

			// The overloads without an out parameter discard the offending column index; only
			// ProccessKlaciskyZaznam_Cenkros uses it, to build its error message.
			return IsKompletRow_Cenkros(dataRow, columns, out ignoredColumnIndex);
		}

		private bool IsKompletRow_Cenkros(DataRow dataRow, Dictionary<string, int> columns, out int wrongColumnIndex)
		{
			// A komplet header row has empty cislo, mj, norma, mnozstvo and jednotkova_cena, but
			// filled kod_polozky, popis_polozky and celkova_cena. A key missing from columns
			// throws KeyNotFoundException.
			var emptyColumns = new[] {
					  columns["cislo"]
					, columns["mj"]
					, columns["norma"]
					, columns["mnozstvo"]
					, columns["jednotkova_cena"]
				};
			var nonEmptyColumns = new[] {
					  columns["kod_polozky"]
					, columns["popis_polozky"]
					, columns["celkova_cena"]
				};

			return HasEmptyAndNonEmptyColumns(dataRow, emptyColumns, nonEmptyColumns, out wrongColumnIndex);
		}

		private bool IsPolozkaKompletuRow_Cenkros(DataRow dataRow, Dictionary<string, int> columns)
		{
			int ignoredColumnIndex;

			return IsPolozkaKompletuRow_Cenkros(dataRow, columns, out ignoredColumnIndex);
		}

		private bool IsPolozkaKompletuRow_Cenkros(DataRow dataRow, Dictionary<string, int> columns, out int wrongColumnIndex)
		{
			// A komplet member row needs only cislo empty and every other checked column filled.
			var emptyColumns = new[] {
					  columns["cislo"]
				};
			var nonEmptyColumns = new[] {
					  columns["kod_polozky"]
					, columns["popis_polozky"]
					, columns["mj"]
					, columns["norma"]
					, columns["mnozstvo"]
					, columns["jednotkova_cena"]
					, columns["celkova_cena"]
				};

			return HasEmptyAndNonEmptyColumns(dataRow, emptyColumns, nonEmptyColumns, out wrongColumnIndex);
		}

		private bool IsKlasickyZaznam_Cenkros(DataRow dataRow, Dictionary<string, int> columns)
		{
			int ignoredColumnIndex;

			return IsKlasickyZaznam_Cenkros(dataRow, columns, out ignoredColumnIndex);
		}

		private bool IsKlasickyZaznam_Cenkros(DataRow dataRow, Dictionary<string, int> columns, out int wrongColumnIndex)
		{
			// A classic record needs every mapped column filled. Requiring cislo here is what
			// keeps it apart from a member row.
			var emptyColumns = new int[] { };
			var nonEmptyColumns = columns.Select(x => x.Value).ToArray();

			return HasEmptyAndNonEmptyColumns(dataRow, emptyColumns, nonEmptyColumns, out wrongColumnIndex);
		}

		private bool IsSumaryRow_Cenkros(DataRow dataRow, Dictionary<string, int> columns)
		{
			int wrong;

			return IsSumaryRow_Cenkros(dataRow, columns, out wrong);
		}

		private bool IsSumaryRow_Cenkros(DataRow dataRow, Dictionary<string, int> columns, out int wrongColumnIndex)
		{
			// A summary row leaves everything except popis_polozky and celkova_cena empty.
			var emptyColumns = new[] {
					  columns["cislo"]
					, columns["kod_polozky"]
					, columns["mj"]
					, columns["norma"]
					, columns["mnozstvo"]
					, columns["jednotkova_cena"]
				};
			var nonEmptyColumns = new[] {
					  columns["popis_polozky"]
					, columns["celkova_cena"]
				};

			// The description must also read "celkom" after trimming and lower-casing. If only
			// this text test fails, the result is false while wrongColumnIndex stays -1.
			return HasEmptyAndNonEmptyColumns(dataRow, emptyColumns, nonEmptyColumns, out wrongColumnIndex)
				&& dataRow[columns["popis_polozky"]].ToString().Trim().ToLower() == "celkom"
				;
		}

		//---------<Row properties helper methods---------//
		private bool HasEmptyAndNonEmptyColumns(DataRow dataRow, int[] emptyColumns, int[] nonEmptyColumns, out int wrongColumnIndex)
		{
			// Must-be-empty columns are checked before must-be-filled ones, and only the first
			// failing column is reported. For example, a komplet row test with text in mj reports
			// mj even if kod_polozky is also blank. Emptiness means ToString() gives "", so DBNull
			// counts as empty and a cell of spaces counts as filled.
			foreach (var emptyColumn in emptyColumns)
			{
				if (dataRow[emptyColumn].ToString() != string.Empty)
				{
					wrongColumnIndex = emptyColumn;
					return false;
				}
			}

			foreach (var nonEmptyColumn in nonEmptyColumns)
			{
				if (dataRow[nonEmptyColumn].ToString() == string.Empty)
				{
					wrongColumnIndex = nonEmptyColumn;
					return false;
				}
			}

			// -1 signals that every listed column matched.
			wrongColumnIndex = -1;
			return true;
		}

		//---------<Excel Position methods---------//
		private int FindSubKompletRow_Cenkros(DataTable cenkrosData, int startingPosition, Dictionary<string, int> columns)
		{
			// Moves forward while the next row is a komplet header and returns the index of the
			// last one in that run. If the next row is not a header, startingPosition comes back
			// unchanged; running past the last row throws.
			int ignoredColumnIndex;
			while (IsKompletRow_Cenkros(cenkrosData.Rows[startingPosition + 1], columns, out ignoredColumnIndex))
			{
				startingPosition++;
			}

			return startingPosition;
		}

		private int ProccessKlaciskyZaznam_Cenkros(DataTable cenkrosData, int currentPosition, int idRootKomplet, Dictionary<string, int> columns
			, int idRootKarta, int idDoklad, DataRow categoryData, int idProjekt, int excelRowsToTableSkipped)
		{
			// These out targets start at -1 and receive the first mismatching column from each
			// test on the next row. GetErrorMessageForCenkrosColumn turns them into positions if
			// that row fits no pattern.
			int znakove = -1;
			int blackKomplet = -1;
			int blackSumar = -1;

			int idcko = -1;
			// Whether the next row is a komplet member decides if the item created now is itself a
			// komplet. Every branch reads the row after currentPosition, so the current row must
			// not be the last row of the table.
			var hasKomplet = IsPolozkaKompletuRow_Cenkros(cenkrosData.Rows[currentPosition + 1], columns);
			// idcko receives the card id that CreatePolozka_Cenkros resolves for this row; it
			// serves as the root card for the composition link and for any member rows.
			var polozkaId = CreatePolozka_Cenkros(cenkrosData.Rows[currentPosition], columns, idDoklad, hasKomplet, categoryData, idProjekt, currentPosition, excelRowsToTableSkipped, out idcko);

			// The new item is linked under the enclosing komplet, and its card is recorded in the
			// root card's composition with this row's quantity and unit.
			LinkKompletWithCastKompletu(idRootKomplet, polozkaId, cenkrosData.Rows[currentPosition], columns);

			var mj = cenkrosData.Rows[currentPosition];
			LinkKartyForZlozenie(idRootKarta, idcko, mj[columns["mnozstvo"]].ToString(), mj[columns["mj"]].ToString(), columns, currentPosition, excelRowsToTableSkipped);

			// A following classic record is handled by recursion at the next position under the
			// same roots. A run of n classic rows uses n nested calls and returns the position
			// where the run ended.
			if (IsKlasickyZaznam_Cenkros(cenkrosData.Rows[currentPosition + 1], columns, out znakove))
			{
				return ProccessKlaciskyZaznam_Cenkros(cenkrosData, ++currentPosition, idRootKomplet, columns, idRootKarta, idDoklad, categoryData, idProjekt, excelRowsToTableSkipped);
			}
			else if (hasKomplet)
			{
				// The item is flagged as a komplet, and its member rows are then processed with
				// this item and its card as their roots.
				SetPolozkaAsKomplet(polozkaId);

				return ProccessPolozkaKompletu_Cenkros(cenkrosData, ++currentPosition, polozkaId, columns, idcko, idDoklad, categoryData, idProjekt, excelRowsToTableSkipped);
			}
			else if (IsKompletRow_Cenkros(cenkrosData.Rows[currentPosition + 1], columns, out blackKomplet)
				|| IsSumaryRow_Cenkros(cenkrosData.Rows[currentPosition + 1], columns, out blackSumar))
			{
				// A following komplet header or summary row ends this level, and the caller
				// continues from the returned row. IsSumaryRow_Cenkros runs only when the komplet
				// test fails, so blackSumar stays -1 otherwise.
				return currentPosition;
			}
			else
			{
				// The reported spreadsheet row adds the skipped leading rows back to the table
				// index; for example, currentPosition 10 with 3 skipped rows reports 14.
				throw new Exception(
					$@"Neidentifikovaná štruktúra riadku v Excel súbore (Cenkros)." + Environment.NewLine +
					$@"Prosím skontrolujte dáta na pozíciach {GetErrorMessageForCenkrosColumn(znakove, blackKomplet, blackSumar, currentPosition + 1 + excelRowsToTableSkipped)}." + Environment.NewLine +
					$@"Chybný riadok obsahuje tieto dáta:" + Environment.NewLine +
					@"=====" + Environment.NewLine +
					$@"{GetErrorMessageForCenkrosRow(cenkrosData, currentPosition + 1, columns)}" + Environment.NewLine +
					@"====="
				);
			}
		}

		private void SetPolozkaAsKomplet(int idPolozka)
		{
			// Marks an existing item as a komplet by setting its komplet column to 'True'.
			DB.ExecuteSql($@"UPDATE {DB.LoginWithQuotes}.data_polozka_dokladu SET komplet = 'True' WHERE id = {idPolozka}");
		}

		private int ProccessPolozkaKompletu_Cenkros(DataTable cenkrosData, int currentPosition, int idRootKomplet, Dictionary<string, int> columns
			, int idRootKarta, int idDoklad, DataRow categoryData, int idProjekt, int excelRowsToTableSkipped)
		{
			// Collects one name condition and one code condition per imported member row. Joined
			// with AND, they drop any card whose trimmed name equals a member's description or
			// whose code equals a member's code.
			var whereTxt = new List<string>();

			var r = cenkrosData.Rows[currentPosition];
			int idKarta;
			// The first member row is processed before the loop, so whereTxt is never empty when
			// the card query is built.
			var polozkaId = CreatePolozka_Cenkros(r, columns, idDoklad, false, categoryData, idProjekt, currentPosition, excelRowsToTableSkipped, out idKarta);
			LinkKompletWithCastKompletu(idRootKomplet, polozkaId, r, columns);
			LinkKartyForZlozenie(idRootKarta, idKarta, r[columns["mnozstvo"]].ToString(), r[columns["mj"]].ToString(), columns, currentPosition, excelRowsToTableSkipped);

			whereTxt.Add($"trim(ts.nazov) <> trim('{cenkrosData.Rows[currentPosition][columns["popis_polozky"]].ToString().Replace("'", "''")}')");
			whereTxt.Add($"ts.kod <> '{cenkrosData.Rows[currentPosition][columns["kod_polozky"]].ToString().Replace("'", "''")}'");

			// Consumes consecutive member rows. The check on currentPosition + 1 needs a row to
			// follow the last member.
			while (IsPolozkaKompletuRow_Cenkros(cenkrosData.Rows[currentPosition + 1], columns))
			{
				currentPosition++;

				r = cenkrosData.Rows[currentPosition];
				polozkaId = CreatePolozka_Cenkros(r, columns, idDoklad, false, categoryData, idProjekt, currentPosition, excelRowsToTableSkipped, out idKarta);
				LinkKompletWithCastKompletu(idRootKomplet, polozkaId, r, columns);
				LinkKartyForZlozenie(idRootKarta, idKarta, r[columns["mnozstvo"]].ToString(), r[columns["mj"]].ToString(), columns, currentPosition, excelRowsToTableSkipped);

				whereTxt.Add($"trim(ts.nazov) <> trim('{cenkrosData.Rows[currentPosition][columns["popis_polozky"]].ToString().Replace("'", "''")}')");
				whereTxt.Add($"ts.kod <> '{cenkrosData.Rows[currentPosition][columns["kod_polozky"]].ToString().Replace("'", "''")}'");
			}

			// Loads the cards in the root card's composition (dale.fk58 is the root card, fk8 the
			// card, fk59 the quantity row) that were not among the imported rows. Cards with NULL
			// nazov or kod fail the <> comparisons in SQL and are never returned.
			var tovarKarty = DB.GetDataTableFromSql($@"
                SELECT
                      ts.*, mvk.mnozstvo as mnozstvo
                FROM
                      {DB.LoginWithQuotes}.dale d
                    , {DB.LoginWithQuotes}.data_tovar_alebo_sluzba ts
                    , {DB.LoginWithQuotes}.data_mnozstvo_v_komplete mvk
                WHERE true
                      AND d.fk59 = mvk.id
                      AND d.fk58 = {idRootKarta}
                      AND d.fk8 = ts.id
                      AND {string.Join(" AND ", whereTxt)}
                      AND d.validto IS NULL
                      AND ts.validto IS NULL
                      AND mvk.validto IS NULL");

			foreach (DataRow x in tovarKarty.Rows)
			{
				// NewRow builds a row with the table's schema but does not add it to cenkrosData,
				// so sheet positions stay unchanged.
				var riadok = cenkrosData.NewRow();

				riadok[columns["popis_polozky"]] = x["nazov"];
				riadok[columns["kod_polozky"]] = x["kod"];
				riadok[columns["mj"]] = x["merna_jednotka"];
				riadok[columns["mnozstvo"]] = x["mnozstvo"];
				riadok[columns["jednotkova_cena"]] = x["predaj_bez_dph"];

				// celkova_cena is quantity times predaj_bez_dph, for example 3 × 12.5 = 37.5; it
				// is set to null when either value is empty.
				if (x["mnozstvo"].ToString() == string.Empty || x["predaj_bez_dph"].ToString() == string.Empty)
				{
					riadok[columns["celkova_cena"]] = null;
				}
				else
				{
					riadok[columns["celkova_cena"]] = double.Parse(x["mnozstvo"].ToString()) * double.Parse(x["predaj_bez_dph"].ToString());
				}

				// Each remaining card becomes an item whose komplet flag comes from the card, with
				// its category read by card id, linked under the same root komplet. No composition
				// link is written for it, and the currentPosition passed is that of the last
				// member row.
				polozkaId = CreatePolozka_Cenkros(riadok, columns, idDoklad, ConvertValue.ToBool(x["komplet"]), GetCategoryData((int)x["id"]), idProjekt, currentPosition, excelRowsToTableSkipped, out idKarta);
				LinkKompletWithCastKompletu(idRootKomplet, polozkaId, riadok, columns);
			}

			// Returns the index of the last member row so the caller resumes after it.
			return currentPosition;
		}

		private int KartaTovaruSluzbyExists_Cenkros(DataRow dataRow, Dictionary<string, int> columns)
		{
			// Looks up the card for a sheet row by its description and code cells, returning -1
			// when none exists.
			return KartaTovaruSluzbyExists(dataRow[columns["popis_polozky"]].ToString(), dataRow[columns["kod_polozky"]].ToString());
		}
	}
}
