/*
 * Runs the demo's ERP reports and checks preview lines, an e-mail sent with an Excel attachment,
 * and spreadsheet imports into a document's items. Cases that open a modal dialog queue
 * ExportReport on the main window's thread with BeginInvoke. They then poll Application.OpenForms
 * for the dialog and drive it as a user would. Shown messages are read and closed through
 * SessionTests.MessageShown. Stored results are checked with the Items and Attachment queries and
 * data_historia.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using MimeKit;
using nsCommon;
using nsDB;
using nsMetaApp;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>The ERP reports 701-711 run from the demo windows Doklad (2500) and Projekt (2520) that list them.</summary>
   [Collection("database")]
   public class ReportErpTests
   {
      private static string[] Preview(int windowId, int recordId, int reportId)
      {
         TestDatabase.ConnectAsDemo();
         // A fresh GUID-named directory leaves the preview as its only file. Single throws if none
         // or several were written.
         XtraReport.PreviewDirectory = Path.Combine(Path.GetTempPath(), "report-erp-" + Guid.NewGuid().ToString("N"));
         FormMeta form = FormMetaTests.OpenWindow(windowId, recordId);
         OnGui(() => form.ExportReport(reportId));
         string[] lines = File.ReadAllLines(Directory.GetFiles(XtraReport.PreviewDirectory).Single());
         Directory.Delete(XtraReport.PreviewDirectory, true);
         return lines;
      }

      [Fact]
      public void Print701ListsTheDocumentsItemsWithTheirTotal() => AppProcess.Run(nameof(Print701));

      private static void Print701()
      {
         string[] lines = Preview(2500, 2502, 701);
         // Takes the three lines after the [Detail] marker: the two item rows, then the footer
         // marker, which proves no third row follows.
         Assert.Equal(new[] { "R100 | Regál kovový | 2 | ks | 120.00 € | 240.00 €", "R100 | Regál kovový | 2 | ks | 120.00 € | 240.00 €", "[ReportFooter]" },
            lines.SkipWhile(l => l != "[Detail]").Skip(1).Take(3));
         Assert.Contains("Doklad č.", lines);
         Assert.Contains("Odberateľ s.r.o.", lines);
      }

      [Fact]
      public void Transfer702NamesTheWarehouseAndDirectionOfEachItem() => AppProcess.Run(nameof(Transfer702));

      private static void Transfer702()
      {
         // The same item shows once for each side of the transfer, each with its own direction and
         // warehouse.
         Assert.Equal(new[] { "R100 | Regál kovový | 2 | ks | Výdaj | Hlavný sklad", "R100 | Regál kovový | 2 | ks | Príjem | Predajňa" },
            Preview(2500, 2502, 702).SkipWhile(l => l != "[Detail]").Skip(1).Take(2));
      }

      /// <summary>Runs the report as its menu item does (the click returns at once) and answers its e-mail dialog with the address.</summary>
      private static Form RunAndAnswerEmailDialog(int recordId, int reportId)
      {
         // BeginInvoke returns at once, which leaves the test thread free to look for the dialog
         // while the report waits in it.
         FormMeta form = FormMetaTests.OpenWindow(2500, recordId);
         Start().BeginInvoke((MethodInvoker)(() => form.ExportReport(reportId)));
         FormEmailDialog dialog = null;
         // Polls up to 30 s for the e-mail dialog and returns it unanswered. Callers fill it in
         // through Accept.
         Assert.True(SpinWait.SpinUntil(() => (dialog = OnGui(() => Application.OpenForms.OfType<FormEmailDialog>().FirstOrDefault())) != null, 30000));
         return dialog;
      }

      /// <summary>Types the address and presses Ok once the dialog takes clicks again (it is off while a message box shows).</summary>
      private static void Accept(Form dialog, string address)
      {
         Button ok = OnGui(() => (Button)dialog.Controls.Find("buttonAccept", true)[0]);
         // Waiting for CanSelect keeps a second Accept from clicking before the previous message
         // box has been closed.
         Assert.True(SpinWait.SpinUntil(() => OnGui(() => ok.CanSelect), 30000));
         // Queued rather than invoked, because the click shows a message box that blocks the GUI
         // thread until MessageShown closes it.
         Start().BeginInvoke((MethodInvoker)(() =>
         {
            dialog.Controls.Find("emailMetaTextBoxWithLabel", true)[0].Text = address;
            ok.PerformClick();
         }));
      }

      [Fact]
      public void Enquiry703MailsTheItemsAsXlsxAfterRefusingAnInvalidAddressAndWritesHistory() => AppProcess.Run(nameof(Enquiry703));

      private static void Enquiry703()
      {
         TestDatabase.ConnectAsDemo();
         using (MailServer smtp = MailServer.Smtp(2525))
         {
            Form dialog = RunAndAnswerEmailDialog(2501, 703);
            Accept(dialog, "supplier@invalid");
            // The invalid address is refused with a message and the dialog stays open, so the same
            // dialog is answered again.
            Assert.Equal("Email: supplier@invalid nie je platná emailová adresa.", SessionTests.MessageShown());
            Accept(dialog, "supplier@example.com");
            Assert.Equal("Doklad bol odoslaný", SessionTests.MessageShown());

            MimeMessage mail = smtp.Received(1).Single();
            Assert.Equal("Dopyt DOP-001", mail.Subject);
            MimePart xlsx = mail.Attachments.OfType<MimePart>().Single();
            Assert.Equal("Dopyt_DOP-001.xlsx", xlsx.FileName);
            string file = Path.GetTempFileName();
            // The attachment is decoded to a temporary file because ExcelFiles.ReadExcelDocument
            // reads from a path.
            using (FileStream stream = File.Create(file)) xlsx.Content.DecodeTo(stream);
            DataTable items = ExcelFiles.ReadExcelDocument(file, null);
            Assert.Equal(new[] { "R100 Regál kovový 4", "P200 Paleta EUR 10" }, items.Rows.Cast<DataRow>().Select(r => r["kod"] + " " + r["nazov_polozky"] + " " + r["mnozstvo"]));
            File.Delete(file);
         }
         Assert.Equal("Email --> Odoslať Dopyt (Excel) [supplier@example.com]",
            DB.GetFirstValueFromSql("select popis from data_historia where zaznam = 2501 order by id desc limit 1"));
      }

      [Fact]
      public void Enquiry703OnADocumentNotInAClosableStateListsTheClosableStates() => AppProcess.Run(nameof(EnquiryRefused));

      private static void EnquiryRefused()
      {
         TestDatabase.ConnectAsDemo();
         FormMeta form = FormMetaTests.OpenWindow(2500, 2502);
         // For document 2502 no e-mail dialog opens. The report shows a message instead, which is
         // read straight after.
         Start().BeginInvoke((MethodInvoker)(() => form.ExportReport(703)));
         string message = SessionTests.MessageShown();
         Assert.StartsWith("Pred odoslaním musí byť doklad v uzatvoriteľnom stave.", message);
         // Line endings are normalised to \n so the listed states compare the same on any
         // platform.
         Assert.EndsWith("  - Schválený\n  - Vybavený\n  - Stornovaný\n", message.Replace(Environment.NewLine, "\n"));
      }

      /// <summary>Runs the import report and picks the file in its open-file dialog (Mono's own dialog form) as the user does.</summary>
      private static void Import(int recordId, int reportId, string name)
      {
         TestDatabase.ConnectAsDemo();
         FormMeta form = FormMetaTests.OpenWindow(2500, recordId);
         Start().BeginInvoke((MethodInvoker)(() => form.ExportReport(reportId)));
         Form dialog = null;
         // The open-file dialog is found by a type name containing DialogForm, polled for up to 30
         // s.
         Assert.True(SpinWait.SpinUntil(() => (dialog = OnGui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().FullName.Contains("DialogForm")))) != null, 30000));
         OnGui(() =>
         {
            // The editable DropDown combo is the file-name box. The path climbs three levels from
            // the binary directory to the data folder.
            dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text =
               Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "data", name);
            dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
         });
      }

      private static DataTable Items(int documentId) => DB.GetDataTableFromSql(
         "select pd.nazov_polozky, pd.kod, pd.mnozstvo, pd.jednotkova_cena_bez_dph, (select kod from data_polozka_dokladu where id = d.fk18) from dale d join data_polozka_dokladu pd on pd.id = d.fk20 where d.fk14 = @id and d.validto is null order by pd.id",
         new Npgsql.NpgsqlParameter("id", documentId));

      private static string Attachment(int documentId) => (string)DB.GetFirstValueFromSql(
         "select f.filename from dale d join data_priloha p on p.id = d.fk49 join meta_file f on f.fileid = p.priloha where d.fk14 = @id order by d.id desc limit 1",
         new Npgsql.NpgsqlParameter("id", documentId));

      [Fact]
      public void Import704PricesTheEnquirysItemsOnTheOfferAndAttachesTheFile() => AppProcess.Run(nameof(Import704));

      private static void Import704()
      {
         Import(2507, 704, "erp_ponuka.xlsx");
         Assert.Equal("Doklad bol úspešne importovaný", SessionTests.MessageShown());

         // an enquiry's item is taken over with its new name and price (fk18: the enquiry's item), a row without one is added
         Assert.Equal(new[] { "Regál kovový 2 m | R100 | 4 | 105 | R100", "Paleta EUR | P200 | 10 | 8 | P200", "Doprava | D1 | 1 | 50 | " },
            Items(2507).Rows.Cast<DataRow>().Select(r => string.Join(" | ", r.ItemArray)).Reverse().Take(3).Reverse());
         Assert.Equal("erp_ponuka.xlsx", Attachment(2507));
      }

      [Fact]
      public void ImportCenkros707AddsTheBudgetsItemsAndCards() => AppProcess.Run(nameof(ImportCenkros707));

      private static void ImportCenkros707()
      {
         Import(2502, 707, "erp_cenkros.xlsx");
         // Import returns once Open is clicked, so this polls up to 60 s for at least six item
         // rows before reading them.
         Assert.True(SpinWait.SpinUntil(() => Items(2502).Rows.Count >= 6, 60000));
         Assert.Equal("erp_cenkros.xlsx", Attachment(2502));
         Assert.Equal(new[] { "Búracie práce | HSV |  |  | ", "Búranie priečok | HSV-1 |  |  | ", "Búranie priečok z tehál | 962031132 | 20 | 25 | ", "Odvoz sutiny | 979081111 | 4 | 50 | " },
            Items(2502).Rows.Cast<DataRow>().Select(r => string.Join(" | ", r.ItemArray)).Skip(2).Take(4));
         // count(*) comes back as a 64-bit integer, which is why the expected value is 4L.
         Assert.Equal(4L, DB.GetFirstValueFromSql("select count(*) from data_tovar_alebo_sluzba"));
      }

      [Fact]
      public void TenderEvaluation708ComparesTheOffersAndLeavesAnItemWithoutPriceEmpty() => AppProcess.Run(nameof(TenderEvaluation708));

      private static void TenderEvaluation708()
      {
         TestDatabase.ConnectAsDemo();
         // Clears the price of item 2506 for this case. The finally block puts back 9 so later
         // cases see the demo's data.
         DB.ExecuteSql("update data_polozka_dokladu set jednotkova_cena_bez_dph = null where id = 2506");
         try
         {
            string[] lines = Preview(2500, 2501, 708);
            // Splits the first line starting with the given label into cells on ' | '. The header
            // row starting with Tovar gives the offer's column index.
            Func<string, string[]> cells = start => lines.First(l => l.StartsWith(start)).Split(new[] { " | " }, StringSplitOptions.None);
            int offer = Array.IndexOf(cells("Tovar"), "Ponuka PON-001 Regály a.s.");
            // With that item's price cleared its cell is empty, and the total equals the other
            // item alone: 115 €.
            Assert.Equal(new[] { "", "115 €", "115 €" }, new[] { cells("Paleta EUR [P200]")[offer], cells("Regál kovový [R100]")[offer], cells("Spolu")[offer] });
         }
         finally
         {
            DB.ExecuteSql("update data_polozka_dokladu set jednotkova_cena_bez_dph = 9 where id = 2506");
         }
      }

      [Fact]
      public void ProjectEvaluation709SumsBudgetCostsAndProfit() => AppProcess.Run(nameof(ProjectEvaluation709));

      private static void ProjectEvaluation709()
      {
         string[] lines = Preview(2520, 2501, 709);
         // Profit is revenue less costs: 1 500 − 440 = 1 060. The values are right-aligned with
         // spaces.
         Assert.Contains("Odhadované výnosy - Rozpočet |   1 500", lines);
         Assert.Contains("Náklady |    440", lines);
         Assert.Contains("Zisk |   1 060", lines);
         Assert.Contains("FAP-001 | Regál kovový | 4 | ks | Nákup |  |    440", lines);
      }
   }
}
