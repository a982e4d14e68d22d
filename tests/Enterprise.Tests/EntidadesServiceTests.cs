/*
 * Tests the entity services (clients, suppliers, generic entities, contacts, sellers) against one
 * company database. The database is created once in the static cs field and shared by every test
 * in the class. Each test therefore uses its own codes, and assertions like Assert.Single depend
 * on no other test writing the same keys.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class EntidadesServiceTests
    {
        /// <summary>
        /// Creating the database in a static initializer means it is built the first time the class
        /// is used and is never dropped by these tests.
        /// </summary>
        static readonly string cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("EMP"));

        [Fact]
        public void Cliente_e_lido_pelo_codigo_e_pelo_nif_com_a_sua_classe_de_iva()
        {
            using (var tr = new SqlConnectionTransaction(cs)) new Cliente { cliente = "00000001", nome = "Ana Lopes", contrib = "501964843", cliva = "01" }.Save(tr);
            var cliente = ClienteService.Get<Cliente>(cs, "00000001");
            Assert.Equal("Ana Lopes", cliente.nome);
            // The extra "N" argument makes the lookup use the tax number instead of the client
            // code.
            Assert.Equal("00000001", ClienteService.Get<Cliente>(cs, "501964843", "N").cliente);
            Assert.Equal("01", cliente.GetIvaClasse(cs));
        }

        [Fact]
        public void Cliente_moradas_e_contatos_com_o_predefinido_de_cada_tipo()
        {
            var cliente = new Cliente { cliente = "00000002", nome = "Rui Sá" };
            cliente.enderecos = new ObservableCollection<Endereco> { new Endereco { endereco = "Sede", rua = "Rua A", predef = true }, new Endereco { endereco = "Armazém", rua = "Rua B" } };
            cliente.contatos = new ObservableCollection<Contato> { new Contato { contatotipo_id = 1, contato = "210000001" }, new Contato { contatotipo_id = 10, contato = "rui@example.pt" } };
            using (var tr = new SqlConnectionTransaction(cs))
            {
                cliente.Save(tr);
                cliente.SaveEnderecosList(tr);
                cliente.SaveContatosList(tr);
                // SetContatoDefault gets a contact of a third type that was not in the list. The
                // test expects it to be stored as well, which makes three contacts, and to become
                // the default telephone.
                cliente.SetContatoDefault(tr, new Contato { contatotipo_id = 2, contato = "210000002" });
            }
            cliente.FillEnderecosList(cs);
            cliente.FillContatosList(cs);
            Assert.Equal(2, cliente.enderecos.Count);
            Assert.Equal(3, cliente.contatos.Count);
            // Reading an address without giving its name returns the one marked predef, here
            // "Sede" with "Rua A".
            Assert.Equal("Rua A", EnderecoService.Get<Endereco>(cs, "C", "00000002").rua);
            Assert.Equal("210000002", cliente.GetTelefoneDefault(cs));
            Assert.Equal("rui@example.pt", cliente.GetEmailDefault(cs));
            Assert.Equal("210000002", cliente.GetContatoDefault(cs).contato);

            // regravar pela chave (sem id) altera o registo que existe
            using (var tr = new SqlConnectionTransaction(cs))
            {
                // These records have no id, so Save finds the existing ones through their key
                // (class, entity, address name or contact). It updates them instead of adding
                // duplicates.
                new Endereco { entclasse_id = "C", entidade = "00000002", endereco = "Armazém", rua = "Rua C" }.Save(tr);
                new Contato { entclasse_id = "C", entidade = "00000002", contatotipo_id = 1, contato = "210000001", nomecontato = "Rui" }.Save(tr);
                // Passing only the contact value is enough to mark the existing contact as the
                // default.
                cliente.SetContatoDefault(tr, new Contato { contato = "210000001" });
            }
            Assert.Equal("Rua C", EnderecoService.Get<Endereco>(cs, "C", "00000002", "Armazém").rua);
            var contato = Assert.Single(ContatoService.GetList(cs, "WHERE [contato]='210000001'"));
            Assert.Equal("Rui", contato.nomecontato);
            Assert.True(contato.predef);
        }

        [Fact]
        public void Fornecedor_sem_contatos_enche_uma_lista_vazia()
        {
            var fornecedor = new Fornecedor { fornecedor = "F001", nome = "Ferragens Lda" };
            using (var tr = new SqlConnectionTransaction(cs)) fornecedor.Save(tr);
            fornecedor.FillContatosList(cs);
            // A supplier with no contacts gets an empty list rather than null.
            Assert.Empty(fornecedor.contatos);
            Assert.Equal("Ferragens Lda", FornecedorService.Get<Fornecedor>(cs, "F001").nome);
            using (var tr = new SqlConnectionTransaction(cs)) Assert.Contains(FornecedorService.GetSmallList(tr), f => f.fornecedor == "F001");
        }

        [Fact]
        public void Entidade_e_lida_pelo_seu_codigo()
        {
            var tipo = new Tipo { tabela = "entidades", codigo = "S", designacao = "Sócio", ativo = true };
            var socio = new Entidade { codigo = "00000102", nome = "Sócio" };
            using (var tr = new SqlConnectionTransaction(cs))
            {
                new Entidade { codigo = "00000101", nome = "Clube", nif = "500000000" }.Save(tr);
                tipo.Save(tr);
                socio.Save(tr);
                // The link between the entity and its type is inserted directly into
                // entidades_tipos, using the ids set by the Save calls above.
                new SqlCommand("INSERT INTO [entidades_tipos] ([entidade_id], [tipo_id]) VALUES (" + socio.id + ", " + tipo.id + ")", tr.Connection).ExecuteNonQuery();
            }
            // A short code "101" finds the entity stored as "00000101".
            Assert.Equal("Clube", EntidadeService.Get<Entidade>(cs, "E", "101").nome);
            Assert.Equal("00000102", Assert.Single(EntidadeService.GetSmallList(cs, tipo.id)).codigo);
            // The small list can be filtered either by the type id or by the type code "S". Both
            // return only the linked entity.
            Assert.Equal("00000102", Assert.Single(EntidadeService.GetSmallList(cs, "S")).codigo);
        }

        [Fact]
        public void Contato_e_gravado_e_listado()
        {
            using (var tr = new SqlConnectionTransaction(cs)) new Contato { entclasse_id = "F", entidade = "F002", contatotipo_id = 7, contato = "910000000" }.Save(tr);
            Assert.Equal("910000000", Assert.Single(ContatoService.GetList(cs, "WHERE [entidade]='F002'")).contato);
        }

        [Fact]
        public void Vendedor_com_os_seus_direitos_no_pos()
        {
            var vendedor = new Vendedor { vendedor = "V1", nome = "Carla", clcom = "01" };
            using (var tr = new SqlConnectionTransaction(cs))
            {
                vendedor.Save(tr);
                new VendedorPos { vendedor_id = vendedor.id, administrador = true, docdescmax = 10 }.Save(tr);
            }
            var lido = VendedorService.Get<Vendedor>(cs, "V1");
            // The POS settings are loaded separately into pos after the seller is read.
            lido.FillVendedorPos(cs);
            Assert.True(lido.pos.administrador);
            Assert.Equal("Carla", VendedorSmallService.Get<VendedorSmall>(cs, lido.id).nome);
        }
    }
}
