-- Objects of one application schema. databases.init_app_schema(schema, appname) creates them in an
-- existing schema (owned by the calling role) and inserts the base rows; create_database calls it.
-- Rows are historised: validto IS NULL is the current row, *_valid_view shows only those.
CREATE OR REPLACE FUNCTION databases.init_app_schema(p_schema text, p_appname text)
RETURNS void LANGUAGE plpgsql AS $init$
DECLARE
    old_path text := current_setting('search_path');
BEGIN
    PERFORM set_config('search_path', quote_ident(p_schema), true);

    -- users
    CREATE SEQUENCE app_user_userid_seq;
    CREATE TABLE app_user (
        userid        integer PRIMARY KEY,
        login         text,
        password      text,
        isrightsmodel text DEFAULT 'False',
        firstname     text,
        lastname      text,
        email         text,
        validfrom     timestamp NOT NULL DEFAULT now(),
        lastchange    timestamp DEFAULT now(),
        validto       timestamp,
        createdbyfk   integer NOT NULL DEFAULT -1 CONSTRAINT app_user_user_u1_fk REFERENCES app_user (userid),
        changedbyfk   integer DEFAULT -1 CONSTRAINT app_user_user_u2_fk REFERENCES app_user (userid)
    );
    CREATE VIEW app_user_valid_view AS SELECT * FROM app_user WHERE validto IS NULL;
    -- every user is its own root (rights and filters are not inherited)
    CREATE VIEW app_user_tree_root AS
        SELECT userid AS userfk, userid AS rootuserfk, false AS cycle FROM app_user_valid_view;

    -- filters, areas and access rights
    CREATE SEQUENCE app_filter_filterid_seq;
    CREATE TABLE app_filter (
        filterid          integer PRIMARY KEY,
        filtername        text,
        filtervalue       text,
        filterpriority    integer,
        isselectionfilter text DEFAULT 'False',
        isinnerfilter     text DEFAULT 'False',
        validfrom         timestamp NOT NULL DEFAULT now(),
        lastchange        timestamp DEFAULT now(),
        validto           timestamp,
        createdbyfk       integer DEFAULT -1,
        changedbyfk       integer DEFAULT -1
    );
    CREATE VIEW app_filter_valid_view AS SELECT * FROM app_filter WHERE validto IS NULL;

    CREATE TABLE app_access_type (
        acctypeid   serial PRIMARY KEY,
        acctypecode text NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1
    );
    CREATE VIEW app_access_type_valid_view AS SELECT * FROM app_access_type WHERE validto IS NULL;

    -- a row with filterfk assigns a filter, a row with acctypefk an access right (userfk NULL: everybody)
    CREATE TABLE dale_app_area (
        id          serial PRIMARY KEY,
        userfk      integer,
        elementfk   integer,
        acctypefk   integer,
        filterfk    integer,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer,
        deletedbyfk integer
    );
    CREATE VIEW dale_app_area_valid_view AS SELECT * FROM dale_app_area WHERE validto IS NULL;

    -- activity log (written with COPY, logid from its sequence)
    CREATE TABLE app_log (
        logid              serial PRIMARY KEY,
        sessionid          integer,
        servername         text,
        dbname             text,
        appversion         text,
        userid             integer,
        username           text,
        windowid           integer,
        windowname         text,
        elementid          integer,
        elementname        text,
        operationtype      text,
        operationstartdate text,
        operationstarttime text,
        operationenddate   text,
        operationendtime   text,
        operationduration  integer,
        operationinfo      text,
        validfrom          timestamp,
        lastchange         timestamp,
        validto            timestamp,
        createdbyfk        integer,
        changedbyfk        integer
    );
    CREATE SEQUENCE app_log_sessionid_seq;

    -- metadata: elements, properties and their links
    CREATE SEQUENCE meta_element_elementid_seq;
    CREATE TABLE meta_element (
        elementid   integer PRIMARY KEY,
        elementname text,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1,
        deletedbyfk integer,
        -- the metadata editor's window shows this table as its data table
        isrecordclosed varchar(5),
        issystemrecord varchar(5)
    );
    CREATE VIEW meta_element_valid_view AS SELECT * FROM meta_element WHERE validto IS NULL;

    CREATE SEQUENCE meta_property_propertyid_seq;
    CREATE TABLE meta_property (
        propertyid     integer PRIMARY KEY,
        propertyname   text NOT NULL,
        propertyvalue  text,
        ismetaproperty text NOT NULL DEFAULT 'False',
        validfrom      timestamp NOT NULL DEFAULT now(),
        lastchange     timestamp DEFAULT now(),
        validto        timestamp,
        createdbyfk    integer DEFAULT -1,
        changedbyfk    integer DEFAULT -1,
        deletedbyfk    integer
    );
    CREATE VIEW meta_property_valid_view AS
        SELECT propertyid, propertyname, propertyvalue, ismetaproperty, validfrom, lastchange, validto
          FROM meta_property WHERE validto IS NULL;

    CREATE TABLE mele_element_property (
        id          serial PRIMARY KEY,
        elementfk   integer NOT NULL,
        propertyfk  integer NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1,
        deletedbyfk integer
    );
    CREATE VIEW mele_element_property_valid_view AS
        SELECT elementfk, propertyfk FROM mele_element_property WHERE validto IS NULL;

    -- parent/child links between elements (window-field, grid-column, column-field, grid-window, combo-window)
    CREATE TABLE mele_elements (
        id              serial PRIMARY KEY,
        elementfk       integer NOT NULL,
        parentelementfk integer NOT NULL,
        validfrom       timestamp NOT NULL DEFAULT now(),
        lastchange      timestamp DEFAULT now(),
        validto         timestamp,
        createdbyfk     integer DEFAULT -1,
        changedbyfk     integer DEFAULT -1,
        deletedbyfk     integer
    );
    CREATE VIEW mele_elements_valid_view AS
        SELECT id, elementfk, parentelementfk FROM mele_elements WHERE validto IS NULL;

    CREATE TABLE mele_element_to_compile (
        id          serial PRIMARY KEY,
        elementfk   integer,
        validfrom   timestamp NOT NULL DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1
    );

    -- group keys: keys are the FKn columns of dale, a combination links a source key to a dest key
    CREATE SEQUENCE meta_key_keyid_seq;
    CREATE TABLE meta_key (
        keyid       integer PRIMARY KEY,
        keyvalue    text NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1,
        deletedbyfk integer
    );
    CREATE VIEW meta_key_valid_view AS SELECT keyid, keyvalue FROM meta_key WHERE validto IS NULL;

    CREATE TABLE meta_egk_type (
        egktypeid   serial PRIMARY KEY,
        egktypename text NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1
    );
    CREATE VIEW meta_egk_type_valid_view AS SELECT egktypeid, egktypename FROM meta_egk_type WHERE validto IS NULL;

    CREATE SEQUENCE meta_egk_info_egkinfoid_seq;
    CREATE TABLE meta_egk_info (
        egkinfoid   integer PRIMARY KEY,
        egkname     text,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1,
        deletedbyfk integer
    );
    CREATE VIEW meta_egk_info_valid_view AS SELECT egkinfoid, egkname FROM meta_egk_info WHERE validto IS NULL;

    CREATE TABLE mele_elem_group_keys (
        id          serial PRIMARY KEY,
        elementfk   integer NOT NULL,
        sourcekeyfk integer NOT NULL,
        destkeyfk   integer NOT NULL,
        egkinfofk   integer NOT NULL,
        egktypefk   integer NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1,
        deletedbyfk integer
    );
    CREATE VIEW mele_elem_group_keys_valid_view AS
        SELECT id, elementfk, sourcekeyfk, destkeyfk, egkinfofk, egktypefk FROM mele_elem_group_keys WHERE validto IS NULL;

    -- main menu
    CREATE TABLE meta_menu (
        menuid      serial PRIMARY KEY,
        menutext    text NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1
    );
    CREATE VIEW meta_menu_valid_view AS SELECT menuid, menutext FROM meta_menu WHERE validto IS NULL;

    CREATE TABLE mele_element_menu (
        id          serial PRIMARY KEY,
        menufk      integer NOT NULL,
        elementfk   integer NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1
    );
    CREATE VIEW mele_element_menu_valid_view AS SELECT menufk, elementfk FROM mele_element_menu WHERE validto IS NULL;

    -- notifications (DBModelVersion >= 2.00) and e-mails (older models): sqlselect returns recipient, subject, text[, type]
    CREATE TABLE meta_notification (
        notificationid          serial PRIMARY KEY,
        notificationname        text,
        notificationdescription text,
        sqlselect               text,
        validfrom               timestamp NOT NULL DEFAULT now(),
        lastchange              timestamp DEFAULT now(),
        validto                 timestamp,
        createdbyfk             integer DEFAULT -1,
        changedbyfk             integer DEFAULT -1
    );
    CREATE VIEW meta_notification_valid_view AS
        SELECT notificationid, notificationname, notificationdescription, sqlselect FROM meta_notification WHERE validto IS NULL;

    CREATE TABLE mele_element_notification (
        id             serial PRIMARY KEY,
        notificationfk integer NOT NULL,
        elementfk      integer NOT NULL,
        validfrom      timestamp NOT NULL DEFAULT now(),
        validto        timestamp,
        createdbyfk    integer DEFAULT -1
    );
    CREATE VIEW mele_element_notification_valid_view AS
        SELECT notificationfk, elementfk FROM mele_element_notification WHERE validto IS NULL;

    CREATE TABLE meta_email (
        emailid          serial PRIMARY KEY,
        emailname        text,
        emaildescription text,
        sqlselect        text,
        validfrom        timestamp NOT NULL DEFAULT now(),
        lastchange       timestamp DEFAULT now(),
        validto          timestamp,
        createdbyfk      integer DEFAULT -1,
        changedbyfk      integer DEFAULT -1
    );
    CREATE VIEW meta_email_valid_view AS
        SELECT emailid, emailname, emaildescription, sqlselect FROM meta_email WHERE validto IS NULL;

    CREATE TABLE mele_element_email (
        id          serial PRIMARY KEY,
        emailfk     integer NOT NULL,
        elementfk   integer NOT NULL,
        validfrom   timestamp NOT NULL DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1
    );
    CREATE VIEW mele_element_email_valid_view AS SELECT emailfk, elementfk FROM mele_element_email WHERE validto IS NULL;

    CREATE SEQUENCE app_notification_notificationid_seq;
    CREATE TABLE app_notification (
        notificationid        integer PRIMARY KEY,
        recordid              integer,
        refrecordid           integer,
        notificationrecipient text,
        notificationsubject   text,
        notificationtext      text,
        notificationtype      text DEFAULT 'E',
        wassent               text DEFAULT 'False',
        validfrom             timestamp NOT NULL DEFAULT now(),
        lastchange            timestamp DEFAULT now(),
        validto               timestamp,
        createdbyfk           integer DEFAULT -1,
        changedbyfk           integer DEFAULT -1
    );

    CREATE SEQUENCE app_email_emailid_seq;
    CREATE TABLE app_email (
        emailid      integer PRIMARY KEY,
        emailto      text,
        emailsubject text,
        emailtext    text,
        wassent      text DEFAULT 'False',
        validfrom    timestamp NOT NULL DEFAULT now(),
        lastchange   timestamp DEFAULT now(),
        validto      timestamp,
        createdbyfk  integer DEFAULT -1,
        changedbyfk  integer DEFAULT -1
    );

    -- files (file boxes store fileid)
    CREATE SEQUENCE meta_file_fileid_seq;
    CREATE TABLE meta_file (
        fileid      integer PRIMARY KEY,
        filename    text,
        content     bytea,
        validfrom   timestamp NOT NULL DEFAULT now(),
        lastchange  timestamp DEFAULT now(),
        validto     timestamp,
        createdbyfk integer DEFAULT -1,
        changedbyfk integer DEFAULT -1
    );
    CREATE VIEW meta_file_valid_view AS
        SELECT fileid, fileid AS id, filename, content FROM meta_file WHERE validto IS NULL;

    CREATE TABLE meta_dummy_table (id serial PRIMARY KEY);

    -- link table of the application data; the designer adds one FKn column per meta_key
    CREATE TABLE dale (
        id          serial PRIMARY KEY,
        validfrom   timestamp NOT NULL DEFAULT now(),
        validto     timestamp,
        lastchange  timestamp DEFAULT now(),
        createdbyfk integer NOT NULL DEFAULT -1,
        changedbyfk integer,
        deletedbyfk integer
    );

    -- compiled metadata, one row per valid element, built by compile_metadata()
    CREATE TABLE meta_element_static_view (
        elementid              integer PRIMARY KEY,
        elementname            text,
        elementdescription     text,
        elementtype            text,
        displaydata            text,
        "table"                text,
        tabpkcolumn            text,
        parentelementfk        integer CONSTRAINT meta_element_sv_parent_fk REFERENCES meta_element_static_view (elementid),
        refelementfk           integer CONSTRAINT meta_element_sv_refelem_fk REFERENCES meta_element_static_view (elementid),
        tabcolumn              text,
        masterkeyfk            integer,
        reftabdale             text,
        reftabdalepkcolumn     text,
        datavalidfromcolumn    text,
        datavalidtocolumn      text,
        datachangedcolumn      text,
        datacreatedbyfkcolumn  text,
        datachangedbyfkcolumn  text,
        datadefault            text,
        dataproperty           text,
        zindex                 integer,
        iswindow               text,
        isrootwindow           text,
        hasdata                text,
        isreferencingdata      text
    );
    CREATE VIEW meta_element_all_view AS SELECT * FROM meta_element_static_view;
    -- parametric (PL) windows: windows with a Param key combination
    CREATE VIEW meta_plelement_view AS
        SELECT DISTINCT g.elementfk AS elementid
          FROM mele_elem_group_keys_valid_view g
          JOIN meta_egk_type_valid_view t ON t.egktypeid = g.egktypefk
         WHERE t.egktypename IN ('Param', 'PL');

    CREATE FUNCTION compile_metadata() RETURNS integer LANGUAGE plpgsql SET search_path FROM CURRENT AS $cm$
    BEGIN
        DELETE FROM meta_element_static_view;
        INSERT INTO meta_element_static_view
        WITH p AS (
            SELECT ep.elementfk, p.propertyname, p.propertyvalue
              FROM meta_property_valid_view p
              JOIN mele_element_property_valid_view ep ON ep.propertyfk = p.propertyid
             WHERE p.ismetaproperty IN ('True', '')),
        e AS (
            SELECT m.elementid, m.elementname,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'ElementType')  AS elementtype,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'ElementData')  AS elementdata,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'DataProperty') AS dataproperty,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'DataDefault')  AS datadefault,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'DisplayData')  AS displaydata,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'RefTabDale')   AS reftabdale,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'MasterKeyFk')  AS masterkeyfk,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'ZIndex')       AS zindex,
                   max(p.propertyvalue) FILTER (WHERE p.propertyname = 'HasData')      AS hasdata
              FROM meta_element_valid_view m
              LEFT JOIN p ON p.elementfk = m.elementid
             GROUP BY m.elementid, m.elementname),
        w AS (
            SELECT e.*, coalesce(split_part(e.elementtype, '@', 2) ~ '\.Form[^.]*$', false) AS iswin FROM e),
        l AS (
            SELECT DISTINCT x.elementfk, x.parentelementfk
              FROM mele_elements_valid_view x
              JOIN w c ON c.elementid = x.elementfk
              JOIN w pa ON pa.elementid = x.parentelementfk),
        -- a grid or combo references the window among its children, a grid column the field among its children
        r AS (
            SELECT w.*,
                   (SELECT min(l.elementfk) FROM l JOIN w c ON c.elementid = l.elementfk
                     WHERE l.parentelementfk = w.elementid
                       AND (c.iswin OR w.elementtype LIKE '%Column')) AS refelementfk
              FROM w),
        -- the parent is a parent that does not reference the element
        pr AS (
            SELECT r.*,
                   (SELECT min(l.parentelementfk) FROM l JOIN r rp ON rp.elementid = l.parentelementfk
                     WHERE l.elementfk = r.elementid AND rp.refelementfk IS DISTINCT FROM r.elementid) AS parentelementfk,
                   EXISTS (SELECT 1 FROM l WHERE l.elementfk = r.elementid) AS hasparents
              FROM r)
        SELECT pr.elementid, pr.elementname, NULL,
               pr.elementtype,
               CASE WHEN pr.displaydata = 'All' THEN 'AllData' ELSE nullif(pr.displaydata, '') END,
               CASE WHEN pr.iswin THEN coalesce(nullif(pr.elementdata, ''), '[NO_DATA]') END,
               CASE WHEN lower(pr.elementdata) = 'meta_element' THEN 'elementid' ELSE 'id' END,
               pr.parentelementfk,
               pr.refelementfk,
               CASE WHEN NOT pr.iswin THEN nullif(pr.elementdata, '') END,
               CASE WHEN pr.iswin THEN nullif(pr.masterkeyfk, '')::integer END,
               nullif(pr.reftabdale, ''),
               CASE WHEN nullif(pr.reftabdale, '') IS NOT NULL THEN 'id' END,
               'validfrom', 'validto', 'lastchange', 'createdbyfk', 'changedbyfk',
               nullif(pr.datadefault, ''),
               nullif(pr.dataproperty, ''),
               nullif(pr.zindex, '')::integer,
               CASE WHEN pr.iswin THEN 'Y' END,
               CASE WHEN pr.iswin AND NOT pr.hasparents THEN 'Y' END,
               CASE WHEN pr.hasdata = 'True' OR nullif(pr.elementdata, '') IS NOT NULL
                     AND (pr.iswin AND pr.elementdata <> '[NO_DATA]' OR nullif(pr.dataproperty, '') IS NOT NULL)
                    THEN 'Y' END,
               CASE WHEN EXISTS (SELECT 1 FROM w c WHERE c.elementid = pr.refelementfk AND c.iswin) THEN 'Y' END
          FROM pr;
        RETURN (SELECT count(*) FROM meta_element_static_view);
    END $cm$;

    -- catalog helpers used by the designer, the exporter and the updater
    EXECUTE format($v$
        CREATE VIEW database_objects_view AS
        SELECT c.relname::text AS object_name,
               CASE c.relkind WHEN 'r' THEN 'TABLE' WHEN 'v' THEN 'VIEW' WHEN 'S' THEN 'SEQUENCE' END AS object_type
          FROM pg_class c
         WHERE c.relnamespace = %L::regnamespace AND c.relkind IN ('r', 'v', 'S')
        UNION ALL
        SELECT p.proname::text, 'FUNCTION' FROM pg_proc p WHERE p.pronamespace = %L::regnamespace $v$, p_schema, p_schema);

    -- framework tables (names in upper case, as the updater compares them)
    CREATE TABLE meta_system_tables (
        table_schema  text NOT NULL,
        table_name    text NOT NULL,
        sequence_name text
    );
    INSERT INTO meta_system_tables (table_schema, table_name, sequence_name)
    SELECT p_schema, upper(c.relname), upper(pg_get_serial_sequence(quote_ident(p_schema) || '.' || c.relname,
                                                  (SELECT a.attname FROM pg_attribute a
                                                    WHERE a.attrelid = c.oid AND a.attnum = 1)))
      FROM pg_class c
     WHERE c.relnamespace = p_schema::regnamespace AND c.relkind = 'r' AND c.relname <> 'dale';
    UPDATE meta_system_tables SET sequence_name = split_part(sequence_name, '.', 2);
    CREATE VIEW meta_system_tables_to_save_view AS
        SELECT table_name, sequence_name FROM meta_system_tables
         WHERE table_name NOT IN ('APP_LOG', 'META_ELEMENT_STATIC_VIEW', 'META_SYSTEM_TABLES');
    EXECUTE format($v$
        CREATE VIEW meta_apps_tables_view AS
        SELECT upper(t.table_name) AS table_name, upper(s.sequence_name) AS sequence_name, c.column_default
          FROM information_schema.tables t
          LEFT JOIN information_schema.columns c
            ON c.table_schema = t.table_schema AND c.table_name = t.table_name AND c.column_name = 'id'
          LEFT JOIN information_schema.sequences s
            ON s.sequence_schema = t.table_schema AND s.sequence_name = t.table_name || '_id_seq'
         WHERE t.table_schema = %L AND t.table_type = 'BASE TABLE'
           AND upper(t.table_name) NOT IN (SELECT table_name FROM meta_system_tables) $v$, p_schema);

    -- e-mail import (nsEmailServices.EmailTracker): the mailbox it reads (first row), the mails it stores,
    -- their attachments (priloha = meta_file.fileid), linked in dale by fk49 (attachment) and fk72 (mail)
    CREATE TABLE data_email_nastavenie (
        server             text,
        port               integer,
        prihlasovacie_meno text,
        heslo              text,
        ssl                text
    );
    CREATE SEQUENCE data_email_id_seq;
    CREATE TABLE data_email (
        id                 integer PRIMARY KEY,
        predmet            text,
        odosielatel_meno   text,
        odosielatel_email  text,
        text_v_tele_emailu text,
        prijemcovia        text,
        datum              timestamp,
        validfrom          timestamp NOT NULL,
        lastchange         timestamp
    );
    CREATE SEQUENCE data_priloha_id_seq;
    CREATE TABLE data_priloha (
        id                 integer PRIMARY KEY,
        validfrom          timestamp NOT NULL,
        lastchange         timestamp,
        priloha            integer REFERENCES meta_file (fileid),
        vytvorene_importom text
    );
    ALTER TABLE dale ADD COLUMN fk49 integer REFERENCES data_priloha (id),
                     ADD COLUMN fk72 integer REFERENCES data_email (id);

    -- base rows: system user -1, administrator -3, application element -2 with its settings,
    -- access types and key-combination types (enum names), default right of every user on -2
    INSERT INTO app_user (userid, login, firstname, createdbyfk, changedbyfk) VALUES (-1, 'system', 'System', -1, -1);
    INSERT INTO app_user (userid, login, firstname, createdbyfk, changedbyfk) VALUES (-3, 'admin', 'Admin', -1, -1);
    INSERT INTO meta_element (elementid, elementname) VALUES (-2, p_appname);
    WITH v AS (
        SELECT x.*, nextval('meta_property_propertyid_seq')::integer AS id
          FROM (VALUES ('DBModelVersion', '2.00'), ('LogLevel', '2')) x (propertyname, propertyvalue)),
    ins AS (
        INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
        SELECT id, propertyname, propertyvalue, 'False' FROM v)
    INSERT INTO mele_element_property (elementfk, propertyfk) SELECT -2, id FROM v;
    INSERT INTO app_access_type (acctypecode)
    VALUES ('None'), ('Hidden'), ('Forbidden'), ('ViewOnly'), ('DeleteOnly'), ('ChangeOwnRecord'),
           ('WriteAllWhereUserIsAuthor'), ('ChangeOnly'), ('AllAccess'), ('IsExternal');
    INSERT INTO meta_egk_type (egktypename)
    VALUES ('Standard'), ('STANDARD'), ('Group'), ('Simple'), ('PL'), ('Param'), ('Today'), ('CheckBox'), ('Link');
    INSERT INTO dale_app_area (userfk, elementfk, acctypefk)
    SELECT -1, -2, acctypeid FROM app_access_type WHERE acctypecode = 'IsExternal';
    PERFORM compile_metadata();

    PERFORM set_config('search_path', old_path, true);
END $init$;
