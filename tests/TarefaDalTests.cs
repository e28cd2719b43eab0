/*
 * Exercises the task DAL against the database. Each test creates tasks for new user ids, reads
 * them back through the listing and search methods, and checks that only that user's tasks return,
 * with their fields intact. The last test shows a database failure surfacing as a plain Exception
 * with a DAL message.
 */
using System;
using System.Linq;
using DAL.Model;
using DAL.Persistence;
using Xunit;

namespace DAL.Tests
{
    [Collection("Banco")]
    public class TarefaDalTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own DAL object.
        /// </summary>
        private readonly TarefaDal dal = new TarefaDal();

        /// <summary>
        /// Registers a task and recovers its id by title from the user's listing. Single throws if
        /// the user already has a task with that title, so titles within one test must differ.
        /// </summary>
        private int Nova(int idUser, string titulo, DateTime data, string descricao = "descrição", string prioridade = "Alta")
        {
            dal.CadastrarTarefa(new Tarefa(0, titulo, descricao, data, new Usuario { IdUsuario = idUser }) { Prioridade = prioridade });
            return dal.Listar(idUser).Single(t => t.Titulo == titulo).IdTarefa;
        }

        [Fact]
        public void CadastrarEListarSoAsTarefasDoUsuario()
        {
            int user = Dados.NovoUsuario(), outro = Dados.NovoUsuario();
            Nova(user, "Dentista", new DateTime(2026, 12, 14, 15, 0, 0), "Consulta", "Media");
            Nova(user, "Mercado", new DateTime(2026, 12, 15, 9, 0, 0));
            // Another user's task on a nearby date must stay out of this user's listing.
            Nova(outro, "Alheia", new DateTime(2026, 12, 14, 9, 0, 0));

            // Sorted here because the test doesn't rely on the order Listar returns.
            var tarefas = dal.Listar(user).OrderBy(t => t.Titulo).ToList();
            Assert.Equal(new[] { "Dentista", "Mercado" }, tarefas.Select(t => t.Titulo));
            Assert.Equal("Consulta", tarefas[0].Descricao);
            Assert.Equal(new DateTime(2026, 12, 14, 15, 0, 0), tarefas[0].Data);
            Assert.Equal("Media", tarefas[0].Prioridade);
            // Each call gives its connection back: a pool holds at most 100 by default.
            for (int i = 0; i < 101; i++)
                dal.Listar(user);
        }

        [Fact]
        public void BuscarEditarEExcluirTarefaPeloId()
        {
            int user = Dados.NovoUsuario();
            int id = Nova(user, "Reunião", new DateTime(2026, 12, 14, 9, 30, 0));

            Tarefa tarefa = dal.BuscarTarefaId(id);
            Assert.Equal(user, tarefa.User.IdUsuario);
            tarefa.Titulo = "Reunião adiada";
            tarefa.Data = new DateTime(2026, 12, 20, 10, 0, 0);
            tarefa.Prioridade = "Baixa";
            dal.EditarTarefa(tarefa);
            Tarefa editada = dal.BuscarTarefaId(id);
            Assert.Equal(("Reunião adiada", new DateTime(2026, 12, 20, 10, 0, 0), "Baixa"), (editada.Titulo, editada.Data, editada.Prioridade));

            dal.ExcluirTarefa(id);
            // Once a task is deleted, looking it up by id yields null rather than throwing.
            Assert.Null(dal.BuscarTarefaId(id));
        }

