-- The comma lists the pages pass to the procedures: ids ('12,15' -> {12,15}, anything not a number
-- dropped) and quoted company ids ('''COR0000001'',''COR0000002''' -> {COR0000001,COR0000002}).
create or replace function kra_ids(p_list text) returns int[] language sql immutable as $$
  select coalesce(array_agg(distinct trim(x)::int), '{}')
    from unnest(string_to_array(coalesce(p_list, ''), ',')) x
   where trim(x) ~ '^[0-9]{1,9}$'
$$;
create or replace function kra_companies(p_list text) returns text[] language sql immutable as $$
  select coalesce(array_agg(trim(x)), '{}')
    from unnest(string_to_array(replace(coalesce(p_list, ''), '''', ''), ',')) x
   where trim(x) <> ''
$$;
