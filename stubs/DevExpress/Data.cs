// Stand-in for DevExpress.Data (+ .Filtering, .Filtering.Helpers, .Helpers, .Linq): the server-mode
// list interface that PagedDataSource implements, sort/summary enums, and filter criteria. A
// criteria here is a DataSet filter expression (DataView.RowFilter syntax) converted from the
// DevExpress filter-string syntax the code stores. Written from the callers; not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }

    /// <summary>A list that filters, sorts and summarises itself (server mode).</summary>
    public interface IListServer : IList
    {
        event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;
        event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;
        void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor> sortInfo, int groupCount,
                   ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo);
        void Refresh();
        int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop);
        int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp);
        IList GetAllFilteredAndSortedRows();
        List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup);
        int GetRowIndexByKey(object key);
        object GetRowKey(int index);
        Dictionary<object, object> GetTotalSummary();
        object[] GetUniqueColumnValues(CriteriaOperator expression, int maxCount, bool includeFilteredOut);
    }

    /// <summary>
    /// Only Summary is kept in this stub; DevExpress's ListSourceGroupInfo also carries the group
    /// value, the level and the child row count.
    /// </summary>
    public class ListSourceGroupInfo
    {
        public virtual Dictionary<object, object> Summary { get; } = new Dictionary<object, object>();
    }

    /// <summary>
    /// Carries no data in this stub, unlike DevExpress's ServerModeExceptionThrownEventArgs, which
    /// holds the exception that was thrown.
    /// </summary>
    public class ServerModeExceptionThrownEventArgs : EventArgs { }

    public class ServerModeInconsistencyDetectedEventArgs : EventArgs { }

    /// <summary>One sort key; ToString gives "[field]" or "[field] DESC".</summary>
    public class ServerModeOrderDescriptor
    {
        public ServerModeOrderDescriptor(CriteriaOperator sortExpression, bool isDesc) { SortExpression = sortExpression; IsDesc = isDesc; }
        public CriteriaOperator SortExpression { get; }
        public bool IsDesc { get; }
        public override string ToString() => SortExpression + (IsDesc ? " DESC" : "");
    }

    /// <summary>
    /// Empty in this stub; DevExpress's ServerModeSummaryDescriptor holds the summary expression
    /// and its aggregate type.
    /// </summary>
    public class ServerModeSummaryDescriptor { }

    /// <summary>Reads a field of a list item: DataRowView, DataRow, IDictionary (ExpandoObject) or a property.</summary>
    internal static class FieldAccess
    {
        public static object GetValue(object item, string field, PropertyDescriptorCollection properties = null)
        {
            if (item == null || string.IsNullOrEmpty(field)) return null;
            DataRow row = (item as DataRowView)?.Row ?? item as DataRow;
            if (row != null)
            {
                if (row.RowState == DataRowState.Detached && row.Table == null) return null;
                int i = row.Table.Columns.IndexOf(field);
                if (i < 0) return null;
                if (row.RowState == DataRowState.Deleted) return row[i, DataRowVersion.Original];
                return row[i];
            }
            if (item is IDictionary<string, object> dict)
            {
                if (dict.TryGetValue(field, out var v) || dict.TryGetValue(field.ToLowerInvariant(), out v)) return v;
                foreach (var kv in dict) if (string.Equals(kv.Key, field, StringComparison.OrdinalIgnoreCase)) return kv.Value;
                return null;
            }
            var pd = (properties ?? TypeDescriptor.GetProperties(item)).Find(field, true);
            return pd?.GetValue(item);
        }

        public static bool SetValue(object item, string field, object value)
        {
            DataRow row = (item as DataRowView)?.Row ?? item as DataRow;
            if (row != null)
            {
                int i = row.Table.Columns.IndexOf(field);
                if (i < 0) return false;
                row[i] = ConvertTo(value, row.Table.Columns[i].DataType) ?? DBNull.Value;
                return true;
            }
            if (item is IDictionary<string, object> dict) { dict[field] = value; return true; }
            var pd = TypeDescriptor.GetProperties(item).Find(field, true);
            if (pd == null || pd.IsReadOnly) return false;
            pd.SetValue(item, ConvertTo(value, pd.PropertyType));
            return true;
        }

        public static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull) return null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (value is string s && s.Length == 0 && type != typeof(string)) return null;
            try { return System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture); }
            catch { return TypeDescriptor.GetConverter(type).ConvertFrom(value); }
        }
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// A filter or a field reference. Holds a DataSet filter expression (RowFilter syntax); a field
    /// reference prints as "[field]".
    /// </summary>
    public class CriteriaOperator
    {
        internal CriteriaOperator(string where, string property = null) { Where = where; Property = property; }

        internal string Where { get; }
        internal string Property { get; }

        /// <summary>A DevExpress filter string (or a RowFilter) as criteria; null when empty.</summary>
        internal static CriteriaOperator FromFilterString(string filter)
            => string.IsNullOrWhiteSpace(filter) ? null : new CriteriaOperator(FilterSyntax.ToDataSetWhere(filter));

        internal static CriteriaOperator FromField(string field)
            => new CriteriaOperator("[" + field.Replace("]", "\\]") + "]", field);

        public static CriteriaOperator operator &(CriteriaOperator left, CriteriaOperator right)
        {
            if (ReferenceEquals(left, null)) return right;
            if (ReferenceEquals(right, null)) return left;
            return new CriteriaOperator("(" + left.Where + ") AND (" + right.Where + ")");
        }

        /// <summary>
        /// Gives the DataSet filter expression (RowFilter syntax) in this stub, whereas
        /// DevExpress's CriteriaOperator.ToString gives the criteria in DevExpress's own
        /// filter-string syntax.
        /// </summary>
        public override string ToString() => Where;
    }

    public static class CriteriaToWhereClauseHelper
    {
        /// <summary>The filter as a WHERE condition: field references in brackets, text matches with "like".</summary>
        public static string GetDataSetWhere(CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return "";
            string where = System.Text.RegularExpressions.Regex.Replace(criteria.Where, @"CONVERT\((\[[^\]]*\]), 'System\.String'\)", "$1");
            return where.Replace(" LIKE ", " like ");
        }
    }

    /// <summary>Builds the find-panel criteria: every required word in any of the find columns.</summary>
    public static class DxFtsContainsHelper
    {
        public static CriteriaOperator Create(DevExpress.Data.Helpers.FindSearchParserResults results)
        {
            if (results == null || results.Columns.Count == 0) return null;
            var columns = results.Columns.Select(c => c.StartsWith("[") ? c : "[" + c + "]").ToList();
            string AnyColumn(string text) => "(" + string.Join(" OR ", columns.Select(c =>
                "CONVERT(" + c + ", 'System.String') LIKE '%" + FilterSyntax.EscapeLike(text) + "%'")) + ")";
            // With a "+word" every word is required; otherwise any word matches.
            var words = results.Words.Where(w => w.Kind != '-').Select(w => AnyColumn(w.Text)).ToList();
            var parts = new List<string>();
            if (words.Count > 0) parts.Add(results.HasRequired ? string.Join(" AND ", words) : "(" + string.Join(" OR ", words) + ")");
            parts.AddRange(results.Words.Where(w => w.Kind == '-').Select(w => "NOT " + AnyColumn(w.Text)));
            return parts.Count == 0 ? null : new CriteriaOperator(string.Join(" AND ", parts));
        }
    }

    /// <summary>Converts the DevExpress filter-string syntax to DataSet filter syntax.</summary>
    internal static class FilterSyntax
    {
        enum K { Col, Str, Date, Num, Ident, Op, LPar, RPar, Comma, Other }

        struct Tok { public K Kind; public string Text; public Tok(K k, string t) { Kind = k; Text = t; } }

        public static string EscapeLike(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                if (c == '*' || c == '%' || c == '[' || c == ']') sb.Append('[').Append(c).Append(']');
                else if (c == '\'') sb.Append("''");
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static string Quote(string s) => "'" + (s ?? "").Replace("'", "''") + "'";

        static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (c == '[')
                {
                    i++;
                    while (i < s.Length && !(s[i] == ']' && s[i - 1] != '\\')) i++;
                    i = Math.Min(i + 1, s.Length);
                    list.Add(new Tok(K.Col, s.Substring(start, i - start)));
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < s.Length) { if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') i += 2; else break; } else i++; }
                    i = Math.Min(i + 1, s.Length);
                    list.Add(new Tok(K.Str, s.Substring(start, i - start)));
                }
                else if (c == '#')
                {
                    i++;
                    while (i < s.Length && s[i] != '#') i++;
                    i = Math.Min(i + 1, s.Length);
                    list.Add(new Tok(K.Date, s.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Tok(K.Num, s.Substring(start, i - start).TrimEnd('m', 'M', 'd', 'D', 'f', 'F', 'L', 'l')));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    list.Add(new Tok(K.Ident, s.Substring(start, i - start)));
                }
                else if (c == '(') { i++; list.Add(new Tok(K.LPar, "(")); }
                else if (c == ')') { i++; list.Add(new Tok(K.RPar, ")")); }
                else if (c == ',') { i++; list.Add(new Tok(K.Comma, ",")); }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "==" || two == "&&" || two == "||") { i += 2; list.Add(new Tok(K.Op, two)); }
                    else { i++; list.Add(new Tok("=<>!+-*/%".IndexOf(c) >= 0 ? K.Op : K.Other, c.ToString())); }
                }
            }
            return list;
        }

        public static string ToDataSetWhere(string filter) => Emit(Tokenize(filter), 0, out _, false);

        static string Like(string operand, string pattern, string pre, string post)
        {
            string p = pattern;
            if (p.Length >= 2 && p[0] == '\'' && p[p.Length - 1] == '\'') p = p.Substring(1, p.Length - 2).Replace("''", "'");
            return "CONVERT(" + operand + ", 'System.String') LIKE '" + pre + EscapeLike(p) + post + "'";
        }

        // Emits tokens from index i until the end or, inside an argument list, a top-level ',' or ')'.
        static string Emit(List<Tok> t, int i, out int end, bool inArgs)
        {
            var outp = new List<string>();
            while (i < t.Count)
            {
                var tok = t[i];
                if (inArgs && (tok.Kind == K.Comma || tok.Kind == K.RPar)) break;
                if (tok.Kind == K.Ident && i + 1 < t.Count && t[i + 1].Kind == K.LPar)
                {
                    var args = new List<string>();
                    int j = i + 2;
                    if (j < t.Count && t[j].Kind == K.RPar) j++;
                    else
                        while (j < t.Count)
                        {
                            args.Add(Emit(t, j, out j, true));
                            if (j < t.Count && t[j].Kind == K.Comma) { j++; continue; }
                            if (j < t.Count && t[j].Kind == K.RPar) j++;
                            break;
                        }
                    string name = tok.Text.ToLowerInvariant();
                    string a0 = args.Count > 0 ? args[0] : "", a1 = args.Count > 1 ? args[1] : "''";
                    switch (name)
                    {
                        case "contains": outp.Add(Like(a0, a1, "%", "%")); break;
                        case "startswith": outp.Add(Like(a0, a1, "", "%")); break;
                        case "endswith": outp.Add(Like(a0, a1, "%", "")); break;
                        case "isnullorempty": outp.Add("(" + a0 + " IS NULL OR CONVERT(" + a0 + ", 'System.String') = '')"); break;
                        case "isnull" when args.Count == 1: outp.Add("(" + a0 + " IS NULL)"); break;
                        case "upper": case "lower": outp.Add(a0); break;
                        case "tostr": outp.Add("CONVERT(" + a0 + ", 'System.String')"); break;
                        case "between" when outp.Count > 0:
                            string operand = outp[outp.Count - 1];
                            outp[outp.Count - 1] = "(" + operand + " >= " + a0 + " AND " + operand + " <= " + a1 + ")";
                            break;
                        case "in": case "and": case "or": case "not":
                            outp.Add(tok.Text.ToUpperInvariant() + " (" + string.Join(", ", args) + ")"); break;
                        default: outp.Add(tok.Text + "(" + string.Join(", ", args) + ")"); break;
                    }
                    i = j;
                    continue;
                }
                switch (tok.Kind)
                {
                    case K.Ident:
                        string u = tok.Text.ToUpperInvariant();
                        if (u == "LIKE" && outp.Count > 0 && outp[outp.Count - 1].StartsWith("[")) outp[outp.Count - 1] = "CONVERT(" + outp[outp.Count - 1] + ", 'System.String')";
                        outp.Add(u == "AND" || u == "OR" || u == "NOT" || u == "IS" || u == "NULL" || u == "LIKE" || u == "IN" || u == "TRUE" || u == "FALSE" ? u : "[" + tok.Text + "]");
                        break;
                    case K.Op:
                        outp.Add(tok.Text == "==" ? "=" : tok.Text == "!=" ? "<>" : tok.Text == "&&" ? "AND" : tok.Text == "||" ? "OR" : tok.Text == "!" ? "NOT" : tok.Text);
                        break;
                    case K.LPar:
                        string inner = Emit(t, i + 1, out int k, true);
                        var more = new List<string> { inner };
                        while (k < t.Count && t[k].Kind == K.Comma) { more.Add(Emit(t, k + 1, out k, true)); }
                        if (k < t.Count && t[k].Kind == K.RPar) k++;
                        outp.Add("(" + string.Join(", ", more) + ")");
                        i = k;
                        continue;
                    default:
                        outp.Add(tok.Text);
                        break;
                }
                i++;
            }
            end = i;
            return string.Join(" ", outp);
        }
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>Evaluates criteria on one list item: a field reference gives the field's value, a filter gives true/false.</summary>
    public class ExpressionEvaluator
    {
        readonly PropertyDescriptorCollection _properties;
        readonly CriteriaOperator _criteria;
        DataTable _table;

        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria)
        {
            _properties = properties;
            _criteria = criteria;
        }

        public object Evaluate(object obj)
        {
            if (ReferenceEquals(_criteria, null)) return true;
            if (_criteria.Property != null) return FieldAccess.GetValue(obj, _criteria.Property, _properties);
            return Fit(obj);
        }

        internal bool Fit(object obj)
        {
            DataRow source = (obj as DataRowView)?.Row ?? obj as DataRow;
            if (_table == null)
            {
                _table = new DataTable();
                if (source != null)
                    foreach (DataColumn c in source.Table.Columns) _table.Columns.Add(c.ColumnName, c.DataType);
                else if (obj is IDictionary<string, object> dict)
                    foreach (var kv in dict) _table.Columns.Add(kv.Key, kv.Value == null || kv.Value is DBNull ? typeof(string) : kv.Value.GetType());
                else if (_properties != null)
                    foreach (PropertyDescriptor p in _properties) _table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            }
            _table.Rows.Clear();
            var row = _table.NewRow();
            foreach (DataColumn c in _table.Columns)
            {
                object v = FieldAccess.GetValue(obj, c.ColumnName, _properties);
                try { row[c] = FieldAccess.ConvertTo(v, c.DataType) ?? DBNull.Value; } catch { row[c] = DBNull.Value; }
            }
            _table.Rows.Add(row);
            try { return _table.Select(_criteria.Where).Length > 0; }
            catch (Exception) { return true; }
        }
    }
}

