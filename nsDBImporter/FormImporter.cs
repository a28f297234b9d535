using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsComponents.Forms;
using nsDB;
using nsMetaAppServices;
using nsMetaObjects;
using Npgsql;

namespace nsDBImporter
{
    /// <summary>
    /// Import okna z Excelu: zobrazí riadky prvého hárku súboru (1. riadok = názvy stĺpcov), priradí stĺpce
    /// poliam okna (podľa popisu alebo dátového stĺpca) a po potvrdení uloží každý riadok ako nový záznam okna.
    /// </summary>
    public partial class FormImporter : FormBase
    {
        private MetaElement _window;
        private DataTable _fileData;
        // prvky okna tak, ako ich okno vkladá do AllControls: podľa nich sa skladá výber a ukladanie dát okna
        private List<Control> _windowControls;
        // stĺpec súboru -> dátový stĺpec okna
        private readonly Dictionary<string, string> _columnFields = new Dictionary<string, string>();

        public override int RecordId
        {
            get { return -1; }
        }

        [System.ComponentModel.Browsable(false)]
        public override bool RecordDeleted { get; set; }

        [System.ComponentModel.Browsable(false)]
        public override bool FormDataChanged
        {
            get { return false; }
        }

        public FormImporter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// initParameters: cesta k súboru .xlsx a okno (MetaElement), do ktorého sa záznamy importujú
        /// </summary>
        public override void Init(object[] initParameters)
        {
            try
            {
                _window = (MetaElement)initParameters[1];
                _fileData = ExcelFiles.ReadExcelDocument((string)initParameters[0]);
                _windowControls = _window.ChildElements.Select(element => new Control { Tag = element }).ToList();

                // polia okna sú dátové stĺpce, ktoré okno načítava a ukladá
                DataTable windowData = DataProcessing.GetData(-1, _window, _windowControls, false);
                List<string> unmatchedColumns = new List<string>();

                foreach (DataColumn column in _fileData.Columns)
                {
                    MetaElement field = _window.ChildElements.FirstOrDefault(element => !element.GuiElementHasAlias && element.HasTabColumn && windowData.Columns.Contains(element.TabColumn)
                                                                                      && (SameName(column.ColumnName, element.TabColumn) || SameName(column.ColumnName, Caption(element))));
                    if (field != null)
                        _columnFields[column.ColumnName] = field.TabColumn;
                    else
                        unmatchedColumns.Add(column.ColumnName);
                }

                MDI.MainGuiThreadSafeExecution(() =>
                {
                    Text = "Import z Excelu - " + Caption(_window);
                    _gridRows.DataSource = _fileData;
                    _labelColumns.Text = "Súbor: " + initParameters[0] + "\nRiadkov: " + _fileData.Rows.Count + ", priradené stĺpce: " + string.Join(", ", _columnFields.Select(cf => cf.Key + " -> " + cf.Value))
                                         + (unmatchedColumns.Count > 0 ? "\nStĺpce bez poľa okna (neimportujú sa): " + string.Join(", ", unmatchedColumns) : string.Empty);
                    _buttonImport.Enabled = _columnFields.Count > 0 && _fileData.Rows.Count > 0;
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii okna na import dát zo súboru\n\n" + ex.Message);
            }
        }

        public override void ShowData(int recordId, object info)
        {
        }

        private static string Caption(MetaElement element)
        {
            MetaProperty caption = element.AllProperties["Caption"] ?? element.AllProperties["Text"];
            return caption != null ? caption.Value : null;
        }

        private static bool SameName(string columnName, string name)
        {
            return name != null && string.Equals(columnName.Trim(), name.Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Uloží každý riadok súboru ako nový záznam okna tak, ako okno ukladá nový záznam: vytvorí záznam, načíta ho,
        /// zapíše hodnoty polí, dátum a autora zmeny a platnosť od. Vráti počet importovaných záznamov.
        /// </summary>
        public int ImportRows()
        {
            int count = 0;

            foreach (DataRow fileRow in _fileData.Rows)
            {
                int recordId = DataProcessing.AddNewDataRecord(_window);
                DataTable data = DataProcessing.GetData(recordId, _window, _windowControls, false);
                DataRow row = data.Rows[0];

                foreach (KeyValuePair<string, string> columnField in _columnFields)
                    row[columnField.Value] = FieldValue(fileRow[columnField.Key], data.Columns[columnField.Value].DataType);

                row[_window.DataChangedColumn] = DB.SystemDateTime;
                row[_window.DataChangedByFkColumn] = Access.CurrentUserId;
                row[_window.DataValidFromColumn] = row[_window.DataChangedColumn];

                DB.Update(DataProcessing.DataSelect(_window, _windowControls, false), data, new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId));
                count++;
            }

            return count;
        }

        /// <summary>
        /// Prázdna bunka je NULL; dátum, ktorý Excel uložil ako číslo, sa prevedie na dátum. Ostatné hodnoty prevedie riadok dát.
        /// </summary>
        private static object FieldValue(object value, Type fieldType)
        {
            double excelDate;

            if (value == DBNull.Value || value.ToString() == string.Empty)
                return DBNull.Value;

            if (fieldType == typeof(DateTime) && double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out excelDate))
                return DateTime.FromOADate(excelDate);

            return value;
        }

        private void _buttonImport_Click(object sender, EventArgs e)
        {
            int count = -1;

            MDI.ShowProgressBar(() =>
            {
                try
                {
                    count = ImportRows();
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri importe dát zo súboru\n\n" + ex.Message);
                }
            });

            // pri chybe ju oznámil priebeh a okno ostáva otvorené
            if (count < 0)
                return;

            MDI.ShowMessageBox("Importovaných záznamov: " + count, "Import z Excelu", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Close();
        }
    }
}
