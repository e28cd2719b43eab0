/*
 * Checks ContatoDal against the database served by the shared Banco fixture, so each test makes
 * fresh users with Dados.NovoUsuario and sees only its own contacts. Novo stores a contact through
 * Cadastrar and then finds its new key by listing the user's contacts. The tests cover contact
 * types, storing with and without an address, a failed address insert, editing, deleting, listing
 * order and the searches, and check that another user's id finds or changes nothing.
 */
using System;
using System.Linq;
using DAL.Model;
using DAL.Persistence;
using Xunit;

namespace DAL.Tests
{
    [Collection("Banco")]
    public class ContatoDalTests
    {
        private readonly ContatoDal dal = new ContatoDal();

        private static Endereco NovoEndereco(string cidade) =>
            new Endereco { Logradouro = "Rua A, 1", Complemento = "ap 2", Cidade = cidade, Estado = "SP", Cep = "01000-000" };

        /// <summary>
        /// The key is found by name among the user's contacts after Cadastrar, and Single throws
        /// unless that name is unique for the user. The type and user carry only their ids.
        /// </summary>
        private int Novo(int idUser, string nome, Endereco endereco, int idTipo = 1, string telefone = "1111")
        {
            var contato = new Contato(0, nome, nome + "@contato.test", telefone, new TipoContato(idTipo, null), null, new Usuario { IdUsuario = idUser });
            dal.Cadastrar(contato, endereco);
            return dal.ListarContatos(idUser).Single(c => c.Nome == nome).IdContato;
        }

        [Fact]
        public void ListarEBuscarTiposDeContato()
        {
            // The three types come back ordered by name, and id 2 is Família, as the database
            // holds them.
            Assert.Equal(new[] { "Amigo", "Família", "Trabalho" }, dal.Listar().Select(t => t.Tipo));
            TipoContato tipo = dal.BuscarTipoId(2);
            Assert.Equal((2, "Família"), (tipo.IdTipo, tipo.Tipo));
        }

        [Fact]
        public void CadastrarComEnderecoESemEBuscarPorIdDoUsuario()
        {
            int user = Dados.NovoUsuario();
            int comEnd = Novo(user, "Carlos", NovoEndereco("São Paulo"), 3);
            int semEnd = Novo(user, "Ana", null);

            Contato c = dal.BuscarPorId(comEnd, user);
            Assert.Equal(("Carlos", "Carlos@contato.test", "1111", 3), (c.Nome, c.Email, c.Telefone, c.Tipo.IdTipo));
            Assert.Equal(("Rua A, 1", "ap 2", "São Paulo", "SP", "01000-000"), (c.EnderecoC.Logradouro, c.EnderecoC.Complemento, c.EnderecoC.Cidade, c.EnderecoC.Estado, c.EnderecoC.Cep));
            Assert.Equal("São Paulo", dal.BuscarEnderecoId(comEnd).Cidade);

            Assert.Null(dal.BuscarPorId(semEnd, user).EnderecoC);
            Assert.Null(dal.BuscarEnderecoId(semEnd));
            // Looked up with another user's id, the contact comes back as null.
            Assert.Null(dal.BuscarPorId(comEnd, Dados.NovoUsuario()));
        }

        [Fact]
        public void CadastrarComEnderecoQueFalhaNaoDeixaOContato()
        {
            int user = Dados.NovoUsuario();
            Endereco semCep = NovoEndereco("Santos");
            semCep.Cep = null;

            // A null Cep makes the address insert fail. Cadastrar then throws a plain Exception
            // with this message prefix and leaves no contact behind, so the contact and its
            // address go in together or not at all.
            var ex = Assert.Throws<Exception>(() => Novo(user, "Pela metade", semCep));
            Assert.StartsWith("Erro inserir Contato: ", ex.Message);
            Assert.Empty(dal.ListarContatos(user));
        }

        [Fact]
        public void CadastrarEnderecoDeUmContatoSemEndereco()
        {
            int user = Dados.NovoUsuario();
            int id = Novo(user, "Bia", null);
            dal.CadastrarEndereco(NovoEndereco("Campinas"), id);
            Assert.Equal("Campinas", dal.BuscarPorId(id, user).EnderecoC.Cidade);
        }

