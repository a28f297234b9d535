/*
 * Grid view that turns find-panel text into an all-words search and paints memo and rich text
 * cells itself, drawing a vertical scroll bar at the right edge of each such cell. The view
 * creates a DefaultPaintHelper whenever it is attached to a grid control and uses it from
 * CustomDrawCell. ScrollBarPaintHelper keeps one shared CustomScrollBar and a painter taken from
 * the default look and feel. CustomScrollBar exists so that the info built for it carries a
 * CustomScrollBarViewInfo, which DrawScrollBar casts to and fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Blending;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.Data.Helpers;
using DevExpress.Data.Filtering;
using nsCommon;

namespace nsComponents
{
    public class AdvancedGridView : GridView
    {
        // Ukazovateľ na inštanciu spinavého pomocníka
        private DefaultPaintHelper _defaultPaintHelper;

        public AdvancedGridView()
            : this(null)
        {
        }

        /// <summary>
        /// Groups open expanded by default, and group footers show only for expanded groups. The
        /// cell-drawing handler is attached once here for the life of the view.
        /// </summary>
        public AdvancedGridView(GridControl gridControl) : base(gridControl)
        {
            OptionsBehavior.AutoExpandAllGroups = true;
            GroupFooterShowMode = GroupFooterShowMode.VisibleIfExpanded;
            CustomDrawCell += AdvancedGridView_CustomDrawCell;
        }

        /// <summary>
        /// The paint helper is rebuilt for each new grid control before the base call and dropped
        /// when the view is detached, so custom cell drawing is skipped while no control is set.
        /// </summary>
        protected override void SetGridControl(GridControl newControl)
        {
            if (newControl != null)
            {
                _defaultPaintHelper = new DefaultPaintHelper(newControl);
            }
            else
            {
                _defaultPaintHelper = null;
            }

            base.SetGridControl(newControl);
        }

        /// <summary>
        /// Supplying the custom collection here is what lets the Columns property below cast
        /// base.Columns without getting null.
        /// </summary>
        protected override GridColumnCollection CreateColumnCollection()
        {
            return new AdvancedGridColumnCollection(this);
        }

        /// <summary>
        /// Hides the base property with new, so code holding the view as a GridView still sees the
        /// same object typed as GridColumnCollection.
        /// </summary>
        public new AdvancedGridColumnCollection Columns
        {
            get { return base.Columns as AdvancedGridColumnCollection; }
        }

        // http://supportcenter.devexpress.com/ticket/details/t211212/changing-text-to-search-for-in-grid-using-its-find-text-box
        // http://supportcenter.devexpress.com/ticket/details/a2216/how-can-i-make-uni-accent-insensitive-search-in-the-grid-find-panel
        // http://supportcenter.devexpress.com/ticket/details/a2272/how-to-display-the-find-panel-for-multiple-grids
        protected override CriteriaOperator ConvertGridFilterToDataFilter(CriteriaOperator criteria)
        {
            CriteriaOperator result = base.ConvertGridFilterToDataFilter(criteria);
            // A null base result with no find text means there is no filter at all.
            if (object.Equals(result, null) && String.IsNullOrEmpty(FindFilterText)) return null;

            string findPanelText = String.Empty;
            string word = String.Empty;

            // When there is no find text, the base result is returned without change.
            if (String.IsNullOrEmpty(FindFilterText))
            {
                return result;
            }

            // Builds a query in which every word after the first carries a '+' prefix unless it
            // already has one. For "red  car +blue" the empty item from the double space is
            // skipped, and the result is "red +car +blue".
            foreach (var item in FindFilterText.Split(' '))
            {
                word = item.Trim();
                if (String.IsNullOrEmpty(item)) continue;
                findPanelText = findPanelText + (String.IsNullOrEmpty(findPanelText) ? String.Empty : " " + (word.StartsWith("+") ? String.Empty : "+")) + 
                    word;
            }

            // The columns to search come from the base view's GetFindToColumnsCollection, called
            // by name through DynamicObject.ExecuteMethod. If that call returns something other
            // than an ICollection, the parser gets null.
            ICollection gridFindToColumnsCollection = DynamicObject.ExecuteMethod(this, "GetFindToColumnsCollection") as ICollection;
            FindSearchParser parser = new FindSearchParser();
            FindSearchParserResults viewSearchResult = parser.Parse(findPanelText, gridFindToColumnsCollection);
            viewSearchResult.AppendColumnFieldPrefixes();
            // The parsed terms get column field prefixes and are turned into a full-text contains
            // criterion, which is combined with the incoming criteria by AND.
            CriteriaOperator helper = DevExpress.Data.Filtering.DxFtsContainsHelper.Create(viewSearchResult);
            return helper & criteria;
        }

        /// <summary>
        /// Takes over drawing only for memo and rich text columns, and only while a paint helper
        /// exists. All other cells keep the default drawing.
        /// </summary>
        private void AdvancedGridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (!(e.Column.ColumnEdit is RepositoryItemMemoEdit || e.Column.ColumnEdit is RepositoryItemRichTextEdit) ||
                _defaultPaintHelper == null)
            {
                return;
            }

            // Setting Handled stops the grid's own drawing, so only the content drawn next and the
            // scroll bar image appear in the cell.
            e.Handled = true;

            _defaultPaintHelper.DefaultDrawContent(e);

            // The scroll bar is only painted over the cell's right edge; no scroll bar control is
            // placed in the cell.
            ScrollBarPaintHelper.DrawScrollBar(e.Cache, e.Bounds);
        }
    }

    /// <summary>
    /// Vlastný ScrollBar, poskytuje vlastný CreateScrollBarViewInfo
    /// </summary>
    [System.ComponentModel.DesignerCategory("")]
    class CustomScrollBar : DevExpress.XtraEditors.VScrollBar
    {
        public CustomScrollBar()
        {
        }

        /// <summary>
        /// Returning the custom view info is what lets DrawScrollBar cast info.ViewInfo to
        /// CustomScrollBarViewInfo.
        /// </summary>
        protected override DevExpress.XtraEditors.ViewInfo.ScrollBarViewInfo CreateScrollBarViewInfo()
        {
            return new CustomScrollBarViewInfo(this);
        }
    }

    /// <summary>
    /// ViewInfo vlastného ScrollBaru, ktorý sa kreslí na mieste bunky (ScrollBarOffset)
    /// </summary>
    class CustomScrollBarViewInfo : DevExpress.XtraEditors.ViewInfo.ScrollBarViewInfo
    {
        public CustomScrollBarViewInfo(ScrollBarBase scrollBar)
            : base(scrollBar)
        {
        }

        /// <summary>
        /// Location of the cell where the bar is drawn. Reset clears it so that a value from an
        /// earlier cell is not kept.
        /// </summary>
        public Point ScrollBarOffset { get; set; }

        public override void Reset()
        {
            base.Reset();
            ScrollBarOffset = Point.Empty;
        }
    }

    /// <summary>
    /// Spinavý pomocník
    /// </summary>
    class DefaultPaintHelper
    {

        // Ukazovateľ na inštanciu pomocníka kontajnerov editorov
        private GridEditorContainerHelper _containerHelper;

        /// <summary>
        /// Spinavý pomocník
        /// </summary>
        /// <param name="gridControl">pointer na grid</param>
        public DefaultPaintHelper(GridControl gridControl)
        {
            // The container helper draws editors for the given grid control, so each helper is
            // tied to one control.
            _containerHelper = new GridEditorContainerHelper(gridControl);
        }

        /// <summary>
        /// Vykreslenie obsahu bunky
        /// </summary>
        /// <param name="e">Inštancia RowCellCustomDrawEventArgs udalosti CustomDrawCell</param>
        public void DefaultDrawContent(RowCellCustomDrawEventArgs e)
        {
            // e.Cell must be a GridCellInfo. Its editor and view info are drawn at the location of
            // the cell value rectangle.
            GridCellInfo info = e.Cell as GridCellInfo;

            _containerHelper.DrawCellEdit(new DevExpress.Utils.Drawing.GraphicsInfoArgs(e.Cache, e.Bounds), info.Editor,
                info.ViewInfo, e.Appearance, info.CellValueRect.Location);
        }
    }

    /// <summary>
    /// Farbenie vlastného ScrollBaru
    /// </summary>
    static class ScrollBarPaintHelper
    {
        // Premenná obsahujúca vlastný ScrollBar
        private static DevExpress.XtraEditors.VScrollBar _scrollBar;
        // Premenná obsahujúca inštanciu painter-a pre vlastný ScrollBar
        private static ScrollBarPainterBase _painter;

        /// <summary>
        /// Runs once before first use. It creates the shared scroll bar and painter, then
        /// subscribes to default look-and-feel style changes through the main GUI thread helper so
        /// that the painter follows skin changes.
        /// </summary>
        static ScrollBarPaintHelper()
        {
            _scrollBar = new CustomScrollBar();

            CreatePainter();

            nsCommon.MDI.Threads.MDIx.MainGuiThreadSafeExecution((MethodInvoker)delegate { DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += new EventHandler(DefaultStyleChanged); });
        }

        private static void DefaultStyleChanged(object sender, EventArgs e)
        {
           CreatePainter();
        }

        /// <summary>
        /// Replaces the shared painter with the one for the current default look and feel.
        /// </summary>
        private static void CreatePainter()
        {
          _painter = LookAndFeelScrollBarPainter.GetPainter(DevExpress.LookAndFeel.UserLookAndFeel.Default);
        }

        /// <summary>
        /// bounds is a copy of the caller's rectangle, so moving it here does not change the cell
        /// bounds. Example: a cell at X 100 with width 200 ends at 300; with a bar width of 17, the
        /// bar starts at 282, is 17 wide and leaves one pixel free at the right.
        /// </summary>
        public static void DrawScrollBar(GraphicsCache cache, Rectangle bounds)
        {
            bounds.X = bounds.Right - _scrollBar.Width - 1;
            bounds.Width = _scrollBar.Width;
            // The shared bar is resized to the cell's height before the info is built from it.
            _scrollBar.Height = bounds.Height;

            // Vygenerujem inštanciu triedy obsahujúcej všetky potrebné informácie na vykreslenie ScrollBaru a vykreslím ho
            ScrollBarInfoArgs info = new ScrollBarInfoArgs(cache, bounds,
                AppearanceObject.ControlAppearance, AppearanceObject.ControlAppearance, _scrollBar);

            (info.ViewInfo as CustomScrollBarViewInfo).Reset();
            (info.ViewInfo as CustomScrollBarViewInfo).ScrollBarOffset = bounds.Location;

            // The view info is reset and given the cell's location before painting, so each call
            // draws with fresh state even though the bar and painter are shared.
            _painter.DrawObject(info);
        }
    }
}
