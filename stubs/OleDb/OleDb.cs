// Stand-in for System.Data.OleDb with the Jet Excel provider (Mono's OleDb is not implemented and Jet is a
// Windows component): the classes that CALMEVIAAccesoDatos.EjecutarConsultaArchivoPlano uses, compiled into
// the data layer when not building on Windows. "SELECT cols FROM [Sheet$]" reads that sheet of the .xls file
// at Data Source through ExcelDataReader, its first row being the header (HDR=Yes).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbParameter
    {
    }

    public class OleDbParameterCollection : List<OleDbParameter>
    {
    }

    public class OleDbConnection : IDisposable
    {
        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; private set; }

        /// <summary>The file named by Data Source.</summary>
        internal string DataSource
        {
            get { return Regex.Match(ConnectionString, "Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value; }
        }

        public void Dispose() { }
    }

    public class OleDbCommand
    {
        private readonly OleDbParameterCollection _parameters = new OleDbParameterCollection();

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbParameterCollection Parameters { get { return _parameters; } }
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand _command;

        public OleDbDataAdapter(OleDbCommand command)
        {
            _command = command;
        }

        /// <summary>Fills the table with the selected columns of every row of the sheet; returns the rows added.</summary>
        public int Fill(DataTable table)
        {
            // The command text must be exactly one SELECT of columns from one sheet; WHERE, ORDER
            // BY and other SQL that the Jet provider accepts throw here, and Parameters is never
            // read.
            Match query = Regex.Match(_command.CommandText, @"^\s*SELECT\s+(.+?)\s+FROM\s+\[([^\]]+)\$\]\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!query.Success)
                throw new OleDbException("Only SELECT columns FROM [Sheet$] is supported: " + _command.CommandText);
            string sheet = query.Groups[2].Value;
            string[] wanted = query.Groups[1].Value.Trim() == "*" ? null
                : query.Groups[1].Value.Split(',').Select(c => c.Trim().Trim('[', ']')).ToArray();

            using (FileStream stream = File.Open(_command.Connection.DataSource, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                while (!string.Equals(reader.Name, sheet, StringComparison.OrdinalIgnoreCase))
                    if (!reader.NextResult())
                        throw new OleDbException("The Microsoft Jet database engine could not find the object '" + sheet + "$'.");

                if (!reader.Read()) return 0;
                List<string> header = Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)) ?? "").ToList();
                string[] columns = wanted ?? header.Where(h => h != "").ToArray();
                int[] index = columns.Select(c =>
                {
                    int i = header.FindIndex(h => string.Equals(h.Trim(), c, StringComparison.OrdinalIgnoreCase));
                    if (i < 0) throw new OleDbException("No value given for one or more required parameters: " + c);
                    return i;
                }).ToArray();
                foreach (string column in columns)
                    if (!table.Columns.Contains(column)) table.Columns.Add(column, typeof(object));

                int added = 0;
                while (reader.Read())
                {
                    object[] values = index.Select(i => reader.GetValue(i) ?? DBNull.Value).ToArray();
                    if (values.All(v => v == DBNull.Value || v.ToString() == "")) continue;
                    DataRow row = table.NewRow();
                    for (int c = 0; c < columns.Length; c++) row[columns[c]] = values[c];
                    table.Rows.Add(row);
                    added++;
                }
                return added;
            }
        }
    }

    public class OleDbException : Exception
    {
        public OleDbException(string message) : base(message) { }
    }
}
