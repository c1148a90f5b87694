// Stand-in for SQL Server's T-SQL parser: rewrites the T-SQL forms the code sends that PostgreSQL refuses
// into PostgreSQL SQL. Functions and operators PostgreSQL lacks (isnull, replicate, getdate, convert_varchar,
// + on text) come from stubs/SqlServer/compat.sql instead.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal static class TSql
    {
        const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant;

        // DECLARE @v type  SELECT @v = coalesce(@v + 'sep', '') + expr FROM rest  [SET @v = f(@v)]  SELECT g(@v)
        // (the T-SQL idiom that joins a column of rows into one string in a variable).
        static readonly Regex ConcatBatch = new Regex(
            @"^\s*declare\s+@(?<v>\w+)\s+\w+\s*(?:\(\s*(?:\d+|max)\s*\))?\s*" +
            @"select\s+@\k<v>\s*=\s*coalesce\s*\(\s*@\k<v>\s*\+\s*(?<sep>'(?:[^']|'')*')\s*,\s*''\s*\)\s*\+\s*(?<expr>.+?)\s+" +
            @"from\s+(?<from>.+?)\s+" +
            @"(?:set\s+@\k<v>\s*=\s*(?<set>.+?)\s+)?" +
            @"select\s+(?<final>.+?)\s*;?\s*$", Opt);

        static readonly Regex Literal = new Regex(@"'(?:[^']|'')*'", Opt);
        static readonly Regex NumberKeyword = new Regex(@"(?<![\w.@])(\d+)(?=(?:and|or)\b)", Opt);
        static readonly Regex Convert = new Regex(@"\bconvert\s*\(\s*(\w+)\s*,", Opt);
        static readonly Regex Top = new Regex(@"\bselect(\s+distinct)?\s+top\s+(\d+)\b", Opt);
        static readonly Regex Like = new Regex(@"\blike\b", Opt);

        /// <summary>Returns the PostgreSQL text for a T-SQL command text.</summary>
        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;

            Match m = ConcatBatch.Match(sql);
            if (m.Success)
            {
                string v = m.Groups["v"].Value;
                Regex var = new Regex("@" + v + @"\b", Opt);
                string inner = "select string_agg(" + m.Groups["expr"].Value + ", " + m.Groups["sep"].Value + ") as " + v +
                               " from " + m.Groups["from"].Value;
                if (m.Groups["set"].Success)
                    inner = "select " + var.Replace(m.Groups["set"].Value, v) + " as " + v + " from (" + inner + ") as s1";
                sql = "select " + var.Replace(m.Groups["final"].Value, v) + " from (" + inner + ") as s2";
            }

            // The remaining rules apply outside string literals only.
            StringBuilder sb = new StringBuilder();
            string limit = null;
            int pos = 0;
            foreach (Match lit in Literal.Matches(sql))
            {
                sb.Append(RewriteCode(sql.Substring(pos, lit.Index - pos), ref limit)).Append(lit.Value);
                pos = lit.Index + lit.Length;
            }
            sb.Append(RewriteCode(sql.Substring(pos), ref limit));

            if (limit != null)
            {
                string s = sb.ToString().TrimEnd();
                if (s.EndsWith(";")) s = s.Substring(0, s.Length - 1);
                return s + " limit " + limit;
            }
            return sb.ToString();
        }

        static string RewriteCode(string code, ref string limit)
        {
            code = NumberKeyword.Replace(code, "$1 ");                 // 5and          -> 5 and
            code = Convert.Replace(code, c => "convert_" + c.Groups[1].Value.ToLowerInvariant() + "(");  // convert(varchar, x[, style]) -> convert_varchar(x[, style])
            code = Like.Replace(code, "ilike");                        // SQL Server's default collation compares case-insensitively
            if (limit == null)
            {
                Match t = Top.Match(code);                             // select [distinct] top n ... -> select [distinct] ... limit n
                if (t.Success)
                {
                    limit = t.Groups[2].Value;
                    code = code.Substring(0, t.Index) + "select" + t.Groups[1].Value + code.Substring(t.Index + t.Length);
                }
            }
            return code;
        }
    }
}
