/*
 * Exercises two nsStockReportServices helpers without a database. A StockCard takes receipts and
 * withdrawals, checked against the amount and value left. An XLSX file written by ExcelFiles is
 * read back with the same columns and values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using nsCommon;
using nsStockReportServices;
using Xunit;

namespace MetaApp.Tests
{
   public class StockTests
   {
      [Fact]
      public void IssuesAreTakenFromTheOldestReceiptsFirst()
      {
         StockCard card = new StockCard(5, "Oil", "False", "Main");
         card.addStockCardEntry(10, 2.0, new DateTime(2024, 1, 1));
         card.addStockCardEntry(10, 3.0, new DateTime(2024, 2, 1));
         // The stored value is 10 × 2.0 + 10 × 3.0 = 50.
         Assert.Equal(50, card.getStoredItemsValue(), 6);

         // Withdrawing 15 takes all 10 of the oldest receipt at 2.0 and 5 of the next at 3.0. The
         // first returned line is the 5 at 3, the second the 10 at 2, and 5 × 3 = 15 remains.
         List<string> issued = card.withdrawStockCardEntry(15, true);
         Assert.Equal(2, issued.Count);
         Assert.StartsWith("Oil;5;3;", issued[0]);
         Assert.StartsWith("Oil;10;2;", issued[1]);
         Assert.Equal(5, card.getStoredItemsAmount(), 6);
         Assert.Equal(15, card.getStoredItemsValue(), 6);

         // Withdrawing 8 of the remaining 5 is allowed. The amount goes to -3, and the value stops
         // at 0 rather than going negative.
         card.withdrawStockCardEntry(8, false);
         Assert.Equal(-3, card.getStoredItemsAmount(), 6);
         Assert.Equal(0, card.getStoredItemsValue(), 6);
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
         // The file is deleted right after reading, before the asserts, so a failing assertion
         // does not leave it behind.
         File.Delete(file);

         Assert.Equal(new[] { "Name", "Quantity" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
         Assert.Equal(2, read.Rows.Count);
         Assert.Equal("Hammer", read.Rows[1]["Name"].ToString());
         // Convert.ToInt32 is used so the check does not depend on the column type that reading
         // produces.
         Assert.Equal(3, Convert.ToInt32(read.Rows[1]["Quantity"]));
      }
   }
}
