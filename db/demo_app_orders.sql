-- Orders, bakery production, stock movements and offers (reports 400, 401, 500-508, 800-803, 1000, 1400;
-- FormMeta.ReportCatalog.cs InitReports): the tables, views and functions the reports read, made-up rows (two customers,
-- three shops, goods, orders of 04.03.2024 and 05.03.2024, stock receipts and issues) and the windows that
-- reach them (element ids 2300-2399 beside the fixed ids the reports read, menus 40-43, keys 40-49).
-- Menu "Pekáreň": window 2300 lists orders (2310: 501, 800), production plans (2320: 500, 502-506, 508) and
-- receipts / issues (2330: 507); menu "Sumáre objednávok": window 2340 (801-803); menu "Objednávky tovaru":
-- window 2350 lists the orders printed by 1400 (2352) and 1000 (2353); menu "Ponuky": window 2370 (400, 401).
CREATE TEMP TABLE orders_tables AS SELECT unnest(ARRAY['zakaznik', 'prevadzka', 'sposob_platby', 'tovar', 'data_kategoria_tovaru',
    'objednavka', 'tovar_v_objednavke', 'plan_vyroby', 'plan_vyroby_pre_tovar', 'data_surovina',
    'data_skladovy_pohyb', 'data_prijemka_vydajka', 'sumar_objednavok', 'data_objednavka',
    'data_tovar_v_objednavke', 'data_moja_firma', 'ponuka', 'polozka_ponuky', 'export_pohybov',
    'pneumatika', 'vyrobca', 'typ_pneumatiky', 'typ_duse', 'pohyb']) AS t;
DO $$
DECLARE t text;
BEGIN
    FOR t IN SELECT o.t FROM orders_tables o LOOP
        EXECUTE format('CREATE TABLE IF NOT EXISTS %I (id integer PRIMARY KEY, validfrom timestamp NOT NULL, '
            'lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES '
            'app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), '
            'isrecordclosed varchar(5), issystemrecord varchar(5))', t);
        EXECUTE format('CREATE SEQUENCE IF NOT EXISTS %I', t || '_id_seq');
    END LOOP;
END $$;

ALTER TABLE zakaznik ADD COLUMN IF NOT EXISTS zakaznik varchar(255), ADD COLUMN IF NOT EXISTS ulica varchar(255),
    ADD COLUMN IF NOT EXISTS psc varchar(10), ADD COLUMN IF NOT EXISTS mesto varchar(255),
    ADD COLUMN IF NOT EXISTS ico varchar(20), ADD COLUMN IF NOT EXISTS dic varchar(20), ADD COLUMN IF NOT EXISTS ic_dph varchar(20);
ALTER TABLE prevadzka ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS ulica varchar(255),
    ADD COLUMN IF NOT EXISTS kontaktna_osoba varchar(255), ADD COLUMN IF NOT EXISTS psc varchar(10),
    ADD COLUMN IF NOT EXISTS mesto varchar(255), ADD COLUMN IF NOT EXISTS telefon varchar(50);
ALTER TABLE sposob_platby ADD COLUMN IF NOT EXISTS sposob_platby varchar(255);
ALTER TABLE tovar ADD COLUMN IF NOT EXISTS skratka varchar(20), ADD COLUMN IF NOT EXISTS nazov_tovaru varchar(255),
    ADD COLUMN IF NOT EXISTS poradie integer;
ALTER TABLE data_kategoria_tovaru ADD COLUMN IF NOT EXISTS nazov varchar(255);
ALTER TABLE objednavka ADD COLUMN IF NOT EXISTS datum timestamp, ADD COLUMN IF NOT EXISTS objednavka_c varchar(50),
    ADD COLUMN IF NOT EXISTS externe_c varchar(50), ADD COLUMN IF NOT EXISTS zlava_v_ double precision;
ALTER TABLE tovar_v_objednavke ADD COLUMN IF NOT EXISTS cena double precision,
    ADD COLUMN IF NOT EXISTS cena_za_kus_s_dph double precision, ADD COLUMN IF NOT EXISTS pocet_ks double precision,
    ADD COLUMN IF NOT EXISTS datum timestamp;
ALTER TABLE plan_vyroby ADD COLUMN IF NOT EXISTS den timestamp;
ALTER TABLE plan_vyroby_pre_tovar ADD COLUMN IF NOT EXISTS spravene double precision, ADD COLUMN IF NOT EXISTS odpad double precision;
ALTER TABLE data_surovina ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS merna_jednotka varchar(20);
ALTER TABLE data_skladovy_pohyb ADD COLUMN IF NOT EXISTS mnozstvo_suroviny double precision, ADD COLUMN IF NOT EXISTS datum timestamp;
ALTER TABLE data_prijemka_vydajka ADD COLUMN IF NOT EXISTS typ varchar(255), ADD COLUMN IF NOT EXISTS datum timestamp,
    ADD COLUMN IF NOT EXISTS cislo varchar(50);
ALTER TABLE sumar_objednavok ADD COLUMN IF NOT EXISTS zakaznik_od timestamp, ADD COLUMN IF NOT EXISTS zakaznik_do timestamp,
    ADD COLUMN IF NOT EXISTS kategorie_od timestamp, ADD COLUMN IF NOT EXISTS kategorie_do timestamp,
    ADD COLUMN IF NOT EXISTS obdobie_od timestamp, ADD COLUMN IF NOT EXISTS obdobie_do timestamp;
