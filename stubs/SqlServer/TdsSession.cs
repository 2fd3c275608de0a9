// Part of the SQL Server stand-in (see Program.cs): one client connection, from PRELOGIN to its requests.
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public class TdsSession
    {
        private class Parameter
        {
            public string Name;
            public bool Output;
            public TdsColumn Type = new TdsColumn();
            public object Value;
        }

        private readonly Stream _stream;
        private readonly string _postgreSql;
        private NpgsqlConnection _pg;
        private NpgsqlTransaction _transaction;
        private long _transactionId;
        private int _packetSize = 4096;
        private string _database = "master";
        private readonly TdsWriter _out = new TdsWriter();

        public TdsSession(Stream stream, string postgreSql)
        {
            _stream = stream;
            _postgreSql = postgreSql;
        }

        private async Task<(byte type, byte status, byte[] data)> Read()
        {
            MemoryStream data = new MemoryStream();
            byte[] header = new byte[8];
            byte type = 0, status = 0, first = 0;
            bool start = true;
            do
            {
                await _stream.ReadExactlyAsync(header);
                type = header[0]; status = header[1];
                if (start) { first = status; start = false; }
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                await _stream.ReadExactlyAsync(body);
                data.Write(body);
            } while ((status & 1) == 0);
            return (type, first, data.ToArray());
        }

        public async Task Run()
        {
            try
            {
                while (true)
                {
                    var (type, status, data) = await Read();
                    if ((status & 0x18) != 0) await Reset();
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: await Login(data); break;
                        case 0x01: await Batch(data); break;
                        case 0x03: await Rpc(data); break;
                        case 0x0E: await TransactionRequest(data); break;
                        // Requests are handled one after another, so by the time an attention
                        // arrives the earlier request has already finished. Nothing is cancelled;
                        // the attention is only acknowledged. SQL Server stops the running
                        // request.
                        case 0x06: _out.Done(0xFD, TdsWriter.DoneAttention, 0); break;
                        default: _out.Error("Unsupported TDS request " + type); _out.Done(0xFD, TdsWriter.DoneError, 0); break;
                    }
                    if (type != 0x12) _out.Finish();
                    await _out.Send(_stream, 0x04, _packetSize);
                }
            }
            finally
            {
                if (_pg != null) await _pg.DisposeAsync();
            }
        }

        /// <summary>
        /// SQL Server's connection reset also restores session settings and drops temporary
        /// objects. This one only rolls back an open transaction and reopens a closed connection;
        /// the PostgreSQL session and its settings are kept.
        /// </summary>
        private async Task Reset()
        {
            if (_transaction != null) { await _transaction.RollbackAsync(); _transaction = null; }
            if (_pg.FullState != System.Data.ConnectionState.Open) await Connect();
            _out.EnvChange(18, new byte[0], new byte[0]);
        }

        private void PreLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                _out.Byte((byte)i); _out.Byte((byte)(offset >> 8)); _out.Byte((byte)offset);
                _out.Byte((byte)(options[i].Length >> 8)); _out.Byte((byte)options[i].Length);
                offset += options[i].Length;
            }
            _out.Byte(0xFF);
            foreach (byte[] option in options) _out.Bytes(option);
        }

        private static string LoginString(byte[] data, int at) =>
            Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, at), BitConverter.ToUInt16(data, at + 2) * 2);

        private async Task Login(byte[] data)
        {
            // The user name and password in the login record are never read. Any login succeeds
            // once PostgreSQL can be reached, whereas SQL Server checks them.
            _packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(data, 8)));
            string database = LoginString(data, 68);
            if (database.Length > 0) _database = database;
            bool extension = (data[27] & 0x10) != 0;
            try
            {
                await Connect();
            }
            catch (Exception ex)
            {
                _out.Error("Login failed: " + ex.Message, 18456, 14);
                _out.Done(0xFD, TdsWriter.DoneError, 0);
                return;
            }
            _out.Token(0xAD, w =>
            {
                w.Byte(1); w.Bytes(new byte[] { 0x74, 0, 0, 4 });
                w.BVarChar("Microsoft SQL Server"); w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            });
            _out.EnvChange(1, _database, "master");
            _out.EnvChange(7, TdsWriter.Collation, new byte[0]);
            _out.EnvChange(4, _packetSize.ToString(), "4096");
            if (extension) { _out.Byte(0xAE); _out.Byte(0xFF); }
            _out.Done(0xFD, 0, 0);
        }

        /// <summary>Opens the PostgreSQL connection of this session, its search path on the login's database.</summary>
        private async Task Connect()
        {
            if (_pg != null) await _pg.DisposeAsync();
            _pg = new NpgsqlConnection(_postgreSql);
            await _pg.OpenAsync();
            using NpgsqlCommand command = new NpgsqlCommand($"SET search_path TO \"{_database.ToLowerInvariant()}\", public", _pg);
            await command.ExecuteNonQueryAsync();
        }

        private static int SkipHeaders(byte[] data) => BitConverter.ToInt32(data, 0);

        private async Task Batch(byte[] data)
        {
            int start = SkipHeaders(data);
            string sql = Encoding.Unicode.GetString(data, start, data.Length - start);
            await Execute(sql, new List<Parameter>(), 0xFD);
        }

        private async Task TransactionRequest(byte[] data)
        {
            int at = SkipHeaders(data);
            int request = BitConverter.ToUInt16(data, at);
            byte[] descriptor = BitConverter.GetBytes(_transactionId);
            try
            {
                // Only begin (5), commit (7) and rollback (8) have any effect. Any other
                // transaction request type still gets a plain DONE and changes nothing.
                if (request == 5)
                {
                    _transaction = await _pg.BeginTransactionAsync();
                    descriptor = BitConverter.GetBytes(++_transactionId);
                    _out.EnvChange(8, descriptor, new byte[0]);
                }
                else if (request == 7 || request == 8)
                {
                    if (_transaction != null)
                    {
                        if (request == 7) await _transaction.CommitAsync(); else await _transaction.RollbackAsync();
                        _transaction = null;
                    }
                    _out.EnvChange((byte)(request == 7 ? 9 : 10), new byte[0], descriptor);
                }
                _out.Done(0xFD, 0, 0);
            }
            catch (Exception ex)
            {
                _out.Error(ex.Message);
                _out.Done(0xFD, TdsWriter.DoneError, 0);
            }
        }

        private async Task Rpc(byte[] data)
        {
            int at = SkipHeaders(data);
            int length = BitConverter.ToUInt16(data, at); at += 2;
            string name;
            if (length == 0xFFFF)
            {
                int id = BitConverter.ToUInt16(data, at); at += 2;
                // Of the numbered system procedures, only 10 gets its name. Any other id becomes a
                // call to a function named "sp_" plus the number, where SQL Server runs its own
                // procedure.
                name = id == 10 ? "sp_executesql" : "sp_" + id;
            }
            else
            {
                name = Encoding.Unicode.GetString(data, at, length * 2); at += length * 2;
            }
            at += 2; // option flags
            List<Parameter> parameters = new List<Parameter>();
            while (at < data.Length && data[at] != 0x80 && data[at] != 0xFF)
                parameters.Add(ReadParameter(data, ref at));

            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string sql = Convert.ToString(parameters[0].Value);
                // The second parameter, the declaration string, is skipped, so declared types play
                // no part. Each value goes to PostgreSQL as text, and PostgreSQL infers its type.
                await Execute(sql, parameters.Skip(2).ToList(), 0xFF);
            }
            else
            {
                await Procedure(name, parameters);
            }
            // The return status is always 0, whatever the function did. SQL Server sends the
            // procedure's RETURN value here.
            _out.Byte(0x79); _out.Int(0);
            for (int i = 0; i < parameters.Count; i++)
                if (parameters[i].Output)
                    _out.ReturnValue(i, parameters[i].Name, parameters[i].Type, parameters[i].Value);
            _out.Done(0xFE, 0, 0);
        }

        private static object ReadValue(byte[] data, ref int at, TdsColumn type, int length)
        {
            if (length < 0) return null;
            byte[] bytes = new byte[length];
            Array.Copy(data, at, bytes, 0, length);
            at += length;
            switch (type.Type)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                    return length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes) : length == 4 ? BitConverter.ToInt32(bytes) : (object)BitConverter.ToInt64(bytes);
                case 0x32: case 0x68:
                    return bytes[0] != 0;
                case 0x3B: case 0x3E: case 0x6D:
                    return length == 4 ? BitConverter.ToSingle(bytes) : BitConverter.ToDouble(bytes);
                case 0x3C: case 0x7A: case 0x6E:
                    return length == 4 ? BitConverter.ToInt32(bytes) / 10000m
                        : ((long)BitConverter.ToInt32(bytes, 0) << 32 | BitConverter.ToUInt32(bytes, 4)) / 10000m;
                case 0x3D: case 0x3A: case 0x6F:
                    if (length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(bytes, 0)).AddMinutes(BitConverter.ToUInt16(bytes, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(bytes, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                case 0x6A: case 0x6C:
                    System.Numerics.BigInteger magnitude = new System.Numerics.BigInteger(bytes.AsSpan(1), isUnsigned: true);
                    decimal number = (decimal)magnitude / (decimal)Math.Pow(10, type.Scale);
                    return bytes[0] == 0 ? -number : number;
                case 0x24:
                    return new Guid(bytes);
                case 0x28:
                    return new DateTime(1, 1, 1).AddDays(bytes[0] | bytes[1] << 8 | bytes[2] << 16);
                case 0x2A:
                    long time = 0;
                    for (int k = length - 4; k >= 0; k--) time = time << 8 | bytes[k];
                    int days = bytes[length - 3] | bytes[length - 2] << 8 | bytes[length - 1] << 16;
                    return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - type.Scale));
                case 0xE7: case 0xEF: case 0x63:
                    return Encoding.Unicode.GetString(bytes);
                case 0xA7: case 0xAF: case 0x23:
                    return Encoding.Latin1.GetString(bytes);
                default:
                    return bytes;
            }
        }

        private static Parameter ReadParameter(byte[] data, ref int at)
        {
            Parameter p = new Parameter();
            int nameLength = data[at++];
            p.Name = Encoding.Unicode.GetString(data, at, nameLength * 2); at += nameLength * 2;
            p.Output = (data[at++] & 1) != 0;
            byte type = data[at++];
            p.Type.Type = type;
            int length;
            switch (type)
            {
                case 0x1F: length = 0; break;
                case 0x30: case 0x32: length = 1; break;
                case 0x34: length = 2; break;
                case 0x38: case 0x3B: case 0x3A: case 0x7A: length = 4; break;
                case 0x7F: case 0x3E: case 0x3D: case 0x3C: length = 8; break;
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    p.Type.Length = data[at++]; length = data[at++]; if (length == 0) length = -1; break;
                case 0x6A: case 0x6C:
                    at++; p.Type.Precision = data[at++]; p.Type.Scale = data[at++]; length = data[at++]; if (length == 0) length = -1; break;
                case 0x28:
                    length = data[at++]; if (length == 0) length = -1; break;
                case 0x29: case 0x2A: case 0x2B:
                    p.Type.Scale = data[at++]; length = data[at++]; if (length == 0) length = -1; break;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    int max = BitConverter.ToUInt16(data, at); at += 2;
                    if (type != 0xA5 && type != 0xAD) at += 5;
                    if (max == 0xFFFF)
                    {
                        long total = BitConverter.ToInt64(data, at); at += 8;
                        if (total == -1) { length = -1; break; }
                        MemoryStream plp = new MemoryStream();
                        for (int chunk = BitConverter.ToInt32(data, at); chunk != 0; chunk = BitConverter.ToInt32(data, at))
                        {
                            plp.Write(data, at + 4, chunk); at += 4 + chunk;
                        }
                        at += 4;
                        byte[] bytes = plp.ToArray();
                        int zero = 0;
                        p.Value = ReadValue(bytes, ref zero, p.Type, bytes.Length);
                        return Finish(p);
                    }
                    length = BitConverter.ToUInt16(data, at); at += 2;
                    if (length == 0xFFFF) length = -1;
                    break;
                case 0x23: case 0x63: case 0x22:
                    at += 4; if (type != 0x22) at += 5;
                    length = BitConverter.ToInt32(data, at); at += 4;
                    break;
                default:
                    throw new NotSupportedException("Unsupported parameter type 0x" + type.ToString("X2"));
            }
            p.Value = ReadValue(data, ref at, p.Type, length);
            return Finish(p);
        }

        /// <summary>How an OUTPUT parameter travels back: the type it was sent with.</summary>
        private static Parameter Finish(Parameter p)
        {
            TdsColumn t = p.Type;
            switch (t.Type)
            {
                case 0x30: t.Type = TdsWriter.INTN; t.Length = 1; break;
                case 0x34: t.Type = TdsWriter.INTN; t.Length = 2; break;
                case 0x38: t.Type = TdsWriter.INTN; t.Length = 4; break;
                case 0x7F: t.Type = TdsWriter.INTN; t.Length = 8; break;
                case 0x32: t.Type = TdsWriter.BITN; t.Length = 1; break;
                case 0x3B: case 0x3E: t.Type = TdsWriter.FLTN; t.Length = 8; break;
                case 0x3D: case 0x3A: case 0x28: case 0x2A: case 0x2B: t.Type = TdsWriter.DATETIMN; t.Length = 8; break;
                case 0x6C: t.Type = TdsWriter.DECIMALN; break;
                case 0x26: case 0x68: case 0x6D: case 0x6A: break;
                case 0x6F: t.Length = 8; break;
                case 0x3C: case 0x7A: case 0x6E: t.Type = TdsWriter.DECIMALN; t.Precision = 19; t.Scale = 4; break;
                case 0xA5: case 0xAD: case 0x22: t.Type = TdsWriter.BIGVARBINARY; break;
                default: t.Type = TdsWriter.NVARCHAR; break;
            }
            p.Name = p.Name.StartsWith("@") ? p.Name : "@" + p.Name;
            return p;
        }

        /// <summary>A parameter's value as PostgreSQL text, its type left for PostgreSQL to infer.</summary>
        private static NpgsqlParameter PgParameter(object value)
        {
            object text = value == null ? DBNull.Value
                : value is byte[] bytes ? "\\x" + Convert.ToHexString(bytes)
                : value is decimal || value is double || value is float ? Convert.ToString(value, CultureInfo.InvariantCulture)
                : TdsWriter.Text(value);
            return new NpgsqlParameter { Value = text, NpgsqlDbType = NpgsqlDbType.Unknown };
        }

        private async Task Execute(string sql, List<Parameter> parameters, byte doneToken)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (Parameter p in parameters) values[p.Name.TrimStart('@').Trim().ToLowerInvariant()] = p.Value;
            List<Statement> statements;
            try
            {
                statements = TSqlRewriter.Rewrite(sql, name => values.TryGetValue(name.TrimStart('@').ToLowerInvariant(), out object v) && v is string);
            }
            catch (Exception ex)
            {
                _out.Error("Incorrect syntax: " + ex.Message, 102, 15);
                _out.Done(doneToken, TdsWriter.DoneError, 0);
                return;
            }
            foreach (Statement statement in statements)
            {
                if (!await Run(statement, values, doneToken, null)) return;
            }
        }

        /// <summary>Runs one statement and writes its result; false when it failed.</summary>
        private async Task<bool> Run(Statement statement, Dictionary<string, object> values, byte doneToken, Func<NpgsqlDataReader, Task<bool>> special)
        {
            try
            {
                using NpgsqlCommand command = new NpgsqlCommand(statement.Sql, _pg, _transaction);
                command.CommandTimeout = 0;
                foreach (string name in statement.Parameters)
                    command.Parameters.Add(PgParameter(values.TryGetValue(name, out object v) ? v : null));
                using NpgsqlDataReader reader = await command.ExecuteReaderAsync();
                do
                {
                    if (reader.FieldCount == 0)
                    {
                        await reader.ReadAsync();
                        continue;
                    }
                    if (special != null && await special(reader)) continue;
                    await WriteResult(reader, statement.Spellings, doneToken);
                } while (await reader.NextResultAsync());
                if (reader.FieldCount == 0 || reader.RecordsAffected >= 0 && !statement.Sql.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
                    _out.Done(doneToken, (ushort)(reader.RecordsAffected >= 0 ? TdsWriter.DoneCount : 0), Math.Max(0, reader.RecordsAffected), 0xC5);
                return true;
            }
            catch (Exception ex) when (ex is NpgsqlException || ex is InvalidOperationException || ex is FormatException || ex is InvalidCastException)
            {
                Console.Error.WriteLine($"{ex.Message}\n  in: {statement.Sql}");
                _out.Error(ex is PostgresException pg ? pg.MessageText : ex.Message);
                _out.Done(doneToken, TdsWriter.DoneError, 0);
                return false;
            }
        }

        private static TdsColumn ColumnType(string pgType, List<object[]> rows, int index)
        {
            TdsColumn c = new TdsColumn();
            switch (pgType)
            {
                case "smallint": c.Type = TdsWriter.INTN; c.Length = 2; break;
                case "integer": c.Type = TdsWriter.INTN; c.Length = 4; break;
                case "bigint": c.Type = TdsWriter.INTN; c.Length = 8; break;
                case "boolean": c.Type = TdsWriter.BITN; c.Length = 1; break;
                case "real": c.Type = TdsWriter.FLTN; c.Length = 4; break;
                case "double precision": c.Type = TdsWriter.FLTN; c.Length = 8; break;
                case "bytea": c.Type = TdsWriter.BIGVARBINARY; break;
                // Any PostgreSQL type not matched above and not numeric, timestamp or date goes
                // out as NVARCHAR text, uuid and time among them. SQL Server would send its own
                // type for these.
                default:
                    if (pgType.StartsWith("numeric"))
                    {
                        c.Type = TdsWriter.DECIMALN;
                        // The scale comes from the values in this result, capped at 10, rather
                        // than from the column's declared scale. For example, values 1.5 and 2.125
                        // give scale 3, and an empty result gives 0.
                        c.Scale = (byte)Math.Min(10, rows.Select(r => r[index] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max());
                    }
                    else if (pgType.StartsWith("timestamp") || pgType == "date") { c.Type = TdsWriter.DATETIMN; c.Length = 8; }
                    else c.Type = TdsWriter.NVARCHAR;
                    break;
            }
            return c;
        }

        private async Task WriteResult(NpgsqlDataReader reader, Dictionary<string, string> spellings, byte doneToken)
        {
            List<object[]> rows = new List<object[]>();
            while (await reader.ReadAsync())
            {
                object[] row = new object[reader.FieldCount];
                for (int i = 0; i < row.Length; i++)
                    row[i] = reader.IsDBNull(i) ? null : reader.GetDataTypeName(i) == "void" ? null
                        : reader.GetFieldType(i) == typeof(DateTime) || reader.GetFieldType(i) == typeof(decimal) || reader.GetFieldType(i).IsPrimitive || reader.GetFieldType(i) == typeof(byte[])
                        ? reader.GetValue(i) : reader.GetProviderSpecificValue(i)?.ToString() ?? reader.GetValue(i).ToString();
                rows.Add(row);
            }
            List<TdsColumn> columns = new List<TdsColumn>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                TdsColumn column = ColumnType(reader.GetDataTypeName(i), rows, i);
                string name = reader.GetName(i);
                string key = name.ToLowerInvariant();
                column.Name = name == "?column?" ? "" : spellings.TryGetValue(key, out string s) ? s : Spellings.Schema.TryGetValue(key, out s) ? s : name;
                columns.Add(column);
            }
            _out.ColumnMetadata(columns);
            foreach (object[] row in rows) _out.Row(columns, row);
            _out.Done(doneToken, TdsWriter.DoneCount, rows.Count, 0xC1);
        }

        /// <summary>A stored procedure: SELECT * FROM proc(name => value, ...), see Program.cs for its results.</summary>
        private async Task Procedure(string name, List<Parameter> parameters)
        {
            string[] parts = name.Replace("[", "").Replace("]", "").Split('.');
            string function = (parts.Length >= 3 && parts[^3].Length > 0 ? parts[^3].ToLowerInvariant() + "." : "") + parts[^1];
            Statement statement = new Statement();
            Dictionary<string, object> values = new Dictionary<string, object>();
            List<string> arguments = new List<string>();
            foreach (Parameter p in parameters)
            {
                string bare = p.Name.TrimStart('@').Trim().ToLowerInvariant();
                values[bare] = p.Value;
                statement.Parameters.Add(bare);
                arguments.Add($"{bare} => ${statement.Parameters.Count}");
            }
            statement.Sql = $"SELECT * FROM {function}({string.Join(", ", arguments)})";
            string procedure = parts[^1].ToLowerInvariant();
            await Run(statement, values, 0xFF, async reader =>
            {
                if (parameters.Any(p => p.Output))
                {
                    if (await reader.ReadAsync())
                        foreach (Parameter p in parameters.Where(p => p.Output))
                            for (int i = 0; i < reader.FieldCount; i++)
                                if (reader.GetName(i) == p.Name.TrimStart('@').ToLowerInvariant() || reader.FieldCount == 1 && reader.GetName(i) == procedure)
                                    p.Value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    while (await reader.ReadAsync()) { }
                    return true;
                }
                if (reader.FieldCount == 1 && reader.GetName(0) == procedure)
                {
                    string type = reader.GetDataTypeName(0);
                    if (type == "void") { while (await reader.ReadAsync()) { } return true; }
                    if (type == "integer" || type == "bigint")
                    {
                        long count = await reader.ReadAsync() && !reader.IsDBNull(0) ? Convert.ToInt64(reader.GetValue(0)) : 0;
                        _out.Done(0xFF, TdsWriter.DoneCount, count, 0xC5);
                        return true;
                    }
                }
                return false;
            });
        }
    }
}
