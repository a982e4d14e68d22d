CREATE TABLE [ficheiros] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [designacao] nvarchar(255), [url] nvarchar(max), [name] nvarchar(255))
