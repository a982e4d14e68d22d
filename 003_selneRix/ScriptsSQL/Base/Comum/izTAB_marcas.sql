CREATE TABLE [marcas] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [codigo] nvarchar(20), [descricao] nvarchar(100), [vset] nvarchar(max), [consol] nvarchar(20))
