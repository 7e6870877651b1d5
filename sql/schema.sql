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
CREATE TABLE entvte (no_entvte bigserial PRIMARY KEY, date_vte date, caisse int, no_magasin bigint, ca_reel numeric);
CREATE TABLE ligvte (no_ligvte bigserial PRIMARY KEY, no_entvte bigint);
CREATE TABLE reglement (no_reglement bigserial PRIMARY KEY, code text, libelle text);
CREATE TABLE rfs (no_rfs bigserial PRIMARY KEY, code_rfs text, libelle text);
CREATE TABLE vendeur (no_vendeur bigserial PRIMARY KEY, code_vendeur text, nom text, prenom text, no_magasin bigint);
-- Purge of the head server (MetierSuppressionBASE) and time-ordered purchase price (MetierPATemporel).
-- Tables shared with other parts are created if missing, then given the columns these jobs use.
CREATE TABLE operations (no_operations bigserial PRIMARY KEY, flag integer);
CREATE TABLE IF NOT EXISTS entech (no_entech bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS entcde (no_entcde bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS facture (no_facture bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS mvtent (no_mvtent bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS entmvtbar (no_entmvtbar bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS entprixbar (no_entprixbar bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS entrecbar (no_entrecbar bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS enttrabar (no_enttrabar bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS soldeentete (no_soldeentete bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS invent (no_invent bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS mailing (no_mailing bigserial PRIMARY KEY);
CREATE TABLE IF NOT EXISTS entmvt (no_entmvt bigserial PRIMARY KEY);
DO $$ DECLARE t text; BEGIN
    FOREACH t IN ARRAY ARRAY['entech','entcde','facture','mvtent','entmvtbar','entprixbar','entrecbar','enttrabar','soldeentete','invent','mailing','entmvt'] LOOP
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS quarantaine integer NOT NULL DEFAULT 0', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS t_lastmodif timestamp DEFAULT (now() AT TIME ZONE ''utc'')', t);
    END LOOP; END $$;
CREATE TABLE IF NOT EXISTS soldemagasin (no_soldemagasin bigserial PRIMARY KEY);
ALTER TABLE soldemagasin ADD COLUMN IF NOT EXISTS no_soldeentete bigint, ADD COLUMN IF NOT EXISTS no_magasin bigint,
    ADD COLUMN IF NOT EXISTS no_article bigint, ADD COLUMN IF NOT EXISTS flag integer;
CREATE TABLE IF NOT EXISTS bon (no_bon bigserial PRIMARY KEY);
ALTER TABLE bon ADD COLUMN IF NOT EXISTS date_emis date, ADD COLUMN IF NOT EXISTS date_retour date, ADD COLUMN IF NOT EXISTS type_bon integer;
ALTER TABLE entmvt ADD COLUMN IF NOT EXISTS no_magasin bigint, ADD COLUMN IF NOT EXISTS date_ent date, ADD COLUMN IF NOT EXISTS keytlr bigint,
    ADD COLUMN IF NOT EXISTS code_ent bigint, ADD COLUMN IF NOT EXISTS flag_type integer, ADD COLUMN IF NOT EXISTS no_collection bigint;
CREATE TABLE IF NOT EXISTS ligmvt (no_ligmvt bigserial PRIMARY KEY);
ALTER TABLE ligmvt ADD COLUMN IF NOT EXISTS no_entmvt bigint;
CREATE TABLE IF NOT EXISTS detmvt (no_detmvt bigserial PRIMARY KEY);
ALTER TABLE detmvt ADD COLUMN IF NOT EXISTS no_ligmvt bigint, ADD COLUMN IF NOT EXISTS no_article bigint, ADD COLUMN IF NOT EXISTS pa numeric,
    ADD COLUMN IF NOT EXISTS qt_liv integer, ADD COLUMN IF NOT EXISTS t_flag_type integer, ADD COLUMN IF NOT EXISTS t_maj integer,
    ADD COLUMN IF NOT EXISTS t_lastmodif timestamp DEFAULT (now() AT TIME ZONE 'utc');
CREATE TABLE IF NOT EXISTS mvtmagasin (no_mvtmagasin bigserial PRIMARY KEY);
ALTER TABLE mvtmagasin ADD COLUMN IF NOT EXISTS no_mvtent bigint, ADD COLUMN IF NOT EXISTS no_magasin bigint, ADD COLUMN IF NOT EXISTS keytlr bigint,
    ADD COLUMN IF NOT EXISTS code_ent bigint, ADD COLUMN IF NOT EXISTS no_collection bigint, ADD COLUMN IF NOT EXISTS soustype integer,
    ADD COLUMN IF NOT EXISTS datevaleur date;
CREATE TABLE IF NOT EXISTS mvtmagasinlien (no_mvtmagasinlien bigserial PRIMARY KEY);
ALTER TABLE mvtmagasinlien ADD COLUMN IF NOT EXISTS no_mvtmagasinvers bigint, ADD COLUMN IF NOT EXISTS no_mvtmagasinref bigint;
CREATE TABLE IF NOT EXISTS mvtlig (no_mvtlig bigserial PRIMARY KEY);
ALTER TABLE mvtlig ADD COLUMN IF NOT EXISTS no_mvtmagasin bigint, ADD COLUMN IF NOT EXISTS no_critmod bigint;
CREATE TABLE IF NOT EXISTS mvtdet (no_mvtdet bigserial PRIMARY KEY);
ALTER TABLE mvtdet ADD COLUMN IF NOT EXISTS no_mvtlig bigint, ADD COLUMN IF NOT EXISTS no_article bigint, ADD COLUMN IF NOT EXISTS paht numeric,
    ADD COLUMN IF NOT EXISTS qt_mvt integer, ADD COLUMN IF NOT EXISTS t_sens integer, ADD COLUMN IF NOT EXISTS t_datevaleur date,
    ADD COLUMN IF NOT EXISTS t_maj integer, ADD COLUMN IF NOT EXISTS t_typeent integer,
    ADD COLUMN IF NOT EXISTS t_lastmodif timestamp DEFAULT (now() AT TIME ZONE 'utc');
CREATE TABLE IF NOT EXISTS entvte (no_entvte bigserial PRIMARY KEY);
ALTER TABLE entvte ADD COLUMN IF NOT EXISTS no_magasin bigint, ADD COLUMN IF NOT EXISTS date_vte date, ADD COLUMN IF NOT EXISTS caisse integer;
CREATE TABLE IF NOT EXISTS ligvte (no_ligvte bigserial PRIMARY KEY);
ALTER TABLE ligvte ADD COLUMN IF NOT EXISTS no_entvte bigint, ADD COLUMN IF NOT EXISTS keytlr bigint;
CREATE TABLE IF NOT EXISTS detvte (no_detvte bigserial PRIMARY KEY);
ALTER TABLE detvte ADD COLUMN IF NOT EXISTS no_ligvte bigint, ADD COLUMN IF NOT EXISTS no_article bigint, ADD COLUMN IF NOT EXISTS pamp numeric,
    ADD COLUMN IF NOT EXISTS qt_vte integer, ADD COLUMN IF NOT EXISTS date_vte date, ADD COLUMN IF NOT EXISTS maj integer,
    ADD COLUMN IF NOT EXISTS t_lastmodif timestamp DEFAULT (now() AT TIME ZONE 'utc');
CREATE TABLE IF NOT EXISTS article (no_article bigserial PRIMARY KEY);
ALTER TABLE article ADD COLUMN IF NOT EXISTS no_magasin bigint, ADD COLUMN IF NOT EXISTS no_critmod bigint, ADD COLUMN IF NOT EXISTS no_libtaille bigint,
    ADD COLUMN IF NOT EXISTS pa numeric, ADD COLUMN IF NOT EXISTS pamp numeric, ADD COLUMN IF NOT EXISTS stock integer;
CREATE TABLE IF NOT EXISTS magasin (no_magasin bigserial PRIMARY KEY);
ALTER TABLE magasin ADD COLUMN IF NOT EXISTS code_magasin integer;
CREATE TABLE IF NOT EXISTS collection (no_collection bigserial PRIMARY KEY);
ALTER TABLE collection ADD COLUMN IF NOT EXISTS libelle text;
CREATE TABLE IF NOT EXISTS modele (no_modele bigserial PRIMARY KEY);
ALTER TABLE modele ADD COLUMN IF NOT EXISTS code_modele text;
CREATE TABLE IF NOT EXISTS critmod (no_critmod bigserial PRIMARY KEY);
ALTER TABLE critmod ADD COLUMN IF NOT EXISTS no_modele bigint, ADD COLUMN IF NOT EXISTS no_niveau1 bigint, ADD COLUMN IF NOT EXISTS no_niveau2 bigint,
    ADD COLUMN IF NOT EXISTS no_niveau3 bigint, ADD COLUMN IF NOT EXISTS no_niveau4 bigint;
CREATE TABLE IF NOT EXISTS niveau1 (no_niveau1 bigserial PRIMARY KEY, libelle text);
CREATE TABLE IF NOT EXISTS niveau2 (no_niveau2 bigserial PRIMARY KEY, libelle text);
CREATE TABLE IF NOT EXISTS niveau3 (no_niveau3 bigserial PRIMARY KEY, libelle text);
CREATE TABLE IF NOT EXISTS niveau4 (no_niveau4 bigserial PRIMARY KEY, libelle text);
DO $$ DECLARE t text; BEGIN
    FOREACH t IN ARRAY ARRAY['entech','entcde','facture','mvtent','entmvtbar','entprixbar','entrecbar','enttrabar','soldeentete','invent','mailing','entmvt','detmvt','mvtdet','detvte'] LOOP
        EXECUTE format('CREATE TRIGGER t_lastmodif BEFORE UPDATE ON %I FOR EACH ROW EXECUTE FUNCTION t_lastmodif()', t);
    END LOOP; END $$;

-- Models, criteria, articles and stores as the movements (007) and the sales update (008) use them.
ALTER TABLE modele ADD COLUMN IF NOT EXISTS no_marque bigint;
ALTER TABLE critmod ADD COLUMN IF NOT EXISTS pm boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS no_fournisseur bigint;
ALTER TABLE article ADD COLUMN IF NOT EXISTS pa_hc numeric, ADD COLUMN IF NOT EXISTS pva numeric, ADD COLUMN IF NOT EXISTS pvaht numeric;
ALTER TABLE magasin ADD COLUMN IF NOT EXISTS nom text, ADD COLUMN IF NOT EXISTS ville text, ADD COLUMN IF NOT EXISTS t_nomsociete text,
    ADD COLUMN IF NOT EXISTS enpvht boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS no_pays bigint, ADD COLUMN IF NOT EXISTS quarantaine integer NOT NULL DEFAULT 0;

-- Stock movements (MetierMvt): the document, its store headers (emission and reception of a transfer), lines and details.
ALTER TABLE modele ADD COLUMN IF NOT EXISTS no_grille_taille bigint;
CREATE TABLE IF NOT EXISTS profil (no_profil bigserial PRIMARY KEY);
ALTER TABLE profil ADD COLUMN IF NOT EXISTS no_rev_user bigint;
ALTER TABLE mvtent ADD COLUMN IF NOT EXISTS no_collection bigint, ADD COLUMN IF NOT EXISTS libelle text, ADD COLUMN IF NOT EXISTS soustype integer,
    ADD COLUMN IF NOT EXISTS coef_pa numeric, ADD COLUMN IF NOT EXISTS datevaleur date, ADD COLUMN IF NOT EXISTS politiquedesaisie integer,
    ADD COLUMN IF NOT EXISTS politiqueprixcession integer, ADD COLUMN IF NOT EXISTS politiqueprixboutique integer;
ALTER TABLE mvtmagasin ADD COLUMN IF NOT EXISTS no_magasinlien bigint, ADD COLUMN IF NOT EXISTS sens integer NOT NULL DEFAULT 1,
    ADD COLUMN IF NOT EXISTS typeent integer, ADD COLUMN IF NOT EXISTS maj integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS annulation boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS modifsens boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS tag text DEFAULT '', ADD COLUMN IF NOT EXISTS tagmeta text DEFAULT '',
    ADD COLUMN IF NOT EXISTS heureutc timestamp, ADD COLUMN IF NOT EXISTS no_rev_profil bigint, ADD COLUMN IF NOT EXISTS soustypeclone integer,
    ADD COLUMN IF NOT EXISTS datevalidation timestamp;
ALTER TABLE mvtlig ADD COLUMN IF NOT EXISTS code_ligne integer, ADD COLUMN IF NOT EXISTS heureutc timestamp, ADD COLUMN IF NOT EXISTS no_rev_profil bigint;
ALTER TABLE mvtdet ADD COLUMN IF NOT EXISTS pvht numeric, ADD COLUMN IF NOT EXISTS pvttc numeric, ADD COLUMN IF NOT EXISTS qt_mvtcde integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS qt_a integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS qt_cde integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS manuel integer NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS mvtentcde (no_mvtentcde bigserial PRIMARY KEY, no_mvtent bigint, no_entcde bigint);

-- Cash register: sales days, sales (debits) and their lines, families, addresses and countries,
-- invoices of sales. Tables shared with other parts are created if missing, then given the columns these jobs use.
CREATE TABLE IF NOT EXISTS entvte (no_entvte bigserial PRIMARY KEY);
ALTER TABLE entvte ADD COLUMN IF NOT EXISTS no_magasin bigint, ADD COLUMN IF NOT EXISTS date_vte date, ADD COLUMN IF NOT EXISTS caisse int,
    ADD COLUMN IF NOT EXISTS ouverture timestamp, ADD COLUMN IF NOT EXISTS cloture boolean DEFAULT false;
CREATE TABLE IF NOT EXISTS ligvte (no_ligvte bigserial PRIMARY KEY);
ALTER TABLE ligvte ADD COLUMN IF NOT EXISTS no_entvte bigint, ADD COLUMN IF NOT EXISTS n_debit bigint, ADD COLUMN IF NOT EXISTS flag int DEFAULT 0,
    ADD COLUMN IF NOT EXISTS exterieur boolean DEFAULT false, ADD COLUMN IF NOT EXISTS post_email boolean DEFAULT false,
    ADD COLUMN IF NOT EXISTS no_carte bigint;
CREATE TABLE IF NOT EXISTS detvte (no_detvte bigserial PRIMARY KEY);
ALTER TABLE detvte ADD COLUMN IF NOT EXISTS no_ligvte bigint, ADD COLUMN IF NOT EXISTS code text, ADD COLUMN IF NOT EXISTS qt_vte int,
    ADD COLUMN IF NOT EXISTS pvt_saisie numeric, ADD COLUMN IF NOT EXISTS pvtttc_reel numeric, ADD COLUMN IF NOT EXISTS taxe1 numeric,
    ADD COLUMN IF NOT EXISTS maj int DEFAULT 0;
CREATE TABLE IF NOT EXISTS pays (no_pays bigserial PRIMARY KEY, pays text);
CREATE TABLE IF NOT EXISTS adresses (no_adresses bigserial PRIMARY KEY);
ALTER TABLE adresses ADD COLUMN IF NOT EXISTS no_membre bigint, ADD COLUMN IF NOT EXISTS no_pays bigint, ADD COLUMN IF NOT EXISTS libelle text,
    ADD COLUMN IF NOT EXISTS adresse1 text, ADD COLUMN IF NOT EXISTS adresse2 text, ADD COLUMN IF NOT EXISTS adresse3 text,
    ADD COLUMN IF NOT EXISTS code_postal text, ADD COLUMN IF NOT EXISTS ville text;
CREATE TABLE IF NOT EXISTS familleclient (no_familleclient bigserial PRIMARY KEY, no_adresses bigint);
CREATE TABLE IF NOT EXISTS membre (no_membre bigserial PRIMARY KEY);
ALTER TABLE membre ADD COLUMN IF NOT EXISTS no_familleclient bigint, ADD COLUMN IF NOT EXISTS ident text, ADD COLUMN IF NOT EXISTS nom text,
    ADD COLUMN IF NOT EXISTS prenom text, ADD COLUMN IF NOT EXISTS raison_sociale text, ADD COLUMN IF NOT EXISTS naf text,
    ADD COLUMN IF NOT EXISTS siret text, ADD COLUMN IF NOT EXISTS tvaintra text;
CREATE TABLE IF NOT EXISTS facture (no_facture bigserial PRIMARY KEY);
ALTER TABLE facture ADD COLUMN IF NOT EXISTS no_ligvte bigint, ADD COLUMN IF NOT EXISTS no_membre bigint,
    ADD COLUMN IF NOT EXISTS date_facture timestamp DEFAULT now(), ADD COLUMN IF NOT EXISTS annulee boolean DEFAULT false,
    ADD COLUMN IF NOT EXISTS ac_nom text, ADD COLUMN IF NOT EXISTS ac_addr1 text, ADD COLUMN IF NOT EXISTS ac_addr2 text,
    ADD COLUMN IF NOT EXISTS ac_addr3 text, ADD COLUMN IF NOT EXISTS ac_ville text, ADD COLUMN IF NOT EXISTS ac_codeposte text,
    ADD COLUMN IF NOT EXISTS ac_pays text, ADD COLUMN IF NOT EXISTS ac_raisonsociale text, ADD COLUMN IF NOT EXISTS ac_codenaf text,
    ADD COLUMN IF NOT EXISTS ac_siret text, ADD COLUMN IF NOT EXISTS ac_tvaintra text;

-- Report definitions: the query of a report gets the keys it is printed for as a text array (@p0).
CREATE TABLE customreport (code text PRIMARY KEY, titre text, requete text);
INSERT INTO customreport VALUES ('BON_RECEPTION_CLIENT', 'Bon de réception client',
    'SELECT d.code, d.qt_vte FROM detvte AS d WHERE d.no_ligvte::text = ANY(@p0) ORDER BY d.no_detvte');

-- Payments of the sales (the detax token of SolPay kept in transacid).
CREATE TABLE IF NOT EXISTS modreg (no_modreg bigserial PRIMARY KEY);
ALTER TABLE modreg ADD COLUMN IF NOT EXISTS no_ligvte bigint, ADD COLUMN IF NOT EXISTS code text, ADD COLUMN IF NOT EXISTS rg numeric,
    ADD COLUMN IF NOT EXISTS transacid text;

-- The users' parameters: one row per user and key, the value as text.
CREATE TABLE parametre (no_parametre bigserial PRIMARY KEY, utilisateur text NOT NULL, cle text NOT NULL, valeur text,
    UNIQUE (utilisateur, cle));
-- Sales objectives by day of the stores and of the vendors, and what the vendors sold.
CREATE TABLE objectif (no_objectif bigserial PRIMARY KEY, no_magasin bigint, date_vte date, ca_prev numeric);
CREATE TABLE objectifs_vendeur (no_objectifs_vendeur bigserial PRIMARY KEY, no_vendeur bigint, date_vte date, ca_prev numeric);
ALTER TABLE detvte ADD COLUMN IF NOT EXISTS no_vendeur bigint, ADD COLUMN IF NOT EXISTS pvt numeric, ADD COLUMN IF NOT EXISTS remise numeric;
