using System;
using nsDB;
using nsMetaObjects;
using Npgsql;
using Xunit;

namespace MetaApp.Tests
{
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
         TestDatabase.ConnectAsDemo();
         MetaDataCreator.Load(-1);
         int windowId = MetaDataCreator.AddNewMetaElementId("nsMetaCreator.FormMetaCreator");
         int masterKey = MetaDataCreator.AddMetaKey();
         string table = MetaDataCreator.CreateDataTable("Test okno " + windowId);
         try
         {
            MetaDataCreator.SetMetaProperty(windowId, "Text", "Test okno " + windowId, false);
            MetaDataCreator.SetMetaProperty(windowId, "MasterKeyFk", masterKey.ToString());
            MetaDataCreator.SetMetaProperty(windowId, "ElementData", table);
            string column = MetaDataCreator.AddColumnToDataTable("Nazov polozky", "VARCHAR(50)", true, null);
            MetaDataCreator.UpdateDatabase(masterKey);

            NpgsqlParameter id = new NpgsqlParameter("id", windowId);
            Assert.Equal("FormMetaCreator", DB.GetFirstValueFromSql("select elementname from meta_element where elementid = @id", id));
            Assert.Equal(table, DB.GetFirstValueFromSql("select p.propertyvalue from mele_element_property m join meta_property p on p.propertyid = m.propertyfk where m.elementfk = @id and p.propertyname = 'ElementData'", new NpgsqlParameter("id", windowId)));
            Assert.Equal("FK" + masterKey, DB.GetFirstValueFromSql("select keyvalue from meta_key where keyid = @k", new NpgsqlParameter("k", masterKey)));
            Assert.Equal(1L, Convert.ToInt64(DB.GetFirstValueFromSql("select count(*) from information_schema.columns where table_name = @t and column_name = @c",
               DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("t", table.ToLower()), new NpgsqlParameter("c", column)))));
            Assert.True(DB.ExistsSequencer("ID", table));
         }
         finally
         {
            if (DB.ExistsSequencer("ID", table)) DB.DropSequence(table + "_ID_SEQ");
            DB.ExecuteSql("drop table if exists " + table);
            DB.ExecuteSql("delete from meta_property where propertyid in (select propertyfk from mele_element_property where elementfk = @id)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", windowId)));
            DB.ExecuteSql("delete from mele_element_property where elementfk = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", windowId)));
            DB.ExecuteSql("delete from meta_element where elementid = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", windowId)));
            DB.ExecuteSql("delete from meta_key where keyid = @k", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("k", masterKey)));
         }
      }
   }
}
