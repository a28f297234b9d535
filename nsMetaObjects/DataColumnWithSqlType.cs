/*
 * Extends a DataColumn with database metadata: SQL type and default text, a primary key flag, a
 * referenced foreign key column, a unique constraint's table and name, the column's database name
 * and a DataColumnState. Setters only store values and check nothing against the column's own
 * DataType or constraints. Which constructor is used decides the initial state.
 */
using System.Data;
using nsEnums;
using nsDB;

namespace nsMetaObjects
{
    public class DataColumnWithSqlType : DataColumn
    {
        private string _sqlType;
        private string _sqlDefaultValue;

        private bool _bPrimaryKey;
        private DataColumn _colDestinationWithPK;

        private string _nameTable;
        private string _nameUniqueConstraint;

        private string _nameColumnInDb;
        public string ColumnNameInDb
        {
            get { return _nameColumnInDb; }
            set { _nameColumnInDb = value; }
        }


        public DataColumnState State
        {
            get { return _state; }
            set { _state = value; }
        }
        public string SqlType { get { return _sqlType; } set { _sqlType = value; } }
        public string SqlDefaultValue { get { return _sqlDefaultValue; } set { _sqlDefaultValue = value; } }

        public DataColumn DestinationColumnWithPK { get { return _colDestinationWithPK; } set { _colDestinationWithPK = value; } }

        public bool PrimaryKey { get { return _bPrimaryKey; } set { _bPrimaryKey = value; } }

        public string NameTable { get { return _nameTable; } set { _nameTable = value; } }
        public string NameConstraint { get { return _nameUniqueConstraint; } set { _nameUniqueConstraint = value; } }

        /// <summary>
        /// Field initializers run before either constructor body, so this New default is always
        /// replaced: Normal by the name constructor, New again by the copy constructor.
        /// </summary>
        private DataColumnState _state = DataColumnState.New;

        public DataColumnWithSqlType(string nameCol)
            : base(nameCol)
        {
            this._state = DataColumnState.Normal;
        }
        /// <summary>
        /// Copies only the name and AllowDBNull from col; its DataType, default value and other
        /// settings stay at DataColumn defaults.
        /// </summary>
        public DataColumnWithSqlType(DataColumn col)
            : base(col.ColumnName)
        {
            this.ColumnName = col.ColumnName;
            this.AllowDBNull = col.AllowDBNull;
            this.State = DataColumnState.New;
        }
        public void SetForeignKeyDestination(DataColumn column)
        {
            this.DestinationColumnWithPK = column;
        }
        public void SetForeignKeyDestination(string nameTable, string nameColumn)
        {
            // The target is looked up by name among the columns of the table that DB.GetEmptyData
            // returns for nameTable; DataColumnCollection's string indexer gives null for an
            // unknown name, so the destination can end up null.
            this.SetForeignKeyDestination(DB.GetEmptyData(nameTable).Columns[nameColumn]);
        }
        public void SetUniqueConstraint(string nameTable, string nameConstraint)
        {
            _nameTable = nameTable;
            _nameUniqueConstraint = nameConstraint;
        }
    }
}
