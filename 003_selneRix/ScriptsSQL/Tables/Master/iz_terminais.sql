CREATE TABLE [iz_terminais] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [data] datetime, [appui] nvarchar(50), [tui] nvarchar(50), [nome] nvarchar(100))
