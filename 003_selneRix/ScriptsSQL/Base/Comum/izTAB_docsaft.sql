CREATE TABLE [docsaft] ([invoicetype] nvarchar(10) NOT NULL PRIMARY KEY, [sdoctype] nvarchar(2), [saft] int)
