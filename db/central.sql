-- Central schema "databases": application databases (schemas), their user logins and install scripts.
-- Functions the program calls with SELECT return a value (a void column cannot be read into a DataTable).
-- Run as the owner role of the database (central); functions that need its rights are SECURITY DEFINER.
CREATE SCHEMA IF NOT EXISTS databases;
GRANT USAGE ON SCHEMA databases TO PUBLIC;

-- One row per application schema; dbpassword is the role password encrypted with key (Access.EncryptPassword).
CREATE TABLE IF NOT EXISTS databases.app_database (
    dbusername text PRIMARY KEY,
    loginname  text NOT NULL,
    server     text NOT NULL,
    port       integer NOT NULL,
    database   text NOT NULL,
    dbpassword text NOT NULL,
    key        text NOT NULL,
    validfrom  timestamp NOT NULL DEFAULT now()
);

-- One row per application user (e-mail + password hash), kept by the trigger on <schema>.app_user.
CREATE TABLE IF NOT EXISTS databases.app_login (
    loginid         serial PRIMARY KEY,
    dbusername      text NOT NULL REFERENCES databases.app_database (dbusername) ON DELETE CASCADE,
    email           text NOT NULL,
    password        text,
    islastusedlogin text NOT NULL DEFAULT 'False',
    UNIQUE (dbusername, email)
);

CREATE TABLE IF NOT EXISTS databases.app_install_script (
    scriptid  serial PRIMARY KEY,
    appname   text NOT NULL,
    script    text NOT NULL,
    validfrom timestamp NOT NULL DEFAULT now(),
    validto   timestamp
);

CREATE OR REPLACE VIEW databases.app_install_script_valid_view AS
SELECT scriptid, appname, script FROM databases.app_install_script WHERE validto IS NULL;
GRANT SELECT ON databases.app_install_script_valid_view TO PUBLIC;

CREATE OR REPLACE FUNCTION databases.get_db_logins(username text, password text)
RETURNS TABLE (loginid integer, loginname text, server text, port integer, database text,
               dbusername text, dbpassword text, key text, islastusedlogin text)
LANGUAGE sql STABLE SECURITY DEFINER AS $$
    SELECT l.loginid, d.loginname, d.server, d.port, d.database, d.dbusername, d.dbpassword, d.key, l.islastusedlogin
      FROM databases.app_login l
      JOIN databases.app_database d ON d.dbusername = l.dbusername
     WHERE l.email = $1 AND l.password = $2
$$;

CREATE OR REPLACE FUNCTION databases.set_db_login_usage(loginid integer, username text, password text)
RETURNS boolean LANGUAGE sql SECURITY DEFINER AS $$
    UPDATE databases.app_login l
       SET islastusedlogin = CASE WHEN l.loginid = $1 THEN 'True' ELSE 'False' END
     WHERE l.email = $2
       AND EXISTS (SELECT 1 FROM databases.app_login c WHERE c.loginid = $1 AND c.email = $2 AND c.password = $3);
    SELECT true;
$$;

CREATE OR REPLACE FUNCTION databases.user_exists(username text)
RETURNS boolean LANGUAGE sql STABLE SECURITY DEFINER AS $$
    SELECT EXISTS (SELECT 1 FROM databases.app_login WHERE email = $1)
$$;

-- Called by <schema>.app_user_trigger_iud: drops the login of old_email (when it changes or goes away)
-- and inserts or updates the login of email.
CREATE OR REPLACE FUNCTION databases.set_app_login(p_schema text, p_old_email text, p_email text, p_password text)
RETURNS void LANGUAGE sql SECURITY DEFINER AS $$
    DELETE FROM databases.app_login
     WHERE dbusername = p_schema AND email = p_old_email AND p_old_email IS DISTINCT FROM p_email;
    INSERT INTO databases.app_login (dbusername, email, password)
    SELECT p_schema, p_email, p_password
     WHERE p_email IS NOT NULL AND EXISTS (SELECT 1 FROM databases.app_database WHERE dbusername = p_schema)
        ON CONFLICT (dbusername, email) DO UPDATE SET password = EXCLUDED.password;
$$;

