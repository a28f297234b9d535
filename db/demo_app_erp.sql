-- ERP documents (reports 701-711, FormMeta.CustomFunctions.cs, FormMeta.ErpDocumentPrint.cs, FormMeta.ErpEvaluations.cs, FormMeta.ErpProjectSummary.cs, FormMeta.ErpItemImport.cs, FormMeta.CenkrosImport.cs, FormMeta.SytaNexStock.cs, FormMeta.ErpEvaluationData.cs,
-- FormMetaERPVyhodnotenieProjektu.cs): the tables and links (dale FKn) the reports read, two functions, made-up
-- subjects, warehouses, states, document types, a project and six documents with items.
-- Windows (menu "ERP"): 2550 Doklady lists 2500 Doklad (reports 701-704, 706-708, 711); 2555 Projekty lists
-- 2520 Projekt (reports 705, 709, 710). Doklad: tab control 210 (page 4 holds the state combo 1887), number 190
-- (its caption names the document in a mail), e-mail 1800, button 207, item grid 416, attachment grid 335,
-- project combo 4522 (columns 4545, 4523, 4561), and the placeholder ids of nsEnums.MetaComponent (66001-66003).
-- The ERP code reads dale.fk1 as the subject, fk20 as an item and fk21 as the parent document: their links
-- to the demo's own tables go.
ALTER TABLE dale DROP CONSTRAINT IF EXISTS dale_fk1_fkey, DROP CONSTRAINT IF EXISTS dale_fk20_fkey,
                 DROP CONSTRAINT IF EXISTS dale_fk21_fkey;
ALTER TABLE dale ADD COLUMN IF NOT EXISTS fk1 integer, ADD COLUMN IF NOT EXISTS fk5 integer,
                 ADD COLUMN IF NOT EXISTS fk8 integer, ADD COLUMN IF NOT EXISTS fk10 integer,
                 ADD COLUMN IF NOT EXISTS fk12 integer, ADD COLUMN IF NOT EXISTS fk14 integer,
                 ADD COLUMN IF NOT EXISTS fk16 integer, ADD COLUMN IF NOT EXISTS fk18 integer,
                 ADD COLUMN IF NOT EXISTS fk20 integer, ADD COLUMN IF NOT EXISTS fk21 integer,
                 ADD COLUMN IF NOT EXISTS fk29 integer, ADD COLUMN IF NOT EXISTS fk34 integer,
                 ADD COLUMN IF NOT EXISTS fk41 integer, ADD COLUMN IF NOT EXISTS fk47 integer,
                 ADD COLUMN IF NOT EXISTS fk58 integer, ADD COLUMN IF NOT EXISTS fk59 integer;
-- the attachments of the imports (704, 707), listed by the document's grid 335 as a window's table
ALTER TABLE data_priloha ADD COLUMN IF NOT EXISTS validto timestamp, ADD COLUMN IF NOT EXISTS createdbyfk integer,
                         ADD COLUMN IF NOT EXISTS changedbyfk integer, ADD COLUMN IF NOT EXISTS isrecordclosed varchar(5),
                         ADD COLUMN IF NOT EXISTS issystemrecord varchar(5), ADD COLUMN IF NOT EXISTS poznamka text;

