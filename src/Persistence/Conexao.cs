/*
 * Base for data classes: Open puts a fresh connection from the agendaVirtual string into Con,
 * which derived methods share with Cmd, Dr and Tr.
 */
using System.Data.SqlClient;
using System.Configuration;

namespace DAL.Persistence
{
   public class Conexao
    {
        protected SqlConnection Con;
        protected SqlCommand Cmd;
        protected SqlDataReader Dr;
        protected SqlTransaction Tr;

        protected void Open()
        {
            Con = new SqlConnection(ConfigurationManager.ConnectionStrings["agendaVirtual"].ConnectionString);
            Con.Open();
        }

        protected void Close()
        {
            Con.Close();
        }
    }
}
