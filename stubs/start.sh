#!/usr/bin/env bash
# Starts the stand-ins for the servers that the library talks to, none of which runs here:
# PostgreSQL on 127.0.0.1:5433 (trusted on loopback) holding db/schema.sql and db/sample.sql in
# the database commerce, psqlODBC registered as the "SQL Server" and "iSeries Access ODBC DRIVER"
# drivers with the DSN AS400 (odbcinst.ini, odbc.ini), and proxy/ on 127.0.0.1:1433, which
# passes the SQL Server side's T-SQL on to PostgreSQL. May be run again: the database is made anew.
set -euo pipefail
cd "$(dirname "$0")/.."
PG=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
DATA=/var/lib/postgresql/eldatec
PSQL="env PGOPTIONS=--client-min-messages=warning psql -q -h 127.0.0.1 -p 5433 -U postgres -v ON_ERROR_STOP=1"

odbcinst -i -d -f stubs/odbcinst.ini >/dev/null
odbcinst -i -s -l -f stubs/odbc.ini >/dev/null

if [ ! -d "$DATA" ]; then
	install -d -o postgres -m 700 "$DATA"
	su postgres -c "$PG/initdb -A trust -U postgres -D $DATA" >/dev/null
fi
su postgres -c "$PG/pg_ctl status -D $DATA" >/dev/null ||
	su postgres -c "$PG/pg_ctl start -w -D $DATA -l $DATA/log -o '-p 5433 -k /tmp'" >/dev/null

# the roles that the connection strings log on as: edname of src/App.config, and the UID of
# its connection string AS400 as it is written
$PSQL -d postgres -c 'DROP DATABASE IF EXISTS commerce WITH (FORCE)' \
	-c 'DROP ROLE IF EXISTS webuser' -c 'DROP ROLE IF EXISTS "<user>"' \
	-c 'CREATE ROLE webuser LOGIN' -c 'CREATE ROLE "<user>" LOGIN' \
	-c 'CREATE DATABASE commerce OWNER webuser'
$PSQL -U webuser -d commerce -f db/schema.sql -v docs="$PWD/db/images" -f db/sample.sql \
	-c 'GRANT USAGE ON SCHEMA prodctlibr TO "<user>"' -c 'GRANT SELECT ON ALL TABLES IN SCHEMA prodctlibr TO "<user>"'

dotnet build stubs/proxy -v q -nologo >/dev/null
while pkill -f 'Proxy.exe 1433'; do sleep 0.2; done
setsid nohup mono stubs/proxy/bin/Debug/net48/Proxy.exe 1433 5433 </dev/null >/tmp/eldatec-proxy.log 2>&1 &
until (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; do sleep 0.2; done
