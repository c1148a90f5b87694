#!/usr/bin/env bash
# Creates the database `kra` (role kra/kra) afresh on the local PostgreSQL 15 and loads the SQL Server
# compatibility functions, the tables, the procedures and the master rows. Needs the server running.
set -euo pipefail
cd "$(dirname "$0")/.."

psql_pg() { runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 "$@"; }

psql_pg -d postgres -o /dev/null <<'SQL'
set client_min_messages = warning;
do $$ begin
  if not exists (select 1 from pg_roles where rolname = 'kra') then
    create role kra login password 'kra';
  else
    alter role kra login password 'kra';
  end if;
end $$;
select pg_terminate_backend(pid) from pg_stat_activity where datname = 'kra' and pid <> pg_backend_pid();
drop database if exists kra;
create database kra owner kra;
SQL

files=(stubs/SqlServer/compat.sql db/schema.sql)
for f in db/procedures/*.sql; do [ -e "$f" ] && files+=("$f"); done
files+=(db/seed.sql)
# Loaded as the owner kra, so the pages' connection owns every object; fed on stdin because the
# postgres OS user may not read the repository.
for f in "${files[@]}"; do
  echo "loading $f"
  PGPASSWORD=kra psql -X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U kra -d kra -o /dev/null < "$f"
done
