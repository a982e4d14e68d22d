IF OBJECT_ID(N'[dbo].[izSP_CCMOVACT]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_CCMOVACT]
GO
-- lança o movimento da conta corrente: fica em aberto ('N'), liquidado logo quando é de autoliquidação
CREATE PROCEDURE [izSP_CCMOVACT] @tData datetime, @nCcMov int
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tData) AS nvarchar(4)), 2)
DECLARE @sql nvarchar(max) = N'UPDATE [' + @ano + N'ccmov] SET [situacao] = ISNULL([situacao], N''N''), [sitdt] = ISNULL([sitdt], GETDATE()), [valorliqd] = CASE WHEN ISNULL([autoliquida], 0) <> 0 THEN [valor] - ISNULL([irsval], 0) - ISNULL([desconto], 0) ELSE ISNULL([valorliqd], 0) END WHERE [movimento] = @nCcMov; '
  + N'SELECT [movimento], [situacao], [valorliqd] FROM [' + @ano + N'ccmov] WHERE [movimento] = @nCcMov'
EXEC sp_executesql @sql, N'@nCcMov int', @nCcMov = @nCcMov
GO
IF OBJECT_ID(N'[dbo].[izSP_CCMOVLIQ]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_CCMOVLIQ]
GO
-- regista a liquidação do movimento @nLiquidadoMov pelo movimento @nLiquidacaoMov
CREATE PROCEDURE [izSP_CCMOVLIQ] @tData datetime, @nLiquidacaoMov int, @nLiquidadoMov int, @nLiquidacaoValor decimal(18,4), @nDescontoValor decimal(18,4), @nRetencaoValor decimal(18,4)
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tData) AS nvarchar(4)), 2)
DECLARE @sql nvarchar(max) = N'INSERT INTO [' + @ano + N'ccliq] ([data], [movimento], [liqmov], [liqvalor], [desconto], [retencao]) VALUES (@tData, @nLiquidadoMov, @nLiquidacaoMov, @nLiquidacaoValor, @nDescontoValor, @nRetencaoValor); '
  + N'UPDATE [' + @ano + N'ccmov] SET [valorliqd] = ISNULL([valorliqd], 0) + @nLiquidacaoValor, [desconto] = ISNULL([desconto], 0) + @nDescontoValor, [irsvalliqd] = ISNULL([irsvalliqd], 0) + @nRetencaoValor, [liqmov] = @nLiquidacaoMov WHERE [movimento] = @nLiquidadoMov; '
  + N'UPDATE [' + @ano + N'ccmov] SET [valorliqd] = ISNULL([valorliqd], 0) + @nLiquidacaoValor WHERE [movimento] = @nLiquidacaoMov'
