/*
 * Fills DevExpress print forms for the current complaint record and opens a print preview. Each
 * public export method loads the layout file and reads the values it needs from the form's
 * controls through MDI.MainGuiThreadSafeExecution. It then queries the reklamacia_report_view row
 * matching RecordId, writes texts into named report controls with SetReportControlText, and calls
 * CreateDocument, all inside the delegate passed to MDI.ShowProgressBar. ShowPreview comes after
 * that call returns. BGroup_FillZakaznik and BGroup_FillFirma fill shared groups of labels. Each
 * method catches any failure and throws a new exception whose message puts a form-specific prefix
 * in front of the original message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using nsComponents;
using nsDB;
using nsCommon.MDI;
using nsCommon;
using nsMetaObjects;

namespace nsMetaApp
{
    public partial class FormMeta
    {
        /// <summary>
        /// Copies nine z_ columns of the given row into the matching labels, each through
        /// ConvertValue.ToStringDealWithDbNull. The export passes the view row itself, so the row
        /// must carry every z_ column named here; a missing column makes the DataRow indexer throw,
        /// and the catch below wraps that.
        /// </summary>
        private void BGroup_FillZakaznik(DevExpress.XtraReports.UI.XtraReport report, DataRow rowZakaznik)
        {
            try
            {

                SetReportControlText(
                    report, 
                    "_labelCisloZakaznika", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_cislo"]));
                SetReportControlText(
                    report, "_labelFirma", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_firma"]));
                SetReportControlText(
                    report, 
                    "_labelMeno", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_meno"]));
                SetReportControlText(
                    report, 
                    "_labelPriezvisko", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_priezvisko"]));
                SetReportControlText(
                    report, 
                    "_labelUlica", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_ulica"]));
                SetReportControlText(
                    report, 
                    "_labelMesto", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_mesto"]));
                SetReportControlText(
                    report, 
                    "_labelPSC", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_psc"]));
                SetReportControlText(
                    report, 
                    "_labelTel", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_telefon"]));
                SetReportControlText(
                    report, 
                    "_labelEmail", 
                    ConvertValue.ToStringDealWithDbNull(rowZakaznik["z_email"]));
            }
            catch (Exception e)
            {
                // The caught exception is passed as the inner exception, so its stack trace is
                // kept along with the prefixed message.
                throw new Exception("Chyba pri vypĺňaní informácií o zákazníkovi.\n\n" + e.Message, e);
            }
        }

        /// <summary>
        /// Fills the block of own-company labels from a row taken from the Firma combo box's
        /// SelectedRow. Columns c709, c710, c713, c714 and c715 map one-to-one to labels, and c712
        /// and c711 are combined into one label.
        /// </summary>
        private void BGroup_FillFirma(DevExpress.XtraReports.UI.XtraReport report, DataRow rowFirma)
        {
            try
            {
                // The space is added only when c712 is non-empty, so there is no leading blank.
                // With c712 = "A" and c711 = "B" the text is "A B"; with c712 empty it is just
                // "B".
                string pscmesto = ConvertValue.ToStringDealWithDbNull(rowFirma["c712"]);
                if (!string.IsNullOrEmpty(pscmesto))
                    pscmesto += " ";
                pscmesto += ConvertValue.ToStringDealWithDbNull(rowFirma["c711"]);

                SetReportControlText(
                    report, 
                    "_labelMojaFirma", 
                    ConvertValue.ToStringDealWithDbNull(rowFirma["c709"]));
                SetReportControlText(
                    report, 
                    "_labelMojaUlica", 
                    ConvertValue.ToStringDealWithDbNull(rowFirma["c710"]));
                SetReportControlText(
                    report, 
                    "_labelMojePSCMesto", 
                    pscmesto);
                SetReportControlText(
                    report, 
                    "_labelMojeICO", 
                    ConvertValue.ToStringDealWithDbNull(rowFirma["c713"]));
                SetReportControlText(
                    report, 
                    "_labelMojTel", 
                    ConvertValue.ToStringDealWithDbNull(rowFirma["c714"]));
                SetReportControlText(
                    report, 
                    "_labelMojEmail", 
                    ConvertValue.ToStringDealWithDbNull(rowFirma["c715"]));
            }
            catch (Exception e)
            {
                // The original exception stays attached as InnerException, as in
                // BGroup_FillZakaznik.
                throw new Exception("Chyba pri vyplnani udajov o firme.\n\n" + e.Message, e);
            }
        }

        /// <summary>
        /// Builds the complaint-sheet report. The order of steps matters: load the layout, scan the
        /// controls, query the view, fill the labels, then create the document. The scan must run
        /// before BGroup_FillFirma and the placeholder replacement, because both read rowFirma,
        /// which only the scan assigns. fileExportPrefix is not read here.
        /// </summary>
        public void BGroup_ExportReklamacia(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                // These locals are captured by the anonymous delegates. The control scan assigns
                // them, and the code after the scan reads them. Any value the scan does not find
                // stays as an empty string.
                string sposobVybavenia = "";
                string typReklamacie = "";
                string objekt = "";
                string adresa = "";

                // The report is created outside the progress-bar delegate so that ShowPreview can
                // use the same instance after MDI.ShowProgressBar returns.
                DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();
                DataRow rowReklamacia = null;
                DataRow rowFirma = null;

                MDI.ShowProgressBar(
                    delegate()
                    {
                        // The layout has to be loaded before any SetReportControlText or
                        // FindControl call, because those look up controls by their names in the
                        // layout.
                        report.LoadLayout(fileReportLayout);

                        MDI.MainGuiThreadSafeExecution(

                            delegate()
                            {
                                // Only this scan touches the form's controls, and it runs inside
                                // MDI.MainGuiThreadSafeExecution rather than directly in the
                                // progress-bar delegate.
                                foreach (Control c in this.AllControls)
                                {
                                    // Every control in AllControls must have a MetaElement in its
                                    // Tag. A null or different Tag makes this line throw and
                                    // aborts the whole export.
                                    int elementId = ((MetaElement)c.Tag).ElementId;

                                    switch (elementId)
                                    {
                                        case (int)ElementId.Typ:
                                            // A control matched by ElementId but holding some
                                            // other inner control type is skipped, so
                                            // typReklamacie keeps its empty value.
                                            if (((ControlWithLabel)c).Control is ComboBoxWithButtons)
                                                typReklamacie = ((ComboBoxWithButtons)((ControlWithLabel)c).Control).Text;
                                            break;

                                        case (int)ElementId.Firma:
                                            if (((ControlWithLabel)c).Control is AdvancedComboBoxWithButtons)
                                            {
                                                AdvancedComboBoxWithButtons cbWB =
                                                    (AdvancedComboBoxWithButtons)((ControlWithLabel)c).Control;
                                                // If no Firma element with an
                                                // AdvancedComboBoxWithButtons is found, rowFirma
                                                // stays null and the first indexer in
                                                // BGroup_FillFirma throws inside its try, which
                                                // wraps it.
                                                rowFirma = cbWB.SelectedRow;
                                            }
                                            break;

                                        case (int)ElementId.SposobVybaveniaExport:
                                            if (((ControlWithLabel)c).Control is ComboBoxWithButtons)
                                                sposobVybavenia = ((ComboBoxWithButtons)((ControlWithLabel)c).Control).Text;
                                            break;
                                    }
                                }
                            }
                        );

                        // RecordId is inserted straight into the SQL text, and the view name is
                        // prefixed with DB.LoginWithQuotes. Only the first returned row is used.
                        DataTable tblReklamacia = DB.GetDataTableFromSql(
                            "select * from " + DB.LoginWithQuotes + ".reklamacia_report_view where r_id = " + this.RecordId);
                        // An empty result stops the export here, before any label is filled and
                        // before CreateDocument runs.
                        if (tblReklamacia.Rows.Count == 0)
                            throw new Exception("Pre danú reklámaciu sa nepodarilo vyčítať potrebné dáta z databázy.");
                        rowReklamacia = tblReklamacia.Rows[0];


                        // The view row is passed as the customer row, because it carries the z_
                        // columns that BGroup_FillZakaznik reads.
                        BGroup_FillZakaznik(report, rowReklamacia);

                        BGroup_FillFirma(report, rowFirma);

                        // Each part is added only when non-empty. With po_cislo "12", o_cislo "5",
                        // o_typ "A", o_ulica "U" and o_mesto "M", objekt becomes "P: 12 O: 5 T: A,
                        // U, M". With o_typ empty the trailing space stays, giving "P: 12 O: 5 ,
                        // U, M".
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["po_cislo"])))
                        {
                            objekt += "P: " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["po_cislo"]) + " ";
                        }
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_cislo"])))
                        {
                            objekt += "O: " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_cislo"]) + " ";
                        }
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_typ"])))
                        {
                            objekt += "T: " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_typ"]);
                        }
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_ulica"])))
                        {
                            adresa = ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_ulica"]);
                        }
                        // The city is appended only when a street is already present, so a row
                        // with an empty o_ulica but a non-empty o_mesto gives an empty adresa, and
                        // nothing is added to objekt.
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_mesto"])) && adresa != "")
                        {
                            adresa += ", " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_mesto"]);
                        }
                        if (!string.IsNullOrEmpty(adresa))
                        {
                            objekt += ", " + adresa;
                        }
                       

                        SetReportControlText(
                            report, 
                            "_labelSposobVybavenia", 
                            sposobVybavenia);

                        SetReportControlText(
                            report, 
                            "_labelObjekt", 
                            objekt);

                        SetReportControlText(
                            report, 
                            "_labelReklamacia", 
                            typReklamacie);

                        SetReportControlText(
                            report,
                            "_labelCisloReklamacie", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_cislo"]));

                        SetReportControlText(
                            report, 
                            "_labelZmluva", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["po_zmluva_c"]));
                        SetReportControlText(
                            report, 
                            "_labelVybavuje", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_vybavuje"]));
                        SetReportControlText(
                            report, 
                            "_labelPostupene", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_postupene"]));
                        SetReportControlText(
                            report, 
                            "_labelPopisReklamacie", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_popis_reklamacie"]));
                        SetReportControlText(
                            report, 
                            "_richTextZavada", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_popis_zavad"]));
                        // This column uses plain ToString instead of ToStringDealWithDbNull.
                        // DBNull.ToString returns an empty string, so a null value still yields
                        // empty text.
                        SetReportControlText(
                            report, 
                            "_richTextVyjadrenieKObhliadke", 
                            rowReklamacia["r_vyjadrenie_k_obhliadke"].ToString());
                        // Each date is checked against DBNull before the cast, because unboxing
                        // DBNull to DateTime throws. A null date leaves the label text exactly as
                        // the layout defines it. A set date is written as
                        // day.month.four-digit-year with dots.
                        if (rowReklamacia["r_prijatie"] != DBNull.Value)
                        {
                            SetReportControlText(
                                report, 
                                "_labelDatumPrijatia", 
                                ((DateTime)rowReklamacia["r_prijatie"]).ToString("dd.MM.yyyy"));
                        }
                        if (rowReklamacia["r_obhliadka_datum"] != DBNull.Value)
                        {
                            SetReportControlText(
                                report, 
                                "_labelObhliadkaDatum", 
                                ((DateTime)rowReklamacia["r_obhliadka_datum"]).ToString("dd.MM.yyyy"));
                        }
                        SetReportControlText(
                            report,
                            "_labelObhliadkaCas", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_obhliadka_cas"]));
                        if (rowReklamacia["po_prevzaty_do_uzivania"] != DBNull.Value)
                        {
                            SetReportControlText(
                                report, 
                                "_labelOdovzdanieDoUzivania", 
                                ((DateTime)rowReklamacia["po_prevzaty_do_uzivania"]).ToString("dd.MM.yyyy"));
                        }

                        // The search is recursive through the control tree. If the layout has no
                        // control with this name, the placeholder step is skipped; if it has one
                        // of another type, the cast throws. The [@FIRMA] token is replaced by
                        // column c709 of the selected company row.
                        DevExpress.XtraReports.UI.XRRichText richText = (DevExpress.XtraReports.UI.XRRichText)report.FindControl("textreklamacia", true);
                        if (richText != null)
                        {
                            richText.Text = richText.Text.Replace("[@FIRMA]", ConvertValue.ToStringDealWithDbNull(rowFirma["c709"]));
                        }

                        // CreateDocument runs last so the generated pages contain every text set
                        // above.
                        report.CreateDocument();
                    }
                );

                // Runs after the progress-bar call, using the document built inside it.
                report.ShowPreview();
            }
            catch (Exception e)
            {
                // Unlike the helper methods, only the message text of the caught exception is
                // carried into the new one.
                throw new Exception("Chyba pri vypĺňaní tlačiva Reklamačný list.\n\n" + e.Message);
            }
        }
        
        /// <summary>
        /// Builds the inspection-record report with the same steps as BGroup_ExportReklamacia. Here
        /// the control scan reads only the Firma element and turns it into one comma-joined text.
        /// Most cells come from the form's Data values rather than from the view row.
        /// fileExportPrefix is not read.
        /// </summary>
        public void BGroup_ExportZaznamZObhliadky(string fileReportLayout, string fileExportPrefix)
        {
            try
            {

                // The scan sets firma and rowFirma, and the view query sets the table and the row.
                // Declaring them outside the delegates lets both delegates share them.
                string adresa = "";
                string firma = "";
                DataRow rowReklamacia = null;
                DataRow rowFirma = null;
                DataTable tblReklamacia = null;


                DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();

                MDI.ShowProgressBar(
                    delegate()
                    {
                        report.LoadLayout(fileReportLayout);

                        MDI.MainGuiThreadSafeExecution(

                            delegate()
                            {
                                
                                foreach (Control c in this.AllControls)
                                {
                                    int elementId = ((MetaElement)c.Tag).ElementId;

                                    switch (elementId)
                                    {
                                        case (int)ElementId.Firma:
                                            if (((ControlWithLabel)c).Control is AdvancedComboBoxWithButtons)
                                            {
                                                AdvancedComboBoxWithButtons cbWB =
                                                    (AdvancedComboBoxWithButtons)((ControlWithLabel)c).Control;
                                                rowFirma = cbWB.SelectedRow;
                                                // Columns c709, c710, c712 and c711 are collected in
                                                // that order. Empty entries are removed before
                                                // joining, so no empty part leaves a doubled
                                                // separator. For example "F", "S", "" and "C" become
                                                // "F, S, C".
                                                List<string> myFirma = new List<string>();
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c709"]));
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c710"]));
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c712"]));
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c711"]));

                                                myFirma.RemoveAll(delegate(string p) { return string.IsNullOrEmpty(p); });
                                                firma = String.Join(", ", myFirma.ToArray());
                                            }
                                            break;

                                       

                                    }
                                }
                               
                            }
                        );
                        

                        // The query and the empty-result check are the same as in
                        // BGroup_ExportReklamacia; only the first row is used.
                        tblReklamacia = DB.GetDataTableFromSql(
                            "select * from " + DB.LoginWithQuotes + ".reklamacia_report_view where r_id = " + this.RecordId);
                        if (tblReklamacia.Rows.Count == 0)
                            throw new Exception("Pre danú reklámaciu sa nepodarilo vyčítať potrebné dáta z databázy.");
                        rowReklamacia = tblReklamacia.Rows[0];
                        // The DBNull check guards the DateTime unboxing. When the date is null,
                        // the cell keeps its layout text.
                        if (rowReklamacia["r_obhliadka_datum"] != DBNull.Value)
                        {
                            SetReportControlText(
                                report, 
                                "cellDatumObhliadky", 
                                ((DateTime)rowReklamacia["r_obhliadka_datum"]).ToString("dd.MM.yyyy"));
                        }

                        // The address rule is the same as in the complaint sheet: the city is
                        // added only after a non-empty street. Here the result goes straight into
                        // cellAdresaObhliadky instead of being appended to an objekt text.
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_ulica"])))
                        {
                            adresa = ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_ulica"]);
                        }
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_mesto"])) && adresa != "")
                        {
                            adresa += ", " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_mesto"]);
                        }

                        // These cells read Data by key, not the view row, so they reflect the
                        // values in Data when the export runs.
                        SetReportControlText(
                            report, 
                            "cellReklamaciaCislo", 
                            ConvertValue.ToStringDealWithDbNull(Data["reklamacia_c"]));
                        SetReportControlText(
                            report, 
                            "cellUcastnik1", 
                            ConvertValue.ToStringDealWithDbNull(Data["ucastnik_1"]));
                        SetReportControlText(
                            report, 
                            "cellUcastnik2",
                            ConvertValue.ToStringDealWithDbNull(Data["ucastnik_2"]));
                        SetReportControlText(
                            report, 
                            "cellUcastnik3", 
                            ConvertValue.ToStringDealWithDbNull(Data["ucastnik_3"]));
                        SetReportControlText(
                            report, 
                            "cellSpolocnost1", 
                            ConvertValue.ToStringDealWithDbNull(Data["spolocnost_1"]));
                        SetReportControlText(
                            report, 
                            "cellSpolocnost2", 
                            ConvertValue.ToStringDealWithDbNull(Data["spolocnost_2"]));
                        SetReportControlText(
                            report, 
                            "cellSpolocnost3", 
                            ConvertValue.ToStringDealWithDbNull(Data["spolocnost_3"]));
                        SetReportControlText(
                            report, 
                            "cellRozdelovnik1", 
                            ConvertValue.ToStringDealWithDbNull(Data["rozdelovnik_1"]));
                        SetReportControlText(
                            report, 
                            "cellRozdelovnik2", 
                            ConvertValue.ToStringDealWithDbNull(Data["rozdelovnik_2"]));
                        SetReportControlText(
                            report, 
                            "cellRozdelovnik3", 
                            ConvertValue.ToStringDealWithDbNull(Data["rozdelovnik_3"]));
                        // The two rich-text fields use ToString, where the cells above use
                        // ToStringDealWithDbNull, so their values are converted directly.
                        SetReportControlText(
                            report, 
                            "richTextZaver", 
                            Data["zaver_z_obhliadky"].ToString());
                        SetReportControlText(
                            report, 
                            "richTextPripomienky", 
                            Data["pripomienky_ucastnikov"].ToString());
                        // This cell gets only po_cislo, not the composed P:/O:/T: text that the
                        // other two reports build.
                        SetReportControlText(
                            report, 
                            "cellObjekt", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["po_cislo"]));
                        SetReportControlText(
                            report,
                            "cellAdresaObhliadky", 
                            adresa);
                            
                        SetReportControlText(
                            report, 
                            "labelFirma",
                            firma);

                        // The document is generated only after all cells are set, the same as in
                        // the other exports.
                        report.CreateDocument();
                    }
                );

                report.ShowPreview();
            }
            catch (Exception e)
            {
                // The same prefix as the complaint sheet is used, and only the caught message is
                // carried over.
                throw new Exception("Chyba pri vypĺňaní tlačiva Reklamačný list.\n\n" + e.Message);
            }
        }
        

        /// <summary>
        /// Builds the defects report. The Firma scan and firma joining match
        /// BGroup_ExportZaznamZObhliadky, and the objekt text is built the same way as in
        /// BGroup_ExportReklamacia. The report number comes from Data, and the other cells come
        /// from the view row. fileExportPrefix is not read.
        /// </summary>
        public void BGroup_ExportVadyANedorobky(string fileReportLayout, string fileExportPrefix)
        {
            try
            {

                string adresa = "";
                string firma = "";
                string objekt = "";
                DataRow rowReklamacia = null;
                DataRow rowFirma = null;
                DataTable tblReklamacia = null;

                DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();

                MDI.ShowProgressBar(
                    delegate()
                    {
                        report.LoadLayout(fileReportLayout);

                        MDI.MainGuiThreadSafeExecution(

                            delegate()
                            {
                                
                                foreach (Control c in this.AllControls)
                                {
                                    int elementId = ((MetaElement)c.Tag).ElementId;

                                    switch (elementId)
                                    {
                                        case (int)ElementId.Firma:
                                            if (((ControlWithLabel)c).Control is AdvancedComboBoxWithButtons)
                                            {
                                                AdvancedComboBoxWithButtons cbWB =
                                                    (AdvancedComboBoxWithButtons)((ControlWithLabel)c).Control;
                                                rowFirma = cbWB.SelectedRow;
                                                // Same join as in the inspection record: empty parts
                                                // are dropped before ", " is placed between the
                                                // rest.
                                                List<string> myFirma = new List<string>();
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c709"]));
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c710"]));
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c712"]));
                                                myFirma.Add(ConvertValue.ToStringDealWithDbNull(rowFirma["c711"]));

                                                myFirma.RemoveAll(delegate(string p) { return string.IsNullOrEmpty(p); });
                                                firma = String.Join(", ", myFirma.ToArray());
                                            }
                                            break;

                                      

                                    }
                                }
                                
                            }
                        );


                        tblReklamacia = DB.GetDataTableFromSql(
                            "select * from " + DB.LoginWithQuotes + ".reklamacia_report_view where r_id = " + this.RecordId);
                        if (tblReklamacia.Rows.Count == 0)
                            throw new Exception("Pre danú reklámaciu sa nepodarilo vyčítať potrebné dáta z databázy.");
                        rowReklamacia = tblReklamacia.Rows[0];
                        // A null inspection date leaves cellDatumObhliadky as the layout defines
                        // it.
                        if (rowReklamacia["r_obhliadka_datum"] != DBNull.Value)
                        {
                            SetReportControlText(
                                report, 
                                "cellDatumObhliadky", 
                                ((DateTime) rowReklamacia["r_obhliadka_datum"]).ToString("dd.MM.yyyy"));
                        }

                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_ulica"])))
                        {
                            adresa = ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_ulica"]);
                        }
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_mesto"])) && adresa != "")
                        {
                            adresa += ", " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_mesto"]);
                        }
                        // The address is computed first and appended last, so the result matches
                        // the complaint sheet. For example "P: 12 O: 5 T: A, U, M".
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["po_cislo"])))
                        {
                            objekt += "P: " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["po_cislo"]) + " ";
                        }
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_cislo"])))
                        {
                            objekt += "O: " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_cislo"]) + " ";
                        }
                        if (!string.IsNullOrEmpty(ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_typ"])))
                        {
                            objekt += "T: " + ConvertValue.ToStringDealWithDbNull(rowReklamacia["o_typ"]);
                        }
                        if (!string.IsNullOrEmpty(adresa))
                        {
                            objekt += ", " + adresa;
                        }
                        
                        SetReportControlText(
                            report, 
                            "labelFirma",
                            firma);
                        SetReportControlText(report, 
                            "cellReklamaciaCislo",
                            ConvertValue.ToStringDealWithDbNull(Data["reklamacia_c"]));
                        // A DBNull check guards the cast, the same as for the other dates.
                        if (rowReklamacia["po_prevzaty_do_uzivania"] != DBNull.Value)
                        {
                            SetReportControlText(
                                report, 
                                "cellOdovzdanieDoUzivania", 
                                ((DateTime) rowReklamacia["po_prevzaty_do_uzivania"]).ToString("dd.MM.yyyy"));
                        }
                        SetReportControlText(
                            report, "cellOdstranovatel",
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_postupene"]));
                        SetReportControlText(
                            report, 
                            "cellObjekt",
                            objekt);
                        // Three parts are joined with single spaces and no emptiness check. With
                        // z_firma empty, z_meno "A" and z_priezvisko "B", the text is " A B", with
                        // a leading space.
                        SetReportControlText(
                            report, 
                            "cellVlastnik",
                                                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["z_firma"]) + 
                                                            " " + 
                                                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["z_meno"]) + 
                                                            " " +
                                                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["z_priezvisko"]));
                        SetReportControlText(
                            report, 
                            "richTextZoznamVad", 
                            ConvertValue.ToStringDealWithDbNull(rowReklamacia["r_popis_zavad"]));

                        // CreateDocument runs inside the progress-bar delegate after the last cell
                        // is set, and ShowPreview follows once that call returns.
                        report.CreateDocument();
                    }
                );

                report.ShowPreview();
            }
            catch (Exception e)
            {
                // The caught message is appended, but the exception itself is not attached as the
                // inner exception.
                throw new Exception("Chyba pri vypĺňaní tlačiva Vady a nedorobky .\n\n" + e.Message);
            }
        }
    }
}
