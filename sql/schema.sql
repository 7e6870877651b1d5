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
-- Sales days (one per store, till and date; n_detail sale lines, n_maj of them applied to the stock), sales (debits), sale lines.
CREATE TABLE entvte (no_entvte bigserial PRIMARY KEY, date_vte date, caisse int, no_magasin bigint, ouverture timestamp,
    cloture boolean NOT NULL DEFAULT false, findejournee boolean NOT NULL DEFAULT false, controle text NOT NULL DEFAULT '',
    n_detail integer NOT NULL DEFAULT 0, n_maj integer NOT NULL DEFAULT 0, ca_reel numeric, t_lastmodif timestamp DEFAULT (now() AT TIME ZONE 'utc'));
CREATE TRIGGER t_lastmodif BEFORE UPDATE ON entvte FOR EACH ROW EXECUTE FUNCTION t_lastmodif();
CREATE TABLE ligvte (no_ligvte bigserial PRIMARY KEY, no_entvte bigint, keytlr bigint, n_debit bigint, flag int NOT NULL DEFAULT 0,
    exterieur boolean DEFAULT false, post_email boolean DEFAULT false, no_carte bigint);
CREATE TABLE detvte (no_detvte bigserial PRIMARY KEY, no_ligvte bigint, no_article bigint, code text, qt_vte int, date_vte date, pamp numeric,
    pvt_saisie numeric, pvtttc_reel numeric, taxe1 numeric, maj int NOT NULL DEFAULT 0, defectueux boolean NOT NULL DEFAULT false,
    no_detmvtdefectueux bigint, no_vendeur bigint, pvt numeric, remise numeric, t_lastmodif timestamp DEFAULT (now() AT TIME ZONE 'utc'));
-- A payment mode's behaviour (ComportementReglement flags: 1 a voucher is offered for a deferred payment).
CREATE TABLE reglement (no_reglement bigserial PRIMARY KEY, code text, libelle text, comportement int NOT NULL DEFAULT 0);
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

-- Cash register: families, addresses and countries,
-- invoices of sales. Tables shared with other parts are created if missing, then given the columns these jobs use.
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

-- The adjustment documents (entmvt).
ALTER TABLE entmvt ADD COLUMN IF NOT EXISTS libelle text;
ALTER TABLE ligmvt ADD COLUMN IF NOT EXISTS no_critmod bigint, ADD COLUMN IF NOT EXISTS date_liv date;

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