ALTER TABLE data_objednavka ADD COLUMN IF NOT EXISTS cislo double precision, ADD COLUMN IF NOT EXISTS datum timestamp,
    ADD COLUMN IF NOT EXISTS odberatel varchar(255), ADD COLUMN IF NOT EXISTS meno varchar(255),
    ADD COLUMN IF NOT EXISTS priezvisko varchar(255), ADD COLUMN IF NOT EXISTS ulica varchar(255),
    ADD COLUMN IF NOT EXISTS mesto varchar(255), ADD COLUMN IF NOT EXISTS psc varchar(10), ADD COLUMN IF NOT EXISTS ico varchar(20),
    ADD COLUMN IF NOT EXISTS dic varchar(20), ADD COLUMN IF NOT EXISTS ic_dph varchar(20),
    ADD COLUMN IF NOT EXISTS uhradena_zaloha double precision, ADD COLUMN IF NOT EXISTS logo integer;
ALTER TABLE data_tovar_v_objednavke ADD COLUMN IF NOT EXISTS tovar varchar(255), ADD COLUMN IF NOT EXISTS mnozstvo double precision,
    ADD COLUMN IF NOT EXISTS cena double precision, ADD COLUMN IF NOT EXISTS celkova_cena double precision;
ALTER TABLE data_moja_firma ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS ulica varchar(255),
    ADD COLUMN IF NOT EXISTS obec varchar(255), ADD COLUMN IF NOT EXISTS psc varchar(10), ADD COLUMN IF NOT EXISTS ico varchar(20),
    ADD COLUMN IF NOT EXISTS dic varchar(20), ADD COLUMN IF NOT EXISTS icdph varchar(20), ADD COLUMN IF NOT EXISTS logo integer;
ALTER TABLE ponuka ADD COLUMN IF NOT EXISTS popis varchar(255);
ALTER TABLE polozka_ponuky ADD COLUMN IF NOT EXISTS variant integer, ADD COLUMN IF NOT EXISTS typ varchar(255),
    ADD COLUMN IF NOT EXISTS druh varchar(255), ADD COLUMN IF NOT EXISTS tovar varchar(255),
    ADD COLUMN IF NOT EXISTS cena_ponuka double precision, ADD COLUMN IF NOT EXISTS pocet double precision,
    ADD COLUMN IF NOT EXISTS koeficient double precision;
ALTER TABLE export_pohybov ADD COLUMN IF NOT EXISTS obdobie_od timestamp, ADD COLUMN IF NOT EXISTS obdobie_do timestamp;
ALTER TABLE pneumatika ADD COLUMN IF NOT EXISTS priemer varchar(20), ADD COLUMN IF NOT EXISTS rozmer varchar(20),
    ADD COLUMN IF NOT EXISTS dezen varchar(50), ADD COLUMN IF NOT EXISTS nosnostplatna varchar(20);
ALTER TABLE vyrobca ADD COLUMN IF NOT EXISTS nazov varchar(255);
ALTER TABLE typ_pneumatiky ADD COLUMN IF NOT EXISTS typ_pneumatiky varchar(255);
ALTER TABLE typ_duse ADD COLUMN IF NOT EXISTS typ varchar(255);
ALTER TABLE pohyb ADD COLUMN IF NOT EXISTS mnozstvo double precision, ADD COLUMN IF NOT EXISTS datum timestamp,
    ADD COLUMN IF NOT EXISTS vratene varchar(5);

-- dale: fk1 tovar / pneumatika, fk3 pohyb, fk4 zakaznik / pneumatika, fk5 prevadzka / data_tovar_v_objednavke,
-- fk6 data_objednavka, fk9 objednavka, fk10 tovar_v_objednavke / typ_pneumatiky, fk11 plan_vyroby,
-- fk14 plan_vyroby_pre_tovar, fk18 vyrobca, fk20 sposob_platby / typ_duse, fk25 data_surovina,
-- fk26 data_kategoria_tovaru, fk29 data_skladovy_pohyb, fk32 data_prijemka_vydajka, fk42 sumar_objednavok,
-- fk43 ponuka, fk44 polozka_ponuky; the link columns the demo's windows hold point at more than one table here
ALTER TABLE dale DROP CONSTRAINT IF EXISTS dale_fk1_fkey, DROP CONSTRAINT IF EXISTS dale_fk10_fkey,
    DROP CONSTRAINT IF EXISTS dale_fk20_fkey;
ALTER TABLE dale ADD COLUMN IF NOT EXISTS fk1 integer, ADD COLUMN IF NOT EXISTS fk3 integer, ADD COLUMN IF NOT EXISTS fk4 integer,
    ADD COLUMN IF NOT EXISTS fk5 integer, ADD COLUMN IF NOT EXISTS fk6 integer, ADD COLUMN IF NOT EXISTS fk9 integer,
    ADD COLUMN IF NOT EXISTS fk10 integer, ADD COLUMN IF NOT EXISTS fk11 integer, ADD COLUMN IF NOT EXISTS fk14 integer,
    ADD COLUMN IF NOT EXISTS fk18 integer, ADD COLUMN IF NOT EXISTS fk20 integer, ADD COLUMN IF NOT EXISTS fk25 integer,
    ADD COLUMN IF NOT EXISTS fk26 integer, ADD COLUMN IF NOT EXISTS fk29 integer, ADD COLUMN IF NOT EXISTS fk32 integer,
    ADD COLUMN IF NOT EXISTS fk42 integer, ADD COLUMN IF NOT EXISTS fk43 integer, ADD COLUMN IF NOT EXISTS fk44 integer;

