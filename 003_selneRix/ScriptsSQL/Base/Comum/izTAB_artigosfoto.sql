CREATE TABLE [artigosfoto] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [artigo] nvarchar(20), [foto] nvarchar(255), [data] datetime, [ordem] int, [predef] bit)
