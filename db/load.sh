#!/bin/bash
# Starts PostgreSQL 15 on 127.0.0.1:5432 (data in $METAAPP_PGDATA, default /tmp/metaapp-pgdata) unless
# that cluster already runs, then loads database "metaapp": role central (owner, system login and
# creator, password central), schema databases, install script 'Demo', and recreates the demo
# application: role/schema demo (password demo), app user demo@example.com / demo.
# Usage: bash db/load.sh   (can run again: the demo schema is dropped and created anew)
set -euo pipefail
DIR=$(cd "$(dirname "$0")" && pwd)
PGBIN=${PGBIN:-/usr/lib/postgresql/15/bin}
PGDATA=${METAAPP_PGDATA:-/tmp/metaapp-pgdata}
PORT=5432

for i in $(seq 600); do [ -x "$PGBIN/initdb" ] && [ -x "$PGBIN/pg_ctl" ] && [ -x "$PGBIN/postgres" ] && break; sleep 1; done
[ -x "$PGBIN/initdb" ] || { echo "load.sh: no PostgreSQL 15 in $PGBIN" >&2; exit 1; }

# as root the cluster belongs to postgres
as_owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

if ! as_owner "$PGBIN/pg_ctl" status -D "$PGDATA" >/dev/null 2>&1; then
    if [ ! -f "$PGDATA/PG_VERSION" ]; then
        mkdir -p "$PGDATA"
        [ "$(id -u)" = 0 ] && chown postgres: "$PGDATA"
        as_owner "$PGBIN/initdb" -D "$PGDATA" -U postgres -E UTF8 --locale=C \
            --auth-local=trust --auth-host=md5 >/dev/null
    fi
    as_owner "$PGBIN/pg_ctl" start -D "$PGDATA" -l "$PGDATA/server.log" -w \
        -o "-c listen_addresses=127.0.0.1 -p $PORT -k $PGDATA" >/dev/null
fi

export PGOPTIONS='-c client_min_messages=warning'
admin() { "$PGBIN/psql" -h "$PGDATA" -p "$PORT" -U postgres -X -q -v ON_ERROR_STOP=1 "$@"; }
as_role() { local r=$1; shift; PGPASSWORD=$r "$PGBIN/psql" -h 127.0.0.1 -p "$PORT" -U "$r" -d metaapp -X -q -o /dev/null -v ON_ERROR_STOP=1 "$@"; }

admin -d postgres <<'SQL'
SELECT 'CREATE ROLE central' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'central') \gexec
ALTER ROLE central LOGIN CREATEROLE PASSWORD 'central';
SELECT 'CREATE DATABASE metaapp OWNER central' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'metaapp') \gexec
SQL

as_role central -1 -f "$DIR/central.sql" -f "$DIR/app_schema.sql"
# the install script: demo_app.sql, then the demo's further windows (demo_app_*.sql), each ending in compile_metadata()
# (read by psql from a file: as one argument it would be longer than a command line may be)
shopt -s nullglob
script_file=$(mktemp)
trap 'rm -f "$script_file"' EXIT
cat "$DIR/demo_app.sql" "$DIR"/demo_app_*.sql > "$script_file"
as_role central -v script_file="$script_file" <<'SQL'
\set script `cat :script_file`
BEGIN;
INSERT INTO databases.app_install_script (scriptid, appname, script) VALUES (1, 'Demo', :'script')
    ON CONFLICT (scriptid) DO UPDATE SET appname = EXCLUDED.appname, script = EXCLUDED.script, validto = NULL;
SELECT setval(pg_get_serial_sequence('databases.app_install_script', 'scriptid'), max(scriptid)) FROM databases.app_install_script;
DROP SCHEMA IF EXISTS demo CASCADE;
DELETE FROM databases.app_database WHERE dbusername = 'demo';
DROP ROLE IF EXISTS demo;
-- dbpassword: 'demo' encrypted with the key; apppassword: hash of 'admin'
SELECT databases.create_database('Demo', '127.0.0.1', 5432, 'demo', 'md5' || md5('demo' || 'demo'),
    '76, 175, 81, 64, 56, 251, 118, 66',
    '7, 2, 223, 86, 150, 218, 7, 108, 194, 243, 136, 142, 44, 247, 82, 44, 119, 188, 194, 101, 33, 66, 16, 145',
    'nKaUqQKFwDRDLJVQQht7nb1cD0tmcIBfbbzlgFK6IOQkgEGVbujJouyfECkM3AeC', false);
COMMIT;
SQL
# the app user (password hash of 'demo') is registered centrally by the app_user trigger
as_role demo <<'SQL'
BEGIN;
INSERT INTO app_user (userid, login, password, firstname, lastname, email, createdbyfk, changedbyfk)
VALUES (nextval('app_user_userid_seq'), 'demo_user', 'MP4QPFyd3R5VGhcOhVNAM6WcXG9Qm4wQHtSJ1wzerdJDbKgyP7TNnjaZzfopIxE0', 'Demo', 'User', 'demo@example.com', -1, -1);
SELECT databases.create_application('Demo');
COMMIT;
SQL
# the Item window's fillable sheet (FillableDocuments '2000,Item sheet'), kept in db/
as_role demo -v docx="$(base64 -w0 "$DIR/demo_item_sheet.docx")" <<'SQL'
INSERT INTO meta_file (fileid, filename, content) VALUES (2000, 'demo_item_sheet.docx', decode(:'docx', 'base64'));
SELECT setval('meta_file_fileid_seq', (SELECT max(fileid) FROM meta_file));
SQL
echo "load.sh: metaapp ready on 127.0.0.1:$PORT"