CREATE TABLE IF NOT EXISTS data_subjekt (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_sklad (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_stav_dokladu (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_typ_dokladu (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_projekt (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_doklad (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_polozka_dokladu (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_tovar_alebo_sluzba (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_kategoria_tovaru_alebo_sluzby (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_mnozstvo_v_komplete (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE TABLE IF NOT EXISTS data_historia (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5), issystemrecord varchar(5));
CREATE SEQUENCE IF NOT EXISTS data_subjekt_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_sklad_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_stav_dokladu_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_typ_dokladu_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_projekt_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_doklad_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_polozka_dokladu_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_tovar_alebo_sluzba_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_kategoria_tovaru_alebo_sluzby_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_mnozstvo_v_komplete_id_seq;
CREATE SEQUENCE IF NOT EXISTS data_historia_id_seq;
ALTER TABLE data_subjekt ADD COLUMN IF NOT EXISTS firma varchar(255), ADD COLUMN IF NOT EXISTS meno varchar(255),
    ADD COLUMN IF NOT EXISTS priezvisko varchar(255), ADD COLUMN IF NOT EXISTS ulica varchar(255),
    ADD COLUMN IF NOT EXISTS psc varchar(255), ADD COLUMN IF NOT EXISTS obec varchar(255),
    ADD COLUMN IF NOT EXISTS ico varchar(255), ADD COLUMN IF NOT EXISTS dic varchar(255),
    ADD COLUMN IF NOT EXISTS icdph varchar(255), ADD COLUMN IF NOT EXISTS telefon varchar(255),
    ADD COLUMN IF NOT EXISTS email varchar(255), ADD COLUMN IF NOT EXISTS web varchar(255);
ALTER TABLE data_sklad ADD COLUMN IF NOT EXISTS nazov_skladu varchar(255);
ALTER TABLE data_stav_dokladu ADD COLUMN IF NOT EXISTS nazov_stavu varchar(255), ADD COLUMN IF NOT EXISTS storno varchar(5),
    ADD COLUMN IF NOT EXISTS koncovy_stav varchar(5), ADD COLUMN IF NOT EXISTS uzavretie_dokladu_povolene varchar(5);
ALTER TABLE data_typ_dokladu ADD COLUMN IF NOT EXISTS urcuje_zisk varchar(5), ADD COLUMN IF NOT EXISTS strana varchar(5),
    ADD COLUMN IF NOT EXISTS zakladny_typ varchar(5), ADD COLUMN IF NOT EXISTS danova_kategoria varchar(5);
ALTER TABLE data_projekt ADD COLUMN IF NOT EXISTS cislo_projektu varchar(255), ADD COLUMN IF NOT EXISTS nazov varchar(255),
    ADD COLUMN IF NOT EXISTS vysutazena_cena double precision, ADD COLUMN IF NOT EXISTS odhadovane_naklady double precision;
ALTER TABLE data_doklad ADD COLUMN IF NOT EXISTS cislo_dokladu varchar(255), ADD COLUMN IF NOT EXISTS firma varchar(255),
    ADD COLUMN IF NOT EXISTS datum timestamp, ADD COLUMN IF NOT EXISTS email varchar(255),
    ADD COLUMN IF NOT EXISTS zakladny_typ varchar(5), ADD COLUMN IF NOT EXISTS strana varchar(5),
    ADD COLUMN IF NOT EXISTS posobnost varchar(5), ADD COLUMN IF NOT EXISTS danova_kategoria varchar(5);
ALTER TABLE data_polozka_dokladu ADD COLUMN IF NOT EXISTS kod varchar(255), ADD COLUMN IF NOT EXISTS nazov_polozky varchar(255),
    ADD COLUMN IF NOT EXISTS mnozstvo double precision, ADD COLUMN IF NOT EXISTS merna_jednotka varchar(255),
    ADD COLUMN IF NOT EXISTS jednotkova_cena_bez_dph double precision, ADD COLUMN IF NOT EXISTS jednotkova_cena_s_dph double precision,
    ADD COLUMN IF NOT EXISTS celkova_cena_bez_dph double precision, ADD COLUMN IF NOT EXISTS celkova_cena_s_dph double precision,
    ADD COLUMN IF NOT EXISTS dph double precision, ADD COLUMN IF NOT EXISTS komplet varchar(5), ADD COLUMN IF NOT EXISTS sklad varchar(255),
    ADD COLUMN IF NOT EXISTS model varchar(255), ADD COLUMN IF NOT EXISTS specifikacia_a varchar(255),
    ADD COLUMN IF NOT EXISTS specifikacia_b varchar(255), ADD COLUMN IF NOT EXISTS specifikacia_c varchar(255),
    ADD COLUMN IF NOT EXISTS dodatocny_naklad varchar(5), ADD COLUMN IF NOT EXISTS posobnost varchar(5),
    ADD COLUMN IF NOT EXISTS polozka_zdroja varchar(5);
ALTER TABLE data_tovar_alebo_sluzba ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS kod varchar(255),
    ADD COLUMN IF NOT EXISTS merna_jednotka varchar(255), ADD COLUMN IF NOT EXISTS dph double precision,
    ADD COLUMN IF NOT EXISTS predaj_bez_dph double precision, ADD COLUMN IF NOT EXISTS predaj_s_dph double precision,
    ADD COLUMN IF NOT EXISTS komplet varchar(5), ADD COLUMN IF NOT EXISTS sklad varchar(255),
    ADD COLUMN IF NOT EXISTS dodatocny_naklad varchar(5), ADD COLUMN IF NOT EXISTS model varchar(255),
    ADD COLUMN IF NOT EXISTS specifikacia_a varchar(255), ADD COLUMN IF NOT EXISTS specifikacia_b varchar(255),
    ADD COLUMN IF NOT EXISTS specifikacia_c varchar(255);
ALTER TABLE data_kategoria_tovaru_alebo_sluzby ADD COLUMN IF NOT EXISTS nazov varchar(255),
    ADD COLUMN IF NOT EXISTS sklad varchar(255), ADD COLUMN IF NOT EXISTS dph double precision;
ALTER TABLE data_mnozstvo_v_komplete ADD COLUMN IF NOT EXISTS mnozstvo double precision, ADD COLUMN IF NOT EXISTS mj varchar(255);
ALTER TABLE data_historia ADD COLUMN IF NOT EXISTS zaznam integer, ADD COLUMN IF NOT EXISTS popis text,
    ADD COLUMN IF NOT EXISTS systemovy varchar(5);

-- history_insert_record(user, record, text, system flag): one history row of a record
CREATE OR REPLACE FUNCTION history_insert_record(p_user integer, p_record integer, p_popis text, p_systemovy text)
RETURNS void LANGUAGE sql SET search_path FROM CURRENT AS $$
    INSERT INTO data_historia (id, validfrom, lastchange, createdbyfk, changedbyfk, zaznam, popis, systemovy)
    VALUES (nextval('data_historia_id_seq'), now(), now(), p_user, p_user, p_record, p_popis, p_systemovy);
$$;
-- a link of a new item (dale fk20) to its source item (fk18) fills the new item's empty code, name, quantity, unit and
-- VAT from the source: the import 704 inserts empty items for the enquiry's ones and then prices them by quantity and VAT
CREATE OR REPLACE FUNCTION dale_polozka_zo_zdroja() RETURNS trigger LANGUAGE plpgsql SET search_path FROM CURRENT AS $$
BEGIN
    UPDATE data_polozka_dokladu n
       SET kod = coalesce(n.kod, s.kod), nazov_polozky = coalesce(n.nazov_polozky, s.nazov_polozky),
           mnozstvo = coalesce(n.mnozstvo, s.mnozstvo), merna_jednotka = coalesce(n.merna_jednotka, s.merna_jednotka),
           dph = coalesce(n.dph, s.dph)
      FROM data_polozka_dokladu s
     WHERE n.id = NEW.fk20 AND s.id = NEW.fk18;
    RETURN NEW;
END $$;
CREATE TRIGGER dale_polozka_zo_zdroja AFTER INSERT ON dale FOR EACH ROW
    WHEN (NEW.fk18 IS NOT NULL AND NEW.fk20 IS NOT NULL) EXECUTE FUNCTION dale_polozka_zo_zdroja();
-- decode_enum(enum, code): the display text of a stored code ('strana_dokladu': P sale, N purchase), else the code
CREATE TABLE IF NOT EXISTS enum_hodnota (enum varchar(255), kluc varchar(255), hodnota varchar(255), PRIMARY KEY (enum, kluc));
INSERT INTO enum_hodnota (enum, kluc, hodnota) VALUES ('strana_dokladu', 'P', 'Predaj'), ('strana_dokladu', 'N', 'Nákup')
    ON CONFLICT DO NOTHING;
CREATE OR REPLACE FUNCTION decode_enum(p_enum varchar, p_kluc varchar) RETURNS varchar LANGUAGE sql STABLE AS
$$ SELECT COALESCE((SELECT hodnota FROM enum_hodnota WHERE enum = p_enum AND kluc = p_kluc), p_kluc) $$;

-- subject 1 is the billing firm of every printed document (FormMeta.ErpDocumentPrint.cs)
INSERT INTO data_subjekt (id, validfrom, lastchange, firma, ulica, psc, obec, ico, dic, icdph, telefon, email, web) VALUES
    (1, now(), now(), 'Demo s.r.o.', 'Hlavná 1', '811 01', 'Bratislava', '11111111', '2020111111', 'SK2020111111', '+421 2 1111 1111', 'demo@example.com', 'demo.example.com')
    ON CONFLICT (id) DO NOTHING;
INSERT INTO data_subjekt (id, validfrom, lastchange, firma, meno, priezvisko, ulica, psc, obec, ico, dic, icdph, telefon, email, web) VALUES
    (2501, now(), now(), 'Regály a.s.', 'Ján', 'Dodávateľ', 'Skladová 5', '010 01', 'Žilina', '22222222', '2020222222', 'SK2020222222', '+421 41 222 2222', 'supplier@example.com', 'regaly.example.com'),
    (2502, now(), now(), 'Odberateľ s.r.o.', 'Eva', 'Nákupná', 'Trhová 9', '040 01', 'Košice', '33333333', '2020333333', 'SK2020333333', '+421 55 333 3333', 'customer@example.com', 'odberatel.example.com');
INSERT INTO data_sklad (id, validfrom, lastchange, nazov_skladu) VALUES
    (2501, now(), now(), 'Hlavný sklad'), (2502, now(), now(), 'Predajňa');
INSERT INTO data_stav_dokladu (id, validfrom, lastchange, nazov_stavu, storno, koncovy_stav, uzavretie_dokladu_povolene) VALUES
    (2501, now(), now(), 'Rozpracovaný', 'False', 'False', 'False'), (2502, now(), now(), 'Schválený', 'False', 'False', 'True'),
    (2503, now(), now(), 'Vybavený', 'False', 'True', 'False'), (2504, now(), now(), 'Stornovaný', 'True', 'True', 'False');
-- 2501 enquiry, 2502 stock transfer, 2503 offer, 2504 budget, 2505 received invoice (types of the project's profit)
INSERT INTO data_typ_dokladu (id, validfrom, lastchange, strana, zakladny_typ, danova_kategoria, urcuje_zisk) VALUES
    (2501, now(), now(), 'N', 'D', 'N', 'False'), (2502, now(), now(), 'P', 'S', 'N', 'False'),
    (2503, now(), now(), 'N', 'P', 'N', 'False'), (2504, now(), now(), 'P', 'RO', 'N', 'True'),
    (2505, now(), now(), 'N', 'F', 'N', 'True');
INSERT INTO data_projekt (id, validfrom, lastchange, cislo_projektu, nazov, vysutazena_cena, odhadovane_naklady) VALUES
    (2501, now(), now(), 'P-2024-01', 'Regálový systém', 1500, 1000);
INSERT INTO data_doklad (id, validfrom, lastchange, cislo_dokladu, firma, datum, email, strana, zakladny_typ, posobnost, danova_kategoria) VALUES
    (2501, now(), now(), 'DOP-001', 'Regály a.s.', '2024-04-02', 'supplier@example.com', 'N', 'D', 'E', 'N'),
    (2502, now(), now(), 'TRN-001', 'Odberateľ s.r.o.', '2024-04-03', 'customer@example.com', 'P', 'S', 'I', 'N'),
    (2503, now(), now(), 'PON-001', 'Regály a.s.', '2024-04-05', 'supplier@example.com', 'N', 'P', 'E', 'N'),
    (2504, now(), now(), 'PON-002', 'Police s.r.o.', '2024-04-06', 'police@example.com', 'N', 'P', 'E', 'N'),
    (2505, now(), now(), 'ROZ-001', 'Odberateľ s.r.o.', '2024-04-01', 'customer@example.com', 'P', 'RO', 'I', 'N'),
    (2506, now(), now(), 'FAP-001', 'Regály a.s.', '2024-04-20', 'supplier@example.com', 'N', 'F', 'I', 'N'),
    (2507, now(), now(), 'PON-003', 'Regály a.s.', '2024-04-08', 'supplier@example.com', 'N', 'P', 'E', 'N');
UPDATE data_doklad SET isrecordclosed = 'True' WHERE id IN (2501, 2503, 2504, 2506);
INSERT INTO data_polozka_dokladu (id, validfrom, lastchange, kod, nazov_polozky, mnozstvo, merna_jednotka, jednotkova_cena_bez_dph, celkova_cena_bez_dph, dph, polozka_zdroja) VALUES
    (2501, now(), now(), 'R100', 'Regál kovový', 4, 'ks', NULL, NULL, 20, NULL),
    (2502, now(), now(), 'P200', 'Paleta EUR', 10, 'ks', NULL, NULL, 20, NULL),
    (2503, now(), now(), 'R100', 'Regál kovový', 2, 'ks', 120, 240, 20, 'True'),
    (2504, now(), now(), 'R100', 'Regál kovový', 2, 'ks', 120, 240, 20, 'False'),
    (2505, now(), now(), 'R100', 'Regál kovový', 4, 'ks', 115, 460, 20, NULL),
    (2506, now(), now(), 'P200', 'Paleta EUR', 10, 'ks', 9, 90, 20, NULL),
    (2507, now(), now(), 'R100', 'Regál kovový', 4, 'ks', 110, 440, 20, NULL),
    (2508, now(), now(), 'P200', 'Paleta EUR', 10, 'ks', 11, 110, 20, NULL),
    (2509, now(), now(), 'M1', 'Montáž regálov', 1, 'ks', 900, 900, 20, NULL),
    (2510, now(), now(), 'R100', 'Regál kovový', 4, 'ks', 150, 600, 20, NULL),
    (2511, now(), now(), 'R100', 'Regál kovový', 4, 'ks', 110, 440, 20, NULL);
-- documents: subject (fk1), state (fk47), type (fk12), project (fk41), parent document (fk21), items (fk20)
INSERT INTO dale (fk14, fk1) VALUES (2501, 2501), (2502, 2502), (2503, 2501), (2505, 2502), (2506, 2501), (2507, 2501);
INSERT INTO dale (fk14, fk47) VALUES (2501, 2503), (2502, 2501), (2503, 2503), (2504, 2503), (2505, 2502), (2506, 2503), (2507, 2501);
INSERT INTO dale (fk14, fk12) VALUES (2501, 2501), (2502, 2502), (2503, 2503), (2504, 2503), (2505, 2504), (2506, 2505), (2507, 2503);
INSERT INTO dale (fk14, fk41) SELECT id, 2501 FROM data_doklad;
INSERT INTO dale (fk14, fk21) VALUES (2503, 2501), (2504, 2501);
INSERT INTO dale (fk14, fk20) VALUES (2501, 2501), (2501, 2502), (2502, 2503), (2502, 2504), (2503, 2505), (2503, 2506),
    (2504, 2507), (2504, 2508), (2505, 2509), (2505, 2510), (2506, 2511);
INSERT INTO dale (fk20, fk41) SELECT id, 2501 FROM data_polozka_dokladu WHERE id >= 2505;
-- the transfer's items: issued from the main warehouse, received in the shop (fk29)
INSERT INTO dale (fk20, fk29) VALUES (2503, 2501), (2504, 2502);
-- the category of the Cenkros import (report 707), linked to the project (fk29 read as the project there)
INSERT INTO data_kategoria_tovaru_alebo_sluzby (id, validfrom, lastchange, nazov, sklad, dph) VALUES (2501, now(), now(), '2.2', 'S1', 20);
INSERT INTO dale (fk5, fk29) VALUES (2501, 2501);
SELECT setval('data_subjekt_id_seq', (SELECT max(id) FROM data_subjekt)), setval('data_sklad_id_seq', (SELECT max(id) FROM data_sklad)),
       setval('data_stav_dokladu_id_seq', (SELECT max(id) FROM data_stav_dokladu)), setval('data_typ_dokladu_id_seq', (SELECT max(id) FROM data_typ_dokladu)),
       setval('data_projekt_id_seq', (SELECT max(id) FROM data_projekt)), setval('data_doklad_id_seq', (SELECT max(id) FROM data_doklad)),
       setval('data_polozka_dokladu_id_seq', (SELECT max(id) FROM data_polozka_dokladu)),
       setval('data_kategoria_tovaru_alebo_sluzby_id_seq', (SELECT max(id) FROM data_kategoria_tovaru_alebo_sluzby));

INSERT INTO meta_element (elementid, elementname) VALUES
    (2500, 'Doklad'), (190, 'DokladCislo'), (66003, 'DokladCisloTlac'), (2501, 'DokladFirma'), (66001, 'DokladDatum'),
    (66002, 'DokladStrana'), (1800, 'DokladEmail'), (210, 'DokladZalozky'), (207, 'DokladUzavriet'),
    (416, 'DokladPolozky'), (335, 'DokladPrilohy'), (1887, 'DokladStav'), (4522, 'DokladProjekt'),
    (2510, 'Polozka'), (2511, 'PolozkaKod'), (2512, 'PolozkaNazov'), (2513, 'PolozkaMnozstvo'), (2514, 'PolozkaMJ'),
    (2515, 'PolozkaCena'), (2516, 'PolozkaSpolu'), (2531, 'ColKod'), (2532, 'ColNazov'), (2533, 'ColMnozstvo'),
    (2534, 'ColMJ'), (2535, 'ColCena'), (2536, 'ColSpolu'),
    (2517, 'Priloha'), (2518, 'PrilohaSubor'), (2519, 'PrilohaImport'), (2537, 'ColSubor'), (2538, 'ColImport'),
    (2540, 'StavDokladu'), (2541, 'StavNazov'), (2542, 'ColStav'),
    (2520, 'Projekt'), (1819, 'ProjektCislo'), (1256, 'ProjektNazov'), (2521, 'ProjektCena'), (2522, 'ProjektNaklady'),
    (4545, 'ColProjektCislo'), (4523, 'ColProjektNazov'), (4561, 'ColProjektId'),
    (2550, 'Doklady'), (2551, 'DokladyGrid'), (2552, 'ColDokladCislo'), (2553, 'ColDokladFirma'),
    (2555, 'Projekty'), (2556, 'ProjektyGrid'), (2557, 'ColProjekt2Cislo'), (2558, 'ColProjekt2Nazov');
SELECT setval('meta_element_elementid_seq', (SELECT max(elementid) FROM meta_element));

WITH v AS (
    SELECT x.*, nextval('meta_property_propertyid_seq')::integer AS id
      FROM (VALUES
        (2500, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2500, 'ElementData', 'data_doklad', 'True'),
        (2500, 'MasterKeyFk', '60', 'True'),
        (2500, 'Reports', '701;702;703;704;706;707;708;711', 'False'),
        (2500, 'Text', 'Doklad', 'False'),
        (2500, 'Size', '760, 560', 'False'),
        (210, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaTabControl', 'True'),
        (210, 'Captions', '-1,Hlavička;-1,Položky;-1,Prílohy;-1,Projekt;-1,Stav', 'False'),
        (210, 'Elements', '190,66003,2501,66001,66002,1800;416;335;4522;1887', 'False'),
        (210, 'Dock', 'Fill', 'False'),
        (207, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaButton', 'True'),
        (207, 'Text', 'Uzavrieť', 'False'),
        (207, 'Dock', 'Bottom', 'False'),
        (66002, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaEnumeratorWithLabel', 'True'),
        (66002, 'ElementData', 'strana', 'True'),
        (66002, 'DataProperty', 'SelectedValue', 'True'),
        (66002, 'Data', 'N,Nákup;P,Predaj', 'False'),
        (66002, 'Caption', 'Strana', 'False'),
        (66002, 'Location', '10, 210', 'False'),
        (66002, 'Width', '200', 'False'),
        (416, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (416, 'RefTabDale', 'dale', 'True'),
        (416, 'Caption', 'Položky', 'False'),
        (416, 'Dock', 'Fill', 'False'),
        (335, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (335, 'RefTabDale', 'dale', 'True'),
        (335, 'Caption', 'Prílohy', 'False'),
        (335, 'Dock', 'Fill', 'False'),
        (1887, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedComboBoxWithLabel', 'True'),
        (1887, 'ElementData', 'coalesce($srctab.nazov_stavu||'''','''')', 'True'),
        (1887, 'DataProperty', 'SelectedValue', 'True'),
        (1887, 'DisplayData', 'All', 'True'),
        (1887, 'RefTabDale', 'dale', 'True'),
        (1887, 'Caption', 'Stav', 'False'),
        (1887, 'Location', '10, 10', 'False'),
        (1887, 'Width', '300', 'False'),
        (4522, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedComboBoxWithLabel', 'True'),
        (4522, 'ElementData', 'coalesce($srctab.cislo_projektu||'''','''')||'' ''||coalesce($srctab.nazov||'''','''')', 'True'),
        (4522, 'DataProperty', 'SelectedValue', 'True'),
        (4522, 'DisplayData', 'All', 'True'),
        (4522, 'RefTabDale', 'dale', 'True'),
        (4522, 'Caption', 'Projekt', 'False'),
        (4522, 'Location', '10, 10', 'False'),
        (4522, 'Width', '400', 'False'),
        (4561, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridNumberColumn', 'True'),
        (4561, 'ElementData', '$srctab.id', 'True'),
        (4561, 'DataDefault', 'c4561', 'True'),
        (4561, 'Caption', 'Id', 'False'),
        (4561, 'VisibleIndex', '300', 'False'),
        (2510, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2510, 'ElementData', 'data_polozka_dokladu', 'True'),
        (2510, 'MasterKeyFk', '20', 'True'),
        (2510, 'Text', 'Položka dokladu', 'False'),
        (2510, 'Size', '440, 360', 'False'),
        (2517, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2517, 'ElementData', 'data_priloha', 'True'),
        (2517, 'MasterKeyFk', '63', 'True'),
        (2517, 'Text', 'Príloha', 'False'),
        (2517, 'Size', '440, 200', 'False'),
        (2540, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2540, 'ElementData', 'data_stav_dokladu', 'True'),
        (2540, 'MasterKeyFk', '62', 'True'),
        (2540, 'Text', 'Stav dokladu', 'False'),
        (2540, 'Size', '440, 160', 'False'),
        (2520, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2520, 'ElementData', 'data_projekt', 'True'),
        (2520, 'MasterKeyFk', '61', 'True'),
        (2520, 'Reports', '705;709;710', 'False'),
        (2520, 'Text', 'Projekt', 'False'),
        (2520, 'Size', '440, 300', 'False'),
        (2550, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2550, 'Text', 'Doklady', 'False'),
        (2550, 'Size', '640, 360', 'False'),
        (2555, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2555, 'Text', 'Projekty', 'False'),
        (2555, 'Size', '640, 300', 'False'),
        (2551, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (2551, 'DisplayData', 'All', 'True'),
        (2551, 'Caption', 'Doklady', 'False'),
        (2551, 'Dock', 'Fill', 'False'),
        (2556, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (2556, 'DisplayData', 'All', 'True'),
        (2556, 'Caption', 'Projekty', 'False'),
        (2556, 'Dock', 'Fill', 'False')
      ) x (elementfk, propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT f.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (190, 'cislo_dokladu', 'Text', 'Dopyt', 'MetaTextBoxWithLabel', 10),
                   (66003, 'cislo_dokladu', 'Text', 'Doklad', 'MetaTextBoxWithLabel', 60),
                   (2501, 'firma', 'Text', 'Firma', 'MetaTextBoxWithLabel', 110),
                   (66001, 'datum', 'Value', 'Dátum', 'MetaDateTimePickerWithLabel', 160),
                   (1800, 'email', 'Text', 'E-mail', 'MetaTextBoxWithLabel', 260),
                   (2511, 'kod', 'Text', 'Kód', 'MetaTextBoxWithLabel', 10),
                   (2512, 'nazov_polozky', 'Text', 'Názov', 'MetaTextBoxWithLabel', 60),
                   (2513, 'mnozstvo', 'Value', 'Množstvo', 'MetaNumberBoxWithLabel', 110),
                   (2514, 'merna_jednotka', 'Text', 'MJ', 'MetaTextBoxWithLabel', 160),
                   (2515, 'jednotkova_cena_bez_dph', 'Value', 'Jednotková cena bez DPH', 'MetaNumberBoxWithLabel', 210),
                   (2516, 'celkova_cena_bez_dph', 'Value', 'Cena spolu bez DPH', 'MetaNumberBoxWithLabel', 260),
                   (2518, 'priloha', 'Value', 'Súbor', 'MetaNumberBoxWithLabel', 10),
                   (2519, 'vytvorene_importom', 'Text', 'Z importu', 'MetaTextBoxWithLabel', 60),
                   (2541, 'nazov_stavu', 'Text', 'Názov stavu', 'MetaTextBoxWithLabel', 10),
                   (1819, 'cislo_projektu', 'Text', 'Číslo projektu', 'MetaTextBoxWithLabel', 10),
                   (1256, 'nazov', 'Text', 'Názov projektu', 'MetaTextBoxWithLabel', 60),
                   (2521, 'vysutazena_cena', 'Value', 'Vysúťažená cena', 'MetaNumberBoxWithLabel', 110),
                   (2522, 'odhadovane_naklady', 'Value', 'Odhadované náklady', 'MetaNumberBoxWithLabel', 160)
           ) f (id, data, prop, caption, type, y),
           LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.' || f.type, 'True'),
                           ('ElementData', f.data, 'True'), ('DataProperty', f.prop, 'True'),
                           ('Caption', f.caption, 'False'), ('Location', '10, ' || f.y, 'False'),
                           ('Width', '400', 'False')) p (propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT c.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (2531, 'Text', 'Kód', 100), (2532, 'Text', 'Názov', 200), (2533, 'Number', 'Množstvo', 300),
                   (2534, 'Text', 'MJ', 400), (2535, 'Number', 'Cena bez DPH', 500), (2536, 'Number', 'Spolu bez DPH', 600),
                   (2537, 'Number', 'Súbor', 100), (2538, 'Text', 'Z importu', 200), (2542, 'Text', 'Stav', 100),
                   (4545, 'Text', 'Číslo', 100), (4523, 'Text', 'Názov', 200),
                   (2552, 'Text', 'Číslo', 100), (2553, 'Text', 'Firma', 200),
                   (2557, 'Text', 'Číslo', 100), (2558, 'Text', 'Názov', 200)) c (id, type, caption, idx),
           LATERAL (VALUES ('ElementType', '$app\Components.dll@nsComponents.AdvancedGrid' || c.type || 'Column', 'True'),
                           ('DataDefault', 'c' || c.id, 'True'), ('Caption', c.caption, 'False'),
                           ('VisibleIndex', c.idx::text, 'False')) p (propertyname, propertyvalue, ismetaproperty)),
ins AS (
    INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
    SELECT id, propertyname, propertyvalue, ismetaproperty FROM v)
INSERT INTO mele_element_property (elementfk, propertyfk) SELECT elementfk, id FROM v;

-- (child, parent): windows' contents, the windows a grid or combo shows, grid columns and their fields
INSERT INTO mele_elements (elementfk, parentelementfk) VALUES
    (210, 2500), (207, 2500), (190, 2500), (66003, 2500), (2501, 2500), (66001, 2500), (66002, 2500), (1800, 2500),
    (416, 2500), (335, 2500), (1887, 2500), (4522, 2500),
    (2510, 416), (2531, 416), (2532, 416), (2533, 416), (2534, 416), (2535, 416), (2536, 416),
    (2511, 2510), (2512, 2510), (2513, 2510), (2514, 2510), (2515, 2510), (2516, 2510),
    (2511, 2531), (2512, 2532), (2513, 2533), (2514, 2534), (2515, 2535), (2516, 2536),
    (2517, 335), (2537, 335), (2538, 335), (2518, 2517), (2519, 2517), (2518, 2537), (2519, 2538),
    (2540, 1887), (2542, 1887), (2541, 2540), (2541, 2542),
    (2520, 4522), (4545, 4522), (4523, 4522), (4561, 4522), (1819, 4545), (1256, 4523),
    (1819, 2520), (1256, 2520), (2521, 2520), (2522, 2520),
    (2551, 2550), (2500, 2551), (2552, 2551), (2553, 2551), (190, 2552), (2501, 2553),
    (2556, 2555), (2520, 2556), (2557, 2556), (2558, 2556), (1819, 2557), (1256, 2558);

-- keys: FK14 document, FK41 project, FK47 state, FK49 attachment (FK20 item: the demo's key 20)
INSERT INTO meta_key (keyid, keyvalue) VALUES (60, 'FK14'), (61, 'FK41'), (62, 'FK47'), (63, 'FK49');
SELECT setval('meta_key_keyid_seq', (SELECT max(keyid) FROM meta_key));
INSERT INTO meta_egk_info (egkinfoid, egkname) VALUES (60, 'Položky dokladu'), (61, 'Prílohy dokladu'), (62, 'Stav dokladu'), (63, 'Projekt dokladu');
SELECT setval('meta_egk_info_egkinfoid_seq', (SELECT max(egkinfoid) FROM meta_egk_info));
INSERT INTO mele_elem_group_keys (elementfk, sourcekeyfk, destkeyfk, egkinfofk, egktypefk)
SELECT k.element, 60, k.dest, k.info, egktypeid FROM meta_egk_type, (VALUES (416, 20, 60), (335, 63, 61), (1887, 62, 62), (4522, 61, 63)) k (element, dest, info)
 WHERE egktypename = 'STANDARD';

INSERT INTO meta_menu (menuid, menutext) VALUES (60, 'ERP');
SELECT setval('meta_menu_menuid_seq', (SELECT max(menuid) FROM meta_menu));
INSERT INTO mele_element_menu (menufk, elementfk) VALUES (60, 2550), (60, 2555);

SELECT compile_metadata();
