using System;
using System.Collections.Generic;

namespace nsMetaApp
{
    /// <summary>
    /// Exports a report: the layout file it is built from and the prefix of the exported file.
    /// </summary>
    public delegate void ExportDelegate(string fileReportLayout, string fileExportPrefix);

    public class ToolStripButtonWithLabelEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A form type (class name) of the application: the form types it opens as child windows, and
    /// whether it adds a new record after a child window has saved its data.
    /// </summary>
    public class AppFormTypes
    {
        public List<AppOpenFormType> OpenFormTypesList { get; set; } = new List<AppOpenFormType>();
        public bool AddNewRecordAfterChildDataUpdate { get; set; }
    }

    public class AppOpenFormType
    {
        public string OpenFormTypeName { get; set; }
    }

    /// <summary>
    /// A command of a window that tells when it has ended.
    /// </summary>
    public class WindowCommand
    {
        public event EventHandler EndOfCommand;

        public void End()
        {
            if (EndOfCommand != null)
                EndOfCommand(this, EventArgs.Empty);
        }
    }

    public partial class FormMeta
    {
        /// <summary>The meta window this window was opened from, when there is one.</summary>
        private FormMeta _parentForm;

        public WindowCommand CloseWindowCommand { get; private set; }

        public event EventHandler RemovedHandlerCloseFormEvent;

        // Element ids of a customer's window (not in this repository): distinct placeholder values.
        private enum ElementId { Typ = 63001, Firma = 63002, SposobVybaveniaExport = 63003 }
    }

    public static class MyConstants
    {
        // Element ids of a customer's order window (not in this repository): distinct placeholder values.
        public enum Element : ushort
        {
            DataObjednavky_CisloObjednavky = 65001, DataObjednavky_DatumVkladania, DataObjednavky_Odberatel,
            DataObjednavky_ContactNazov, DataObjednavky_ContactPriezvisko, DataObjednavky_Ulica, DataObjednavky_Mesto,
            DataObjednavky_Psc, DataObjednavky_Ico, DataObjednavky_Dic, DataObjednavky_IcDph, DataObjednavky_UhradenaZaloha
        }
    }
}

namespace nsMojeEnumsAll
{
    // Element ids of customers' complaint and work-order windows (not in this repository): distinct placeholder values.
    public enum MetaObjektyObjektovEnums
    {
        CmbReklamacieTypReklamacie = 64001, CmbReklamacieSposobVybavenia, ChkZakazkovyListyTlac, AutoSelectId,
        CmbZakazkovyListyTypListu, NmbZakazkovyListyDPH, DatDatumPrijatiaAuta, TxtZakazkovyListyOprava, TxtZakazkovyListyCislo
    }
}
