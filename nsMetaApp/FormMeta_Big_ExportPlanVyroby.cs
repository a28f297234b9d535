/*
 * Provides two entry points for the production-plan export, one without prices and one with
 * prices; they differ only in the boolean they pass to Big_ExportPlanVyroby. Three query helpers
 * return DataTables through DB.GetDataTableFromSql using PostgreSQL SQL. The first two take a day
 * and compare each date column with that day through to_date. The third builds a per-month summary
 * of ordered against produced amounts for each item. Across these queries every joined table,
 * including each dale link row, is filtered to rows whose validto is null.
 */
using System;
using System.Windows.Forms;
using System.Data;
using nsDB;
using nsComponents;
using nsMetaObjects;
using nsCommon.MDI;
using nsConstants;
using nsEnums;
using nsCommon;

namespace nsMetaApp
{
    public partial class FormMeta
    {
        private void Big_ExportPlanVyrobyBezCien(string fileReportLayout, string fileExportPrefix)
        {
            this.Big_ExportPlanVyroby(fileReportLayout, fileExportPrefix, false);
        }

        private void Big_ExportPlanVyrobySCenami(string fileReportLayout, string fileExportPrefix)
        {
            this.Big_ExportPlanVyroby(fileReportLayout, fileExportPrefix, true);
        }

        /// <summary>
        /// The day is formatted as dd.MM.yyyy and parsed by to_date with 'DD.MM.YYYY', so the two
        /// patterns must stay in step. The zostatok subselect is a scalar subquery: more than one
        /// matching row makes PostgreSQL raise an error, and no row becomes 0 through coalesce.
        /// pocet sums objednane_predane for the day, with 0 when nothing matches. The outer filter
        /// pocet &gt; 0 drops items with nothing on that day even when they have a nonzero
        /// zostatok.
        /// </summary>
        private DataTable Big_GetTableTovarZostatok(DateTime date)
        {
            return DB.GetDataTableFromSql
            (
                @"
                    select * from
                    (
                        select 
                            t.id, 
                            t.skratka,
                            coalesce((
                                select 
                                	zostatok_zo_vcera
									from plan_vyroby_zostatok_zo_vcera_prepocet
									where 
                                    date(den) = to_date('" + date.ToString("dd.MM.yyyy") + @"', 'DD.MM.YYYY') 
                                    and tovar_id = t.id
                            ),0) as zostatok,
                            coalesce
							(
								(select sum(subdata.objednane_predane)
									from plan_vyroby_grid_optim_predane subdata
									where t_id = t.id and date(pv_den) = to_date('" + date.ToString("dd.MM.yyyy") + @"', 'DD.MM.YYYY') 
								), 0
							) as pocet
                        from 
                            tovar t 
                        where 
                            t.validto is null
                        order by 
                            t.poradie
                    ) as X
                    where
                        X.pocet > 0"
            );
        }

