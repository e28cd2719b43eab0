/*
 * Registers, authenticates and looks up users in the Usuario table, using the same Open, command,
 * Close-in-finally sequence on members inherited from Conexao. Passwords never reach the database
 * as given: both Cadastrar and Autenticar pass them through Criptografia.EncriptSenha, so a login
 * matches only if the same text was hashed at registration.
 */
using DAL.Model;
using DAL.Util;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace DAL.Persistence
{
    public class UsuarioDal : Conexao
    {
        //insere um novo usuário no sistema
        public int Cadastrar(Usuario user)
        {
            try
            {
                Open();
                // The insert and SELECT SCOPE_IDENTITY() run as one batch, so ExecuteScalar
                // returns the identity value generated by this insert, which is converted to int
                // and returned.
                Cmd = new SqlCommand("insert into Usuario(Nome, Email, Senha)" +
                                      " values(@v1, @v2, @v3) " +
                                      "SELECT SCOPE_IDENTITY()", Con);
                Cmd.Parameters.AddWithValue("@v1", user.Nome);
                Cmd.Parameters.AddWithValue("@v2", user.Email);
                Cmd.Parameters.AddWithValue("@v3", Criptografia.EncriptSenha(user.Senha));
                int idUser = Convert.ToInt32(Cmd.ExecuteScalar());               
                return idUser;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro inserir: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        public Usuario Autenticar(string email, string senha)
        {
            try
            {
                Open();

                Cmd = new SqlCommand("select * from Usuario where Email = @v1 and Senha = @v2", Con);

                Cmd.Parameters.AddWithValue("@v1", email);
                // The stored value is compared against the hash of the supplied password, not
                // against the password itself.
                Cmd.Parameters.AddWithValue("@v2", Criptografia.EncriptSenha(senha));
                Dr = Cmd.ExecuteReader();                

                if (Dr.Read())
                {
                    // Only IdUsuario and Email are filled; Nome and Senha stay unset. Null is
                    // returned when the email and hash match no row.
                    Usuario user = new Usuario();
                    user.IdUsuario = Convert.ToInt32(Dr["IdUsuario"]);
                    user.Email = Convert.ToString(Dr["Email"]);
                    return user;
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao logar: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        public bool VerificarLogin(string email)
        {
            try
            {
                Open();

                // Returns true if at least one user has this email, whatever the password;
                // failures are rethrown unchanged.
                Cmd = new SqlCommand("select * from Usuario where Email = @v1",Con);
                Cmd.Parameters.AddWithValue("@v1", email);
                Dr = Cmd.ExecuteReader();

                if (Dr.Read())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Close();
            }
        }
    }
}
