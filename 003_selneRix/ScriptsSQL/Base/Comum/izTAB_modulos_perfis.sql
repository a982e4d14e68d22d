CREATE TABLE [modulos_perfis] ([modulo_id] int NOT NULL, [perfil_id] int NOT NULL, [gravar] bit, [aceder] bit, [regravar] bit, [eliminar] bit, [imprimir] bit, PRIMARY KEY ([modulo_id], [perfil_id]))
