-- Work orders, sales, profit and stock value (reports 600, 603-608: FormMeta.CaldeRexReports.cs, FormMeta.CalrenixAutoSales.cs,
-- FormMeta_Calrenix.cs, FormMeta.CaldeRexSalesMap.cs, FormMeta.CaldeRex.cs, nsStockReportServices): window 2400
-- "Workshop reports" (menu "Workshop") on its own one-row table holds the fields the reports read (272,
-- 661, 1084, 702-705, 910-913, 942, 943, 945, 1108-1111); the work orders, their items and the stock
-- receipts and issues are linked through dale as the code's queries join them: fk8 material_a_praca,
-- fk9 komplet, fk13 zakazkovy_list, fk15 polozka_dokladu, fk17 kategoria_materialu, fk20
-- typ_zakazkoveho_listu. 606 is offered to root users 10 and 11 only: user 10 (root@example.com / demo).

CREATE TABLE IF NOT EXISTS typ_zakazkoveho_listu (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
ALTER TABLE typ_zakazkoveho_listu ADD COLUMN IF NOT EXISTS nazov varchar(255);
CREATE SEQUENCE IF NOT EXISTS typ_zakazkoveho_listu_id_seq;

CREATE TABLE IF NOT EXISTS zakazkovy_list (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
ALTER TABLE zakazkovy_list ADD COLUMN IF NOT EXISTS cislo varchar(255), ADD COLUMN IF NOT EXISTS datum_prijatia timestamp,
    ADD COLUMN IF NOT EXISTS zlava_na_material_v_ double precision, ADD COLUMN IF NOT EXISTS dph double precision,
    ADD COLUMN IF NOT EXISTS odberatel varchar(255), ADD COLUMN IF NOT EXISTS typ_odberatela varchar(255),
    ADD COLUMN IF NOT EXISTS predmet varchar(255), ADD COLUMN IF NOT EXISTS vodic varchar(255),
    ADD COLUMN IF NOT EXISTS telefon varchar(255), ADD COLUMN IF NOT EXISTS email varchar(255),
    ADD COLUMN IF NOT EXISTS vyrobca varchar(255), ADD COLUMN IF NOT EXISTS znacka varchar(255),
    ADD COLUMN IF NOT EXISTS model varchar(255), ADD COLUMN IF NOT EXISTS ecv varchar(255),
    ADD COLUMN IF NOT EXISTS vin varchar(255), ADD COLUMN IF NOT EXISTS motor varchar(255),
    ADD COLUMN IF NOT EXISTS palivo varchar(255), ADD COLUMN IF NOT EXISTS pohon varchar(255),
    ADD COLUMN IF NOT EXISTS datum_vyroby timestamp, ADD COLUMN IF NOT EXISTS km double precision,
    ADD COLUMN IF NOT EXISTS zmluvny_technik varchar(255), ADD COLUMN IF NOT EXISTS oprava_ukon varchar(255),
    ADD COLUMN IF NOT EXISTS popis_opravy varchar(255), ADD COLUMN IF NOT EXISTS cislo_k_vypisu varchar(255),
    ADD COLUMN IF NOT EXISTS datum_hotovo timestamp, ADD COLUMN IF NOT EXISTS datum_preberania timestamp,
    ADD COLUMN IF NOT EXISTS datum_prevzatia timestamp, ADD COLUMN IF NOT EXISTS datum_storna timestamp;
CREATE SEQUENCE IF NOT EXISTS zakazkovy_list_id_seq;

CREATE TABLE IF NOT EXISTS material_a_praca (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
ALTER TABLE material_a_praca ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS praca varchar(5),
    ADD COLUMN IF NOT EXISTS merna_jednotka varchar(255), ADD COLUMN IF NOT EXISTS katalogove_cislo varchar(255),
    ADD COLUMN IF NOT EXISTS sklad varchar(255);
CREATE SEQUENCE IF NOT EXISTS material_a_praca_id_seq;

CREATE TABLE IF NOT EXISTS polozka_dokladu (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
ALTER TABLE polozka_dokladu ADD COLUMN IF NOT EXISTS typ_sklad_pohybu varchar(255), ADD COLUMN IF NOT EXISTS nazov_polozky varchar(255),
    ADD COLUMN IF NOT EXISTS mnozstvo double precision, ADD COLUMN IF NOT EXISTS nakupna_cena_bez_dph double precision,
    ADD COLUMN IF NOT EXISTS zaklad_bez_dph double precision, ADD COLUMN IF NOT EXISTS priplatok_bez_dph double precision,
    ADD COLUMN IF NOT EXISTS zaklad_s_dph double precision, ADD COLUMN IF NOT EXISTS priplatok_s_dph double precision,
    ADD COLUMN IF NOT EXISTS nevyberat_sklad_kartu varchar(5), ADD COLUMN IF NOT EXISTS zaratat_do_kompletu varchar(5);
CREATE SEQUENCE IF NOT EXISTS polozka_dokladu_id_seq;

CREATE TABLE IF NOT EXISTS komplet (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
ALTER TABLE komplet ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS s_pevne_urcenou_cenou_kompletu varchar(5);
CREATE SEQUENCE IF NOT EXISTS komplet_id_seq;

CREATE TABLE IF NOT EXISTS kategoria_materialu (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
ALTER TABLE kategoria_materialu ADD COLUMN IF NOT EXISTS nazov varchar(255);
CREATE SEQUENCE IF NOT EXISTS kategoria_materialu_id_seq;

-- firm data of the work order sheets' firm sub-report (oFunctions.ReportFirmInfo)
CREATE TABLE IF NOT EXISTS data_moja_firma (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE SEQUENCE IF NOT EXISTS data_moja_firma_id_seq;

ALTER TABLE dale ADD COLUMN IF NOT EXISTS fk8 integer, ADD COLUMN IF NOT EXISTS fk9 integer, ADD COLUMN IF NOT EXISTS fk13 integer,
    ADD COLUMN IF NOT EXISTS fk15 integer, ADD COLUMN IF NOT EXISTS fk17 integer, ADD COLUMN IF NOT EXISTS fk20 integer;
-- the code's queries read the order type in dale.fk20, which the demo's timesheets also use
ALTER TABLE dale DROP CONSTRAINT IF EXISTS dale_fk20_fkey;

-- enumerated values: decode_enum('nazov_skladu', material_a_praca.sklad) is the warehouse's name (else the code)
CREATE TABLE IF NOT EXISTS enum_hodnota (enum varchar(255), kluc varchar(255), hodnota varchar(255), PRIMARY KEY (enum, kluc));
CREATE OR REPLACE FUNCTION decode_enum(p_enum varchar, p_kluc varchar) RETURNS varchar LANGUAGE sql STABLE AS
$$ SELECT COALESCE((SELECT hodnota FROM enum_hodnota WHERE enum = p_enum AND kluc = p_kluc), p_kluc) $$;

-- sales of the issued items of the orders received in a period: net or with VAT, the material less
-- the order's discount; one row per order type and period, the period starting with its first day
-- (an order without items counts with zero)
CREATE OR REPLACE FUNCTION sumar_trzieb_v2_include_empty_orders(p_granularita varchar, p_od varchar, p_do varchar, p_s_dph boolean)
RETURNS TABLE (typ varchar, obdobie varchar, material double precision, praca double precision, spolu double precision)
LANGUAGE sql STABLE AS $$
    WITH p AS (
        SELECT tzl.nazov AS typ, date_trunc(p_granularita, zl.datum_prijatia) AS zaciatok, m.praca,
               CASE WHEN p_s_dph THEN COALESCE(pd.zaklad_s_dph, 0) + COALESCE(pd.priplatok_s_dph, 0)
                    ELSE COALESCE(pd.zaklad_bez_dph, 0) + COALESCE(pd.priplatok_bez_dph, 0) END
               * COALESCE(pd.mnozstvo, 0)
               * CASE WHEN m.praca = 'True' THEN 1 ELSE 1 - COALESCE(zl.zlava_na_material_v_, 0) / 100.0 END AS suma
          FROM zakazkovy_list zl
          JOIN dale dt ON dt.fk13 = zl.id AND dt.fk20 IS NOT NULL AND dt.validto IS NULL
          JOIN typ_zakazkoveho_listu tzl ON tzl.id = dt.fk20 AND tzl.validto IS NULL
          LEFT JOIN dale d ON d.fk13 = zl.id AND d.fk15 IS NOT NULL AND d.fk8 IS NOT NULL AND d.validto IS NULL
          LEFT JOIN polozka_dokladu pd ON pd.id = d.fk15 AND pd.validto IS NULL
          LEFT JOIN material_a_praca m ON m.id = d.fk8 AND m.validto IS NULL
         WHERE zl.validto IS NULL
           AND zl.datum_prijatia::date BETWEEN to_date(p_od, 'DD.MM.YYYY') AND to_date(p_do, 'DD.MM.YYYY'))
    SELECT typ,
           (to_char(zaciatok, 'YYYY-MM-DD') || CASE p_granularita WHEN 'month' THEN to_char(zaciatok, ' MM/YYYY')
                WHEN 'year' THEN to_char(zaciatok, ' YYYY') WHEN 'week' THEN to_char(zaciatok + interval '6 days', ' - YYYY-MM-DD') ELSE '' END)::varchar,
           COALESCE(sum(suma) FILTER (WHERE praca IS DISTINCT FROM 'True'), 0),
           COALESCE(sum(suma) FILTER (WHERE praca = 'True'), 0),
           COALESCE(sum(suma), 0)
      FROM p GROUP BY typ, zaciatok ORDER BY zaciatok, typ $$;

-- sales with VAT of a period by customer, of the customers (p_zakaznici 'zakaznici') or of the dealers ('dileri')
CREATE OR REPLACE FUNCTION sumar_trzieb_zakaznici(p_od varchar, p_do varchar, p_zakaznici varchar)
RETURNS TABLE (odberatel varchar, material double precision, praca double precision, spolu double precision)
LANGUAGE sql STABLE AS $$
    WITH p AS (
        SELECT zl.odberatel, m.praca,
               (COALESCE(pd.zaklad_s_dph, 0) + COALESCE(pd.priplatok_s_dph, 0)) * COALESCE(pd.mnozstvo, 0)
               * CASE WHEN m.praca = 'True' THEN 1 ELSE 1 - COALESCE(zl.zlava_na_material_v_, 0) / 100.0 END AS suma
          FROM zakazkovy_list zl
          JOIN dale d ON d.fk13 = zl.id AND d.validto IS NULL
          JOIN polozka_dokladu pd ON pd.id = d.fk15 AND pd.validto IS NULL
          JOIN material_a_praca m ON m.id = d.fk8 AND m.validto IS NULL
         WHERE zl.validto IS NULL AND zl.typ_odberatela = p_zakaznici
           AND zl.datum_prijatia::date BETWEEN to_date(p_od, 'DD.MM.YYYY') AND to_date(p_do, 'DD.MM.YYYY'))
    SELECT odberatel, COALESCE(sum(suma) FILTER (WHERE praca <> 'True'), 0), COALESCE(sum(suma) FILTER (WHERE praca = 'True'), 0), sum(suma)
      FROM p GROUP BY odberatel $$;

-- made-up rows: a filter received twice at different prices (FIFO), a tank, labour; order 2401 (service,
-- January, a customer) and 2402 (LPG fitting with a kit, February, a dealer, 10 % off material)
INSERT INTO enum_hodnota (enum, kluc, hodnota) VALUES ('nazov_skladu', '1', 'Hlavný sklad'), ('nazov_skladu', '2', 'Sklad LPG');
-- the service type 'Servis' is 2200 of demo_app_complaints.sql
INSERT INTO typ_zakazkoveho_listu (id, validfrom, lastchange, nazov) VALUES (3, now(), now(), 'LPG montáž');
INSERT INTO kategoria_materialu (id, validfrom, lastchange, nazov) VALUES (2400, now(), now(), 'Filtre');
INSERT INTO komplet (id, validfrom, lastchange, nazov, s_pevne_urcenou_cenou_kompletu) VALUES (2400, now(), now(), 'LPG sada Octavia', 'False');
INSERT INTO material_a_praca (id, validfrom, lastchange, nazov, praca, merna_jednotka, katalogove_cislo, sklad) VALUES
    (2400, now(), now(), 'Olejový filter', 'False', 'ks', 'OF-100', '1'),
    (2401, now(), now(), 'Plynová nádrž', 'False', 'ks', 'LPG-60', '2'),
    (2402, now(), now(), 'Práca mechanika', 'True', 'hod', '', NULL);
INSERT INTO zakazkovy_list (id, validfrom, lastchange, cislo, datum_prijatia, zlava_na_material_v_, dph, odberatel, typ_odberatela,
        predmet, vodic, telefon, email, vyrobca, znacka, model, ecv, vin, motor, palivo, pohon, datum_vyroby, km,
        zmluvny_technik, oprava_ukon, popis_opravy, cislo_k_vypisu, datum_hotovo, oprava, tlac) VALUES
    (2401, now(), now(), 'ZL-2401', '2026-01-20 09:00', 0, 20, 'Ján Novák', 'zakaznici', 'Výmena oleja', 'Ján Novák', '0901 111 222',
        'jan.novak@example.com', 'Škoda', 'Škoda', 'Fabia', 'BA-123AB', 'TMBAAA111', '1.2 TSI', 'BA', '4x2', '2019-05-01', 85000,
        'Peter Kováč', 'Servis', 'Výmena oleja a filtra', '', '2026-01-21', 'Peter Kováč', 'False'),
    (2402, now(), now(), 'ZL-2402', '2026-02-15 10:00', 10, 20, 'Auto Díler s.r.o.', 'dileri', 'Montáž LPG', 'Eva Malá', '0902 333 444',
        'diler@example.com', 'Škoda', 'Škoda', 'Octavia', 'BA-456CD', 'TMBBBB222', '1.6 MPI', 'LPG', '4x2', '2020-03-01', 42000,
        'Peter Kováč', 'LPG', 'Montáž LPG sady', '', '2026-02-17', 'Peter Kováč', 'False');
INSERT INTO polozka_dokladu (id, validfrom, lastchange, typ_sklad_pohybu, nazov_polozky, mnozstvo, nakupna_cena_bez_dph,
        zaklad_bez_dph, zaklad_s_dph) VALUES
    (2400, '2026-01-05', now(), 'Príjem', 'Olejový filter', 10, 5, NULL, NULL),
    (2401, '2026-01-05', now(), 'Príjem', 'Plynová nádrž', 2, 200, NULL, NULL),
    (2402, '2026-02-02', now(), 'Príjem', 'Olejový filter', 10, 6, NULL, NULL),
    (2403, now(), now(), 'Výdaj', 'Olejový filter', 8, NULL, 9, 10.8),
    (2404, now(), now(), 'Výdaj', 'Práca mechanika', 2, NULL, 30, 36),
    (2405, now(), now(), 'Výdaj', 'Olejový filter', 4, NULL, 9, 10.8),
    (2406, now(), now(), 'Výdaj', 'Plynová nádrž', 1, NULL, 350, 420),
    (2407, now(), now(), 'Výdaj', 'Práca mechanika', 5, NULL, 30, 36);
INSERT INTO dale (fk15, fk8) VALUES (2400, 2400), (2401, 2401), (2402, 2400);
INSERT INTO dale (fk13, fk15, fk8) VALUES (2401, 2403, 2400), (2401, 2404, 2402), (2402, 2405, 2400), (2402, 2406, 2401), (2402, 2407, 2402);
INSERT INTO dale (fk13, fk20) VALUES (2401, 2200), (2402, 3);
INSERT INTO dale (fk15, fk9) VALUES (2406, 2400);
INSERT INTO dale (fk8, fk17) VALUES (2400, 2400);
-- the orders' cars, their owners and types as the Work order window of the complaints demo (report 1300) reads them
INSERT INTO auto (id, validfrom, lastchange, ecv, znacka, model) VALUES
    (2401, now(), now(), 'BA-123AB', 'Škoda', 'Fabia'), (2402, now(), now(), 'BA-456CD', 'Škoda', 'Octavia');
INSERT INTO dale (fk1, fk2) VALUES (2200, 2401), (2201, 2402);
INSERT INTO dale (fk239, fk2) VALUES (2401, 2401), (2402, 2402);
INSERT INTO dale (fk239, fk235) VALUES (2401, 2200), (2402, 3);
SELECT setval('typ_zakazkoveho_listu_id_seq', (SELECT max(id) FROM typ_zakazkoveho_listu)),
       setval('zakazkovy_list_id_seq', (SELECT max(id) FROM zakazkovy_list)),
       setval('material_a_praca_id_seq', (SELECT max(id) FROM material_a_praca)),
       setval('polozka_dokladu_id_seq', (SELECT max(id) FROM polozka_dokladu)),
       setval('komplet_id_seq', (SELECT max(id) FROM komplet)),
       setval('kategoria_materialu_id_seq', (SELECT max(id) FROM kategoria_materialu)),
       setval('auto_id_seq', (SELECT max(id) FROM auto));

-- a root user of its own (10) to whom report 606 is offered; password demo
INSERT INTO app_user (userid, login, password, firstname, lastname, email, createdbyfk, changedbyfk)
VALUES (10, 'demo_root', 'MP4QPFyd3R5VGhcOhVNAM6WcXG9Qm4wQHtSJ1wzerdJDbKgyP7TNnjaZzfopIxE0', 'Demo', 'Root', 'root@example.com', -1, -1);
SELECT setval('app_user_userid_seq', (SELECT max(userid) FROM app_user));

-- the window's one row: the reports' fields
CREATE TABLE demo_workshop_report (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5),
    zakazka varchar(255), vytlacene varchar(5),
    trzby_od timestamp, trzby_do timestamp, trzby_granularita varchar(255), trzby_s_dph varchar(5),
    map_nadpis varchar(255), map_od timestamp, map_do timestamp,
    odberatelia_od timestamp, odberatelia_do timestamp, odberatelia varchar(255),
    zisk_od timestamp, zisk_do timestamp, zisk_granularita varchar(255), zisk_detail varchar(5));
CREATE SEQUENCE demo_workshop_report_id_seq;
ALTER TABLE dale ADD COLUMN fk50 integer REFERENCES demo_workshop_report (id);
INSERT INTO demo_workshop_report (id, validfrom, lastchange, zakazka, vytlacene, trzby_od, trzby_do, trzby_granularita, trzby_s_dph,
        map_nadpis, map_od, map_do, odberatelia_od, odberatelia_do, odberatelia, zisk_od, zisk_do, zisk_granularita, zisk_detail)
VALUES (1, now(), now(), '2402', 'False', '2026-01-01', '2026-03-31', 'M', 'True', 'Filtre, nádrže a práca', '2026-01-01', '2026-03-31',
        '2026-01-01', '2026-03-31', 'zakaznici', '2026-01-01', '2026-03-31', 'M', 'True');
INSERT INTO dale (fk50, fk20) VALUES (1, 3);
SELECT setval('demo_workshop_report_id_seq', (SELECT max(id) FROM demo_workshop_report));

INSERT INTO meta_element (elementid, elementname) VALUES
    (2400, 'WorkshopReports'), (2401, 'OrderType'), (2402, 'OrderTypeName'), (2403, 'Material'), (2404, 'MaterialName'), (2405, 'ColMaterialName'),
    (272, 'ServiceType'), (661, 'Printed'), (1084, 'WorkOrder'),
    (702, 'SalesFrom'), (703, 'SalesTo'), (704, 'SalesGranularity'), (705, 'SalesWithVat'),
    (910, 'MaterialSalesTitle'), (911, 'MaterialSalesFrom'), (912, 'MaterialSalesTo'), (913, 'MaterialSalesItems'),
    (942, 'CustomerSalesFrom'), (943, 'CustomerSalesTo'), (945, 'CustomerSalesWho'),
    (1108, 'ProfitFrom'), (1109, 'ProfitTo'), (1110, 'ProfitGranularity'), (1111, 'ProfitItems');
SELECT setval('meta_element_elementid_seq', (SELECT max(elementid) FROM meta_element));

WITH v AS (
    SELECT x.*, nextval('meta_property_propertyid_seq')::integer AS id
      FROM (VALUES
        (2400, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2400, 'ElementData', 'demo_workshop_report', 'True'),
        (2400, 'MasterKeyFk', '50', 'True'),
        (2400, 'Reports', '600;603;604;605;606;607;608', 'False'),
        (2400, 'Text', 'Workshop reports', 'False'),
        (2400, 'Size', '900, 600', 'False'),
        (2401, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2401, 'ElementData', 'typ_zakazkoveho_listu', 'True'),
        (2401, 'MasterKeyFk', '20', 'True'),
        (2401, 'Text', 'Order type', 'False'),
        (2401, 'Size', '440, 200', 'False'),
        (2402, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaTextBoxWithLabel', 'True'),
        (2402, 'ElementData', 'nazov', 'True'),
        (2402, 'DataProperty', 'Text', 'True'),
        (2402, 'Caption', 'Name', 'False'),
        (2402, 'Location', '10, 10', 'False'),
        (2402, 'Width', '400', 'False'),
        (2403, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2403, 'ElementData', 'material_a_praca', 'True'),
        (2403, 'MasterKeyFk', '8', 'True'),
        (2403, 'Text', 'Material or labour', 'False'),
        (2403, 'Size', '440, 200', 'False'),
        (2404, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaTextBoxWithLabel', 'True'),
        (2404, 'ElementData', 'nazov', 'True'),
        (2404, 'DataProperty', 'Text', 'True'),
        (2404, 'Caption', 'Name', 'False'),
        (2404, 'Location', '10, 10', 'False'),
        (2404, 'Width', '400', 'False'),
        (2405, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridTextColumn', 'True'),
        (2405, 'DataDefault', 'c2405', 'True'),
        (2405, 'Caption', 'Material / labour', 'False'),
        (2405, 'VisibleIndex', '100', 'False'),
        (272, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaComboBoxWithLabel', 'True'),
        (272, 'ElementData', 'coalesce($srctab.nazov||'''','''')', 'True'),
        (272, 'DataProperty', 'SelectedValue', 'True'),
        (272, 'DisplayData', 'All', 'True'),
        (272, 'RefTabDale', 'dale', 'True'),
        (272, 'Caption', 'Type (600)', 'False'),
        (272, 'Location', '10, 60', 'False'),
        (272, 'Width', '280', 'False'),
        (661, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaCheckBox', 'True'),
        (661, 'ElementData', 'vytlacene', 'True'),
        (661, 'DataProperty', 'Checked', 'True'),
        (661, 'Text', 'Printed', 'False'),
        (661, 'Location', '10, 110', 'False'),
        (1084, 'Data', '2401,ZL-2401;2402,ZL-2402', 'False'),
        (704, 'Data', 'D,Deň;W,Týždeň;M,Mesiac;Y,Rok', 'False'),
        (705, 'Text', 'With VAT (603)', 'False'),
        (705, 'Location', '300, 165', 'False'),
        (913, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (913, 'DisplayData', 'All', 'True'),
        (913, 'Caption', 'Items (604)', 'False'),
        (913, 'Location', '300, 210', 'False'),
        (913, 'Size', '280, 250', 'False'),
        (945, 'Data', 'zakaznici,Zákazníci;dileri,Díleri', 'False'),
        (1110, 'Data', 'D,Deň;W,Týždeň;M,Mesiac;Y,Rok', 'False'),
        (1111, 'Text', 'Items (607)', 'False'),
        (1111, 'Location', '590, 165', 'False')
      ) x (elementfk, propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    -- the fields, by report in three columns: id, column, type, property, caption, x, y
    SELECT f.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (1084, 'zakazka', 'MetaEnumeratorWithLabel', 'SelectedValue', 'Order (600)', 10, 10),
                   (702, 'trzby_od', 'MetaDateTimePickerWithLabel', 'Value', 'From (603)', 300, 10),
                   (703, 'trzby_do', 'MetaDateTimePickerWithLabel', 'Value', 'To (603)', 300, 60),
                   (704, 'trzby_granularita', 'MetaEnumeratorWithLabel', 'SelectedValue', 'By (603)', 300, 110),
                   (705, 'trzby_s_dph', 'MetaCheckBox', 'Checked', NULL, 0, 0),
                   (910, 'map_nadpis', 'MetaTextBoxWithLabel', 'Text', 'Title (604)', 10, 160),
                   (911, 'map_od', 'MetaDateTimePickerWithLabel', 'Value', 'From (604)', 10, 210),
                   (912, 'map_do', 'MetaDateTimePickerWithLabel', 'Value', 'To (604)', 10, 260),
                   (942, 'odberatelia_od', 'MetaDateTimePickerWithLabel', 'Value', 'From (605)', 10, 310),
                   (943, 'odberatelia_do', 'MetaDateTimePickerWithLabel', 'Value', 'To (605)', 10, 360),
                   (945, 'odberatelia', 'MetaEnumeratorWithLabel', 'SelectedValue', 'Of (605)', 10, 410),
                   (1108, 'zisk_od', 'MetaDateTimePickerWithLabel', 'Value', 'From (607)', 590, 10),
                   (1109, 'zisk_do', 'MetaDateTimePickerWithLabel', 'Value', 'To (607)', 590, 60),
                   (1110, 'zisk_granularita', 'MetaEnumeratorWithLabel', 'SelectedValue', 'By (607)', 590, 110),
                   (1111, 'zisk_detail', 'MetaCheckBox', 'Checked', NULL, 0, 0)) f (id, data, type, prop, caption, x, y),
           LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.' || f.type, 'True'),
                           ('ElementData', f.data, 'True'), ('DataProperty', f.prop, 'True'),
                           ('Caption', f.caption, 'False'), ('Location', f.x || ', ' || f.y, 'False'),
                           ('Width', '280', 'False')) p (propertyname, propertyvalue, ismetaproperty)
     WHERE f.caption IS NOT NULL OR p.propertyname NOT IN ('Caption', 'Location', 'Width')),
ins AS (
    INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
    SELECT id, propertyname, propertyvalue, ismetaproperty FROM v)
INSERT INTO mele_element_property (elementfk, propertyfk) SELECT elementfk, id FROM v;

INSERT INTO mele_elements (elementfk, parentelementfk) VALUES
    (272, 2400), (661, 2400), (1084, 2400), (702, 2400), (703, 2400), (704, 2400), (705, 2400),
    (910, 2400), (911, 2400), (912, 2400), (913, 2400), (942, 2400), (943, 2400), (945, 2400),
    (1108, 2400), (1109, 2400), (1110, 2400), (1111, 2400),
    (2401, 272), (2402, 2401), (2403, 913), (2404, 2403), (2405, 913), (2404, 2405);

INSERT INTO meta_key (keyid, keyvalue) VALUES (8, 'FK8'), (50, 'FK50');
SELECT setval('meta_key_keyid_seq', (SELECT max(keyid) FROM meta_key));
INSERT INTO meta_egk_info (egkinfoid, egkname) VALUES (50, 'Service type');
SELECT setval('meta_egk_info_egkinfoid_seq', (SELECT max(egkinfoid) FROM meta_egk_info));
INSERT INTO mele_elem_group_keys (elementfk, sourcekeyfk, destkeyfk, egkinfofk, egktypefk)
SELECT 272, 50, 20, 50, egktypeid FROM meta_egk_type WHERE egktypename = 'STANDARD';

INSERT INTO meta_menu (menuid, menutext) VALUES (50, 'Workshop');
SELECT setval('meta_menu_menuid_seq', (SELECT max(menuid) FROM meta_menu));
INSERT INTO mele_element_menu (menufk, elementfk) VALUES (50, 2400);

SELECT compile_metadata();
