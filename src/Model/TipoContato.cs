/*
 * Contact category record of an id and a label; ContatoDal fills it with both values, with only
 * the label, or with only the id, depending on the query.
 */
namespace DAL.Model
{
    public class TipoContato
    {
        private int idTipo;
        private string tipo;


        public TipoContato() { }

        public TipoContato(int idTipo, string tipo)
        {
            this.idTipo = idTipo;
            this.tipo = tipo;
        }

        public int IdTipo
        {
            get { return idTipo; }
            set { idTipo = value; }
        }

        public string Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }
    }
}