-- pieces of each goods ordered on a day (the plan's column "objednané / predané")
CREATE OR REPLACE VIEW plan_vyroby_grid_optim_predane AS
SELECT d2.fk1 AS t_id, date(o.datum)::timestamp AS pv_den, sum(tvo.pocet_ks) AS objednane_predane
  FROM objednavka o
  JOIN dale d ON d.fk9 = o.id AND d.fk10 IS NOT NULL AND d.validto IS NULL
  JOIN tovar_v_objednavke tvo ON tvo.id = d.fk10 AND tvo.validto IS NULL
  JOIN dale d2 ON d2.fk10 = tvo.id AND d2.fk1 IS NOT NULL AND d2.validto IS NULL
 WHERE o.validto IS NULL
 GROUP BY 1, 2;

-- what is left of a day's production on the next day: made less waste less ordered
CREATE OR REPLACE VIEW plan_vyroby_zostatok_zo_vcera_prepocet AS
SELECT d2.fk1 AS tovar_id, date(pv.den + interval '1 day')::timestamp AS den,
       sum(coalesce(pvpt.spravene, 0) - coalesce(pvpt.odpad, 0))
       - coalesce((SELECT sum(g.objednane_predane) FROM plan_vyroby_grid_optim_predane g
                    WHERE g.t_id = d2.fk1 AND g.pv_den = date(pv.den)), 0) AS zostatok_zo_vcera
  FROM plan_vyroby pv
  JOIN dale d ON d.fk11 = pv.id AND d.fk14 IS NOT NULL AND d.validto IS NULL
  JOIN plan_vyroby_pre_tovar pvpt ON pvpt.id = d.fk14 AND pvpt.validto IS NULL
  JOIN dale d2 ON d2.fk14 = pvpt.id AND d2.fk1 IS NOT NULL AND d2.validto IS NULL
 WHERE pv.validto IS NULL
 GROUP BY d2.fk1, pv.den;

-- the next delivery note's external number: year / count of the numbered orders + 1
CREATE OR REPLACE FUNCTION f_objednavka_get_externe_cislo() RETURNS text LANGUAGE sql AS $f$
    SELECT to_char(now(), 'YYYY') || '/' || lpad((count(externe_c) + 1)::text, 4, '0')
      FROM objednavka WHERE validto IS NULL AND coalesce(externe_c, '') <> ''
$f$;

-- the lines of an offer (dale: fk43 offer, fk44 line)
CREATE OR REPLACE FUNCTION ponuka_sumar(ponuka_id integer)
RETURNS TABLE (r_variant integer, r_typ varchar, r_druh varchar, r_tovar varchar, r_cena_ponuka double precision,
               r_pocet double precision, r_koeficient double precision) LANGUAGE sql AS $f$
    SELECT p.variant, p.typ, p.druh, p.tovar, p.cena_ponuka, p.pocet, p.koeficient
      FROM polozka_ponuky p JOIN dale d ON d.fk44 = p.id AND d.fk43 = ponuka_id AND d.validto IS NULL
     WHERE p.validto IS NULL
     ORDER BY p.id
$f$;

INSERT INTO zakaznik (id, validfrom, lastchange, zakaznik, ulica, psc, mesto, ico, dic, ic_dph) VALUES
    (2301, now(), now(), 'Hotel Tatra a.s.', 'Horská 5', '05801', 'Poprad', '11111111', '2020111111', 'SK2020111111'),
    (2302, now(), now(), 'Kaviareň Mlyn s.r.o.', 'Mlynská 2', '04001', 'Košice', '22222222', '2020222222', 'SK2020222222');
INSERT INTO prevadzka (id, validfrom, lastchange, nazov, ulica, kontaktna_osoba, psc, mesto, telefon) VALUES
    (2311, now(), now(), 'Tatra reštaurácia', 'Horská 5', 'Eva Nová', '05801', 'Poprad', '0901 111 111'),
    (2312, now(), now(), 'Tatra bar', 'Horská 7', 'Ján Malý', '05801', 'Poprad', '0901 111 112'),
    (2313, now(), now(), 'Mlyn', 'Mlynská 2', 'Oto Veľký', '04001', 'Košice', '0902 222 222');
INSERT INTO sposob_platby (id, validfrom, lastchange, sposob_platby) VALUES
    (2321, now(), now(), 'Faktúra'), (2322, now(), now(), 'Hotovosť');
INSERT INTO tovar (id, validfrom, lastchange, skratka, nazov_tovaru, poradie) VALUES
    (2331, now(), now(), 'CHL', 'Chlieb', 1), (2332, now(), now(), 'ROZ', 'Rožok', 2), (2333, now(), now(), 'KOL', 'Koláč', 3);
INSERT INTO data_kategoria_tovaru (id, validfrom, lastchange, nazov) VALUES
    (2341, now(), now(), 'Pečivo'), (2342, now(), now(), 'Sladké'), (2343, now(), now(), 'Cukrovinky');
INSERT INTO objednavka (id, validfrom, lastchange, datum, objednavka_c, externe_c, zlava_v_) VALUES
    (2351, now(), now(), '2024-03-04 06:00', 'OBJ-2351', NULL, NULL),
    (2352, now(), now(), '2024-03-04 07:00', 'OBJ-2352', '2024/0001', NULL),
    (2353, now(), now(), '2024-03-05 06:00', 'OBJ-2353', NULL, 10),
    (2354, now(), now(), '2024-03-05 07:00', 'OBJ-2354', NULL, NULL);
INSERT INTO tovar_v_objednavke (id, validfrom, lastchange, cena, cena_za_kus_s_dph, pocet_ks, datum) VALUES
    (2361, now(), now(), 1.5, 1.8, 10, '2024-03-04'), (2362, now(), now(), 0.25, 0.3, 40, '2024-03-04'),
    (2363, now(), now(), 1.5, 1.8, 4, '2024-03-04'), (2364, now(), now(), 0.75, 0.9, 20, '2024-03-04'),
    (2365, now(), now(), 0.25, 0.3, 100, '2024-03-05'), (2366, now(), now(), 0.75, 0.9, 10, '2024-03-05'),
    (2367, now(), now(), 1.5, 1.8, 6, '2024-03-05');
INSERT INTO plan_vyroby (id, validfrom, lastchange, den) VALUES (2371, now(), now(), '2024-03-04'), (2372, now(), now(), '2024-03-05');
INSERT INTO plan_vyroby_pre_tovar (id, validfrom, lastchange, spravene, odpad) VALUES
    (2373, now(), now(), 16, 1), (2374, now(), now(), 50, 2), (2375, now(), now(), 20, 0), (2376, now(), now(), 8, 0);
INSERT INTO data_surovina (id, validfrom, lastchange, nazov, merna_jednotka) VALUES
    (2381, now(), now(), 'Múka', 'kg'), (2382, now(), now(), 'Cukor', 'kg'), (2383, now(), now(), 'Droždie', 'kg');
INSERT INTO data_prijemka_vydajka (id, validfrom, lastchange, typ, datum, cislo) VALUES
    (2384, now(), now(), 'Príjemka', '2024-03-04', 'P-1'), (2385, now(), now(), 'Výdajka', '2024-03-05', 'V-1');
INSERT INTO data_skladovy_pohyb (id, validfrom, lastchange, mnozstvo_suroviny, datum) VALUES
    (2386, now(), now(), 50, '2024-03-04'), (2387, now(), now(), 10, '2024-03-04'),
    (2388, now(), now(), -12.5, '2024-03-05'), (2389, now(), now(), -2, '2024-03-05'), (2390, now(), now(), -3.5, '2024-03-05');
INSERT INTO dale (fk4, fk5) VALUES (2301, 2311), (2301, 2312), (2302, 2313);
INSERT INTO dale (fk4, fk20) VALUES (2301, 2321), (2302, 2322);
INSERT INTO dale (fk1, fk26) VALUES (2331, 2341), (2332, 2341), (2333, 2342);
INSERT INTO dale (fk5, fk9) VALUES (2311, 2351), (2313, 2352), (2312, 2353), (2313, 2354);
INSERT INTO dale (fk9, fk10) VALUES (2351, 2361), (2351, 2362), (2352, 2363), (2352, 2364), (2353, 2365), (2353, 2366), (2354, 2367);
INSERT INTO dale (fk10, fk1) VALUES (2361, 2331), (2362, 2332), (2363, 2331), (2364, 2333), (2365, 2332), (2366, 2333), (2367, 2331);
INSERT INTO dale (fk11, fk14) VALUES (2371, 2373), (2371, 2374), (2371, 2375), (2372, 2376);
INSERT INTO dale (fk14, fk1) VALUES (2373, 2331), (2374, 2332), (2375, 2333), (2376, 2331);
INSERT INTO dale (fk11, fk32) VALUES (2371, 2384), (2372, 2385);
INSERT INTO dale (fk32, fk29) VALUES (2384, 2386), (2384, 2387), (2385, 2388), (2385, 2389), (2385, 2390);
INSERT INTO dale (fk29, fk25) VALUES (2386, 2381), (2387, 2382), (2388, 2381), (2389, 2382), (2390, 2381);

-- a saved choice of the summaries' window: Hotel Tatra in March, Mlyn paying in cash
INSERT INTO sumar_objednavok (id, validfrom, lastchange, zakaznik_od, zakaznik_do, kategorie_od, kategorie_do, obdobie_od, obdobie_do)
VALUES (2301, now(), now(), '2024-03-01', '2024-03-31', '2024-03-04', '2024-03-05', '2024-03-01', '2024-03-31');
INSERT INTO dale (fk42, fk4) VALUES (2301, 2301);
INSERT INTO dale (fk42, fk5) VALUES (2301, 2313);
INSERT INTO dale (fk42, fk20) VALUES (2301, 2322);

-- the printed orders (1000, 1400) with their logo (a blank placeholder)
INSERT INTO data_objednavka (id, validfrom, lastchange, cislo, datum, odberatel, meno, priezvisko, ulica, mesto, psc, ico, dic, ic_dph, uhradena_zaloha, logo) VALUES
    (2301, now(), now(), 15, '2024-03-04', 'Hotel Tatra a.s.', 'Eva', 'Nová', 'Horská 5', 'Poprad', '05801', '11111111', '2020111111', 'SK2020111111', 1500, 2300),
    (2302, now(), now(), 16, '2024-03-05', 'Kaviareň Mlyn s.r.o.', 'Oto', 'Veľký', 'Mlynská 2', 'Košice', '', '22222222', '2020222222', 'SK2020222222', 0, 2300);
INSERT INTO data_tovar_v_objednavke (id, validfrom, lastchange, tovar, mnozstvo, cena, celkova_cena) VALUES
    (2301, now(), now(), 'Chlieb', 10, 1.8, 18), (2302, now(), now(), 'Rožok', 40, 0.3, 12),
    (2303, now(), now(), 'Koláč', 20, 0.9, 18), (2304, now(), now(), 'Torta', 1, NULL, NULL);
INSERT INTO dale (fk6, fk5) VALUES (2301, 2301), (2301, 2302), (2302, 2303), (2302, 2304);
INSERT INTO meta_file (fileid, filename, content) VALUES
    (2300, 'logo.png', decode('iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAD0lEQVR4nGP4jwMwDC0JALoev0Ewkwr8AAAAAElFTkSuQmCC', 'base64'));
-- 1400 prints the first company row, the firm id 1 of demo_app_complaints.sql: its town and IČ DPH as 1400 reads them
UPDATE data_moja_firma SET obec = mesto, icdph = 'SK' || dic WHERE id = 1;

-- offers (401) and tyres moved in March 2024 (400)
INSERT INTO ponuka (id, validfrom, lastchange, popis) VALUES (2301, now(), now(), 'Hotel Tatra'), (2302, now(), now(), 'Mlyn');
INSERT INTO polozka_ponuky (id, validfrom, lastchange, variant, typ, druh, tovar, cena_ponuka, pocet, koeficient) VALUES
    (2301, now(), now(), 1, 'Pečivo', 'Chlieb', 'Chlieb 1 kg', 1.5, 10, 1.2),
    (2302, now(), now(), 1, 'Pečivo', 'Rožok', 'Rožok', 0.25, 100, 1.2),
    (2303, now(), now(), 2, 'Sladké', 'Koláč', 'Koláč', 0.75, 30, 2),
    (2304, now(), now(), 1, 'Pečivo', 'Chlieb', 'Chlieb 1 kg', 1.5, 4, 1);
INSERT INTO dale (fk43, fk44) VALUES (2301, 2301), (2301, 2302), (2301, 2303), (2302, 2304);
INSERT INTO export_pohybov (id, validfrom, lastchange, obdobie_od, obdobie_do) VALUES (2301, now(), now(), '2024-03-01', '2024-03-31');
INSERT INTO pneumatika (id, validfrom, lastchange, priemer, rozmer, dezen, nosnostplatna) VALUES
    (2301, now(), now(), '16', '205/55', 'Alpin', '91'), (2302, now(), now(), '15', '195/65', 'Energy', '91');
INSERT INTO vyrobca (id, validfrom, lastchange, nazov) VALUES (2301, now(), now(), 'Pneu Alfa'), (2302, now(), now(), 'Pneu Beta');
INSERT INTO typ_pneumatiky (id, validfrom, lastchange, typ_pneumatiky) VALUES (2301, now(), now(), 'zimná'), (2302, now(), now(), 'letná');
INSERT INTO typ_duse (id, validfrom, lastchange, typ) VALUES (2301, now(), now(), 'bezdušová');
INSERT INTO pohyb (id, validfrom, lastchange, mnozstvo, datum, vratene) VALUES
    (2301, now(), now(), 8, '2024-03-02', 'False'), (2302, now(), now(), -3, '2024-03-10', 'False'),
    (2303, now(), now(), 2, '2024-03-12', 'True'), (2304, now(), now(), 4, '2024-02-20', 'False'),
    (2305, now(), now(), -1, '2024-03-15', 'False');
INSERT INTO dale (fk1, fk18) VALUES (2301, 2301), (2302, 2302);
INSERT INTO dale (fk4, fk10) VALUES (2301, 2301), (2302, 2302);
INSERT INTO dale (fk1, fk20) VALUES (2301, 2301);
INSERT INTO dale (fk4, fk3) VALUES (2301, 2301), (2301, 2302), (2301, 2303), (2302, 2304), (2302, 2305);

DO $$
DECLARE t text;
BEGIN
    FOR t IN SELECT o.t FROM orders_tables o LOOP
        EXECUTE format('SELECT setval(%L, coalesce((SELECT max(id) FROM %I), 1))', t || '_id_seq', t);
    END LOOP;
END $$;
DROP TABLE orders_tables;
SELECT setval('meta_file_fileid_seq', (SELECT max(fileid) FROM meta_file));

-- the windows
INSERT INTO meta_element (elementid, elementname) VALUES
    (2300, 'Pekaren'), (2301, 'ObjednavkyGrid'), (2302, 'PlanyGrid'), (2303, 'PrijemkyGrid'),
    (2304, 'ColObjednavka'), (2305, 'ColPlanDen'), (2306, 'ColPrijemka'),
    (2310, 'Objednavka'), (2311, 'ObjednavkaCislo'), (2312, 'ObjednavkaDatum'), (344, 'ObjednavkaExterneCislo'),
    (2320, 'PlanVyroby'), (99, 'PlanDen'), (484, 'PlanRok'), (485, 'PlanMesiac'),
    (2330, 'PrijemkaVydajka'), (419, 'PrijemkaTyp'), (415, 'PrijemkaDatum'), (509, 'PrijemkaCislo'),
    (2340, 'SumareObjednavok'), (378, 'SumarZakaznik'), (391, 'SumarZakaznikOd'), (392, 'SumarZakaznikDo'),
    (373, 'SumarKategorieOd'), (374, 'SumarKategorieDo'), (406, 'SumarPrevadzka'), (418, 'SumarSposobPlatby'),
    (420, 'SumarObdobieOd'), (421, 'SumarObdobieDo'),
    (2341, 'Zakaznik'), (2342, 'Prevadzka'), (2343, 'SposobPlatby'), (2344, 'ZakaznikNazov'), (2345, 'PrevadzkaNazov'),
    (2346, 'SposobPlatbyNazov'), (2347, 'ColZakaznik'), (2348, 'ColPrevadzka'), (2349, 'ColSposobPlatby'),
    (2350, 'ObjednavkyTovaru'), (2351, 'ObjednavkyTovaruGrid'), (2352, 'ObjednavkaTovaru'), (2353, 'ObjednavkaTovaruEltaTro'),
    (2354, 'ColOdberatel'), (2355, 'ObjednavkyTovaruEltaTroGrid'), (2356, 'ColOdberatelEltaTro'),
    (65001, 'ObjCislo'), (65002, 'ObjDatum'), (65003, 'ObjOdberatel'), (65004, 'ObjMeno'), (65005, 'ObjPriezvisko'),
    (65006, 'ObjUlica'), (65007, 'ObjMesto'), (65008, 'ObjPsc'), (65009, 'ObjIco'), (65010, 'ObjDic'), (65011, 'ObjIcDph'),
    (65012, 'ObjZaloha'),
    (67001, 'EtCislo'), (67002, 'EtZaloha'), (67003, 'EtLogo'), (67004, 'EtDatum'), (67005, 'EtOdberatel'), (67006, 'EtDic'),
    (67007, 'EtIcDph'), (67008, 'EtIco'), (67009, 'EtMeno'), (67010, 'EtMesto'), (67011, 'EtPsc'), (67012, 'EtPriezvisko'),
    (67013, 'EtUlica'),
    (2370, 'Ponuky'), (2371, 'PonukyGrid'), (2372, 'Ponuka'), (2373, 'PonukaPopis'), (2374, 'ColPonuka');
SELECT setval('meta_element_elementid_seq', (SELECT max(elementid) FROM meta_element));

WITH v AS (
    SELECT w.id AS elementfk, p.*, nextval('meta_property_propertyid_seq')::integer AS id
      FROM (VALUES (2300, NULL, NULL, NULL, 'Pekáreň', '760, 560'),
                   (2310, 'objednavka', '9', '501;800', 'Objednávka', '440, 240'),
                   (2320, 'plan_vyroby', '11', '500;502;503;504;505;506;508', 'Plán výroby', '440, 240'),
                   (2330, 'data_prijemka_vydajka', '32', '507', 'Príjemka / výdajka', '440, 240'),
                   (2340, 'sumar_objednavok', '42', '801;802;803', 'Sumáre objednávok', '640, 420'),
                   (2341, 'zakaznik', '4', NULL, 'Zákazník', '440, 140'),
                   (2342, 'prevadzka', '5', NULL, 'Prevádzka', '440, 140'),
                   (2343, 'sposob_platby', '20', NULL, 'Spôsob platby', '440, 140'),
                   (2350, NULL, NULL, NULL, 'Objednávky tovaru', '640, 420'),
                   (2352, 'data_objednavka', '6', '1400', 'Objednávka tovaru', '640, 380'),
                   (2353, 'data_objednavka', '6', '1000', 'Objednávka tovaru (EltaTro)', '640, 380'),
                   (2370, NULL, NULL, NULL, 'Ponuky', '440, 300'),
                   (2372, 'ponuka', '43', '400;401', 'Ponuka', '440, 140')) w (id, data, masterkey, reports, caption, size),
           LATERAL (VALUES ('ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'), ('ElementData', w.data, 'True'),
                           ('MasterKeyFk', w.masterkey, 'True'), ('Reports', w.reports, 'False'),
                           ('Text', w.caption, 'False'), ('Size', w.size, 'False')) p (propertyname, propertyvalue, ismetaproperty)
     WHERE p.propertyvalue IS NOT NULL
    UNION ALL
    SELECT g.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (2301, 'Objednávky', 'Top', '180'), (2302, 'Plány výroby', 'Top', '160'), (2303, 'Príjemky a výdajky', 'Fill', NULL),
                   (2351, 'Objednávky (1400)', 'Top', '180'), (2355, 'Objednávky (1000)', 'Fill', NULL),
                   (2371, 'Ponuky', 'Fill', NULL)) g (id, caption, dock, height),
           LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
                           ('DisplayData', 'All', 'True'), ('Caption', g.caption, 'False'), ('Dock', g.dock, 'False'),
                           ('Height', g.height, 'False')) p (propertyname, propertyvalue, ismetaproperty)
     WHERE p.propertyvalue IS NOT NULL
    UNION ALL
    SELECT f.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (2311, 'objednavka_c', 'Text', 'Číslo', 'TextBox', 10, 10), (2312, 'datum', 'Value', 'Dátum', 'DateTimePicker', 10, 60),
                   (344, 'externe_c', 'Text', 'Externé číslo', 'TextBox', 10, 110),
                   (99, 'den', 'Value', 'Deň', 'DateTimePicker', 10, 10), (484, NULL, 'Value', 'Rok (508)', 'NumberBox', 10, 60),
                   (485, NULL, 'SelectedValue', 'Mesiac (508)', 'Enumerator', 10, 110),
                   (419, 'typ', 'SelectedValue', 'Typ', 'Enumerator', 10, 10), (415, 'datum', 'Value', 'Dátum', 'DateTimePicker', 10, 60),
                   (509, 'cislo', 'Text', 'Číslo', 'TextBox', 10, 110),
                   (391, 'zakaznik_od', 'Value', 'Od (801)', 'DateTimePicker', 10, 60), (392, 'zakaznik_do', 'Value', 'Do (801)', 'DateTimePicker', 220, 60),
                   (373, 'kategorie_od', 'Value', 'Od (802)', 'DateTimePicker', 10, 110), (374, 'kategorie_do', 'Value', 'Do (802)', 'DateTimePicker', 220, 110),
                   (420, 'obdobie_od', 'Value', 'Od (803)', 'DateTimePicker', 10, 260), (421, 'obdobie_do', 'Value', 'Do (803)', 'DateTimePicker', 220, 260),
                   (2344, 'zakaznik', 'Text', 'Zákazník', 'TextBox', 10, 10), (2345, 'nazov', 'Text', 'Prevádzka', 'TextBox', 10, 10),
                   (2346, 'sposob_platby', 'Text', 'Spôsob platby', 'TextBox', 10, 10),
                   (2373, 'popis', 'Text', 'Popis', 'TextBox', 10, 10)
            -- the fields of the order printed by 1400 (MyConstants.Element) and by 1000 (ControlEnum)
            UNION ALL SELECT i.id, o.data, o.prop, o.caption, o.type, o.x, o.y
              FROM (VALUES (65001, 67001, 'cislo', 'Value', 'Číslo objednávky', 'NumberBox', 10, 10), (65002, 67004, 'datum', 'Value', 'Dátum', 'DateTimePicker', 320, 10),
                   (65003, 67005, 'odberatel', 'Text', 'Odberateľ', 'TextBox', 10, 60), (65004, 67009, 'meno', 'Text', 'Meno', 'TextBox', 10, 110),
                   (65005, 67012, 'priezvisko', 'Text', 'Priezvisko', 'TextBox', 320, 110), (65006, 67013, 'ulica', 'Text', 'Ulica', 'TextBox', 10, 160),
                   (65007, 67010, 'mesto', 'Text', 'Mesto', 'TextBox', 320, 160), (65008, 67011, 'psc', 'Text', 'PSČ', 'TextBox', 10, 210),
                   (65009, 67008, 'ico', 'Text', 'IČO', 'TextBox', 320, 210), (65010, 67006, 'dic', 'Text', 'DIČ', 'TextBox', 10, 260),
                   (65011, 67007, 'ic_dph', 'Text', 'IČ DPH', 'TextBox', 320, 260), (65012, 67002, 'uhradena_zaloha', 'Value', 'Uhradená záloha', 'CurrencyBox', 320, 60)) o (id1400, id1000, data, prop, caption, type, x, y),
                   LATERAL (VALUES (o.id1400), (o.id1000)) i (id)) f (id, data, prop, caption, type, x, y),
           LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.Meta' || f.type || 'WithLabel', 'True'),
                           ('ElementData', f.data, 'True'), ('DataProperty', CASE WHEN f.data IS NOT NULL THEN f.prop END, 'True'),
                           ('Caption', f.caption, 'False'), ('Location', f.x || ', ' || f.y, 'False'),
                           ('Width', CASE WHEN f.type = 'TextBox' AND f.x = 10 AND f.id < 65001 THEN '400' ELSE '200' END, 'False'),
                           ('Data', CASE f.id WHEN 419 THEN 'Príjemka,Príjemka;Výdajka,Výdajka'
                                              WHEN 485 THEN '1,1;2,2;3,3;4,4;5,5;6,6;7,7;8,8;9,9;10,10;11,11;12,12' END, 'False'))
                   p (propertyname, propertyvalue, ismetaproperty)
     WHERE p.propertyvalue IS NOT NULL
    UNION ALL
    SELECT c.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (378, 'zakaznik', 'Zákazník (801)', 10), (406, 'nazov', 'Prevádzka (803)', 160),
                   (418, 'sposob_platby', 'Spôsob platby (803)', 210)) c (id, col, caption, y),
           LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedComboBoxWithLabel', 'True'),
                           ('ElementData', 'coalesce($srctab.' || c.col || '||'''','''')', 'True'),
                           ('DataProperty', 'SelectedValue', 'True'), ('DisplayData', 'All', 'True'), ('RefTabDale', 'dale', 'True'),
                           ('Caption', c.caption, 'False'), ('Location', '10, ' || c.y, 'False'), ('Width', '400', 'False'))
                   p (propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT c.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (2304, 'Text', 'Objednávka'), (2305, 'Date', 'Deň'), (2306, 'Text', 'Číslo'), (2347, 'Text', 'Zákazník'),
                   (2348, 'Text', 'Prevádzka'), (2349, 'Text', 'Spôsob platby'), (2354, 'Text', 'Odberateľ'),
                   (2356, 'Text', 'Odberateľ'), (2374, 'Text', 'Popis')) c (id, type, caption),
           LATERAL (VALUES ('ElementType', '$app\Components.dll@nsComponents.AdvancedGrid' || c.type || 'Column', 'True'),
                           ('DataDefault', 'c' || c.id, 'True'), ('Caption', c.caption, 'False'),
                           ('VisibleIndex', '100', 'False')) p (propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT 67003, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaPictureFileBox', 'True'),
                   ('ElementData', 'logo', 'True'), ('DataProperty', 'FileId', 'True'),
                   ('Location', '10, 310', 'False'), ('Size', '100, 40', 'False')) p (propertyname, propertyvalue, ismetaproperty)),