EXEC sp_executesql @sql, N'@tData datetime, @nLiquidacaoMov int, @nLiquidadoMov int, @nLiquidacaoValor decimal(18,4), @nDescontoValor decimal(18,4), @nRetencaoValor decimal(18,4)', @tData = @tData, @nLiquidacaoMov = @nLiquidacaoMov, @nLiquidadoMov = @nLiquidadoMov, @nLiquidacaoValor = @nLiquidacaoValor, @nDescontoValor = @nDescontoValor, @nRetencaoValor = @nRetencaoValor
GO
IF OBJECT_ID(N'[dbo].[izSP_STOMOVACT]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_STOMOVACT]
GO
-- acumulados do artigo do movimento de stock: @nMetodo 2 marca o movimento como integrado, 1 recalcula a existência; devolve 0
CREATE PROCEDURE [izSP_STOMOVACT] @tMovData datetime, @nMovID int, @nMetodo int OUTPUT
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tMovData) AS nvarchar(4)), 2)
DECLARE @sql nvarchar(max) = N'UPDATE [' + @ano + N'histsto] SET [integrado] = 1, [atualizadodt] = GETDATE() WHERE [movimento] = @nMovID AND @nMetodo = 2; '
  + N'UPDATE [' + @ano + N'artigos] SET [etqt] = ISNULL([eiqt], 0) + (SELECT ISNULL(SUM(CASE WHEN H.[sart] = N''-'' THEN -H.[quant] ELSE H.[quant] END), 0) FROM [' + @ano + N'histsto] H WHERE H.[artigo] = [' + @ano + N'artigos].[artigo] AND H.[art] = 1 AND ISNULL(H.[situacao], N'''') <> N''A'') WHERE [artigo] = (SELECT [artigo] FROM [' + @ano + N'histsto] WHERE [movimento] = @nMovID) AND @nMetodo = 1'
EXEC sp_executesql @sql, N'@nMovID int, @nMetodo int', @nMovID = @nMovID, @nMetodo = @nMetodo
SET @nMetodo = 0
GO
IF OBJECT_ID(N'[dbo].[izSP_DOCACT]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_DOCACT]
GO
-- lança o documento: movimentos de stock das linhas (documentos.sto), movimento da conta corrente (documentos.cc), existências; devolve quantos gerou
CREATE PROCEDURE [izSP_DOCACT] @tDocData datetime, @nDocId int
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tDocData) AS nvarchar(4)), 2)
DECLARE @sql nvarchar(max) = N'INSERT INTO [' + @ano + N'histsto] ([data], [docid], [docdt], [doccod], [docnum], [docserie], [docabrev], [docdesig], [doctipo], [artigo], [desig1], [desig2], [familia], [unimed], [quant], [prunit], [iliquido], [descvalor], [liquido], [impcl], [imptx], [impval], [vendedor], [arme], [arms], [cliente], [fornecedor], [art], [for], [ven], [cli], [sart], [sfor], [sven], [scli], [origem], [situacao]) '
  + N'SELECT C.[data], C.[id], C.[data], C.[documento], CAST(C.[numero] AS nvarchar(20)), C.[serie], C.[abrev], C.[desig], C.[tipo], L.[artigo], L.[desig1], L.[desig2], L.[familia], L.[unimed], L.[quant], L.[preco], L.[iliquido], L.[descvalor], L.[liquido], L.[cliva], L.[ivatx], L.[ivaval], L.[vendedor], L.[arme], L.[arms], '
  + N'CASE WHEN C.[entclasse_id] = N''F'' THEN NULL ELSE C.[forcli] END, CASE WHEN C.[entclasse_id] = N''F'' THEN C.[forcli] ELSE NULL END, D.[art], D.[for], D.[ven], D.[cli], D.[sart], D.[sfor], D.[sven], D.[scli], N''FT'', N''N'' '
  + N'FROM [' + @ano + N'doclin] L INNER JOIN [' + @ano + N'doccab] C ON (C.[id] = L.[docid]) INNER JOIN [documentos] D ON (D.[ano] = @ano AND D.[documento] = C.[documento]) '
  + N'WHERE C.[id] = @nDocId AND D.[sto] = 1 AND ISNULL(L.[artigo], N'''') <> N''''; '
  + N'INSERT INTO [' + @ano + N'ccmov] ([data], [origem], [movtipo], [movdesig], [docdata], [vencdt], [docid], [doccod], [docserie], [docnum], [docabrev], [docdesig], [emitido], [entidade], [vendedor], [caixa], [cxsessao_id], [autofatura], [autoliquida], [dbcr], [docvalor], [ivaval], [irsval], [valor], [desconto], [valorliqd], [situacao], [sitdt]) '
  + N'SELECT C.[data], N''FT'', D.[scc], C.[desig], C.[data], C.[vencdt], C.[id], C.[documento], C.[serie], C.[numero], C.[abrev], C.[desig], 0, C.[forcli], C.[vend], C.[caixa], C.[cxsessao_id], C.[autofatura], CASE WHEN D.[ccautoliq] = 1 THEN 1 ELSE 0 END, '
  + N'CASE WHEN D.[ntc] = 1 THEN N''C'' ELSE N''D'' END, C.[total], C.[totimp], ISNULL(C.[totirs], 0), C.[total], 0, CASE WHEN D.[ccautoliq] = 1 THEN C.[total] - ISNULL(C.[totirs], 0) ELSE 0 END, N''N'', C.[data] '
  + N'FROM [' + @ano + N'doccab] C INNER JOIN [documentos] D ON (D.[ano] = @ano AND D.[documento] = C.[documento]) WHERE C.[id] = @nDocId AND D.[cc] = 1; '
  + N'UPDATE [' + @ano + N'artigos] SET [etqt] = ISNULL([eiqt], 0) + (SELECT ISNULL(SUM(CASE WHEN H.[sart] = N''-'' THEN -H.[quant] ELSE H.[quant] END), 0) FROM [' + @ano + N'histsto] H WHERE H.[artigo] = [' + @ano + N'artigos].[artigo] AND H.[art] = 1 AND ISNULL(H.[situacao], N'''') <> N''A'') WHERE [artigo] IN (SELECT [artigo] FROM [' + @ano + N'doclin] WHERE [docid] = @nDocId); '
  + N'UPDATE [' + @ano + N'doccab] SET [act] = 1 WHERE [id] = @nDocId; '
  + N'SELECT (SELECT COUNT(*) FROM [' + @ano + N'histsto] WHERE [docid] = @nDocId) AS [stomov], (SELECT COUNT(*) FROM [' + @ano + N'ccmov] WHERE [docid] = @nDocId AND [origem] = N''FT'') AS [ccmov]'
