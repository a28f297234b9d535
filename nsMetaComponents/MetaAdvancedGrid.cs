/*
 * Wraps the labelled grid base as a meta component whose label starts hidden. Explicit interface
 * members pass through to the inherited members: the data source, the selected row and an
 * access-rights setter. Code that holds the grid as IMetaComponentRef or IMetaComponent therefore
 * reaches the base state.
 */
namespace nsMetaComponents
{
	using System.ComponentModel.Design;
	using System.Data;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
    using nsComponents;
    using nsEnums;
    using nsInterfaces;
    using nsMetaObjects;
    using nsCommon;
    using nsCommon.MDI.Threads;
	
    [ToolboxBitmap(typeof(DevExpress.XtraGrid.GridControl))]
	public class MetaAdvancedGrid : MetaAdvancedGridWithLabel, IMetaComponent, IMetaAnalysable, IAccessRights, IData, IMetaComponentRef, ILson
    {
        public MetaAdvancedGrid()
        {
            LabelVisible = false;
        }

        #region Explicitna implementacie interfacov
        BindingSource IMetaComponentRef.DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = value; }
        }

        /// <summary>
        /// In case that no row is selected, returns empty DataRow. DataRow is only null in design time.
        /// </summary>
        DataRow IMetaComponentRef.SelectedRow
        {
            get { return SelectedRow; }
        }

        /// <summary>
        /// Write-only through IMetaComponent; the value goes straight to the inherited
        /// AccessRights.
        /// </summary>
        nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights { set { base.AccessRights = value; } }

        #endregion
    }
}