-- Receptions and orders (MetierEntrer): headers per store, lines per criterion, details per size; barcode-terminal files.
ALTER TABLE magasin ALTER COLUMN no_pays SET DEFAULT 0, ADD COLUMN IF NOT EXISTS centrale boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS groupe_taxe (no_groupe_taxe bigserial PRIMARY KEY, libelle text);
-- The VAT of a tax group as a coefficient (1.2 for 20 %), and an article's tax group: its sale lines keep that VAT (detvte.taxe1).
ALTER TABLE groupe_taxe ADD COLUMN IF NOT EXISTS taxe1 numeric;
ALTER TABLE article ADD COLUMN IF NOT EXISTS no_groupe_taxe bigint;
CREATE TABLE IF NOT EXISTS fournisseur (no_fournisseur bigserial PRIMARY KEY);
ALTER TABLE fournisseur ADD COLUMN IF NOT EXISTS affiliation boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS disponibilite (no_disponibilite bigserial PRIMARY KEY, no_critmod bigint);
DO $$ DECLARE t text; BEGIN
    FOREACH t IN ARRAY ARRAY['entmvt','entcde'] LOOP
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS no_magasin bigint, ADD COLUMN IF NOT EXISTS date_ent date, ADD COLUMN IF NOT EXISTS keytlr bigint,
            ADD COLUMN IF NOT EXISTS code_ent bigint, ADD COLUMN IF NOT EXISTS flag_type integer, ADD COLUMN IF NOT EXISTS flag integer NOT NULL DEFAULT 0,
            ADD COLUMN IF NOT EXISTS no_collection bigint, ADD COLUMN IF NOT EXISTS libelle text NOT NULL DEFAULT '''', ADD COLUMN IF NOT EXISTS memo text,
            ADD COLUMN IF NOT EXISTS tag text NOT NULL DEFAULT '''', ADD COLUMN IF NOT EXISTS tagmeta text NOT NULL DEFAULT '''',
            ADD COLUMN IF NOT EXISTS annulation boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS no_entcdelien bigint, ADD COLUMN IF NOT EXISTS no_entech bigint,
            ADD COLUMN IF NOT EXISTS no_double_monnaie bigint, ADD COLUMN IF NOT EXISTS no_fournisseur bigint, ADD COLUMN IF NOT EXISTS multi boolean NOT NULL DEFAULT false,
            ADD COLUMN IF NOT EXISTS parite numeric NOT NULL DEFAULT 1, ADD COLUMN IF NOT EXISTS frais numeric NOT NULL DEFAULT 0,
            ADD COLUMN IF NOT EXISTS coef_pa numeric NOT NULL DEFAULT 1, ADD COLUMN IF NOT EXISTS maj integer, ADD COLUMN IF NOT EXISTS no_soldemagasin bigint', t);
    END LOOP;
    FOREACH t IN ARRAY ARRAY['mvt','cde'] LOOP
        EXECUTE format('CREATE TABLE IF NOT EXISTS lig%s (no_lig%s bigserial PRIMARY KEY)', t, t);
        EXECUTE format('ALTER TABLE lig%s ADD COLUMN IF NOT EXISTS no_ent%s bigint, ADD COLUMN IF NOT EXISTS no_critmod bigint, ADD COLUMN IF NOT EXISTS ligmulti bigint,
            ADD COLUMN IF NOT EXISTS date_liv date, ADD COLUMN IF NOT EXISTS heureutc timestamp, ADD COLUMN IF NOT EXISTS no_rev_profil bigint,
            ADD COLUMN IF NOT EXISTS annulation boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS no_ligcde bigint', t, t);
        EXECUTE format('CREATE TABLE IF NOT EXISTS det%s (no_det%s bigserial PRIMARY KEY)', t, t);
        EXECUTE format('ALTER TABLE det%s ADD COLUMN IF NOT EXISTS no_lig%s bigint, ADD COLUMN IF NOT EXISTS no_article bigint, ADD COLUMN IF NOT EXISTS pa numeric,
            ADD COLUMN IF NOT EXISTS pa_hc numeric, ADD COLUMN IF NOT EXISTS pa2 numeric, ADD COLUMN IF NOT EXISTS pa_hc2 numeric, ADD COLUMN IF NOT EXISTS pv numeric,
            ADD COLUMN IF NOT EXISTS pvht numeric, ADD COLUMN IF NOT EXISTS no_detcde bigint, ADD COLUMN IF NOT EXISTS t_flag_type integer, ADD COLUMN IF NOT EXISTS t_maj integer', t, t);
    END LOOP; END $$;
ALTER TABLE detmvt ADD COLUMN IF NOT EXISTS qt_liv integer;
ALTER TABLE detcde ADD COLUMN IF NOT EXISTS qt_cde integer;
ALTER TABLE code ADD COLUMN IF NOT EXISTS pv numeric, ADD COLUMN IF NOT EXISTS pa numeric, ADD COLUMN IF NOT EXISTS pvht numeric;
CREATE TABLE IF NOT EXISTS lienfourmarque (no_lienfourmarque bigserial PRIMARY KEY, no_marque bigint, no_fournisseur bigint);
CREATE TABLE IF NOT EXISTS lientarifcode (no_lientarifcode bigserial PRIMARY KEY, no_lienfourmarque bigint, code bigint, pxht numeric, pxttc numeric);
ALTER TABLE soldeentete ADD COLUMN IF NOT EXISTS ndemarque integer, ADD COLUMN IF NOT EXISTS no_critmod bigint, ADD COLUMN IF NOT EXISTS flag integer;
DO $$ DECLARE t text; BEGIN
    FOREACH t IN ARRAY ARRAY['rec','mvt','prix'] LOOP
        EXECUTE format('ALTER TABLE ent%sbar ADD COLUMN IF NOT EXISTS no_magasin bigint, ADD COLUMN IF NOT EXISTS date date, ADD COLUMN IF NOT EXISTS no_collection bigint,
            ADD COLUMN IF NOT EXISTS libelle text NOT NULL DEFAULT '''', ADD COLUMN IF NOT EXISTS flag integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS coef_pa numeric NOT NULL DEFAULT 1,
            ADD COLUMN IF NOT EXISTS maj integer NOT NULL DEFAULT 0', t);
        EXECUTE format('CREATE TABLE IF NOT EXISTS %scode (no_%scode bigserial PRIMARY KEY, no_ent%sbar bigint, code text, qte_d numeric NOT NULL DEFAULT 0,
            qte_m numeric NOT NULL DEFAULT 0, pa numeric NOT NULL DEFAULT 0, pv numeric NOT NULL DEFAULT 0, maj integer NOT NULL DEFAULT 0, quarantaine integer NOT NULL DEFAULT 0)', t, t, t);
    END LOOP; END $$;
