/*
 * Describes a source table that tracks changes in one of two ways. Either it has a single change
 * column (ModifyDateTable), or it has a pair of valid-from and valid-to columns (RangeDataTable).
 * The constructor you call sets Type and fills the unused column names with empty strings. The
 * prefixed properties join Name and a column name with an underscore. Equality and hashing look
 * only at Name and Type, so two instances that differ only in column names count as the same
 * table.
 */
using System;
using nsEnums;

namespace nsMetaObjects {
  public class DataSourceTable : IEquatable<DataSourceTable> {
    public DataSourceTable(string tableName, string dataChangedColumn) {
      Name = tableName;
      Type = SourceTableType.ModifyDateTable;
      DataChangedColumn = dataChangedColumn;
      // Unused range columns are empty strings, not null, so their prefixed properties still
      // return "Name_".
      DataValidFromColumn = string.Empty;
      DataValidToColumn = string.Empty;
    }

    public DataSourceTable(string tableName, string dataValidFromColumn, string dataValidToColumn) {
      Name = tableName;
      Type = SourceTableType.RangeDataTable;
      DataChangedColumn = string.Empty;
      DataValidFromColumn = dataValidFromColumn;
      DataValidToColumn = dataValidToColumn;
    }

    public string Name { get; set; }

    public SourceTableType Type { get; set; }

    public string DataChangedColumn { get; set; }

    public string DataValidFromColumn { get; set; }

    public string DataValidToColumn { get; set; }

    public string DataChangedColumnWithDataTablePrefix {
      get {
        // Example: Name "Orders" with DataChangedColumn "Changed" gives "Orders_Changed".
        return Name + "_" + DataChangedColumn;
      }
    }

    public string DataValidFromColumnWithDaleTablePrefix {
      get {
        return Name + "_" + DataValidFromColumn;
      }
    }

    public string DataValidToColumnWithDaleTablePrefix {
      get {
        return Name + "_" + DataValidToColumn;
      }
    }

    public override int GetHashCode() {
      // Uses the same two fields as Equals, so equal tables always hash equally.
      return (Name + ((int)Type).ToString()).GetHashCode();
    }

    public override bool Equals(object obj) {
      if (obj == null || !(obj is DataSourceTable)) {
        return false;
      }
      return Equals((DataSourceTable)obj);
    }

    public bool Equals(DataSourceTable dataSourceTable) {
      if ((object)dataSourceTable == null) {
        return false;
      }
      return (Name == dataSourceTable.Name && Type == dataSourceTable.Type);
    }

    public static bool operator ==(DataSourceTable a, DataSourceTable b) {
      // The object casts force reference comparison; without them this operator would call itself
      // recursively.
      if ((object)a == (object)b) {
        return true;
      }
      if ((object)a == null || (object)b == null) {
        return false;
      }
      return a.Equals(b);
    }

    public static bool operator != (DataSourceTable a, DataSourceTable b) {
      return !(a == b);
    }
  }
}
