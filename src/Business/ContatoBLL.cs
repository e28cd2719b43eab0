/*
 * Builds a report table of one user's contacts: each contact returned by ContatoDal.ListarTudo
 * becomes a row in the RelatorioContato table of a new DSContato, with its type and address
 * flattened into columns.
 */
using DAL.Model;
using DAL.Persistence;
using System.Data;

namespace DAL.Business
{
    public class ContatoBLL
    {
        public DataTable relatorio(int IdUser) {
            try
            {
                DSContato ds = new DSContato();
                DataTable dt = ds.Tables["RelatorioContato"];
                ContatoDal cd = new ContatoDal();

                foreach (Contato contato in cd.ListarTudo(IdUser))
                {
                    DataRow dr = dt.NewRow();
                    dr["Codigo"] = contato.IdContato;
                    dr["Nome"] = contato.Nome;
                    dr["Email"] = contato.Email;
                    dr["Telefone"] = contato.Telefone;

                    // Tipo and EnderecoC are read without null checks, so each listed contact
                    // needs both set or the loop throws.
                    dr["Tipo"] = contato.Tipo.Tipo;

                    dr["Logradouro"] = contato.EnderecoC.Logradouro;
                    dr["Complemento"] = contato.EnderecoC.Complemento;
                    dr["Cidade"] = contato.EnderecoC.Cidade;
                    dr["Estado"] = contato.EnderecoC.Estado;
                    dr["Cep"] = contato.EnderecoC.Cep;

                    dt.Rows.Add(dr);
                }

                return dt;
            }
            catch
            {
                // A bare throw passes the original exception and its stack trace up to the caller.
                throw;
            }
        }
    }
}
