-- Complaint, service and work-order sheets: reports 1, 2, 10, 11, 12, 20, 21, 1200, 1201 on window
-- 2200 Complaint, 100, 101, 1100, 1101 on 2205 Complaint (small), 900-903 on 2207 Complaint (building), all three
-- over table reklamacia (key FK7), and 1300 on 2209 Work order; list window 2212 Service (menu 30).
-- Fixed element ids the code reads: combos 36, 526, 676 (FormMeta.CustomFunctions.cs, FormMeta.GalmerixComplaint.cs), the
-- placeholders of nsMojeEnumsAll (64001...) and of FormMeta's ElementId (63001...), the firm combo's columns
-- 709-715 (c709...). GarmeZo's given SQL links a customer and a car through dale fk1 and fk2, which the demo's
-- own rows point at demo_item / demo_category: those two dale columns lose their references here.
DO $$
DECLARE t text;
BEGIN
    FOREACH t IN ARRAY ARRAY['zakaznik', 'data_moja_firma', 'typ_zakazkoveho_listu', 'zakazkovy_list', 'auto',
            'reklamacia', 'vyrobca', 'typ_reklamacie', 'model_vyrobku', 'sposob_vybavenia', 'reklamacie_moja_firma'] LOOP
        EXECUTE format('CREATE TABLE IF NOT EXISTS %I (id integer PRIMARY KEY, validfrom timestamp NOT NULL, lastchange
            timestamp NOT NULL, validto timestamp, createdbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
            changedbyfk integer NOT NULL DEFAULT -1 REFERENCES app_user (userid), isrecordclosed varchar(5),
            issystemrecord varchar(5))', t);
        EXECUTE format('CREATE SEQUENCE IF NOT EXISTS %I', t || '_id_seq');
    END LOOP;
END $$;

ALTER TABLE zakaznik ADD COLUMN IF NOT EXISTS cislo_zakaznika varchar(255), ADD COLUMN IF NOT EXISTS firma varchar(255),
    ADD COLUMN IF NOT EXISTS meno varchar(255), ADD COLUMN IF NOT EXISTS priezvisko varchar(255),
    ADD COLUMN IF NOT EXISTS ulica varchar(255), ADD COLUMN IF NOT EXISTS mesto varchar(255),
    ADD COLUMN IF NOT EXISTS psc varchar(255), ADD COLUMN IF NOT EXISTS telefon varchar(255),
    ADD COLUMN IF NOT EXISTS email varchar(255), ADD COLUMN IF NOT EXISTS vlastnik_uctu varchar(255),
    ADD COLUMN IF NOT EXISTS cislo_uctu varchar(255), ADD COLUMN IF NOT EXISTS kod_banky varchar(255),
    ADD COLUMN IF NOT EXISTS banka varchar(255);
ALTER TABLE data_moja_firma ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS ulica varchar(255),
    ADD COLUMN IF NOT EXISTS psc varchar(255), ADD COLUMN IF NOT EXISTS mesto varchar(255),
    ADD COLUMN IF NOT EXISTS ico varchar(255), ADD COLUMN IF NOT EXISTS dic varchar(255),
    ADD COLUMN IF NOT EXISTS telefon varchar(255), ADD COLUMN IF NOT EXISTS email varchar(255),
    ADD COLUMN IF NOT EXISTS web varchar(255), ADD COLUMN IF NOT EXISTS logo integer;
ALTER TABLE typ_zakazkoveho_listu ADD COLUMN IF NOT EXISTS nazov varchar(255), ADD COLUMN IF NOT EXISTS popis text;
ALTER TABLE auto ADD COLUMN IF NOT EXISTS ecv varchar(255), ADD COLUMN IF NOT EXISTS znacka varchar(255),
    ADD COLUMN IF NOT EXISTS model varchar(255), ADD COLUMN IF NOT EXISTS kod_motora varchar(255),
    ADD COLUMN IF NOT EXISTS objem_motora varchar(255), ADD COLUMN IF NOT EXISTS prva_evidencia_rok_vyroby timestamp;
ALTER TABLE zakazkovy_list ADD COLUMN IF NOT EXISTS cislo varchar(255), ADD COLUMN IF NOT EXISTS oprava varchar(255),
    ADD COLUMN IF NOT EXISTS datum_prijatia timestamp, ADD COLUMN IF NOT EXISTS dph double precision,
    ADD COLUMN IF NOT EXISTS tlac varchar(5);
