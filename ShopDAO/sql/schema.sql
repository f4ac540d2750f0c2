-- Schema of the shop database (PostgreSQL). Loaded into a new, empty database.

-- Languages of the site; exactly one of them is the default.
CREATE TABLE languages (
    language_id serial PRIMARY KEY,
    name varchar(100) NOT NULL,
    culture varchar(20) NOT NULL UNIQUE,
    is_default boolean NOT NULL DEFAULT false,
    is_active boolean NOT NULL DEFAULT true
);
CREATE UNIQUE INDEX languages_one_default ON languages (is_default) WHERE is_default;
INSERT INTO languages (name, culture, is_default, is_active) VALUES ('Polski', 'pl-PL', true, true);

-- Texts kept per language: the field of an entity's row in one language.
CREATE TABLE texts (
    entity varchar(40) NOT NULL,
    entity_id integer NOT NULL,
    field varchar(40) NOT NULL,
    language_id integer NOT NULL REFERENCES languages ON DELETE CASCADE,
    value text,
    PRIMARY KEY (entity, entity_id, field, language_id)
);

-- The text in the asked language, else in the default language.
CREATE FUNCTION shop_text(p_entity varchar, p_id integer, p_field varchar, p_language integer) RETURNS text AS $$
    SELECT t.value FROM texts t JOIN languages l ON l.language_id = t.language_id
    WHERE t.entity = p_entity AND t.entity_id = p_id AND t.field = p_field
      AND (t.language_id = p_language OR l.is_default)
    ORDER BY (t.language_id = p_language) DESC LIMIT 1
$$ LANGUAGE sql STABLE;

-- Stores a text in a language (the default one when none is given).
CREATE FUNCTION shop_set_text(p_entity varchar, p_id integer, p_field varchar, p_language integer, p_value text) RETURNS void AS $$
    INSERT INTO texts (entity, entity_id, field, language_id, value)
    VALUES (p_entity, p_id, p_field, COALESCE(p_language, (SELECT language_id FROM languages WHERE is_default)), p_value)
    ON CONFLICT (entity, entity_id, field, language_id) DO UPDATE SET value = EXCLUDED.value
$$ LANGUAGE sql;

-- Errors logged by ErrorLogger.
CREATE TABLE errors (
    error_id serial PRIMARY KEY,
    date timestamp NOT NULL DEFAULT now(),
    type varchar(400) NOT NULL,
    message text,
    source text,
    stack_trace text
);

-- Catalogue. Names and descriptions are texts (entity 'category', 'producer', 'view', 'property',
-- 'dictionary_value', 'product').
CREATE TABLE views (
    view_id serial PRIMARY KEY
);

CREATE TABLE vat_rates (
    vat_rate_id serial PRIMARY KEY,
    name varchar(50) NOT NULL,
    value numeric(5,2) NOT NULL
);

CREATE TABLE producers (
    producer_id serial PRIMARY KEY
);

-- The category tree: top-level categories have no parent.
CREATE TABLE categories (
    category_id serial PRIMARY KEY,
    parent_id integer REFERENCES categories ON DELETE CASCADE,
    is_active boolean NOT NULL DEFAULT true
);

-- The category of a price comparer (Ceneo, Nokaut, Radar) that a shop category is shown in.
CREATE TABLE comparer_categories (
    comparer_name varchar(50) NOT NULL,
    category_id integer NOT NULL REFERENCES categories ON DELETE CASCADE,
    comparer_category varchar(400) NOT NULL,
    PRIMARY KEY (comparer_name, category_id)
);

-- Product properties; a dictionary property has its own dictionary of values.
CREATE TABLE properties (
    property_id serial PRIMARY KEY,
    type integer NOT NULL,
    unit varchar(50)
);

CREATE TABLE dictionary_values (
    value_id serial PRIMARY KEY,
    property_id integer NOT NULL REFERENCES properties ON DELETE CASCADE
);

CREATE TABLE category_properties (
    category_id integer NOT NULL REFERENCES categories ON DELETE CASCADE,
    property_id integer NOT NULL REFERENCES properties ON DELETE CASCADE,
    PRIMARY KEY (category_id, property_id)
);

