/*
 * Reads and writes contacts, their optional address and contact categories in SQL Server, one user
 * at a time. Each public method calls Open, works through the inherited Con, Cmd, Dr and Tr
 * fields, and calls Close in finally, so an instance runs one operation at a time and its methods
 * must not be nested while a connection is open. Writes that touch both Contato and Endereco run
 * in one transaction that is rolled back on failure. Failures inside each try are rethrown as a
 * plain Exception whose message puts an operation prefix before the original message. Reads fill
 * only the columns each query selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL.Model;
using System.Data.SqlClient;

namespace DAL.Persistence
{
    public class ContatoDal : Conexao
    {
        /// <summary>
        /// Inserts a contact and, when an address is given, the address too; the owner comes from
        /// contato.Usuario and the category from contato.Tipo, so both must be non-null. Without an
        /// address, a single insert runs outside any transaction.
        /// </summary>
        public void Cadastrar(Contato contato, Endereco endereco)
        {
            try
            {
                Open();
                if(endereco == null)
                {
                    Cmd = new SqlCommand(@"insert into Contato(Nome, Email, Telefone, IdTipo, IdUsuario) 
                                            values(@v1, @v2, @v3, @v4, @v5) ", Con);
                    Cmd.Parameters.AddWithValue("@v1", contato.Nome);
                    Cmd.Parameters.AddWithValue("@v2", contato.Email);
                    Cmd.Parameters.AddWithValue("@v3", contato.Telefone);
                    Cmd.Parameters.AddWithValue("@v4", contato.Tipo.IdTipo);
                    Cmd.Parameters.AddWithValue("@v5", contato.Usuario.IdUsuario);
                    Cmd.ExecuteNonQuery();

                }
                else
                {
                    // The transaction makes the two inserts all-or-nothing: if the address insert
                    // fails, the rollback in the catch also removes the contact row.
                    Tr = Con.BeginTransaction();

                    Cmd = new SqlCommand(@"insert into Contato(Nome, Email, Telefone, IdTipo, IdUsuario) 
                                            values(@v1, @v2, @v3, @v4, @v5) select scope_identity()", Con, Tr);
                    Cmd.Parameters.AddWithValue("@v1", contato.Nome);
                    Cmd.Parameters.AddWithValue("@v2", contato.Email);
                    Cmd.Parameters.AddWithValue("@v3", contato.Telefone);
                    Cmd.Parameters.AddWithValue("@v4", contato.Tipo.IdTipo);
                    Cmd.Parameters.AddWithValue("@v5", contato.Usuario.IdUsuario);
                    // ExecuteScalar returns the value selected by scope_identity(), the key just
                    // generated for this contact in this scope. If that key is 42, the address
                    // below is stored with IdContato 42. Convert.ToInt32 is needed because
                    // scope_identity() yields a decimal.
                    int id = Convert.ToInt32(Cmd.ExecuteScalar());

                    Cmd = new SqlCommand(@"insert into Endereco(Logradouro, Complemento, Cidade, Estado, Cep,  IdContato) 
                                            values(@v1, @v2, @v3, @v4, @v5, @v6)", Con, Tr);
                    Cmd.Parameters.AddWithValue("@v1", endereco.Logradouro);
                    Cmd.Parameters.AddWithValue("@v2", endereco.Complemento);
                    Cmd.Parameters.AddWithValue("@v3", endereco.Cidade);
                    Cmd.Parameters.AddWithValue("@v4", endereco.Estado);
                    Cmd.Parameters.AddWithValue("@v5", endereco.Cep);
                    Cmd.Parameters.AddWithValue("@v6", id);
                    Cmd.ExecuteNonQuery();
                    Tr.Commit();
                }
                
            }
            catch(Exception ex)
            {
                // Rolls back the transaction held in Tr before rethrowing; the new exception keeps
                // only the original message, not the original exception itself.
                if(Tr != null)
                    Tr.Rollback();
                throw new Exception("Erro inserir Contato: " + ex.Message);
            }
            finally
            {
                // Runs on success and on failure alike, so the connection opened above is closed
                // even when the exception is rethrown.
                Close();
            }
        }


        /// <summary>
        /// Returns every contact category sorted by label, with both id and label filled; an empty
        /// table yields an empty list, not null.
        /// </summary>
        public List<TipoContato> Listar()
        {
            try
            {
                Open();
                Cmd = new SqlCommand("select * from TipoContato order by Tipo", Con);
                Dr = Cmd.ExecuteReader();
                List<TipoContato> lista = new List<TipoContato>();
                while(Dr.Read())
                {
                    TipoContato tipo = new TipoContato();
                    tipo.IdTipo = Convert.ToInt32(Dr["IdTipo"]);
                    tipo.Tipo = Convert.ToString(Dr["Tipo"]);           
                    lista.Add(tipo);
                }

                return lista;
               
            }
            catch(Exception ex)
            {
                throw new Exception("Erro consultar Tipo: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Lists the user's contacts ordered by name, with the category label and, through a left
        /// join, the address, so contacts without an address still appear.
        /// </summary>
        public List<Contato> ListarContatos(int idUsuario)
        {
            try
            {
                Open();
                // A contact with more than one Endereco row comes back once per row, and the inner
                // join drops any contact whose IdTipo has no TipoContato row.
                Cmd = new SqlCommand(@"select c.IdContato, c.Nome, c.Email,c.Telefone , t.Tipo, e.Logradouro, e.Cidade,e.Estado from Contato as c INNER JOIN TipoContato as t on c.IdTipo = t.IdTipo 
                                        left JOIN Endereco as e on c.IdContato = e.IdContato where IdUsuario = @v1 order by c.nome", Con);
                Cmd.Parameters.AddWithValue("@v1", idUsuario);
                Dr = Cmd.ExecuteReader();
                List<Contato> listaCont = new List<Contato>();
                while (Dr.Read())
                {
                    // An Endereco is always created, even for a contact with no address: the left
                    // join then returns NULL columns, which Convert.ToString turns into empty
                    // strings. EnderecoC is therefore never null here, and callers must test for
                    // empty fields instead.
                    Endereco end = new Endereco()
                    {
                        Logradouro = Convert.ToString(Dr["Logradouro"]),
                        Cidade = Convert.ToString(Dr["Cidade"]),
                        Estado = Convert.ToString(Dr["Estado"])
                    };

                    // Only the category label is selected, so IdTipo stays 0.
                    TipoContato tipo = new TipoContato()
                    {
                        Tipo = Convert.ToString(Dr["Tipo"])
                    };

                    Contato contato = new Contato()
                    {
                        Email = Convert.ToString(Dr["Email"]),
                        EnderecoC = end,
                        IdContato = Convert.ToInt32(Dr["IdContato"]),
                        Telefone = Convert.ToString(Dr["Telefone"]),
                        Nome = Convert.ToString(Dr["Nome"]),
                        Tipo = tipo
                    };

                    listaCont.Add(contato);

                }
                return listaCont;
               
            }
            catch(Exception ex)
            {
                throw new Exception("Erro ao listar contatos: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

       /// <summary>
       /// Returns the first Endereco row read for the contact, with every column but IdContato, or
       /// null when the contact has no address; ExcluirContato relies on that null to skip the
       /// address delete.
       /// </summary>
       public Endereco BuscarEnderecoId(int idContato)
        {
            try
            {
                Open();
                Cmd = new SqlCommand("Select * from endereco where IdContato = @v1", Con);
                Cmd.Parameters.AddWithValue("@v1", idContato);
                Dr = Cmd.ExecuteReader();
                Endereco end = null;
                
                if(Dr.Read())
                {
                    end = new Endereco()
                    {
                        Cep = Convert.ToString(Dr["Cep"]),
                        Cidade = Convert.ToString(Dr["Cidade"]),
                        Complemento = Convert.ToString(Dr["Complemento"]),
                        Estado = Convert.ToString(Dr["Estado"]),
                        IdEndereco = Convert.ToInt32(Dr["IdEndereco"]),
                        Logradouro = Convert.ToString(Dr["Logradouro"])
                    };
                }
                return end;
               
            }
            catch(Exception ex)
            {
                throw new Exception("Erro ao buscar endereco: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Unlike the address lookup, a missing id returns an empty TipoContato (IdTipo 0, Tipo
        /// null) rather than null. When a row is found, IdTipo is copied from the argument, not
        /// read from the row.
        /// </summary>
        public TipoContato BuscarTipoId(int idTipo)
        {
            try
            {
                Open();
                Cmd = new SqlCommand("Select * from TipoContato where IdTipo = @v1", Con);
                Cmd.Parameters.AddWithValue("@v1", idTipo);
                Dr = Cmd.ExecuteReader();
                TipoContato tipo = new TipoContato();
                if(Dr.Read())
                {
                    tipo = new TipoContato()
                    {
                        IdTipo = idTipo,
                        Tipo = Convert.ToString(Dr["Tipo"])
                    };
                }
                return tipo;
             }
            catch(Exception ex)
            {
                throw new Exception("Erro ao buscar tipo de contato: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Loads a contact only when it belongs to idUSer and returns null otherwise; only the
        /// first joined row is read, and the address comes from a left join.
        /// </summary>
        public Contato BuscarPorId(int id, int idUSer)
        {
            try
            {
                Open();
                Cmd = new SqlCommand(@"select c.IdContato, c.Nome, c.Email, c.IdTipo, c.Telefone, e.IdEndereco, e.Logradouro, e.Complemento, e.Cidade, e.Cep, e.Estado 
                                        from Contato as c left JOIN Endereco as e on c.IdContato = e.IdContato where c.IdContato = @v1 and c.IdUsuario = @v2", Con);
                Cmd.Parameters.AddWithValue("@v1", id);
                Cmd.Parameters.AddWithValue("@v2", idUSer);
                Dr = Cmd.ExecuteReader();
                
                Contato cont = null;
                if(Dr.Read())
                {
                    Endereco end = null;
                    // IdEndereco is NULL exactly when the left join found no address row, so this
                    // test chooses between a null EnderecoC and a filled one. Each nullable column
                    // of a found address is then mapped to an empty string.
                    if(!(Dr["IdEndereco"] is DBNull))
                    {
                        object logra = Dr["Logradouro"];
                        object cidade = Dr["Cidade"];
                        object estado = Dr["Estado"];
                        object complemento = Dr["Complemento"];
                        object cep = Dr["Cep"];
                        end = new Endereco()
                        {
                            IdEndereco = Convert.ToInt32(Dr["IdEndereco"]),
                            Logradouro = logra is DBNull ? "" : Convert.ToString(logra),
                            Cidade = cidade is DBNull ? "" : Convert.ToString(cidade),
                            Estado = estado is DBNull ? "" : Convert.ToString(estado),
                            Complemento = complemento is DBNull ? "" : Convert.ToString(complemento),
                            Cep = cep is DBNull ? "" : Convert.ToString(cep)
                        };
                    }

                    // Only the category id is read here, and Tipo stays null; the label can be
                    // fetched by passing this id to BuscarTipoId.
                    TipoContato tipo = new TipoContato()
                    {
                        IdTipo = Convert.ToInt32(Dr["IdTipo"])
                    };

                    // IdContato is taken from the argument, which equals the matched row's key.
                    cont = new Contato()
                    {
                        Email = Convert.ToString(Dr["Email"]),
                        EnderecoC = end,
                        IdContato = id,
                        Telefone = Convert.ToString(Dr["Telefone"]),
                        Nome = Convert.ToString(Dr["Nome"]),
                        Tipo = tipo
                    };
                   
                }
                return cont;
               
            }
            catch(Exception ex)
            {
                throw new Exception("Erro ao listar contatos: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Searches the user's contacts with any combination of filters. An empty string skips a
        /// text filter and "0" skips the category filter, so leaving every filter unset lists all
        /// of the user's contacts.
        /// </summary>
        public List<Contato> BuscaAvancada(string nome,string  email, string  telefone, string categoria, string  cidade, string  estado, int idUser)
        {
            try
            {
                Open();
                string sql = @"select * from Contato as c inner join TipoContato as t on c.IdTipo = t.Idtipo left join Endereco as e on c.IdContato = e.IdContato 
                                    where c.IdUsuario = @idUser ";

                // Each condition appends its SQL here and adds its parameter further down; the two
                // lists must stay in step, because a placeholder without a matching parameter
                // makes the query fail. nome and cidade use like with a trailing %, so "Ana"
                // matches "Ana" and "Ana Paula" but not "Mariana"; the other filters match
                // exactly.
                if(nome != "")
                    sql += " and nome like @nome ";
                if(email != "")
                    sql += " and email = @email ";
                if(telefone != "")
                    sql += " and telefone = @telefone ";
                if(categoria != "0")
                    sql += " and c.Idtipo = @categoria ";
                // Filtering on e.cidade or e.estado drops contacts without an address, because
                // their joined columns are NULL and never match.
                if(cidade != "")
                    sql += " and e.cidade like @cidade ";
                if(estado != "")
                    sql += " and e.estado = @estado ";


                Cmd = new SqlCommand(sql, Con);
                Cmd.Parameters.AddWithValue("@idUser", idUser);
                if(nome != "")
                    Cmd.Parameters.AddWithValue("@nome", nome + "%");
                if(email != "")
                    Cmd.Parameters.AddWithValue("@email", email);
                if(telefone != "")
                    Cmd.Parameters.AddWithValue("@telefone", telefone);
                // categoria is sent as a string and compared with c.Idtipo, so it should hold a
                // category id, such as an IdTipo value from Listar.
                if(categoria != "0")
                    Cmd.Parameters.AddWithValue("@categoria", categoria);
                if(cidade != "")
                    Cmd.Parameters.AddWithValue("@cidade", cidade + "%");
                if(estado != "")
                    Cmd.Parameters.AddWithValue("@estado", estado);

                Dr = Cmd.ExecuteReader();
                List<Contato> listaCont = new List<Contato>();
                while(Dr.Read())
                {
                    // As in ListarContatos, an Endereco of empty strings stands in for a missing
                    // address; the result has no defined order because the query has no order by.
                    Endereco end = new Endereco()
                    {
                        Logradouro = Convert.ToString(Dr["Logradouro"]),
                        Cidade = Convert.ToString(Dr["Cidade"]),
                        Estado = Convert.ToString(Dr["Estado"])
                    };

                    TipoContato tipo = new TipoContato()
                    {
                        Tipo = Convert.ToString(Dr["Tipo"])
                    };

                    Contato contato = new Contato()
                    {
                        Email = Convert.ToString(Dr["Email"]),
                        EnderecoC = end,
                        IdContato = Convert.ToInt32(Dr["IdContato"]),
                        Nome = Convert.ToString(Dr["Nome"]),
                        Telefone = Convert.ToString(Dr["Telefone"]),
                        Tipo = tipo
                    };

                    listaCont.Add(contato);

                }
                return listaCont;
                
            }
            catch(Exception ex)
            {
                throw new Exception("Erro ao listar contatos: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Deletes a contact and its address in one transaction, limited to contacts owned by
        /// idUser; an id that does not match that user deletes nothing and raises no error.
        /// </summary>
        public void ExcluirContato(int id, int idUser)
        {
            try
            {
                // The address check runs before Open because BuscarEnderecoId opens and closes Con
                // itself; calling it after Open would overwrite Con and leave it closed for the
                // deletes. This lookup ignores idUser, and the user check happens in the delete
                // statements.
                Endereco end = BuscarEnderecoId(id);
                Open();
                Tr = Con.BeginTransaction();
                if(end != null)
                {
                    // Address rows are removed first, and the subquery limits them to a contact
                    // owned by idUser, so another user's address is untouched even when its
                    // contact id is passed.
                    Cmd = new SqlCommand("delete from endereco where IdContato = (select IdContato from Contato where IdContato = @v1 and idUsuario = @v2)", Con, Tr);
                    Cmd.Parameters.AddWithValue("@v1", id);
                    Cmd.Parameters.AddWithValue("@v2", idUser);
                    Cmd.ExecuteNonQuery();
                   
                }
                Cmd = new SqlCommand("delete from Contato where IdContato = @v1 and idUsuario = @v2", Con, Tr);
                Cmd.Parameters.AddWithValue("@v1", id);
                Cmd.Parameters.AddWithValue("@v2", idUser);
                Cmd.ExecuteNonQuery();
                // The commit comes only after both deletes; if either fails, the rollback in the
                // catch leaves both tables as they were.
                Tr.Commit();
            }
            catch(Exception ex)
            {
                if(Tr != null)
                    Tr.Rollback();
                throw new Exception("Erro ao excluir: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
        


        /// <summary>
        /// Returns the user's contacts whose name starts with texto, ordered by name. A null or
        /// empty texto becomes the pattern "%", which matches every non-null name. Characters such
        /// as % or _ inside texto act as like wildcards.
        /// </summary>
        public List<Contato> BuscarContatosTexto(string texto, int idUsuario)
        {
            try
            {
                Open();
                Cmd = new SqlCommand(@"select c.IdContato, c.Nome, c.Email,c.Telefone ,t.Tipo, e.Logradouro, e.Cidade,e.Estado from Contato as c INNER JOIN TipoContato as t on c.IdTipo = t.IdTipo 
                                        left JOIN Endereco as e on c.IdContato = e.IdContato where IdUsuario = @v1 and c.nome like @v2 order by c.nome", Con);
                Cmd.Parameters.AddWithValue("@v1", idUsuario);
                Cmd.Parameters.AddWithValue("@v2", texto + "%");
                Dr = Cmd.ExecuteReader();
                List<Contato> listaCont = new List<Contato>();
                while(Dr.Read())
                {
                    // Same row mapping as ListarContatos: a missing address becomes an Endereco of
                    // empty strings, and the category id stays 0.
                    Endereco end = new Endereco()
                    {
                        Logradouro = Convert.ToString(Dr["Logradouro"]),
                        Cidade = Convert.ToString(Dr["Cidade"]),
                        Estado = Convert.ToString(Dr["Estado"])
                    };

                    TipoContato tipo = new TipoContato()
                    {
                        Tipo = Convert.ToString(Dr["Tipo"])
                    };

                    Contato contato = new Contato()
                    {
                        Email = Convert.ToString(Dr["Email"]),
                        EnderecoC = end,
                        IdContato = Convert.ToInt32(Dr["IdContato"]),
                        Nome = Convert.ToString(Dr["Nome"]),
                        Telefone = Convert.ToString(Dr["Telefone"]),
                        Tipo = tipo
                    };

                    listaCont.Add(contato);

                }
                return listaCont;
               
             }
            catch(Exception ex)
            {
                throw new Exception("Erro ao listar contatos: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Inserts one address row linked to idContato in a single statement with no transaction;
        /// end must be non-null, because its fields are read before the insert.
        /// </summary>
        public void CadastrarEndereco(Endereco end, int idContato)
        {
            try
            {
                Open();
                Cmd = new SqlCommand(@"insert into Endereco(Logradouro, Complemento, Cidade, Estado, Cep,  IdContato) 
                                            values(@v1, @v2, @v3, @v4, @v5, @v6)", Con);
                Cmd.Parameters.AddWithValue("@v1", end.Logradouro);
                Cmd.Parameters.AddWithValue("@v2", end.Complemento);
                Cmd.Parameters.AddWithValue("@v3",end.Cidade);
                Cmd.Parameters.AddWithValue("@v4", end.Estado);
                Cmd.Parameters.AddWithValue("@v5", end.Cep);
                Cmd.Parameters.AddWithValue("@v6", idContato);
                Cmd.ExecuteNonQuery();
                
            }
            catch(Exception ex)
            {
                throw new Exception("Falha ao cadastrar endereço: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
        /// <summary>
        /// Updates a contact's fields by IdContato and, when an address is given, its address row
        /// too, both within one transaction; cont.Tipo must be non-null for its IdTipo to be read.
        /// </summary>
        public void EditarContato(Endereco end, Contato cont)
        {
            try
            {
                Open();
                //Contrario do cadastrar, pq o contato sempre existirá, e o endereco é opcional
                if(end == null)
                {
                    Cmd = new SqlCommand(@"update Contato set Nome = @v1, Email = @v2, Telefone = @v3, IdTipo = @v4 where idContato = @v5",Con);
                    Cmd.Parameters.AddWithValue("@v1", cont.Nome);
                    Cmd.Parameters.AddWithValue("@v2", cont.Email);
                    Cmd.Parameters.AddWithValue("@v3", cont.Telefone);
                    Cmd.Parameters.AddWithValue("@v4", cont.Tipo.IdTipo);
                    Cmd.Parameters.AddWithValue("@v5", cont.IdContato);
                    Cmd.ExecuteNonQuery();

                }
                else
                {
                    Tr = Con.BeginTransaction();
                    Cmd = new SqlCommand(@"update Contato set Nome = @v1, Email = @v2, Telefone = @v3, IdTipo = @v4 where idContato = @v5", Con,Tr);
                    Cmd.Parameters.AddWithValue("@v1", cont.Nome);
                    Cmd.Parameters.AddWithValue("@v2", cont.Email);
                    Cmd.Parameters.AddWithValue("@v3", cont.Telefone);
                    Cmd.Parameters.AddWithValue("@v4", cont.Tipo.IdTipo);
                    Cmd.Parameters.AddWithValue("@v5", cont.IdContato);
                    Cmd.ExecuteNonQuery();



                    // This changes an existing Endereco row only. When the contact has none, zero
                    // rows are affected, nothing is inserted and the commit still succeeds;
                    // CadastrarEndereco is the method that inserts one.
                    Cmd = new SqlCommand(@"update Endereco set Logradouro = @v1, Complemento = @v2, Cidade = @v3, Estado = @v4, Cep = @v5
                                        where idContato = @v6 ", Con, Tr);
                    Cmd.Parameters.AddWithValue("@v1", end.Logradouro);
                    Cmd.Parameters.AddWithValue("@v2", end.Complemento);
                    Cmd.Parameters.AddWithValue("@v3", end.Cidade);
                    Cmd.Parameters.AddWithValue("@v4", end.Estado);
                    Cmd.Parameters.AddWithValue("@v5", end.Cep);
                    Cmd.Parameters.AddWithValue("@v6", cont.IdContato);
                    Cmd.ExecuteNonQuery();
                    Tr.Commit();
                }
               

            }
            catch(Exception ex)
            {
                // The message prefix is the same one Cadastrar uses, so it does not by itself tell
                // an insert failure from an edit failure.
                if(Tr != null)
                    Tr.Rollback();
                throw new Exception("Erro inserir Contato: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }


        /// <summary>
        /// Works like ListarContatos but also reads Complemento and Cep, so each contact carries
        /// its full address; with no order by, row order is left to the database.
        /// </summary>
        public List<Contato> ListarTudo(int idUser)
        {
            try
            {
                Open();
                Cmd = new SqlCommand(@"select c.IdContato, c.Nome, c.Email,c.Telefone ,t.Tipo, e.Logradouro, e.Cidade,e.Estado, e.Complemento, e.Cep 
                                        from Contato as c INNER JOIN TipoContato as t on c.IdTipo = t.IdTipo 
                                        left JOIN Endereco as e on c.IdContato = e.IdContato where IdUsuario = @v1", Con);
                Cmd.Parameters.AddWithValue("@v1", idUser);
                Dr = Cmd.ExecuteReader();
                List<Contato> listaCont = new List<Contato>();
                while (Dr.Read())
                {
                    // Missing addresses again become empty strings through Convert.ToString on
                    // NULL, so every contact carries a non-null Endereco, while IdEndereco and
                    // IdTipo remain 0.
                    Endereco end = new Endereco()
                    {
                        Logradouro = Convert.ToString(Dr["Logradouro"]),
                        Cidade = Convert.ToString(Dr["Cidade"]),
                        Estado = Convert.ToString(Dr["Estado"]),
                        Complemento = Convert.ToString(Dr["Complemento"]),
                        Cep = Convert.ToString(Dr["Cep"])
                    };

                    TipoContato tipo = new TipoContato()
                    {
                        Tipo = Convert.ToString(Dr["Tipo"])
                    };

                    Contato contato = new Contato()
                    {
                        Email = Convert.ToString(Dr["Email"]),
                        EnderecoC = end,
                        IdContato = Convert.ToInt32(Dr["IdContato"]),
                        Nome = Convert.ToString(Dr["Nome"]),
                        Telefone = Convert.ToString(Dr["Telefone"]),
                        Tipo = tipo
                    };

                    listaCont.Add(contato);

                }
               
                return listaCont;
              
            }
            catch(Exception ex)
            {
                throw new Exception("Erro ao listar contatos: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }
    }
}
