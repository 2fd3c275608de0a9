-- Schema behind the SQL Server stand-in (stubs/SqlServer): one PostgreSQL schema per SQL Server database.
-- T-SQL joins strings with '+'; the stand-in turns '+' beside a literal into '||', this covers column + column.
CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

CREATE SCHEMA DwCalmeviaSimProduccion;  -- SIM production (ConexionDirectorio, ConexionDirectorioBenDup)
CREATE SCHEMA AdminSIM;                 -- menu, permissions and logs of this site (ConexionDirectorioAdminSIM)
