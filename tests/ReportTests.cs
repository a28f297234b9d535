/*
 * Runs timesheet report 200 from demo window 2100 on record 1. It compares the preview lines, from
 * the header row to the end, with the expected tasks, dates, people and hours.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.XtraReports.UI;
using nsMetaApp;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>Reports run from the demo window that lists them (Reports = "200;300"), as its Tlačiť / Exportovať items run them.</summary>
   [Collection("database")]
   public class DemoReportTests
   {
      [Fact]
      public void TimesheetSummary200SumsTheHoursOfGrid60ByTaskAndSolver() => AppProcess.Run(nameof(TimesheetSummary200));

      private static void TimesheetSummary200()
      {
         TestDatabase.ConnectAsDemo();
         // A fresh GUID-named directory leaves the preview as its only file, which Single
         // requires.
         XtraReport.PreviewDirectory = Path.Combine(Path.GetTempPath(), "report-tests-" + Guid.NewGuid().ToString("N"));
         FormMeta form = FormMetaTests.OpenWindow(2100, 1);
         OnGui(() => form.ExportReport(200));

         string[] lines = File.ReadAllLines(Directory.GetFiles(XtraReport.PreviewDirectory).Single());
         // Hours are compared as the preview writes them, so a half hour appears as .5 with no
         // leading zero.
         Assert.Equal(new[]
         {
            "Úloha | Vytvorená | Vytvoril | Vytvoril za | Riešiteľ | Počet hodín",
            "Invoice import | 04.03.2024 | Anna | Peter | Jana | 3.75",
            "Invoice import | 04.03.2024 | Anna | Peter | Marek | 4",
            "Stock report | 05.03.2024 | Peter | Anna | Jana | .5"
         }, lines.SkipWhile(l => !l.StartsWith("Úloha")));
         Directory.Delete(XtraReport.PreviewDirectory, true);
      }
   }
}
