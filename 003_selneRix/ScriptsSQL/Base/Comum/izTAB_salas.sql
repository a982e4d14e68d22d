CREATE TABLE [salas] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [sala] nvarchar(100), [isbalcao] bit, [abertadt] datetime, [fechodt] datetime, [vset] nvarchar(max), [mesasvset] nvarchar(max))
