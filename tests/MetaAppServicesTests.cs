/*
 * Tests two pieces of application database and metadata handling. The first derives database names
 * and reads the schema name from exported SQL scripts. The second deploys the metadata editor into
 * the demo database, checks its rows and the compiled grid element, and removes it. The removal
 * runs in a finally block, and afterwards a count over the link tables must be zero.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using nsAppObjects;
using nsDB;
using nsDBMetaData;
using nsMetaObjects;
using nsWebServices;
using Xunit;

namespace MetaApp.Tests
{
   public class AppDatabasesTests
   {
      [Fact]
      public void DatabaseNameIsAppAndLoginWithoutProhibitedCharsInLowerCase()
      {
         // GenerateDbName is private static, so it is reached through reflection.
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
         // Element -10036 must be absent beforehand, so the test starts from a database without
         // the editor.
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
            // Element -10037 is the grid; its referenced element must use the meta_element table
            // with primary key elementid.
            MetaElement grid = MetaElement.Create(-10037, true);
            Assert.True(grid.RefElement.TableIsMetaElementTable);
            Assert.Equal("elementid", grid.RefElement.TabPkColumn);
            Assert.Equal(new[] { "c10040", "c10041" }, grid.ChildElements.Cast<MetaElement>().Select(c => c.Alias).OrderBy(a => a));
         }
         finally
         {
            // Removal stays in the finally block so that a failed assertion does not leave the
            // editor deployed.
            DBMetaData.RemoveMetaDataEditor();
         }
         Assert.False(DBMetaData.IsElementInDB(-10036));
         Assert.False(DBMetaData.IsMetaDataEditorInDB);
         // The sum of two count(*) values is bigint and arrives as a boxed long, so the expected
         // value must be 0L; a boxed 0 would not be equal.
         Assert.Equal(0L, DB.GetFirstValueFromSql("SELECT (SELECT count(*) FROM mele_element_property WHERE elementfk BETWEEN -10041 AND -10036) + (SELECT count(*) FROM mele_element_menu WHERE menufk = -10036)"));
      }
   }
}
