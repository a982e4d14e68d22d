CREATE TABLE [$ANO$docmpag] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [docid] int, [ccid] int, [data] datetime, [meio] nvarchar(10), [valor] decimal(18,4))