ALTER TABLE vyrobca ADD COLUMN nazov varchar(255);
ALTER TABLE typ_reklamacie ADD COLUMN nazov varchar(255);
ALTER TABLE model_vyrobku ADD COLUMN nazov varchar(255);
ALTER TABLE sposob_vybavenia ADD COLUMN nazov varchar(255);
ALTER TABLE reklamacie_moja_firma ADD COLUMN nazov_firmy varchar(255), ADD COLUMN ulica_a_cislo varchar(255),
    ADD COLUMN psc varchar(255), ADD COLUMN mestoobec varchar(255), ADD COLUMN ico varchar(255),
    ADD COLUMN telefon varchar(255), ADD COLUMN email varchar(255);
-- the complaint: fields of window 2200 (Dorrivex, Rozšírené, Uniq), 2205 (small apps) and 2207 (building), and
-- the building complaint's columns that only reklamacia_report_view reads
ALTER TABLE reklamacia ADD COLUMN cislo_vyrobku varchar(255), ADD COLUMN cislo_faktury varchar(255),
    ADD COLUMN model varchar(255), ADD COLUMN imei_in varchar(255), ADD COLUMN imei_out varchar(255),
    ADD COLUMN popis_zavady text, ADD COLUMN servisna_sprava text, ADD COLUMN vyjadrenie_servisu text,
    ADD COLUMN datum_predaja timestamp, ADD COLUMN datum_reklamacie timestamp,
    ADD COLUMN datum_prijatia_na_reklamaciu timestamp, ADD COLUMN datum_odoslania_zakaznikovi timestamp,
    ADD COLUMN id_reklamacie varchar(255), ADD COLUMN datum_prijatia_reklamacie timestamp,
    ADD COLUMN firma varchar(255), ADD COLUMN meno varchar(255), ADD COLUMN priezvisko varchar(255),
    ADD COLUMN ulica varchar(255), ADD COLUMN mesto_obec varchar(255), ADD COLUMN psc varchar(255),
    ADD COLUMN telefon varchar(255), ADD COLUMN email varchar(255), ADD COLUMN doklad_o_kupe varchar(255),
    ADD COLUMN nazov_produktu varchar(255), ADD COLUMN vyrobne_cislo varchar(255),
    ADD COLUMN prislusenstvo_stav_produktu text, ADD COLUMN poznamka_k_vybaveniu text,
    ADD COLUMN reklamacia_c varchar(255), ADD COLUMN ucastnik_1 varchar(255), ADD COLUMN ucastnik_2 varchar(255),
    ADD COLUMN ucastnik_3 varchar(255), ADD COLUMN spolocnost_1 varchar(255), ADD COLUMN spolocnost_2 varchar(255),
    ADD COLUMN spolocnost_3 varchar(255), ADD COLUMN rozdelovnik_1 varchar(255), ADD COLUMN rozdelovnik_2 varchar(255),
    ADD COLUMN rozdelovnik_3 varchar(255), ADD COLUMN zaver_z_obhliadky text, ADD COLUMN pripomienky_ucastnikov text,
    ADD COLUMN vybavuje varchar(255), ADD COLUMN postupene varchar(255), ADD COLUMN obhliadka_datum timestamp,
    ADD COLUMN obhliadka_cas varchar(255), ADD COLUMN objekt_cislo varchar(255), ADD COLUMN objekt_typ varchar(255),
    ADD COLUMN objekt_ulica varchar(255), ADD COLUMN objekt_mesto varchar(255), ADD COLUMN zmluva_c varchar(255),
    ADD COLUMN prevzaty_do_uzivania timestamp;

ALTER TABLE dale ADD COLUMN IF NOT EXISTS fk5 integer, ADD COLUMN IF NOT EXISTS fk7 integer,
    ADD COLUMN IF NOT EXISTS fk232 integer, ADD COLUMN IF NOT EXISTS fk233 integer, ADD COLUMN IF NOT EXISTS fk234 integer,
    ADD COLUMN IF NOT EXISTS fk235 integer, ADD COLUMN IF NOT EXISTS fk236 integer, ADD COLUMN IF NOT EXISTS fk238 integer,
    ADD COLUMN IF NOT EXISTS fk239 integer,
    DROP CONSTRAINT IF EXISTS dale_fk1_fkey, DROP CONSTRAINT IF EXISTS dale_fk2_fkey;

