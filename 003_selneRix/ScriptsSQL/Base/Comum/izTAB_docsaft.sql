CREATE TABLE [docsaft] ([invoicetype] nvarchar(10) NOT NULL PRIMARY KEY, [sdoctype] nvarchar(2), [saft] int)
GO
INSERT INTO [docsaft] ([invoicetype],[sdoctype],[saft]) VALUES ('FT','SI',1),('FS','SI',1),('FR','SI',1),('NC','SI',1),('ND','SI',1),
('GR','MG',1),('GT','MG',1),('GA','MG',1),('GC','MG',1),('GD','MG',1),
('CM','WD',1),('CC','WD',1),('FC','WD',1),('FO','WD',1),('NE','WD',1),('OU','WD',1),('OR','WD',1),('PF','WD',1),('RP','WD',1),('RE','WD',1),('CS','WD',1),('LD','WD',1),('RA','WD',1),
('RC','PD',1),('RG','PD',1)
