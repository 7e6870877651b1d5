-- Stand-in for the database of the PrestaShop host program (not rebuilt here): only the tables that the conversion of
-- a website reads (the employees allowed to write) and writes (the products and their texts).
CREATE TABLE ps_employee (id_employee serial PRIMARY KEY, email text NOT NULL, passwd text NOT NULL);
CREATE TABLE ps_product (id_product serial PRIMARY KEY, reference text UNIQUE, price numeric, active smallint DEFAULT 1);
CREATE TABLE ps_product_lang (id_product int REFERENCES ps_product, id_lang int DEFAULT 1, name text, description text);
