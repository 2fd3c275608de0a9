// Part of the SQL Server stand-in (see Program.cs): rewrites T-SQL into PostgreSQL, rule by rule, on tokens.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public class Statement
    {
        public string Sql;
        public List<string> Parameters = new List<string>();   // parameter names (lower case, no @) of $1, $2, ...
        public Dictionary<string, string> Spellings = new Dictionary<string, string>();
    }

    /// <summary>Spellings of the identifiers in db/, so that result columns come back as the schema spells them.</summary>
    public static class Spellings
    {
        public static readonly Dictionary<string, string> Schema = new Dictionary<string, string>();

        public static void Load(string folder)
        {
            if (!Directory.Exists(folder)) return;
            foreach (string file in Directory.GetFiles(folder, "*.sql").OrderBy(f => f))
                foreach (Match m in Regex.Matches(File.ReadAllText(file), "[A-Za-z_][A-Za-z0-9_]*"))
                    Schema.TryAdd(m.Value.ToLowerInvariant(), m.Value);
        }
    }

    /// <summary>
    /// Only the T-SQL forms recognized below are changed, and every other token is passed to
    /// PostgreSQL exactly as written, so SQL Server syntax that has no rule here reaches PostgreSQL
    /// unchanged.
    /// </summary>
    public static class TSqlRewriter
    {
        private enum Kind { Space, Word, Variable, String, Number, Symbol }

        private class Token
        {
            public Kind Kind;
            public string Text;
            public Token(Kind kind, string text) { Kind = kind; Text = text; }
            public bool Is(string word) => Kind == Kind.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
            public bool IsSymbol(string symbol) => Kind == Kind.Symbol && Text == symbol;
        }

        private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["datetime"] = "timestamp", ["smalldatetime"] = "timestamp", ["nvarchar"] = "varchar", ["nchar"] = "char",
            ["money"] = "numeric", ["bit"] = "boolean", ["tinyint"] = "smallint", ["float"] = "double precision"
        };

        private static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Token(Kind.Space, " "));
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    tokens.Add(new Token(Kind.Space, " "));
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    tokens.Add(new Token(Kind.Space, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''))
                {
                    if (c != '\'') { i++; start = i; }
                    i++;
                    while (i < sql.Length && !(sql[i] == '\'' && (i + 1 >= sql.Length || sql[i + 1] != '\''))) i += sql[i] == '\'' ? 2 : 1;
                    i++;
                    tokens.Add(new Token(Kind.String, sql.Substring(start, Math.Min(i, sql.Length) - start)));
                }
                else if (c == '[')
                {
                    int end = sql.IndexOf(']', i);
                    while (end >= 0 && end + 1 < sql.Length && sql[end + 1] == ']') end = sql.IndexOf(']', end + 2);
                    if (end < 0) end = sql.Length - 1;
                    string name = sql.Substring(i + 1, end - i - 1).Replace("]]", "]");
                    i = end + 1;
                    tokens.Add(Regex.IsMatch(name, @"^[\p{L}_][\p{L}\p{N}_]*$") ? new Token(Kind.Word, name) : new Token(Kind.Word, "\"" + name.Replace("\"", "\"\"") + "\""));
                }
                else if (c == '"')
                {
                    int end = sql.IndexOf('"', i + 1);
                    i = end < 0 ? sql.Length : end + 1;
                    tokens.Add(new Token(Kind.Word, sql.Substring(start, i - start)));
                }
                else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
                {
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(c == '@' ? Kind.Variable : Kind.Word, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < sql.Length && char.IsDigit(sql[i + 1])))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    tokens.Add(new Token(Kind.Number, sql.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                    bool pair = two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "=>" || two == "::";
                    i += pair ? 2 : 1;
                    tokens.Add(new Token(Kind.Symbol, sql.Substring(start, i - start)));
                }
            }
            return tokens;
        }

        /// <summary>Index of the next token that is not white space, or -1.</summary>
        private static int Next(List<Token> t, int i)
        {
            for (i++; i < t.Count; i++) if (t[i].Kind != Kind.Space) return i;
            return -1;
        }

        private static int Previous(List<Token> t, int i)
        {
            for (i--; i >= 0; i--) if (t[i].Kind != Kind.Space) return i;
            return -1;
        }

        /// <summary>Index of the parenthesis that closes the one at i.</summary>
        private static int Closing(List<Token> t, int i)
        {
            int depth = 0;
            for (; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                else if (t[i].IsSymbol(")") && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        /// <summary>End (exclusive) of the expression that starts at i: the next comma, FROM or closing parenthesis at its depth.</summary>
        private static int ExpressionEnd(List<Token> t, int i, params string[] stopWords)
        {
            int depth = 0;
            for (; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                else if (t[i].IsSymbol(")")) { if (depth-- == 0) return i; }
                else if (depth == 0 && (t[i].IsSymbol(",") || t[i].IsSymbol(";") || stopWords.Any(t[i].Is))) return i;
            }
            return t.Count;
        }

        private static string Join(List<Token> t, int from, int to) => string.Concat(t.Skip(from).Take(to - from).Select(x => x.Text)).Trim();

        public static List<Statement> Rewrite(string sql, Func<string, bool> isStringParameter)
        {
            List<Token> all = Tokenize(sql);
            List<Statement> statements = new List<Statement>();
            List<Token> current = new List<Token>();
            int depth = 0;
            foreach (Token token in all.Append(new Token(Kind.Symbol, ";")))
            {
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")")) depth--;
                // Statements are split only at a semicolon outside parentheses. SQL Server also
                // accepts statements with no semicolon between them, but here a batch such as
                // "SELECT 1 SELECT 2" stays a single statement.
                if (token.IsSymbol(";") && depth <= 0)
                {
                    if (current.Any(x => x.Kind != Kind.Space)) statements.Add(RewriteStatement(current, isStringParameter));
                    current = new List<Token>();
                    depth = 0;
                }
                else current.Add(token);
            }
            return statements;
        }

        private static Statement RewriteStatement(List<Token> t, Func<string, bool> isStringParameter)
        {
            Statement statement = new Statement();
            foreach (Token token in t.Where(x => x.Kind == Kind.Word && !x.Text.StartsWith("\"")))
                statement.Spellings.TryAdd(token.Text.ToLowerInvariant(), token.Text);

            Names(t);
            Exec(t);
            DeleteJoin(t);
            // LIKE always becomes ILIKE here, so pattern matching is case-insensitive for every
            // column. SQL Server's LIKE follows the collation of the column instead.
            for (int i = 0; i < t.Count; i++)
            {
                Token token = t[i];
                int next = Next(t, i);
                if (token.Is("WITH") && next >= 0 && t[next].IsSymbol("(") && Next(t, next) >= 0 && t[Next(t, next)].Is("NOLOCK"))
                {
                    t.RemoveRange(i, Closing(t, next) - i + 1); i--;
                }
                else if (token.IsSymbol("(") && next >= 0 && t[next].Is("NOLOCK"))
                {
                    t.RemoveRange(i, Closing(t, i) - i + 1); i--;
                }
                else if (token.Is("getdate") && next >= 0 && t[next].IsSymbol("("))
                {
                    t.RemoveRange(i, Closing(t, next) - i + 1);
                    t.Insert(i, new Token(Kind.Word, "LOCALTIMESTAMP"));
                }
                else if (token.Is("DELETE") && next >= 0 && !t[next].Is("FROM")) t.Insert(i + 1, new Token(Kind.Word, " FROM"));
                else if (token.Is("ISNULL")) token.Text = "COALESCE";
                else if (token.Is("LEN")) token.Text = "length";
                else if (token.Is("LIKE")) token.Text = "ILIKE";
                else if (token.Is("CONVERT") && next >= 0 && t[next].IsSymbol("(")) Convert(t, i, next);
                else if (token.Is("CAST") && next >= 0 && t[next].IsSymbol("(")) CastType(t, next);
                else if (token.Is("TOP") && Previous(t, i) >= 0 && (t[Previous(t, i)].Is("SELECT") || t[Previous(t, i)].Is("DISTINCT"))) Top(t, i);
                else if (token.Kind == Kind.String && next >= 0 && t[next].IsSymbol("=") && Previous(t, i) >= 0
                         && (t[Previous(t, i)].Is("SELECT") || t[Previous(t, i)].IsSymbol(",")) && InSelectList(t, i))
                {
                    int end = ExpressionEnd(t, next + 1, "FROM", "INTO", "WHERE");
                    List<Token> expression = t.GetRange(next + 1, end - next - 1);
                    string alias = "\"" + token.Text.Trim('\'') + "\"";
                    statement.Spellings.TryAdd(token.Text.Trim('\'').ToLowerInvariant(), token.Text.Trim('\''));
                    t.RemoveRange(i, end - i);
                    t.InsertRange(i, expression.Concat(new[] { new Token(Kind.Space, " "), new Token(Kind.Word, "AS"), new Token(Kind.Space, " "), new Token(Kind.Word, alias), new Token(Kind.Space, " ") }));
                }
            }
            // '+' beside a string becomes '||'
            for (int i = 0; i < t.Count; i++)
            {
                // '+' becomes '||' only next to a string literal or a parameter whose value is a
                // string. Two string columns joined by '+' keep '+': SQL Server concatenates them,
                // but PostgreSQL does not.
                if (!t[i].IsSymbol("+")) continue;
                int before = Previous(t, i), after = Next(t, i);
                bool text(int k) => k >= 0 && (t[k].Kind == Kind.String || (t[k].Kind == Kind.Variable && isStringParameter(t[k].Text)));
                if (text(before) || text(after)) t[i].Text = "||";
            }
            // variables become positional parameters
            // every occurrence is a parameter of its own, so that each infers its own type
            StringBuilder sql = new StringBuilder();
            foreach (Token token in t)
            {
                if (token.Kind == Kind.Variable && !token.Text.StartsWith("@@"))
                {
                    statement.Parameters.Add(token.Text.Substring(1).ToLowerInvariant());
                    sql.Append('$').Append(statement.Parameters.Count);
                }
                else sql.Append(token.Text);
            }
            statement.Sql = sql.ToString().Trim();
            return statement;
        }

        private static bool InSelectList(List<Token> t, int i)
        {
            int depth = 0;
            for (int k = i - 1; k >= 0; k--)
            {
                if (t[k].IsSymbol(")")) depth++;
                else if (t[k].IsSymbol("(")) { if (depth-- == 0) return false; }
                else if (depth == 0 && t[k].Is("SELECT")) return true;
                else if (depth == 0 && (t[k].Is("FROM") || t[k].Is("WHERE") || t[k].Is("SET"))) return false;
            }
            return false;
        }

        /// <summary>Db.dbo.Table, Db..Table -> db.Table (a schema); dbo.Table -> Table.</summary>
        private static void Names(List<Token> t)
        {
            for (int i = 0; i + 2 < t.Count; i++)
            {
                if (t[i].Kind != Kind.Word || !t[i + 1].IsSymbol(".")) continue;
                if (t[i].Is("dbo") && (i == 0 || !t[i - 1].IsSymbol(".")))
                {
                    t.RemoveRange(i, 2); i--;
                }
                else if (t[i + 2].IsSymbol(".") && i + 3 < t.Count && t[i + 3].Kind == Kind.Word)
                {
                    t[i].Text = t[i].Text.ToLowerInvariant();
                    t.RemoveAt(i + 2);
                }
                else if (t[i + 2].Is("dbo") && i + 4 < t.Count && t[i + 3].IsSymbol(".") && t[i + 4].Kind == Kind.Word)
                {
                    t[i].Text = t[i].Text.ToLowerInvariant();
                    t.RemoveRange(i + 2, 2);
                }
            }
        }

        /// <summary>DELETE FROM T FROM joins WHERE c -> DELETE FROM T WHERE ctid IN (SELECT T.ctid FROM joins WHERE c)</summary>
        private static void DeleteJoin(List<Token> t)
        {
            int delete = Next(t, -1);
            if (delete < 0 || !t[delete].Is("DELETE")) return;
            int from = Next(t, delete);
            if (from < 0 || !t[from].Is("FROM")) return;
            int target = Next(t, from), second = Next(t, target);
            if (second < 0 || !t[second].Is("FROM")) return;
            string table = t[target].Text;
            List<Token> rest = t.GetRange(second, t.Count - second);
            t.RemoveRange(second, t.Count - second);
            t.Add(new Token(Kind.Word, " WHERE ctid IN (SELECT " + table + ".ctid "));
            t.AddRange(rest);
            t.Add(new Token(Kind.Symbol, ")"));
        }

        /// <summary>EXEC proc @a = x, y -> SELECT * FROM proc(a => x, y)</summary>
        private static void Exec(List<Token> t)
        {
            // OUTPUT and OUT markers are dropped, so an output argument is passed only as input.
            // Unlike SQL Server's EXEC, nothing is written back into the variable.
            int first = Next(t, -1);
            if (first < 0 || !(t[first].Is("EXEC") || t[first].Is("EXECUTE"))) return;
            int name = Next(t, first), end = name;
            while (Next(t, end) >= 0 && t[Next(t, end)].IsSymbol(".")) end = Next(t, Next(t, end));
            List<Token> result = new List<Token> { new Token(Kind.Word, "SELECT * FROM " + Join(t, name, end + 1) + "(") };
            int i = Next(t, end);
            while (i >= 0)
            {
                if (t[i].Kind == Kind.Variable && Next(t, i) >= 0 && t[Next(t, i)].IsSymbol("="))
                {
                    result.Add(new Token(Kind.Word, t[i].Text.Substring(1).ToLowerInvariant() + " => "));
                    i = Next(t, Next(t, i));
                }
                int stop = ExpressionEnd(t, i);
                result.AddRange(t.GetRange(i, stop - i).Where(x => !x.Is("OUTPUT") && !x.Is("OUT")));
                i = stop < t.Count ? Next(t, stop) : -1;
                if (i >= 0) result.Add(new Token(Kind.Symbol, ", "));
            }
            result.Add(new Token(Kind.Symbol, ")"));
            t.Clear();
            t.AddRange(result);
        }

        /// <summary>CONVERT(varchar(10), x, 101) -> to_char(x, 'MM/DD/YYYY'); CONVERT(type, x[, style]) -> CAST(x AS type).</summary>
        private static void Convert(List<Token> t, int i, int open)
        {
            int close = Closing(t, open);
            int typeEnd = ExpressionEnd(t, open + 1);
            int valueEnd = ExpressionEnd(t, typeEnd + 1);
            string type = Join(t, open + 1, typeEnd);
            string value = Join(t, typeEnd + 1, valueEnd);
            string style = valueEnd < close ? Join(t, valueEnd + 1, close) : "";
            string typeName = Regex.Match(type, "^[A-Za-z]+").Value;
            string mapped = Types.TryGetValue(typeName, out string pg) ? pg + type.Substring(typeName.Length) : type;
            // Only styles 101 and 103 with a char target become formatted text. Any other style is
            // dropped and the value is simply cast, whereas SQL Server formats by the style.
            string text = style == "101" && typeName.ToLowerInvariant().Contains("char") ? $"to_char({value}, 'MM/DD/YYYY')"
                : style == "103" && typeName.ToLowerInvariant().Contains("char") ? $"to_char({value}, 'DD/MM/YYYY')"
                : $"CAST({value} AS {mapped})";
            t.RemoveRange(i, close - i + 1);
            t.InsertRange(i, Tokenize(text));
        }

        /// <summary>CAST(x AS datetime) -> CAST(x AS timestamp)</summary>
        private static void CastType(List<Token> t, int open)
        {
            int close = Closing(t, open);
            for (int k = open; k < close; k++)
                if (t[k].Is("AS") && Next(t, k) > 0 && Types.TryGetValue(t[Next(t, k)].Text, out string pg))
                    t[Next(t, k)].Text = pg;
        }

        /// <summary>SELECT TOP n ... -> SELECT ... LIMIT n, at the end of that SELECT.</summary>
        private static void Top(List<Token> t, int i)
        {
            // Only a plain count or a parenthesized expression becomes the LIMIT. Words after the
            // count, such as PERCENT or WITH TIES, stay in the statement text.
            int count = Next(t, i), countEnd = count;
            string limit = t[count].Text;
            if (t[count].IsSymbol("(")) { countEnd = Closing(t, count); limit = Join(t, count, countEnd + 1); }
            int depth = 0, end = t.Count;
            for (int k = countEnd + 1; k < t.Count; k++)
            {
                if (t[k].IsSymbol("(")) depth++;
                else if (t[k].IsSymbol(")") && depth-- == 0) { end = k; break; }
            }
            t.Insert(end, new Token(Kind.Word, " LIMIT " + limit + " "));
            t.RemoveRange(i, countEnd - i + 1);
        }
    }
}
