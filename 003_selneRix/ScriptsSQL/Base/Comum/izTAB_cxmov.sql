CREATE TABLE [cxmov] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [origem] nvarchar(10), [tipo] nvarchar(1), [cxsessao_id] int)
