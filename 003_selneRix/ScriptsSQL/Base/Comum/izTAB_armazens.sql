CREATE TABLE [armazens] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [armazem] nvarchar(20), [abrev] nvarchar(20), [descricao] nvarchar(100), [icon] nvarchar(255), [logo] nvarchar(255))
