-- InsertIntoTable: inserts one row from p_parameters packed 'SPECIFICCOL~table~col1,col2,...~values', where
-- values is a comma list of SQL literals as the export page writes them ('text' with '' for a quote, or a
-- bare number / null). The table and column names go in as quoted identifiers (lower case, as PostgreSQL
-- folded them), each value as a quoted literal (format %L), so the text is never run as SQL. Returns nothing.
create or replace function insertintotable(p_parameters text default null)
returns setof refcursor language plpgsql as $$
declare
  v_parts  text[] := regexp_match(p_parameters, '^([^~]*)~([^~]*)~([^~]*)~(.*)$');
  v_cols   text[];
  v_vals   text[] := '{}';
  v_match  text[];
begin
  if v_parts is null or v_parts[1] <> 'SPECIFICCOL' then
    raise exception 'InsertIntoTable: expected SPECIFICCOL~table~columns~values';
  end if;
  select array_agg(lower(btrim(c))) into v_cols from unnest(string_to_array(v_parts[3], ',')) c;
  for v_match in select regexp_matches(v_parts[4], $re$'((?:[^']|'')*)'|([^,'\s]+)$re$, 'g') loop
    v_vals := v_vals || case when v_match[1] is not null then replace(v_match[1], '''''', '''')
                             when lower(v_match[2]) = 'null' then null
                             else v_match[2] end;
  end loop;
  if cardinality(v_cols) <> cardinality(v_vals) then
    raise exception 'InsertIntoTable: % columns, % values', cardinality(v_cols), cardinality(v_vals);
  end if;
  execute format('insert into %I (%s) values (%s)', lower(btrim(v_parts[2])),
                 (select string_agg(format('%I', c), ', ' order by i) from unnest(v_cols) with ordinality u(c, i)),
                 (select string_agg(format('%L', v), ', ' order by i) from unnest(v_vals) with ordinality u(v, i)));
end $$;
