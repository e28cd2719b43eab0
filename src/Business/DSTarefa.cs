using System;
using System.Data;

namespace DAL.Business
{
    /// <summary>
    /// Dataset of the tasks report: one table, RelatorioTarefa, that TarefaBLL fills.
    /// </summary>
    public class DSTarefa : DataSet
    {
        public DSTarefa()
        {
            DataTable dt = Tables.Add("RelatorioTarefa");
            dt.Columns.Add("Codigo", typeof(int));
            dt.Columns.Add("Titulo", typeof(string));
            dt.Columns.Add("Descricao", typeof(string));
            dt.Columns.Add("Data", typeof(DateTime));
            dt.Columns.Add("Prioridade", typeof(string));
        }
    }
}
