using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using nsCommon;
using nsMetaApp;
using nsStockReportServices;
using Xunit;

namespace MetaApp.Tests
{
   public class ReportTests
   {
      [Fact]
      public void EveryRegisteredReportIdResolvesToAMethodOfFormMeta()
      {
         FormMeta form = (FormMeta)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(FormMeta));
         typeof(FormMeta).GetMethod("InitReports", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
         Reports reports = (Reports)typeof(FormMeta).GetField("_allGlobalReports", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

         int[] ids = { 1, 2, 10, 11, 12, 20, 21, 100, 101, 200, 300, 400, 401, 500, 501, 502, 503, 504, 505, 506, 507, 508,
            600, 603, 604, 605, 606, 607, 608, 701, 702, 703, 704, 705, 706, 707, 708, 709, 710, 711,
            800, 801, 802, 803, 900, 901, 902, 903, 1000, 1100, 1101, 1200, 1201, 1300, 1400 };
         Assert.Equal(ids.Length, reports.Count);
         foreach (int id in ids)
         {
            Report report = reports.GetReport(id);
            Assert.Equal(id, report.ID);
            Assert.Equal(typeof(FormMeta), report.Export.Method.DeclaringType);
         }
         Assert.Equal("HomeBakery_ExportDodaciList", reports.GetReport(800).Export.Method.Name);
         Assert.Equal("BGroup_ExportVadyANedorobky", reports.GetReport(903).Export.Method.Name);
         Assert.Null(reports.GetReport(4242));
      }
   }

   public class StockTests
   {
      [Fact]
      public void IssuesAreTakenFromTheOldestReceiptsFirst()
      {
         StockCard card = new StockCard(5, "Oil", "False", "Main");
         card.addStockCardEntry(10, 2.0, new DateTime(2024, 1, 1));
         card.addStockCardEntry(10, 3.0, new DateTime(2024, 2, 1));
         Assert.Equal(50, card.getStoredItemsValue(), 6);

         List<string> issued = card.withdrawStockCardEntry(15, true);
         Assert.Equal(2, issued.Count);
         Assert.StartsWith("Oil;5;3;", issued[0]);
         Assert.StartsWith("Oil;10;2;", issued[1]);
         Assert.Equal(5, card.getStoredItemsAmount(), 6);
         Assert.Equal(15, card.getStoredItemsValue(), 6);

         card.withdrawStockCardEntry(8, false);
         Assert.Equal(-3, card.getStoredItemsAmount(), 6);
         Assert.Equal(0, card.getStoredItemsValue(), 6);
      }

      [Fact]
      public void ProfitLinesBecomeATableOfProfitPerLine()
      {
         DataTable t = StockReportServices.getDataTableFromResultList(new List<string> { "Servis;2024-03-05 00:00:00;ZL1;Oil;4;5;2;01.01.2024 0:00:00;False" });
         Assert.Equal(12.0, t.Rows[0].Field<double>("Calc"), 6);
         Assert.Equal(new DateTime(2024, 3, 5), t.Rows[0].Field<DateTime>("InvoiceDate"));
      }
   }

   public class ExcelFilesTests
   {
      [Fact]
      public void TableWrittenToXlsxIsReadBack()
      {
         DataTable table = new DataTable("Items");
         table.Columns.Add("Name", typeof(string));
         table.Columns.Add("Quantity", typeof(int));
         table.Rows.Add("Apple", 10);
         table.Rows.Add("Hammer", 3);
         string file = Path.Combine(Path.GetTempPath(), "excel_" + Guid.NewGuid() + ".xlsx");

         Assert.True(ExcelFiles.CreateExcelDocument(table, file));
         DataTable read = ExcelFiles.ReadExcelDocument(file);
         File.Delete(file);

         Assert.Equal(new[] { "Name", "Quantity" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
         Assert.Equal(2, read.Rows.Count);
         Assert.Equal("Hammer", read.Rows[1]["Name"].ToString());
         Assert.Equal(3, Convert.ToInt32(read.Rows[1]["Quantity"]));
      }
   }
}