CREATE TABLE products (
    product_id serial PRIMARY KEY,
    category_id integer NOT NULL REFERENCES categories,
    producer_id integer REFERENCES producers,
    vat_rate_id integer REFERENCES vat_rates,
    price_netto numeric(12,2) NOT NULL DEFAULT 0,
    price_brutto numeric(12,2) NOT NULL DEFAULT 0,
    visible boolean NOT NULL DEFAULT true,
    is_active boolean NOT NULL DEFAULT true,
    promoted boolean NOT NULL DEFAULT false
);

-- A product's value of a property: text or number in value, a dictionary value in value_id
-- (several rows for a multi-dictionary property).
CREATE TABLE product_property_values (
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    property_id integer NOT NULL REFERENCES properties ON DELETE CASCADE,
    value text,
    value_id integer REFERENCES dictionary_values
);

-- A category and all categories below it.
CREATE FUNCTION category_subtree(p_category integer) RETURNS TABLE (category_id integer) AS $$
    WITH RECURSIVE tree AS (
        SELECT c.category_id FROM categories c WHERE c.category_id = p_category
        UNION ALL
        SELECT c.category_id FROM categories c JOIN tree t ON c.parent_id = t.category_id
    ) SELECT category_id FROM tree
$$ LANGUAGE sql STABLE;

-- A product's price changes, recorded when a saved product's gross price changes.
CREATE TABLE price_changes (
    price_change_id serial PRIMARY KEY,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    old_price numeric(12,2) NOT NULL,
    new_price numeric(12,2) NOT NULL,
    change_date timestamp NOT NULL DEFAULT now()
);

-- Sets (a product with the products of its set) and bundles (a bundle product with its products).
CREATE TABLE related_products (
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    related_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    PRIMARY KEY (product_id, related_id)
);

CREATE TABLE bundle_products (
    bundle_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    PRIMARY KEY (bundle_id, product_id)
);

-- Files of a product; the files themselves lie in the directories that web.config names.
CREATE TABLE pictures (
    picture_id serial PRIMARY KEY,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    name varchar(400) NOT NULL,
    miniature_name varchar(400),
    is_main boolean NOT NULL DEFAULT false
);

CREATE TABLE documents (
    document_id serial PRIMARY KEY,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    file_name varchar(400) NOT NULL,
    description text
);

CREATE TABLE videos (
    video_id serial PRIMARY KEY,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    file_name varchar(400) NOT NULL,
    description text
);

CREATE TABLE comments (
    comment_id serial PRIMARY KEY,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    author varchar(200),
    content text,
    rate integer NOT NULL DEFAULT 0,
    date timestamp NOT NULL DEFAULT now(),
    accepted boolean NOT NULL DEFAULT false,
    hidden boolean NOT NULL DEFAULT false
);

-- Subscribers of the newsletter, each with the language they prefer.
CREATE TABLE newsletter_subscribers (
    email varchar(256) PRIMARY KEY,
    language_id integer REFERENCES languages ON DELETE SET NULL
);

-- Order statuses (RealizationStatus) and the shop's settings (name and value; InvoiceNumber is the last invoice's number).
CREATE TABLE realization_statuses (
    status_id integer PRIMARY KEY,
    name varchar(100) NOT NULL
);
INSERT INTO realization_statuses VALUES (1, 'Do akceptacji'), (2, 'Nieopłacone'), (3, 'Do wysłania'), (4, 'Zakończone'),
    (5, 'Płatność anulowana'), (6, 'Anulowane'), (7, 'Zwrócone');

CREATE TABLE settings (
    name varchar(100) PRIMARY KEY,
    value text
);
INSERT INTO settings VALUES ('InvoiceNumber', '0');

