using System.Data;

namespace DAL.Business
{
    /// <summary>
    /// Dataset of the contacts report: one table, RelatorioContato, that ContatoBLL fills.
    /// </summary>
    public class DSContato : DataSet
    {
        public DSContato()
        {
            DataTable dt = Tables.Add("RelatorioContato");
            dt.Columns.Add("Codigo", typeof(int));
            foreach (string coluna in new[] { "Nome", "Email", "Telefone", "Tipo", "Logradouro", "Complemento", "Cidade", "Estado", "Cep" })
                dt.Columns.Add(coluna, typeof(string));
        }
    }
}