ins AS (
    INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
    SELECT id, propertyname, propertyvalue, ismetaproperty FROM v)
INSERT INTO mele_element_property (elementfk, propertyfk) SELECT elementfk, id FROM v;

INSERT INTO mele_elements (elementfk, parentelementfk) VALUES
    (2301, 2300), (2302, 2300), (2303, 2300), (2310, 2301), (2320, 2302), (2330, 2303),
    (2304, 2301), (2305, 2302), (2306, 2303), (2311, 2304), (99, 2305), (509, 2306),
    (2311, 2310), (2312, 2310), (344, 2310), (99, 2320), (484, 2320), (485, 2320), (419, 2330), (415, 2330), (509, 2330),
    (378, 2340), (391, 2340), (392, 2340), (373, 2340), (374, 2340), (406, 2340), (418, 2340), (420, 2340), (421, 2340),
    (2341, 378), (2342, 406), (2343, 418), (2347, 378), (2348, 406), (2349, 418), (2344, 2347), (2345, 2348), (2346, 2349),
    (2344, 2341), (2345, 2342), (2346, 2343),
    (2351, 2350), (2355, 2350), (2352, 2351), (2353, 2355), (2354, 2351), (2356, 2355), (65003, 2354), (67005, 2356),
    (65001, 2352), (65002, 2352), (65003, 2352), (65004, 2352), (65005, 2352), (65006, 2352), (65007, 2352), (65008, 2352),
    (65009, 2352), (65010, 2352), (65011, 2352), (65012, 2352),
    (67001, 2353), (67002, 2353), (67003, 2353), (67004, 2353), (67005, 2353), (67006, 2353), (67007, 2353), (67008, 2353),
    (67009, 2353), (67010, 2353), (67011, 2353), (67012, 2353), (67013, 2353),
    (2371, 2370), (2372, 2371), (2374, 2371), (2373, 2374), (2373, 2372);

