#!/bin/bash
# Checks the database loaded by db/load.sh with the SQL the program sends; exits non-zero on a failure.
set -euo pipefail
export PGOPTIONS="-c client_min_messages=warning"
PGBIN=${PGBIN:-/usr/lib/postgresql/15/bin}
HASH=MP4QPFyd3R5VGhcOhVNAM6WcXG9Qm4wQHtSJ1wzerdJDbKgyP7TNnjaZzfopIxE0   # Common.ComputeHash("demo", 64)
KEY='7, 2, 223, 86, 150, 218, 7, 108, 194, 243, 136, 142, 44, 247, 82, 44, 119, 188, 194, 101, 33, 66, 16, 145'
sql() { local r=$1 pw=$2; shift 2; PGPASSWORD=$pw "$PGBIN/psql" -h 127.0.0.1 -p 5432 -U "$r" -d metaapp -X -q \
        -v ON_ERROR_STOP=1 -v h="$HASH" -v key="$KEY" -P footer=off "$@"; }

echo "== central (system login): Access.GetDBLogins / UpdateDBLogins, creator queries"
sql central central <<'SQL'
SELECT EXISTS(SELECT 0 FROM information_schema.sequences where sequence_schema='central' and sequence_name = 'app_log_sessionid_seq');
SELECT * FROM databases.get_db_logins('demo@example.com', :'h') order by loginname;
SELECT loginid FROM databases.get_db_logins('demo@example.com', :'h') \gset
SELECT count(*) AS rows_for_wrong_password FROM databases.get_db_logins('demo@example.com', 'wrong') ;
SELECT databases.set_db_login_usage(:loginid, 'demo@example.com', :'h');
SELECT databases.user_exists('demo@example.com');
SELECT -1 as scriptid, '-- Empty Application --' as appname UNION ALL SELECT scriptid, appname FROM databases.app_install_script_valid_view WHERE scriptid >= 1;
SELECT set_config('my.h', :'h', false) \g /dev/null
DO $$ BEGIN
  ASSERT (SELECT count(*) FROM databases.get_db_logins('demo@example.com', current_setting('my.h')) WHERE dbusername = 'demo' AND islastusedlogin = 'True') = 1, 'demo login not returned';
  ASSERT (SELECT count(*) FROM databases.get_db_logins('demo@example.com', 'wrong')) = 0, 'wrong password returned a login';
END $$;
SQL

echo "== demo (app login): Access, AppObjects, MetaData, compile_metadata, window SQL (rolled back)"
sql demo demo <<'SQL'
BEGIN;
SELECT EXISTS(SELECT 0 FROM information_schema.sequences where sequence_schema='demo' and sequence_name = 'app_log_sessionid_seq');
SELECT nextval('app_log_sessionid_seq');
-- Access.GetAppUserAndCheckPassword, IsUserPasswordValid, CurrentUserFullName, SetNewUserPassword
SELECT userid FROM "demo".app_user_valid_view WHERE email = 'demo@example.com' AND password = :'h';
SELECT rootuserfk, cycle FROM "demo".app_user_tree_root WHERE userfk = 1;
SELECT userid FROM "demo".app_user_valid_view WHERE userid = 1 AND password = :'h';
SELECT coalesce(firstname,'')||' '||coalesce(lastname,'') FROM app_user WHERE userid = 1;
SELECT userid, password FROM "demo".app_user WHERE userid = 1;
-- AppData.LoadAppSettings, AppData.Load (DBModelVersion 2.00), SaveUserFilters, SaveAppLog
SELECT p.* FROM "demo".meta_element_valid_view e, "demo".meta_property_valid_view p, "demo".mele_element_property_valid_view ep
 WHERE e.elementid = ep.elementfk AND p.propertyid = ep.propertyfk AND e.elementid = -2;
SELECT f.filterid, f.filtername, f.filtervalue, coalesce(f.filterpriority, 0) as filterpriority, f.isselectionfilter, f.isinnerfilter, f.validto, a.elementfk
  FROM "demo".app_filter_valid_view f, "demo".dale_app_area_valid_view a
 WHERE a.filterfk = f.filterid AND (a.userfk IS NULL OR a.userfk IN (1, -1)) AND a.acctypefk IS NULL;
SELECT e.elementid, t.acctypecode, a.userfk FROM "demo".meta_element_valid_view e, "demo".app_access_type_valid_view t, "demo".dale_app_area_valid_view a
 WHERE a.elementfk = e.elementid AND a.acctypefk = t.acctypeid AND a.userfk IN (1, -1) AND a.filterfk IS NULL;