-- the building complaint as the sheets 900-903 read it: complaint (r_), customer (z_), object (o_) and its sale (po_)
CREATE VIEW reklamacia_report_view AS
SELECT r.id AS r_id, r.reklamacia_c AS r_cislo, r.vybavuje AS r_vybavuje, r.postupene AS r_postupene,
       r.servisna_sprava AS r_popis_reklamacie, r.popis_zavady AS r_popis_zavad,
       r.vyjadrenie_servisu AS r_vyjadrenie_k_obhliadke, r.datum_prijatia_na_reklamaciu AS r_prijatie,
       r.obhliadka_datum AS r_obhliadka_datum, r.obhliadka_cas AS r_obhliadka_cas,
       r.objekt_cislo AS o_cislo, r.objekt_typ AS o_typ, r.objekt_ulica AS o_ulica, r.objekt_mesto AS o_mesto,
       r.cislo_faktury AS po_cislo, r.zmluva_c AS po_zmluva_c, r.prevzaty_do_uzivania AS po_prevzaty_do_uzivania,
       z.cislo_zakaznika AS z_cislo, z.firma AS z_firma, z.meno AS z_meno, z.priezvisko AS z_priezvisko,
       z.ulica AS z_ulica, z.mesto AS z_mesto, z.psc AS z_psc, z.telefon AS z_telefon, z.email AS z_email
  FROM reklamacia r
  LEFT JOIN dale d ON d.fk7 = r.id AND d.fk5 IS NOT NULL AND d.validto IS NULL
  LEFT JOIN zakaznik z ON z.id = d.fk5 AND z.validto IS NULL
 WHERE r.validto IS NULL;

INSERT INTO meta_file (fileid, filename, content) VALUES (2200, 'logo.png', decode(
    '89504e470d0a1a0a0000000d4948445200000001000000010802000000907753de0000000c49444154789c63f8ffff3f0005fe02fe0def46b80000000049454e44ae426082', 'hex'));
SELECT setval('meta_file_fileid_seq', (SELECT max(fileid) FROM meta_file));
-- GarmeZo's sheet reads the firm with id 1
INSERT INTO data_moja_firma (id, validfrom, lastchange, nazov, ulica, psc, mesto, ico, dic, telefon, email, web, logo)
VALUES (1, now(), now(), 'Servis Demo s.r.o.', 'Hlavná 1', '811 01', 'Bratislava', '12345678', '2020123456',
        '+421 2 1234 5678', 'servis@example.com', 'www.example.com', 2200) ON CONFLICT (id) DO NOTHING;
INSERT INTO reklamacie_moja_firma (id, validfrom, lastchange, nazov_firmy, ulica_a_cislo, psc, mestoobec, ico, telefon, email)
VALUES (2200, now(), now(), 'Reklamácie Demo s.r.o.', 'Nábrežná 5', '040 01', 'Košice', '87654321', '+421 55 765 4321', 'reklamacie@example.com');
INSERT INTO zakaznik (id, validfrom, lastchange, cislo_zakaznika, firma, meno, priezvisko, ulica, mesto, psc, telefon,
    email, vlastnik_uctu, cislo_uctu, kod_banky, banka) VALUES
    (2200, now(), now(), 'Z-001', '', 'Ján', 'Novák', 'Lipová 3', 'Žilina', '010 01', '+421 900 111 222',
     'jan.novak@example.com', 'Ján Novák', 'SK3112000000198742637541', '1100', 'Demo banka'),
    (2201, now(), now(), 'Z-002', 'Kovo a.s.', 'Eva', 'Malá', 'Dlhá 7', 'Nitra', '949 01', '+421 900 333 444',
     'eva.mala@example.com', 'Kovo a.s.', 'SK6807200002891987426353', '0720', 'Druhá banka');