INSERT INTO meta_key (keyid, keyvalue) VALUES (4, 'FK4'), (5, 'FK5'), (6, 'FK6'), (9, 'FK9'), (11, 'FK11'), (20, 'FK20'),
    (32, 'FK32'), (42, 'FK42'), (43, 'FK43') ON CONFLICT (keyid) DO NOTHING;
SELECT setval('meta_key_keyid_seq', (SELECT max(keyid) FROM meta_key));
INSERT INTO meta_egk_info (egkinfoid, egkname) VALUES (40, 'Sumár - zákazník'), (41, 'Sumár - prevádzka'), (42, 'Sumár - spôsob platby');
SELECT setval('meta_egk_info_egkinfoid_seq', (SELECT max(egkinfoid) FROM meta_egk_info));
INSERT INTO mele_elem_group_keys (elementfk, sourcekeyfk, destkeyfk, egkinfofk, egktypefk)
SELECT k.element, 42, k.dest, k.info, egktypeid FROM meta_egk_type, (VALUES (378, 4, 40), (406, 5, 41), (418, 20, 42)) k (element, dest, info)
 WHERE egktypename = 'STANDARD';

INSERT INTO meta_menu (menuid, menutext) VALUES (40, 'Pekáreň'), (41, 'Sumáre objednávok'), (42, 'Objednávky tovaru'), (43, 'Ponuky');
SELECT setval('meta_menu_menuid_seq', (SELECT max(menuid) FROM meta_menu));
INSERT INTO mele_element_menu (menufk, elementfk) VALUES (40, 2300), (41, 2340), (42, 2350), (43, 2370);

SELECT compile_metadata();
