using System.Data;
using DevExpress.XtraReports.UI;
using nsDB;

// FormMeta_Calrenix.cs is shared with the CalrenixAuto product and calls that product's project
// settings, session and report helpers; here they answer for this application, which is not
// CalrenixAuto.
namespace nsMetaApp
{
    public enum ProjectName { MetaApp, CalrenixAuto }

    public static class ProjectConfiguration
    {
        public static ProjectName ProjectName() { return nsMetaApp.ProjectName.MetaApp; }
    }

    public static class ProjectConstants
    {
        /// <summary>The decimal separator the stored numbers are written with.</summary>
        public const string AlwaysDecimalSeparator = ".";
    }

    public static class Session
    {
        /// <summary>The cash register's workshop name; this application has no cash register.</summary>
        public static string CashRegisterReceiveInvoiceName = string.Empty;

        /// <summary>The name of the user's storage: the application's schema.</summary>
        public static string GetMyStorageName() { return DB.Login; }
    }

    public static class oFunctions
    {
        public static DataSet FillDataSet(string sql)
        {
            var dataSet = new DataSet();
            dataSet.Tables.Add(DB.GetDataTableFromSql(sql));
            return dataSet;
        }

        /// <summary>The firm's own data (data_moja_firma) as the data source of the firm sub-report.</summary>
        public static void ReportFirmInfo(ref XRSubreport subreport)
        {
            subreport.ReportSource.DataSource = DB.GetDataTableFromSql(string.Format("SELECT * FROM {0}.data_moja_firma WHERE id = 1", DB.LoginWithQuotes));
        }
    }

    /// <summary>
    /// The material-and-labour sub-report of the work order sheets: its item lines, the values it
    /// prints and the labels the sheets hide or clear.
    /// </summary>
    public class ReportObj_wl : XtraReport
    {
        /// <summary>One line per item of its data: name, amount, unit, price and total with VAT.</summary>
        public ReportObj_wl()
        {
            var row = new XRTableRow();
            foreach (var column in new[] { "Nazov", "Mnozstvo", "JednotkaKod", "CenaS_DPH", "CenaCelkomS_DPH" })
            {
                var cell = new XRTableCell();
                cell.DataBindings.Add(new XRBinding("Text", null, column, ""));
                row.Cells.Add(cell);
            }
            var table = new XRTable();
            table.Rows.Add(row);
            var detail = new DetailBand();
            detail.Controls.Add(table);
            Bands.Add(detail);
        }

        public string Autozoznam { get; set; }
        public decimal DPHPraca { get; set; }
        public decimal DPH { get; set; }
        public decimal Zlava { get; set; }
        public string Cislo { get; set; }
        public string TypList { get; set; }
        public decimal SumaPraca { get; set; }
        public decimal SumaMaterial { get; set; }
        public string Km { get; set; }
        public string Spz { get; set; }
        public string Datum { get; set; }
        public XRLabel TxZlava = new XRLabel();
        public XRLabel TxSadzbaDPHPraca = new XRLabel();
        public XRLabel TxSadzbaDPHMaterial = new XRLabel();
        public XRLabel TxPriemPoh = new XRLabel();
        public XRLabel TxMeno = new XRLabel();
        public XRLabel TxDatum = new XRLabel();
        public XRLabel TxPodpisovyLimit = new XRLabel();
        public XRLabel lbZoznam = new XRLabel();
        public XRLabel LabelInfolabel = new XRLabel();

        public DataTable DataSourceForReport_wl
        {
            get { return DataSource as DataTable; }
            set { DataSource = value; }
        }
    }
}
