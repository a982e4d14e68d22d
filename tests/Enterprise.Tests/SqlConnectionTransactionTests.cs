/*
 * Runs SqlConnectionTransaction against a new database. The first instance reads its user from the
 * Application Name and creates a table. Two named transactions then insert rows: one is rolled
 * back and one is committed. A last instance, opened explicitly and used with no transaction, must
 * read back only the committed row.
 */
using System.Data.SqlClient;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class SqlConnectionTransactionTests
    {
        [Fact]
        public void Transacao_com_nome_guarda_so_o_que_confirma_e_le_o_utilizador_do_nome_da_aplicacao()
        {
            string cs = SqlServerFixture.CriaBaseDados(SqlServerFixture.NovoNome("SCT"));
            // The true argument gives an instance whose Transaction is used at once here; 'teste'
            // is the part after the pipe in the fixture's Application Name.
            using (var sct = new SqlConnectionTransaction(cs, true))
            {
                Assert.Equal("teste", sct.ConnectionUser);
                new SqlCommand("CREATE TABLE [t] ([id] int, [nome] nvarchar(20))", sct.Connection, sct.Transaction).ExecuteNonQuery();
                sct.Transaction.Commit();
            }
            // Pass false inserts id 1 and rolls it back; pass true inserts id 2 and commits it, so
            // only id 2 should remain.
            foreach (var confirma in new[] { false, true })
                using (var sct = new SqlConnectionTransaction(cs, "gravar"))
                {
                    var cmd = new SqlCommand("INSERT INTO [t] ([id], [nome]) VALUES (@id, @nome)", sct.Connection, sct.Transaction);
                    cmd.Parameters.AddWithValue("@id", confirma ? 2 : 1);
                    cmd.Parameters.AddWithValue("@nome", "Ana");
                    cmd.ExecuteNonQuery();
                    if (confirma) sct.Transaction.Commit(); else sct.Transaction.Rollback();
                }
            using (var sct = new SqlConnectionTransaction(cs))
            {
                sct.Open();
                // The read runs on the connection alone and must return exactly one row: id 2,
                // 'Ana'.
                using (var rd = new SqlCommand("SELECT [id], [nome] FROM [t]", sct.Connection).ExecuteReader())
                {
                    Assert.True(rd.Read());
                    Assert.Equal(2, rd.GetInt32(0));
                    Assert.Equal("Ana", rd.GetString(1));
                    Assert.False(rd.Read());
                }
            }
        }
    }
}