        [Fact]
        public void ListarTarefasDoDiaEProximasEmOrdemDeData()
        {
            int user = Dados.NovoUsuario();
            DateTime hoje = DateTime.Today;
            Nova(user, "Tarde", hoje.AddHours(15));
            Nova(user, "Ontem", hoje.AddDays(-1));
            // This is the first day of next month at midnight. On 14 December, AddDays(-13) gives
            // 1 December, and AddMonths(1) then gives 1 January.
            Nova(user, "Mês que vem", hoje.AddDays(1 - hoje.Day).AddMonths(1));
            Nova(user, "Manhã", hoje.AddHours(9));
            Nova(Dados.NovoUsuario(), "Alheia", hoje.AddHours(10));

            // Any time on today's date selects today's tasks in time order. Yesterday, next month
            // and the other user's task are left out. Manhã is expected in both lists whatever the
            // current hour.
            Assert.Equal(new[] { "Manhã", "Tarde" }, dal.ListarTarefasDia(hoje.AddHours(23), user).Select(t => t.Titulo));
            // From today on, in date order: the first day of next month comes after today.
            Assert.Equal(new[] { "Manhã", "Tarde", "Mês que vem" }, dal.ListarProximasTarefas(user).Select(t => t.Titulo));
        }

        [Fact]
        public void BuscarTarefaTextoAchaParteDoTituloSemDistinguirMaiusculas()
        {
            int user = Dados.NovoUsuario();
            Nova(user, "Pagar contas", new DateTime(2026, 12, 10, 8, 0, 0));
            Nova(user, "Dentista", new DateTime(2026, 12, 11, 8, 0, 0));

            // Upper-case CONTA still matches the lower-case part of Pagar contas, while Dentista
            // doesn't match.
            Assert.Equal(new[] { "Pagar contas" }, dal.BuscarTarefaTexto("CONTA", user).Select(t => t.Titulo));
        }

        [Fact]
        public void BuscaAvancadaAplicaCadaFiltroDado()
        {
            int user = Dados.NovoUsuario();
            // The 32-character prefix makes the title filter match only the tasks created here.
            // Busca cuts off the prefix and the following space before comparing.
            string marca = Guid.NewGuid().ToString("N");
            Nova(user, marca + " alfa", new DateTime(2031, 3, 1, 10, 0, 0), "primeira", "Alta");
            Nova(user, marca + " beta", new DateTime(2031, 3, 5, 10, 0, 0), "segunda", "Baixa");
            Nova(Dados.NovoUsuario(), marca + " alheia", new DateTime(2031, 3, 1, 10, 0, 0), "primeira", "Alta");
            // The expectations show that a default DateTime, an empty description and priority "0"
            // each leave their filter off. So the first call returns both of the user's tasks and
            // never the other user's task.
            DateTime qualquer = new DateTime();

            string[] Busca(string descricao, DateTime ini, DateTime fim, string prioridade) =>
                dal.BuscaAvancada(marca, descricao, ini, fim, prioridade, user).Select(t => t.Titulo.Substring(marca.Length + 1)).OrderBy(t => t).ToArray();
            Assert.Equal(new[] { "alfa", "beta" }, Busca("", qualquer, qualquer, "0"));
            Assert.Equal(new[] { "beta" }, Busca("SEGUNDA", qualquer, qualquer, "0"));
            // A start of 2 March drops alfa on 1 March and keeps beta on 5 March. The end date on
            // the next line does the reverse.
            Assert.Equal(new[] { "beta" }, Busca("", new DateTime(2031, 3, 2), qualquer, "0"));
            Assert.Equal(new[] { "alfa" }, Busca("", qualquer, new DateTime(2031, 3, 2), "0"));
            Assert.Equal(new[] { "alfa" }, Busca("", qualquer, qualquer, "Alta"));
        }

        [Fact]
        public void FalhaDoBancoChegaComoErroDoDal()
        {
            // The id -1 is expected to break the foreign key. Assert.Throws needs the exact type
            // Exception, so an exception of a derived type would fail the test.
            var ex = Assert.Throws<Exception>(() =>
                dal.CadastrarTarefa(new Tarefa(0, "Sem dono", "x", DateTime.Now, new Usuario { IdUsuario = -1 }) { Prioridade = "Alta" }));
            Assert.StartsWith("Erro ao cadastrar tarefa: ", ex.Message);
            Assert.Contains("FOREIGN KEY", ex.Message);
        }
    }
}