namespace DevExpress.Data.Helpers
{
    /// <summary>Splits the find text into words ("+word" required, "-word" excluded).</summary>
    public class FindSearchParser
    {
        public FindSearchParserResults Parse(string text, ICollection columns)
        {
            var r = new FindSearchParserResults();
            if (columns != null)
                foreach (var c in columns)
                {
                    string name = c as string ?? (c?.GetType().GetProperty("FieldName")?.GetValue(c) as string);
                    if (!string.IsNullOrEmpty(name)) r.Columns.Add(name);
                }
            // The find text is split on spaces only in this stub, so a quoted phrase becomes
            // separate words, unlike the DevExpress find panel, which keeps a quoted phrase
            // together.
            foreach (var raw in (text ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                char kind = raw[0] == '+' || raw[0] == '-' ? raw[0] : ' ';
                string word = kind == ' ' ? raw : raw.Substring(1);
                if (word.Length > 0) r.Words.Add(new FindSearchParserResults.Word { Kind = kind, Text = word });
            }
            return r;
        }
    }

    public class FindSearchParserResults
    {
        internal class Word { public char Kind; public string Text; }
        internal List<Word> Words { get; } = new List<Word>();
        internal List<string> Columns { get; } = new List<string>();
        internal bool HasRequired => Words.Any(w => w.Kind == '+');

        /// <summary>Turns the column names into field references ("[name]").</summary>
        public void AppendColumnFieldPrefixes()
        {
            for (int i = 0; i < Columns.Count; i++)
                if (!Columns[i].StartsWith("[")) Columns[i] = "[" + Columns[i] + "]";
        }
    }
}

namespace DevExpress.Data.Linq
{
    // Imported by the code, no type used.
    internal static class NamespaceMarker { }
}