-- Orders (realizations): the customer's data as ordered, payment, shipment and the order's state.
CREATE TABLE realizations (
    realization_id serial PRIMARY KEY,
    start_date timestamp NOT NULL DEFAULT now(),
    end_date timestamp,
    status_id integer NOT NULL DEFAULT 1 REFERENCES realization_statuses,
    first_name varchar(200), surname varchar(200), street varchar(400), city varchar(200), zip_code varchar(20),
    country_id integer, email varchar(256), phone varchar(50), prefered_language_id integer,
    is_company boolean NOT NULL DEFAULT false,
    company_name varchar(400), company_nip varchar(50), company_street varchar(400), company_city varchar(200), company_zip_code varchar(20),
    news_subscription boolean NOT NULL DEFAULT false,
    payment_id integer,
    shipment_id integer,
    shipment_cost numeric(12,2) NOT NULL DEFAULT 0,
    shipment_real_cost numeric(12,2) NOT NULL DEFAULT 0,
    total_amount numeric(12,2) NOT NULL DEFAULT 0,
    info text,
    url_referer text,
    user_id uuid,
    create_new_account boolean NOT NULL DEFAULT false,
    other_address boolean NOT NULL DEFAULT false,
    voucher_id integer,
    transfer_id varchar(100),
    paid boolean NOT NULL DEFAULT false,
    invoice_number varchar(50),
    invoice_date timestamp,
    payment_notification_sent boolean NOT NULL DEFAULT false,
    delayed_payment_date timestamp
);

-- The order's delivery address.
CREATE TABLE realization_addresses (
    address_id serial PRIMARY KEY,
    realization_id integer NOT NULL UNIQUE REFERENCES realizations ON DELETE CASCADE,
    first_name varchar(200), last_name varchar(200), street varchar(400), zip_code varchar(20), city varchar(200),
    country_id integer, phone varchar(50)
);

-- Ordered products: units of a product in an order, by OrderedProductStatus (1 Missing, 2 OK, 3 Canceled, 4 Returned).
CREATE TABLE realization_products (
    realization_id integer NOT NULL REFERENCES realizations ON DELETE CASCADE,
    product_id integer NOT NULL REFERENCES products,
    status_id integer NOT NULL DEFAULT 2,
    count integer NOT NULL,
    price_brutto numeric(12,2) NOT NULL,
    price_netto numeric(12,2) NOT NULL DEFAULT 0,
    PRIMARY KEY (realization_id, product_id, status_id)
);

-- Each status an order gets.
CREATE TABLE realization_log (
    realization_id integer NOT NULL REFERENCES realizations ON DELETE CASCADE,
    status_id integer NOT NULL,
    date timestamp NOT NULL DEFAULT clock_timestamp()
);

CREATE FUNCTION log_realization_status() RETURNS trigger AS $$
BEGIN
    IF TG_OP = 'INSERT' OR NEW.status_id <> OLD.status_id THEN
        INSERT INTO realization_log (realization_id, status_id) VALUES (NEW.realization_id, NEW.status_id);
    END IF;
    RETURN NEW;
END $$ LANGUAGE plpgsql;
CREATE TRIGGER realization_status_logged AFTER INSERT OR UPDATE OF status_id ON realizations
    FOR EACH ROW EXECUTE FUNCTION log_realization_status();

-- Deliveries bring units (specimens) of products into stock; a return delivery gives units back to the supplier.
CREATE TABLE deliveries (
    delivery_id serial PRIMARY KEY,
    date timestamp NOT NULL DEFAULT now(),
    supplier varchar(400),
    info text,
    is_return boolean NOT NULL DEFAULT false
);

-- A unit is in stock while no order holds it and it was not returned.
CREATE TABLE specimens (
    specimen_id serial PRIMARY KEY,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    delivery_id integer NOT NULL REFERENCES deliveries,
    cost numeric(12,2) NOT NULL,
    realization_id integer REFERENCES realizations ON DELETE SET NULL,
    return_id integer REFERENCES deliveries
);

CREATE TABLE baskets (
    basket_id varchar(100) NOT NULL,
    product_id integer NOT NULL REFERENCES products ON DELETE CASCADE,
    count integer NOT NULL,
    PRIMARY KEY (basket_id, product_id)
);

-- Moves count units of a product in an order from one status to another (a null status: none, a new line).
CREATE FUNCTION move_ordered(p_realization integer, p_product integer, p_from integer, p_to integer, p_count integer,
                             p_brutto numeric, p_netto numeric) RETURNS void AS $$
