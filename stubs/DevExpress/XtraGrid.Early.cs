// Stand-in for DevExpress XtraGrid: the first grid types the base parts name (placeholder until the grid
// stand-in is complete; the grid files replace this one).
namespace DevExpress.XtraGrid.Views.Grid { public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways } }
namespace DevExpress.XtraGrid.Columns { public class GridColumnCollection : System.Collections.CollectionBase { } }