ALTER TABLE entprixbar ADD COLUMN IF NOT EXISTS no_soldeentete bigint, ADD COLUMN IF NOT EXISTS ndemarque integer;
CREATE TABLE IF NOT EXISTS lienrecbar (no_lienrecbar bigserial PRIMARY KEY, no_entrecbar bigint, no_entcde bigint);

-- Websites and web catalogues (site_type 4) with their card type; the PrestaShop websites known, and the publications
-- of the sites that a conversion copies to them.
CREATE TABLE IF NOT EXISTS typecarte (no_typecarte bigserial PRIMARY KEY);
CREATE TABLE si_site (no_si_site bigserial PRIMARY KEY, site_type int, no_magasin bigint, no_typecarte bigint, libelle text,
    title text, closed int DEFAULT 0, main_domain_name text, description text, keywords text, params text,
    payments_config text, extended_config text, quarantaine int NOT NULL DEFAULT 0);
CREATE TABLE website (no_website bigserial PRIMARY KEY, libelle text, no_si_site bigint);
CREATE TABLE si_publication (no_si_publication bigserial PRIMARY KEY, no_si_site bigint, reference text, libelle text,
    description text, prix numeric);

-- Payments of sales; customer orders (quotes, orders, reservations: entcdecli.type) and their lines.
ALTER TABLE modreg ADD COLUMN IF NOT EXISTS no_si_entcdecli bigint;
CREATE TABLE IF NOT EXISTS entcdecli (no_entcdecli bigserial PRIMARY KEY, no_membre bigint, type int);
CREATE TABLE IF NOT EXISTS detcdecli (no_detcdecli bigserial PRIMARY KEY, no_entcdecli bigint, no_critmod bigint, no_libtaille bigint,
    qte int, qte_livree int DEFAULT 0, pvuttc numeric);
ALTER TABLE detvte ADD COLUMN IF NOT EXISTS no_entcdecli bigint;

-- Ticket services (tsparams: tracked or not, number of tickets) sold by an article (article.no_tsparams), and the follow-ups
-- of the tracked ones (tssuivis: its service, store, member, unit price, sale line and the notes for the customer).
CREATE TABLE tsparams (no_tsparams bigserial PRIMARY KEY, libelle text, suivi boolean NOT NULL DEFAULT false, nombredecopy int NOT NULL DEFAULT 1);
ALTER TABLE article ADD COLUMN IF NOT EXISTS no_tsparams bigint;
CREATE TABLE tssuivis (no_tssuivis bigserial PRIMARY KEY, no_tsparams bigint, no_magasin bigint, no_membre bigint, prix numeric, no_detvte bigint,
    noteclients text);
