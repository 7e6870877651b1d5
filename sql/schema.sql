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

-- Sales: a sales day (entvte), its sales or debits (ligvte), their lines (detvte).
CREATE TABLE entvte (no_entvte bigserial PRIMARY KEY, no_magasin int8, date_vte date, caisse int, cloture boolean DEFAULT false);
CREATE TABLE ligvte (no_ligvte bigserial PRIMARY KEY, no_entvte int8, n_debit int8, flag int DEFAULT 0, exterieur boolean DEFAULT false,
    post_email boolean DEFAULT false, no_carteclient int8);
CREATE TABLE detvte (no_detvte bigserial PRIMARY KEY, no_ligvte int8, code varchar, qt_vte int, pvt_saisie numeric, pvtttc_reel numeric,
    taxe1 numeric, maj int DEFAULT 0);

-- Customers: members, their cards, families and addresses.
CREATE TABLE pays (no_pays bigserial PRIMARY KEY, pays varchar);
CREATE TABLE adresses (no_adresses bigserial PRIMARY KEY, no_membre int8, no_pays int8, libelle varchar, adresse1 varchar, adresse2 varchar,
    adresse3 varchar, code_postal varchar, ville varchar);
CREATE TABLE familleclient (no_familleclient bigserial PRIMARY KEY, no_adresses int8);
CREATE TABLE membre (no_membre bigserial PRIMARY KEY, no_familleclient int8, ident varchar, nom varchar, prenom varchar, raisonsocial varchar,
    naf varchar, siret varchar, tvaintra varchar);
CREATE TABLE carteclient (no_carteclient bigserial PRIMARY KEY, no_membre int8);

-- Invoices of sales, with their addressee.
CREATE TABLE facture (no_facture bigserial PRIMARY KEY, no_ligvte int8, no_membre int8, date_facture timestamp DEFAULT now(),
    annulee boolean DEFAULT false, ac_nom varchar, ac_addr1 varchar, ac_addr2 varchar, ac_addr3 varchar, ac_ville varchar,
    ac_codeposte varchar, ac_pays varchar, ac_raisonsociale varchar, ac_codenaf varchar, ac_siret varchar, ac_tvaintra varchar);

-- Report definitions: the query of a report gets the keys it is printed for as a text array (@p0).
CREATE TABLE customreport (code varchar PRIMARY KEY, titre varchar, requete text);
INSERT INTO customreport VALUES ('BON_RECEPTION_CLIENT', 'Bon de réception client',
    'SELECT d.code, d.qt_vte FROM detvte AS d WHERE d.no_ligvte::text = ANY(@p0) ORDER BY d.no_detvte');
