/*
 * Runs the workshop reports from window 2400 and checks their preview lines against the demo's two
 * work orders. Run points XtraReport.PreviewDirectory at a new directory and runs the report. It
 * returns the lines from the first one starting with a prefix, or none if no line does. The last
 * case reads the window's private export tool strip by reflection to see which reports are
 * offered.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using nsMetaApp;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>
   /// Reports 600, 603-608 run from the demo window "Workshop reports" (2400) on its record 1, as its Tlačiť items
   /// run them, on the demo's two work orders: ZL-2401 (Servis, January) and ZL-2402 (LPG montáž, February, 10 %
   /// off material); filters received at 5 and then at 6, 8 issued to ZL-2401 and 4 to ZL-2402.
   /// </summary>
   [Collection("database")]
   public class ReportWorkOrderTests
   {
      /// <summary>The preview lines of a report run from window 2400, from its first line that starts with <paramref name="from"/>.</summary>
      private static string[] Run(int reportId, string from)
      {
         TestDatabase.ConnectAsDemo();
         XtraReport.PreviewDirectory = Path.Combine(Path.GetTempPath(), "report-tests-" + Guid.NewGuid().ToString("N"));
         FormMeta form = FormMetaTests.OpenWindow(2400, 1);
         OnGui(() => form.ExportReport(reportId));
         string[] lines = File.ReadAllLines(Directory.GetFiles(XtraReport.PreviewDirectory).Single());
         Directory.Delete(XtraReport.PreviewDirectory, true);
         // SkipWhile keeps the matching line and everything after it, so cases index from that
         // line.
         return lines.SkipWhile(l => !l.StartsWith(from)).ToArray();
      }

      [Fact]
      public void WorkOrderSheet600OfAnLpgOrderShowsTheOrderAndItsKitsItems() => AppProcess.Run(nameof(WorkOrderSheet600));

      private static void WorkOrderSheet600()
      {
         string[] lines = Run(600, "Predmet");
         Assert.Contains("Číslo ZL: ZL-2402 |", lines[0]);
         Assert.Contains("ECV: BA-456CD |", lines[0]);
         // After the header come the [Detail] marker and the items, each priced as quantity × unit
         // price: 4 × 10.8 = 43.2.
         Assert.Equal(new[] { "[Detail]", "Olejový filter | 4 | ks | 10.8 | 43.2", "Plynová nádrž | 1 | ks | 420 | 420" }, lines.Skip(1).Take(3));
      }

      [Fact]
      public void SalesSummary603SumsTheSalesWithVatByOrderTypeAndMonth() => AppProcess.Run(nameof(SalesSummary603));

      private static void SalesSummary603()
      {
         // The last three columns add both order types: January 86.40 + 72.00 = 158.40 and
         // February 416.88 + 180.00 = 596.88.
         Assert.Equal(new[]
         {
            "2026-01-01 01/2026 | 86.40 € | 72.00 € | 158.40 € | 0.00 € | 0.00 € | 0.00 € | 86.40 € | 72.00 € | 158.40 €",
            "2026-02-01 02/2026 | 0.00 € | 0.00 € | 0.00 € | 416.88 € | 180.00 € | 596.88 € | 416.88 € | 180.00 € | 596.88 €"
         }, Run(603, "2026-").Take(2));
      }

      [Fact]
      public void MaterialSales604SumsEachItemByOrderType() => AppProcess.Run(nameof(MaterialSales604));

      private static void MaterialSales604()
      {
         // The LPG order's material is 10 % off: 43.2 × 0.9 = 38.88 for the filters and 420 × 0.9
         // = 378 for the tank. The last group adds both orders: 38.88 + 86.4 = 125.28.
         Assert.Equal(new[]
         {
            "Filtre - Olejový filter | 4 ks | 1x | 38.88 € | 8 ks | 1x | 86.4 € | 12 ks | 2x | 125.28 €",
            "Plynová nádrž | 1 ks | 1x | 378 € |  |  |  | 1 ks | 1x | 378 €",
            "Práca mechanika | 5 hod | 1x | 180 € | 2 hod | 1x | 72 € | 7 hod | 2x | 252 €"
         }, Run(604, "Filtre -").Take(3));
      }

      [Fact]
      public void CustomerSales605RanksTheCustomersSales() => AppProcess.Run(nameof(CustomerSales605));

      private static void CustomerSales605() =>
         Assert.Equal("1 | Ján Novák |    86.4 € |    72 € |    158.4 €", Run(605, "1 |")[0]);

      [Fact]
      public void ProfitPerOrder606PricesTheIssuesFirstInFirstOut() => AppProcess.Run(nameof(ProfitPerOrder606));

      private static void ProfitPerOrder606()
      {
         // Each total adds the order's two amounts: 32.00 + 60.00 = 92.00. All lines from the
         // first ZL- row are compared, so no other line may follow.
         Assert.Equal(new[] { "ZL-2401 | Servis | 20.01.2026 | 32.00 | 60.00 | 92.00", "ZL-2402 | LPG montáž | 15.02.2026 | 125.40 | 150.00 | 275.40" },
                      Run(606, "ZL-"));
      }

      [Fact]
      public void ProfitPerPeriod607ListsTheIssuedBatchesAtTheirPurchaseDates() => AppProcess.Run(nameof(ProfitPerPeriod607));

      private static void ProfitPerPeriod607()
      {
         string[] lines = Run(607, "Spolu");
         // No-break and narrow no-break spaces become plain spaces so culture-formatted amounts
         // compare. The last three amounts add both orders, for example 92,00 + 275,40 = 367,40.
         Assert.StartsWith("Spolu | 32,00 € | 60,00 € | 92,00 € | 125,40 € | 150,00 € | 275,40 € | 157,40 € | 210,00 € | 367,40 €", lines[0].Replace('\u00a0', ' ').Replace('\u202f', ' '));
         // The filters issued to ZL-2402 come from two receipts, each listed at its own purchase
         // date.
         Assert.Contains("15.02.2026 | ZL-2402 | Olejový filter | 02.02.2026 | 4.20", lines);
         Assert.Contains("15.02.2026 | ZL-2402 | Olejový filter | 05.01.2026 | 6.20", lines);
      }

      [Fact]
      public void StockValue608ValuesWhatIsLeftAtTheLatestReceiptsPrices() => AppProcess.Run(nameof(StockValue608));

      private static void StockValue608() =>
         Assert.Equal(new[] { "Hlavný sklad | 48.00", "Sklad LPG | 200.00", "Sklady spolu | 248.00" }, Run(608, "Hlavný"));

      [Fact]
      public void ProfitPerOrder606IsNotOfferedToAUserOtherThanRootUsers10And11() => AppProcess.Run(nameof(NotOffered606));

      private static void NotOffered606()
      {
         TestDatabase.ConnectAsDemo();
         FormMeta form = FormMetaTests.OpenWindow(2400, 1);
         // The export tool strip is a private field, so it is read by reflection. Its first split
         // button's drop-down holds the offered reports.
         ToolStrip strip = (ToolStrip)typeof(FormMeta).GetField("_toolStripExport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
         string[] offered = OnGui(() => strip.Items.OfType<ToolStripSplitButton>().First().DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
         Assert.Contains("Sumár ziskov za obdobie", offered);
         Assert.DoesNotContain("Sumár ziskov na zakázku", offered);
      }
   }
}
