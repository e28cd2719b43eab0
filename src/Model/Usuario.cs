/*
 * User record holding a name, an e-mail and a senha string, plus lists of Tarefa and Contato;
 * setters store values unchecked, and the lists are handed out as the same instances, so callers
 * can change them in place.
 */
using System.Collections.Generic;

namespace DAL.Model
{
    public class Usuario
    {
        private int idUsuario;
        private string nome;
        private string email;
        private string senha;
        private List<Tarefa> tarefa;
        private List<Contato> contato;

        public Usuario() { }

        /// <summary>
        /// Leaves both lists null, so code reading Tarefa or Contato must assign them first.
        /// </summary>
        public Usuario(int idUsuario, string nome, string email, string senha)
        {
            this.idUsuario = idUsuario;
            this.nome = nome;
            this.email = email;
            this.senha = senha;
        }

        public int IdUsuario
        {
            get { return idUsuario; }
            set { idUsuario = value; }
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

        public string Senha
        {
            get { return senha; }
            set { senha = value; }
        }

        public List<Tarefa> Tarefa
        {
            get { return tarefa; }
            set { tarefa = value; }
        }

        public List<Contato> Contato
        {
            get { return contato; }
            set { contato = value; }
        }
    }
}
