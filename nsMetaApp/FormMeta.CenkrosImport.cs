/*
 * Imports a budget spreadsheet (.xlsx) with eight fixed columns into the currently open document
 * record. ERP_ImportCenkros checks that the record is open and asks for a file. Inside a
 * progress-bar delegate it then stores the file as an attachment, reads it into a DataTable,
 * checks the headers, loads the category row and hands everything to ProccessCenkrosData_Cenkros.
 * That loop turns komplet rows into items and product cards linked through rows in dale, and
 * passes other rows to ProccessKlaciskyZaznam_Cenkros. Each item is built by CreatePolozka_Cenkros
 * in a fixed order: reuse or create a card, insert the item, insert a dummy item, link them, then
 * copy the card's fields onto the linked item. Parse failures throw messages that name the
 * spreadsheet cell. The file also holds the checks run before sending or importing a record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using nsInterfaces;
using nsMetaComponents;
using nsMetaObjects;
using nsDB;
using nsMetaAppServices;
using nsAppObjects;
using DevExpress.XtraEditors;
using nsComponents;
using nsEmailServices;
using nsExceptions;
using nsCommon;
using System.Text;
using System.Data.OleDb;
using System.IO;
using Npgsql;
using MDI = nsCommon.MDI.MDI;

namespace nsMetaApp
{
	public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
	{
        /// <summary>
        /// Inserts one data_polozka_dokladu row from the trimmed text cells of a spreadsheet row
        /// and returns its id. Prices are parsed with double.TryParse under the current culture.
        /// Prices with VAT are derived as net × (100 + dph) / 100, so 200 at dph 20 gives 240.
        /// columns, currentRowPosition and excelRowsToTableSkipped are used only to build the error
        /// message for a cell that fails to parse.
        /// </summary>
        private int InsertNewPolozkaDokladu_Cenkros(string nazovPolozky,
            string kod,
            string mnozstvo,
            string mernaJednotka,
            string jednotkovaCena,
            string celkovaCena,
            double dph,
            bool isKomplet,
            int idProjekt,
            Dictionary<string, int> columns,
            int currentRowPosition,
            int excelRowsToTableSkipped)
        {
            // Any failure below, including the parse errors thrown here, is rethrown as a new
            // exception. It carries a prefix about creating a document item plus the inner message
            // only, so the inner stack trace is not kept.
            try
            {
                double decJednotkovaCena;
                double decCelkovaCena;
                double decCena;
                int idNewPolozka;
                
                // An empty total-price cell is stored as 0 rather than rejected; any other text
                // that does not parse throws.
                if (celkovaCena == string.Empty)
                {
                    decCena = 0;
                }
                else if (!double.TryParse(celkovaCena, out decCena))
                {
                    // The column index comes from columns by key and the row is the DataTable
                    // index plus the rows the reader skipped. For example, table row 5 with 3
                    // skipped rows is reported as row 8 of the sheet.
                    throw new Exception("Chybné dáta v Exceli." + Environment.NewLine +
                        "Prosím, skontrolujte dáta na pozícii " +
                        GetErrorMessageForCenkrosColumn(
                            columns.Where(x => x.Key == "celkova_cena").Select(x => x.Value).First(),
                            currentRowPosition + excelRowsToTableSkipped) + ".");
                }

                // The id is drawn from the sequence before the insert so the same value can be
                // written into the row, used for the project link and returned.
                idNewPolozka = DB.GetSeqNextValue("id", "data_polozka_dokladu");

                // Only when a unit price is present are unit prices, quantity and unit written. In
                // this branch the quantity cell must parse too, and an empty quantity fails
                // because double.TryParse rejects an empty string.
                if (jednotkovaCena != string.Empty)
                {
                    if (!double.TryParse(jednotkovaCena, out decJednotkovaCena))
                    {
                        throw new Exception("Chybné dáta v Exceli." + Environment.NewLine +
                            "Prosím, skontrolujte dáta na pozícii " +
                            GetErrorMessageForCenkrosColumn(
                                columns.Where(x => x.Key == "jednotkova_cena").Select(x => x.Value).First(),
                                currentRowPosition + excelRowsToTableSkipped) + ".");
                    }

                    // The quantity cell is parsed into decCelkovaCena, which is bound to @mnozstvo
                    // below.
                    if (!double.TryParse(mnozstvo, out decCelkovaCena))
                    {
                        throw new Exception("Chybné dáta v Exceli." + Environment.NewLine +
                            "Prosím, skontrolujte dáta na pozícii " +
                            GetErrorMessageForCenkrosColumn(
                                columns.Where(x => x.Key == "mnozstvo").Select(x => x.Value).First(),
                                currentRowPosition + excelRowsToTableSkipped) + ".");
                    }

                    // The schema prefix, user id and komplet flag are formatted into the SQL text;
                    // the flag becomes the text True or False from bool.ToString(). All
                    // cell-derived values travel as named parameters.
                    DB.ExecuteSql(string.Format(@"
					INSERT INTO {0}.data_polozka_dokladu(id, validfrom, lastchange, createdbyfk, changedbyfk, kod,
							celkova_cena_bez_dph, celkova_cena_s_dph, nazov_polozky, jednotkova_cena_bez_dph, jednotkova_cena_s_dph, mnozstvo, merna_jednotka, komplet)
					VALUES (@newid, now(), now(), {1}, {1}, @kod,
							@celkovaCenaBezDph,
							@celkovaCenaSDph,
							@nazovPolozky,
							@jednotkovaCenaBezDph,
							@jednotkovaCenaSDph,
							@mnozstvo,
							@mernaJednotka, '{2}')",
                        DB.LoginWithQuotes,
                        Access.CurrentUserId,
                        isKomplet.ToString()),
                        DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("newid", idNewPolozka),
                            new NpgsqlParameter("kod", kod),
                            new NpgsqlParameter("nazovPolozky", nazovPolozky),
                            new NpgsqlParameter("mernaJednotka", mernaJednotka),
                            new NpgsqlParameter("celkovaCenaBezDph", decCena),
                            new NpgsqlParameter("celkovaCenaSDph", decCena * (100 + dph) / 100),
                            new NpgsqlParameter("jednotkovaCenaBezDph", decJednotkovaCena),
                            new NpgsqlParameter("jednotkovaCenaSDph", decJednotkovaCena * (100 + dph) / 100),
                            new NpgsqlParameter("mnozstvo", decCelkovaCena)));
                }
                else
                {
                    // Without a unit price only code, name, the total price (net and with VAT) and
                    // the komplet flag are written; mernaJednotka and mnozstvo are not stored.
                    DB.ExecuteSql(string.Format(@"
					INSERT INTO {0}.data_polozka_dokladu(id, validfrom, lastchange, createdbyfk, changedbyfk, kod,
							celkova_cena_bez_dph, celkova_cena_s_dph, nazov_polozky, komplet)
					VALUES (@newid, now(), now(), {1}, {1}, @kod,
							@cenaBezDph,
							@cenaSDph,
							@nazovPolozky, '{2}')",
                            DB.LoginWithQuotes,
                            Access.CurrentUserId,
                            isKomplet.ToString()),
                        DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("newid", idNewPolozka),
                            new NpgsqlParameter("kod", kod),
                            new NpgsqlParameter("nazovPolozky", nazovPolozky),
                            new NpgsqlParameter("cenaBezDph", decCena),
                            new NpgsqlParameter("cenaSDph", decCena * (100 + dph) / 100)));
                }

                // Vkladanie väzby (položka-projekt)
                if (idProjekt != -1)
                {
                    // The link row puts the new item in FK20 and the project in FK41; it is
                    // written only when idProjekt is not -1.
                    DB.ExecuteSql(string.Format(@"
					INSERT INTO {0}.dale (FK20, FK41, createdbyfk) VALUES ({1}, {2}, {3})",
						DB.LoginWithQuotes, idNewPolozka, idProjekt, Access.CurrentUserId));
                }

                return idNewPolozka;
            }
            catch (Exception ex)
            {
                // Wraps the inner message under a heading about creating a document item, with two
                // blank lines between.
                throw new Exception("Chyba pri vytváraní novej položky dokladu." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Creates a data_tovar_alebo_sluzba card from a spreadsheet row and returns its id. dph
        /// and sklad come from categoryData. The card is always linked to the category, and also to
        /// the FK29 and FK10 values that FillCategoryData added, when those are not -1.
        /// </summary>
        private int CreateKartaTovaruSluzby_Cenkros(string nazov,
            string kod,
            string mj,
            string jednotkovaCena,
            bool isKomplet,
            DataRow categoryData,
            Dictionary<string, int> columns,
            int currentRowPosition,
            int excelRowsToTableSkipped)
        {
            try
            {
                int newId = DB.GetSeqNextValue("id", "data_tovar_alebo_sluzba");

                // With an empty unit-price cell the card gets no unit and no sale prices, only
                // name, code, dph, komplet and sklad.
                if (jednotkovaCena != string.Empty)
                {
                    double decCena;

                    if (!double.TryParse(jednotkovaCena, out decCena))
                    {
                        throw new Exception("Chybné dáta v Exceli." + Environment.NewLine +
                            "Prosím, skontrolujte dáta na pozícii " +
                            GetErrorMessageForCenkrosColumn(
                                columns.Where(x => x.Key == "jednotkova_cena").Select(x => x.Value).First(),
                                currentRowPosition + excelRowsToTableSkipped) + ".");
                    }

                    // The sale price with VAT uses the category's dph; for example 50 at dph 20
                    // gives 50 × 120 / 100 = 60.
                    double decPredajSDph = decCena * (100 + ConvertValue.ToDouble(categoryData["dph"])) / 100;

                    // dodatocny_naklad is always written as False. dph and sklad are formatted
                    // straight from the category row, while name, code and unit are parameters.
                    DB.ExecuteSql(string.Format(@"INSERT INTO {0}.data_tovar_alebo_sluzba (id, validfrom, lastchange, createdbyfk, changedbyfk, nazov, kod, merna_jednotka,
						dph, predaj_bez_dph, predaj_s_dph, komplet, sklad, dodatocny_naklad)
						VALUES (@newid, now(), now(), {1}, {1}, @nazov, @kod, @mj, {2},
							@predajBezDph,
							@predajSDph,
							'{3}', '{4}', 'False')",
                        DB.LoginWithQuotes,
                        Access.CurrentUserId,
                        categoryData["dph"],
                        isKomplet.ToString(),
                        categoryData["sklad"]),
                        DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("newid", newId),
                            new NpgsqlParameter("nazov", nazov),
                            new NpgsqlParameter("kod", kod),
                            new NpgsqlParameter("mj", mj),
                            new NpgsqlParameter("predajBezDph", decCena),
                            new NpgsqlParameter("predajSDph", decPredajSDph)));
                }
                else
                {
                    DB.ExecuteSql(string.Format(@"INSERT INTO {0}.data_tovar_alebo_sluzba (id, validfrom, lastchange, createdbyfk, changedbyfk, nazov, kod, dph, komplet,
						sklad, dodatocny_naklad)
						VALUES (@newid, now(), now(), {1}, {1}, @nazov, @kod, {2}, '{3}', '{4}', 'False')",
                        DB.LoginWithQuotes,
                        Access.CurrentUserId,
                        categoryData["dph"],
                        isKomplet.ToString(),
                        categoryData["sklad"]),
                        DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("newid", newId),
                            new NpgsqlParameter("nazov", nazov),
                            new NpgsqlParameter("kod", kod)));
                }

                // Vkladanie väzby (karta-category)
                DB.ExecuteSql(string.Format(@"INSERT INTO {0}.dale (FK5, FK8, createdbyfk) VALUES ({1}, {2}, {3})",
					DB.LoginWithQuotes, categoryData["id"], newId, Access.CurrentUserId));

                // FK29 and FK10 hold -1 when FillCategoryData found no link, so each link row is
                // written only when the category has one. The (int) casts rely on those columns
                // having been added as int.
                if ((int)categoryData["FK29"] != -1)
                {
                    DB.ExecuteSql(string.Format(@"INSERT INTO {0}.dale (FK8, FK29, createdbyfk) VALUES ({1}, {2}, {3})",
						DB.LoginWithQuotes, newId, categoryData["FK29"], Access.CurrentUserId));
                }

                if ((int)categoryData["FK10"] != -1)
                {
                    DB.ExecuteSql(string.Format(@"INSERT INTO {0}.dale (FK8, FK10, createdbyfk) VALUES ({1}, {2}, {3})",
						DB.LoginWithQuotes, newId, categoryData["FK10"], Access.CurrentUserId));
                }

                return newId;
            }
            catch (Exception ex)
            {
                // Wraps the inner message under a heading about creating a goods or service card.
                throw new Exception("Chyba pri vytváraní karty tovaru alebo služby." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Makes an item match its card. One UPDATE … FROM copies dph, sklad, model, the three
        /// specifikacia fields and dodatocny_naklad from the card row onto the item row. A second
        /// statement copies the card's link rows onto the item.
        /// </summary>
        private void UpdatePolozkaByKartaTovaru(int idKarta, int idPolozka)
        {
            try
            {
                string sql = string.Format(@"
					UPDATE {0}.data_polozka_dokladu pd
					   SET (dph, sklad, model, specifikacia_a, specifikacia_b, specifikacia_c, dodatocny_naklad)
					     = (ts.dph, ts.sklad, ts.model, ts.specifikacia_a, ts.specifikacia_b, ts.specifikacia_c, ts.dodatocny_naklad)
					  FROM {0}.data_tovar_alebo_sluzba ts
					 WHERE pd.ID = {1}
					   AND ts.ID = {2}",
                        DB.LoginWithQuotes,
                        idPolozka,
                        idKarta);

                // For every current link row of the card (FK8 = card, validto NULL) with at least
                // one of FK5, FK10, FK16 or FK29 set, an equal row is inserted with the item as
                // FK20. createdbyfk is not set by this statement.
                string sql2 = string.Format(@"
					INSERT INTO {0}.dale (FK20, FK5, FK10, FK16, FK29)
					SELECT {1}
						 , subdale.FK5
						 , subdale.FK10
						 , subdale.FK16
						 , subdale.FK29
					  FROM {0}.dale subdale
					 WHERE subdale.FK8 = {2}
					   AND ( subdale.FK5 IS NOT NULL
						OR   subdale.FK10 IS NOT NULL
						OR   subdale.FK16 IS NOT NULL
						OR   subdale.FK29 IS NOT NULL  )
					   AND subdale.validto IS NULL",
                       DB.LoginWithQuotes,
                       idPolozka,
                       idKarta);

                // The field update runs before the link copy; both statements are fully built
                // before either is sent.
                DB.ExecuteSql(sql);
                DB.ExecuteSql(sql2);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri aktualizovaní položky dokladu podľa karty tovaru." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Links a freshly inserted item to the document through InsertAndLinkNewPolozkaDokladu,
        /// using the dummy item, and returns the id that call yields. When a card is known (not
        /// -1), that returned item then receives the card's fields and links.
        /// </summary>
        private int InsertAndLinkNewPolozkaDokladu_Cenkros(DataRow dataRow, Dictionary<string, int> columns, int idKarta, int idDoklad, int idDummyPolozka, int idNewPolozka, DataRow categoryData, bool isKomplet)
        {
            int idNewDocItem = InsertAndLinkNewPolozkaDokladu(idDummyPolozka, idNewPolozka, idDoklad, idKarta);
            
            if (idKarta != -1)
            {
                UpdatePolozkaByKartaTovaru(idKarta, idNewDocItem);
            }

            return idNewDocItem;
        }

        /// <summary>
        /// Finds the card for a row with KartaTovaruSluzbyExists_Cenkros or creates one when it
        /// returns -1. The card id is handed out through idKarta so the caller can link the cards
        /// of a komplet. The document item itself is built by the other overload.
        /// </summary>
        private int CreatePolozka_Cenkros(DataRow dataRow, Dictionary<string, int> columns, int idDoklad, bool isKomplet, DataRow categoryData, int idProjekt, int currentRowPosition, int excelRowsToTableSkipped, out int idKarta)
        {
            int idKartaTovaru;
            int result;
            
            idKartaTovaru = KartaTovaruSluzbyExists_Cenkros(dataRow, columns);

            if (idKartaTovaru == -1)
            {
                // Cells are read by the fixed positions in columns and trimmed; an existing card
                // is reused as is, without updating its name or price.
                idKarta = CreateKartaTovaruSluzby_Cenkros(dataRow[columns["popis_polozky"]].ToString().Trim(), // 1. Nazov
                    dataRow[columns["kod_polozky"]].ToString().Trim(), // 2. Kod
                    dataRow[columns["mj"]].ToString().Trim(), // 3. Merna jednotka
                    dataRow[columns["jednotkova_cena"]].ToString().Trim(), // 4. Cena
                    isKomplet, // 5. Komplet
                    categoryData,
                    columns,
                    currentRowPosition,
                    excelRowsToTableSkipped);

                idKartaTovaru = idKarta;
            }
            else
            {
                idKarta = idKartaTovaru;
            }

            result = CreatePolozka_Cenkros(dataRow, columns, idKartaTovaru, idDoklad, isKomplet, categoryData, idProjekt, currentRowPosition, excelRowsToTableSkipped);

            return result;
        }

        /// <summary>
        /// Inserts the row's item with the category's dph, creates an empty item with
        /// InsertEmptyPolozka, and passes both ids on to be linked. The return value is the id from
        /// InsertAndLinkNewPolozkaDokladu, which callers use as the item id for komplet links.
        /// </summary>
        private int CreatePolozka_Cenkros(DataRow dataRow, Dictionary<string, int> columns, int idKarta, int idDoklad, bool isKomplet, DataRow categoryData, int idProjekt, int currentRowPosition, int excelRowsToTableSkipped)
        {
            int idNewPolozka = -1;
            
            idNewPolozka = InsertNewPolozkaDokladu_Cenkros(dataRow[columns["popis_polozky"]].ToString().Trim(), // Nazov
                dataRow[columns["kod_polozky"]].ToString().Trim(), // Kod
                dataRow[columns["mnozstvo"]].ToString().Trim(), // Množstvo
                dataRow[columns["mj"]].ToString().Trim(), // Merna jednotka
                dataRow[columns["jednotkova_cena"]].ToString().Trim(), // Jednotkova cena
                dataRow[columns["celkova_cena"]].ToString().Trim(), // Celková cena
                ConvertValue.ToDouble(categoryData["dph"]), // DPH
                isKomplet,
                idProjekt,
                columns,
                currentRowPosition,
                excelRowsToTableSkipped);

            // The empty item is created only after the real item insert succeeds, so a row that
            // fails to parse creates no empty item.
            int idDummyPolozka = InsertEmptyPolozka();

            return InsertAndLinkNewPolozkaDokladu_Cenkros(dataRow, columns, idKarta, idDoklad, idDummyPolozka, idNewPolozka, categoryData, isKomplet);
        }

        /// <summary>
        /// Writes one link row with the part item as FK20 and the root komplet item as FK34. On
        /// failure the new message starts with the inner message and then shows the part's code and
        /// description cells.
        /// </summary>
        private void LinkKompletWithCastKompletu(int rootKompletId, int castKompletuId, DataRow castKompletuData, Dictionary<string, int> columns)
        {
            try
            {
                DB.ExecuteSql(string.Format(@"INSERT INTO {0}.dale (FK20, FK34, createdbyfk) VALUES ({1}, {2}, {3})",
                        DB.LoginWithQuotes, castKompletuId, rootKompletId, Access.CurrentUserId));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + Environment.NewLine + Environment.NewLine +
                    "Chyba pri prepájaní kompletu s časťou kompletu." + Environment.NewLine + 
                    "Prosím, skontrolujte údaje v Excel súbore." + Environment.NewLine + 
                    Environment.NewLine +
                    "Dáta časti kompletu, pri ktorých nastala chyba: " + Environment.NewLine +
                    "Kód: " + castKompletuData[columns["kod_polozky"]] + Environment.NewLine +
                    "Popis: " + castKompletuData[columns["popis_polozky"]]);
            }
        }

        /// <summary>
        /// Records that subKarta is part of rootKarta's composition. It inserts a
        /// data_mnozstvo_v_komplete row with quantity and unit, then a link row with the sub card
        /// in FK8, the root card in FK58 and the quantity row in FK59.
        /// </summary>
        private void LinkKartyForZlozenie(int rootKarta, int subKarta, string mnozstvo, string mj, Dictionary<string, int> columns, int currentRowPosition, int excelRowsToTableSkipped)
        {
            try
            {
                int newId = DB.GetSeqNextValue("id", "data_mnozstvo_v_komplete");
                double decMnozstvo = 0;

                // An empty quantity is allowed and stored as NULL; a non-empty quantity that does
                // not parse throws with the cell position.
                if (mnozstvo != string.Empty && !double.TryParse(mnozstvo, out decMnozstvo))
                {
                    throw new Exception("Chybné dáta v Exceli." + Environment.NewLine +
                        "Prosím, skontrolujte dáta na pozícii " +
                        GetErrorMessageForCenkrosColumn(
                               columns.Where(x => x.Key == "mnozstvo").Select(x => x.Value).First(),
                               currentRowPosition + excelRowsToTableSkipped) + ".");
                }

                string sql = string.Format(@"INSERT INTO {0}.data_mnozstvo_v_komplete (ID, VALIDFROM, LASTCHANGE, CREATEDBYFK, CHANGEDBYFK, MNOZSTVO, MJ)
                            VALUES ({1}, now(), now(), {2}, {2}, @mnozstvo, @mj)", DB.LoginWithQuotes, newId, Access.CurrentUserId);

                NpgsqlParameter mParam;
                if (mnozstvo == string.Empty)
                {
                    mParam = new NpgsqlParameter("mnozstvo", DBNull.Value);
                }
                else
                {
                    mParam = new NpgsqlParameter("mnozstvo", decMnozstvo);
                }

                // The quantity row must exist before the link row below, which refers to its id.
                DB.ExecuteSql(sql, DB.newNpgsqlParameterCollectionFromArray(mParam, new NpgsqlParameter("mj", mj.Trim())));

                DB.ExecuteSql(string.Format(@"INSERT INTO {0}.dale (FK8, FK58, createdbyfk, FK59) VALUES ({1}, {2}, {3}, {4})",
                        DB.LoginWithQuotes, subKarta, rootKarta, Access.CurrentUserId, newId));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + Environment.NewLine + Environment.NewLine +
                    "Chyba pri prepájaní karty materiálu alebo služby s kartou materiálu alebo služby jej zloženia.");
            }
        }

        /// <summary>
        /// Walks the data rows, starting after the rows counted by SkipCount_Cenkros. The root
        /// komplet item and card are created once, from the first komplet row, and every later
        /// komplet row attaches its sub-komplet to that same root. Rows that are not komplet, not
        /// classic and not summary are passed over.
        /// </summary>
        private void ProccessCenkrosData_Cenkros(DataTable cenkrosData, int idDoklad, Dictionary<string, int> columns, DataRow categoryData, int idProjekt, int excelRowsToTableSkipped)
        {
            int skipCount;
            
            skipCount = SkipCount_Cenkros(cenkrosData);
            
            #region [- Variables -]
            
            // These ids live across loop iterations. The two sub-komplet ids keep the most recent
            // sub-komplet, -1 until the first one, and are passed to every classic row that
            // follows.
            int rootKompletId = -1;
            int currentRootKompletId = -1;
            int subKompletId = -1;
            
            int idKartaRootKomplet = -1;
            int idKartaSubKomplet = -1;

            #endregion [- Variables -]
            
            #region [- Ak je row Komplet -]

            for (int i = skipCount; i < cenkrosData.Rows.Count; i++)
            {
                if (IsKompletRow_Cenkros(cenkrosData.Rows[i], columns))
                {
                    // The root item and idKartaRootKomplet are set only on the first komplet row;
                    // later komplet rows reuse both.
                    if (rootKompletId == -1) // Zaujíma nás celý, nie jeho kopie
                    {
                        rootKompletId = CreatePolozka_Cenkros(cenkrosData.Rows[i], columns, idDoklad, true, categoryData, idProjekt, i, excelRowsToTableSkipped, out idKartaRootKomplet);
                    }
                    
                    // The row found here supplies the sub-komplet's item and card. The quantity
                    // and unit for the card link are taken from the komplet row i itself.
                    int posSubKomplet = FindSubKompletRow_Cenkros(cenkrosData, i, columns);
                    
                    subKompletId = CreatePolozka_Cenkros(cenkrosData.Rows[posSubKomplet], columns, idDoklad, true, categoryData, idProjekt, i, excelRowsToTableSkipped, out idKartaSubKomplet);
                    
                    LinkKompletWithCastKompletu(rootKompletId, subKompletId, cenkrosData.Rows[posSubKomplet], columns);

                    LinkKartyForZlozenie(idKartaRootKomplet, idKartaSubKomplet, cenkrosData.Rows[i][columns["mnozstvo"]].ToString(), cenkrosData.Rows[i][columns["mj"]].ToString(), columns, i, excelRowsToTableSkipped);

                    // Moving i to the sub-komplet row makes the loop's i++ continue with the row
                    // after it, so that row is not visited again.
                    i = posSubKomplet;
                }
                else
                {
            #endregion [- Ak je row Komplet -]
                    
            #region [- Ak je row KlasickaPolozka -]

                    if (IsKlasickyZaznam_Cenkros(cenkrosData.Rows[i], columns))
                    {
                        // The classic-row handler returns the index to resume from, and the loop's
                        // i++ moves one row past it.
                        i = ProccessKlaciskyZaznam_Cenkros(cenkrosData,
                                                           i,
                                                           subKompletId,
                                                           columns,
                                                           idKartaSubKomplet,
                                                           idDoklad,
                                                           categoryData,
                                                           idProjekt,
                                                           excelRowsToTableSkipped);
                    }
            #endregion [- Ak je row KlasickaPolozka -]
                    
            #region [- Ak pride nam Row-Sumarny -]

                    else if (IsSumaryRow_Cenkros(cenkrosData.Rows[i], columns))
                    {
                        // The summary row ends the import; any rows after it are ignored.
                        break;
                    }
                }
            }
        }

            #endregion [- Ak pride nam Row-Sumarny -]

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog is cancelled or the name
        /// does not end in .xlsx. The comparison is ordinal, so an upper-case .XLSX extension is
        /// also refused.
        /// </summary>
        private string ChooseExcelCenkrosFile()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Excel |*.xlsx";

            if (MDI.MdiShowDialog(ofd) == DialogResult.OK)
            {
                if (Path.GetExtension(ofd.FileName) != ".xlsx")
                {
                    MDI.ShowMessageBox("Zvolený súbor musí byť XLSX súbor (.xlsx).", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return string.Empty;
                }
                else
                {
                    return ofd.FileName;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks the eight expected headers in order. A header passes if any of its alternatives
        /// is a column name anywhere in the table, or equals the name of column i. The description
        /// may be headed "Úplný popis" or "Popis". The first header with no match returns false.
        /// The order matches the fixed positions in ERP_ImportCenkros's columns map.
        /// </summary>
        private bool CheckStructure_Cenkros(DataTable cenkrosData)
        {
            bool foundAlternative = false;
            List<string[]> listColumns = new List<string[]>()
            {
                new string[] {"Č."},
                new string[] {"Kód položky"},
                new string[] {"Úplný popis", "Popis"},
                new string[] {"MJ"},
                new string[] {"Norma"},
                new string[] {"Množstvo celkom"},
                new string[] {"Cena jednotková"},
                new string[] {"Cena celkom"},
            };
            for (int i = 0; i < listColumns.Count; i++)
            {
                foreach (string column in listColumns[i])
                {
                    if (cenkrosData.Columns.Contains(column) || cenkrosData.Columns[i].ColumnName == column)
                    {
                        foundAlternative = true;
                        break;
                    }
                }

                if (!foundAlternative)
                {
                    return foundAlternative;
                }
                else
                {
                    foundAlternative = false;
                }
            }

            return true;
        }

        private DataRow GetCategoryData(string nazov)
        {
            // Looks up a current category (VALIDTO IS NULL) by exact name. Single quotes are
            // doubled so the name can sit inside the SQL literal, and null is treated as an empty
            // name. If several rows match, only the first is used by FillCategoryData.
            DataTable categoryData = DB.GetDataTableFromSql("SELECT id, sklad, dph FROM " + DB.LoginWithQuotes + ".data_kategoria_tovaru_alebo_sluzby WHERE nazov = '" + (nazov ?? string.Empty).Replace("'", "''") + "' AND VALIDTO IS NULL");

            if (categoryData.Rows.Count == 0)
            {
                // With no matching category the import stops here with an exception naming the
                // category.
                throw new Exception("Neexistuje kategória tovaru s názvom " + nazov + ".");
            }

            return FillCategoryData(categoryData);
        }

        private DataRow GetCategoryData(int id)
        {
            // Finds the current category linked to card id through a current link row (fk8 = card,
            // fk5 = category). An empty result is not checked, so FillCategoryData's Rows[0] then
            // throws.
            DataTable categoryData = DB.GetDataTableFromSql(string.Format(@"
                SELECT
                    kts.id as id, kts.sklad as sklad, kts.dph as dph
                FROM
                    {0}.dale d,
                    {0}.data_kategoria_tovaru_alebo_sluzby kts
                WHERE true
                    AND d.fk8 = {1}
                    AND d.fk5 = kts.id
                    AND d.validto IS NULL
                    AND kts.validto IS NULL", DB.LoginWithQuotes, id));
            
            return FillCategoryData(categoryData);
        }

        private DataRow FillCategoryData(DataTable categoryData)
        {
            // Only the first row is used. Two int columns, FK29 and FK10, are added to the passed
            // table, each holding the first current link value found for the category through FK5,
            // or -1 when none. The added columns make a second call on the same table fail.
            int idTempCategory = ConvertValue.ToInt(categoryData.Rows[0]["id"]);

            object scalarResult;

            int idProject;
            scalarResult = DB.GetFirstValueFromSql(@"SELECT fk29 
                                                        FROM " + DB.LoginWithQuotes + @".dale 
                                                        WHERE FK5 = " + idTempCategory + " AND FK29 IS NOT NULL AND VALIDTO IS NULL");
            if (scalarResult == null)
            {
                idProject = -1;
            }
            else
            {
                // The value is unboxed straight to int, so the query result must be an int.
                idProject = (int)scalarResult;
            }
            categoryData.Columns.Add("FK29", typeof(int));
            categoryData.Rows[0]["FK29"] = idProject;

            scalarResult = DB.GetFirstValueFromSql(@"SELECT FK10
                                                        FROM " + DB.LoginWithQuotes + @".dale 
                                                        WHERE FK5 = " + idTempCategory + " AND FK10 IS NOT NULL AND VALIDTO IS NULL");
            categoryData.Columns.Add("FK10", typeof(int));
            // Same -1 convention as FK29; CreateKartaTovaruSluzby_Cenkros tests both columns
            // against -1.
            categoryData.Rows[0]["FK10"] = scalarResult == null ? -1 : (int)scalarResult;

            return categoryData.Rows[0];
        }
		
		/// <summary>
		/// Uskutočňuje import rozpočtu z Excel súboru vo formáte Cenkros do dokladu.
		/// </summary>
		public void ERP_ImportCenkros(string fileReportLayout, string fileExportPrefix)
		{
            // The import is refused on a closed record before any dialog opens.
            if (!CheckRecordClosedBeforeImport())
            {
                return;
            }

            int savedAttachId = -1;
            int rowsSkipped = -1;
            
            // Fixed cell positions used for every row access; position 2 is the description
            // column, whichever header name it has.
            Dictionary<string, int> columns = new Dictionary<string, int>()
            {
                { "cislo", 0 },
                { "kod_polozky", 1 },
                { "popis_polozky", 2 },
                { "mj", 3 },
                { "norma", 4 },
                { "mnozstvo", 5 },
                { "jednotkova_cena", 6 },
                { "celkova_cena", 7 }
            };
            
            string filePath = ChooseExcelCenkrosFile();

            if (filePath == string.Empty)
            {
                return;
            }

            // Everything from here, including the attachment upload, runs inside the delegate
            // passed to MDI.ShowProgressBar.
            MDI.ShowProgressBar(
                delegate
                {
                    MDI.ShowProgressBar("Vykonáva sa import Excel súboru do databázy" + Environment.NewLine + "Prosím vyčkajte ...");

                    DataTable cenkrosData;

                    // The file is stored as an attachment before the structure check, so a
                    // rejected file stays attached. An upload failure leaves savedAttachId at -1
                    // without stopping the import.
                    savedAttachId = SaveImportedFileAsAttachment(filePath);
                    cenkrosData = ExcelFiles.ReadExcelDocument(filePath, null, out rowsSkipped);

                    // When the reader reports -1 skipped rows, 3 is assumed; this value only
                    // shifts the row numbers in error messages.
                    if (rowsSkipped == -1)
                    {
                        rowsSkipped = 3;
                    }
                    
                    if (!CheckStructure_Cenkros(cenkrosData))
                    {
                        throw new Exception("Excelovský dokument nemá správnu štruktúru. Prosím, skontrolujte vstupný dokument a vložte relevantný Excelovský dokument.");
                    }
                    
                    DataRow categoryData;
                    
                    // All cards and items take dph and sklad from the category named "2.2". The
                    // project is 102 unless that category has an FK29 link.
                    categoryData = GetCategoryData("2.2");
                    int idProjekt = 102;

                    if (ConvertValue.ToInt(categoryData["FK29"]) != -1)
                    {
                        idProjekt = ConvertValue.ToInt(categoryData["FK29"]);
                    }
                    
                    // Items are created on the record currently open in this form.
                    int idDoklad = RecordId;
                    
                    ProccessCenkrosData_Cenkros(cenkrosData, idDoklad, columns, categoryData, idProjekt, rowsSkipped);
                }
                );
		}

        /// <summary>
        /// Returns true only when the record may be sent. A state that is not final or closable
        /// shows the allowed states and returns false. An open record in an allowed state is closed
        /// after the user agrees, and true is returned right after the click.
        /// </summary>
        private bool CheckRecordClosedBeforeSend()
        {
            // Check if state is Closable or Final
            if(!ERP_CheckIfStateIsFinalOrClosable(RecordId))
            {
                StringBuilder messageBoxSB = new StringBuilder();
                
                foreach (string s in ERP_GetFinalOrClosableStates())
                {
                    messageBoxSB.Append("  - " + s + Environment.NewLine);
                }

                if (MDI.ShowMessageBox("Pred odoslaním musí byť doklad v uzatvoriteľnom stave.\n\n"
                    + "Prosím, nastavte stav dokladu na uzatvoriteľný stav.\n\n"
                    + "Uzatvoriteľné stavy sú:\n\n" + messageBoxSB.ToString(),
                    "Chyba, doklad nemožno odoslať.", MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                {
                    // After the message is confirmed, the form switches to tab page 4 of element
                    // 210 and opens the combo box of element 1887, so the user can change the
                    // state directly.
                    AdvancedTabControl tabControl = (AdvancedTabControl)GetGuiElementByElementId<MetaTabControl>(210);
                    tabControl.SelectedPageIndex = 4;
                    ActiveControl = GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(1887);
                    GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(1887).ShowPopup();
                }

                return false;
            }
            else
            {
                if (!IsRecordClosed)
                {
                    if (MDI.ShowMessageBox("Pred odoslaním dokladu musí byť doklad uzavretý.\n\nPrajete si uzavrieť a odoslať doklad?", "Uzavrieť doklad pred odoslaním.", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        MetaButton btnClose = GetGuiElementByElementId<MetaButton>(207);
                        // The close button's own question is skipped because the user already
                        // agreed; the flag is reset so later manual clicks ask again.
                        btnClose.SkipQuestionOnClick = true;
                        btnClose.PerformClick();
                        btnClose.SkipQuestionOnClick = false;

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
			
            // Reached when the state is allowed and the record is already closed.
            return true;
        }

        private bool CheckRecordClosedBeforeImport()
        {
            // Import is allowed only on open records; the message tells the user why nothing
            // happens.
            if (IsRecordClosed)
            {
                MDI.ShowMessageBox("Import nie je možné vykonať na uzavretom doklade.", "Import nemožno vykonať.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uploads the file and inserts a data_priloha row marked vytvorene_importom. It then links
        /// the attachment to the current record with FK14 = RecordId and FK49 = the attachment id.
        /// Any exception is swallowed and -1 is returned, so the import goes on without an
        /// attachment.
        /// </summary>
        private int SaveImportedFileAsAttachment(string filePath)
        {
            // Uloz subor ako prilohu
            int newFilesId = -1;

            try
            {
                int dbfiles = DbFileServices.UploadFileToDatabase(filePath);

                int newId = DB.GetSeqNextValue("id", "data_priloha");
                // The id comes from the RETURNING clause of the insert, which returns the sequence
                // value written into id.
                newFilesId = ConvertValue.ToInt(DB.GetFirstValueFromSql(string.Format(@"
                INSERT INTO {0}.data_priloha (id, validfrom, lastchange, createdbyfk, changedbyfk, priloha, vytvorene_importom)
                     VALUES ({1}, now(), now(), {2}, {2}, {3}, 'True')
                  RETURNING id;", DB.LoginWithQuotes, newId, Access.CurrentUserId, dbfiles)));

                DB.ExecuteSql(string.Format(@"
                INSERT INTO {0}.dale (createdbyfk, FK14, FK49)
                     VALUES ({1}, {2}, {3})", DB.LoginWithQuotes, Access.CurrentUserId, RecordId, newId));
            }
            catch { /* Ignorujeme vznknute chyby */ }

            return newFilesId;
        }

        /// <summary>
        /// Sets the attachment's poznamka. The update is skipped when the id is -1, a null desc is
        /// stored as an empty string, and errors are swallowed, so this step never stops the
        /// caller.
        /// </summary>
        private void UpdateCenkrosAttachmentDescription(int attachmentId, string desc)
        {
            try
            {
                if (attachmentId != -1)
                {
                    DB.ExecuteSql(string.Format(@"
                    UPDATE {0}.data_priloha
                       SET poznamka = @desc
                     WHERE id = {1}", DB.LoginWithQuotes, attachmentId),
                        DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("desc", desc ?? string.Empty)));
                }
            }
            catch { /* Ignorujeme vznknute chyby */ }
        }
	}
}
