/*
 * Runs the program's static DB layer, its application log and its database file storage against a
 * PostgreSQL server, logged in as the demo user through TestDatabase.ConnectAsDemo. The tests
 * share the "database" collection, so they run one at a time on the single shared connection.
 * Tables each test creates are temporary and are dropped in finally, and stored file rows are
 * deleted the same way.
 */
using System;
using System.Data;
using System.IO;
using nsAppObjects;
using nsComponents;
using nsDB;
using nsEnums;
using Npgsql;
using Xunit;

namespace MetaApp.Tests
{
   /// <summary>
   /// The database of db/load.sh: 127.0.0.1:5432, database metaapp, demo application schema demo.
   /// </summary>
   public static class TestDatabase
   {
      public const string Server = "127.0.0.1";
      public const int Port = 5432;
      public const string Name = "metaapp";

      public static void ConnectAsDemo()
      {
         // An open connection is reused only when it is logged in as demo; any other is closed
         // first.
         if (DB.IsConnected && DB.Login == "demo") return;
         if (DB.IsConnected) DB.CloseConnection();
         // Switched off before connecting, as in the wrong-password test, which expects the
         // failure as an Exception.
         DB.MessageBoxAllowed = false;
         DB.CreateConnection(Server, Port, Name, "demo", "demo");
      }
   }

   [Collection("database")]
   public class DbTests
   {
      [Fact]
      public void WrongPasswordIsRefusedWithTheProgramsMessage()
      {
         DB.MessageBoxAllowed = false;
         // Closing first makes CreateConnection really try the login.
         if (DB.IsConnected) DB.CloseConnection();
         Exception ex = Assert.Throws<Exception>(() => DB.CreateConnection(TestDatabase.Server, TestDatabase.Port, TestDatabase.Name, "demo", "wrong"));
         Assert.Contains("heslo", ex.Message);
      }

      [Fact]
      public void ParameterisedSelectAndUpdateThroughTheProgramsDataAdapter()
      {
         TestDatabase.ConnectAsDemo();
         // A temporary table lives only in this connection's session.
         DB.ExecuteSql("create temporary table db_test (id integer primary key, name varchar(50))");
         try
         {
            // Parameter names are given without "@", while the SQL refers to them as @id and
            // @name.
            DB.ExecuteSql("insert into db_test values (@id, @name)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", 1), new NpgsqlParameter("name", "one")));
            NpgsqlParameter id = new NpgsqlParameter("id", 1);
            DataTable table = DB.GetDataTableFromSql("select id, name from db_test where id = @id", id);
            Assert.Equal("one", table.Rows[0]["name"]);

