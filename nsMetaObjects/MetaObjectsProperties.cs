/*
 * Substitutes meta placeholders into SQL text, turns embedded RTF fragments into plain text, and
 * holds the containers used to build SQL select lists. SqlColumns collects column expressions with
 * their aliases, caches the comma-joined select list and renders sorted group-by column numbers.
 * DataTimeStamps maps keys to timestamp strings loaded from a DataTable and merges its own source
 * tables with those of its SqlColumns. The remaining classes are typed lists and dictionaries,
 * keyed by element descriptor or by integer, for cached element data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using nsCommon;
using nsComponents;

using nsDB;

using nsEnums;

using nsAppObjects;

using nsInterfaces;

using DevExpress.XtraRichEdit;

namespace nsMetaObjects
{  
    public static class MetaStringExtensions
    {
        /// <summary>
        /// Null or empty input returns an empty string. Single quotes in the user name are doubled
        /// so it can sit inside a SQL literal, so O'Neil becomes O''Neil. The system date is
        /// formatted with Common.DefaultCultureInfo.
        /// </summary>
        public static string ReplaceMetaVariables(this string sqlCondition, 
            int? recordIdSqlParameterValue = null, int? refRecordIdSqlParameterValue = null, 
            string lsonDataFilter = "")
        {
            if (string.IsNullOrEmpty(sqlCondition))
                return string.Empty;

            sqlCondition = sqlCondition.Replace("$userid", Access.CurrentUserId.ToString());
            sqlCondition = sqlCondition.Replace("$username", (Access.CurrentUserName ?? string.Empty).Replace("'", "''"));
            sqlCondition = sqlCondition.Replace("$sysdate", DB.SystemDateTime.ToString(Common.DefaultCultureInfo));

            // Record ids are substituted only when supplied; otherwise the @recordid or
            // @refrecordid text is left as it is. @recordid never occurs inside @refrecordid, so
            // the order of the two replacements does not matter.
            if (recordIdSqlParameterValue != null)
                sqlCondition = sqlCondition.Replace("@recordid", recordIdSqlParameterValue.Value.ToString());

            if (refRecordIdSqlParameterValue != null)
                sqlCondition = sqlCondition.Replace("@refrecordid", refRecordIdSqlParameterValue.Value.ToString());

            // $srctab cannot be resolved by this method, so any occurrence left after the earlier
            // replacements raises an exception.
            if (sqlCondition.Contains("$srctab"))
                throw new Exception("Na tomto mieste nie je možné nahradiť premennú pre zdrojovú tabuľku.");

            // An empty filter is allowed only when the text does not use @LsonDataFilter;
            // otherwise every occurrence is replaced with the filter text.
            if (Common.IsNullOrEmpty(lsonDataFilter))
            {
                if (sqlCondition.Contains("@LsonDataFilter"))
                    throw new Exception("Dátový filter pre LSON nie je definovaný.");                 
            }
            else
                sqlCondition = sqlCondition.Replace("@LsonDataFilter", lsonDataFilter);      

            return sqlCondition;
        }

        /// <summary>
        /// Shortcut used when only the LSON filter is known; both record ids stay unsubstituted.
        /// </summary>
        public static string ReplaceMetaVariables(this string sqlCondition, string lsonDataFilter)
        {
            return sqlCondition.ReplaceMetaVariables(recordIdSqlParameterValue: null, 
                refRecordIdSqlParameterValue: null, lsonDataFilter: lsonDataFilter);
        }

        /// <summary>
        /// Each pass takes the first start marker and the first end marker and converts the text
        /// between them. Every identical marked block is then replaced, and the loop repeats until
        /// no start marker is left. For example, "a $rtf2textstart{\rtf1 x}$rtf2textend b" becomes
        /// "a x b". A start marker with no end marker anywhere raises an exception.
        /// </summary>
        public static string ReplaceRftTextWithPlainText(this string sqlCondition)
        {
            if (string.IsNullOrEmpty(sqlCondition))
                return string.Empty;

            while(sqlCondition.Contains("$rtf2textstart"))
            {
                if (!sqlCondition.Contains("$rtf2textend"))
                    throw new Exception("Chyba pri konverzií RTF textu na čistý text. Chýba meta-značka pre ukončenie RTF textu.");

                int textStart = sqlCondition.IndexOf("$rtf2textstart") + "$rtf2textstart".Length;
                int textEnd = sqlCondition.IndexOf("$rtf2textend");
                string rtfText = sqlCondition.Substring(textStart, textEnd - textStart);
                sqlCondition = sqlCondition.Replace("$rtf2textstart" + rtfText + "$rtf2textend", ConvertRtfToPlainText(rtfText));
            }             

            return sqlCondition;
        }

        /// <summary>
        /// The RTF is loaded into a DevExpress RichEditControl, and its Text property yields the
        /// plain text. Line feeds are turned into &lt;br&gt; so the result can be placed in HTML.
        /// Any conversion error is rethrown with the original message appended.
        /// </summary>
        private static string ConvertRtfToPlainText(string rtfText)
        {
            try
            {
                var emailContentControl = new RichEditControl() { RtfText = rtfText };
                emailContentControl.Text = emailContentControl.Text.Replace("\n", "<br>");
                return emailContentControl.Text;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri konvertovaní RTF textu na čistý text.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Removes every '@' in the string, not only a leading one.
        /// </summary>
        public static string WithoutSqlParameterPrefix(this string sqlParameter)
        {
            return sqlParameter.Replace("@", string.Empty);
        }
    }

    public class SqlColumns
    {
        private bool _containsLsonDataFilter = false;
        private string _columnsCache = string.Empty;     
        /// <summary>
        /// This list is kept parallel to _columnsWithAlias, index for index. When no alias is
        /// given, the column expression itself is stored as the alias.
        /// </summary>
        private List<string> _columnsWithAlias = new List<string>();
        private List<string> _aliases = new List<string>();
        private List<int> _groupByColumnNumbers = new List<int>();
        private DataSourceTables _sourceTables = new DataSourceTables();

        public void Add(string column, string alias = "", string lsonDataFilter = "")
        {
            try
            {
                // The LSON filter is substituted when the column is added, and the flag records
                // that it was used. An empty filter here makes ReplaceMetaVariables throw, and
                // that error is wrapped below.
                if (column.Contains("@LsonDataFilter"))
                {
                    _containsLsonDataFilter = true;
                    column = column.ReplaceMetaVariables(lsonDataFilter);
                }

                if (Common.IsNullOrEmpty(alias))
                {
                    _columnsWithAlias.Add(column);
                    _aliases.Add(column);
                }
                else
                {
                    _columnsWithAlias.Add(column + " " + alias);
                    _aliases.Add(alias);
                }

                // Clearing the cache forces Columns to rebuild the list on its next read.
                _columnsCache = string.Empty;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri pridávaní stĺpca do SQL výrazu\n\n" + e.Message);
            }
        }

        public bool Contains(string columnWithAlias)
        {
            return _columnsWithAlias.Contains(columnWithAlias);
        }

        public bool ContainsAlias(string alias)
        {
            return _aliases.Contains(alias);
        }

        public bool ContainsLsonDataFilter
        {
            get { return _containsLsonDataFilter; }
        }

        public string Columns
        {
            get 
            {
                // The list is rebuilt lazily; columns "a x" and "b" give "a x, b". With no columns
                // the cache stays empty, so it is rebuilt on every read.
                if (Common.IsNullOrEmpty(_columnsCache))
                    foreach (string column in _columnsWithAlias)
                        _columnsCache += (Common.IsNullOrEmpty(_columnsCache) ? string.Empty : ", ") + column;

                return _columnsCache;
            }
        }

        public List<int> GroupByColumnNumbers
        {
            get { return _groupByColumnNumbers; }
        }

        public DataSourceTables SourceTables
        {
            get { return _sourceTables; }
        }

        public string GroupByExpressionList
        {
            get
            {
                try
                {
                    string expressionList = string.Empty;
                    // The stored list itself is sorted in place, so [3, 1] becomes "1, 3".
                    // Duplicate numbers are kept.
                    _groupByColumnNumbers.Sort();
                    foreach (int columnNumber in _groupByColumnNumbers)
                        expressionList += (string.IsNullOrEmpty(expressionList) ? string.Empty : ", ") + columnNumber.ToString();
                    return expressionList; 
                }
                catch (Exception e)
                {
                    throw new Exception("Chyba pri generovaní výrazu GroupBy\n\n" + e.Message);
                }
            }
        }

        /// <summary>
        /// The prefixed name, for example "p_col", is passed through DBSQL.GetValidColumnAlias
        /// before it is used as an alias.
        /// </summary>
        public static string AddColumnNamePrefix(string prefix, string columnName)
        {
            return DBSQL.GetValidColumnAlias(prefix + "_" + columnName);            
        }
    }

    public class DataTimeStamps : Dictionary<string, string>
    {
        private SqlColumns _sqlColumns;
        private DataSourceTables _sourceTables = new DataSourceTables();
        private string _generatedSql = string.Empty;

        public DataTimeStamps()
        {
            // SqlColumns starts as null and must be assigned before UniqueSourceTables is read.
            _sqlColumns = null;
        }

        public string GeneratedSql
        {
            get
            {
                return _generatedSql == null ? string.Empty : _generatedSql;
            }
            set { _generatedSql = value; }
        }

        public SqlColumns SqlColumns
        {
            get { return _sqlColumns; }
            set { _sqlColumns = value; }
        }

        public DataSourceTables SourceTables
        {
            get { return _sourceTables; }
        }

        public DataSourceTable[] UniqueSourceTables
        {
            get 
            {
                DataSourceTables allSourceTables = new DataSourceTables();

                // This table's own source tables come first, then those of SqlColumns. A table is
                // skipped when List.Contains, using DataSourceTable equality, finds it already
                // present.
                foreach (DataSourceTable sourceTable in SourceTables.Concat(SqlColumns.SourceTables))
                    if (!allSourceTables.Contains(sourceTable))
                        allSourceTables.Add(sourceTable);

                return allSourceTables.ToArray();
            }
        }

        public void FillFromTable(DataTable table, string keyColumn, string valueColumn)
        {
            try
            {
                // Existing entries are cleared first. If rows repeat a key, the last row wins, and
                // a DBNull value becomes an empty string.
                this.Clear();
                foreach (DataRow dataRow in table.Rows)
                    this[dataRow[keyColumn].ToString()] = (Convert.IsDBNull(dataRow[valueColumn])) ? string.Empty : dataRow[valueColumn].ToString();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri napĺňaní časových značiek z tabuľky\n\n" + e.Message);
            }
        }
    }

    public class DataSourceTables : List<DataSourceTable>
    {
        public DataSourceTables()
        {
            // New collections default to not requiring a source-table selection.
            Selection = SourceTablesSelection.NotRequired;
        }

        public SourceTablesSelection Selection { get; set; }
    }

    public class ElementRefDataSet : Dictionary<MetaElementDescriptor, ElementRefData> { }

    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ElementRefData
    {
        private DataTimeStamps _dataTimeStamps = new DataTimeStamps();

        public ElementRefData() 
        {
            Data = null;
            // A new instance starts with no data table and no parent foreign keys, and RecordId
            // set to -1.
            RecordId = -1;
            ParentForeignKeys = null;
        }

        public DataTable Data { get; set; }

        public DataTimeStamps TimeStamps
        {
            get { return _dataTimeStamps; }
        }

        public int RecordId { get; set; }

        public ParentForeignKeys ParentForeignKeys { get; set; }
    }
    
    public class KeyListCollection : List<KeyList> { }
    public class KeyList : List<string> { }
    /// <summary>
    /// Each integer key maps to a collection of key lists, and each key list is a list of strings.
    /// </summary>
    public class CachedElementAllPossibleKeys : Dictionary<int, KeyListCollection> { }

    public class CachedElementDataInitValues : Dictionary<int, object> { }

    public class CachedElements : Dictionary<MetaElementDescriptor, MetaElement> { }

    public class CachedElementGroupKeys : Dictionary<int, MetaGroupKeys> { }

    public class CachedElementEmails : Dictionary<int, MetaEmails> { }

    public class CachedElementProperties : Dictionary<int, MetaProperties> { }
}