CREATE OR REPLACE FUNCTION databases.create_user_trigger(dbname text)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE format($f$
        CREATE OR REPLACE FUNCTION %I.app_user_trigger_iud() RETURNS trigger LANGUAGE plpgsql AS $t$
        BEGIN
            IF TG_OP = 'DELETE' THEN
                PERFORM databases.set_app_login(TG_TABLE_SCHEMA, OLD.email, NULL, NULL);
                RETURN OLD;
            END IF;
            PERFORM databases.set_app_login(TG_TABLE_SCHEMA,
                CASE WHEN TG_OP = 'UPDATE' THEN OLD.email END,
                CASE WHEN NEW.validto IS NULL THEN NEW.email END,
                NEW.password);
            RETURN NEW;
        END $t$ $f$, dbname);
    EXECUTE format('ALTER FUNCTION %I.app_user_trigger_iud() OWNER TO %I', dbname, dbname);
    EXECUTE format('DROP TRIGGER IF EXISTS app_user_trigger_iud ON %I.app_user', dbname);
    EXECUTE format('CREATE TRIGGER app_user_trigger_iud AFTER INSERT OR UPDATE OR DELETE ON %I.app_user
                    FOR EACH ROW EXECUTE FUNCTION %I.app_user_trigger_iud()', dbname, dbname);
    RETURN true;
END $$;

-- Creates the role dbname (password: 'md5'||md5(password||dbname)), its schema and, unless skipinit,
-- the application objects; registers the database so that get_db_logins can return it.
CREATE OR REPLACE FUNCTION databases.create_database(loginname text, server text, port integer, dbname text,
    dbpassword text, dbpasswordapphash text, key text, apppassword text, skipinit boolean)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE format('CREATE ROLE %I LOGIN PASSWORD %L', dbname, dbpassword);
    EXECUTE format('GRANT %I TO %I', dbname, current_user);
    EXECUTE format('CREATE SCHEMA %I AUTHORIZATION %I', dbname, dbname);
    INSERT INTO databases.app_database (dbusername, loginname, server, port, database, dbpassword, key)
    VALUES (dbname, loginname, server, port, current_database(), dbpasswordapphash, key);
    IF NOT skipinit THEN
        EXECUTE format('SET ROLE %I', dbname);
        PERFORM databases.init_app_schema(dbname, loginname);
        RESET ROLE;
        EXECUTE format('UPDATE %I.app_user SET password = $1 WHERE userid = -3', dbname) USING apppassword;
        PERFORM databases.create_user_trigger(dbname);
    END IF;
    RETURN true;
END $$;

-- Runs the install script of the application in the schema of the calling role.
CREATE OR REPLACE FUNCTION databases.create_application(appname text)
RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE
    s text;
BEGIN
    SELECT v.script INTO s FROM databases.app_install_script_valid_view v
     WHERE v.appname = create_application.appname ORDER BY v.scriptid LIMIT 1;
    IF s IS NULL THEN
        RAISE EXCEPTION 'No install script for application %', appname;
    END IF;
    EXECUTE s;
    RETURN true;
END $$;

CREATE OR REPLACE FUNCTION databases.init_database(login text)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
    PERFORM databases.init_app_schema(login, 'MetaApp');
    PERFORM databases.create_user_trigger(login);
    RETURN true;
END $$;

-- Drops every object in the schema of the calling role and creates the application objects again.
CREATE OR REPLACE FUNCTION databases.recreate_database()
RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE
    s text := current_user;
    app text;
    r record;
BEGIN
    EXECUTE format('SELECT elementname FROM %I.meta_element WHERE elementid = -2', s) INTO app;
    EXECUTE format('SELECT databases.set_app_login(%L, email, NULL, NULL) FROM %I.app_user', s, s);
    FOR r IN SELECT c.relname, c.relkind FROM pg_class c
              WHERE c.relnamespace = s::regnamespace AND c.relkind IN ('r', 'v', 'S') LOOP
        EXECUTE format('DROP %s IF EXISTS %I.%I CASCADE',
                       CASE r.relkind WHEN 'r' THEN 'TABLE' WHEN 'v' THEN 'VIEW' ELSE 'SEQUENCE' END, s, r.relname);
    END LOOP;
    FOR r IN SELECT p.oid::regprocedure AS f FROM pg_proc p WHERE p.pronamespace = s::regnamespace LOOP
        EXECUTE format('DROP FUNCTION IF EXISTS %s CASCADE', r.f);
    END LOOP;
    PERFORM databases.init_app_schema(s, coalesce(app, 'MetaApp'));
    PERFORM databases.create_user_trigger(s);
    RETURN true;
END $$;

CREATE OR REPLACE FUNCTION databases.remove_constraints_before_app_deployment(schemaname text)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE format('ALTER TABLE %I.meta_element_static_view DROP CONSTRAINT IF EXISTS meta_element_sv_parent_fk,
                    DROP CONSTRAINT IF EXISTS meta_element_sv_refelem_fk', schemaname);
    EXECUTE format('ALTER TABLE %I.app_user DROP CONSTRAINT IF EXISTS app_user_user_u1_fk,
                    DROP CONSTRAINT IF EXISTS app_user_user_u2_fk', schemaname);
    RETURN true;
END $$;

CREATE OR REPLACE FUNCTION databases.add_constraints_after_app_deployment(schemaname text)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
    PERFORM databases.remove_constraints_before_app_deployment(schemaname);
    EXECUTE format('ALTER TABLE %1$I.meta_element_static_view
        ADD CONSTRAINT meta_element_sv_parent_fk FOREIGN KEY (parentelementfk) REFERENCES %1$I.meta_element_static_view (elementid),
        ADD CONSTRAINT meta_element_sv_refelem_fk FOREIGN KEY (refelementfk) REFERENCES %1$I.meta_element_static_view (elementid)', schemaname);
    EXECUTE format('ALTER TABLE %1$I.app_user
        ADD CONSTRAINT app_user_user_u1_fk FOREIGN KEY (createdbyfk) REFERENCES %1$I.app_user (userid),
        ADD CONSTRAINT app_user_user_u2_fk FOREIGN KEY (changedbyfk) REFERENCES %1$I.app_user (userid)', schemaname);
    RETURN true;
END $$;
