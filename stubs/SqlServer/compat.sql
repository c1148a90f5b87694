-- Stand-in for SQL Server's built-in functions and operators that the code's T-SQL uses and PostgreSQL
-- lacks. Loaded before db/schema.sql. (TOP, DECLARE batches, CONVERT(type, ...) and "5and" are
-- rewritten by the provider in stubs/SqlServer/TSql.cs; CONVERT(varchar, ...) becomes convert_varchar(...).)

-- isnull(x, y): y when x is null.
create or replace function isnull(anycompatible, anycompatible) returns anycompatible
  language sql immutable as 'select coalesce($1, $2)';

-- replicate(s, n): s repeated n times.
create or replace function replicate(text, integer) returns text
  language sql immutable as 'select repeat($1, $2)';

-- getdate(): the current local date and time.
create or replace function getdate() returns timestamp
  language sql stable as 'select localtimestamp';

-- convert(varchar, x): x as text; convert(varchar, date, 105): dd-mm-yyyy.
create or replace function convert_varchar(anyelement) returns varchar
  language sql immutable as 'select $1::varchar';
create or replace function convert_varchar(timestamp, integer) returns varchar
  language sql immutable as
  $$select case $2 when 105 then to_char($1, 'DD-MM-YYYY') end$$;

-- 'a' + 'b': string concatenation (null when either side is null, as in SQL Server).
do $$
begin
  if not exists (select 1 from pg_operator where oprname = '+' and oprleft = 'text'::regtype and oprright = 'text'::regtype) then
    create operator + (leftarg = text, rightarg = text, function = textcat);
  end if;
end $$;
