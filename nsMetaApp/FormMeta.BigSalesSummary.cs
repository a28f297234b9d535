/*
 * Builds a monthly sales report pivoted by payment method and opens it in a print preview. A SQL
 * query returns one row per year, month and payment method, carrying that month's amount and the
 * month's overall total. In a first pass, the code collects the distinct payment methods, which
 * become header columns between Rok/Mesiac and Spolu. In a second pass, it folds consecutive rows
 * of the same year and month into one dictionary and hands each finished dictionary to
 * AddHodnotyToTable together with the method list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Drawing.Printing;

using nsCommon;
using nsCommon.MDI;
using nsDB;

using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Drawing;
using System.Data;

namespace nsMetaApp
{
	public partial class FormMeta : FormBasicMeta
	{
		void Big_ExportMesacnySumar(string fileReportLayout, string fileExportPrefix)
		{
			try
			{
				XtraReport report = new XtraReport();

				MDI.ShowProgressBar
				(
					new MethodInvoker
					(
						delegate ()
						{
							float rowHeight = 30;

							#region Vytvorenie sekcie DetailBand
						    DetailBand detailBand = new DetailBand();
							detailBand.HeightF = 0;

							report.Margins = new Margins(30, 30, 30, 30);
							report.Landscape = false;

							report.Bands.Add(detailBand);
							#endregion

						    #region Vytvorenie sekcie PageHeaderBand 

						    PageHeaderBand pageHeaderBand = new PageHeaderBand();
						    pageHeaderBand.HeightF = rowHeight;
						    pageHeaderBand.Padding = new PaddingInfo(0, 0, 0, 0);

						    report.Bands.Add(pageHeaderBand);
						    #endregion

						    // Every joined table is limited to rows whose validto is null. The
						    // inner query sums cena * pocet_ks, scaled by 1.2, per month, year and
						    // payment method. The window sum over (mesiac, rok) repeats the
						    // month's total across its rows as spolu. Rows with a null year or
						    // month are dropped because Convert.ToInt32 throws on DBNull below.
						    var reportTable = DB.GetDataTableFromSql(@"
						select 
							*,
							sum(suma) OVER (PARTITION by mesiac, rok) spolu
						from
						(
							select 
								date_part('month', o.datum) mesiac, 
								date_part('year', o.datum) rok, 
								sum(tov.cena * tov.pocet_ks) * 1.2 suma,
								sp.sposob_platby
							from 
								objednavka o, tovar_v_objednavke tov, 
								dale d, dale d2, dale d3, dale d4,
								prevadzka p, zakaznik z, sposob_platby sp
							where
								o.id = d.fk9 and d.fk10 = tov.id and
								o.validto is null and tov.validto is null and
								d.validto is null and d2.validto is null and 
								d3.validto is null and d4.validto is null and
								p.validto is null and z.validto is null and sp.validto is null and
								d2.fk9 = o.id and d2.fk5 = p.id and
								d3.fk5 = p.id and d3.fk4 = z.id and
								d4.fk4 = z.id and d4.fk20 = sp.id
							group by 
								mesiac, rok, sposob_platby
						 ) as x
						 where 
 							mesiac is not null and rok is not null
						 order by 
 							rok desc, mesiac desc, sposob_platby
						");

						    var headerTable = XRTable.CreateTable(new RectangleF(0f, 0f, report.PageWidth - 66, 30f), 1, 0);
						    headerTable.WidthF = report.PageWidth - 66;
						    headerTable.Borders = BorderSide.All;
						    headerTable.BorderWidth = 2;
						    headerTable.HeightF = rowHeight;
						    headerTable.Rows.FirstRow.BackColor = Color.LightGray;

						    pageHeaderBand.Controls.Add(headerTable);

						    headerTable.BeginInit();

						    // Unlike the header table, this table starts with zero rows; its
						    // content comes only from the AddHodnotyToTable calls.
						    var contentTable = XRTable.CreateTable(new RectangleF(0f, 0f, report.PageWidth - 66, 30f), 0, 0);
						    contentTable.Borders = BorderSide.All;
						    contentTable.WidthF = report.PageWidth - 66;
						    contentTable.BorderWidth = 1;
						    contentTable.HeightF = rowHeight;

						    detailBand.Controls.Add(contentTable);

						    contentTable.BeginInit();

						    #region vypocet spolu za rok, mesiac, pre vsetky spravene faktury
						    // krok 1 - najdem pre kazdy rok a mesiac sposob platby
						    var sposobyPlatieb = new List<string>();
						    // Methods are kept in order of first appearance, which follows the
						    // query's sort, and this order fixes the header column order.
						    foreach (DataRow row in reportTable.Rows)
						    {
						        if (!sposobyPlatieb.Contains(Convert.ToString(row["sposob_platby"])))
						            sposobyPlatieb.Add(Convert.ToString(row["sposob_platby"]));
						    }

						    AddCellToRow(headerTable.Rows.FirstRow, 
                                            "Rok", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    AddCellToRow(headerTable.Rows.FirstRow, 
                                            "Mesiac", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);

						    foreach (var panPlatby in sposobyPlatieb)
						    {
						        AddCellToRow(headerTable.Rows.FirstRow, 
                                                panPlatby, rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);
						    }

						    AddCellToRow(headerTable.Rows.FirstRow, 
                                            "Spolu", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft);

						    // Starting at -1 forces a group break on the first row. As a result,
						    // AddHodnotyToTable is first called once with an empty dictionary.
						    var pomRok = -1;
						    var pomMesiac = -1;
						    var pomRiadok = new Dictionary<string, object>();
						    foreach (DataRow row in reportTable.Rows)
						    {
						        // This grouping relies on the ORDER BY keeping each year and month
						        // contiguous. For example, rows (5, A, 100, spolu 250), (5, B,
						        // 150, spolu 250) and (4, A, 80, spolu 80) flush {rok, mesiac 5,
						        // spolu 250, A 100, B 150} when month 4 starts.
						        if (Convert.ToInt32(row["rok"]) != pomRok ||
                                    Convert.ToInt32(row["mesiac"]) != pomMesiac)
						        {
						            AddHodnotyToTable(contentTable, sposobyPlatieb, pomRiadok);

						            pomRiadok = new Dictionary<string, object>();

						            pomRok = Convert.ToInt32(row["rok"]);
						            pomRiadok["rok"] = pomRok;
						            pomMesiac = Convert.ToInt32(row["mesiac"]);
						            pomRiadok["mesiac"] = pomMesiac;
						            pomRiadok["spolu"] = ConvertValue.ToDouble(row["spolu"]);
						        }
						        // Dictionary.Add throws if the same method key appears twice
						        // within one month, which the GROUP BY on sposob_platby prevents.
						        pomRiadok.Add(Convert.ToString(row["sposob_platby"]), Convert.ToDecimal(row["suma"]));
						    }

						    // Flushes the last month, which no later row triggers. For an empty
						    // result, this passes the empty dictionary again.
						    AddHodnotyToTable(contentTable, sposobyPlatieb, pomRiadok);
						    #endregion

						    headerTable.EndInit();
						    contentTable.EndInit();

						    report.CreateDocument();
						}));

				report.ShowPreview();
			}
			catch (Exception exc)
			{
				// The new exception keeps only the caught message, so the original exception type
				// and stack trace are lost.
				throw new Exception("Chyba pri exporte plánu výroby." + "\n\n" + exc.Message);
			}
		}
	}
}
