/*
 * Checks the contact and task reports end to end: each test registers rows for a new user id
 * through the DAL, builds the report table through the business layer, binds it to a report object
 * and compares the table's contents. Binding only shows that the report accepts the table. Nothing
 * is asserted on the report itself.
 */
using System;
using System.Data;
using System.Linq;
using DAL.Business;
using DAL.Model;
using DAL.Persistence;
using DAL.Reports;
using Xunit;

namespace DAL.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, so classes that share the database
    /// don't run in parallel.
    /// </summary>
    [Collection("Banco")]
    public class RelatorioTests
    {
        /// <summary>
        /// Joins each row's values with '|' and sorts the lines, so the comparison ignores row
        /// order. DBNull values print as empty text, which is why a contact without an address ends
        /// in five empty fields.
        /// </summary>
        private static string[] Linhas(DataTable dt) =>
            dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).OrderBy(l => l).ToArray();

        [Fact]
        public void RelatorioDeContatosTrazCadaContatoComEnderecoVazioQuandoNaoTem()
        {
            var user = new Usuario { IdUsuario = Dados.NovoUsuario() };
            var dal = new ContatoDal();
            dal.Cadastrar(new Contato(0, "Carlos", "c@x", "1111", new TipoContato(3, null), null, user),
                new Endereco { Logradouro = "Rua A, 1", Complemento = "ap 2", Cidade = "Santos", Estado = "SP", Cep = "11000-000" });
            dal.Cadastrar(new Contato(0, "Ana", "a@x", "2222", new TipoContato(1, null), null, user), null);
            // Ids come from a listing keyed by name, so the two names must differ or ToDictionary
            // throws.
            var ids = dal.ListarContatos(user.IdUsuario).ToDictionary(c => c.Nome, c => c.IdContato);

            DataTable dt = new ContatoBLL().relatorio(user.IdUsuario);
            new CachedRelatorioContato().CreateReport().SetDataSource(dt);

            // The expected rows show type 1 printing as Amigo and type 3 as Trabalho.
            Assert.Equal(new[] { ids["Ana"] + "|Ana|a@x|2222|Amigo|||||", ids["Carlos"] + "|Carlos|c@x|1111|Trabalho|Rua A, 1|ap 2|Santos|SP|11000-000" }.OrderBy(l => l), Linhas(dt));
        }

        [Fact]
        public void RelatorioDeTarefasTrazCadaTarefaDoUsuario()
        {
            var user = new Usuario { IdUsuario = Dados.NovoUsuario() };
            var dal = new TarefaDal();
            dal.CadastrarTarefa(new Tarefa(0, "Dentista", "Consulta", new DateTime(2026, 12, 14, 15, 0, 0), user) { Prioridade = "Media" });
            dal.CadastrarTarefa(new Tarefa(0, "Mercado", "Frutas", new DateTime(2026, 12, 15, 9, 0, 0), user) { Prioridade = "Baixa" });

            DataTable dt = new TarefaBLL().relatorio(user.IdUsuario);
            new RelatorioTarefa().SetDataSource(dt);

            Assert.Equal(new[] { "Dentista", "Mercado" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["Titulo"]).OrderBy(t => t));
            DataRow dentista = dt.Rows.Cast<DataRow>().Single(r => (string)r["Titulo"] == "Dentista");
            Assert.Equal(("Consulta", new DateTime(2026, 12, 14, 15, 0, 0), "Media"), ((string)dentista["Descricao"], (DateTime)dentista["Data"], (string)dentista["Prioridade"]));
            Assert.Equal(dal.Listar(user.IdUsuario).Single(t => t.Titulo == "Dentista").IdTarefa, dentista["Codigo"]);
        }
    }
}
