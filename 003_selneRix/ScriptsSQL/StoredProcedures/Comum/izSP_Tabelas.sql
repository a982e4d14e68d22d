IF OBJECT_ID(N'[dbo].[izSP_TableStructureCompareScript]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_TableStructureCompareScript]
GO
-- @HasChanges = 1 quando a tabela do script (CREATE TABLE <nome> (...) ou @Db_Dbo_Tab) ainda não existe
CREATE PROCEDURE [izSP_TableStructureCompareScript] @Db_Dbo_Tab nvarchar(256), @script nvarchar(max), @HasChanges int OUTPUT
AS
SET @HasChanges = CASE WHEN OBJECT_ID(ISNULL(NULLIF(@Db_Dbo_Tab, N''), LTRIM(RTRIM(SUBSTRING(@script, 13, CHARINDEX(N'(', @script) - 13))))) IS NULL THEN 1 ELSE 0 END
GO
IF OBJECT_ID(N'[dbo].[izSP_TableCreate]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_TableCreate]
GO
CREATE PROCEDURE [izSP_TableCreate] @script nvarchar(max)
AS
EXEC sp_executesql @script
