/*
 * Fills a saved XtraReport layout with data from the open form and exports it as a PDF file chosen
 * by the user. Values come from three places: the form's combo boxes, the current record in Data,
 * and two database lookups (the customer linked to this record, and the first valid row of
 * data_moja_firma). Each value is written into the report control with the matching name through
 * SetReportControlText. The report document is built only after every control has been filled. The
 * file is then written inside a progress-bar call, and the user can open the result. Any failure
 * is rethrown as a new exception whose message starts with a fixed prefix.
 */
using nsAppObjects;
using nsComponents;
using nsCommon;
using nsCommon.MDI;
using nsConstants;
using nsDB;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;
using nsMetaComponents;
using System;
using System.Data;
using nsExceptions;
using System.Windows.Forms;

namespace nsMetaApp
{
	public partial class FormMeta: FormBasicMeta, IMetaForm
	{
        void Uniq_ExportReklamaciaFillReport(string fileReportLayout,string fileExportPrefix)
        {
            try
            {
                string vyrobca = "";
                string nazovPoruchyReklamacie = "";
                string nazovReklamacie = "";

                bool doPreview = false;

                // vytvorime report
                DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();
                // The layout file has to define every control name used below, because all text is
                // placed by name into this loaded layout.
                report.LoadLayout(fileReportLayout);

                // Every control's Tag is cast to MetaElement. A control without a Tag throws a
                // NullReferenceException, and one with a different Tag type throws an
                // InvalidCastException; the catch below wraps either one.
                foreach (Control control in this.AllControls)
                {
                    switch (((MetaElement)control.Tag).ElementId)
                    {
                        case 36:
                            // The wrapped control can be either a ComboBoxWithButtons or a plain
                            // ComboBox, so the type is checked before its Text is read. If several
                            // controls share element id 36, the last one visited wins.
                            if (((ControlWithLabel)control).Control is ComboBoxWithButtons)
                                vyrobca = ((ComboBoxWithButtons)((ControlWithLabel)control).Control).Text;
                            else
                                vyrobca = ((ComboBox)((ControlWithLabel)control).Control).Text;
                            break;
                        case 526:
                            if (((ControlWithLabel)control).Control is ComboBoxWithButtons)
                                nazovPoruchyReklamacie = ((ComboBoxWithButtons)((ControlWithLabel)control).Control).Text;
                            else
                                nazovPoruchyReklamacie = ((ComboBox)((ControlWithLabel)control).Control).Text;
                            break;
                    }
                }
                // This value is read from a separate element lookup rather than from the loop
                // above, and it goes to _labelModel.
                nazovReklamacie = GetGuiElementByElementId<MetaAdvancedComboBoxWithLabel>(676).ComboBox.ComboBox.Text;

                // skusim najst zakaznika a vyplnit info o zakaznikovi
                DataTable tblZakaznik = DB.GetDataTableFromSql(String.Format(@"
					select 
                        z.* 
                    from 
                        zakaznik z, dale d 
                    where 
					    d.fk7 = {0} and d.fk5 = z.id 
                        and d.validto is null 
                        and z.validto is null",Convert.ToInt64(Data["id"])));

                // When no customer matches, the customer labels keep whatever text the layout
                // gives them. When several match, only the first row is used.
                if(tblZakaznik.Rows.Count > 0)
                {
                    DataRow zakaznikRow = tblZakaznik.Rows[0];
                    SetReportControlText(report,"_labelCisloZakaznika", zakaznikRow["cislo_zakaznika"].ToString());
                    SetReportControlText(report,"_labelMeno", zakaznikRow["meno"].ToString());
                    SetReportControlText(report,"_labelPriezvisko", zakaznikRow["priezvisko"].ToString());
                    SetReportControlText(report,"_labelUlica", zakaznikRow["ulica"].ToString());
                    SetReportControlText(report,"_labelMesto", zakaznikRow["mesto"].ToString());
                    SetReportControlText(report,"_labelPSC", zakaznikRow["psc"].ToString());
                    SetReportControlText(report,"_labelTel", zakaznikRow["telefon"].ToString());
                    SetReportControlText(report,"_labelEmail", zakaznikRow["email"].ToString());
                    SetReportControlText(report,"_labelVlastnikUctu", zakaznikRow["vlastnik_uctu"].ToString());
                    SetReportControlText(report,"_labelCisloUctu", zakaznikRow["cislo_uctu"].ToString());
                    SetReportControlText(report,"_labelKodBanky", zakaznikRow["kod_banky"].ToString());
                    SetReportControlText(report,"_labelBanka", zakaznikRow["banka"].ToString());
                    SetReportControlText(report,"_labelFirma", zakaznikRow["firma"].ToString());
                }

                SetReportControlText(report,"_labelVyrobca", vyrobca);
                SetReportControlText(report,"_labelReklamacia", nazovPoruchyReklamacie);
                // The record's id also serves as the complaint number shown on the report.
                SetReportControlText(report,"_labelCisloReklamacie", Data["id"].ToString());
                SetReportControlText(report,"_labelImeiIn", Data["imei_in"].ToString());
                SetReportControlText(report,"_labelImeiOut", Data["imei_out"].ToString());
                SetReportControlText(report,"_labelCisloFaktury", Data["cislo_faktury"].ToString());

                SetReportControlText(report, "_labelModel", nazovReklamacie);
                SetReportControlText(report,"_richTextZavada", Data["popis_zavady"].ToString());
                SetReportControlText(report,"_richTextSprava", Data["servisna_sprava"].ToString());
                SetReportControlText(report,"_richTextVyjadrenie", Data["vyjadrenie_servisu"].ToString());

                // A date label is set only when its column is not DBNull, so an empty date leaves
                // the layout's default text. Non-null values must be DateTime for the cast to
                // succeed, and they are printed as day.month.year.
                if(Data["datum_odoslania_zakaznikovi"] != DBNull.Value)
                    SetReportControlText(report,"_labelVyrieseneDatum", ((DateTime)Data["datum_odoslania_zakaznikovi"]).ToString("dd.MM.yyyy"));

                if(Data["datum_prijatia_na_reklamaciu"] != DBNull.Value)
                    SetReportControlText(report, "_labelPrijatieReklamacie", ((DateTime)Data["datum_prijatia_na_reklamaciu"]).ToString("dd.MM.yyyy"));

                if(Data["datum_predaja"] != DBNull.Value)
                    SetReportControlText(report,"_labelDatumPredaja", ((DateTime)Data["datum_predaja"]).ToString("dd.MM.yyyy"));

                if(Data["datum_reklamacie"] != DBNull.Value)
                    SetReportControlText(report,"_labelDatumReklamacie", ((DateTime)Data["datum_reklamacie"]).ToString("dd.MM.yyyy"));

                #region MOJE UDAJE SPOLOCNOST INFO
                // The limit 1 keeps just one current company row, even if several have no validto.
                DataTable tblMojaFirma = DB.GetDataTableFromSql("select * from data_moja_firma where validto is null limit 1;");
                // The export stops here when no company row exists, after the customer query and
                // all record fields have already been processed; the user sees the message and
                // nothing is saved.
                if(tblMojaFirma.Rows.Count == 0)
                {
                    MDI.ShowMessageBox("Kontaktné údaje pre Vašu firmu sa nenachádzajú v databáze. Export nie je možný.","Chyba",MessageBoxButtons.OK,MessageBoxIcon.Hand);
                    return;
                }
                DataRow rMojaFirma = tblMojaFirma.Rows[0];
                SetReportControlText(report,"_labelMojaFirma", rMojaFirma["nazov"]);
                SetReportControlText(report,"_labelMojaUlica", rMojaFirma["ulica"]);
                // Postal code and city share one label, joined by a single space.
                SetReportControlText(report,"_labelMojePSCMesto", rMojaFirma["psc"].ToString() + " " + rMojaFirma["mesto"].ToString());
                SetReportControlText(report,"_labelMojeICO", rMojaFirma["ico"]);
                SetReportControlText(report,"_labelMojTel", rMojaFirma["telefon"]);
                SetReportControlText(report,"_labelMojEmail", rMojaFirma["email"]);
                #endregion

                // CreateDocument builds the pages from the filled controls, so it must come after
                // every SetReportControlText call.
                report.CreateDocument();
                if(doPreview)
                {
                    report.ShowPreview();
                }
                else
                {
                    // Show the dialog.
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.Filter = "PDF Documents|*.pdf";
                    // The default file name is the prefix, a hyphen and the record ID; for
                    // example, prefix "R" and ID 42 give "R-42" before invalid characters are
                    // removed.
                    dlg.FileName = Common.RemoveInvalidCharsFromFileName(fileExportPrefix +"-"+ Data["ID"].ToString());
                    if(MDI.MdiShowDialog(dlg) == DialogResult.OK)
                    {
                        // The export runs as a delegate passed to ShowProgressBar, and the
                        // delegate captures report and dlg.
                        MDI.ShowProgressBar(new MethodInvoker(delegate
                        {
                            report.ExportOptions.Pdf.Compressed = true;
                            // Images are kept in their own format instead of being recompressed to
                            // JPEG, while the PDF streams themselves are compressed.
                            report.ExportOptions.Pdf.ConvertImagesToJpeg = false;
                            report.ExportToPdf(dlg.FileName);
                        }));
                        // The success question is asked after the progress call returns, and the
                        // file is opened only when the user answers Yes.
                        if(MDI.ShowMessageBox("Export reportu bol úspešne dokončený.\n\nPrajete si daný dokument otvoriť?","Ukončenie exportu",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            Common.OpenFileUsingSystemDefaultProgram(dlg.FileName, null);
                        }
                    }
                }
                return;
            }
            catch(Exception excp)
            {
                // Only the inner exception's message is copied into the new exception, after the
                // fixed prefix.
                throw new Exception("Chyba pri vypĺňaní tlačiva Reklamačný list.\n\n" + excp.Message);
            }
        }
	}
}