BEGIN
    IF p_count <= 0 THEN RETURN; END IF;
    IF p_from IS NOT NULL THEN
        SELECT price_brutto, price_netto INTO p_brutto, p_netto FROM realization_products
        WHERE realization_id = p_realization AND product_id = p_product AND status_id = p_from;
        UPDATE realization_products SET count = count - p_count
        WHERE realization_id = p_realization AND product_id = p_product AND status_id = p_from;
        DELETE FROM realization_products WHERE realization_id = p_realization AND product_id = p_product AND count <= 0;
    END IF;
    IF p_to IS NOT NULL THEN
        INSERT INTO realization_products (realization_id, product_id, status_id, count, price_brutto, price_netto)
        VALUES (p_realization, p_product, p_to, p_count, p_brutto, p_netto)
        ON CONFLICT (realization_id, product_id, status_id) DO UPDATE SET count = realization_products.count + p_count;
    END IF;
END $$ LANGUAGE plpgsql;

-- Gives an order up to count units of the product that are in stock; returns how many it got.
CREATE FUNCTION give_units(p_realization integer, p_product integer, p_count integer) RETURNS integer AS $$
    WITH given AS (
        UPDATE specimens SET realization_id = p_realization WHERE specimen_id IN (
            SELECT specimen_id FROM specimens WHERE product_id = p_product AND realization_id IS NULL AND return_id IS NULL
            ORDER BY specimen_id LIMIT GREATEST(p_count, 0))
        RETURNING 1)
    SELECT count(*)::integer FROM given
$$ LANGUAGE sql;

-- Takes back count units of the product from an order into stock.
CREATE FUNCTION take_back_units(p_realization integer, p_product integer, p_count integer) RETURNS void AS $$
    UPDATE specimens SET realization_id = NULL WHERE specimen_id IN (
        SELECT specimen_id FROM specimens WHERE realization_id = p_realization AND product_id = p_product
        ORDER BY specimen_id DESC LIMIT GREATEST(p_count, 0))
$$ LANGUAGE sql;

-- Adds count units of the product to an order at the given prices: the units in stock are given to it, the rest are missing.
CREATE FUNCTION order_product(p_realization integer, p_product integer, p_count integer, p_brutto numeric, p_netto numeric) RETURNS void AS $$
DECLARE
    v_given integer := give_units(p_realization, p_product, p_count);
BEGIN
    PERFORM move_ordered(p_realization, p_product, NULL, 2, v_given, p_brutto, p_netto);
    PERFORM move_ordered(p_realization, p_product, NULL, 1, p_count - v_given, p_brutto, p_netto);
END $$ LANGUAGE plpgsql;

-- Countries, with the shipment zone each lies in (AbroadSend: None is Poland, UE, OutUE). Names are texts ('country').
CREATE TABLE countries (
    country_id serial PRIMARY KEY,
    zone varchar(10) NOT NULL
);
INSERT INTO countries (country_id, zone) VALUES (1, 'None'), (2, 'UE'), (3, 'UE'), (4, 'UE'), (5, 'UE'), (6, 'UE'), (7, 'UE'), (8, 'UE'),
    (9, 'UE'), (10, 'UE'), (11, 'UE'), (12, 'UE'), (13, 'UE'), (14, 'UE'), (15, 'UE'), (16, 'UE'), (17, 'UE'), (18, 'UE'), (19, 'UE'),
    (20, 'UE'), (21, 'UE'), (22, 'UE'), (23, 'UE'), (24, 'UE'), (25, 'UE'), (26, 'UE'), (27, 'UE'), (28, 'OutUE'), (29, 'OutUE'),
    (30, 'OutUE'), (31, 'OutUE'), (32, 'OutUE');