INSERT INTO vyrobca (id, validfrom, lastchange, nazov) VALUES (2200, now(), now(), 'Acme'), (2201, now(), now(), 'Globex');
INSERT INTO typ_reklamacie (id, validfrom, lastchange, nazov) VALUES (2200, now(), now(), 'Záručná'), (2201, now(), now(), 'Pozáručná');
INSERT INTO model_vyrobku (id, validfrom, lastchange, nazov) VALUES (2200, now(), now(), 'Phone X1'), (2201, now(), now(), 'Drill D5');
INSERT INTO sposob_vybavenia (id, validfrom, lastchange, nazov) VALUES (2200, now(), now(), 'Oprava'), (2201, now(), now(), 'Výmena');
INSERT INTO reklamacia VALUES
    (2200, now(), now(), NULL, -1, -1, NULL, NULL, 'V-100', 'F-2024-17', 'X1', '356938035643809', '356938035643817',
     'Nenabíja sa.', 'Vymenený konektor.', 'Uznaná.', '2024-01-10', '2024-03-01', '2024-03-02', '2024-03-20',
     'R-100', '2024-03-02', '', 'Ján', 'Novák', 'Lipová 3', 'Žilina', '010 01', '+421 900 111 222',
     'jan.novak@example.com', 'FA 17/2024', 'Phone X1', 'SN-4711', 'Nabíjačka, krabica', 'Do 30 dní.',
     'RB-100', 'Peter Horák', 'Ján Novák', NULL, 'Servis Demo', 'Kovo a.s.', NULL, 'Investor', 'Stavba', NULL,
     'Oprava omietky.', 'Bez pripomienok.', 'Peter Horák', 'Stavba Plus', '2024-03-05', '10:00', '12', 'A',
     'Lipová 3', 'Žilina', 'ZM-5', '2023-06-30'),
    (2201, now(), now(), NULL, -1, -1, NULL, NULL, 'V-200', 'F-2024-29', 'D5', '', '',
     'Motor sa prehrieva.', 'Vymenené uhlíky.', 'Neuznaná.', '2023-11-05', '2024-04-08', '2024-04-09', NULL,
     'R-200', '2024-04-09', 'Kovo a.s.', 'Eva', 'Malá', 'Dlhá 7', 'Nitra', '949 01', '+421 900 333 444',
     'eva.mala@example.com', 'FA 29/2024', 'Drill D5', 'SN-0815', 'Kufor', 'Po výmene.',
     'RB-200', 'Eva Malá', NULL, NULL, 'Kovo a.s.', NULL, NULL, 'Správca', NULL, NULL,
     'Trhlina v dlažbe.', 'Žiadne.', 'Eva Malá', 'Dlažby s.r.o.', '2024-04-12', '14:30', '7', 'B',
     'Dlhá 7', 'Nitra', 'ZM-9', '2022-09-15');
INSERT INTO auto (id, validfrom, lastchange, ecv, znacka, model, kod_motora, objem_motora, prva_evidencia_rok_vyroby) VALUES
    (2200, now(), now(), 'ZA123AB', 'Škoda', 'Octavia', 'CRKB', '1968', '2017-05-01'),
    (2201, now(), now(), 'NR456CD', 'Ford', 'Focus', 'M9DA', '1560', '2015-02-01');
INSERT INTO typ_zakazkoveho_listu (id, validfrom, lastchange, nazov, popis) VALUES
    (2200, now(), now(), 'Servis', 'Pravidelný servis podľa plánu výrobcu.'),
    (2201, now(), now(), 'Oprava', 'Oprava po poruche.');
INSERT INTO zakazkovy_list (id, validfrom, lastchange, cislo, oprava, datum_prijatia, dph, tlac) VALUES
    (2200, now(), now(), 'ZL-2024-001', 'Marek Kováč', '2024-05-06', 20, 'False'),
    (2201, now(), now(), 'ZL-2024-002', 'Tomáš Hudák', '2024-05-07', 20, 'False');
