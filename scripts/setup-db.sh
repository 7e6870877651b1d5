#!/bin/bash
# Starts PostgreSQL if it is down, then creates the role and the database (and loads sql/schema.sql) when they are missing,
# and the stand-in databases of PrestaShop and of the Welcome site (database_prestashop, database_welcome, from
# stubs/PrestaShop/prestashop.sql and stubs/Welcome/welcome.sql).
# Usage: scripts/setup-db.sh [database] [--fresh]   (--fresh drops the database first: the tests use it)
set -e
cd "$(dirname "$0")/.."
DB=${1:-enterprise}
export PGOPTIONS="-c client_min_messages=warning"   # the schema's "already exists, skipping" notices are not shown
if ! pg_isready -q -h localhost; then
    pg_ctlcluster "$(ls /etc/postgresql | sort -n | tail -1)" main start
    for i in $(seq 30); do pg_isready -q -h localhost && break; sleep 1; done
fi
psql_su() { su postgres -c "psql -q -v ON_ERROR_STOP=1 $*"; }
[ "$(psql_su -tAc "\"SELECT 1 FROM pg_roles WHERE rolname='enterprise'\"")" = 1 ] ||
    psql_su -c "\"CREATE ROLE enterprise LOGIN PASSWORD 'enterprise'\""
[ "$2" = --fresh ] && psql_su -c "\"DROP DATABASE IF EXISTS $DB\""
if [ "$(psql_su -tAc "\"SELECT 1 FROM pg_database WHERE datname='$DB'\"")" != 1 ]; then
    psql_su -c "\"CREATE DATABASE $DB OWNER enterprise\""
    PGPASSWORD=enterprise psql -q -v ON_ERROR_STOP=1 -h localhost -U enterprise -d "$DB" -f sql/schema.sql
fi
# The stand-in databases of the PrestaShop host program and of the Welcome site, beside it.
for S in PrestaShop/prestashop Welcome/welcome; do
    B=${DB}_${S#*/}
    [ "$2" = --fresh ] && psql_su -c "\"DROP DATABASE IF EXISTS $B\""
    if [ "$(psql_su -tAc "\"SELECT 1 FROM pg_database WHERE datname='$B'\"")" != 1 ]; then
        psql_su -c "\"CREATE DATABASE $B OWNER enterprise\""
        PGPASSWORD=enterprise psql -q -v ON_ERROR_STOP=1 -h localhost -U enterprise -d "$B" -f stubs/$S.sql
    fi
done
