-- Stands in for SQL Server: gives PostgreSQL the T-SQL functions and operators that the code's statements use
-- (TSqlRewriter handles the syntax). Loaded first by db/setup.sh, as the database owner.
CREATE EXTENSION IF NOT EXISTS citext;  -- for columns compared without regard to case, as SQL Server's default collation does

-- string + string
CREATE OR REPLACE FUNCTION tsql_concat(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1 || $2';
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);

-- the DATETIME type (CAST(NULL AS DATETIME))
CREATE DOMAIN datetime AS timestamp;

CREATE OR REPLACE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp LANGUAGE sql VOLATILE AS 'SELECT clock_timestamp()::timestamp(3)';
-- STUFF(s, start, length, insert)
CREATE OR REPLACE FUNCTION stuff(text, int, int, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT overlay($1 placing $4 from $2 for $3)';
-- CONVERT(VARCHAR, date, style), rewritten to tsql_convert(date, style); style 101 is mm/dd/yyyy
CREATE OR REPLACE FUNCTION tsql_convert(timestamp, int) RETURNS varchar LANGUAGE sql IMMUTABLE
  AS $$SELECT to_char($1, CASE $2 WHEN 101 THEN 'MM/DD/YYYY' ELSE 'Mon DD YYYY HH12:MIAM' END)$$;