-- the complaints' customer, manufacturer, type, model, settlement and firm; customers' cars; the orders' car and type
INSERT INTO dale (fk7, fk5) VALUES (2200, 2200), (2201, 2201);
INSERT INTO dale (fk7, fk232) VALUES (2200, 2200), (2201, 2201);
INSERT INTO dale (fk7, fk233) VALUES (2200, 2200), (2201, 2201);
INSERT INTO dale (fk7, fk234) VALUES (2200, 2200), (2201, 2201);
INSERT INTO dale (fk7, fk236) VALUES (2200, 2200), (2201, 2201);
INSERT INTO dale (fk7, fk238) VALUES (2200, 1), (2201, 1);
INSERT INTO dale (fk1, fk2) VALUES (2200, 2200), (2201, 2201);
INSERT INTO dale (fk239, fk2) VALUES (2200, 2200), (2201, 2201);
INSERT INTO dale (fk239, fk235) VALUES (2200, 2200), (2201, 2201);
SELECT setval('zakaznik_id_seq', (SELECT max(id) FROM zakaznik)),
       setval('data_moja_firma_id_seq', (SELECT max(id) FROM data_moja_firma)),
       setval('typ_zakazkoveho_listu_id_seq', (SELECT max(id) FROM typ_zakazkoveho_listu)),
       setval('zakazkovy_list_id_seq', (SELECT max(id) FROM zakazkovy_list)),
       setval('auto_id_seq', (SELECT max(id) FROM auto)),
       setval('reklamacia_id_seq', (SELECT max(id) FROM reklamacia)),
       setval('vyrobca_id_seq', (SELECT max(id) FROM vyrobca)),
       setval('typ_reklamacie_id_seq', (SELECT max(id) FROM typ_reklamacie)),
       setval('model_vyrobku_id_seq', (SELECT max(id) FROM model_vyrobku)),
       setval('sposob_vybavenia_id_seq', (SELECT max(id) FROM sposob_vybavenia)),
       setval('reklamacie_moja_firma_id_seq', (SELECT max(id) FROM reklamacie_moja_firma));

-- windows (id, name, table, key id, key, text, size, reports)
CREATE TEMP TABLE w17 (id, name, tab, keyid, keyvalue, text, size, reports) AS VALUES
    (2200, 'Complaint', 'reklamacia', 30, 'FK7', 'Complaint', '820, 600', '1;2;10;11;12;20;21;1200;1201'),
    (2201, 'Customer', 'zakaznik', 31, 'FK5', 'Customer', '820, 420', NULL),
    (2202, 'Manufacturer', 'vyrobca', 32, 'FK232', 'Manufacturer', '440, 140', NULL),
    (2203, 'ComplaintType', 'typ_reklamacie', 33, 'FK233', 'Complaint type', '440, 140', NULL),
    (2204, 'ProductModel', 'model_vyrobku', 34, 'FK234', 'Model', '440, 140', NULL),
    (2205, 'ComplaintSmall', 'reklamacia', 30, 'FK7', 'Complaint (small)', '820, 620', '100;101;1100;1101'),
    (2206, 'Settlement', 'sposob_vybavenia', 36, 'FK236', 'Settlement', '440, 140', NULL),
    (2207, 'ComplaintBuilding', 'reklamacia', 30, 'FK7', 'Complaint (building)', '820, 600', '900;901;902;903'),
    (2208, 'Firm', 'data_moja_firma', 38, 'FK238', 'Firm', '820, 280', NULL),
    (2209, 'WorkOrder', 'zakazkovy_list', 39, 'FK239', 'Work order', '820, 380', '1300'),
    (2210, 'Car', 'auto', 2, 'FK2', 'Car', '820, 260', NULL),
    (2211, 'WorkOrderType', 'typ_zakazkoveho_listu', 35, 'FK235', 'Work order type', '440, 200', NULL);
