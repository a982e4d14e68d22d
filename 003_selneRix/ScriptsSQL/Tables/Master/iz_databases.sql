CREATE TABLE [iz_databases] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [nome] nvarchar(255), [dbnome] nvarchar(128), [dbpath] nvarchar(255), [ui] uniqueidentifier)
