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
