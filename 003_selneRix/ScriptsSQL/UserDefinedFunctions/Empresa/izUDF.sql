IF OBJECT_ID(N'[dbo].[izUDF_UserName]') IS NOT NULL DROP FUNCTION [dbo].[izUDF_UserName]
GO
-- utilizador da aplicação (Application Name "<aplicação>|<utilizador>"), senão o login
CREATE FUNCTION [izUDF_UserName]() RETURNS nvarchar(128)
AS
BEGIN
RETURN CASE WHEN CHARINDEX(N'|', APP_NAME()) > 0 THEN SUBSTRING(APP_NAME(), CHARINDEX(N'|', APP_NAME()) + 1, 128) ELSE SUSER_SNAME() END
END
GO
IF OBJECT_ID(N'[dbo].[izUDF_DocIdFull]') IS NOT NULL DROP FUNCTION [dbo].[izUDF_DocIdFull]
GO
-- "<documento> <série>/<número>" como symeNex.Models.DocumentoIdAT.DocumentoIdFull
CREATE FUNCTION [izUDF_DocIdFull](@cDocumento nvarchar(100), @cSerie nvarchar(20), @nNumero int) RETURNS nvarchar(150)
AS
BEGIN
RETURN LTRIM(RTRIM(ISNULL(@cDocumento, N''))) + N' ' + CASE WHEN LTRIM(RTRIM(ISNULL(@cSerie, N''))) = N'' THEN N'' ELSE LTRIM(RTRIM(@cSerie)) + N'/' END + CASE WHEN ISNULL(@nNumero, 0) = 0 THEN N'' ELSE CAST(@nNumero AS nvarchar(20)) END
END
GO
IF OBJECT_ID(N'[dbo].[izUDF_GetIva]') IS NOT NULL DROP FUNCTION [dbo].[izUDF_GetIva]
GO
-- taxa de IVA da classe "AAEE" (artigo + entidade) no ano da data; taxa 0 se o documento tem motivo de isenção
CREATE FUNCTION [izUDF_GetIva](@tData datetime, @cDocumento nvarchar(20), @cIvaClasse nvarchar(4)) RETURNS TABLE
AS
RETURN SELECT T1.[artigo] + T1.[forcli] AS [classe], CASE WHEN ISNULL(T2.[ivaimotivo], N'') <> N'' THEN 0 ELSE T1.[taxa] END AS [taxa], ISNULL(NULLIF(T2.[ivaimotivo], N''), T1.[taxaimotivo]) AS [imotivo]
FROM [cliva] T1 LEFT JOIN [documentos] T2 ON (T2.[ano] = T1.[ano] AND T2.[documento] = @cDocumento)
WHERE T1.[ano] = RIGHT(CAST(YEAR(@tData) AS nvarchar(4)), 2) AND T1.[tipoimposto] = N'IVA' AND T1.[artigo] = LEFT(@cIvaClasse, 2) AND T1.[forcli] = RIGHT(@cIvaClasse, 2)