-- fields (id, window, column, type, caption, place)
CREATE TEMP TABLE f17 (id, win, col, type, caption, pos) AS VALUES
    (2237, 2200, 'cislo_vyrobku', 'Text', 'Product no.', 0), (2238, 2200, 'cislo_faktury', 'Text', 'Invoice no.', 1),
    (2239, 2200, 'model', 'Text', 'Model', 2), (2240, 2200, 'imei_in', 'Text', 'IMEI in', 3),
    (2241, 2200, 'imei_out', 'Text', 'IMEI out', 4), (2242, 2200, 'popis_zavady', 'Text', 'Fault', 5),
    (2243, 2200, 'servisna_sprava', 'Text', 'Service report', 6), (2244, 2200, 'vyjadrenie_servisu', 'Text', 'Service statement', 7),
    (2245, 2200, 'datum_predaja', 'Date', 'Sold', 8), (2246, 2200, 'datum_reklamacie', 'Date', 'Claimed', 9),
    (2247, 2200, 'datum_prijatia_na_reklamaciu', 'Date', 'Received', 10), (2248, 2200, 'datum_odoslania_zakaznikovi', 'Date', 'Sent back', 11),
    (2249, 2205, 'id_reklamacie', 'Text', 'Complaint no.', 0), (2250, 2205, 'datum_predaja', 'Date', 'Sold', 1),
    (2251, 2205, 'datum_prijatia_reklamacie', 'Date', 'Received', 2), (2252, 2205, 'firma', 'Text', 'Company', 3),
    (2253, 2205, 'meno', 'Text', 'First name', 4), (2254, 2205, 'priezvisko', 'Text', 'Surname', 5),
    (2255, 2205, 'ulica', 'Text', 'Street', 6), (2256, 2205, 'mesto_obec', 'Text', 'Town', 7),
    (2257, 2205, 'psc', 'Text', 'Postcode', 8), (2258, 2205, 'telefon', 'Text', 'Phone', 9),
    (2259, 2205, 'email', 'Text', 'E-mail', 10), (2260, 2205, 'doklad_o_kupe', 'Text', 'Receipt', 11),
    (2261, 2205, 'nazov_produktu', 'Text', 'Product', 12), (2262, 2205, 'vyrobne_cislo', 'Text', 'Serial no.', 13),
    (2263, 2205, 'popis_zavady', 'Text', 'Fault', 14), (2264, 2205, 'prislusenstvo_stav_produktu', 'Text', 'Accessories, state', 15),
    (2265, 2205, 'poznamka_k_vybaveniu', 'Text', 'Settlement note', 16),
    (2267, 2207, 'reklamacia_c', 'Text', 'Complaint no.', 0), (2268, 2207, 'ucastnik_1', 'Text', 'Participant 1', 1),
    (2269, 2207, 'ucastnik_2', 'Text', 'Participant 2', 2), (2270, 2207, 'ucastnik_3', 'Text', 'Participant 3', 3),
    (2271, 2207, 'spolocnost_1', 'Text', 'Company 1', 4), (2272, 2207, 'spolocnost_2', 'Text', 'Company 2', 5),
    (2273, 2207, 'spolocnost_3', 'Text', 'Company 3', 6), (2274, 2207, 'rozdelovnik_1', 'Text', 'Copy to 1', 7),
    (2275, 2207, 'rozdelovnik_2', 'Text', 'Copy to 2', 8), (2276, 2207, 'rozdelovnik_3', 'Text', 'Copy to 3', 9),
    (2277, 2207, 'zaver_z_obhliadky', 'Text', 'Conclusion', 10), (2278, 2207, 'pripomienky_ucastnikov', 'Text', 'Remarks', 11),
    (2286, 2201, 'cislo_zakaznika', 'Text', 'Customer no.', 0), (2287, 2201, 'firma', 'Text', 'Company', 1),
    (2288, 2201, 'meno', 'Text', 'First name', 2), (2289, 2201, 'priezvisko', 'Text', 'Surname', 3),
    (2290, 2201, 'ulica', 'Text', 'Street', 4), (2291, 2201, 'mesto', 'Text', 'Town', 5),
    (2292, 2201, 'psc', 'Text', 'Postcode', 6), (2293, 2201, 'telefon', 'Text', 'Phone', 7),
    (2294, 2201, 'email', 'Text', 'E-mail', 8), (2295, 2201, 'vlastnik_uctu', 'Text', 'Account holder', 9),
    (2296, 2201, 'cislo_uctu', 'Text', 'Account no.', 10), (2297, 2201, 'kod_banky', 'Text', 'Bank code', 11),
    (2298, 2201, 'banka', 'Text', 'Bank', 12),
    (2279, 2208, 'nazov', 'Text', 'Name', 0), (2280, 2208, 'ulica', 'Text', 'Street', 1), (2281, 2208, 'mesto', 'Text', 'Town', 2),
    (2282, 2208, 'psc', 'Text', 'Postcode', 3), (2283, 2208, 'ico', 'Text', 'Reg. no.', 4), (2284, 2208, 'telefon', 'Text', 'Phone', 5),
    (2285, 2208, 'email', 'Text', 'E-mail', 6),
    (2221, 2202, 'nazov', 'Text', 'Name', 0), (2222, 2203, 'nazov', 'Text', 'Name', 0), (2223, 2204, 'nazov', 'Text', 'Name', 0),
    (2224, 2206, 'nazov', 'Text', 'Name', 0), (2225, 2211, 'nazov', 'Text', 'Name', 0), (2226, 2211, 'popis', 'Text', 'Description', 1),
    (2227, 2210, 'ecv', 'Text', 'Plate', 0), (2228, 2210, 'znacka', 'Text', 'Make', 1), (2229, 2210, 'model', 'Text', 'Model', 2),
    (2230, 2210, 'kod_motora', 'Text', 'Engine code', 3), (2231, 2210, 'objem_motora', 'Text', 'Engine size', 4),
    (2232, 2210, 'prva_evidencia_rok_vyroby', 'Date', 'First registered', 5),
    (64009, 2209, 'cislo', 'Plain', 'Number', 0), (64008, 2209, 'oprava', 'Text', 'Mechanic', 1),
    (64007, 2209, 'datum_prijatia', 'Date', 'Car received', 2), (64006, 2209, 'dph', 'Number', 'VAT %', 3),
    (64003, 2209, 'tlac', 'Check', 'Printed', 4);
