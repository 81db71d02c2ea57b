#!/bin/sh
# Creates the PostgreSQL 15 database that stands in for SQL Server and loads, in order, the T-SQL functions
# (stubs/SqlServer/tsql.sql), the tables (db/schema.sql) and the start rows (db/start.sql). Run as root.
# Idempotent: the database is dropped and created again on every run, so each run starts clean.
# An argument names another database to make (default transmittal, the one App.config names).
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
DB=${1:-transmittal}
cd /
pg_lsclusters -h | grep -q '^15 \+main .*online' || pg_ctlcluster 15 main start
runuser -u postgres -- psql -qX -v ON_ERROR_STOP=1 <<SQL
SET client_min_messages = warning;
SELECT 'CREATE ROLE transmittal' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'transmittal') \\gexec
ALTER ROLE transmittal LOGIN PASSWORD 'transmittal';
DROP DATABASE IF EXISTS $DB WITH (FORCE);
CREATE DATABASE $DB OWNER transmittal;
SQL
for f in stubs/SqlServer/tsql.sql db/schema.sql db/start.sql; do
  if [ -f "$ROOT/$f" ]; then
    PGPASSWORD=transmittal PGOPTIONS='-c client_min_messages=warning' psql -qX -v ON_ERROR_STOP=1 -h 127.0.0.1 -U transmittal -d "$DB" -f "$ROOT/$f"
  else
    echo "setup.sh: $f is missing, skipped"
  fi
done
echo "setup.sh: database $DB ready"
