/*
 * Builds a window as MetaCreator saves it, with a data table and a text box bound to one of its
 * columns. It then checks the saved metadata rows, opens the window to save a record, and opens
 * the element analyzer over the demo Item window. CreatorWindow.Save stages every change in
 * MetaDataCreator and writes them with UpdateDatabase before compiling the metadata. Remove
 * deletes the table and rows again and recompiles, and the tests call it in finally blocks. The
 * GUI tests run through AppProcess.Run by method name and reach controls through OnGui.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using nsComponents;
using nsDB;
using nsDBMetaData;
using nsMetaApp;
using nsMetaComponents;
using nsMetaObjects;
using Npgsql;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>
   /// A window as MetaCreator saves it through MetaDataCreator: the window (FormMetaCreator) with its master
   /// key and data table, and a text box bound to a column of that table.
   /// </summary>
   internal class CreatorWindow
   {
      /// <summary>
      /// These are the ids and names created by Save; Remove needs all of them to delete the window
      /// again.
      /// </summary>
      public int WindowId, TextBoxId, MasterKey;
      public string Table, Column;

      public static CreatorWindow Save()
      {
         TestDatabase.ConnectAsDemo();
         // MetaDataCreator keeps its changes in memory until UpdateDatabase, so it is loaded fresh
         // before staging.
         MetaDataCreator.Load(-1);
         CreatorWindow w = new CreatorWindow { WindowId = MetaDataCreator.AddNewMetaElementId("nsMetaCreator.FormMetaCreator"), MasterKey = MetaDataCreator.AddMetaKey() };
         // The table name is derived from the window name; a second window of the same name gets a
         // "1" appended.
         w.Table = MetaDataCreator.CreateDataTable("Test okno " + w.WindowId);
         MetaDataCreator.SetMetaProperty(w.WindowId, "ElementType", @"$app\MetaCreator.dll@nsMetaCreator.FormMetaCreator");
         MetaDataCreator.SetMetaProperty(w.WindowId, "Text", "Test okno " + w.WindowId, false);
         MetaDataCreator.SetMetaProperty(w.WindowId, "MasterKeyFk", w.MasterKey.ToString());
         MetaDataCreator.SetMetaProperty(w.WindowId, "ElementData", w.Table);
         // Returns the generated column name, which the text box then uses as its ElementData.
         w.Column = MetaDataCreator.AddColumnToDataTable("Nazov polozky", "VARCHAR(50)", true, null);
         w.TextBoxId = MetaDataCreator.AddNewMetaElementId("nsMetaComponents.MetaTextBoxWithLabel");
         MetaDataCreator.SetMetaProperty(w.TextBoxId, "ElementType", @"$app\MetaComponents.dll@nsMetaComponents.MetaTextBoxWithLabel");
         MetaDataCreator.SetMetaProperty(w.TextBoxId, "ElementData", w.Column);
         MetaDataCreator.SetMetaProperty(w.TextBoxId, "DataProperty", "Text");
         MetaDataCreator.SetMetaProperty(w.TextBoxId, "Caption", "Nazov", false);
         // Places the text box under the window element, so it is a child of that window.
         MetaDataCreator.AddMeleElements(w.TextBoxId, w.WindowId);
         // Nothing staged above reaches the database until this call; compiling afterwards makes
         // the new rows visible to MetaElement.
         MetaDataCreator.UpdateDatabase(w.MasterKey);
         DBMetaData.CompileMetaData();
         return w;
      }

      /// <summary>
      /// Properties are deleted before their links because they are found through
      /// mele_element_property, which is removed in the next statement.
      /// </summary>
      public void Remove()
      {
         TestDatabase.ConnectAsDemo();
         if (DB.ExistsSequencer("ID", Table)) DB.DropSequence(Table + "_ID_SEQ");
         DB.ExecuteSql("drop table if exists " + Table);
         // Each following statement gets a new parameter object carrying the same int array.
         NpgsqlParameter ids = new NpgsqlParameter("ids", new[] { WindowId, TextBoxId });
         DB.ExecuteSql("delete from meta_property where propertyid in (select propertyfk from mele_element_property where elementfk = any(@ids))", DB.newNpgsqlParameterCollectionFromArray(ids));
         DB.ExecuteSql("delete from mele_element_property where elementfk = any(@ids)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("ids", ids.Value)));
         DB.ExecuteSql("delete from mele_elements where elementfk = any(@ids)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("ids", ids.Value)));
         DB.ExecuteSql("delete from meta_element where elementid = any(@ids)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("ids", ids.Value)));
         DB.ExecuteSql("delete from meta_key where keyid = @k", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("k", MasterKey)));
         // Recompiles so the compiled metadata no longer contains the removed window.
         DBMetaData.CompileMetaData();
      }
   }

   [Collection("database")]
   public class MetaCreatorTests
   {
      /// <summary>
      /// MetaCreator's save path without the designer surface: a new window's element, properties,
      /// master key and data table (with one column) written by MetaDataCreator.UpdateDatabase.
      /// </summary>
      [Fact]
      public void MetaDataCreatorSavesANewWindowsRowsAndDataTable()
      {
         CreatorWindow window = CreatorWindow.Save();
         try
         {
            NpgsqlParameter id = new NpgsqlParameter("id", window.WindowId);
            Assert.Equal("FormMetaCreator", DB.GetFirstValueFromSql("select elementname from meta_element where elementid = @id", id));
            Assert.Equal(window.Table, DB.GetFirstValueFromSql("select p.propertyvalue from mele_element_property m join meta_property p on p.propertyid = m.propertyfk where m.elementfk = @id and p.propertyname = 'ElementData'", new NpgsqlParameter("id", window.WindowId)));
            // A master key's value is "FK" followed by its key id.
            Assert.Equal("FK" + window.MasterKey, DB.GetFirstValueFromSql("select keyvalue from meta_key where keyid = @k", new NpgsqlParameter("k", window.MasterKey)));
            // The table name is lower-cased because PostgreSQL stores unquoted identifiers in
            // lower case in information_schema.
            Assert.Equal(1L, Convert.ToInt64(DB.GetFirstValueFromSql("select count(*) from information_schema.columns where table_name = @t and column_name = @c",
               DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("t", window.Table.ToLower()), new NpgsqlParameter("c", window.Column)))));
            Assert.True(DB.ExistsSequencer("ID", window.Table));
            // a second window of the same name gets a table name of its own
            MetaDataCreator.Load(-1);
            Assert.Equal(window.Table + "1", MetaDataCreator.GetTableNameFromWndName("Test okno " + window.WindowId));
         }
         finally
         {
            window.Remove();
         }
      }

      /// <summary>The saved window opens as the menu opens it (MDI.ShowForm), saves a new record into its data table and, a root window, has no parents.</summary>
      [Fact]
      public void SavedCreatorWindowOpensAndSavesARecord() => AppProcess.Run(nameof(OpenSavedWindow));

      private static void OpenSavedWindow()
      {
         CreatorWindow window = CreatorWindow.Save();
         try
         {
            // The record id is drawn from the table's ID sequence before opening, and the saved
            // row is later found by this id.
            int recordId = DB.GetSeqNextValue("ID", window.Table);
            FormMeta form = FormMetaTests.OpenWindow(window.WindowId, recordId);
            Assert.Equal("nsMetaCreator.FormMetaCreator", form.GetType().FullName);
            MetaTextBoxWithLabel name = OnGui(() => form.AllControlsOfType<MetaTextBoxWithLabel>().Single());
            OnGui(() => name.Text = "Plum");
            FormMetaTests.InTime(() => Assert.True(form.SaveData()));
            // The table and column names come from Save and are concatenated into the SQL.
            Assert.Equal("Plum", DB.GetFirstValueFromSql("select " + window.Column + " from " + window.Table + " where id = @id", new NpgsqlParameter("id", recordId)));
            // Vymazať okno deletes only a window without parents: a root window has none
            Assert.Empty(MetaElement.Create(window.WindowId, true).ParentElements);
         }
         finally
         {
            window.Remove();
         }
      }

      /// <summary>The element analyzer opened for a field of the Item window shows the field's rows of the metadata views.</summary>
      [Fact]
      public void AnalyzerShowsTheElementsRowsFromTheViews() => AppProcess.Run(nameof(AnalyzeElement));

      private static void AnalyzeElement()
      {
         TestDatabase.ConnectAsDemo();
         FormMeta item = FormMetaTests.OpenWindow(3, 1);
         // Picks the text box whose Tag MetaElement has id 4, the field inside window 3.
         MetaElement name = (MetaElement)OnGui(() => item.AllControlsOfType<MetaTextBoxWithLabel>().Single(c => ((MetaElement)c.Tag).ElementId == 4).Tag);
         // The analyzer receives the element as its last argument.
         FormMetaTests.InTime(() => nsCommon.MDI.MDI.ShowForm("MetaAnalyzer.dll", "nsMetaAnalyzer.FormAnalyzer", "analyzer", new object[0], -1, name));
         System.Windows.Forms.Form analyzer = OnGui(() => Start().MdiChildren.Single(f => f.GetType().FullName == "nsMetaAnalyzer.FormAnalyzer"));
         // Reads a private AdvancedGrid field of the analyzer through reflection. A renamed field
         // makes GetField return null and the call throw.
         DataTable Grid(string field) => OnGui(() => ((AdvancedGrid)analyzer.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(analyzer)).DataSourceTable);

         // After ids above 4 are filtered out, the static view must hold exactly elements 3 and 4.
         Assert.Equal(new[] { 3, 4 }, Grid("_gridStaticView").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["elementid"])).Where(i => i <= 4).OrderBy(i => i));
         // There must be a link row placing element 4 under parent 3 with a non-null id.
         Assert.Contains(Grid("_gridMeleElements").Rows.Cast<DataRow>(), r => Convert.ToInt32(r["elementfk"]) == 4 && Convert.ToInt32(r["parentelementfk"]) == 3 && r["id"] != DBNull.Value);
         Assert.Contains(Grid("_gridProperties").Rows.Cast<DataRow>(), r => (string)r["propertyname"] == "Caption" && (string)r["propertyvalue"] == "Name");
      }
   }
}