        [Fact]
        public void EditarContatoComEnderecoESemEndereco()
        {
            int user = Dados.NovoUsuario();
            int id = Novo(user, "Caio", NovoEndereco("São Paulo"));

            Contato c = dal.BuscarPorId(id, user);
            c.Nome = "Caio Silva";
            c.Tipo = new TipoContato(2, null);
            c.EnderecoC.Cidade = "Rio";
            dal.EditarContato(c.EnderecoC, c);
            c.Telefone = "9999";
            // With a null address, EditarContato changes only the contact, so the city set by the
            // first call stays Rio.
            dal.EditarContato(null, c);

            Contato editado = dal.BuscarPorId(id, user);
            Assert.Equal(("Caio Silva", "9999", 2, "Rio"), (editado.Nome, editado.Telefone, editado.Tipo.IdTipo, editado.EnderecoC.Cidade));
        }

        [Fact]
        public void ExcluirContatoLevaOEndereco()
        {
            int user = Dados.NovoUsuario();
            int comEnd = Novo(user, "Davi", NovoEndereco("Santos"));
            int semEnd = Novo(user, "Eva", null);

            // Another user's delete takes neither the contact nor its address.
            dal.ExcluirContato(comEnd, Dados.NovoUsuario());
            Assert.Equal("Santos", dal.BuscarPorId(comEnd, user).EnderecoC.Cidade);

            dal.ExcluirContato(comEnd, user);
            dal.ExcluirContato(semEnd, user);
            Assert.Null(dal.BuscarEnderecoId(comEnd));
            Assert.Empty(dal.ListarContatos(user));
        }

        [Fact]
        public void ListarContatosEmOrdemDeNomeEBuscarPeloInicioDoNome()
        {
            int user = Dados.NovoUsuario();
            Novo(user, "carla", null, 3);
            Novo(user, "Bruno", NovoEndereco("Santos"));
            Novo(user, "Abel", null);
            Novo(Dados.NovoUsuario(), "Alheio", null);

            var contatos = dal.ListarContatos(user);
            Assert.Equal(new[] { "Abel", "Bruno", "carla" }, contatos.Select(c => c.Nome));
            // A contact with no address comes back from ListarContatos with an address whose
            // Cidade is empty, unlike BuscarPorId, which leaves EnderecoC null.
            Assert.Equal(("Amigo", "Santos", ""), (contatos[1].Tipo.Tipo, contatos[1].EnderecoC.Cidade, contatos[0].EnderecoC.Cidade));
            // The text search matches the start of the name without regard to case: "a" finds Abel
            // but not carla, whose a comes only later.
            Assert.Equal(new[] { "Abel" }, dal.BuscarContatosTexto("a", user).Select(c => c.Nome));
        }

        [Fact]
        public void BuscaAvancadaAplicaCadaFiltroDado()
        {
            int user = Dados.NovoUsuario();
            // A prefix unique to this run; every search passes it as the name, so only contacts
            // made here can match.
            string marca = Guid.NewGuid().ToString("N");
            Novo(user, marca + "alfa", NovoEndereco(marca + "Santos"), 2, marca + "1");
            Endereco rio = NovoEndereco("Rio");
            rio.Estado = "RJ";
            Novo(user, marca + "beta", rio, 3, marca + "2");
            Novo(Dados.NovoUsuario(), marca + "alheio", null);

            string[] Busca(string email, string telefone, string categoria, string cidade, string estado) =>
                dal.BuscaAvancada(marca, email, telefone, categoria, cidade, estado, user).Select(c => c.Nome.Substring(marca.Length)).OrderBy(n => n).ToArray();
            // Empty strings and category "0" apply no filter, so both of this user's contacts
            // match and the other user's does not.
            Assert.Equal(new[] { "alfa", "beta" }, Busca("", "", "0", "", ""));
            // An email given in upper case still finds beta's lower-case address.
            Assert.Equal(new[] { "beta" }, Busca(marca.ToUpper() + "BETA@CONTATO.TEST", "", "0", "", ""));
            Assert.Equal(new[] { "alfa" }, Busca("", marca + "1", "0", "", ""));
            Assert.Equal(new[] { "beta" }, Busca("", "", "3", "", ""));
            // A partial city, marca + "san", finds alfa's marca + "Santos", and the state "rj"
            // below finds "RJ", so both filters ignore case.
            Assert.Equal(new[] { "alfa" }, Busca("", "", "0", marca + "san", ""));
            Assert.Equal(new[] { "beta" }, Busca("", "", "0", "", "rj"));
        }

        [Fact]
        public void ListarTudoTrazOEnderecoCompleto()
        {
            int user = Dados.NovoUsuario();
            Novo(user, "Fabio", NovoEndereco("Santos"), 3);

            Contato c = dal.ListarTudo(user).Single();
            Assert.Equal(("Fabio", "Trabalho", "ap 2", "01000-000"), (c.Nome, c.Tipo.Tipo, c.EnderecoC.Complemento, c.EnderecoC.Cep));
        }
    }
}
