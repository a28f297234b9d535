using DevExpress.XtraGrid.Columns;

namespace nsComponents
{
    /// <summary>
    /// Prevzatý GridColumnCollection component
    /// </summary>
    public class AdvancedGridColumnCollection : GridColumnCollection
    {
        #region Events

        public event ColumnChangedHandler ColumnChanged;
        public delegate void ColumnChangedHandler(AdvancedGridColumn gridColumn);

        public event ColumnSetHandler ColumnSet;
        public delegate void ColumnSetHandler(AdvancedGridColumn oldGridColumn, AdvancedGridColumn newGridColumn, int index);

        public event ColumnInsertHandler ColumnInsert;
        public delegate void ColumnInsertHandler(AdvancedGridColumn gridColumn, int index);

        public event ColumnRemoveHandler ColumnRemove;
        public delegate void ColumnRemoveHandler(AdvancedGridColumn gridColumn, int index);

        public event CollectionClearHandler CollectionClear;
        public delegate void CollectionClearHandler();

        #endregion

        public AdvancedGridColumnCollection(AdvancedGridView view) : base(view)
        {
        }

        /// <summary>
        /// Columns the grid creates on its own, for example when restoring a layout, come out as
        /// text columns, so every entry in this collection is an AdvancedGridColumn and the casts
        /// below hold.
        /// </summary>
        protected override GridColumn CreateColumn()
        {
            return new AdvancedGridTextColumn();
        }

        protected override void OnChanged(GridColumn column)
        {
            base.OnChanged(column);
            if (ColumnChanged != null)
                ColumnChanged((AdvancedGridColumn) column);
        }

        protected override void OnInsertComplete(int index,
                                                 object obj)
        {
            base.OnInsertComplete(index, obj);
            // Only AdvancedGridColumn instances are expected here; inserting a plain GridColumn
            // makes this cast throw after the base insert has already completed.
            var column = (AdvancedGridColumn) obj;
            // Refresh the values to be able to restore visibility/indexes after column data change
            if (column.VisibleIndex >= 0)
                column.VisibleIndex = column.VisibleIndex;
            // Reassigning SortIndex reruns the sort index recalculation across all columns of the
            // view, now that this column is in the collection.
            if (column.SortIndex >= 0)
                column.SortIndex = column.SortIndex;
            if (ColumnInsert != null)
                ColumnInsert(column, index);
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            if (CollectionClear != null)
                CollectionClear();
        }

        protected override void OnRemoveComplete(int index,
                                                 object obj)
        {
            base.OnRemoveComplete(index, obj);
            if (ColumnRemove != null)
                ColumnRemove((AdvancedGridColumn) obj, index);
        }

        protected override void OnSetComplete(int index,
                                              object oldValue,
                                              object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            if (ColumnSet != null)
                ColumnSet((AdvancedGridColumn) oldValue, (AdvancedGridColumn) newValue, index);
        }

        /// <summary>
        /// Indexer of columns specified by index
        /// </summary>
        public new AdvancedGridColumn this[int index]
        {
            get { return base[index] as AdvancedGridColumn; }
        }

        /// <summary>
        /// Indexer of columns specified by field name
        /// </summary>
        public new AdvancedGridColumn this[string fieldName]
        {
            get { return base[fieldName] as AdvancedGridColumn; }
        }

        /// <summary>
        /// Aplikuje obmedzenia šírky stplcov na load stav v prípadoch, keď nie sú individuálne prepísané pre každý stpec
        /// </summary>
        public virtual void ApplyRestrictionsForWidthOnLoad()
        {
            try
            {
                // A zero MinWidthOnLoad or MaxWidthOnLoad is the default and means no limit, so
                // that bound is skipped. When both are set and the width reaches both bounds, the
                // max check runs second and wins.
                foreach (AdvancedGridColumn column in this)
                {
                    // Apply MinWidth from column if not overridden by user
                    if (!column.HasDefaultMinWidthOnLoad &&
                        column.VisibleWidth <= column.MinWidthOnLoad)
                    {
                        // Forces the next setting assignment to set properly the new value
                        column.Width = column.MinWidthOnLoad + 1;
                        // Assigning a value the column may already hold is stepped through a
                        // different value first, so the final assignment is a real change.
                        column.Width = column.MinWidthOnLoad;
                    }
                    // Apply MaxWidth from column if not overridden by user
                    if (!column.HasDefaultMaxWidthOnLoad &&
                        column.VisibleWidth >= column.MaxWidthOnLoad)
                    {
                        // Forces the next setting assignment to set properly the new value
                        column.Width = column.MaxWidthOnLoad + 1;
                        column.Width = column.MaxWidthOnLoad;
                    }
                }
            }
            catch (System.Exception err)
            {
                // Only the message of the inner exception is kept; its type and stack trace are
                // dropped.
                throw new System.Exception("Chyba pri nastavovaní šírok stĺpcov aplikovaných pri aktualizácii dát" +
                                           "\n\n" + err.Message);
            }
        }
    }
}
