/*
 * Holds the members and window-closing logic of FormMeta, a metadata-driven form. Clicking close
 * on the close-window strip sets the _formClosing flag and then closes the host form.
 * FormMeta_RemoveHandlerCloseFormEventEvent detaches FormMeta_FormClosing from the host form's
 * FormClosing event, and then detaches itself from that form's RemovedHandlerCloseFormEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsComponents;
using nsConstants;
using nsDB;
using nsEnums;
using nsExceptions;
using nsInterfaces;
using nsMetaObjects;

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
    {
        #region members

		private Reports _allGlobalReports;
        private const string _printSplitButtonName = "PrintSplitButton"; 
        private const string _printMenuItemName = "PrintMenuItem";
        private const string _exportSplitButtonName = "ExportSplitButton";
        private const string _exportMenuItemName = "ExportMenuItem";

        private bool _formClosing = false;
        private bool _formClosingCanceled = false;

        private int _reportPageHeaderPrintCount;
        private const int ELEMENTID_PROFIT_BY_PERIOD_START_DATE = 1108;
        private const int ELEMENTID_PROFIT_BY_PERIOD_END_DATE = 1109;
        private const int ELEMENTID_PROFIT_BY_PERIOD_GRANULARITY = 1110;
        private const int ELEMENTID_PROFIT_BY_PERIOD_DETAIL_CHECKBOX = 1111;
        private const int ELEMENTID_STOCK_VALUE_DATE = 1103;
        private const int ELEMENTID_STOCK_VALUE_GRAPH_DETAIL = 1104;
        private List<string> AllInvoiceTypeStrings;
        #endregion

        #region private region

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.ToolStrip _toolStripCloseWindow;
        protected System.Windows.Forms.ToolStripButton _toolStripButtonSave;
        protected System.Windows.Forms.ToolStripButton _toolStripButtonSaveAndNew;
        protected System.Windows.Forms.ToolStripButton _toolStripButtonCancel;
        protected System.Windows.Forms.ToolStrip _toolStripExport;
        protected System.Windows.Forms.ToolStripButton _toolStripButtonReload;
        protected System.Windows.Forms.ToolStripButton _toolStripButtonPrint;
        protected System.Windows.Forms.ToolStripButton _toolStripButtonExport;
        protected CustomToolStripContainer _customToolStripContainer;

        #endregion
         
        /// <summary>
        /// The flag is set before Close so that it is already true when Close raises the host
        /// form's FormClosing event.
        /// </summary>
        private void ToolStripCloseWindow_OnClose(object sender, ToolStripButtonWithLabelEventArgs e)
        {
            _formClosing = true;
            this.FindForm().Close();
        }

        private void FormMeta_RemoveHandlerCloseFormEventEvent(object sender, EventArgs e)
        {
            // Removing a newly built delegate works because delegate equality compares target and
            // method. The handler then unsubscribes itself, so it runs at most once for each
            // subscription. The cast assumes the host form is a FormMeta; any other form type
            // throws InvalidCastException.
            this.FindForm().FormClosing -= new System.Windows.Forms.FormClosingEventHandler(this.FormMeta_FormClosing);
            ((FormMeta)this.FindForm()).RemovedHandlerCloseFormEvent -= FormMeta_RemoveHandlerCloseFormEventEvent;
        }


        }
}
