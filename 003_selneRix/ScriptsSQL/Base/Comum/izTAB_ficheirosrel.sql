CREATE TABLE [ficheirosrel] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [ficheiro_id] int, [tabela] nvarchar(50), [tabela_id] int)