EXEC sp_executesql @sql, N'@ano nvarchar(2), @nDocId int', @ano = @ano, @nDocId = @nDocId
GO
IF OBJECT_ID(N'[dbo].[izSP_DOCDEL]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_DOCDEL]
GO
-- anula o documento (@nMetodo 1): documento, movimentos de stock e da conta corrente ficam anulados ('A'), existências recalculadas
CREATE PROCEDURE [izSP_DOCDEL] @tDocData datetime, @nDocId int, @nMetodo int, @tAnulaData datetime, @cAnulaJustifica nvarchar(255), @cAnulaUser nvarchar(128)
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tDocData) AS nvarchar(4)), 2)
DECLARE @cUser nvarchar(128) = ISNULL(NULLIF(@cAnulaUser, N''), [dbo].[izUDF_UserName]())
DECLARE @sql nvarchar(max) = N'UPDATE [' + @ano + N'doccab] SET [docsituacao] = N''A'', [docsitdt] = @tAnulaData, [docsitmot] = @cAnulaJustifica, [docsituser] = @cUser WHERE [id] = @nDocId; '
  + N'UPDATE [' + @ano + N'histsto] SET [situacao] = N''A'', [sitdt] = @tAnulaData, [sitmot] = @cAnulaJustifica, [situser] = @cUser WHERE [docid] = @nDocId; '
  + N'UPDATE [' + @ano + N'ccmov] SET [situacao] = N''A'', [sitdt] = @tAnulaData, [sitmot] = @cAnulaJustifica, [situser] = @cUser WHERE [docid] = @nDocId AND [origem] = N''FT''; '
  + N'UPDATE [' + @ano + N'artigos] SET [etqt] = ISNULL([eiqt], 0) + (SELECT ISNULL(SUM(CASE WHEN H.[sart] = N''-'' THEN -H.[quant] ELSE H.[quant] END), 0) FROM [' + @ano + N'histsto] H WHERE H.[artigo] = [' + @ano + N'artigos].[artigo] AND H.[art] = 1 AND ISNULL(H.[situacao], N'''') <> N''A'') WHERE [artigo] IN (SELECT [artigo] FROM [' + @ano + N'doclin] WHERE [docid] = @nDocId)'
EXEC sp_executesql @sql, N'@nDocId int, @tAnulaData datetime, @cAnulaJustifica nvarchar(255), @cUser nvarchar(128)', @nDocId = @nDocId, @tAnulaData = @tAnulaData, @cAnulaJustifica = @cAnulaJustifica, @cUser = @cUser
GO
IF OBJECT_ID(N'[dbo].[izSP_STOARTBAR]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_STOARTBAR]
GO
-- código de barras por omissão do artigo: EAN-13 interno "2" + id do artigo + dígito de controlo; devolvido em @cArtigo
CREATE PROCEDURE [izSP_STOARTBAR] @tDataTrab datetime, @cArtigo nvarchar(20) OUTPUT
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tDataTrab) AS nvarchar(4)), 2)
DECLARE @cBarras nvarchar(20)
DECLARE @sql nvarchar(max) = N'SELECT @cBarras = N''2'' + RIGHT(N''00000000000'' + CAST([id] AS nvarchar(11)), 11) FROM [' + @ano + N'artigos] WHERE [artigo] = @cArtigo'
EXEC sp_executesql @sql, N'@cArtigo nvarchar(20), @cBarras nvarchar(20) OUTPUT', @cArtigo = @cArtigo, @cBarras = @cBarras OUTPUT
SET @cBarras = @cBarras + CAST((10 - (CAST(SUBSTRING(@cBarras, 1, 1) AS int) + CAST(SUBSTRING(@cBarras, 2, 1) AS int) * 3 + CAST(SUBSTRING(@cBarras, 3, 1) AS int) + CAST(SUBSTRING(@cBarras, 4, 1) AS int) * 3 + CAST(SUBSTRING(@cBarras, 5, 1) AS int) + CAST(SUBSTRING(@cBarras, 6, 1) AS int) * 3 + CAST(SUBSTRING(@cBarras, 7, 1) AS int) + CAST(SUBSTRING(@cBarras, 8, 1) AS int) * 3 + CAST(SUBSTRING(@cBarras, 9, 1) AS int) + CAST(SUBSTRING(@cBarras, 10, 1) AS int) * 3 + CAST(SUBSTRING(@cBarras, 11, 1) AS int) + CAST(SUBSTRING(@cBarras, 12, 1) AS int) * 3) % 10) % 10 AS nvarchar(1))
SET @sql = N'INSERT INTO [' + @ano + N'artigosbar] ([artigo], [barras], [tipo], [prefixo], [quant], [preco], [prn], [peso], [serie]) VALUES (@cArtigo, @cBarras, 0, N''2'', 1, 0, 1, 0, 0); '
  + N'UPDATE [' + @ano + N'artigos] SET [barras] = @cBarras WHERE [artigo] = @cArtigo AND ISNULL([barras], N'''') = N'''''
EXEC sp_executesql @sql, N'@cArtigo nvarchar(20), @cBarras nvarchar(20)', @cArtigo = @cArtigo, @cBarras = @cBarras
SET @cArtigo = @cBarras
GO
IF OBJECT_ID(N'[dbo].[izSP_STOARTCODNEW]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_STOARTCODNEW]
GO
-- código de artigo novo: @cArtCod se ainda não existe, senão o primeiro número livre (@bFirstAvailable = 1) ou o maior + 1
CREATE PROCEDURE [izSP_STOARTCODNEW] @tData datetime, @cArtCod nvarchar(20), @bFirstAvailable bit
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tData) AS nvarchar(4)), 2)
DECLARE @sql nvarchar(max) = N'SELECT CASE WHEN ISNULL(@cArtCod, N'''') <> N'''' AND NOT EXISTS (SELECT 1 FROM [' + @ano + N'artigos] WHERE [artigo] = @cArtCod) THEN @cArtCod '
  + N'WHEN @bFirstAvailable = 1 THEN (SELECT CAST(ISNULL(MIN(CAST(T1.[artigo] AS int)), 0) + 1 AS nvarchar(20)) FROM [' + @ano + N'artigos] T1 WHERE ISNUMERIC(T1.[artigo]) = 1 AND NOT EXISTS (SELECT 1 FROM [' + @ano + N'artigos] T2 WHERE T2.[artigo] = CAST(CAST(T1.[artigo] AS int) + 1 AS nvarchar(20)))) '
  + N'ELSE (SELECT CAST(ISNULL(MAX(CAST([artigo] AS int)), 0) + 1 AS nvarchar(20)) FROM [' + @ano + N'artigos] WHERE ISNUMERIC([artigo]) = 1) END AS [artigo]'
EXEC sp_executesql @sql, N'@cArtCod nvarchar(20), @bFirstAvailable bit', @cArtCod = @cArtCod, @bFirstAvailable = @bFirstAvailable
GO
IF OBJECT_ID(N'[dbo].[izSP_STOARTTAMQTARM]') IS NOT NULL DROP PROCEDURE [dbo].[izSP_STOARTTAMQTARM]
GO
-- stock do artigo por armazém: entradas (arme) menos saídas (arms) dos movimentos de stock não anulados, mínimo e máximo do artigo
CREATE PROCEDURE [izSP_STOARTTAMQTARM] @tData datetime, @cArtigo nvarchar(20)
AS
DECLARE @ano nvarchar(2) = RIGHT(CAST(YEAR(@tData) AS nvarchar(4)), 2)
DECLARE @sql nvarchar(max) = N'SELECT T1.[armazem], T2.[artigo], T2.[tamanho], T1.[descricao], 0 AS [ein], '
  + N'(SELECT ISNULL(SUM(H.[quant]), 0) FROM [' + @ano + N'histsto] H WHERE H.[artigo] = T2.[artigo] AND H.[arme] = T1.[armazem] AND ISNULL(H.[situacao], N'''') <> N''A'') - '
  + N'(SELECT ISNULL(SUM(H.[quant]), 0) FROM [' + @ano + N'histsto] H WHERE H.[artigo] = T2.[artigo] AND H.[arms] = T1.[armazem] AND ISNULL(H.[situacao], N'''') <> N''A'') AS [quant], '
  + N'T2.[suspenso] AS [susp], T2.[encfor], T2.[enccli], T2.[stomin], T2.[stomax] '
  + N'FROM [armazens] T1 CROSS JOIN [' + @ano + N'artigos] T2 WHERE T2.[artigo] = @cArtigo ORDER BY T1.[armazem]'
EXEC sp_executesql @sql, N'@cArtigo nvarchar(20)', @cArtigo = @cArtigo
