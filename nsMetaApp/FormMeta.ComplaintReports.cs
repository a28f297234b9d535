/*
 * Fills DevExpress report layouts with data from the open form's record, its controls and company
 * tables. It then either exports a complaint sheet to PDF or shows a preview of a work-order
 * sheet. Each export loads a layout file and does the filling inside MDI.ShowProgressBar
 * delegates. Control values are read inside MDI.MainGuiThreadSafeExecution calls, found by walking
 * AllControls and switching on the MetaElement id kept in each control's Tag. Locals captured by
 * those delegates carry values and an error flag to the code that follows the progress bar. A
 * separate helper loads the company logo by reading a file id from one table and the file's bytes
 * from another.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using DevExpress.XtraReports.UI;
using nsDB;
using Npgsql;
using nsMetaObjects;
using nsMetaComponents;
using nsCommon.MDI;
using nsInterfaces;
using nsMetaAppServices;
using nsComponents;
using nsAppObjects;
using nsCommon;
using nsEmailServices;
using nsConstants;

namespace nsMetaApp
{
	public partial class FormMeta : FormBasicMeta, IMetaForm
	{
        /// <summary>
        /// Reads the logo column of data_moja_firma in the given schema, which holds a file id
        /// rather than image data. A missing id yields null. Otherwise the matching meta_file
        /// content is cast to byte[] and converted to an Image.
        /// </summary>
        private Image Objednavky_GetCompanyLogo(string schemaName)
        {
            object oLogo = DB.GetFirstValueFromSql(string.Format
                (
                @"
                SELECT logo FROM {0}.data_moja_firma;", schemaName
                )
            );
            
            // DBNull covers a NULL logo column, and the null check covers a null return from the
            // query helper. Either way no picture is loaded.
            if (Convert.IsDBNull(oLogo) || oLogo == null)
            {
                return null;
            }
            else
            {
                // The id read above is formatted straight into the second query, so a logo value
                // of 42 gives "WHERE fileid = 42" in the given schema.
                return ConvertValue.ToImage((byte[])DB.GetFirstValueFromSql(string.Format
                (
                    @"
                    SELECT content FROM {0}.meta_file WHERE fileid = {1};", schemaName, oLogo
                )));
            }
        }

        /// <summary>
        /// Passes the layout and prefix through unchanged and adds true as the third argument.
        /// </summary>
        private void Reklamacie_Rozsirene_ExportReklamacia(string fileReportLayout, string fileExportPrefix)
        {
            DorriVexExportReklamacia(fileReportLayout, fileExportPrefix, true);
        }

        /// <summary>
        /// Vypln sablonu tlačiva reklamačného listu a exportuj ho do PDF.
        /// </summary>
        /// <param name="fileReportLayout">Sablona tlačiva na vyplnenie</param>
        /// <param name="fileExportPrefix">Nazov súboru použitý pri exporte</param>
        private void ExportSmallAppsReklamacia(string fileReportLayout, string fileExportPrefix)
        {
            // Any exception raised in this block is rethrown by the catch at the end as a new
            // Exception carrying a Slovak prefix.
            try
            {
                XtraReport report = new XtraReport();
                // The delegates below fill these captured locals. The two strings get combo texts,
                // and chybaFirmy tells the code after the progress bar that company data was
                // missing.
                string typReklamacie = "";
                string sposobVybavenia = "";
                bool chybaFirmy = false;
                // The layout loads before the progress bar starts, so a bad layout path reaches
                // the catch before any control is read.
                report.LoadLayout(fileReportLayout);
                MDI.ShowProgressBar
                    (
                        delegate()
                        {
                            //riadky
                            foreach (Control controlLoop in AllControls)
                            {
                                // Every control is expected to carry a MetaElement in its Tag. Any
                                // other Tag type fails this cast, and a null Tag fails at
                                // element.ElementId.
                                MetaElement element = (MetaElement)controlLoop.Tag;
                                // Each control is read in its own main-thread call, one call per
                                // control in AllControls.
                                MDI.MainGuiThreadSafeExecution(delegate()
                                    {
                                        switch (element.ElementId)
                                        {
                                            case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.CmbReklamacieTypReklamacie:
                                                // The wrapped control may be a ComboBoxWithButtons
                                                // or a plain ComboBox. Only Text is taken, so the
                                                // report shows the displayed name and not the
                                                // selected id.
                                                if (((ControlWithLabel)controlLoop).Control is ComboBoxWithButtons)
                                                    typReklamacie = ((ComboBoxWithButtons)((ControlWithLabel)controlLoop).Control).Text;
                                                else
                                                    typReklamacie = ((ComboBox)((ControlWithLabel)controlLoop).Control).Text;
                                                break;
                                            // Handled the same way as the complaint type, with the
                                            // text stored in sposobVybavenia.
                                            case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.CmbReklamacieSposobVybavenia:
                                                if (((ControlWithLabel)controlLoop).Control is ComboBoxWithButtons)
                                                    sposobVybavenia = ((ComboBoxWithButtons)((ControlWithLabel)controlLoop).Control).Text;
                                                else
                                                    sposobVybavenia = ((ComboBox)((ControlWithLabel)controlLoop).Control).Text;
                                                break;
                                        }
                                    });
                            }
                            // Most fields pass raw Data values, DBNull included, to
                            // SetReportControlText. Only the two dates are checked for DBNull
                            // first.
                            SetReportControlText(report, "_labelCisloReklamacie", Data["id_reklamacie"]); // cislo reklamacie -
                            SetReportControlText(report, "_labelReklamacia", typReklamacie); // reklamácia - 

                            // A NULL date skips the call, so the label keeps whatever text the
                            // layout holds. Non-null dates print as two-digit day and month with a
                            // four-digit year, separated by dots.
                            if (Data["datum_predaja"] != DBNull.Value)
                            {
                                SetReportControlText(report, "_labelDatumPredaja", ((DateTime)Data["datum_predaja"]).ToString("dd.MM.yyyy")); // dátum predaja -
                            }
                            if (Data["datum_prijatia_reklamacie"] != DBNull.Value)
                            {
                                SetReportControlText(report, "_labelDatumPrijatia", ((DateTime)Data["datum_prijatia_reklamacie"]).ToString("dd.MM.yyyy")); // dátum prijatia reklamácie do opravy -
                            }
                            SetReportControlText(report, "_labelFirma", Data["firma"]); // firma -
                            SetReportControlText(report, "_labelMeno", Data["meno"]); // meno
                            SetReportControlText(report, "_labelPriezvisko", Data["priezvisko"]); // priezvisko -
                            SetReportControlText(report, "_labelUlica", Data["ulica"]); // ulica -
                            SetReportControlText(report, "_labelMesto", Data["mesto_obec"]); // mesto -
                            SetReportControlText(report, "_labelPSC", Data["psc"]); // psč -
                            SetReportControlText(report, "_labelTel", Data["telefon"]); // tel
                            SetReportControlText(report, "_labelEmail", Data["email"]); // email -
                            SetReportControlText(report, "_labelDokladOKupe", Data["doklad_o_kupe"]); // doklad o kúpe -
                            SetReportControlText(report, "_labelNazovProduktu", Data["nazov_produktu"]); //Názov produktu
                            SetReportControlText(report, "_labelVyrobneCislo", Data["vyrobne_cislo"]); // výrobné číslo -

                            SetReportControlText(report, "_labelSposobVybavenia", sposobVybavenia); // spôsob vybavenia -

                            // The two rich-text columns are indexed with uppercase names, unlike
                            // the other Data columns.
                            SetReportControlText(report, "_richTextZavada", Data["POPIS_ZAVADY"]); // popis závady -

                            SetReportControlText(report, "_richTextPrislusenstvoStav", Data["PRISLUSENSTVO_STAV_PRODUKTU"]); // prislusenstvo - 

                            SetReportControlText(report, "_richTextPoznamkaKVybaveniu", Data["poznamka_k_vybaveniu"]); // poznamka k vybaveniu - 

                            // The query takes only one row whose validto is null. With several
                            // such rows there is no ORDER BY to fix which one is used. This table
                            // name has no schema prefix, unlike the queries that use a schema name
                            // or DB.LoginWithQuotes.
                            DataTable dataTable = DB.GetDataTableFromSql("select * from reklamacie_moja_firma where validto is null limit 1;");
                            if (dataTable.Rows.Count == 0)
                            {
                                MDI.ShowMessageBox
                                    (
                                        "Kontaktné údaje pre Vašu firmu sa nenachádzajú v databáze. Export nie je možný.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error
                                    );
                                // This return only leaves the progress delegate. The flag stops
                                // the export after the delegate ends.
                                chybaFirmy = true;
                                return;
                            }
                            DataRow firmRow = dataTable.Rows[0];
                            //moja firma
                            SetReportControlText(report, "_labelMojaFirma", firmRow["nazov_firmy"]); // moja firma, nazov
                            SetReportControlText(report, "_labelMojaUlica", firmRow["ulica_a_cislo"]); // moja firma, ulica
                            // Postal code and city are joined with one space, so 12345 and X give
                            // "12345 X". A DBNull part becomes an empty string through ToString.
                            SetReportControlText(report, "_labelMojePSCMesto", firmRow["psc"].ToString() + " " + firmRow["mestoobec"].ToString()); // moja firma, psc mesto
                            SetReportControlText(report, "_labelMojeICO", firmRow["ico"]); // moja firma, ICO
                            SetReportControlText(report, "_labelMojTel", firmRow["telefon"]); // moja firma, tel
                            SetReportControlText(report, "_labelMojEmail", firmRow["email"]); // moja firma, email
                        }
                    );

                // Set inside the delegate when no company row exists. The error message was
                // already shown there, so the method simply ends.
                if (chybaFirmy)
                    return;

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "PDF Documents|*.pdf";
                // The default name is the prefix, an underscore and the complaint id, with invalid
                // characters removed. For example, prefix "R" and id 17 give "R_17".
                dlg.FileName = Common.RemoveInvalidCharsFromFileName(fileExportPrefix + "_" + Data["id_reklamacie"].ToString());
                if (DialogResult.OK == MDI.MdiShowDialog(dlg))
                {
                    // The PDF is written only after the user confirms a path. Cancelling the
                    // dialog ends the method without writing a file.
                    MDI.ShowProgressBar
                    (
                        delegate()
                        {
                            report.ExportOptions.Pdf.Compressed = true; // menšia veľkosť,
                            report.ExportOptions.Pdf.ConvertImagesToJpeg = false; // viac menej bez straty kvality
                            report.ExportToPdf(dlg.FileName);
                        }
                    );
                    if (DialogResult.Yes == MDI.ShowMessageBox("Export reportu bol úspešne dokončený.\n\nPrajete si daný dokument otvoriť?",
                                                              "Ukončenie exportu",
                                                              MessageBoxButtons.YesNo,
                                                              MessageBoxIcon.Question,
                                                              MessageBoxDefaultButton.Button1))
                    {
                        // The file opens only when the user answers Yes. The default button is
                        // Yes.
                        Common.OpenFileUsingSystemDefaultProgram(dlg.FileName, (EventHandler)null);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the inner exception's message is kept in the new exception. It is not
                // attached as the inner exception.
                throw new Exception("Chyba pri vypĺňaní tlačiva reklamačného listu.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Fills a work-order layout from form controls, the company row, the selected order type
        /// and a car-to-customer join. It then builds the document and shows a preview. After the
        /// preview call it ticks the print checkbox when the form has one.
        /// </summary>
        private void ExportGarmeZoZakazkovyList(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                XtraReport report = new XtraReport();

                // These defaults stay when a control is missing or empty. With idAuto and
                // typListuId at -1, the later queries look up id -1. With datumPrijatia at
                // MinValue, an empty date is printed.
                MetaCheckBox checkBoxTlac = null;

                int idAuto = -1;
                string typListu = "";
                int typListuId = -1;
                decimal dph = 20;
                DataRow vyberAutaResult = null;
                DateTime datumPrijatia = DateTime.MinValue;
                string oprava = "";
                string cislo = "";

                MDI.ShowProgressBar(delegate() {
                    // Unlike the complaint export, the layout loads inside the progress bar here.
                    report.LoadLayout(fileReportLayout);
                    
                    // All controls are read in a single main-thread call, and the locals set here
                    // are used by the report code that follows in the same delegate.
                    MDI.MainGuiThreadSafeExecution(delegate()
                    {
                        //riadky                        
                        foreach (Control controlLoop in AllControls)
                        {
                            MetaElement element = (MetaElement)controlLoop.Tag;
                            switch (element.ElementId)
                            {
                                case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.ChkZakazkovyListyTlac:
                                    if (controlLoop is MetaCheckBox)
                                    {
                                        checkBoxTlac = (MetaCheckBox)controlLoop;
                                    }
                                    break;
                                case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.AutoSelectId:
                                    if (((ControlWithLabel)controlLoop).Control is nsComponents.AdvancedComboBoxWithButtons)
                                    {
                                        AdvancedComboBoxWithButtons combo = (AdvancedComboBoxWithButtons)((ControlWithLabel)controlLoop).Control;
                                        // The selected value is parsed from its string form. A
                                        // null SelectedValue or a non-numeric value throws here.
                                        idAuto = int.Parse(combo.SelectedValue.ToString());
                                    }
                                    break;
                                case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.CmbZakazkovyListyTypListu:
                                    if (((ControlWithLabel)controlLoop).Control is ComboBoxWithButtons)
                                    {
                                        typListu = ((ComboBoxWithButtons)((ControlWithLabel)controlLoop).Control).Text;
                                        // SelectedValue is unboxed directly, so the combo must
                                        // hold int values. Any other value type throws
                                        // InvalidCastException.
                                        typListuId = (int)((ComboBoxWithButtons)((ControlWithLabel)controlLoop).Control).SelectedValue;
                                    }
                                    break; 
                                case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.NmbZakazkovyListyDPH:
                                    if (controlLoop is MetaNumberBoxWithLabel)
                                    {                                        
                                        // Only a non-null number replaces the default of 20.
                                        if (((MetaNumberBoxWithLabel)controlLoop).Value != null)
                                        {
                                            dph = (decimal)((MetaNumberBoxWithLabel)controlLoop).Value;
                                        }
                                    }
                                    break;
                                case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.DatDatumPrijatiaAuta:
                                    if (controlLoop is MetaDateTimePickerWithLabel)
                                    {
                                        if (((MetaDateTimePickerWithLabel)controlLoop).Value != null)
                                        {
                                            datumPrijatia = (DateTime)((MetaDateTimePickerWithLabel)controlLoop).Value;
                                        }
                                    }
                                    break;
                                case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.TxtZakazkovyListyOprava:
                                    if (controlLoop is MetaTextBoxWithLabel)
                                    {
                                        oprava = ((MetaTextBoxWithLabel)controlLoop).Text;
                                    }
                                    break;
                                case (int)nsMojeEnumsAll.MetaObjektyObjektovEnums.TxtZakazkovyListyCislo:
                                    // The number is read from a bare MetaTextBox, not from a
                                    // ...WithLabel wrapper as the repair text is.
                                    if (controlLoop is MetaTextBox)
                                    {
                                        cislo = ((MetaTextBox)controlLoop).Text;
                                    }
                                    break;  
                            }
                        }
                    });

                    // Takes the company row with id 1 from the login's schema. If no such row
                    // exists, Rows[0] throws and the error surfaces through the catch below.
                    DataRow firmaInfo = DB.GetDataTableFromSql(string.Format("SELECT * FROM {0}.data_moja_firma WHERE id = 1", DB.LoginWithQuotes)).Rows[0];
                    // FindControl searches nested controls. If the layout lacks pictureBoxLogo,
                    // logoBox is null and the next assignment throws.
                    XRPictureBox logoBox = (XRPictureBox)report.FindControl("pictureBoxLogo", true);
                    // A NULL logo leaves the picture box empty, like Objednavky_GetCompanyLogo,
                    // which returns null in that case.
                    logoBox.Image = Convert.IsDBNull(firmaInfo["logo"]) ? null : ConvertValue.ToImage(DbFileServices.DownloadFileFromDatabase((int)firmaInfo["logo"]));

                    XRRichText footerInfo = (XRRichText)report.FindControl("footerInfo", true);
                    // Placeholders in the footer RTF are replaced in place. Non-empty name, ICO,
                    // email and web values get a trailing ", ", while DIC and phone do not. For
                    // example, name "A", empty ICO and DIC "D" turn "[firma][ico][dic]" into "A,
                    // D".
                    footerInfo.Rtf = footerInfo.Rtf
                        .Replace("[firma]", firmaInfo["nazov"].ToString() == string.Empty ? string.Empty : firmaInfo["nazov"].ToString() + ", ")
                        .Replace("[ico]", firmaInfo["ico"].ToString() == string.Empty ? string.Empty : firmaInfo["ico"].ToString() + ", ")
                        .Replace("[dic]", firmaInfo["dic"].ToString())
                        .Replace("[email]", firmaInfo["email"].ToString() == string.Empty ? string.Empty : firmaInfo["email"].ToString() + ", ")
                        .Replace("[web]", firmaInfo["web"].ToString() == string.Empty ? string.Empty : firmaInfo["web"].ToString() + ", ")
                        .Replace("[telefon]", firmaInfo["telefon"].ToString());

                    // Prints the description of the order type chosen in the combo, looked up by
                    // its id.
                    SetReportControlText(report, "richTextPopis", DB.GetFirstValueFromSql(string.Format("SELECT popis FROM {0}.typ_zakazkoveho_listu WHERE id = {1}", DB.LoginWithQuotes, typListuId)));                                            
                    
                    // Joins the current car, customer and link rows, with dale.fk1 pointing to the
                    // customer and fk2 to the car. In PostgreSQL, || with NULL gives NULL, so the
                    // coalesce chains drop missing parts. For example, a NULL meno with priezvisko
                    // "N" yields customer "N".
                    DataTable tab = DB.GetDataTableFromSql(@"
                    select 
						a.ecv, 
						a.kod_motora,
						date_part('year', a.prva_evidencia_rok_vyroby) rok,
						a.objem_motora,
						coalesce(a.znacka||' ','')||coalesce(a.model,'') znacka,
						z.firma firma,
						coalesce(z.meno||' '||z.priezvisko,z.priezvisko,z.meno) as zakaznik,
						coalesce(z.ulica||', ','')||coalesce(z.psc||' ','')||coalesce(z.mesto,'') as adresa,
						z.telefon,
						z.email
					from 
						auto a, dale d, zakaznik z
					where 
						a.validto is null 
						and d.validto is null
						and z.validto is null
						and a.id = " + idAuto + @"
						and d.fk1 = z.id
						and d.fk2 = a.id");
                    // With no matching row, the order number, customer cells and type label keep
                    // their layout text. The mechanic and date cells below are still filled.
                    if (tab.Rows.Count > 0)
                    {
                        vyberAutaResult = tab.Rows[0];
                        SetReportControlText(report, "cellZakazkovyList", cislo);
                        // A company name that is blank or only whitespace falls back to the
                        // person's name.
                        if (Common.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(vyberAutaResult["firma"]).Trim()))
                        {
                            SetReportControlText(report, "cellZakaznik", vyberAutaResult["zakaznik"]);
                        }
                        else
	                    {
                            SetReportControlText(report, "cellZakaznik", vyberAutaResult["firma"]);
	                    }
                        
                        SetReportControlText(report, "cellECV", vyberAutaResult["ecv"]);
                        SetReportControlText(report, "cellTelefon", vyberAutaResult["telefon"]);
                        SetReportControlText(report, "cellEmail", vyberAutaResult["email"]);
                        SetReportControlText(report, "cellZnacka", vyberAutaResult["znacka"]);
                        
                        SetReportControlText(report, "labelTyp", typListu);
                    }
                   
                    SetReportControlText(report, "cellMechanik", oprava);
                    // MinValue means no date was read, and it prints as an empty cell.
                    SetReportControlText(report, "cellDatum", datumPrijatia == DateTime.MinValue ? "" : datumPrijatia.ToString("dd.MM.yyyy"));
                    
                    // Builds the pages inside the progress bar, so the preview below shows the
                    // already generated document.
                    report.CreateDocument();
                });

                report.ShowPreview();
                // The checkbox is ticked after ShowPreview returns, whether or not anything was
                // printed. It is ticked only when the form had that control.
                if (checkBoxTlac != null)
                    checkBoxTlac.Checked = true;
            }
            catch (Exception e)
            {
                // As in the complaint export, only the inner message is kept under a Slovak
                // prefix.
                throw new Exception("Chyba pri vytváraní tlačovej zostavy dodacieho listu.\n\n" + e.Message);
            }
        }
	}
}
