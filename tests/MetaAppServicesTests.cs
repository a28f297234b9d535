using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using nsAppObjects;
using nsDB;
using nsDBMetaData;
using nsMetaAppServices;
using nsMetaObjects;
using nsWebServices;
using Xunit;

namespace MetaApp.Tests
{
   public class MetaAppOptimizerTests
   {
      [Fact]
      public void PropertiesAreSetFromTheStoredRowsAndReadBack()
      {
         DataTable rows = new DataTable();
         rows.Columns.Add("propertyname");
         rows.Columns.Add("propertyvalue");
         rows.Rows.Add("Location", "10, 10");
         rows.Rows.Add("Size", "640, 420");
         rows.Rows.Add("Dock", "Fill");
         rows.Rows.Add("Text", "Items");
         rows.Rows.Add("Tag", DBNull.Value);

         using (Panel panel = new Panel { Tag = "x" })
         {
            foreach (DataRow row in rows.Rows)
               MetaAppOptimizer.SetPropertyValue(panel, (string)row["propertyname"], row["propertyvalue"], true);

            Assert.Equal(new Point(10, 10), panel.Location);
            Assert.Equal(DockStyle.Fill, panel.Dock);
            Assert.Equal("Items", MetaAppOptimizer.GetPropertyValue(panel, "Text", true));
            Assert.Equal(new Size(640, 420), MetaAppOptimizer.GetPropertyValue<Size>(panel, "Size", true));
            Assert.Null(panel.Tag);
            Assert.Throws<Exception>(() => MetaAppOptimizer.SetPropertyValue(panel, "NoSuchProperty", "1", true));
            Assert.Throws<Exception>(() => MetaAppOptimizer.SetPropertyValue(panel, "Dock", "Fill", false));
         }
      }
   }

   public class AppDatabasesTests
   {
      [Fact]
      public void DatabaseNameIsAppAndLoginWithoutProhibitedCharsInLowerCase()
      {
         MethodInfo generate = typeof(AppDatabases).GetMethod("GenerateDbName", BindingFlags.NonPublic | BindingFlags.Static);
         Assert.Equal("sklad_jannovak_firmask", generate.Invoke(null, new object[] { "ján.novák@firma.sk", "Sklad" }));
      }

      [Theory]
      [InlineData("SET x = 1;\nCREATE SCHEMA shop_a;\nCREATE TABLE t ();", "shop_a")]
      [InlineData("-- Name: s; Type: SEQUENCE; Schema: -; Owner: x\n-- Name: t; Type: TABLE; Schema: shop_b; Owner: x\n", "shop_b")]
      [InlineData("SET x = 1;\nCREATE TABLE t ();", "")]
      public void SchemaIsReadFromPgDumpOrPgAdminScript(string script, string schema)
      {
         string path = Path.GetTempFileName();
         try
         {
            File.WriteAllText(path, script);
            Assert.Equal(schema, AppDatabases.GetSchemaNameFromExportedScript(path));
         }
         finally
         {
            File.Delete(path);
         }
      }
   }

   [Collection("database")]
   public class DBMetaDataTests
   {
      [Fact]
      public void MetaDataEditorIsDeployedAndRemoved()
      {
         TestDatabase.ConnectAsDemo();
         Assert.False(DBMetaData.IsElementInDB(-10036));
         Assert.False(DBMetaData.IsMetaDataEditorInDB);
         try
         {
            DBMetaData.DeployMetaDataEditor();
            Assert.True(DBMetaData.IsElementInDB(-10036));
            Assert.True(DBMetaData.IsMetaDataEditorInDB);
            Assert.Equal("$app\\MetaApp.dll@nsMetaApp.FormMeta", DB.GetFirstValueFromSql(
               "SELECT p.propertyvalue FROM meta_property_valid_view p JOIN mele_element_property_valid_view ep ON ep.propertyfk = p.propertyid WHERE ep.elementfk = -10036 AND p.propertyname = 'ElementType'"));
            // the window's grid lists meta_element rows in its columns Id and Name
            AppData.LoadAppSettings();
            AppData.Load();
            MetaData.Load();
            MetaElement grid = MetaElement.Create(-10037, true);
            Assert.True(grid.RefElement.TableIsMetaElementTable);
            Assert.Equal("elementid", grid.RefElement.TabPkColumn);
            Assert.Equal(new[] { "c10040", "c10041" }, grid.ChildElements.Cast<MetaElement>().Select(c => c.Alias).OrderBy(a => a));
         }
         finally
         {
            DBMetaData.RemoveMetaDataEditor();
         }
         Assert.False(DBMetaData.IsElementInDB(-10036));
         Assert.False(DBMetaData.IsMetaDataEditorInDB);
         Assert.Equal(0L, DB.GetFirstValueFromSql("SELECT (SELECT count(*) FROM mele_element_property WHERE elementfk BETWEEN -10041 AND -10036) + (SELECT count(*) FROM mele_element_menu WHERE menufk = -10036)"));
      }
   }
}
