/*
 * Holds one contact of a user as plain get/set properties over private fields, with its type,
 * address and owning user held as object references; no property checks or copies what it is
 * given.
 */
namespace DAL.Model
{
    public class Contato
    {
        private int idContato;
        private string nome;
        private string email;
        private string telefone;
        private TipoContato tipo;
        private Endereco enderecoC;
        private Usuario usuario;

        public Contato() { }

        /// <summary>
        /// Keeps each argument as given, nulls included; callers pass 0 as idContato for a contact
        /// that is not yet stored.
        /// </summary>
        public Contato(int idContato, string nome, string email, string telefone, TipoContato tipo, Endereco enderecoC, Usuario usuario)
        {
            this.idContato = idContato;
            this.nome = nome;
            this.email = email;
            this.telefone = telefone;
            this.tipo = tipo;
            this.enderecoC = enderecoC;
            this.usuario = usuario;
        }

        public int IdContato
        {
            get { return idContato; }
            set { idContato = value; }
        }

        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        public string Telefone
        {
            get { return telefone; }
            set { telefone = value; }
        }

        public TipoContato Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }

        /// <summary>
        /// Null when the contact has no address: the tests expect ContatoDal.BuscarPorId to leave
        /// it null in that case.
        /// </summary>
        public Endereco EnderecoC
        {
            get { return enderecoC; }
            set { enderecoC = value; }
        }

        public Usuario Usuario
        {
            get { return usuario; }
            set { usuario = value; }
        }
    }
}