SELECT setval('countries_country_id_seq', 32);
INSERT INTO texts (entity, entity_id, field, language_id, value)
SELECT 'country', n.id, 'name', 1, n.name FROM (VALUES (1, 'Polska'), (2, 'Austria'), (3, 'Belgia'), (4, 'Bułgaria'), (5, 'Chorwacja'),
    (6, 'Cypr'), (7, 'Czechy'), (8, 'Dania'), (9, 'Estonia'), (10, 'Finlandia'), (11, 'Francja'), (12, 'Grecja'), (13, 'Hiszpania'),
    (14, 'Holandia'), (15, 'Irlandia'), (16, 'Litwa'), (17, 'Luksemburg'), (18, 'Łotwa'), (19, 'Malta'), (20, 'Niemcy'), (21, 'Portugalia'),
    (22, 'Rumunia'), (23, 'Słowacja'), (24, 'Słowenia'), (25, 'Szwecja'), (26, 'Węgry'), (27, 'Włochy'), (28, 'Wielka Brytania'),
    (29, 'Norwegia'), (30, 'Szwajcaria'), (31, 'Ukraina'), (32, 'Stany Zjednoczone')) AS n (id, name);

-- Users of the site and their roles (read by the sign-in stand-in); service roles are those of the shop's staff.
CREATE TABLE users (
    user_id uuid PRIMARY KEY,
    user_name varchar(256) NOT NULL UNIQUE,
    email varchar(256),
    is_approved boolean NOT NULL DEFAULT true,
    is_locked_out boolean NOT NULL DEFAULT false,
    creation_date timestamp NOT NULL DEFAULT now(),
    last_activity_date timestamp NOT NULL DEFAULT now()
);

CREATE TABLE roles (
    role_name varchar(256) PRIMARY KEY,
    description varchar(400),
    is_service boolean NOT NULL DEFAULT false
);

CREATE TABLE users_in_roles (
    user_id uuid NOT NULL REFERENCES users ON DELETE CASCADE,
    role_name varchar(256) NOT NULL REFERENCES roles ON DELETE CASCADE,
    PRIMARY KEY (user_id, role_name)
);

-- The customer data of a user's profile.
CREATE TABLE customers (
    customer_id serial PRIMARY KEY,
    user_id uuid NOT NULL UNIQUE REFERENCES users ON DELETE CASCADE,
    first_name varchar(200), surname varchar(200), street varchar(400), city varchar(200), zip_code varchar(20),
    country_id integer, email varchar(256), phone varchar(50), prefered_language_id integer,
    is_company boolean NOT NULL DEFAULT false,
    company_name varchar(400), company_nip varchar(50), company_street varchar(400), company_city varchar(200), company_zip_code varchar(20),
    news_subscription boolean NOT NULL DEFAULT false
);

-- Payment types (type: Instalment, Delivery, Online, Transfer, Delayed, PayPal) and shipment types; names are texts
-- ('payment', 'shipment'). A shipment is possible for a payment when the pair is in shipment_possibilities.
CREATE TABLE payment_types (
    payment_id serial PRIMARY KEY,
    active boolean NOT NULL DEFAULT true,
    type varchar(20) NOT NULL,
    code varchar(100),
    icon varchar(400)
);

CREATE TABLE shipment_types (
    shipment_id serial PRIMARY KEY,
    country_price numeric(12,2) NOT NULL DEFAULT 0,
    eu_price numeric(12,2) NOT NULL DEFAULT 0,
    world_price numeric(12,2) NOT NULL DEFAULT 0
);

CREATE TABLE shipment_possibilities (
    payment_id integer NOT NULL REFERENCES payment_types ON DELETE CASCADE,
    shipment_id integer NOT NULL REFERENCES shipment_types ON DELETE CASCADE,
    PRIMARY KEY (payment_id, shipment_id)
);

-- Vouchers; vouchers made by one GenerateVouchers call share a generation.
CREATE TABLE voucher_types (
    type_id integer PRIMARY KEY,
    name varchar(100) NOT NULL
);
INSERT INTO voucher_types VALUES (1, 'Darmowa wysyłka'), (2, 'Bon procentowy'), (3, 'Bon kwotowy');

CREATE TABLE vouchers (
    voucher_id serial PRIMARY KEY,
    code varchar(36) NOT NULL UNIQUE,
    type integer NOT NULL REFERENCES voucher_types,
    date timestamp NOT NULL DEFAULT now(),
    value numeric(12,2),
    accept_value numeric(12,2) NOT NULL DEFAULT 0,
    customer_id integer REFERENCES customers ON DELETE SET NULL,
    used boolean NOT NULL DEFAULT false,
    generated_realization_id integer REFERENCES realizations ON DELETE SET NULL,
    used_realization_id integer REFERENCES realizations ON DELETE SET NULL,
    generation integer
);

