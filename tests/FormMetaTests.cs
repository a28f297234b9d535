using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsComponents;
using nsDB;
using nsConstants;
using nsMetaApp;
using nsMetaAppServices;
using nsMetaComponents;
using nsMetaObjects;
using Npgsql;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>
   /// A meta window accepts only a class from the folder of the started program (ThisApplication.ApplicationPath,
   /// FormBasicMeta.Init). In the test host that is the SDK's folder and the program is a shadow copy, so each
   /// FormMetaTests (and SessionTests) case runs in a program started from the test folder: this assembly, run by mono.
   /// </summary>
   public static class AppProcess
   {
      public static void Main(string[] args)
      {
         try
         {
            typeof(AppProcess).Assembly.GetTypes().Select(t => t.GetMethod(args[0], BindingFlags.NonPublic | BindingFlags.Static)).First(m => m != null).Invoke(null, null);
            Console.WriteLine("PASSED");
         }
         catch (TargetInvocationException ex)
         {
            Console.WriteLine(ex.InnerException);
         }
         // The main window's loop ends first: the finalizers that Mono runs at exit then find its handle gone
         // at once, instead of waiting on a loop that no longer runs (40 s a case). What the windows' disposal
         // or Mono's exit then throws or prints comes after the case's verdict and does not change it.
         try { TestMainWindow.OnGui(() => Application.ExitThread()); } catch (Exception) { }
         Environment.Exit(0);
      }

      public static void Run(string testCase)
      {
         ProcessStartInfo start = new ProcessStartInfo("mono", "--debug MetaApp.Tests.exe " + testCase)
         { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true };
         using (Process process = Process.Start(start))
         {
            var output = process.StandardOutput.ReadToEndAsync();
            if (!process.WaitForExit(180000)) process.Kill();
            Assert.True(output.Result.Split('\n').Any(line => line.Trim() == "PASSED"), output.Result);
         }
      }
   }

   /// <summary>Demo windows opened as the main window's menu opens them, on a demo_item row the test adds and removes.</summary>
   [Collection("database")]
   public class FormMetaTests
   {
      /// <summary>A fault inside a progress-bar job ends in the program's error box, whose text is then the failure.</summary>
      internal static void InTime(Action action)
      {
         Exception error = null;
         Thread thread = new Thread(() => { try { action(); } catch (Exception ex) { error = ex; } }) { IsBackground = true };
         thread.Start();
         if (!thread.Join(TimeSpan.FromSeconds(60)))
            Assert.Fail(string.Join("\n", Application.OpenForms.Cast<Form>().Select(BoxText).Where(text => text != null)));
         if (error != null) throw error;
      }

      /// <summary>Logs in, loads the application and opens the window as FormMain.OpenWindow does.</summary>
      internal static FormMeta OpenWindow(int windowId, int recordId)
      {
         TestMainWindow.Start();
         Assert.Equal(string.Empty, Access.GetAppUserAndCheckPassword("Demo", "demo@example.com", "demo"));
         AppData.LoadAppSettings();
         AppData.Load();
         MetaData.Load();
         return ShowWindow(windowId, recordId);
      }

      /// <summary>Opens one more window in the session, as FormMain.OpenWindow does.</summary>
      internal static FormMeta ShowWindow(int windowId, int recordId)
      {
         Form main = TestMainWindow.Start();
         MetaElement window = MetaElement.Create(windowId, true);
         InTime(() => MDI.ShowForm(window.Type.DllName, window.Type.ClassName, window.Signature, new object[] { window }, recordId));
         return (FormMeta)main.Invoke(new Func<FormMeta>(() => main.MdiChildren.OfType<FormMeta>().Single(f => f.Name == window.Type.ClassName + "_" + window.Signature)));
      }

      internal static void WithItem(Action<int> test)
      {
         TestDatabase.ConnectAsDemo();
         NpgsqlParameter id = new NpgsqlParameter("id", Convert.ToInt32(DB.GetFirstValueFromSql("select nextval('demo_item_id_seq')")));
         DB.ExecuteSql("insert into demo_item (id, validfrom, lastchange, name, quantity, itemdate, active) values (@id, now(), now(), 'Pear ' || @id, 4, '2024-03-05', 'True')",
                       DB.newNpgsqlParameterCollectionFromArray(id));
         try
         {
            test((int)id.Value);
         }
         finally
         {
            DB.ExecuteSql("delete from dale where fk1 = @id; delete from demo_item where id = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id.Value)));
         }
      }

      [Fact]
      public void ItemWindowShowsItsRowAndSavesAChangedName() => AppProcess.Run(nameof(ShowAndSave));

      private static void ShowAndSave() => WithItem(id =>
      {
         FormMeta form = OpenWindow(3, id);
         MetaTextBoxWithLabel name = OnGui(() => form.AllControlsOfType<MetaTextBoxWithLabel>().Single(c => ((MetaElement)c.Tag).ElementId == 4));
         Assert.Equal("Pear " + id, OnGui(() => name.Text));

         OnGui(() => name.Text = "Green pear " + id);
         InTime(() => Assert.True(form.SaveData()));
         Assert.Equal("Green pear " + id, DB.GetFirstValueFromSql("select name from demo_item where id = @id", new NpgsqlParameter("id", id)));
      });

      [Fact]
      public void ItemsWindowListsTheItemsInItsGrid() => AppProcess.Run(nameof(ListInGrid));

      private static void ListInGrid() => WithItem(id =>
      {
         FormMeta form = OpenWindow(1, 1);
         Assert.Single(OnGui(() => form.AllControlsOfType<MetaAdvancedGridWithLabel>().Single().DataSourceTable.Select("c11 = 'Pear " + id + "'")));
      });

      internal static MetaAdvancedGridWithLabel Grid(FormMeta form) => OnGui(() => form.AllControlsOfType<MetaAdvancedGridWithLabel>().Single());

      /// <summary>The second load of a list reuses the time stamps the first one stored, and sees a changed row.</summary>
      [Fact]
      public void ItemsWindowOpensAgainAndShowsAChangedRow() => AppProcess.Run(nameof(OpenAgain));

      private static void OpenAgain() => WithItem(id =>
      {
         FormMeta form = OpenWindow(1, 1);
         InTime(() => OnGui(form.Close));
         Thread.Sleep(1000); // the list's time stamps are kept to the second
         DB.ExecuteSql("update demo_item set name = 'Ripe pear', lastchange = now() where id = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
         MetaAdvancedGridWithLabel grid = Grid(ShowWindow(1, 1));
         Assert.Single(OnGui(() => grid.DataSourceTable.Select("c11 = 'Ripe pear'")));
      });

      /// <summary>Closing Item after a save reloads the Items grid that depends on it (MDI.ChildForm_FormClosed).</summary>
      [Fact]
      public void ItemsListShowsWhatItsItemWindowSaved() => AppProcess.Run(nameof(ListAfterSave));

      private static void ListAfterSave() => WithItem(id =>
      {
         MetaAdvancedGridWithLabel grid = Grid(OpenWindow(1, 1));
         FormMeta item = ShowWindow(3, id);
         Thread.Sleep(1000); // the list's time stamps are kept to the second
         OnGui(() => item.AllControlsOfType<MetaTextBoxWithLabel>().Single(c => ((MetaElement)c.Tag).ElementId == 4).Text = "Saved pear");
         InTime(() => Assert.True(item.SaveData()));
         InTime(() => OnGui(item.Close));
         for (int i = 0; i < 20 && OnGui(() => grid.DataSourceTable.Select("c11 = 'Saved pear'")).Length == 0; i++) Thread.Sleep(500);
         Assert.Single(OnGui(() => grid.DataSourceTable.Select("c11 = 'Saved pear'")));
      });

      /// <summary>The open Item window, asked for another record, asks about its edited one (No drops it) and shows the other.</summary>
      [Fact]
      public void OpenItemWindowShowsTheNextRecordAskedFor() => AppProcess.Run(nameof(NextRecord));

      private static void NextRecord() => WithItem(id =>
      {
         FormMeta item = OpenWindow(3, id);
         MetaTextBoxWithLabel name = OnGui(() => item.AllControlsOfType<MetaTextBoxWithLabel>().Single(c => ((MetaElement)c.Tag).ElementId == 4));
         OnGui(() => name.Text = "Edited pear");
         Task<FormMeta> next = Task.Run(() => ShowWindow(3, 1));
         Answer(DialogResult.No, "Chystáte sa otvoriť ďalší záznam");
         Assert.Same(item, next.Result);
         Assert.Equal(DB.GetFirstValueFromSql("select name from demo_item where id = 1"), OnGui(() => name.Text));
         Assert.Equal("Pear " + id, DB.GetFirstValueFromSql("select name from demo_item where id = @id", new NpgsqlParameter("id", id)));
      });

      /// <summary>Pridať adds the grid's new record the way the grid's default record creation says.</summary>
      [Fact]
      public void ItemsGridAddsANewRecord() => AppProcess.Run(nameof(AddNew));

      private static void AddNew() => WithItem(id =>
      {
         MetaAdvancedGridWithLabel grid = Grid(OpenWindow(1, 1));
         int newId = DataProcessing.AddNewRefDataRecord((MetaElement)grid.Tag, grid.NewRecordCreation);
         Assert.Equal(CommonConstants.NewRecordValidFrom, DB.GetFirstValueFromSql("select validfrom from demo_item where id = @id", new NpgsqlParameter("id", newId)));
         DB.ExecuteSql("delete from demo_item where id = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", newId)));
      });

      [Fact]
      public void FillableDocumentGetsTheWindowsValuesInParagraphsAndTables() => AppProcess.Run(nameof(FillDocument));

      private static void FillDocument() => WithItem(id =>
      {
         FormMeta form = OpenWindow(3, id);
         string name = "fillable_" + id + ".docx", template = Path.Combine(Path.GetTempPath(), "template_" + name);
         using (WordprocessingDocument doc = WordprocessingDocument.Create(template, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            doc.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Item [@ELEMENT4], kept [@ELEMENT]"))),
               new Table(new TableRow(new TableCell(new Paragraph(new Run(new Text("Date [@ELEMENT6]"))))))));
         int fileId = DbFileServices.UploadFileToDatabase(File.ReadAllBytes(template), name);
         File.Delete(template);
         try
         {
            // The filled copy is then opened with the program the system has for .docx files; this host has none.
            MethodInfo export = typeof(FormMeta).GetMethod("ExportFillableDocument", BindingFlags.NonPublic | BindingFlags.Instance);
            try { InTime(() => export.Invoke(form, new object[] { new FillableDocument(fileId, "Item sheet") })); }
            catch (TargetInvocationException ex) when (ex.InnerException is Win32Exception) { }

            using (WordprocessingDocument doc = WordprocessingDocument.Open(ThisApplication.TempDataPath + name, false))
               Assert.Equal(new[] { "Item Pear " + id + ", kept [@ELEMENT]", "Date 05.03.2024" }, doc.MainDocumentPart.Document.Body.Descendants<Paragraph>().Select(p => p.InnerText));
         }
         finally
         {
            DB.ExecuteSql("delete from meta_file where fileid = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", fileId)));
            if (File.Exists(ThisApplication.TempDataPath + name)) File.Delete(ThisApplication.TempDataPath + name);
         }
      });
   }

   /// <summary>Renames a demo table away for a while, so it runs alone.</summary>
   [Collection("main window")]
   public class FailedWindowTests
   {
      [Fact]
      public void WindowWhoseOpeningFailedOpensOnceTheCauseIsGone() => AppProcess.Run(nameof(OpenAfterFailure));

      private static void OpenAfterFailure()
      {
         TestDatabase.ConnectAsDemo();
         FormMetaTests.OpenWindow(3, 1);
         MetaElement items = MetaElement.Create(1, true);
         DB.ExecuteSql("alter table demo_item rename to demo_item_away");
         try
         {
            Task failed = Task.Run(() => MDI.ShowForm(items.Type.DllName, items.Type.ClassName, items.Signature, new object[] { items }, 1));
            Assert.Contains("demo_item", Answer(DialogResult.OK, "Chyba pri zobrazovaní okna"));
            Assert.True(failed.Wait(60000));
         }
         finally
         {
            DB.ExecuteSql("alter table demo_item_away rename to demo_item");
         }
         FormMeta list = FormMetaTests.ShowWindow(1, 1);
         MetaAdvancedGridWithLabel grid = FormMetaTests.Grid(list);
         Assert.True(OnGui(() => list.Visible));
         Assert.Single(OnGui(() => grid.DataSourceTable.Select("c11 = 'Hammer'")));
      }
   }
}
