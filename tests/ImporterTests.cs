/*
 * Runs the grid's XLSX import end to end against the demo database. It logs the demo user in and
 * loads the application settings and the metadata. It then writes a two-row workbook to a
 * temporary file and opens the importer window over element 3 through MDI.ShowForm. After
 * importing, it reads the rows back from demo_item, and the finally block deletes them and the
 * file even when an assertion fails.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsConstants;
using nsDB;
using nsDBImporter;
using nsMetaObjects;
using Npgsql;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>The grid's "Importovať Excel (XLSX)": the importer window opened as FormBasicMeta opens it, over demo window 3 Item.</summary>
   [Collection("main window")]
   public class ImporterTests
   {
      [Fact]
      public void RowsOfTheFileBecomeSavedRecordsOfTheWindowAndAColumnWithoutFieldIsLeftOut()
      {
         TestDatabase.ConnectAsDemo();
         Form main = TestMainWindow.Start();
         Assert.Equal(string.Empty, Access.GetAppUserAndCheckPassword("Demo", "demo@example.com", "demo"));
         AppData.LoadAppSettings();
         AppData.Load();
         MetaData.Load();

         // The random 8-character tag makes this run's names unique, so the lookup and cleanup
         // below touch only these rows.
         string tag = Guid.NewGuid().ToString("N").Substring(0, 8), file = Path.Combine(Path.GetTempPath(), "import_" + tag + ".xlsx");
         DataTable table = new DataTable("Items");
         table.Columns.Add("Name");
         table.Columns.Add("quantity", typeof(double));
         // Color is the column the test name expects to have no field in the window; the import
         // must still report 2 rows.
         table.Columns.Add("Color");
         table.Rows.Add("Plum " + tag, 7.5, "blue");
         table.Rows.Add("Saw " + tag, 2, "red");
         ExcelFiles.CreateExcelDocument(table, file);
         // The pattern "% " + tag matches names ending in a space and the tag, such as "Plum
         // 1a2b3c4d". The same parameter serves both the select and the delete.
         NpgsqlParameter names = new NpgsqlParameter("names", "% " + tag);
         try
         {
            // The importer receives the file path and the window's MetaElement as its init
            // parameters, the way FormBasicMeta opens it.
            MDI.ShowForm("DBImporter.dll", "nsDBImporter.FormImporter", new object[] { file, MetaElement.Create(3, true) });
            FormImporter form = OnGui(() => main.MdiChildren.OfType<FormImporter>().Single());
            Assert.Equal(2, form.ImportRows());
            OnGui(() => form.Close());

            DataTable rows = DB.GetDataTableFromSql("select name, quantity, validfrom, createdbyfk from demo_item where name like @names order by name", names);
            Assert.Equal(new[] { "Plum " + tag, "Saw " + tag }, rows.Rows.Cast<DataRow>().Select(r => (string)r["name"]));
            Assert.Equal(7.5, rows.Rows[0]["quantity"]);
            // A validfrom still equal to CommonConstants.NewRecordValidFrom would mean the row
            // kept the new-record value rather than a saved one.
            Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.NotEqual(CommonConstants.NewRecordValidFrom, r["validfrom"]));
            // createdbyfk must be the user logged in at the start of this test.
            Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.Equal(Access.CurrentUserId, r["createdbyfk"]));
         }
         finally
         {
            DB.ExecuteSql("delete from demo_item where name like @names", names);
            File.Delete(file);
         }
      }
   }
}
