CREATE TABLE [settings] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [user_id] int, [codigo] nvarchar(100), [designacao] nvarchar(255), [value] nvarchar(max))
