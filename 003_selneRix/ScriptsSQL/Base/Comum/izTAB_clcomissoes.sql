CREATE TABLE [clcomissoes] ([ano] nvarchar(4) NOT NULL, [vendedor] nvarchar(2) NOT NULL, [artigo] nvarchar(2) NOT NULL, [taxa] decimal(18,4), PRIMARY KEY ([ano], [vendedor], [artigo]))
