/*
 * Builds a report table of one user's tasks, copying each task from TarefaDal.Listar into a new
 * row of the RelatorioTarefa table of a DSTarefa.
 */
using DAL.Model;
using DAL.Persistence;
using System.Data;

namespace DAL.Business
{
    public class TarefaBLL
    {
        public DataTable relatorio(int idUser)
        {
            try
            {
                DSTarefa ds = new DSTarefa();
                DataTable dt = ds.Tables["RelatorioTarefa"];
                TarefaDal td = new TarefaDal();

                foreach (Tarefa tarefa in td.Listar(idUser))
                {
                    DataRow dr = dt.NewRow();
                    dr["Codigo"] = tarefa.IdTarefa;
                    dr["Titulo"] = tarefa.Titulo;
                    dr["Descricao"] = tarefa.Descricao;
                    dr["Data"] = tarefa.Data;
                    dr["Prioridade"] = tarefa.Prioridade;

                    // Each row is added only after all its columns are set.
                    dt.Rows.Add(dr);
                }

                return dt;
            }
            catch
            {
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
    }
}
