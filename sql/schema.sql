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

-- Stores, products (models, their criteria and sizes, barcodes), clients, vouchers, sales, payments, sub-families, sellers.
CREATE TABLE magasin (no_magasin bigserial PRIMARY KEY, code_magasin int, nom text, ville text, t_nomsociete text, quarantaine int DEFAULT 0);
CREATE TABLE marque (no_marque bigserial PRIMARY KEY, nom text, no_fournisseur bigint);
CREATE TABLE modele (no_modele bigserial PRIMARY KEY, code_modele text, libelle text, code_ref text, no_marque bigint);
CREATE TABLE niveau1 (no_niveau1 bigserial PRIMARY KEY, libelle text);
CREATE TABLE niveau2 (no_niveau2 bigserial PRIMARY KEY, libelle text);
CREATE TABLE niveau3 (no_niveau3 bigserial PRIMARY KEY, libelle text);
CREATE TABLE niveau4 (no_niveau4 bigserial PRIMARY KEY, libelle text);
CREATE TABLE critmod (no_critmod bigserial PRIMARY KEY, no_modele bigint, no_niveau1 bigint, no_niveau2 bigint, no_niveau3 bigint, no_niveau4 bigint, libelle text);
CREATE TABLE code (no_code bigserial PRIMARY KEY, code text, type int);
CREATE TABLE critcode (no_code bigint, no_critmod bigint, no_libtaille bigint);
CREATE TABLE membre (no_membre bigserial PRIMARY KEY, nom text, prenom text, raison_sociale text, email text);
CREATE TABLE adresses (no_adresses bigserial PRIMARY KEY, no_membre bigint, adresse1 text, adresse2 text, adresse3 text, code_postal text, ville text);
CREATE TABLE carte (no_carte bigserial PRIMARY KEY, code text, no_membre bigint, no_magasin bigint);
CREATE TABLE devise (no_devise bigserial PRIMARY KEY, symbole text);
CREATE TABLE bon (no_bon bigserial PRIMARY KEY, code text, type_bon int, montant numeric, date_validite date, no_devise bigint);
CREATE TABLE carteinterne (no_carteinterne bigserial PRIMARY KEY, code text, valeur numeric, date_validite date, no_devise bigint);
CREATE TABLE entvte (no_entvte bigserial PRIMARY KEY, date_vte date, caisse int, no_magasin bigint);
CREATE TABLE ligvte (no_ligvte bigserial PRIMARY KEY, no_entvte bigint);
CREATE TABLE reglement (no_reglement bigserial PRIMARY KEY, code text, libelle text);
CREATE TABLE rfs (no_rfs bigserial PRIMARY KEY, code_rfs text, libelle text);
CREATE TABLE vendeur (no_vendeur bigserial PRIMARY KEY, code_vendeur text, nom text, prenom text);
