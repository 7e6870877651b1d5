-- Schema of the program's database: the tables and columns that the code reads or writes.

-- The code reads upper(date) as the date's text.
CREATE OR REPLACE FUNCTION upper(date) RETURNS text AS $$ SELECT to_char($1, 'YYYY-MM-DD') $$ LANGUAGE sql IMMUTABLE;

CREATE AGGREGATE array_accum (anycompatible) (sfunc = array_append, stype = anycompatiblearray, initcond = '{}');