SELECT * FROM "demo".app_filter f WHERE f.filterid IN (SELECT filterfk FROM "demo".dale_app_area_valid_view WHERE userfk = 1 AND elementfk IS NOT NULL AND acctypefk IS NULL)
   AND f.filtername = 'USER_FILTER' AND f.VALIDTO IS NULL;
SELECT TO_CHAR(now(), 'DD.MM.YYYY HH24:MI:SS') AS datetime;
SELECT * FROM "demo".dale_app_area where 1 = 2;
SELECT * FROM "demo".app_log where 1 = 2;
COPY "demo".app_log (sessionid, servername, dbname, appversion, userid, username, windowid, windowname, elementid, elementname, operationtype, operationstartdate, operationstarttime, operationenddate, operationendtime, operationduration, operationinfo, validfrom, lastchange, validto, createdbyfk, changedbyfk) FROM STDIN;
1	127.0.0.1	metaapp	01.00.000.00	1	demo@example.com	-1		-1		SESSION	01.01.2025	10:00:00.000	01.01.2025	10:00:01.000	1000		2025-01-01 10:00:01	2025-01-01 10:00:01	\N	1	1
\.
-- MetaData.Load and on-demand data
SELECT *, COALESCE(zindex, 0) AS zindex_order FROM "demo".meta_element_static_view ORDER BY COALESCE(zindex, 0) ASC, elementid ASC;
SELECT pl.elementid, mele.parentelementfk FROM "demo".meta_plelement_view pl, "demo".mele_elements_valid_view mele WHERE pl.elementid = mele.elementfk;
SELECT mele.* FROM "demo".mele_elements_valid_view mele CROSS JOIN "demo".meta_element_valid_view parent_element CROSS JOIN "demo".meta_element_valid_view child_element
 WHERE mele.parentelementfk = parent_element.elementid AND mele.elementfk = child_element.elementid ORDER BY mele.parentelementfk ASC;
SELECT p.*, ep.elementfk FROM "demo".meta_property_valid_view p, "demo".mele_element_property_valid_view ep WHERE p.propertyid = ep.propertyfk AND p.ismetaproperty IN ('False', '') ORDER BY p.propertyid ASC;
SELECT p.*, ep.elementfk FROM "demo".meta_property_valid_view p, "demo".mele_element_property_valid_view ep WHERE p.propertyid = ep.propertyfk AND p.ismetaproperty IN ('True', '') ORDER BY p.propertyid ASC;
SELECT mele.id, mele.elementfk, info.egkname, type.egktypename, source_key.keyvalue sourcekeyvalue, dest_key.keyvalue destkeyvalue
  FROM "demo".mele_elem_group_keys_valid_view mele, "demo".meta_key_valid_view source_key, "demo".meta_key_valid_view dest_key, "demo".meta_egk_info_valid_view info, "demo".meta_egk_type_valid_view type
 WHERE mele.sourcekeyfk = source_key.keyid AND mele.destkeyfk = dest_key.keyid AND mele.egkinfofk = info.egkinfoid AND mele.egktypefk = type.egktypeid;
SELECT m.*, em.elementfk FROM "demo".meta_menu_valid_view m, "demo".mele_element_menu_valid_view em WHERE m.menuid = em.menufk;
SELECT e.*, ee.elementfk FROM "demo".meta_notification_valid_view e, "demo".mele_element_notification_valid_view ee WHERE e.notificationid = ee.notificationfk;
SELECT e.*, ee.elementfk FROM "demo".meta_email_valid_view e, "demo".mele_element_email_valid_view ee WHERE e.emailid = ee.emailfk;
SELECT elementname FROM "demo".meta_element WHERE elementid = -2;
SELECT count(*) AS all_properties FROM (SELECT p.*, ep.elementfk FROM "demo".meta_property_valid_view p, "demo".mele_element_property_valid_view ep WHERE p.propertyid = ep.propertyfk ORDER BY p.propertyid ASC) x;
SELECT count(*) AS all_elements FROM (select * from "demo".meta_element_all_view) x;
-- compilation as DBMetaData.CompileMetaData runs it
SELECT databases.remove_constraints_before_app_deployment('demo');
DELETE FROM "demo".meta_element_static_view;
SELECT * FROM "demo".compile_metadata();
SELECT databases.add_constraints_after_app_deployment('demo');
DO $$ BEGIN
  ASSERT (SELECT count(*) FROM demo.meta_element_static_view) = (SELECT count(*) FROM demo.meta_element), 'static view not compiled';
  ASSERT (SELECT count(*) FROM demo.meta_element_static_view WHERE isrootwindow = 'Y' AND iswindow = 'Y') = 11, 'no root window';
  ASSERT (SELECT count(*) FROM demo.app_log) = 1, 'app_log COPY';
