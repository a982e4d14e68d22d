IF OBJECT_ID(N'[dbo].[galneNia_getEmpPerm]') IS NOT NULL DROP PROCEDURE [dbo].[galneNia_getEmpPerm]
GO
-- IsNtUser: @username é um login Windows; UserPermissao: a base de dados @dbname existe e @username é um login do servidor
CREATE PROCEDURE [galneNia_getEmpPerm] @dbname nvarchar(128), @username nvarchar(128)
AS
SELECT (SELECT COUNT(*) FROM sys.server_principals WHERE [name] = @username AND [type] IN ('U', 'G')) AS [IsNtUser],
       (SELECT COUNT(*) FROM master.dbo.sysdatabases WHERE [name] = @dbname AND EXISTS (SELECT 1 FROM sys.server_principals WHERE [name] = @username)) AS [UserPermissao]