-- combos (id, window, target window, advanced, caption, place)
CREATE TEMP TABLE c17 (id, win, target, adv, caption, pos) AS VALUES
    (2235, 2200, 2201, false, 'Customer', 12), (36, 2200, 2202, false, 'Manufacturer', 13),
    (526, 2200, 2203, false, 'Complaint type', 14), (676, 2200, 2204, true, 'Model (list)', 15),
    (64001, 2205, 2203, false, 'Complaint type', 17), (64002, 2205, 2206, false, 'Settlement', 18),
    (2236, 2207, 2201, false, 'Customer', 12), (63001, 2207, 2203, false, 'Complaint type', 13),
    (63002, 2207, 2208, true, 'Firm', 14), (63003, 2207, 2206, false, 'Settlement', 15),
    (64004, 2209, 2210, true, 'Car', 10), (64005, 2209, 2211, false, 'Work order type', 11);
-- columns of the advanced combos and of the list window's grids (id, parent, field, caption)
CREATE TEMP TABLE g17 (id, parent, field, caption) AS VALUES
    (2234, 676, 2223, 'Model'), (709, 63002, 2279, 'Name'), (710, 63002, 2280, 'Street'), (711, 63002, 2281, 'Town'),
    (712, 63002, 2282, 'Postcode'), (713, 63002, 2283, 'Reg. no.'), (714, 63002, 2284, 'Phone'), (715, 63002, 2285, 'E-mail'),
    (2233, 64004, 2227, 'Plate'), (2217, 2213, 2239, 'Model'), (2218, 2214, 2249, 'Complaint no.'),
    (2219, 2215, 2267, 'Complaint no.'), (2220, 2216, 64009, 'Number');
-- the list window Service and its grids (id, window shown)
CREATE TEMP TABLE l17 (id, target, caption) AS VALUES
    (2213, 2200, 'Complaints'), (2214, 2205, 'Complaints (small)'), (2215, 2207, 'Complaints (building)'), (2216, 2209, 'Work orders');

INSERT INTO meta_element (elementid, elementname)
SELECT id, name FROM w17
UNION ALL SELECT id, 'Field_' || col FROM f17
UNION ALL SELECT id, 'Combo_' || caption FROM c17
UNION ALL SELECT id, 'Col_' || caption FROM g17
UNION ALL SELECT id, 'Grid_' || caption FROM l17
UNION ALL SELECT 2212, 'Service';
SELECT setval('meta_element_elementid_seq', (SELECT max(elementid) FROM meta_element));