-- The shop's settings that web.config does not hold, empty until saved (ReportsManager.SaveSettings).
INSERT INTO settings (name, value) SELECT unnest(ARRAY['ShipmentVatRateValue', 'InvoiceNumberMask', 'AvailableCountRange', 'CompanyAccount',
    'CompanyEmail', 'CompanyEmailDisplayName', 'CompanyMailHost', 'CompanyMailLogin', 'CompanyMailPassword', 'CompanyName', 'CompanyNIP',
    'CompanyOnlineContact', 'CompanyOwner', 'CompanyPhoneNumber', 'CompanyStreet', 'CompanyTown', 'CompanyZipCode', 'InvoiceFooter',
    'PaymentKey1', 'PaymentKey2', 'PaymentPosAuthKey', 'PaymentPosID', 'RegistrationConfirmationMail', 'ShipmentAgreement', 'DefaultCountry',
    'ShowProductsToCompare', 'ShowBestsellers', 'ShowNews', 'ShowPartners', 'ShowAvailableCount', 'ShowCrossSell', 'Theme']), '';

-- Site content: news (texts 'news': title, content), polls (texts 'poll': question, 'poll_answer': answer), partners' banners.
CREATE TABLE news (
    news_id serial PRIMARY KEY,
    date timestamp NOT NULL DEFAULT now()
);

CREATE TABLE polls (
    poll_id serial PRIMARY KEY,
    category_id integer REFERENCES categories ON DELETE SET NULL,
    is_active boolean NOT NULL DEFAULT true
);

CREATE TABLE poll_answers (
    answer_id serial PRIMARY KEY,
    poll_id integer NOT NULL REFERENCES polls ON DELETE CASCADE,
    votes integer NOT NULL DEFAULT 0
);

CREATE TABLE partners (
    partner_id serial PRIMARY KEY,
    name varchar(400),
    url varchar(400),
    is_active boolean NOT NULL DEFAULT true
);

-- Password resets asked for by users: the code sent to the user.
CREATE TABLE pass_resets (
    user_id uuid PRIMARY KEY REFERENCES users ON DELETE CASCADE,
    code varchar(100) NOT NULL,
    date timestamp NOT NULL DEFAULT now()
);

-- Sales for the statistics: per order and product, the units sold, their amount from the order and their purchase
-- cost; orders that were cancelled, returned or whose payment was cancelled are left out.
CREATE FUNCTION sales(p_from timestamp, p_to timestamp) RETURNS TABLE (realization_id integer, payment_id integer, day timestamp,
    product_id integer, category_id integer, producer_id integer, count bigint, amount numeric, cost numeric) AS $$
    SELECT r.realization_id, r.payment_id, r.start_date, rp.product_id, p.category_id, p.producer_id, sum(rp.count), sum(rp.count * rp.price_brutto),
        COALESCE((SELECT sum(s.cost) FROM specimens s WHERE s.realization_id = r.realization_id AND s.product_id = rp.product_id), 0)
    FROM realizations r JOIN realization_products rp ON rp.realization_id = r.realization_id AND rp.status_id IN (1, 2)
    JOIN products p ON p.product_id = rp.product_id
    WHERE r.status_id NOT IN (5, 6, 7) AND r.start_date BETWEEN p_from AND p_to
    GROUP BY r.realization_id, rp.product_id, p.category_id, p.producer_id
$$ LANGUAGE sql STABLE;

-- Newsletters (texts 'newsletter': title, content) and the mailing list of each: the subscribers when it was saved,
-- each taken off the list once the newsletter is sent to them.
CREATE TABLE newsletters (
    newsletter_id serial PRIMARY KEY,
    date timestamp NOT NULL DEFAULT now()
);

CREATE TABLE newsletter_emails (
    newsletter_id integer NOT NULL REFERENCES newsletters ON DELETE CASCADE,
    email varchar(256) NOT NULL,
    language_id integer,
    PRIMARY KEY (newsletter_id, email)
);
