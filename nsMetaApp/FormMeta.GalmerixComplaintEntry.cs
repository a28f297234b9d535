using System.Drawing.Printing;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using nsCommon;
using nsCommon.MDI;
using nsDB;
using nsInterfaces;
using nsMetaObjects;
using System.Windows;
using DevExpress.XtraReports.Parameters;
using nsAppObjects;
using nsComponents;
using nsEmailServices;
using nsEnums;
using DevExpress.XtraCharts;
using DevExpress.Utils;

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm
    {
        /// <summary>
        /// Public entry point for the complaint-report export. The layout file and export file name
        /// prefix are passed through unchanged to Uniq_ExportReklamaciaFillReport.
        /// </summary>
        public void Galmerix_ExportReklamacia(string fileReportLayout, string fileExportPrefix)
        {
            Uniq_ExportReklamaciaFillReport(fileReportLayout, fileExportPrefix);
        }
    }
}
