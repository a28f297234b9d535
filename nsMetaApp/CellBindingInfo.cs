/*
 * Holds the column name, text alignment and format string that describe how one report cell is
 * bound.
 */
namespace nsMetaApp{
    #region internal class CellBindingInfo
    internal class CellBindingInfo
    {
        public string ColumnName = "";
        public DevExpress.XtraPrinting.TextAlignment 
            TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
        public string FormatString = "";
    }
    #endregion CellBindingInfo
}
