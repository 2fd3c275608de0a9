// Stand-in for SQL Server (not available on this machine): a TDS (SQL Server wire protocol) listener
// that hands every statement that System.Data.SqlClient sends on to PostgreSQL through Npgsql.
// Each SQL Server database is one PostgreSQL schema; T-SQL is rewritten to PostgreSQL (TSqlRewriter).
// Stored procedures are PostgreSQL functions, called as SELECT * FROM proc(name => value, ...):
//   - OUT/INOUT parameters of the function come back as the procedure's OUTPUT parameters;
//   - a function that returns a plain integer reports it as the rows affected (ExecuteNonQuery);
//   - a function that returns void reports nothing; any other result is a result set.
// Settings: settings.json beside the program, or the environment (SQLSERVER_PORT, SQLSERVER_POSTGRESQL).
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string folder = AppContext.BaseDirectory;
            JsonElement settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "settings.json"))).RootElement;
            string address = settings.GetProperty("Address").GetString();
            int port = int.Parse(Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? settings.GetProperty("Port").GetInt32().ToString());
            string postgreSql = Environment.GetEnvironmentVariable("SQLSERVER_POSTGRESQL") ?? settings.GetProperty("PostgreSql").GetString();
            string schemaFolder = Path.GetFullPath(Path.Combine(folder, "..", "..", "..", settings.GetProperty("SchemaFolder").GetString()));
            if (Environment.GetEnvironmentVariable("SQLSERVER_SCHEMA") != null)
                schemaFolder = Environment.GetEnvironmentVariable("SQLSERVER_SCHEMA");
            Spellings.Load(schemaFolder);

            TcpListener listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            Console.WriteLine($"SQL Server stand-in listening on {address}:{port}, PostgreSQL: {postgreSql}");
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                client.NoDelay = true;
                _ = Task.Run(async () =>
                {
                    try
                    {
                        using (client)
                            await new TdsSession(client.GetStream(), postgreSql).Run();
                    }
                    catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is SocketException)
                    {
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                    }
                });
            }
        }
    }
}
