/*
 * Checks user registration and login. One test reads the stored password straight from the table
 * through its own connection, and the others go only through the DAL's check and login methods.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using DAL.Model;
using DAL.Persistence;
using Xunit;

namespace DAL.Tests
{
    [Collection("Banco")]
    public class UsuarioDalTests
    {
        private readonly UsuarioDal dal = new UsuarioDal();

        [Fact]
        public void CadastrarGuardaOHexMd5DaSenhaEDevolveONovoId()
        {
            // A Guid in the e-mail gives each run a new address.
            int id = dal.Cadastrar(new Usuario(0, "Ana", Guid.NewGuid() + "@agenda.test", "123456"));

            using var con = new SqlConnection(ConfigurationManager.ConnectionStrings["agendaVirtual"].ConnectionString);
            con.Open();
            var cmd = new SqlCommand("select Senha from Usuario where IdUsuario = @v1", con);
            cmd.Parameters.AddWithValue("@v1", id);
            // The stored value must equal this fixed uppercase hex string, not the plain password.
            Assert.Equal("E10ADC3949BA59ABBE56E057F20F883E", cmd.ExecuteScalar());
        }

        [Fact]
        public void VerificarLoginDizSeOEmailEstaCadastrado()
        {
            string email = Guid.NewGuid() + "@agenda.test";
            // An unregistered address gives false before that same address is registered.
            Assert.False(dal.VerificarLogin(email));
            dal.Cadastrar(new Usuario(0, "Bia", email, "senha"));
            Assert.True(dal.VerificarLogin(email));
        }

        [Fact]
        public void AutenticarDevolveOUsuarioSoComASenhaCerta()
        {
            string email = Guid.NewGuid() + "@agenda.test";
            int id = dal.Cadastrar(new Usuario(0, "Caio", email, "certa"));

            Usuario user = dal.Autenticar(email, "certa");
            Assert.Equal(id, user.IdUsuario);
            Assert.Equal(email, user.Email);
            // A wrong password yields null rather than an exception.
            Assert.Null(dal.Autenticar(email, "errada"));
        }
    }
}
