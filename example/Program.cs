// Example caller of the DAL library: dotnet run --project example -- NOME EMAIL SENHA
// Registers the user if the email is free, logs in, adds a task and a contact with an address,
// lists them, and fills both report tables and hands each to its report.
using System;
using System.Data;
using DAL.Business;
using DAL.Model;
using DAL.Persistence;
using DAL.Reports;

if (args.Length != 3)
{
    Console.WriteLine("uso: Exemplo NOME EMAIL SENHA");
    return 1;
}
var usuarios = new UsuarioDal();
if (!usuarios.VerificarLogin(args[1]))
    Console.WriteLine("Usuário cadastrado: " + usuarios.Cadastrar(new Usuario(0, args[0], args[1], args[2])));
Usuario user = usuarios.Autenticar(args[1], args[2]);
if (user == null)
{
    Console.WriteLine("Email ou senha incorretos.");
    return 1;
}
Console.WriteLine($"Logado: {user.IdUsuario} {user.Email}");

var tarefas = new TarefaDal();
tarefas.CadastrarTarefa(new Tarefa(0, "Reunião", "Planejar a semana", DateTime.Today.AddDays(1).AddHours(9), user) { Prioridade = "Alta" });
var contatos = new ContatoDal();
contatos.Cadastrar(new Contato(0, "Carlos", "carlos@exemplo.com", "11 5555-0101", contatos.BuscarTipoId(1), null, user),
    new Endereco { Logradouro = "Rua das Flores, 10", Complemento = "ap 3", Cidade = "São Paulo", Estado = "SP", Cep = "01000-000" });

Console.WriteLine("Tarefas:");
foreach (Tarefa t in tarefas.Listar(user.IdUsuario))
    Console.WriteLine($"  {t.IdTarefa} {t.Data:dd/MM/yyyy HH:mm} {t.Titulo} ({t.Prioridade})");
Console.WriteLine("Contatos:");
foreach (Contato c in contatos.ListarContatos(user.IdUsuario))
    Console.WriteLine($"  {c.IdContato} {c.Nome} {c.Email} {c.Telefone} {c.Tipo.Tipo} {c.EnderecoC.Cidade}");

DataTable relatorioContato = new ContatoBLL().relatorio(user.IdUsuario);
new CachedRelatorioContato().CreateReport().SetDataSource(relatorioContato);
DataTable relatorioTarefa = new TarefaBLL().relatorio(user.IdUsuario);
new RelatorioTarefa().SetDataSource(relatorioTarefa);
foreach (DataTable dt in new[] { relatorioContato, relatorioTarefa })
{
    Console.WriteLine(dt.TableName + ":");
    foreach (DataRow linha in dt.Rows)
        Console.WriteLine("  " + string.Join(" | ", linha.ItemArray));
}
return 0;
