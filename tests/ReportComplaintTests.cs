/*
 * Runs demo report sheets against fixed complaint and work-order records and checks the text they
 * produce. Each public fact hands a private case method to AppProcess.Run by name. Each case opens
 * a window on a record, runs a report by id and asserts on lines. Preview reads the plain file the
 * report writes into the directory set in XtraReport.PreviewDirectory. Pdf drives the program's
 * Save As dialog and pulls the shown strings out of the PDF's text operators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using nsMetaApp;
using nsMetaComponents;
using nsMetaObjects;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>
   /// The complaint, service and work-order sheets run from the demo's windows that list them (db/demo_app_complaints.sql),
   /// as their Tlačiť / Exportovať items run them, on the demo's complaints 2200 and 2201 and work order 2200.
   /// </summary>
   [Collection("database")]
   public class ReportComplaintTests
   {
      [Fact]
      public void Dorrivex1FillsTheComplaintAndItsCustomerIntoThePdf() => AppProcess.Run(nameof(Dorrivex1));
      [Fact]
      public void Rozsirene20AddsTheFirmToThePreview() => AppProcess.Run(nameof(Rozsirene20));
      [Fact]
      public void SmallApps100FillsTheComplaintCombosAndFirmIntoThePdf() => AppProcess.Run(nameof(SmallApps100));
      [Fact]
      public void BGroup900ComposesTheObjectAndTakesTheFirmComboRow() => AppProcess.Run(nameof(BGroup900));
      [Fact]
      public void Uniq1200ReadsTheModelComboAndTheCustomersFirm() => AppProcess.Run(nameof(Uniq1200));
      [Fact]
      public void GarmeZo1300FillsTheCarCustomerTypeAndFooterAndMarksPrinted() => AppProcess.Run(nameof(GarmeZo1300));

      private static void Dorrivex1()
      {
         // Arguments are window 2200, record 2201 and report 1. Each expected string must equal a
         // whole line, so a value sharing its line with other text would not match.
         string[] lines = Pdf(2200, 2201, 1);
         Assert.Contains("Z-002", lines);
         Assert.Contains("Malá", lines);
         Assert.Contains("Globex", lines);
         Assert.Contains("Pozáručná", lines);
         Assert.Contains("2201", lines);
         Assert.Contains("F-2024-29", lines);
         Assert.Contains("05.11.2023", lines);
      }

      private static void Rozsirene20()
      {
         string[] lines = Preview(2200, 2200, 20);
         Assert.Contains("Novák", lines);
         Assert.Contains("Acme", lines);
         Assert.Contains("Servis Demo s.r.o.", lines);
         Assert.Contains("811 01 Bratislava", lines);
         Assert.Contains("20.03.2024", lines);
      }

      private static void SmallApps100()
      {
         string[] lines = Pdf(2205, 2200, 100);
         Assert.Contains("R-100", lines);
         Assert.Contains("Záručná", lines);
         Assert.Contains("Oprava", lines);
         Assert.Contains("Nabíjačka, krabica", lines);
         Assert.Contains("040 01 Košice", lines);
      }

      private static void BGroup900()
      {
         string[] lines = Preview(2207, 2201, 900);
         Assert.Contains("P: F-2024-29 O: 7 T: B, Dlhá 7, Nitra", lines);
         Assert.Contains("Kovo a.s.", lines);
         Assert.Contains("Servis Demo s.r.o.", lines);
         Assert.Contains("949 01", lines);
         Assert.Contains("12.04.2024", lines);
      }

      private static void Uniq1200()
      {
         string[] lines = Pdf(2200, 2201, 1200);
         Assert.Contains("Drill D5", lines);
         Assert.Contains("Kovo a.s.", lines);
         Assert.Contains("Globex", lines);
         Assert.Contains("Servis Demo s.r.o.", lines);
      }

      private static void GarmeZo1300()
      {
         FormMeta form = null;
         // The callback keeps the opened window so its controls can still be checked after the
         // report has run.
         string[] lines = Preview(2209, 2201, 1300, f => form = f);
         Assert.Contains("ZL-2024-002 | 07.05.2024 | Tomáš Hudák", lines);
         Assert.Contains("Kovo a.s. | +421 900 333 444 | eva.mala@example.com", lines);
         Assert.Contains("Ford Focus | NR456CD", lines);
         Assert.Contains("Oprava po poruche.", lines);
         Assert.Contains("Servis Demo s.r.o., 12345678, DIČ 2020123456, servis@example.com, www.example.com, tel. +421 2 1234 5678", lines);
         // Finds the one check box whose Tag element has id 64003 and requires it to be ticked
         // after the report. Single throws if none or several match.
         Assert.True(OnGui(() => All(form).OfType<MetaCheckBox>().Single(c => ((MetaElement)c.Tag).ElementId == 64003).Checked));
      }

      /// <summary>Runs the report on the record in its window; gives the lines of the preview it writes.</summary>
      private static string[] Preview(int windowId, int recordId, int reportId, Action<FormMeta> opened = null)
      {
         TestDatabase.ConnectAsDemo();
         // A new GUID-named directory per run leaves the preview as the only file in it, which the
         // Single call below requires. Zero or several files throw.
         XtraReport.PreviewDirectory = Path.Combine(Path.GetTempPath(), "report-tests-" + Guid.NewGuid().ToString("N"));
         FormMeta form = FormMetaTests.OpenWindow(windowId, recordId);
         opened?.Invoke(form);
         OnGui(() => form.ExportReport(reportId));
         string file = Directory.GetFiles(XtraReport.PreviewDirectory).Single();
         string[] lines = File.ReadAllLines(file).Select(l => l.Trim()).ToArray();
         Directory.Delete(XtraReport.PreviewDirectory, true);
         return lines;
      }

      /// <summary>Runs the report on the record in its window, answers its save dialog as the user does and declines
      /// to open the file; gives the lines of the PDF written.</summary>
      private static string[] Pdf(int windowId, int recordId, int reportId)
      {
         TestDatabase.ConnectAsDemo();
         FormMeta form = FormMetaTests.OpenWindow(windowId, recordId);
         string path = Path.Combine(Path.GetTempPath(), "report-tests-" + Guid.NewGuid().ToString("N") + ".pdf");
         // ExportReport is queued on the main window's thread and not awaited, because it stays
         // inside the modal save dialog until that dialog is answered below.
         IAsyncResult run = Start().BeginInvoke((MethodInvoker)(() => form.ExportReport(reportId)));
         Control[] dialog = null;
         // Polls up to 30 s for a form titled Save As and gathers every control nested in it,
         // reading them on the GUI thread.
         Assert.True(SpinWait.SpinUntil(() => (dialog = OnGui(() => Application.OpenForms.Cast<Form>().Where(f => f.Text == "Save As")
            .SelectMany(All).ToArray())).Length > 0, 30000));
         OnGui(() =>
         {
            // The plain ComboBox whose text is not the file-type entry is taken as the file-name
            // box and given the temporary path.
            dialog.Where(c => c.GetType() == typeof(ComboBox)).Single(c => c.Text != "PDF Documents").Text = path;
            dialog.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
         });
         // Waits for the message box shown after saving and closes it. EndInvoke then waits for
         // ExportReport to return.
         SessionTests.MessageShown();
         Start().EndInvoke(run);
         // Code page 28591 is Latin-1, so each PDF byte becomes exactly one char and the codes
         // from 128 up keep their values.
         string pdf = File.ReadAllText(path, Encoding.GetEncoding(28591));
         File.Delete(path);
         // letters outside Latin-1 stand under the codes 128... that the font's /Differences names (č: /ccaron)
         string[] names = Regex.Match(pdf, @"/Differences \[128 ([^\]]*)\]").Groups[1].Value.Split(new[] { '/', ' ' }, StringSplitOptions.RemoveEmptyEntries);
         for (int i = 0; i < names.Length; i++)
            pdf = pdf.Replace(((char)(128 + i)).ToString(), (names[i][0] + (names[i].EndsWith("caron") ? "\u030C" : "\u0301")).Normalize(NormalizationForm.FormC));
         // Keeps only text-show lines. For (Oprava) Tj T* the Substring drops the opening
         // parenthesis and the 7-char tail ') Tj T*', 8 chars in all, leaving Oprava. Escaped
         // parentheses are then unescaped.
         return pdf.Split('\n').Where(l => l.EndsWith(") Tj T*")).Select(l => l.Substring(1, l.Length - 8).Replace("\\(", "(").Replace("\\)", ")").Trim()).ToArray();
      }

      /// <summary>
      /// Walks the control tree depth first: each child is followed by all its descendants, and the
      /// root itself is not included.
      /// </summary>
      private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
   }
}
