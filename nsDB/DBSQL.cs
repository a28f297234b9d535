/*
 * Builds PostgreSQL SQL text as plain strings: aggregate wrappers, COALESCE expressions,
 * table-qualified column names, column aliases, interval literals and a character filter for
 * parameter values. The helpers keep no state.
 */
using nsCommon;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace nsDB
{
    public static class DBSQL
    {
        /// <summary>
        /// This is a case-insensitive substring test, so an aggregate anywhere counts:
        /// "COALESCE(MAX(a),0)" matches.
        /// </summary>
        private static bool ContainsAggregation(string columnExpression) =>
            columnExpression.ToUpper().Contains("MAX(")
            || columnExpression.ToUpper().Contains("MIN(")
            || columnExpression.ToUpper().Contains("AVG(")
            || columnExpression.ToUpper().Contains("COUNT(")
            || columnExpression.ToUpper().Contains("SUM(")
            || columnExpression.ToUpper().Contains("STRING_AGG(")
            ;

        /// <summary>
        /// A column that already has an aggregate is returned unchanged, so it is never wrapped
        /// twice.
        /// </summary>
        public static string Max(string column) =>
            ContainsAggregation(column)
                ? column
                : "MAX(" + column + ")";
        public static string Min(string column) =>
            ContainsAggregation(column)
                ? column
                : "MIN(" + column + ")";

        public static string RemoveTabs(this string str) => str.Replace("\t", "");
        /// <summary>
        /// An empty or null alias throws inside the try and comes back wrapped with the message.
        /// </summary>
        public static string GetValidColumnAlias(string alias)
        {
            try
            {
                return (alias.Length > 30
                        || !Common.IsRegularCharacter(alias[0])
                        )
                    ? Common.ComputeHash(alias, 30)
                    : alias;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri generovaní platného aliasu stĺpca\n\n" + ex.Message);
            }
        }

        public static string Nvl(string column, int nullValue)
        {
            return Nvl(column, nullValue.ToString());
        }
        /// <summary>
        /// The nullValue is inserted verbatim, so callers must quote string literals themselves.
        /// </summary>
        public static string Nvl(string column, string nullValue)
        {
            return "COALESCE(" + column + ", " + nullValue + ")";
        }

        /// <summary>
        /// This is a substring test: "t.id" with table "t" stays as is.
        /// </summary>
        public static string AddTablePrefix(string table, string column) =>
            (column.Contains($"{table}."))
                ? column
                : $"{table}.{column}";

        /// <summary>
        /// For example, "a b--c;" loses the space and semicolon, giving "ab--c", then the hyphen
        /// run collapses to "ab-c".
        /// </summary>
        public static string RemoveSqlInjection(string parameterValue) =>
            Regex.Replace(Regex.Replace(parameterValue, @"[^0-9a-zA-Z\.\-@_]+", String.Empty), @"\-+", "-");

        /// <summary>
        /// Milliseconds are dropped, so 1d 2h 3m 4.5s becomes '1 days 2 hours 3 minutes 4
        /// seconds'::INTERVAL.
        /// </summary>
        public static string ToInterval(this TimeSpan interval) => $"'{interval.Days} days {interval.Hours} hours {interval.Minutes} minutes {interval.Seconds} seconds'::INTERVAL";
    }
}
