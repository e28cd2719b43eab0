// Starts the SQL Server stand-in (see TdsServer.cs) on 127.0.0.1 and serves until stopped.
// Arguments: [port, default 1433] [database file, default agendaVirtual.db]
//            [schema script run on a new database file, default src/Persistence/agendaVirtual.sql]
using System;
using System.IO;
using System.Threading;

int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
string database = args.Length > 1 ? args[1] : "agendaVirtual.db";
string schema = args.Length > 2 ? args[2] : Path.Combine("src", "Persistence", "agendaVirtual.sql");

using var server = new SqlServer.TdsServer(port, database, schema);
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{port}; database {Path.GetFullPath(database)}");
Thread.Sleep(Timeout.Infinite);
