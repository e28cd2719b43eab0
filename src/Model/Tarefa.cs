/*
 * Plain task record pairing a title, description and date with the Usuario it belongs to, plus a
 * priority string; every property reads and writes its backing field directly, with no checks or
 * conversions.
 */
using System;

namespace DAL.Model
{
    public class Tarefa
    {
        private int idTarefa;
        private string titulo;
        private string descricao;
        private DateTime data;
        private Usuario user;
        private string prioridade;

        public Tarefa() { }

        /// <summary>
        /// Sets every field except prioridade, which stays null until the Prioridade setter is
        /// used; the Usuario reference is stored as given, and its Tarefa list is not updated to
        /// include this task.
        /// </summary>
        public Tarefa(int idTarefa, string titulo, string descricao, DateTime data, Usuario user)
        {
            this.idTarefa = idTarefa;
            this.titulo = titulo;
            this.descricao = descricao;
            this.data = data;
            this.user = user;
        }

        public int IdTarefa
        {
            get { return idTarefa; }
            set { idTarefa = value; }
        }

        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }

        public DateTime Data
        {
            get { return data; }
            set { data = value; }
        }

        public Usuario User
        {
            get { return user; }
            set { user = value; }
        }

        public string Prioridade
        {
            get { return prioridade; }
            set { prioridade = value; }
        }
    }
}
