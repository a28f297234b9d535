/*
 * Builds a catalog of print and export entries for the form and turns the toolbar's print and
 * export buttons into split buttons that list the ones this form may use. InitReports fills the
 * catalog on first use. InitPrintExportOptions picks entries by the ids in the form's Reports
 * string, drops the ones the current user may not run, and passes them to InitPrintExportButtons,
 * which fills both drop-downs on the GUI thread. A drop-down click saves pending changes and then
 * runs the Export of the Report, or exports the fillable document, stored in the item's Tag. The
 * remaining helpers build XtraReport layouts in code: bands, page numbers, captions, table rows
 * and cells, and values set by control name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using nsMetaApp;
using nsCommon;
using nsCommon.MDI;
using nsInterfaces;
using nsAppObjects;
using nsEnums;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm
    {
        /// <summary>
        /// Fills the shared catalog that InitPrintExportOptions reads. It runs only while
        /// _allGlobalReports is null. Each entry takes a numeric id, a menu caption, a .repx path
        /// or an empty string, a name string and the method that performs the export. The ids are
        /// the values a form lists in its Reports string. They are not in ascending order (502
        /// comes before 501), so nothing may rely on position in the catalog.
        /// </summary>
        private void InitReports()
        {
            // A new collection is created on each call, so calling this again replaces the catalog
            // rather than adding duplicate entries.
            _allGlobalReports = new Reports();

            // Templates are resolved under the Resources folder of the application path. Several
            // entries reuse one export method and differ only in template and name; for example,
            // ids 1, 2, 10 and 12 all use DorriVexExportReklamacia.
            _allGlobalReports.Add(new Report(1, "Reklamačný list", ThisApplication.ApplicationPath + "\\Resources\\Dorrivex_ReklamacnyList.repx",
                                      "Reklamacia",
                                      DorriVexExportReklamacia));

            _allGlobalReports.Add(new Report(2, "Servisný List", ThisApplication.ApplicationPath + "\\Resources\\Dorrivex_ServisnyList.repx",
                                     "ServisnyList",
                                     DorriVexExportReklamacia));
            
            _allGlobalReports.Add(new Report(10, "Reklamačný list Rennera", ThisApplication.ApplicationPath + "\\Resources\\Dorrivex_ReklamacnyList_Rennera.repx",
                                 "ReklamaciaRennera",
                                 DorriVexExportReklamacia
                        ));

            _allGlobalReports.Add(new Report(11, "Preberací list Rennera", ThisApplication.ApplicationPath + "\\Resources\\Dorrivex_PreberaciList_Rennera.repx",
                                 "PreberaciListRennera",
                                 DorrivexExportPreberaciList
                        ));

            _allGlobalReports.Add(new Report(12, "Reklamačný list HU", ThisApplication.ApplicationPath + "\\Resources\\Dorrivex_ReklamacnyList_HU.repx",
                                      "Reklamacia",
                                      DorriVexExportReklamacia
                       ));

            _allGlobalReports.Add(new Report(20, "Reklamačný list", ThisApplication.ApplicationPath + "\\Resources\\Reklamacie_Rozsirene_ReklamacnyList.repx",
                                      "Reklamacia",
                                      Reklamacie_Rozsirene_ExportReklamacia));

            _allGlobalReports.Add(new Report(21, "Servisný List", ThisApplication.ApplicationPath + "\\Resources\\Reklamacie_Rozsirene_ServisnyList.repx",
                                     "ServisnyList",
                                     Reklamacie_Rozsirene_ExportReklamacia));

            _allGlobalReports.Add(new Report(100, "Reklamačný list", ThisApplication.ApplicationPath + "\\Resources\\Reklamacie_ReklamacnyList.repx",
                                   "ReklamacnyList",
                                    ExportSmallAppsReklamacia));


            _allGlobalReports.Add(new Report(101, "Potvrdenie o vybavení reklamácie", ThisApplication.ApplicationPath + "\\Resources\\Reklamacie_PotvrdenieOVybaveniReklamacie.repx",
                                   "ReklamaciaVybavenie",
                                    ExportSmallAppsReklamacia));

            // Entries like this one have empty path and name strings, so there is no template for
            // them in the catalog and their output comes only from their export method.
            _allGlobalReports.Add(new Report(200, "Sumár podľa úloh a riešiteľov", "",
                                  "",
                                   ExportVykazySumar));

            // Id 300 has the same caption as 200 but a different export method. A form that lists
            // both ids shows two menu items with identical text.
            _allGlobalReports.Add(new Report(300, "Sumár podľa úloh a riešiteľov", "",
                                  "",
                                   ExportCRMVykazySumar));

            _allGlobalReports.Add(new Report(400, "Sumár pohybov", "",
                                  "",
                                   ExportSkladSytaNexPohyby));

            _allGlobalReports.Add(new Report(401, "Ponuka", "",
                                  "",
                                   ExportSkladSytaNexPonuka));
            
            _allGlobalReports.Add(new Report(500, "Plán výroby s cenami", "",
                                  "",
                                   Big_ExportPlanVyrobySCenami));

            _allGlobalReports.Add(new Report(502, "Plán výroby bez cien", "",
                                  "",
                                   Big_ExportPlanVyrobyBezCien));

            _allGlobalReports.Add(new Report(501, "Dodací List", ThisApplication.ApplicationPath + "\\Resources\\Big_DodaciList.repx",
                                  "DodaciList",
                                   Big_ExportDodaciList));

            _allGlobalReports.Add(new Report(503, "Mesačný sumár podľa spôsobov platby", "",
                                  "",
                                   Big_ExportMesacnySumar));

            _allGlobalReports.Add(new Report(504, "Mesačný sumár vyrobených kusov", "",
                                  "",
                                    Big_ExportMesacnySumarProdukcia));

            _allGlobalReports.Add(new Report(505, "Stav na sklade", "",
                                  "",
                                    Big_ExportStavNaSklade));

            _allGlobalReports.Add(new Report(506, "Surovinový sumár plánu výroby", "",
                                    "",
                                    Big_ExportPlanVyrobySurovinovySumar));

            _allGlobalReports.Add(new Report(507, "Príjemka / výdajka", "",
                                   "",
                                    Big_ExportSumarPrijemkuVydajky));

            _allGlobalReports.Add(new Report(508, "Mesačný surovinový sumár", ThisApplication.ApplicationPath + "\\Resources\\Big_MesacnySurovinovySumar.repx",
                                   "MesacnySurovinovySumar",
                                    Big_ExportMesacnySurovinovySumar));

            _allGlobalReports.Add(new Report(600, "Zákazkový List", ThisApplication.ApplicationPath + "\\Resources\\Calderex_ZakazkovyList_Servis.repx",
                            "ZakazkovyList",
                                ExportCaldeRexZakazkovyList));

            _allGlobalReports.Add(new Report(603, "Sumár tržieb", ThisApplication.ApplicationPath + "\\Resources\\Calderex_SumarTrzieb.repx",
                                    "SumarTrzieb",
                                        ExportCaldeRexSumarTrzieb));

            // Ids 603, 604 and 605 share the same .repx file and are told apart only by their name
            // string and export method.
            _allGlobalReports.Add(new Report(604, "Tržby vybraných materiálov a práce", ThisApplication.ApplicationPath + "\\Resources\\Calderex_SumarTrzieb.repx",
                                    "TrzbyVybranychMAP",
                                        ExportCaldeRexTrzbyMAP));
                        
            _allGlobalReports.Add(new Report(605, "Tržby zákazníkov a dílerov", ThisApplication.ApplicationPath + "\\Resources\\Calderex_SumarTrzieb.repx",
                                    "Dileri",
                                        ExportCaldeRexSumarTrzieZakaznikov));

            _allGlobalReports.Add(new Report(606, "Sumár ziskov na zakázku", ThisApplication.ApplicationPath + "\\Resources\\Calderex_SumarZiskovNaZakazku.repx",
                                   "SumarZiskovZakazka",
                                       ExportCaldeRexSumarZiskovNaZakazku));

            _allGlobalReports.Add(new Report(607, "Sumár ziskov za obdobie", ThisApplication.ApplicationPath + "\\Resources\\Calderex_SumarZiskovZaObdobie.repx",
                                   "SumarZiskovObdobie",
                                       ExportCaldeRexSumarZiskovZaObdobie));

            _allGlobalReports.Add(new Report(608, "Hodnota skladových zásob", 
                                    ThisApplication.ApplicationPath + "\\Resources\\Calderex_HodnotaSkladovychZasob.repx",
                                   "HodnotaSkladovychZasob",
                                       ExportCaldeRexHodnotaSkladovychZasob));
                        
             // These ERP paths join ApplicationPath and "Resources" with no separator, unlike the
             // entries above. The path is therefore correct only if ApplicationPath already ends
             // with a backslash.
             _allGlobalReports.Add(new Report(701, "Tlač dokladu", 
                                      ThisApplication.ApplicationPath+"Resources\\ERP_Doklad_tlac.repx",
                                   "SkladovaVydajka",
                                       ERP_TlacDokumentu));

             _allGlobalReports.Add(new Report(702, "Skladový transfér", 
                                       ThisApplication.ApplicationPath+"Resources\\ERP_Sklad_Transfer.repx",
                                   "SkladovyTransfer",
                                       ERP_SkladovyTransfer));

             // The ERP entries 703 to 711 are not all printouts: their captions cover sending,
             // importing and evaluating. Through this same menu they simply run whatever their
             // delegate does.
             _allGlobalReports.Add(new Report(703, "Odoslať dopyt (Excel)",
                                        string.Empty,
                                        string.Empty,
                                        ERP_EmailOdoslatDopyt));
             
             _allGlobalReports.Add(new Report(704, "Importovať doklad",
                                        string.Empty,
                                        string.Empty,
                                        ERP_ImportovatDokladExcel));
             _allGlobalReports.Add(new Report(705, "Vyhodnotenie ponúk",
                                       string.Empty,
                                        string.Empty,
                                       ERP_VyhodnoteniePonuk));
             _allGlobalReports.Add(new Report(706, "Odoslať dopyt (PDF)",
                                       ThisApplication.ApplicationPath + "Resources\\ERP_Doklad_tlac.repx",
                                        string.Empty,
                                       ERP_EmailOdoslatDopytPdf));
             _allGlobalReports.Add(new Report(707, "Importovať Cenkros",
                                      string.Empty,
                                       string.Empty,
                                      ERP_ImportCenkros));
             _allGlobalReports.Add(new Report(708, "Vyhodnotenie výberového konania",
                                      string.Empty,
                                       string.Empty,
                                      ERP_VyhodnotenieVyberovehoKonania));
             // Ids 709 and 710 have no template path but do have a name string. Id 711 has
             // neither.
             _allGlobalReports.Add(new Report(709, "Vyhodnotenie projektu",
                               string.Empty,
                                "VyhodnotenieProjektu",
                               ERP_VyhodnotenieProjektu));
             _allGlobalReports.Add(new Report(710, "Vyhodnotenie projektu - Sumár",
                                    string.Empty,
                                     "VyhodnoteProjektuSumar",
                                    ERP_VyhodnotenieProjektuSumar));
             _allGlobalReports.Add(new Report(711, "Vyhodnotenie projektu - Okno Zostavy",
                                    string.Empty,
                                    string.Empty,
                                    ERP_Zostavy_VyhodnotenieProjektu));


             _allGlobalReports.Add(new Report(800, "Dodací List", ThisApplication.ApplicationPath + "\\Resources\\FenteLin_DodaciList.repx",
                                 "DodaciList",
                                  HomeBakery_ExportDodaciList));

             _allGlobalReports.Add(new Report(801, "Sumár zákazníka", ThisApplication.ApplicationPath + "\\Resources\\FenteLin_SumarZakaznika.repx",
                                "SumarZakaznika",
                                 HomeBakery_ExportSumarZakaznika));

             _allGlobalReports.Add(new Report(802, "Sumár kategorií tovarov", ThisApplication.ApplicationPath + "\\Resources\\FenteLin_SumarKategorieTovaru.repx",
                                "SumarKategorieTovaru",
                                 HomeBakery_ExportSumarKategorieTovarov));

             _allGlobalReports.Add(new Report(803, "Sumár objednávok za obdobie", "",
                                 "",
                                  FenteLin_ExportObjednavkyZaObdobie));

             _allGlobalReports.Add(new Report(900, "Reklamačný list", ThisApplication.ApplicationPath + "\\Resources\\GarriNix_ReklamacnyList.repx",
                               "Reklamacia",
                                BGroup_ExportReklamacia));
             _allGlobalReports.Add(new Report(901, "Potvrdenie o vybavení reklamácie", ThisApplication.ApplicationPath + "\\Resources\\GarriNix_PotvrdenieOVybaveniReklamacie.repx",
                                 "PotvrdenieOVybaveniReklamacie",
                                  BGroup_ExportReklamacia));

             _allGlobalReports.Add(new Report(902, "Záznam z obhliadky", ThisApplication.ApplicationPath + "\\Resources\\GarriNix_ZaznamZObhliadky.repx",
                               "ZaznamZObhliadky",
                                BGroup_ExportZaznamZObhliadky));
                        
             _allGlobalReports.Add(new Report(903, "Vady a nedorobky", ThisApplication.ApplicationPath + "\\Resources\\GarriNix_VadyNedorobky.repx",
                               "VadyNedorobky",
                                BGroup_ExportVadyANedorobky));
                         
             // Ids 1000 and 1400 have the same caption and name string but different export
             // methods, so a form should list only the one that matches its data.
             _allGlobalReports.Add(new Report(1000, "Tlačová zostava", string.Empty,
                                "Objednavka_",
                                 EltaTro_TlacovaZostava));

             // Ids 1100 and 1101 reuse ExportSmallAppsReklamacia from 100 and 101 with a different
             // set of template files.
             _allGlobalReports.Add(new Report(1100, "Reklamačný list", ThisApplication.ApplicationPath + "\\Resources\\ZenveTec_Reklamacie_ReklamacnyList.repx",
                                "ReklamacnyList",
                                 ExportSmallAppsReklamacia));
             _allGlobalReports.Add(new Report(1101, "Potvrdenie o vybavení reklamácie", ThisApplication.ApplicationPath + "\\Resources\\ZenveTec_Reklamacie_PotvrdenieOVybaveniReklamacie.repx",
                                   "ReklamaciaVybavenie",
                                    ExportSmallAppsReklamacia));
             _allGlobalReports.Add(new Report(1200, "Reklamačný list", ThisApplication.ApplicationPath + "\\Resources\\Galmerix1Plus_ReklamacnyList.repx",
                                      "Reklamacia",
                                       Galmerix_ExportReklamacia)); 
             _allGlobalReports.Add(new Report(1201, "Servisný List", ThisApplication.ApplicationPath + "\\Resources\\Galmerix1Plus_ServisnyList.repx",
                                     "ServisnyList",
                                      Galmerix_ExportReklamacia));
             
             _allGlobalReports.Add(new Report(1300, "Zákazkový List", ThisApplication.ApplicationPath + "\\Resources\\GarmeZo_ZakazkovyList_Servis.repx",
                                     "ZakazkovyList",
                                       ExportGarmeZoZakazkovyList));

             _allGlobalReports.Add(new Report(1400, "Tlačová zostava", string.Empty,
                                "Objednavka_",
                                 Objednavky_TlacovaZostava));
        }

        /// <summary>
        /// Filters catalog entries for the logged-in user. It returns false only in two cases: the
        /// current user id is 3 and the report is 500 or 503, or the report is 606 and the root
        /// user id is neither 10 nor 11. For example, report 606 with RootUserId 5 gives false,
        /// while with RootUserId 11 it gives true. Every other id returns true.
        /// </summary>
        private bool HasUserAccessToReport(int reportId)
        {
            if (Access.CurrentUserId == 3)
            {
                if (reportId == 500 || reportId == 503)
                    return false;
            }

            // This check uses RootUserId, not CurrentUserId, so it applies to every user under the
            // same root account.
            if (Access.RootUserId != 10
                 && Access.RootUserId != 11 
                 && reportId == 606)
                 return false;

            return true;            
        }


   
        //Tlac//Export
        private void InitPrintExportOptions()
        {
            // Initializes the catalog lazily, so this may run before InitReports has been called
            // elsewhere.
            if (_allGlobalReports == null)
                InitReports();
            
            var objects = new List<Report>();
            // A null or empty Reports string leaves the toolbar untouched, and the plain print and
            // export buttons stay visible.
            if(!string.IsNullOrEmpty(this.Reports))//If exists some options
            {
                // Reports must hold integers separated by single semicolons, such as
                // "500;501;505". Any token that int.Parse cannot read, including an empty token
                // from a trailing or doubled semicolon, throws FormatException and no buttons are
                // built.
                foreach(string rep in this.Reports.Split(';'))
                {
                    var report = _allGlobalReports.GetReport(int.Parse(rep));
                    // Ids that the catalog does not return and ids that the user may not access
                    // are skipped. The menu keeps the order of the ids in the string.
                    if (report != null && HasUserAccessToReport(int.Parse(rep)))
                        objects.Add(report);
                }
            
                // Runs even when every id was filtered out. An empty list still swaps in the split
                // buttons, leaving them with no drop-down items of this type.
                InitPrintExportButtons(objects.Cast<IExportObject>().ToList(), ExportObjectType.Report);
            }
        }

        /// <summary>
        /// Hands the same list to both the print and the export button, so both drop-downs get
        /// identical entries with identical Tags. The 2 and 3 are the toolbar positions for the
        /// inserted split buttons. The whole rebuild is marshalled to the main GUI thread.
        /// </summary>
        private void InitPrintExportButtons(List<IExportObject> listButtonReports, ExportObjectType type)
        {
            MDI.MainGuiThreadSafeExecution(() =>
            {
                ChangeExportStripButtonToStripSlipButton(_toolStripButtonPrint, _printSplitButtonName, _printMenuItemName, 2, listButtonReports, type);
                ChangeExportStripButtonToStripSlipButton(_toolStripButtonExport, _exportSplitButtonName, _exportMenuItemName, 3, listButtonReports, type);
            });
        }

        /// <summary>
        /// Swaps a plain toolbar button for a split button, or refreshes an existing one. Only the
        /// drop-down items whose Tag has the given type are replaced, so reports and fillable
        /// documents can share one split button and be refreshed separately.
        /// </summary>
        private void ChangeExportStripButtonToStripSlipButton(ToolStripButton oldButton, string splitButtonName, string menuItemName, int index, 
                                                 List<IExportObject> listButtonReports, ExportObjectType type)
        {
            ToolStripMenuItem menuItem = null;

            // Assigned in both branches below. The loop at the end looks the button up again by
            // name rather than using this variable.
            ToolStripSplitButton splitButton;

            //split button doesnt exist, we create it and hide the old button
            if (_toolStripExport.Items[splitButtonName] == null)
            {
                // First call for this name: the split button copies the image, text and tooltip of
                // the old button, is inserted at the given index, and the old button is hidden
                // rather than removed.
                splitButton = new ToolStripSplitButton();

                splitButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                splitButton.Image = oldButton.Image;
                splitButton.ImageTransparentColor = oldButton.ImageTransparentColor;
                splitButton.Name = splitButtonName;
                splitButton.Text = oldButton.Text;
                splitButton.ToolTipText = oldButton.ToolTipText;
                // The split button's main part is wired to the same handler as the menu items. The
                // handler tells them apart by the split button's name.
                MDI.MainGuiThreadSafeExecution(() => splitButton.ButtonClick += _toolStripButtonPrintExport_Click);
                
                _toolStripExport.Items.Insert(index, splitButton);
                //hide the button
                oldButton.Visible = false;
            }
            else //split button does exist, we need to erase the items of this type (report/document), and add new items
            { 
                // Later calls find the existing split button by name.
                splitButton = (ToolStripSplitButton)_toolStripExport.Items[splitButtonName]; 

                // Names are collected first and removed in a second loop, because removing items
                // while enumerating DropDownItems would invalidate the enumerator.
                var toBeRemoved = new List<string>();

                //removing items of the given type from the right part of the button
                foreach (ToolStripMenuItem mi in splitButton.DropDownItems)
                {
                    // This cast requires every drop-down item to have an IExportObject in its Tag,
                    // as the loop below assigns.
                    if (((IExportObject)mi.Tag).Type == type)
                    {
                        toBeRemoved.Add(mi.Name);
                    }
                }

                foreach (string item in toBeRemoved)
                {
                    splitButton.DropDownItems.Remove(splitButton.DropDownItems[item]);
                }
            }

            //adding new items to the button (reports/documents based on parameters)
            foreach (IExportObject lObject in listButtonReports)
            {
                // Each menu item reuses the old button's image, so print items and export items
                // look like the button they came from.
                menuItem = new ToolStripMenuItem();
                menuItem.Image = oldButton.Image;
                menuItem.ImageTransparentColor = oldButton.ImageTransparentColor;

                // The name is the menu name plus the current item count. For example, with two
                // items already present, the new item is named menuItemName + "2".
                menuItem.Name = menuItemName + ((ToolStripSplitButton)_toolStripExport.Items[splitButtonName]).DropDownItems.Count;

                menuItem.Text = lObject.ButtonText;
                menuItem.ToolTipText = menuItem.Text;

                // The click handler is attached on the GUI thread, as for the split button above.
                MDI.MainGuiThreadSafeExecution(() => menuItem.Click += _toolStripButtonPrintExport_Click);

                // The Tag carries the export object that the click handler dispatches on.
                menuItem.Tag = lObject;
                ((ToolStripSplitButton)_toolStripExport.Items[splitButtonName]).DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Handles clicks on both split buttons and on their menu items. A click on a split
        /// button's main part only opens its drop-down. A menu-item click first makes sure changed
        /// data is saved and valid, then runs the tagged Report or FillableDocument. Any exception
        /// is rethrown as a new Exception whose message holds only the original message.
        /// </summary>
        void _toolStripButtonPrintExport_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Matched by name, so the check depends on the names used when the split buttons
                // were created.
                if (((ToolStripItem)sender).Name == _printSplitButtonName)
                {
                    ((ToolStripSplitButton)_toolStripExport.Items[_printSplitButtonName]).ShowDropDown();
                    return;
                }

                if (((ToolStripItem)sender).Name == _exportSplitButtonName)
                {
                    ((ToolStripSplitButton)_toolStripExport.Items[_exportSplitButtonName]).ShowDropDown();
                    return;
                }

                // If data has changed or must be saved, the user must agree to save. Answering No
                // aborts the export, a failed save shows a warning and aborts it, and a successful
                // save still requires ValidateData to pass.
                if (DataChanged || MustSaveData)
                {

                    if (DialogResult.Yes == MDI.ShowMessageBox("Pred spustením reportu budú zmenené dáta uložené. Prajete si pokračovať?", "Upozornenie na zmenu dát", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        if (!SaveData())
                        {
                            MDI.ShowMessageBox("Dáta sa nepodarilo uložiť, report preto nebude spustený.", "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        else
                        {
                            if(!ValidateData())
                                return;
                        }
                    }
                    else
                        return;
                }

                //Report or fillable document
                var selectedObject = ((ToolStripItem)sender).Tag;

                // Items without a Tag show a warning that no print or export layout is defined for
                // the window.
                if (selectedObject == null)
                {
                    MDI.ShowMessageBox("Pre toto okno nie je definovaná žiadna tlačová/exportná zostava.", "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (selectedObject is Report)
                {
                    var report= (Report)selectedObject;
                    // The report exports with its own stored file and name, so the same Report
                    // object gives the same output from the print and the export menu.
                    report.Export(report.ReportFile, report.ExportFilePrefix);
                }
                else if (selectedObject is FillableDocument)
                {
                    ExportFillableDocument((FillableDocument)selectedObject);
                }                
                else
                    throw new Exception("Tlačítko exportu má priradený neznámy exportný objekt.");
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried over into the new exception. The original exception
                // is not attached to it.
                throw new Exception("Chyba pri exporte tlačovej zostavy!\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Finds a control by name anywhere in the report (the search is recursive) and writes a
        /// value into it. Null values become an empty string. Rich text gets the value as RTF, a
        /// check box is checked only when the string is exactly "True" (what bool.ToString gives),
        /// and any other control gets Text. It returns the control, or null when no control has
        /// that name, in which case nothing is changed.
        /// </summary>
        private XRControl SetReportControlText(XtraReport report, string control, object value)
        {
            var obj = report.FindControl(control, true);

            string val = "";

            if (value != null)
                val = value.ToString();

            if (obj != null)
            {                
                if (obj is XRRichText)
                {
                    ((XRRichText)obj).Rtf = val;
                }
                else if (obj is XRCheckBox)
                {
                    ((XRCheckBox)obj).Checked = ((val == "True") ? true : false);
                }
                else
                {
                    obj.Text = val;
                }
            }

            return obj;
        }

        /// <summary>
        /// Adds a cell to the first row of the table, so the table must already have at least one
        /// row.
        /// </summary>
        private XRTableCell AddCellToFirstRow(XRTable table, string text, float? height = null, PaddingInfo? padding = null, 
        TextAlignment? alignment = null, bool? bMultiline = false, Color? backColor = null, float? width = null, BorderSide? borderSides = null, bool? bold = null)
        {
            return AddCellToRow(table.Rows.FirstRow, text, height, padding, alignment, bMultiline, backColor, width, borderSides, bold);
        }

        /// <summary>
        /// Appends one cell at the end of the row and applies only the formatting arguments that
        /// are not null. bMultiline defaults to false, not null, so CanGrow is turned off unless
        /// the caller passes true or null explicitly. CanShrink is always off.
        /// </summary>
        private XRTableCell AddCellToRow(XRTableRow row, string text, float? height = null, PaddingInfo? padding = null, 
        TextAlignment? alignment = null, bool? bMultiline = false, Color? backColor = null, float? width = null, BorderSide? borderSides = null, bool? bold = null)
        {
            var cell = new XRTableCell();
            cell.CanShrink = false;
            
            // Text is set only when non-empty, so an empty or null text leaves the cell's default
            // text.
            if (!string.IsNullOrEmpty(text))
                    cell.Text = text;
            
            if (bMultiline != null)
                cell.CanGrow = (bool)bMultiline;                
            if (alignment != null)
                cell.TextAlignment = (TextAlignment)alignment;
            if (padding != null)
                cell.Padding = (PaddingInfo)padding;
            if (height != null)
                cell.HeightF = (float)height;
            if (backColor != null)
                cell.BackColor = (Color)backColor;
            if (width != null)
                cell.WidthF = (float)width;
            if (borderSides != null)
                cell.Borders = (BorderSide)borderSides;
            // Builds a new Font from the cell's current one with only Bold or Regular, so any
            // other style such as italic is dropped when bold is given.
            if (bold != null)
                cell.Font = new Font(cell.Font, (bool)bold ? FontStyle.Bold : FontStyle.Regular);

            row.Cells.Add(cell);

            return cell;
        }

        /// <summary>
        /// Adds a row and one cell per string, in order. Each cell has a 10-unit left padding and
        /// middle-left alignment, and gets the background color only when one is given. For
        /// example, ("A","B") gives a two-cell row. The row is added to the table before its cells
        /// are filled.
        /// </summary>
        private XRTableRow AddRowToXrTable(XRTable table, Color? color, params string[] strings)
        {
            var row = new XRTableRow();

            table.Rows.Add(row);

            foreach (string s in strings)
            {
                var cell = new XRTableCell();
                cell.Text = s;
                cell.Padding = new PaddingInfo(10, 0, 0, 0);
                cell.TextAlignment = TextAlignment.MiddleLeft;

                if (color != null)
                    cell.BackColor = (Color)color;

                row.Cells.Add(cell);
            }

            return row;
        }

        /// <summary>
        /// Adds a row whose cells share one alignment, word-wrap and grow setting. The canGrow
        /// value is applied to the row and to every cell. When widths is given it is read in step
        /// with strings, so widths[i] sizes the i-th cell; it must have at least as many entries as
        /// strings, or the indexer throws. For example, widths {100, 200} with strings {"a", "b"}
        /// gives cells 100 and 200 wide.
        /// </summary>
        private XRTableRow AddRowToXrTable(XRTable table, TextAlignment align, bool wordWrap, bool canGrow, float[] widths, string[] strings)
        {
            var row = new XRTableRow();
            row.CanGrow = canGrow;
            
            table.Rows.Add(row);

            int i = 0;
            foreach (string s in strings)
            {
                var cell = new XRTableCell();
                cell.Text = s;

                if(widths != null)
                    cell.WidthF = widths[i];

                cell.WordWrap = wordWrap;
                cell.CanGrow = canGrow;
                cell.TextAlignment = align;

                row.Cells.Add(cell);
                i++;
            }

            return row;
        }

        /// <summary>
        /// Shorthand for the overload above: middle-left alignment, word wrap on, rows and cells
        /// allowed to grow, and no explicit widths.
        /// </summary>
        private XRTableRow AddRowToXrTable(XRTable table, params string[] strings)
        {
            return AddRowToXrTable(table, TextAlignment.MiddleLeft, true, true, null, strings);
        }

        
        /// <summary>
        /// Adds a row with a single cell that holds an XRRichText at the cell's origin. Its width
        /// is the table width minus the table's left and right padding; for example, a table 650
        /// wide with padding 5 and 5 gives a rich-text control 640 wide.
        /// </summary>
        private XRTableRow AddRtfRowToXrTable(XRTable table, string rtfText)
        {
            var row = new XRTableRow();
            table.Rows.Add(row);

            var cell = new XRTableCell();
            cell.Padding = new PaddingInfo(10, 0, 0, 0);
            cell.TextAlignment = TextAlignment.MiddleLeft;

            var richEdit = new XRRichText();
            richEdit.LocationF = new PointF(0.0f, 0.0f);
                       
            richEdit.Rtf = rtfText;
            richEdit.WidthF = table.WidthF - table.Padding.Left - table.Padding.Right;

            cell.Controls.Add(richEdit);

            row.Cells.Add(cell);

            return row;
        }

        /// <summary>
        /// Adds a page header band that starts at zero height. The caller adds its controls to the
        /// returned band.
        /// </summary>
        private PageHeaderBand AddHeaderToReport(XtraReport report)
        {
            PageHeaderBand pageBand = new PageHeaderBand();
            pageBand.HeightF = 0f;
            report.Bands.Add(pageBand);

            return pageBand;
        }

        /// <summary>
        /// Places a page counter in the given header. With NumberOfTotal, {0} is the current page
        /// and {1} is the total page count. It sits 145 units left of the page width and is 75
        /// wide; for example, a PageWidth of 850 gives x = 705, so it ends at 780.
        /// </summary>
        private XRPageInfo AddPageInfoToPageHeader(XtraReport report, PageHeaderBand pageBand)
        {
            XRPageInfo pageInfo = new XRPageInfo();
            pageBand.Controls.Add(pageInfo);

            pageInfo.Format = "Strana {0} z {1}";
            pageInfo.LocationF = new PointF(report.PageWidth - 145f, 0f);
            pageInfo.SizeF = new SizeF(75f, 20f);
            pageInfo.PageInfo = PageInfo.NumberOfTotal;

            return pageInfo;
        }

        /// <summary>
        /// Adds a page footer band with a fixed height of 25 and returns it for the caller to fill.
        /// </summary>
        private PageFooterBand AddFooterToReport(XtraReport report)
        {
            PageFooterBand footer = new PageFooterBand();
            footer.HeightF = 25f;
            report.Bands.Add(footer);

            return footer;
        }

        /// <summary>
        /// Puts a bold 14-point Arial caption, 600 wide, at the top-left corner of the given header
        /// band.
        /// </summary>
        private XRLabel AddReportsCaption(XtraReport report, PageHeaderBand pageBand, string text)
        {
            XRLabel label = new XRLabel();
            label.LocationF = new PointF(0f, 0f);
            label.Font = new Font("Arial", 14, FontStyle.Bold);
            label.Text = text;
            label.WidthF = 600f;
            pageBand.Controls.Add(label);

            return label;
        }

        /// <summary>
        /// Adds a zero-height detail band and returns it for the caller to fill.
        /// </summary>
        private DetailBand AddDetailBandToReport(XtraReport report)
        {
            DetailBand pageBand = new DetailBand();
            pageBand.HeightF = 0f;
            report.Bands.Add(pageBand);

            return pageBand;
        }
    }
}
