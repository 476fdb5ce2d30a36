-- Stand-in for SQL Server: gives PostgreSQL the two T-SQL behaviours that the site's SQL relies on.
-- '+' joins strings, and a string converts to an integer implicitly.
create operator + (leftarg = text, rightarg = text, function = textcat);
create cast (text as integer) with inout as implicit;
