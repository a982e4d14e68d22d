CREATE TABLE [perfis] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [nome] nvarchar(100), [apptipo] bit)