END $$;
-- window 3 (Item): DataSelect, grid 2 and combo 8 (ReferencedDataSelect), combo value and its save
SELECT id, validfrom, validto, lastchange, createdbyfk, changedbyfk, ISRECORDCLOSED, ISSYSTEMRECORD, name, quantity, itemdate, active
  FROM "demo".demo_item WHERE id = 1 AND validto IS NULL;
SELECT demo_item.id demo_item_id, name c11, quantity c12, itemdate c13, active c14,
       (SELECT MAX(coalesce(subdata.name||'','')) FROM "demo".demo_category subdata, "demo".dale subdale
         WHERE (subdale.FK1 = demo_item.id AND subdale.FK2 = subdata.id) AND subdale.validto IS NULL AND subdata.validto IS NULL) c15,
       demo_item.ISRECORDCLOSED ISRECORDCLOSED, demo_item.ISSYSTEMRECORD ISSYSTEMRECORD
  FROM "demo".demo_item WHERE demo_item.validto IS NULL AND demo_item.id > 0;
SELECT demo_category.id demo_category_id, coalesce(demo_category.name||'','') demo_category_X_TEXT, 'True' X_GROUP_FK1_FK2,
       demo_category.ISRECORDCLOSED ISRECORDCLOSED, demo_category.ISSYSTEMRECORD ISSYSTEMRECORD
  FROM "demo".demo_category WHERE demo_category.validto IS NULL AND demo_category.id > 0;
SELECT * FROM "demo".dale WHERE (dale.FK1 = 2 AND dale.FK2 IS NOT NULL) AND dale.validto IS NULL;
INSERT INTO "demo".dale (FK1, FK2, validfrom, createdbyfk) SELECT 2, 3, now(), 1
 WHERE NOT EXISTS (SELECT 1 FROM "demo".dale WHERE (dale.FK1 = 2 AND dale.FK2 IS NOT NULL) AND dale.validto IS NULL);
UPDATE "demo".dale SET FK1 = 2, FK2 = 3, validfrom = now(), createdbyfk = 1 WHERE (dale.FK1 = 2 AND dale.FK2 IS NOT NULL) AND dale.validto IS NULL;
SELECT nextval('demo_item_id_seq') AS new_item_id;
ROLLBACK;
SQL

echo "== create_database + create_application for a new schema, login of the new role"
cleanup="DROP SCHEMA IF EXISTS democheck CASCADE; DELETE FROM databases.app_database WHERE dbusername = 'democheck'; DROP ROLE IF EXISTS democheck;"
sql central central -c "$cleanup" 2>/dev/null
sql central central <<'SQL'
SELECT databases.create_database('Demo', '127.0.0.1', 5432, 'democheck', 'md5'||md5('checkpw'||'democheck'), '0, 0, 0, 0, 0, 0, 0, 0', :'key', :'h', false);
SQL
sql democheck checkpw <<'SQL'
INSERT INTO "democheck".app_user (userid, login, password, isrightsmodel, firstname, lastname, email, validfrom, lastchange, validto, createdbyfk, changedbyfk)
VALUES (nextval('app_user_userid_seq'), 'check_user', :'h', 'False', 'Check', 'User', 'check@example.com', now(), now(), NULL, -1, -1);
SELECT databases.create_application('Demo');
SELECT count(*) AS elements FROM "democheck".meta_element_static_view;
SQL
sql central central <<'SQL'
SELECT loginname, database, dbusername FROM databases.get_db_logins('check@example.com', :'h');
SELECT databases.CREATE_USER_TRIGGER('democheck');
SELECT set_config('my.h', :'h', false) \g /dev/null
DO $$ BEGIN
  ASSERT (SELECT dbusername FROM databases.get_db_logins('check@example.com', current_setting('my.h'))) = 'democheck', 'new login missing';
END $$;
SQL
sql democheck checkpw -c "SELECT databases.RECREATE_DATABASE();" -c "SELECT count(*) AS elements_after_recreate FROM meta_element_static_view;"
sql central central -c "$cleanup"
echo "check.sh: all checks passed"