WITH v AS (
    SELECT w.id AS elementfk, p.*, nextval('meta_property_propertyid_seq')::integer AS id
      FROM w17 w, LATERAL (VALUES ('ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
                                  ('ElementData', w.tab, 'True'), ('MasterKeyFk', w.keyid::text, 'True'),
                                  ('Text', w.text, 'False'), ('Size', w.size, 'False'),
                                  ('Reports', w.reports, 'False')) p (propertyname, propertyvalue, ismetaproperty)
     WHERE p.propertyvalue IS NOT NULL
    UNION ALL
    SELECT f.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM f17 f, LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.' || CASE f.type
                                        WHEN 'Text' THEN 'MetaTextBoxWithLabel' WHEN 'Date' THEN 'MetaDateTimePickerWithLabel'
                                        WHEN 'Number' THEN 'MetaNumberBoxWithLabel' WHEN 'Check' THEN 'MetaCheckBox'
                                        ELSE 'MetaTextBox' END, 'True'),
                                  ('ElementData', f.col, 'True'),
                                  ('DataProperty', CASE f.type WHEN 'Date' THEN 'Value' WHEN 'Number' THEN 'Value'
                                                   WHEN 'Check' THEN 'Checked' ELSE 'Text' END, 'True'),
                                  (CASE WHEN f.type IN ('Check', 'Plain') THEN 'Text' ELSE 'Caption' END,
                                   CASE WHEN f.type = 'Plain' THEN NULL ELSE f.caption END, 'False'),
                                  ('Location', (10 + f.pos / 10 * 400) || ', ' || (10 + f.pos % 10 * 50 + CASE WHEN f.type IN ('Check', 'Plain') THEN 20 ELSE 0 END), 'False'),
                                  ('Width', '380', 'False')) p (propertyname, propertyvalue, ismetaproperty)
     WHERE p.propertyvalue IS NOT NULL
    UNION ALL
    SELECT c.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM c17 c, LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.Meta' || CASE WHEN c.adv THEN 'Advanced' ELSE '' END || 'ComboBoxWithLabel', 'True'),
                                  ('ElementData', 'coalesce($srctab.' || CASE c.target WHEN 2201 THEN 'priezvisko' WHEN 2210 THEN 'ecv' ELSE 'nazov' END || '||'''','''')', 'True'),
                                  ('DataProperty', 'SelectedValue', 'True'), ('DisplayData', 'All', 'True'), ('RefTabDale', 'dale', 'True'),
                                  ('Caption', c.caption, 'False'),
                                  ('Location', (10 + c.pos / 10 * 400) || ', ' || (10 + c.pos % 10 * 50), 'False'),
                                  ('Width', '380', 'False')) p (propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT g.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM g17 g, LATERAL (VALUES ('ElementType', '$app\Components.dll@nsComponents.AdvancedGridTextColumn', 'True'),
                                  ('DataDefault', 'c' || g.id, 'True'), ('Caption', g.caption, 'False'),
                                  ('VisibleIndex', (g.id % 100 * 10)::text, 'False')) p (propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT l.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM l17 l, LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
                                  ('DisplayData', 'All', 'True'), ('Caption', l.caption, 'False'),
                                  ('Location', (10 + (l.id - 2213) % 2 * 300) || ', ' || (10 + (l.id - 2213) / 2 * 200), 'False'),
                                  ('Size', '290, 190', 'False')) p (propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT 2212, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES ('ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'), ('Text', 'Service', 'False'),
                   ('Size', '640, 480', 'False')) p (propertyname, propertyvalue, ismetaproperty)),
ins AS (
    INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
    SELECT id, propertyname, propertyvalue, ismetaproperty FROM v)
INSERT INTO mele_element_property (elementfk, propertyfk) SELECT elementfk, id FROM v;

INSERT INTO mele_elements (elementfk, parentelementfk)
SELECT id, win FROM f17 UNION ALL SELECT id, win FROM c17 UNION ALL SELECT target, id FROM c17
UNION ALL SELECT id, parent FROM g17 UNION ALL SELECT field, id FROM g17
UNION ALL SELECT id, 2212 FROM l17 UNION ALL SELECT target, id FROM l17;

INSERT INTO meta_key (keyid, keyvalue) SELECT DISTINCT keyid, keyvalue FROM w17 WHERE keyid >= 30;
SELECT setval('meta_key_keyid_seq', (SELECT max(keyid) FROM meta_key));
INSERT INTO meta_egk_info (egkinfoid, egkname) SELECT DISTINCT CASE t.keyid WHEN 2 THEN 37 ELSE t.keyid END, 'Link_' || t.keyid FROM c17 c, w17 t WHERE t.id = c.target;
SELECT setval('meta_egk_info_egkinfoid_seq', (SELECT max(egkinfoid) FROM meta_egk_info));
INSERT INTO mele_elem_group_keys (elementfk, sourcekeyfk, destkeyfk, egkinfofk, egktypefk)
SELECT c.id, w.keyid, t.keyid, CASE t.keyid WHEN 2 THEN 37 ELSE t.keyid END, egktypeid FROM c17 c, w17 w, w17 t, meta_egk_type
 WHERE w.id = c.win AND t.id = c.target AND egktypename = 'STANDARD';

INSERT INTO meta_menu (menuid, menutext) VALUES (30, 'Service');
SELECT setval('meta_menu_menuid_seq', (SELECT max(menuid) FROM meta_menu));
INSERT INTO mele_element_menu (menufk, elementfk) VALUES (30, 2212);
DROP TABLE w17, f17, c17, g17, l17;

SELECT compile_metadata();
