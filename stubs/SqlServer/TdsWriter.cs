// Part of the SQL Server stand-in (see Program.cs): the tokens of a TDS response and their packets.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>A column or output value as it travels: its TDS type and the .NET value.</summary>
    public class TdsColumn
    {
        public string Name;
        public byte Type;          // TDS type (INTN, BITN, FLTN, DECIMALN, DATETIMN, NVARCHAR, BIGVARBINARY)
        public int Length;         // INTN, FLTN, DATETIMN length
        public byte Precision = 38, Scale;
    }

    public class TdsWriter
    {
        public const byte INTN = 0x26, BITN = 0x68, FLTN = 0x6D, DECIMALN = 0x6A, DATETIMN = 0x6F, NVARCHAR = 0xE7, BIGVARBINARY = 0xA5;
        public const ushort DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttention = 0x20;
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream _buffer = new MemoryStream();

        public void Byte(byte value) => _buffer.WriteByte(value);
        public void Bytes(byte[] value) => _buffer.Write(value, 0, value.Length);
        public void UShort(int value) { Byte((byte)value); Byte((byte)(value >> 8)); }
        public void Int(int value) => Bytes(BitConverter.GetBytes(value));
        public void Long(long value) => Bytes(BitConverter.GetBytes(value));
        public void BVarChar(string value) { Byte((byte)value.Length); Bytes(Encoding.Unicode.GetBytes(value)); }
        public void UsVarChar(string value) { UShort(value.Length); Bytes(Encoding.Unicode.GetBytes(value)); }

        /// <summary>A token with a two-byte length before its body.</summary>
        public void Token(byte token, Action<TdsWriter> body)
        {
            TdsWriter inner = new TdsWriter();
            body(inner);
            Byte(token);
            UShort((int)inner._buffer.Length);
            inner._buffer.WriteTo(_buffer);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue) => Token(0xE3, w =>
        {
            w.Byte(type);
            w.Byte((byte)newValue.Length); w.Bytes(newValue);
            w.Byte((byte)oldValue.Length); w.Bytes(oldValue);
        });

        public void EnvChange(byte type, string newValue, string oldValue) => Token(0xE3, w =>
        {
            w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue);
        });

        private long _lastDone = -1;

        /// <summary>A DONE token; every one says MORE until Finish clears it on the last.</summary>
        public void Done(byte token, ushort status, long rowCount, int command = 0xC1)
        {
            Byte(token); _lastDone = _buffer.Position; UShort(status | DoneMore); UShort(command); Long(rowCount);
        }

        /// <summary>Ends a token stream: the last DONE is final, or a final DONE when there was none.</summary>
        public void Finish()
        {
            if (_lastDone < 0) Done(0xFD, 0, 0);
            byte[] data = _buffer.GetBuffer();
            data[_lastDone] &= unchecked((byte)~DoneMore);
        }

        public void Error(string message, int number = 50000, byte severity = 16) => Token(0xAA, w =>
        {
            w.Int(number); w.Byte(1); w.Byte(severity);
            w.UsVarChar(message); w.BVarChar("CALMEVIA"); w.BVarChar(""); w.Int(1);
        });

        public void TypeInfo(TdsColumn column)
        {
            Byte(column.Type);
            switch (column.Type)
            {
                case INTN: case FLTN: case DATETIMN: case BITN:
                    Byte((byte)column.Length); break;
                case DECIMALN:
                    // Every decimal is declared and sent with the 17-byte length, a sign byte and
                    // a 16-byte magnitude, whatever its precision; SQL Server picks 5, 9, 13 or 17
                    // bytes from the precision.
                    Byte(17); Byte(column.Precision); Byte(column.Scale); break;
                case NVARCHAR:
                    // Every string and binary column is described as a MAX type and its value is
                    // sent as one PLP chunk; SQL Server keeps the declared length and sends values
                    // up to 8000 bytes with a two-byte length.
                    UShort(0xFFFF); Bytes(Collation); break;
                case BIGVARBINARY:
                    UShort(0xFFFF); break;
            }
        }

        public void ColumnMetadata(IList<TdsColumn> columns)
        {
            Byte(0x81);
            UShort(columns.Count);
            foreach (TdsColumn column in columns)
            {
                // Every column is flagged nullable with updatability unknown, while SQL Server
                // reports each column's real flags.
                Int(0); UShort(0x0009); // user type, flags: nullable, updatable unknown
                TypeInfo(column);
                BVarChar(column.Name);
            }
        }

        public void Row(IList<TdsColumn> columns, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++)
                Value(columns[i], values[i]);
        }

        public void ReturnValue(int ordinal, string name, TdsColumn column, object value)
        {
            Byte(0xAC); UShort(ordinal); BVarChar(name); Byte(0x01); Int(0); UShort(0x0009);
            TypeInfo(column);
            Value(column, value);
        }

        public void Value(TdsColumn column, object value)
        {
            bool isNull = value == null || value is DBNull;
            switch (column.Type)
            {
                case INTN:
                    if (isNull) { Byte(0); break; }
                    Byte((byte)column.Length);
                    long number = Convert.ToInt64(value);
                    if (column.Length == 1) Byte((byte)number);
                    else if (column.Length == 2) UShort((int)number);
                    else if (column.Length == 4) Int((int)number);
                    else Long(number);
                    break;
                case BITN:
                    if (isNull) { Byte(0); break; }
                    Byte(1); Byte((byte)(Convert.ToBoolean(value) ? 1 : 0));
                    break;
                case FLTN:
                    if (isNull) { Byte(0); break; }
                    if (column.Length == 4) { Byte(4); Bytes(BitConverter.GetBytes(Convert.ToSingle(value))); }
                    else { Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); }
                    break;
                case DECIMALN:
                    if (isNull) { Byte(0); break; }
                    decimal dec = Math.Round(Convert.ToDecimal(value), column.Scale);
                    BigInteger scaled = new BigInteger(dec * (decimal)Math.Pow(10, column.Scale));
                    Byte(17); Byte((byte)(scaled.Sign < 0 ? 0 : 1));
                    byte[] magnitude = BigInteger.Abs(scaled).ToByteArray(isUnsigned: true, isBigEndian: false);
                    Bytes(magnitude); Bytes(new byte[16 - magnitude.Length]);
                    break;
                case DATETIMN:
                    if (isNull) { Byte(0); break; }
                    DateTime date = value is DateTimeOffset offset ? offset.LocalDateTime : Convert.ToDateTime(value);
                    Byte(8);
                    Int((date.Date - new DateTime(1900, 1, 1)).Days);
                    Int((int)Math.Round(date.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                    break;
                case NVARCHAR: case BIGVARBINARY:
                    if (isNull) { Long(-1); break; }
                    byte[] data = value is byte[] raw ? raw : Encoding.Unicode.GetBytes(Text(value));
                    Long(data.Length);
                    if (data.Length > 0) { Int(data.Length); Bytes(data); }
                    Int(0);
                    break;
            }
        }

        public static string Text(object value)
        {
            if (value is DateTime date) return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
            if (value is bool flag) return flag ? "1" : "0";
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Sends what was written as packets of the given type and size.</summary>
        public async Task Send(Stream stream, byte type, int packetSize)
        {
            byte[] data = _buffer.ToArray();
            int offset = 0, packetId = 1;
            do
            {
                int length = Math.Min(packetSize - 8, data.Length - offset);
                bool last = offset + length >= data.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = type; packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8); packet[3] = (byte)(length + 8);
                // The SPID and window bytes of the header stay zero here, while SQL Server puts
                // the session's SPID in bytes 4 and 5.
                packet[6] = (byte)packetId++;
                Array.Copy(data, offset, packet, 8, length);
                await stream.WriteAsync(packet);
                offset += length;
            } while (offset < data.Length);
            _buffer.SetLength(0);
            _lastDone = -1;
        }
    }
}
