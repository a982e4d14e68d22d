CREATE TABLE [utilizadores] ([entidade_id] int NOT NULL PRIMARY KEY, [perfil_id] int, [login] nvarchar(128), [password] nvarchar(255))
