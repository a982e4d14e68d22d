CREATE TABLE [paises] ([id] nvarchar(10) NOT NULL PRIMARY KEY, [pais] nvarchar(100), [region] nvarchar(10), [prefriti] nvarchar(10), [prefimp] nvarchar(10))
