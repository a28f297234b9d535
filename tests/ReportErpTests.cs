using System;
using System.IO;
using System.Linq;
using DevExpress.XtraReports.UI;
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
         Assert.Equal(new[] { "R100 | Regál kovový | 2 | ks | 120.00 € | 240.00 €", "R100 | Regál kovový | 2 | ks | 120.00 € | 240.00 €", "[ReportFooter]" },
            lines.SkipWhile(l => l != "[Detail]").Skip(1).Take(3));
         Assert.Contains("Doklad č.", lines);
         Assert.Contains("Odberateľ s.r.o.", lines);
      }

      [Fact]
      public void Transfer702NamesTheWarehouseAndDirectionOfEachItem() => AppProcess.Run(nameof(Transfer702));

      private static void Transfer702()
      {
         Assert.Equal(new[] { "R100 | Regál kovový | 2 | ks | Výdaj | Hlavný sklad", "R100 | Regál kovový | 2 | ks | Príjem | Predajňa" },
            Preview(2500, 2502, 702).SkipWhile(l => l != "[Detail]").Skip(1).Take(2));
      }

      [Fact]
      public void ProjectEvaluation709SumsBudgetCostsAndProfit() => AppProcess.Run(nameof(ProjectEvaluation709));

      private static void ProjectEvaluation709()
      {
         string[] lines = Preview(2520, 2501, 709);
         Assert.Contains("Odhadované výnosy - Rozpočet |   1 500", lines);
         Assert.Contains("Náklady |    440", lines);
         Assert.Contains("Zisk |   1 060", lines);
         Assert.Contains("FAP-001 | Regál kovový | 4 | ks | Nákup |  |    440", lines);
      }
   }
}
