/*
 * Runs order, bakery, stock and offer reports from demo windows and compares their preview lines
 * with fixed tables. Preview opens the window on a record, runs the report by id and reads the
 * single file written to a fresh preview directory. Cases compare either from the header line or
 * from the line after [Detail] through to the end.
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
   /// <summary>Reports of orders, bakery production, stock movements and offers, run from the demo windows that list them
   /// (db/demo_app_orders.sql), as their Tlačiť / Exportovať items run them.</summary>
   [Collection("database")]
   public class ReportOrdersTests
   {
      [Fact]
      public void StockMovementsSumTheTyresMovedInThePeriod() => AppProcess.Run(nameof(StockMovements));

      [Fact]
      public void BakeryPlanSumsTheDaysOrdersByShopAndGoods() => AppProcess.Run(nameof(BakeryPlan));

      [Fact]
      public void HomeBakeryCustomerSummarySumsItsShopsOrders() => AppProcess.Run(nameof(HomeBakerySummary));

      [Fact]
      public void DeliveryNoteListsTheOrdersGoodsAndTotals() => AppProcess.Run(nameof(OrderPrintOuts));

      /// <summary>Runs a report of a window's record and returns the lines of its preview.</summary>
      private static string[] Preview(int windowId, int recordId, int reportId)
      {
         TestDatabase.ConnectAsDemo();
         // A GUID-named directory per run leaves the preview as its only file, which Single
         // requires.
         XtraReport.PreviewDirectory = Path.Combine(Path.GetTempPath(), "report-tests-" + Guid.NewGuid().ToString("N"));
         FormMeta form = FormMetaTests.OpenWindow(windowId, recordId);
         OnGui(() => form.ExportReport(reportId));
         string[] lines = File.ReadAllLines(Directory.GetFiles(XtraReport.PreviewDirectory).Single());
         Directory.Delete(XtraReport.PreviewDirectory, true);
         return lines;
      }

      private static void StockMovements()
      {
         Assert.Equal(new[]
         {
            "Id | Typ | Výrobca | Priemer | Rozmer | Dezén | Nosnosť/Plátna | Duša | Skladom | Vydaných | Prijatých",
            "2301 | zimná | Pneu Alfa | 16 | 205/55 | Alpin | 91 | bezdušová | 7 | -1 | 8",
            "2302 | letná | Pneu Beta | 15 | 195/65 | Energy | 91 |  | 3 | -1 | 0"
         }, Preview(2372, 2301, 400).SkipWhile(l => !l.StartsWith("Id |")));
      }

      private static void BakeryPlan()
      {
         Assert.Equal(new[]
         {
            "Mlyn | 6 |  |  |    10.80 € | Hotovosť",
            "Tatra bar |  | 100 | 10 |    39.00 € | Faktúra",
            "[ReportFooter]",
            "Celkom | 6 | 100 | 10 |    49.80 € |  ",
            "Zostatok | 1 | 8 | 0 |   |  "
         }, Preview(2320, 2372, 500).SkipWhile(l => l != "[Detail]").Skip(1).Take(5));
      }

      private static void HomeBakerySummary()
      {
         Assert.Equal(new[]
         {
            "Chlieb | 10 | 18.00 € |  |  | 10 | 18.00 €",
            "Koláč | 10 | 8.10 € | 10 | 8.10 € |  | ",
            "Rožok | 140 | 39.00 € | 100 | 27.00 € | 40 | 12.00 €",
            "[ReportFooter]",
            "Spolu | 160 | 65,10 € | 110 | 35,10 € | 50 | 30,00 €"
         }, Preview(2340, 2301, 801).SkipWhile(l => l != "[Detail]").Skip(1));
      }

      private static void OrderPrintOuts()
      {
         string[] lines = Preview(2310, 2352, 501);
         Assert.Equal(new[]
         {
            "Chlieb | 4 | 1.50 € | 6.00 € | 1.80 € | 1.20 € | 7.20 €",
            "Koláč | 20 | 0.75 € | 15.00 € | 0.90 € | 3.00 € | 18.00 €",
            "[ReportFooter]",
            "  21.00 € |   4.20 € |   25.20 €"
         }, lines.SkipWhile(l => l != "[Detail]").Skip(1));
         // The fourth preview line holds the order's number.
         Assert.Equal("2024/0001", lines[3]);
      }
   }
}
