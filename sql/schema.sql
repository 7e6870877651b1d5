-- Schema of the program's database: the tables and columns that the code reads or writes.

-- The code reads upper(date) as the date's text.
CREATE OR REPLACE FUNCTION upper(date) RETURNS text AS $$ SELECT to_char($1, 'YYYY-MM-DD') $$ LANGUAGE sql IMMUTABLE;

CREATE AGGREGATE array_accum (anycompatible) (sfunc = array_append, stype = anycompatiblearray, initcond = '{}');

-- The date of last change (UTC) of the rows of a table, kept by its updates.
CREATE OR REPLACE FUNCTION t_lastmodif() RETURNS trigger AS $$ BEGIN NEW.t_lastmodif := now() AT TIME ZONE 'utc'; RETURN NEW; END $$ LANGUAGE plpgsql;

-- The dates of reference of the scheduled tasks.
CREATE TABLE cron_dateref (cle text PRIMARY KEY, date_ref timestamp);

-- Size grids and their sizes.
CREATE TABLE grille_taille (no_grille_taille bigserial PRIMARY KEY, libelle text, groupeclassification text, tag text, tagmeta text,
    protected boolean NOT NULL DEFAULT false, quarantaine integer NOT NULL DEFAULT 0, t_lastmodif timestamp DEFAULT (now() AT TIME ZONE 'utc'));
CREATE TABLE libtaille (no_libtaille bigserial PRIMARY KEY, no_grille_taille bigint REFERENCES grille_taille, libelle text, tag text, tagmeta text,
    ordre integer, quarantaine integer NOT NULL DEFAULT 0, t_lastmodif timestamp DEFAULT (now() AT TIME ZONE 'utc'), UNIQUE (no_grille_taille, ordre));
CREATE TRIGGER t_lastmodif BEFORE UPDATE ON grille_taille FOR EACH ROW EXECUTE FUNCTION t_lastmodif();
CREATE TRIGGER t_lastmodif BEFORE UPDATE ON libtaille FOR EACH ROW EXECUTE FUNCTION t_lastmodif();