            table.Rows[0]["name"] = "changed";
            // Update reruns the select with the same parameter to write the changed row back and
            // reports 1 row.
            Assert.Equal(1, DB.Update("select id, name from db_test where id = @id", table, id));
            Assert.Equal("changed", DB.GetFirstValueFromSql("select name from db_test where id = @id", new NpgsqlParameter("id", 1)));
         }
         finally
         {
            DB.ExecuteSql("drop table db_test");
         }
      }

      [Fact]
      public void SequencesAndSchemasAreFound()
      {
         TestDatabase.ConnectAsDemo();
         Assert.True(DB.ExistsSequencer("app_log_sessionid_seq"));
         Assert.False(DB.ExistsSequencer("no_such_seq"));
         int next = DB.GetSeqNextValue("app_log_sessionid_seq");
         // Two calls in a row are expected to differ by one, which holds only for a step of 1 and
         // no other user of the sequence.
         Assert.Equal(next + 1, DB.GetSeqNextValue("app_log_sessionid_seq"));
         Assert.True(DB.SchemaExists("demo"));
         Assert.False(DB.SchemaExists("no_such_schema"));
      }

      [Fact]
      public void BulkInsertCopiesTheAddedRows()
      {
         TestDatabase.ConnectAsDemo();
         DB.ExecuteSql("create temporary table db_copy (id integer, name text, created timestamp, ok boolean)");
         try
         {
            DataTable table = new DataTable("db_copy");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("created", typeof(DateTime));
            table.Columns.Add("ok", typeof(bool));
            for (int i = 0; i < 3; i++)
               table.Rows.Add(i, i == 1 ? "tab\there" : "row " + i, new DateTime(2026, 1, 2, 3, 4, 5), i % 2 == 0);
            table.Rows.Add(3, null, null, null);

            Assert.Equal(4, DB.InsertTable(table, 2));
            Assert.Equal("tab\there", DB.GetFirstValueFromSql("select name from db_copy where id = 1"));
            // count(*) is bigint in PostgreSQL, so Npgsql returns a long, hence 4L.
            Assert.Equal(4L, DB.GetFirstValueFromSql("select count(*) from db_copy"));
            Assert.Equal(DBNull.Value, DB.GetFirstValueFromSql("select name from db_copy where id = 3"));

            // the insert script (no COPY) types each parameter by its column's type
            DB.ExecuteSql("create temporary table db_insert (id integer, data bytea, at time)");
            DataTable script = new DataTable("db_insert");
            script.Columns.Add("id", typeof(int));
            script.Columns.Add("data", typeof(byte[]));
            script.Columns.Add("at", typeof(TimeSpan));
            script.Rows.Add(1, new byte[] { 1, 2, 255 }, new TimeSpan(8, 30, 0));
            Assert.Equal(1, DB.InsertTable(script, 100, false));
            // Npgsql returns bytea as byte[] and time as TimeSpan, so the values compare directly.
            Assert.Equal(new byte[] { 1, 2, 255 }, DB.GetFirstValueFromSql("select data from db_insert"));
            Assert.Equal(new TimeSpan(8, 30, 0), DB.GetFirstValueFromSql("select at from db_insert"));
         }
         finally
         {
            // "if exists" covers a failure before db_insert was created.
            DB.ExecuteSql("drop table if exists db_copy; drop table if exists db_insert");
         }
      }
   }

   [Collection("database")]
   public class AppLogTests
   {
      [Fact]
      public void OperationIsTimedFromStartToEndAndAnUnknownOneIsRefused()
      {
         TestDatabase.ConnectAsDemo();
         AppData.LoadAppSettings();
         AppLog log = new AppLog();
         int id = log.StartOperation(1, "Okno", 2, "Element", AppLogOperationType.ViewOpen, AppLogOperationInfo.GetData);
         log.EndOperation(id);
         Assert.NotNull(log.Find(id).OperationDuration);
         // An id that was never started is refused with an Exception.
         Assert.Throws<Exception>(() => log.EndOperation(-1));
      }
   }
   [Collection("database")]
   public class DbFileServicesTests
   {
      [Fact]
      public void FileIsStoredInTheDatabaseAndReadBack()
      {
         TestDatabase.ConnectAsDemo();
         AppData.LoadAppSettings();
         AppData.Load();
         string dir = Path.Combine(Path.GetTempPath(), "dbfile_" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(dir);
         string file = Path.Combine(dir, "contract.docx");
         // The bytes include 0, 255 and CR LF, so any text conversion on the way would change
         // them.
         byte[] content = { 0, 1, 2, 250, 255, 13, 10 };
         File.WriteAllBytes(file, content);
         // If the upload fails, -1 matches no row and the delete in finally does nothing.
         int id = -1;
         try
         {
            id = DbFileServices.UploadFileToDatabase(file);
            Assert.True(id > 0);
            Assert.Equal("contract.docx", DbFileServices.GetFileName(id));
            Assert.Equal(content, DbFileServices.DownloadFileFromDatabase(id, false));
            // With a target path the download writes the file there and returns that path.
            Assert.Equal(Path.Combine(dir, "copy"), DbFileServices.DownloadFileFromDatabase(id, Path.Combine(dir, "copy"), false));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(dir, "copy")));
            Assert.False(DbFileServices.CheckFileHash(id, new byte[] { 1 }));
            Exception missing = Assert.Throws<Exception>(() => DbFileServices.DownloadFileFromDatabase(-5, false));
            Assert.Contains("neexistuje", missing.Message);
         }
         finally
         {
            DB.ExecuteSql("delete from meta_file where fileid = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
            // Removes the directory and both files in it.
            Directory.Delete(dir, true);
         }
      }
   }
}
