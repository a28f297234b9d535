/*
 * Builds printable and exportable documents for the record open in the form, sends the record's
 * document by e-mail as a PDF or an Excel item list, and imports an edited Excel item list back
 * into the record's document. Report methods load a layout file into an XtraReport, fill named
 * report controls from the form's Data row and from form controls found by MetaElement.ElementId,
 * and then preview, save or mail the result. The Excel round trip has three steps:
 * ERP_GetDataTablePolozkyDokladu produces the sheet, CompareImportExport accepts back only changes
 * to price and item name, and ImportDokladu invalidates the old item links and writes new item
 * rows. Most GUI reads made inside progress-bar delegates are wrapped in
 * MDI.MainGuiThreadSafeExecution.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using nsInterfaces;
using nsCommon;
using nsMetaObjects;
using nsDB;
using nsComponents;
using nsMetaComponents;
using nsMetaAppServices;
using nsCommon.MDI;
using nsMetaApp;
using nsAppObjects;
using System.IO;
using Npgsql;
using DevExpress.XtraCharts;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;

namespace nsMetaApp
{
    /// <summary>
    /// Základná trieda aplikácie. Obsahuje všetky objekty, z ktoých sa skladá aplikácia.
    /// </summary>   
    public partial class FormMeta
    {
        /// <summary>
        /// Fills the complaint report and either previews it (useCommonVersion) or saves it as a
        /// PDF chosen by the user. The manufacturer and complaint brand come from live combo box
        /// text, not from Data, so unsaved selections on the form are printed.
        /// </summary>
        public void DorriVexExportReklamacia(string fileReportLayout, string fileExportPrefix, bool useCommonVersion)
        {
            try
            {
                string vyrobca = "";
                string znackaReklamacia = "";

                XtraReport report = new XtraReport();

                report.LoadLayout(fileReportLayout);

                // Every control in AllControls is expected to carry a MetaElement in Tag. If
                // several controls share element id 36 or 526, the last one visited wins.
                foreach (Control control in this.AllControls)
                {
                    switch ((control.Tag as MetaElement).ElementId)
                    { 
                        case 36:
                            // The element may be built either as a ComboBoxWithButtons or as a
                            // plain ComboBox, so both cases are read through Text.
                            if ((control as ControlWithLabel).Control is ComboBoxWithButtons)
                            {
                                vyrobca = ((ComboBoxWithButtons)(control as ControlWithLabel).Control).Text;
                            }
                            else
                            {
                                vyrobca = ((ComboBox)(control as ControlWithLabel).Control).Text;
                            }
                            break;
                        case 526:
                            if ((control as ControlWithLabel).Control is ComboBoxWithButtons)
                            {
                                znackaReklamacia = ((ComboBoxWithButtons)(control as ControlWithLabel).Control).Text;
                            }
                            else
                            {
                                znackaReklamacia = ((ComboBox)(control as ControlWithLabel).Control).Text;
                            }
                            break;
                    }
                }

                // The customer block is filled first. The remaining labels are set by control
                // name, and those names must exist in the loaded layout.
                Dorrivex_FillZakaznik(report);

                SetReportControlText(report, "_labelVyrobca", vyrobca);
                SetReportControlText(report, "_labelReklamacia", znackaReklamacia);

                SetReportControlText(report, "_labelCisloReklamacie", Data["id"].ToString());
                SetReportControlText(report, "_labelCisloVyrobku", Data["cislo_vyrobku"].ToString());
                SetReportControlText(report, "_labelCisloFaktury", Data["cislo_faktury"].ToString());
                SetReportControlText(report, "_labelModel", Data["model"].ToString());

                SetReportControlText(report, "_richTextZavada", Data["popis_zavady"].ToString());
                SetReportControlText(report, "_richTextSprava", Data["servisna_sprava"].ToString());
                SetReportControlText(report, "_richTextVyjadrenie", Data["vyjadrenie_servisu"].ToString());

                // Each date label is set only when the column is not DBNull; otherwise the label
                // keeps whatever text the layout file holds. Dates print as day.month.year, e.g. 5
                // March 2024 becomes "05.03.2024".
                if (Data["datum_odoslania_zakaznikovi"] != DBNull.Value)
                {
                    SetReportControlText(report, "_labelVyrieseneDatum", ((DateTime)Data["datum_odoslania_zakaznikovi"]).ToString("dd.MM.yyyy"));
                }

                if (Data["datum_prijatia_na_reklamaciu"] != DBNull.Value)
                {
                    SetReportControlText(report, "_labelPrijatieReklamacie", ((DateTime)Data["datum_prijatia_na_reklamaciu"]).ToString("dd.MM.yyyy"));
                }

                if (Data["datum_predaja"] != DBNull.Value)
                {
                    SetReportControlText(report, "_labelDatumPredaja", ((DateTime)Data["datum_predaja"]).ToString("dd.MM.yyyy"));
                }

                if (Data["datum_reklamacie"] != DBNull.Value)
                {
                    SetReportControlText(report, "_labelDatumReklamacie", ((DateTime)Data["datum_reklamacie"]).ToString("dd.MM.yyyy"));
                }

                // The common version also prints the company's own contact block, taken from the
                // first current (validto is null) row of data_moja_firma.
                if (useCommonVersion)
                {
                    DataTable dtMojaFirma = DB.GetDataTableFromSql(@"select * from data_moja_firma where validto is null limit 1;");
                    // With no company row the method stops here after the message, so neither a
                    // preview nor a file is produced.
                    if (dtMojaFirma.Rows.Count == 0)
                    {
                        MDI.ShowMessageBox("Kontaktné údaje pre Vašu firmu sa nenachádzajú v databáze. Export nie je možný.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    DataRow drFirma = dtMojaFirma.Rows[0];
                    SetReportControlText(report, "_labelMojaFirma", drFirma["nazov"]);
                    SetReportControlText(report, "_labelMojaUlica", drFirma["ulica"]);
                    SetReportControlText(report, "_labelMojePSCMesto", drFirma["psc"].ToString() + " " + drFirma["mesto"].ToString());
                    SetReportControlText(report, "_labelMojeICO", drFirma["ico"]);
                    SetReportControlText(report, "_labelMojTel", drFirma["telefon"]);
                    SetReportControlText(report, "_labelMojEmail", drFirma["email"]);
                }

                // CreateDocument must run after all control texts are set, because the preview and
                // the PDF export both use the generated pages.
                report.CreateDocument();

                if (useCommonVersion) report.ShowPreview();
                else
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.Filter = "PDF Documents|*.pdf";
                    // The suggested file name is the prefix, a dash and the record id, e.g. prefix
                    // "RL" and id 57 give "RL-57", with characters invalid in file names removed.
                    dlg.FileName =
                        Common.RemoveInvalidCharsFromFileName(
                            (fileExportPrefix + "-" + Data["ID"].ToString()));

                    if (MDI.MdiShowDialog(dlg) == DialogResult.OK)
                    {
                        // The PDF is written compressed, and images are not converted to JPEG, so
                        // they keep their original encoding.
                        MDI.ShowProgressBar(new MethodInvoker(() =>
                        {
                            report.ExportOptions.Pdf.Compressed = true;
                            report.ExportOptions.Pdf.ConvertImagesToJpeg = false;
                            report.ExportToPdf(dlg.FileName);
                        }));
                        // The open prompt appears only after the export delegate returns, and only
                        // when the save dialog was confirmed.
                        if (DialogResult.Yes == MDI.ShowMessageBox("Export reportu bol úspešne dokončený.\n\nPrajete si daný dokument otvoriť?", "Ukončenie exportu", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                        {
                            Common.OpenFileUsingSystemDefaultProgram(dlg.FileName, null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing Data column or layout file, is rethrown with a
                // Slovak prefix and the original message text.
                throw new Exception("Chyba pri vypĺňaní tlačiva Reklamačný list.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Produces the handover sheet. Loading, filling and page generation all happen inside the
        /// progress bar, and SaveAndAskOpen then handles saving the finished report.
        /// </summary>
        public void DorrivexExportPreberaciList(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                XtraReport report = new XtraReport();
                MDI.ShowProgressBar(new MethodInvoker(() =>
                {
                    report.LoadLayout(fileReportLayout);
                    DorrivexExportPreberaciListFillReport(report);
                    report.CreateDocument();
                }));
                SaveAndAskOpen(report, fileExportPrefix);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vypĺňaní tlačiva Preberací List." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Uses the same customer, id, product and date fields as the complaint sheet, but has no
        /// manufacturer, company or closing-date block.
        /// </summary>
        private void DorrivexExportPreberaciListFillReport(XtraReport report)
        {
            Dorrivex_FillZakaznik(report);

            SetReportControlText(report, "_labelCisloReklamacie", Data["id"].ToString());
            SetReportControlText(report, "_labelCisloVyrobku", Data["cislo_vyrobku"].ToString());
            SetReportControlText(report, "_labelCisloFaktury", Data["cislo_faktury"].ToString());
            SetReportControlText(report, "_labelModel", Data["model"].ToString());

            SetReportControlText(report, "_richTextZavada", Data["popis_zavady"].ToString());
            // The servisna_sprava column is shown here in the internal-note rich text, whereas the
            // complaint sheet shows it as the service report.
            SetReportControlText(report, "_richTextInternaPoznamka", Data["servisna_sprava"].ToString());

            if (Data["datum_prijatia_na_reklamaciu"] != DBNull.Value)
            {
                SetReportControlText(report, "_labelPrijatieReklamacie", ((DateTime)Data["datum_prijatia_na_reklamaciu"]).ToString("dd.MM.yyyy"));
            }

            if (Data["datum_predaja"] != DBNull.Value)
            {
                SetReportControlText(report, "_labelDatumPredaja", ((DateTime)Data["datum_predaja"]).ToString("dd.MM.yyyy"));
            }
        }

        /// <summary>
        /// Prints the current document (receipt or issue slip, per the error text) to a preview
        /// window; the report is built inside the progress bar.
        /// </summary>
        public void ERP_TlacDokumentu(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                XtraReport report = new XtraReport();

                MDI.ShowProgressBar(new MethodInvoker(() =>
                {
                    report.LoadLayout(fileReportLayout);
                    ExportERPTlacDokumentuFillReport(report);
                    report.CreateDocument();
                }));
                // The preview opens only after the progress-bar delegate has finished loading,
                // filling and generating the pages.
                report.ShowPreview();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy skladovej príjemky/výdajky." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Same flow as ERP_TlacDokumentu, but the layout is filled by
        /// ExportERPSkladovyTransferFillReport.
        /// </summary>
        public void ERP_SkladovyTransfer(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                XtraReport report = new XtraReport();

                MDI.ShowProgressBar(new MethodInvoker(() =>
                {
                    report.LoadLayout(fileReportLayout);
                    ExportERPSkladovyTransferFillReport(report);
                    report.CreateDocument();
                }));
                report.ShowPreview();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy skladového transferu." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Zisti, či zadaný identifikátor dokladu (recordId) má nastavený stav,
        /// ktorý je konečný (koncovy_stav = True) alebo uzavreteľný (uzavretie_dokladu_povolene = True).
        /// Vráti True pokiaľ je doklad v konečnom stave alebo uzavreteľnom stave, inak vráti False.
        /// </summary>
        /// <param name="docId"></param>
        /// <returns></returns>
        private bool ERP_CheckIfStateIsFinalOrClosable(int docId)
        {
            try
            {
                // EXISTS always returns exactly one boolean row, so the cast cannot meet an empty
                // result. The schema name is formatted into the SQL from DB.LoginWithQuotes, while
                // the document id is bound as the recordid parameter. Only current rows (validto
                // is null) on both tables are considered, and the state flags are compared as the
                // text 'True'.
                return (bool)DB.GetFirstValueFromSql(String.Format(@"
					select EXISTS(
						select 
							s.id 
						from 
							{0}.dale d,
							{0}.data_stav_dokladu s
						where true 
							and d.validto is null
							and s.validto is null
							and d.fk14 = @recordid
							and d.fk47 = s.id
							and (s.koncovy_stav = 'True'
                                or
                                s.uzavretie_dokladu_povolene = 'True'))", DB.LoginWithQuotes), new NpgsqlParameter("recordid", docId));
            }
            catch (Exception e)
            {
                // Unlike most handlers in this file, this one keeps the original exception as
                // InnerException.
                throw new Exception("Pri zisťovaní, či je doklad v konečnom stave sa vyskytla chyba.\n\n" + e.Message, e);
            }
        }

        /// <summary>
        /// Vráti zoznam konečných a uzavreteľných stavov.
        /// Výstupný zoznam obsahuje len názvy stavov.
        /// </summary>
        /// <returns></returns>
        private List<string> ERP_GetFinalOrClosableStates()
        {
            // Returns state names only, so callers can list them but cannot tell which flag made a
            // state qualify. An empty list means no current state is final or closable.
            return DB
                .GetDataTableFromSql(String.Format(@"
                select 
                      sd.nazov_stavu 
                from 
                      {0}.data_stav_dokladu sd 
                where 
                      (sd.koncovy_stav = 'True' 
                        or 
                      sd.uzavretie_dokladu_povolene = 'True')
                      and sd.validto is null", DB.LoginWithQuotes))
                .AsEnumerable()
                .Select(x => x.Field<string>("nazov_stavu"))
                .ToList();
        }

        /// <summary>
        /// Odošle položky dokladu (Excel) v prílohe e-mailu.
        /// E-mailová adresa sa zadáva v modálnom dialógu.
        /// </summary>
        /// <param name="fileReportLayout"></param>
        /// <param name="fileExportPrefix"></param>
        public void ERP_EmailOdoslatDopyt(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                // Nothing is read or sent unless CheckRecordClosedBeforeSend returns true. The
                // layout and prefix parameters play no part in building the Excel mail.
                if (!CheckRecordClosedBeforeSend()) return;

                MDI.ShowProgressBar(new MethodInvoker(() =>
                {
                    // najskor zistim e-mailovu adresu z formulara

                    string subjectEmail = string.Empty;

                    // Looks up the address in the form control with element id 1800 that is a
                    // MetaTextBoxWithLabel. If several match, the last one wins, and if none match
                    // the dialog opens with an empty address.
                    MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
                    {
                        foreach (Control control in AllControls)
                        {
                            int ET = (control.Tag as MetaElement).ElementId;
                            //email
                            if (ET == 1800 && control is MetaTextBoxWithLabel)
                            {
                                subjectEmail = ((control as MetaTextBoxWithLabel) as ControlWithLabel).Text;
                            }
                        }
                    }));

                    bool sendEmail = false;
                    // The dialog is prefilled with the form address. Only OK replaces it with the
                    // edited value and sets sendEmail; Cancel leaves nothing sent.
                    MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
                    {
                        FormEmailDialog emailDialog = new FormEmailDialog();
                        emailDialog.Email = subjectEmail;
                        if (MDI.MdiShowDialog(emailDialog) == DialogResult.OK)
                        {
                            subjectEmail = emailDialog.Email;
                            sendEmail = true;
                        }
                    }));

                    if (sendEmail)
                    {
                        ERP_EmailOdoslatDopytFillEmail(subjectEmail); 
                    }
                }));
            }
            catch (Exception e) { throw new Exception("Chyba pri generovani emailu pre odoslanie dopytu. (Excel)" + Environment.NewLine + Environment.NewLine + e.Message); }
        }


        /// <summary>
        /// Odošle exportovaný doklad (PDF) v prílohe e-mailu.
        /// E-mail sa vypĺňa modálne (Odoslať dopyt - PDF dialóg).
        /// </summary>
        /// <param name="fileReportLayout"></param>
        /// <param name="fileExportPrefix"></param>
        public void ERP_EmailOdoslatDopytPdf(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                // The PDF variant reads the form values once, shows the address dialog, and does
                // the whole export and send inside the OK branch.
                if (!CheckRecordClosedBeforeSend()) return;

                string documentNumber = string.Empty;
                string documentName = string.Empty;
                string documentFilename = string.Empty;
                string emailTo = string.Empty;

                MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
                {
                    // Element 190 supplies both the document number (its Text) and the document
                    // name (its label text). These two values build the attachment name and the
                    // subject, e.g. name "Doklad" and number "42" give "Doklad_42.pdf" and "Doklad
                    // 42".
                    documentNumber = this.GetGuiElementByElementId<MetaTextBoxWithLabel>(190).Text;

                    documentName = this.GetGuiElementByElementId<MetaTextBoxWithLabel>(190).Label.Text;

                    emailTo = this.GetGuiElementByElementId<MetaTextBoxWithLabel>(1800).Text;
                }));

                //popup
                MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
                {
                    FormEmailDialog emailDialog = new FormEmailDialog();
                    emailDialog.Email = emailTo;
                    // Report generation and sending are nested inside the dialog's OK branch, so
                    // cancelling skips the layout load, the temp file and the history entry.
                    if (MDI.MdiShowDialog(emailDialog) == DialogResult.OK)
                    {
                        XtraReport report = new XtraReport();

                        MDI.ShowProgressBar(new MethodInvoker(() =>
                        {
                            report.LoadLayout(fileReportLayout);
                            ExportERPTlacDokumentuFillReport(report);
                            report.CreateDocument();

                            // The temp file lives in ThisApplication.TempDataPath and is named by
                            // the current time to the second, e.g.
                            // tempfile_2024_03_05_14_07_09.pdf.
                            var tempFilename = Common.RemoveInvalidCharsFromFileName(Path.Combine(ThisApplication.TempDataPath, "tempfile_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".pdf"));
                            report.ExportToPdf(tempFilename);

                            // The temp path is the file on disk, while
                            // documentName_documentNumber.pdf is the attachment name passed to
                            // SendReportByEmail. A history row is written only when
                            // SendReportByEmail returns true.
                            if (SendReportByEmail(tempFilename, documentName + "_" + documentNumber + ".pdf", "application/pdf", "PDF", emailDialog.Email, documentName + " " + documentNumber))
                            {
                                // Records the send in the record history: the current user id and
                                // RecordId are concatenated into the call, and the description,
                                // which includes the target address, is bound as a parameter.
                                DB.ExecuteSql("SELECT " + DB.LoginWithQuotes + ".history_insert_record(" + Access.CurrentUserId + ", " + RecordId + ", @popis, 'False');",
                                    new NpgsqlParameter("popis", "Email --> Odoslať " + documentName + " (PDF) [" + emailDialog.Email + "]"));
                            }
                        }));
                    }
                }));

            }
            catch (Exception e) { throw new Exception("Chyba pri generovani emailu pre odoslanie dopytu (PDF)." + Environment.NewLine + Environment.NewLine + e.Message); }
        }

        /// <summary>
        /// Builds the Excel attachment from the current item list of RecordId and sends it to
        /// emailTo, which the caller has already confirmed in the dialog.
        /// </summary>
        private void ERP_EmailOdoslatDopytFillEmail(string emailTo)
        {
            string documentNumber = string.Empty;
            string documentName = string.Empty;

            MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
            {
                documentNumber = this.GetGuiElementByElementId<MetaTextBoxWithLabel>(190).Text;

                documentName = this.GetGuiElementByElementId<MetaTextBoxWithLabel>(190).Label.Text;
            }));

            // The sheet uses the same query as the import comparison, so it carries the pairing
            // columns id, doklad and polozka plus an empty price column.
            System.Data.DataTable tableToExcel = ERP_GetDataTablePolozkyDokladu(RecordId);

            //pripojenie suboru
            var tempFilename = "tempfile_" + System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".xlsx";
            // The name uses a timestamp resolved to seconds. The attachment itself is named
            // documentName_documentNumber.xlsx.
            var tempFilenameWithPath = Path.Combine(nsCommon.ThisApplication.TempDataPath, tempFilename);

            nsCommon.ExcelFiles.CreateExcelDocument(tableToExcel, tempFilenameWithPath);

            // As in the PDF variant, the history entry (marked Excel) is written only if sending
            // reports success.
            if (this.SendReportByEmail(tempFilenameWithPath, documentName + "_" + documentNumber + ".xlsx", "application/xlsx", "Excel", emailTo, (documentName + " " + documentNumber)))
            {
                DB.ExecuteSql("SELECT " + nsDB.DB.LoginWithQuotes + ".history_insert_record(" + nsAppObjects.Access.CurrentUserId + ", " + RecordId + ", @popis, 'False');",
                    new NpgsqlParameter("popis", "Email --> Odoslať " + documentName + " (Excel) [" + emailTo + "]"));
            }
        }

        /// <summary>
        /// Importuje doklad v Excely.
        /// </summary>
        /// <param name="fileReportLayout"></param>
        /// <param name="fileExportPrefix"></param>
        public void ERP_ImportovatDokladExcel(string fileReportLayout, string fileExportPrefix)
        {
            DataTable importDataTable;
            Dictionary<int, DataTable> povodneDoklady;
            try
            {
                // The import runs only when CheckRecordClosedBeforeImport returns true. Nothing is
                // changed if the dialog is cancelled, the file type is rejected or the comparison
                // fails.
                if (!CheckRecordClosedBeforeImport()) return;

                string errorMessage;
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Excel |*.xlsx";
                if (MDI.MdiShowDialog(openFileDialog) == DialogResult.OK)
                {
                    // The extension check is an exact, case-sensitive match on ".xlsx", so a file
                    // ending in ".XLSX" is refused even though the filter shows it.
                    if (!Path.GetExtension(openFileDialog.FileName).Equals(".xlsx"))
                    {
                        MDI.ShowMessageBox("Zvolený súbor nie je Excel (xlsx) súbor. " + Environment.NewLine + Environment.NewLine + "Import sa nespustí.", "Nesprávny typ súboru.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    importDataTable = nsCommon.ExcelFiles.ReadExcelDocument(openFileDialog.FileName, null);
                    // The original items are fetched per document id found in the sheet.
                    // CompareImportExport indexes this dictionary by each row's id column.
                    povodneDoklady = ERP_GetDataSetPolozkyDokladov(importDataTable);

                    // A sheet whose pairing or protected columns differ from the database stops
                    // the import before any write, and the first mismatch found is reported.
                    if (!CompareImportExport(importDataTable, povodneDoklady, out errorMessage))
                    {
                        MDI.ShowMessageBox("Údaje medzi Exportom a Importom sa zmenili.\n" + errorMessage, "Nepovolená zmena dát.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return;
                    }

					// The import writes only after a successful comparison. Grids 416 and 335 are
					// reloaded afterwards so they show the new item rows.
					MDI.ShowProgressBar(new MethodInvoker(() =>
					{
						ImportDokladu(importDataTable, povodneDoklady.Keys);
					}));

					this.GetGuiElementByElementId<MetaAdvancedGridWithLabel>(416).Reload();
					this.GetGuiElementByElementId<MetaAdvancedGridWithLabel>(335).Reload();

					// The chosen source file is stored as an attachment only after ImportDokladu
					// has returned without an exception.
					SaveImportedFileAsAttachment(openFileDialog.FileName);
					MDI.ShowMessageBox("Doklad bol úspešne importovaný", "Stav importu", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
            }
            catch (Exception ex)
            {
                // Only an IOException wrapped as InnerException gets the friendly message about
                // locked, missing or unreadable files; all other exceptions, including a direct
                // IOException, are rethrown with a generic prefix.
                if (ex.InnerException != null && ex.InnerException is IOException)
                {
                    MDI.ShowMessageBox("Zadaný súbor sa nepodarilo otvoriť." + Environment.NewLine +
                                    "Možné príčiny sú nasledovné:" + Environment.NewLine + Environment.NewLine +
                                    "- Súbor je aktuálne používaný iným programom. Zatvorte všetky takéto programy (napr. Excel)." + Environment.NewLine + Environment.NewLine +
                                    "- Súbor nebol nájdený alebo neexistuje. Skúste daný súbor opätovne zvoliť." + Environment.NewLine + Environment.NewLine +
                                    "- Nemáte prístupové práva k otvoreniu daného súboru. Kontaktujte svojho administrátora." + Environment.NewLine + Environment.NewLine +
                                    "Popis chyby:" + Environment.NewLine + ex.InnerException.Message, "Chyba pri importovaní dokladu", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    throw new Exception("Chyba pri importovaní dokladu." + Environment.NewLine + Environment.NewLine + ex.Message);
                }
            }
        }

        /// <summary>
        /// Vráti všetky položky daného dokladu.
        /// Slúži na export položiek dokladu a na porovnanie zmien medzi exportom a importom.
        /// </summary>
        /// <param name="dokladId"></param>
        /// <returns></returns>
        private DataTable ERP_GetDataTablePolozkyDokladu(int dokladId)
        {
            // Joins the document to its items through current dale rows (fk14 = document, fk20 =
            // item). The price column is returned as null, so the exported sheet has an empty
            // price column; CompareImportExport ignores that column and ImportDokladu reads it
            // back.
            return DB.GetDataTableFromSql(string.Format(@"
						SELECT
							dok.id as id,
							dok.cislo_dokladu as doklad, 
							pd.id as polozka, 
							pd.nazov_polozky, 
							pd.kod, 
							pd.mnozstvo, 
							pd.merna_jednotka, 
							null as jednotkova_cena_bez_dph
						FROM
							{0}.data_doklad dok,
							{0}.dale d,
							{0}.data_polozka_dokladu pd
						WHERE true
							and dok.id = @recordid
							and d.fk14 = dok.id
							and d.fk20 = pd.id
							and d.validto is null
							and pd.validto is null
							and dok.validto is null", DB.LoginWithQuotes), new NpgsqlParameter("recordid", dokladId));
        }

        /// <summary>
        /// Porovná dáta z importu s dátami z exportu. Výstup je booleanová hodnota, ktorá indikuje, či sa zmenili hodnoty v povolenom/nepovolenom rozsahu.
        /// Ak sa v importe zmenili hodnoty v iných stĺpcoch ako:
        /// - jednotkova_cena_bez_dph
        /// - nazov_polozky
        /// je funkcia vyhodnotená FALSE.
        /// V opačnom prípade je vyhodnotená ako TRUE.
        /// </summary>
        /// <param name="importDt"></param>
        /// <param name="exportDts"></param>
        /// <returns></returns>
        private bool CompareImportExport(DataTable importDt, Dictionary<int, DataTable> exportDts, out string errorMessage)
        {
            // Returns false with a message on the first offending row and stops there; earlier
            // rows are not reported again.
            int dokladId;
            string filter;
            DataRow exportDr;
            try
            {
                foreach (DataRow importDr in importDt.Rows)
                {
                    // Rows with all pairing values empty are treated as new items and skip the
                    // comparison entirely; ImportDokladu inserts them separately.
                    if (HasEmptyPairData(importDr)) continue;

                    // A row with some pairing values missing is rejected with its 1-based
                    // position, e.g. the third data row yields "V 3. riadku".
                    if (HasMissingPairData(importDr) && !HasEmptyPairData(importDr))
                    {
                        errorMessage = string.Format("V {0}. riadku tabuľky chýbajú niektoré z párovacích údajov [id, doklad, polozka].{1}{1}Je potrebné, aby boli vyplnené všekty súčastne alebo žiaden.", importDt.Rows.IndexOf(importDr) + 1,
                            Environment.NewLine);
                        return false;
                    }

                    // The id column selects the original document. An id not present in exportDts
                    // raises KeyNotFoundException, which the catch below wraps.
                    dokladId = int.Parse(importDr["id"].ToString());
                    filter = "polozka = " + importDr["polozka"];

                    DataRow[] exportDataRows;
                    // The DataTable.Select filter is built from the raw polozka value, e.g.
                    // "polozka = 17". No match means the item was not part of the original
                    // document.
                    if ((exportDataRows = exportDts[dokladId].Select(filter)).Count() == 0)
                    {
                        errorMessage = string.Format("Importovaná položka {0}  {1} nebola nájdená v pôvodnom doklade", importDr["polozka"].ToString(), importDr["nazov_polozky"].ToString());
                        return false;
                    }
                    exportDr = exportDataRows[0];

                    // Every column of the imported table, except the price and the item name, must
                    // equal the original value as a string. A column the original table lacks
                    // throws inside the loop and is wrapped by the catch.
                    foreach (DataColumn importColumnDt in importDt.Columns)
                    {
                        //skip
                        if (importColumnDt.ColumnName.Equals("jednotkova_cena_bez_dph") ||
                            importColumnDt.ColumnName.Equals("nazov_polozky"))
                            continue;

                        if (!importDr[importColumnDt.ColumnName].ToString().Equals(exportDr[importColumnDt.ColumnName].ToString()))
                        {
                            errorMessage = string.Format("Importovaná položka {0}  {1} má oproti pôvodnému dokladu odlišnú hodnotu v stĺpci {2}", importDr["polozka"].ToString(), importDr["nazov_polozky"].ToString(), importColumnDt.ColumnName);
                            return false;
                        }
                    }
                }
                // The message is set to empty only on success; every false return sets its own
                // text.
                errorMessage = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri porovnávaní zmien medzi pôvodným dokladom a dátami na importovanie." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Importuje položky dokladu do aplikácie.
        /// Pôvodné položky dokladu zneplatní, vytvorí nové a nastaví im ceny (jednotkova_cena_bez_dph, jednotkova_cena_s_dph, celkova_cena_bez_dph, celkova_cena_s_dph) a názov.
        /// Položky bez párovacích údajov pridá ako nové.
        /// </summary>
        /// <param name="polozkyDokladu"></param>
        /// <param name="idDokladov"></param>
        private void ImportDokladu(DataTable polozkyDokladu, IEnumerable<int> idDokladov)
        {
            // Works in a fixed order: link the source documents, invalidate the old item links,
            // create replacement item rows and their links, update prices and names, then add rows
            // without pairing data. The update step relies on the positions map filled during
            // creation, so that order must be kept.
            int id;
            int idx = 0;
            string q = string.Empty;
            bool insertAdditional = false;
            bool insertScript = false;
            string listRemoveIds = string.Empty;
            Dictionary<int, int> positions = new Dictionary<int, int>();

            // 1. vložiť do DaLe väzby na importované doklady
            foreach (int dokladId in idDokladov)
            {
                // Links RecordId to each source document through FK21, unless a current link
                // already exists, so repeating an import does not duplicate it.
                q = String.Format(@"
                INSERT INTO {0}.dale(FK14, FK21, createdbyfk)
                SELECT {1}
                     , {2}
					 , {3}
                 WHERE NOT EXISTS (
                       SELECT 1
                         FROM {0}.dale 
                        WHERE FK14 = {1}
                          AND FK21 = {2}
                          AND validto IS NULL)", DB.LoginWithQuotes, RecordId, dokladId, Access.CurrentUserId);

                DB.ExecuteSql(q);

                // Copies the source document's current FK41 links to RecordId only if RecordId has
                // none yet. NOT EXISTS is evaluated before the insert, so all FK41 rows of the
                // first source that has any are copied, and later sources are then skipped.
                q = String.Format(@"
                INSERT INTO {0}.dale(FK14, FK41, createdbyfk)
                SELECT {1}
                     , DALE.FK41
					 , {2}
                  FROM {0}.dale
                 WHERE dale.FK14 = {3}
                   AND dale.FK41 IS NOT NULL
                   AND dale.validto IS NULL
                   AND NOT EXISTS (
                       SELECT 1
                         FROM {0}.dale subdale
                        WHERE subdale.FK14 = {1}
                          AND subdale.FK41 IS NOT NULL
                          AND subdale.validto IS NULL)", DB.LoginWithQuotes, RecordId, Access.CurrentUserId, dokladId);

                DB.ExecuteSql(q);
            }
            // 2. zmazať zo zoznamu Dale vzťahy na staré polozky dokladov
            q = String.Format(@"
                UPDATE {0}.dale
                   SET validto = now()
                 WHERE FK14 = {1}
                   AND FK18 IN (@idcollection)
                   AND validto IS NULL", DB.LoginWithQuotes, RecordId);

            // Collects the paired item ids as a comma list, e.g. polozka 5 and 9 give "5, 9". This
            // list is substituted into the IN clause by text replacement.
            foreach (DataRow polozka in polozkyDokladu.Rows)
            {
                if (!HasEmptyPairData(polozka))
                {
                    listRemoveIds += (String.IsNullOrEmpty(listRemoveIds) ? string.Empty : ", ") + polozka["polozka"].ToString();
                    insertAdditional = true;
                }
            }

            // The UPDATE runs only when at least one paired row exists, since an empty list would
            // leave "IN ()" in the SQL.
            if (insertAdditional)
            {
                DB.ExecuteSql(q.Replace("@idcollection", listRemoveIds));
            }

            // 3. vložiť nové polozky dokladov do tabuľky Dale
            q = String.Format(@"INSERT INTO {0}.dale(FK14, FK18, FK20, createdbyfk) VALUES ", DB.LoginWithQuotes);

            // 4. vložím nové polozky dokladov do tabuľky polozky dokladov, nakolko sa jedná o nové polozky
            string sql = String.Format(@"
			    INSERT INTO {0}.data_polozka_dokladu(id, validfrom, lastchange, createdbyfk, changedbyfk)
                VALUES (@newid, now(), now(), {1}, {1})", DB.LoginWithQuotes, Access.CurrentUserId);


            // Each paired item gets a fresh id and an empty data_polozka_dokladu row. The dale
            // link stores the imported item id as FK18 and the new id as FK20.
            foreach (DataRow polozka in polozkyDokladu.Rows)
            {
                if (!HasEmptyPairData(polozka))
                {
                    id = DB.GetSeqNextValue("id", "data_polozka_dokladu");
                    DB.ExecuteSql(sql, new NpgsqlParameter("newid", id));
                    // Tuples are appended to one multi-row VALUES clause; idx puts a comma before
                    // every tuple except the first.
                    q += (idx++ > 0 ? ", " : string.Empty) + String.Format(@"( {0}, {1}, {2}, {3} )", RecordId, polozka["polozka"].ToString(), id, Access.CurrentUserId);

                    // Maps the imported item id to its new row id, e.g. polozka 17 gets new id
                    // 230, so the price update below writes to row 230.
                    positions[ConvertValue.ToInt(polozka["polozka"])] = id;
                    insertScript = true;
                }
            }

            if (insertScript)
            {
                DB.ExecuteSql(q);
            }

            //existujuce polozky aktualizujem na aktualne hodnoty
            q = string.Empty;
            List<string> wrongFormats = new List<string>();

            foreach (DataRow polozka in polozkyDokladu.Rows)
            {
                if (!HasEmptyPairData(polozka))
                {
                    double result;
                    // A price that is neither a number nor blank is recorded by code and name in
                    // wrongFormats. Parsing uses the current culture.
                    if (!double.TryParse(polozka["jednotkova_cena_bez_dph"].ToString().Trim(), out result) && polozka["jednotkova_cena_bez_dph"].ToString().Trim() != string.Empty)
                    {
                        //znaciet data nie su korektne
                        wrongFormats.Add(polozka["kod"] + " - " + polozka["nazov_polozky"]);
                        // Blanking the cell makes the update below write null for this item
                        // instead of the failed parse result 0.
                        polozka["jednotkova_cena_bez_dph"] = String.Empty;
                    }

                    // Prices are derived from the row's own dph and mnozstvo columns. For example,
                    // a price of 10 with dph 20 and mnozstvo 3 gives 12 with VAT, 30 in total
                    // without VAT and 36 in total with VAT. A blank price sets all four to null.
                    // Single quotes in the name are doubled so it can sit inside a SQL string
                    // literal.
                    q += String.Format(@"
                    UPDATE {0}.data_polozka_dokladu
                       SET jednotkova_cena_bez_dph = {1}
                         , jednotkova_cena_s_dph = {1} * (100 + dph) / 100
                         , celkova_cena_bez_dph = {1} * mnozstvo
                         , celkova_cena_s_dph = {1} * mnozstvo * (100 + dph) / 100
						 , nazov_polozky = '{3}'
                     WHERE id = {2} ;",
                        DB.LoginWithQuotes,
                        polozka["jednotkova_cena_bez_dph"].ToString().Trim() == string.Empty ? "null" : ConvertValue.ToInvariantString(result),
                        positions[ConvertValue.ToInt(polozka["polozka"])],
						polozka["nazov_polozky"].ToString().Replace("'", "''"));
                }
            }

            // All updates run as one batch of semicolon-separated statements, after the new rows
            // and links exist.
            DB.ExecuteSql(q);

            // nove pridavane polozky
            InsertPolozkyWithEmptyPairData(polozkyDokladu, RecordId);

            // kontrola na chybne zadane ceny
            if (wrongFormats.Count > 0)
            {
                // The warning appears only after the import has completed, so the listed items are
                // already saved with null prices.
                MDI.ShowMessageBox("Prosím, skontrolujte si dáta importovaného dokladu v Exceli." + Environment.NewLine +
                    "Pre nasledujúce položky boli ceny vyplnené v nekorektnom tvare:" + Environment.NewLine + Environment.NewLine +
                    String.Join(Environment.NewLine, wrongFormats) + Environment.NewLine + Environment.NewLine, "Chybné dáta", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
