// Stands in for SQL Server: rewrites the T-SQL forms that PostgreSQL lacks (as the statements in src/ use them)
// into PostgreSQL before TSqlCommand runs them. Functions and the string + operator come from tsql.sql.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    public static class TSqlRewriter
    {
        enum K { Ws, Str, Word, Num, Punct, Quoted }
        sealed class Tok { public K Kind; public string Text; public bool Br; public Tok(K k, string t, bool br = false) { Kind = k; Text = t; Br = br; } }

        // PostgreSQL reserves these words, T-SQL does not; the code uses them as aliases.
        static readonly HashSet<string> PgReserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DO" };
        // Statements that are not an EXEC-less procedure call.
        static readonly HashSet<string> Verbs = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "WITH", "IF", "VALUES", "BEGIN", "COMMIT", "ROLLBACK", "SAVEPOINT", "RELEASE",
          "SET", "SHOW", "CREATE", "DROP", "ALTER", "TRUNCATE", "EXPLAIN", "LOCK", "DO", "CALL", "TABLE", "GRANT", "REVOKE" };

        static List<Tok> Lex(string s)
        {
            var l = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i]; int j = i + 1;
                if (char.IsWhiteSpace(c)) { while (j < n && char.IsWhiteSpace(s[j])) j++; l.Add(new Tok(K.Ws, s.Substring(i, j - i))); }
                else if (c == '-' && j < n && s[j] == '-') { while (j < n && s[j] != '\n') j++; l.Add(new Tok(K.Ws, " ")); }
                else if (c == '/' && j < n && s[j] == '*') { int e = s.IndexOf("*/", j + 1); j = e < 0 ? n : e + 2; l.Add(new Tok(K.Ws, " ")); }
                else if (c == '\'' || ((c == 'N' || c == 'n') && j < n && s[j] == '\''))
                {   // N'...' becomes '...': PostgreSQL would make it a bpchar, T-SQL means an untyped Unicode literal
                    int b = c == '\'' ? i : j; j = b + 1;
                    while (j < n) { if (s[j] == '\'') { if (j + 1 < n && s[j + 1] == '\'') j += 2; else break; } else j++; }
                    j = Math.Min(j + 1, n); l.Add(new Tok(K.Str, s.Substring(b, j - b)));
                }
                else if (c == '[')
                {
                    int e = s.IndexOf(']', j); if (e < 0) e = n - 1; string name = s.Substring(j, e - j); j = e + 1;
                    l.Add(Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$") ? new Tok(K.Word, name, true) : new Tok(K.Quoted, "\"" + name + "\""));
                }
                else if (c == '"') { int e = s.IndexOf('"', j); j = e < 0 ? n : e + 1; l.Add(new Tok(K.Quoted, s.Substring(i, j - i))); }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                { while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '@' || s[j] == '#' || s[j] == '$')) j++; l.Add(new Tok(K.Word, s.Substring(i, j - i))); }
                else if (char.IsDigit(c))
                {   // T-SQL ends a number at a letter (QUEUE_ID = 5AND ...); PostgreSQL needs a space there
                    while (j < n && (char.IsDigit(s[j]) || s[j] == '.')) j++; l.Add(new Tok(K.Num, s.Substring(i, j - i)));
                    if (j < n && char.IsLetter(s[j]) && !((s[j] == 'e' || s[j] == 'E') && j + 1 < n && char.IsDigit(s[j + 1]))) l.Add(new Tok(K.Ws, " "));
                }
                else l.Add(new Tok(K.Punct, c.ToString()));
                i = j;
            }
            return l;
        }

        static bool Is(Tok t, string w) { return t != null && (t.Kind == K.Word || t.Kind == K.Punct) && string.Equals(t.Text, w, StringComparison.OrdinalIgnoreCase); }
        static int Next(List<Tok> l, int i) { for (i++; i < l.Count && l[i].Kind == K.Ws; i++) { } return i; }
        static Tok At(List<Tok> l, int i) { return i >= 0 && i < l.Count ? l[i] : null; }
        static int Match(List<Tok> l, int open)
        {   // index of the ')' that closes the '(' at open
            int d = 0;
            for (int i = open; i < l.Count; i++) { if (Is(l[i], "(")) d++; else if (Is(l[i], ")") && --d == 0) return i; }
            return l.Count;
        }
        static int ScopeEnd(List<Tok> l, int from)
        {   // first unmatched ')' after from, or the end
            int d = 0;
            for (int i = from; i < l.Count; i++) { if (Is(l[i], "(")) d++; else if (Is(l[i], ")") && --d < 0) return i; }
            return l.Count;
        }
        static string Join(List<Tok> l, int a, int b) { var sb = new StringBuilder(); for (int i = a; i < b && i < l.Count; i++) sb.Append(l[i].Text); return sb.ToString(); }

        /// <summary>Rewrites one T-SQL statement (not an IF block) to PostgreSQL.</summary>
        public static string Rewrite(string sql)
        {
            var l = Lex(sql);
            foreach (var t in l) if (t.Kind == K.Word && PgReserved.Contains(t.Text)) { t.Kind = K.Quoted; t.Text = "\"" + t.Text.ToLowerInvariant() + "\""; }
            for (int i = 0; i < l.Count; i++)
            {
                var t = l[i];
                if (t.Kind != K.Word) continue;
                if (Is(t, "CONVERT") && Is(At(l, Next(l, i)), "("))
                {   // CONVERT(VARCHAR, expr, style) -> tsql_convert(expr, style)
                    int p = Next(l, i), ty = Next(l, p), c = Next(l, ty);
                    if (Is(At(l, c), "(")) c = Next(l, Match(l, c));
                    if (Is(At(l, c), ",")) { t.Text = "tsql_convert"; l.RemoveRange(p + 1, c - p); }
                }
                else if (Is(t, "TOP") && (Is(At(l, PrevNonWs(l, i)), "SELECT") || Is(At(l, PrevNonWs(l, i)), "DISTINCT")))
                {   // SELECT [DISTINCT] TOP n ... -> SELECT [DISTINCT] ... LIMIT n
                    int a = Next(l, i); bool paren = Is(At(l, a), "("); int num = paren ? Next(l, a) : a;
                    if (At(l, num)?.Kind != K.Num) continue;
                    int last = paren ? Next(l, num) : num;
                    int end = ScopeEnd(l, last + 1);
                    l.Insert(end, new Tok(K.Ws, " LIMIT " + l[num].Text + " "));
                    l.RemoveRange(i, last - i + 1);
                    i--;
                }
                else if (Is(t, "OUTER") && Is(At(l, Next(l, i)), "APPLY") && Is(At(l, Next(l, Next(l, i))), "("))
                {   // OUTER APPLY (q) a -> LEFT JOIN LATERAL (q) a ON TRUE
                    int ap = Next(l, i), p = Next(l, ap), al = Next(l, Match(l, p));
                    t.Text = "LEFT JOIN"; l[ap].Text = "LATERAL";
                    if (Is(At(l, al), "AS")) al = Next(l, al);
                    l.Insert(al + 1, new Tok(K.Ws, " ON TRUE "));
                }
                else if (Is(t, "FOR") && Is(At(l, Next(l, i)), "XML"))
                {   // (SELECT x FROM ... FOR XML PATH('')) -> (SELECT string_agg(x, '') FROM (SELECT x FROM ...) q)
                    int x = Next(l, i), pa = Next(l, x), po = Next(l, pa), close = Match(l, po);
                    int d = 0, open = -1;
                    for (int k = i - 1; k >= 0 && open < 0; k--) { if (Is(l[k], ")")) d++; else if (Is(l[k], "(") && d-- == 0) open = k; }
                    if (open < 0) continue;
                    l.RemoveRange(i, close - i + 1);
                    l.Insert(i, new Tok(K.Ws, ") tsql_x(x)"));
                    l.Insert(open + 1, new Tok(K.Ws, "SELECT string_agg(tsql_x.x::text, '') FROM ("));
                }
            }
            int f = Next(l, -1);
            if (f < l.Count && l[f].Kind == K.Word && !Verbs.Contains(l[f].Text) && !Is(At(l, Next(l, f)), "("))
            {   // EXEC-less procedure call: name arg, ... -> SELECT * FROM name(arg, ...)
                l.Insert(f + 1, new Tok(K.Punct, "("));
                l.Add(new Tok(K.Punct, ")"));
                l.Insert(f, new Tok(K.Ws, "SELECT * FROM "));
            }
            return Join(l, 0, l.Count);
        }

        /// <summary>Splits "IF [NOT] EXISTS (...) a [ELSE b]" (a, b single statements or BEGIN ... END blocks).
        /// Returns false when sql is not an IF statement.</summary>
        public static bool SplitIf(string sql, out string cond, out string then, out string els)
        {
            cond = then = els = null;
            var l = Lex(sql);
            int i = Next(l, -1);
            if (!Is(At(l, i), "IF")) return false;
            int p = i; while (p < l.Count && !Is(l[p], "(")) p++;
            int c = Match(l, p);
            cond = Join(l, i + 1, c + 1);
            int a = Next(l, c), e = Block(l, a, out then);
            int b = e; while (b < l.Count && l[b].Kind == K.Ws) b++;
            if (Is(At(l, b), "ELSE")) Block(l, Next(l, b), out els);
            return true;
        }

        static int Block(List<Tok> l, int a, out string body)
        {   // a BEGIN ... END block or one statement ending before ELSE; returns the index after it
            int d = 0, blk = 0, i = a; bool begin = Is(At(l, a), "BEGIN");
            for (; i < l.Count; i++)
            {
                var t = l[i];
                if (Is(t, "(")) d++; else if (Is(t, ")")) d--;
                else if (Is(t, "BEGIN") || Is(t, "CASE")) blk++;
                else if (Is(t, "END") && --blk == 0 && begin) { body = Join(l, a + 1, i); return i + 1; }
                else if (!begin && d == 0 && blk == 0 && Is(t, "ELSE")) break;
            }
            body = Join(l, begin ? a + 1 : a, i);
            return i;
        }

        /// <summary>Column aliases (after AS, or [bracketed]) of a statement, by lower-case name, as the SQL text spells them.</summary>
        public static Dictionary<string, string> Aliases(string sql)
        {
            var d = new Dictionary<string, string>();
            var l = Lex(sql);
            for (int i = 0; i < l.Count; i++)
            {
                var t = l[i];
                if (t.Kind != K.Word || !t.Br && !Is(At(l, PrevNonWs(l, i)), "AS")) continue;
                string key = t.Text.ToLowerInvariant();
                if (!d.ContainsKey(key)) d[key] = t.Text;
            }
            return d;
        }
        static int PrevNonWs(List<Tok> l, int i) { for (i--; i >= 0 && l[i].Kind == K.Ws; i--) { } return i; }

        /// <summary>The name SQL Server would report for a result column that PostgreSQL reports as pgName.</summary>
        public static string Spell(string pgName, Dictionary<string, string> aliases)
        {
            if (pgName == "?column?") return "";
            if (aliases.TryGetValue(pgName, out string s)) return s;
            return pgName == pgName.ToLowerInvariant() ? pgName.ToUpperInvariant() : pgName;
        }
    }
}
