/*
 * Lists every meta element in MetaData.AllElements in a grid and opens an analyzer window for the
 * element the user picks. Init must run after the constructor: it adds the columns to the grid
 * that InitializeComponent built, sets the key column, and only then binds the table. A row
 * double-click and the grid's edit button both go through one handler, which turns the data row
 * into a MetaElement and asks MDI to show FormAnalyzer. Escape closes the form, and disposal also
 * runs through MDI's GUI-thread helper. Init and the input handlers rethrow failures as a new
 * Exception, with a Slovak context line before the original message.
 */
using System;
using System.Windows.Forms;
using nsComponents;
using nsComponents.Forms;
using nsCommon.MDI;
using nsMetaObjects;


namespace nsMetaAnalyzer
{
    public partial class FormElements : FormBase
    {
        /// <summary>
        /// Plain stored flag; nothing in this class sets or reads it.
        /// </summary>
        public override bool Initialized { get; set; }
        /// <summary>
        /// The list is not tied to one record, so this is fixed at -1. The double-click handler
        /// passes the same -1 on to MDI.ShowForm.
        /// </summary>
        public override int RecordId
        {
            get { return -1; }
        }
        /// <summary>
        /// Browsable(false) keeps this property out of the designer's property grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool RecordDeleted { get; set; }
        [System.ComponentModel.Browsable(false)]
        public override bool FormDataChanged
        {
            // Always reports no unsaved changes, because the form only displays rows.
            get { return false; }
        }

        public FormElements()
        {
            // Only builds the empty grid control. Columns and data are added later in Init.
            InitializeComponent();
        }

        //-----------------------------------------------------------------------------
        public override void Init(object[] initParams)
        {
            try
            {
                // Each column gets the same text twice, the name of a field in the source table,
                // and a running index. The indexes go from 0 to 26 in the order the columns are
                // added.
                _gridElements.Columns.Add(new AdvancedGridTextColumn("ID", "ID", "elementid", 0));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("Name", "Name", "elementname", 1));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("Description", "Description", "elementdescription", 2));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("ElementType", "ElementType", "elementtype", 3));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("IsBroken", "IsBroken", "iselementbroken", 4));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("ParentElementFk", "ParentElementFk", "parentelementfk", 5));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("RefElementFk", "RefElementFk", "refelementfk", 6));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("ElementData", "ElementData", "elementdata", 7));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DataProperty", "DataProperty", "dataproperty", 8));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DataDefault", "DataDefault", "datadefault", 9));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("ZIndex", "ZIndex", "zindex", 10));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DisplayData", "DisplayData", "displaydata", 11));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("HasData", "HasData", "hasdata", 12));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("IsReferencingData", "IsReferencingData", "isreferencingdata", 13));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("IsWindow", "IsWindow", "iswindow", 14));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("IsRootWindow", "IsRootWindow", "isrootwindow", 15));
                // This field name is upper-case, "TABLE", unlike the lower-case names of the other
                // fields.
                _gridElements.Columns.Add(new AdvancedGridTextColumn("Table", "Table", "TABLE", 16));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("TabColumn", "TabColumn", "tabcolumn", 17));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("TabPkColumn", "TabPkColumn", "tabpkcolumn", 18));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("MasterKeyFk", "MasterKeyFk", "masterkeyfk", 19));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("RefTabDale", "RefTabDale", "reftabdale", 20));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("RefTabDalePkColumn", "RefTabDalePkColumn", "reftabdalepkcolumn", 21));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DataValidFromColumn", "DataValidFromColumn", "datavalidfromcolumn", 22));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DataChangedColumn", "DataChangedColumn", "datachangedcolumn", 23));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DataValidToColumn", "DataValidToColumn", "datavalidtocolumn", 24));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DataCreatedByFkColumn", "DataCreatedByFkColumn", "datacreatedbyfkcolumn", 25));
                _gridElements.Columns.Add(new AdvancedGridTextColumn("DataChangedByFkColumn", "DataChangedByFkColumn", "datachangedbyfkcolumn", 26));
                // Key must name an existing field. The edit-button handler reads SelectedRow[Key]
                // to get the key value.
                _gridElements.Key = "elementid";
                // Binding the data comes last, after all the columns and the key exist.
                _gridElements.DataSourceTable = MetaData.AllElements;
            }
            catch(Exception ex)
            { 
                // The new exception carries only the original message text, placed after a blank
                // line.
                throw new Exception("Chyba pri inicializácii okna so zoznamom elementov\n\n" + ex.Message);
            }
        }
        //-----------------------------------------------------------------------------
        public override void ShowData(int recordId, Object info)
        {
        }
        //-----------------------------------------------------------------------------
        void _gridElements_GridRowDoubleClick(AdvancedGrid sender, EventArgs e, int rowHandle, System.Data.DataRow dataRow, object keyValue)
        {
            try
            { 
                // The whole selected DataRow is wrapped into a MetaElement. rowHandle and keyValue
                // are not used here.
                MetaElement me = MetaElement.Create(dataRow, true);  
       
                // Opens FormAnalyzer from MetaAnalyzer.dll with empty init parameters and this
                // form's RecordId (-1). The MetaElement goes in the last argument.
                MDI.ShowForm("MetaAnalyzer.dll", "nsMetaAnalyzer.FormAnalyzer", "analyzer", new object[0], RecordId, me);
            }
            catch(Exception ex)
            {
                throw new Exception("Chyba pri otváraní analyzátora pre zvolený element\n\n" + ex.Message);
            }
        }
        //-----------------------------------------------------------------------------
        private bool _gridElements_GridToolStripButtonEditClick(AdvancedGrid sender, EventArgs e)
        {
            try
            {
                // Reuses the double-click path for the selected row. The -1 row handle has no
                // effect, because the handler only reads dataRow.
                _gridElements_GridRowDoubleClick(sender, e, -1, _gridElements.SelectedRow, _gridElements.SelectedRow[_gridElements.Key]);
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri otváraní analyzátora pre zvolený element\n\n" + ex.Message);
            }
        }
        //-----------------------------------------------------------------------------
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            try
            {
                // Close is queued through MDI's thread helper, and the key still reaches base
                // processing below.
                if (keyData == System.Windows.Forms.Keys.Escape)
                    MDI.MainGuiThreadSafeExecution((System.Windows.Forms.MethodInvoker) delegate() { Close(); });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní stlačenia klávesy\n\n" + ex.Message);
            }
            // Every key is passed on to the base class, Escape included.
            return base.ProcessCmdKey(ref msg, keyData);
        }
        //-----------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Component and base disposal both run inside MDI's GUI-thread helper, not directly on
            // the calling thread.
            MDI.MainGuiThreadSafeExecution((System.Windows.Forms.MethodInvoker) delegate()
            {
                // components starts out null, so the null check keeps disposal from failing when
                // no components were added.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            });
        }
    }
}
