/*
 * Reads and writes rows of the Tarefa table for one user at a time, turning reader rows into
 * Tarefa objects. Every method follows the same sequence on the Con, Cmd and Dr members inherited
 * from Conexao: Open, build a parameterized SqlCommand on Con, execute, map the rows, then Close
 * in a finally block so it runs after both return and throw. Because Cmd and Dr are shared
 * instance members, one TarefaDal object should not run two of these methods at once. Most
 * failures are rethrown as a new Exception whose message is a Portuguese prefix followed by the
 * original message, while Listar rethrows the original unchanged.
 */
using DAL.Model;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DAL.Persistence
{
    /// <summary>
    /// Cmd and Dr are reassigned on every call, so nothing from a previous query's command or
    /// reader is reused.
    /// </summary>
    public class TarefaDal : Conexao
    {
        //lista as tarefas do dia
        public List<Tarefa> ListarTarefasDia(DateTime data,int id)
        {
            try
            {
                Open();
                // Both sides are converted with style 103 (dd/mm/yyyy) and compared as text, so
                // only the calendar day matters: a task stored at 09:30 matches a data argument of
                // the same day at 17:00. Results come back in time order within that day.
                Cmd = new SqlCommand("select idTarefa, Titulo from Tarefa where CONVERT(Char(10),Data,103) = CONVERT(Char(10),@v1,103) and IdUsuario = @v2 order by Data", Con);
                Cmd.Parameters.AddWithValue("@v1", data);
                Cmd.Parameters.AddWithValue("@v2", id);
                Dr = Cmd.ExecuteReader();
                // Only IdTarefa and Titulo are read; every other Tarefa property keeps its
                // default, so callers needing Data or Prioridade must load the task with
                // BuscarTarefaId.
                List<Tarefa> t = new List<Tarefa>();
                while (Dr.Read())
                {
                    Tarefa task = new Tarefa
                    {
                        IdTarefa = Convert.ToInt32(Dr["IdTarefa"]),
                        Titulo = Convert.ToString(Dr["Titulo"]),
                    };
                    t.Add(task);
                }
                return t;
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message text, not the original
                // exception object.
                throw new Exception("Erro ao listar tarefas: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
        //retorna a tarefa com base nno Id
        public Tarefa BuscarTarefaId(int id)
        {
            try
            {
                Open();
                Cmd = new SqlCommand("select IdTarefa, Titulo, Descricao, IdUsuario, Data, Prioridade from Tarefa where IdTarefa = @v1", Con);
                Cmd.Parameters.AddWithValue("@v1", id);
                Dr = Cmd.ExecuteReader();

                // Stays null when no row has this id, so callers get null rather than an exception
                // for a missing task.
                Tarefa tf = null;
                if (Dr.Read())
                {
                    // The owner is represented by a Usuario holding only IdUsuario; its other
                    // fields are left unset.
                    Usuario u = new Usuario
                    {
                        IdUsuario = Convert.ToInt32(Dr["IdUsuario"])
                    };

                    // Convert.ToString turns a NULL Descricao or Prioridade into an empty string,
                    // while a NULL Data would make Convert.ToDateTime throw, which the catch below
                    // rewraps.
                    tf = new Tarefa
                    {
                        IdTarefa = Convert.ToInt32(Dr["IdTarefa"]),
                        Titulo = Convert.ToString(Dr["Titulo"]),
                        Descricao = Convert.ToString(Dr["Descricao"]),
                        Data = Convert.ToDateTime(Dr["Data"]),
                        Prioridade = Convert.ToString(Dr["Prioridade"]),
                        User = u
                    };
                }
                return tf;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao buscar carregar tarefa: " + ex.Message);
            }
            finally
            {
                Close();
            }        
        }

        //lista as próximas tarefas agendadas
        public List<Tarefa> ListarProximasTarefas(int id)
        {
            try
            {
                Open();                
                // Style 112 renders dates as yyyymmdd, whose text order matches chronological
                // order, so >= keeps today and later days; a task earlier today than the current
                // time is still listed because the time part is dropped.
                Cmd = new SqlCommand("select * from Tarefa where CONVERT(Char(10),Data,112) >= CONVERT(Char(10),@v1,112) and IdUsuario = @v2 order by Data", Con);
                // The reference moment is the application's clock, not the database server's.
                Cmd.Parameters.AddWithValue("@v1", DateTime.Now);
                Cmd.Parameters.AddWithValue("@v2", id);                
                Dr = Cmd.ExecuteReader();
                List<Tarefa> tarefas = new List<Tarefa>();
                while (Dr.Read())
                {
                    // Descricao is not copied here, so it stays at its default in the returned
                    // list.
                    Tarefa t1 = new Tarefa
                    {
                        IdTarefa = Convert.ToInt32(Dr["IdTarefa"]),
                        Titulo = Convert.ToString(Dr["Titulo"]),
                        Data = Convert.ToDateTime(Dr["Data"]),
                        Prioridade = Convert.ToString(Dr["Prioridade"])                       
                    };
                    tarefas.Add(t1);
                }

                return tarefas;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao listar tarefas: " + ex.Message);
            }
            finally
            {
                Close();
            }        
        }
       
        //exclui uma tarefa
        public void ExcluirTarefa(int id)
        {
            try
            {
                Open();
                // Deletes by IdTarefa alone; if no row matches, ExecuteNonQuery affects nothing
                // and no exception is raised.
                Cmd = new SqlCommand("delete from Tarefa where IdTarefa = @v1", Con);
                Cmd.Parameters.AddWithValue("@v1", id);
                Cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao excluir: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
        
        //edita uma tarefa
        public void EditarTarefa(Tarefa t)
        {
            try
            {
                Open();
                // IdUsuario is not in the SET list, so editing never moves a task to another user;
                // the row to change is picked by t.IdTarefa.
                Cmd = new SqlCommand("update tarefa set Titulo = @v1, Descricao = @v2, Data = @v3, Prioridade = @v4 where IdTarefa = @v5", Con);
                Cmd.Parameters.AddWithValue("@v1", t.Titulo);
                Cmd.Parameters.AddWithValue("@v2", t.Descricao);
                Cmd.Parameters.AddWithValue("@v3", t.Data);
                Cmd.Parameters.AddWithValue("@v4", t.Prioridade);
                Cmd.Parameters.AddWithValue("@v5", t.IdTarefa);
                Cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao editar tarefa: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        //insere no banco uma nova tarefa
        public void CadastrarTarefa(Tarefa t)
        {
            try
            {
                Open();
                // IdTarefa is not supplied, and the owner comes from t.User, which must be
                // non-null or the @v4 line below throws NullReferenceException, which the catch
                // then rewraps.
                Cmd = new SqlCommand("insert into Tarefa(Titulo, Descricao, Data, IdUsuario, Prioridade) values(@v1,@v2,@v3,@v4,@v5)", Con);
                Cmd.Parameters.AddWithValue("@v1", t.Titulo);
                Cmd.Parameters.AddWithValue("@v2", t.Descricao);
                Cmd.Parameters.AddWithValue("@v3", t.Data);
                Cmd.Parameters.AddWithValue("@v4", t.User.IdUsuario);
                Cmd.Parameters.AddWithValue("@v5", t.Prioridade);
                Cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao cadastrar tarefa: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
        
        //busca insirindo apenas um texto
        public List<Tarefa> BuscarTarefaTexto(string texto,int idUser)
        {
            try
            {
                Open();
                // Matches titles containing texto anywhere; % or _ inside texto act as LIKE
                // wildcards, and an empty texto gives "%%", which matches every non-null title of
                // that user.
                Cmd = new SqlCommand("select * from Tarefa where Titulo like @v1 and IdUsuario = @v2", Con);
                Cmd.Parameters.AddWithValue("@v1", "%" + texto + "%");
                Cmd.Parameters.AddWithValue("@v2", idUser);
                Dr = Cmd.ExecuteReader();
                List<Tarefa> t = new List<Tarefa>();
                while (Dr.Read())
                {
                    Tarefa task = new Tarefa();
                    task.IdTarefa = Convert.ToInt32(Dr["IdTarefa"]);
                    task.Titulo = Convert.ToString(Dr["Titulo"]);
                    task.Data = Convert.ToDateTime(Dr["Data"]);
                    task.Prioridade = Convert.ToString(Dr["Prioridade"]);
                    t.Add(task);
                }
                return t;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao consultar dados: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
              
        //lista todas as tarefas do usuario
        public List<Tarefa> Listar(int idUser)
        {
            try
            {
                Open();
                // Unlike the other list queries there is no ORDER BY, so row order is whatever the
                // database returns.
                Cmd = new SqlCommand("select * from Tarefa where IdUsuario = @v1", Con);
                Cmd.Parameters.AddWithValue("@v1", idUser);
                Dr = Cmd.ExecuteReader();
                List<Tarefa> t = new List<Tarefa>();

                while (Dr.Read())
                {
                    t.Add(new Tarefa
                    {
                        IdTarefa = Convert.ToInt32(Dr["IdTarefa"]),
                        Titulo = Convert.ToString(Dr["Titulo"]),
                        Descricao = Convert.ToString(Dr["Descricao"]),
                        Data = Convert.ToDateTime(Dr["Data"]),
                        Prioridade = Convert.ToString(Dr["Prioridade"])
                    });
                }
                return t;
            }
            catch
            {
                // Rethrows the original exception with its stack intact, unlike the wrapping
                // catches elsewhere in this class.
                throw;
            }
            finally
            {
                Close();
            }
        }
       
        //faz a busca avançada
        public List<Tarefa> BuscaAvancada(string titulo, string descricao, DateTime dataini, DateTime datafim, string prioridade, int idUser)
        {
            try
            {
                Open();
                // The WHERE clause always restricts to the user, and each optional filter appends
                // an AND clause; the empty string, a DateTime with zero Ticks (default(DateTime))
                // and a prioridade of "0" each mean no filter. Example: titulo "rel", descricao
                // "", both dates default and prioridade "0" give only the user clause plus "titulo
                // like @titulo", with @titulo bound to "%rel%".
                string sql = "select * from Tarefa " +
                                   " where IdUsuario = @idUser ";
                // A null titulo or descricao is not equal to "", so it still adds the filter, and
                // the concatenation below turns it into "%%".
                if (titulo != "")
                {
                    sql += " and titulo like @titulo ";
                }
                if (descricao != "")
                {
                    sql += " and Descricao like @descricao ";
                }
                if (dataini.Ticks > 0)
                {
                    sql += " and data >= @dataini ";
                }
                if (datafim.Ticks > 0)
                {
                    // The full date and time are compared, so a datafim at midnight leaves out
                    // tasks later that same day.
                    sql += " and data <= @datafim ";
                }
                if (prioridade != "0")
                {
                    sql += " and prioridade = @prioridade ";
                }
                Cmd = new SqlCommand(sql, Con);
                // These checks must mirror the ones that built sql: a clause whose parameter is
                // not added makes the command fail at execution.
                Cmd.Parameters.AddWithValue("@idUser", idUser);
                if (titulo != "")
                {
                    Cmd.Parameters.AddWithValue("@titulo", "%" + titulo + "%");
                }
                if (descricao != "")
                {
                    Cmd.Parameters.AddWithValue("@descricao", "%" + descricao + "%");
                }
                if (dataini.Ticks > 0)
                {
                    Cmd.Parameters.AddWithValue("@dataini", dataini);
                }
                if (datafim.Ticks > 0)
                {
                    Cmd.Parameters.AddWithValue("@datafim", datafim);
                }
                if (prioridade != "0")
                {
                    Cmd.Parameters.AddWithValue("@prioridade", prioridade);
                }
                Dr = Cmd.ExecuteReader();
                List<Tarefa> t = new List<Tarefa>();
                while (Dr.Read())
                {
                    // Maps every column the other list methods read except IdUsuario.
                    Tarefa task = new Tarefa
                    {
                        Titulo = Convert.ToString(Dr["Titulo"]),
                        Descricao = Convert.ToString(Dr["Descricao"]),
                        Data = Convert.ToDateTime(Dr["Data"]),
                        Prioridade = Convert.ToString(Dr["Prioridade"]),
                        IdTarefa = Convert.ToInt32(Dr["IdTarefa"])
                    };
                    t.Add(task);
                }
                return t;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao listar tarefas: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
    }
}
