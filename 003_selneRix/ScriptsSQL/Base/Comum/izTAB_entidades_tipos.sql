CREATE TABLE [entidades_tipos] ([entidade_id] int NOT NULL, [tipo_id] int NOT NULL, PRIMARY KEY ([entidade_id], [tipo_id]))
