using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using DAL.Model;
using DAL.Persistence;
using SqlServer;
using Xunit;

namespace DAL.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in for the test run, on the port that the connection string
    /// agendaVirtual names and with a fresh database file, and stops it at the end.
    /// </summary>
    public sealed class Banco : IDisposable
    {
        private readonly string arquivo = Path.Combine(Path.GetTempPath(), "agenda-" + Guid.NewGuid() + ".db");
        private readonly TdsServer servidor;

        public Banco()
        {
            string fonte = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["agendaVirtual"].ConnectionString).DataSource;
            servidor = new TdsServer(int.Parse(fonte.Substring(fonte.IndexOf(',') + 1)), arquivo,
                Path.Combine(AppContext.BaseDirectory, "Persistence", "agendaVirtual.sql"));
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            servidor.Dispose();
            foreach (string sufixo in new[] { "", "-wal", "-shm" })
                File.Delete(arquivo + sufixo);
        }
    }

    public static class Dados
    {
        // Every test works with users of its own, so that tests share the database safely.
        public static int NovoUsuario() =>
            new UsuarioDal().Cadastrar(new Usuario(0, "Teste", Guid.NewGuid() + "@agenda.test", "senha"));
    }

    [CollectionDefinition("Banco")]
    public class ColecaoBanco : ICollectionFixture<Banco> { }
}