        /// <summary>
        /// Returns one row per ordered item line for the given day, with prevadzka, customer, item
        /// id, piece count and cena scaled by 1.2. Four dale rows link prevadzka to objednavka,
        /// prevadzka to zakaznik, objednavka to tovar_v_objednavke, and that to tovar, as the
        /// inline SQL comments say. The sposob_platby subselect must return at most one row per
        /// customer; none gives null. Rows are sorted by the prevadzka name.
        /// </summary>
        private DataTable Big_GetTableZakaznikTovarCena(DateTime date)
        {
            return DB.GetDataTableFromSql(
                    @"
                    select 
	                    p.id id, 
                        z.zakaznik, 
                        p.nazov prevadzka, 
                        date(o.datum) datum, 
                        t.id tovar_id, 
                        tvo.pocet_ks pocet, 
                        tvo.cena * 1.2 as cena, 
                        (
                            select
                                sp.sposob_platby
                            from
                                sposob_platby sp, dale d5
                            where
                                d5.validto is null and sp.validto is null
                                and d5.fk4 = z.id and d5.fk20 = sp.id /* zakaznik - sposob_platby */
                        ) as sposob_platby
                    from 
	                    objednavka o, prevadzka p, zakaznik z, tovar_v_objednavke tvo, tovar t,
                        dale d, dale d2, dale d3, dale d4
                    where
	                    o.validto is null and date(o.datum) = to_date('" + date.ToString("dd.MM.yyyy") + @"', 'DD.MM.YYYY') and /* zmenit podla okna */
                        p.validto is null and
                        z.validto is null and
                        tvo.validto is null and
                        t.validto is null and
                        d.validto is null and d.fk5 = p.id and d.fk9 = o.id and /* prevadzka - objednavka */
                        d2.validto is null and d2.fk5 = p.id and d2.fk4 = z.id and /* prevadzka - zakaznik */
	                    d3.validto is null and d3.fk9 = o.id and d3.fk10 = tvo.id and /* objednavka - tovar_v_objednavke*/
                        d4.validto is null and d4.fk10 = tvo.id and d4.fk1 = t.id /* tovar_v_objednavke - tovar */
                    order by prevadzka
                "
            );
        }

        /// <summary>
        /// Builds two monthly aggregates keyed by year, month and item id. One sums ordered pieces
        /// through the dale links from objednavka to zakaznik, and the other sums spravene and
        /// odpad from plan_vyroby_pre_tovar. The left join keeps every month with orders and leaves
        /// spravene and odpad null where no plan rows exist. Months that have plans but no orders
        /// do not appear. Rows are sorted newest month first, then by item name.
        /// </summary>
        private DataTable Big_GetTableProductionSummary()
        { 
            return DB.GetDataTableFromSql(
            @"
					select 
						objednavky.*, plany.spravene, plany.odpad 
					from
					(
						select
							date_part('year', o.datum) as rok,
							date_part('month', o.datum) as mesiac,
							t.id tovar_id,
							t.nazov_tovaru,
							sum(tvo.pocet_ks) as objednane
						from
							objednavka o
							cross join dale d
							cross join tovar_v_objednavke tvo
							cross join dale d2
							cross join tovar t
							cross join dale d3
							cross join prevadzka p
							cross join dale d4
							cross join zakaznik z
						where true
							and o.validto is null
							and tvo.validto is null
							and t.validto is null
							and p.validto is null
							and z.validto is null
							and d.validto is null
							and d2.validto is null
							and d3.validto is null
							and d4.validto is null
							and o.datum is not null
							and d.fk9 = o.id
							and d.fk10 = tvo.id
							and d2.fk10 = d.fk10
							and d2.fk1 = t.id
							and d3.fk9 = o.id
							and d3.fk5 = p.id
							and d4.fk5 = p.id
							and d4.fk4 = z.id
						group by
							1, 2, 3
					) as objednavky

					left join 
					(
						select
							date_part('year', pv.den) as rok,
							date_part('month', pv.den) as mesiac,
							t.id tovar_id,
							t.nazov_tovaru,
							sum(pvpt.spravene) as spravene,
							sum(pvpt.odpad) as odpad
						from
							plan_vyroby pv
							cross join dale d
							cross join plan_vyroby_pre_tovar pvpt
							cross join dale d2
							cross join tovar t
						where true
							and pv.validto is null
							and pvpt.validto is null
							and t.validto is null
							and d.validto is null
							and d2.validto is null
							and d.fk11 = pv.id
							and d.fk14 = pvpt.id
							and d2.fk14 = pvpt.id
							and d2.fk1 = t.id
						group by
							1, 2, 3
					) as plany

					on objednavky.tovar_id = plany.tovar_id and objednavky.rok = plany.rok and objednavky.mesiac = plany.mesiac

					order by
						rok desc, mesiac desc, nazov_tovaru asc");
        }
    }
}
