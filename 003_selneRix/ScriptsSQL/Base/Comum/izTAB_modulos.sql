CREATE TABLE [modulos] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [alias] nvarchar(100))
