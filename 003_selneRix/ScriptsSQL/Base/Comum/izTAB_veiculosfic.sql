CREATE TABLE [veiculosfic] ([id] int NOT NULL PRIMARY KEY, [veiculo_id] int, [data] datetime, [descricao] nvarchar(255), [ficheiro] nvarchar(max), [utilizador] nvarchar(128))
