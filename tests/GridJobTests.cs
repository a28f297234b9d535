/*
 * Starts the demo windows' grid, combo and file-box jobs the way a click starts them, each case in
 * its own program through AppProcess.Run. Most cases also work on a demo_item row from WithItem.
 * Private handlers are found by reflection and queued with BeginInvoke on the main window's
 * thread. This leaves the test thread free to wait for windows the job opens, answer its message
 * boxes and poll the database. WaitFor is the shared wait: it polls for about 30 s and fails at
 * once with the text of any program box that shows up. Idle reports when a job's progress window
 * is gone, and several cases wait for it before acting further or cleaning up.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using nsCommon;
using nsComponents;
using nsDB;
using nsMetaApp;
using nsMetaComponents;
using nsMetaObjects;
using Npgsql;
using Xunit;
using static MetaApp.Tests.FormMetaTests;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>
   /// The grid and field jobs of the demo windows, each started through the meta window's own handler as its
   /// button or key starts it: Category (9) with its items over dale (grid 2000, two group keys), Items (1), Item (3).
   /// </summary>
   [Collection("database")]
   public class GridJobTests
   {
      /// <summary>
      /// Picks the grid whose meta element (its Tag) has the given id. FormMetaTests.Grid, by
      /// contrast, requires a window with exactly one grid.
      /// </summary>
      private static MetaAdvancedGridWithLabel Grid(FormMeta form, int elementId) =>
         OnGui(() => form.AllControlsOfType<MetaAdvancedGridWithLabel>().Single(g => ((MetaElement)g.Tag).ElementId == elementId));

      /// <summary>Starts the window's handler of a grid or combo button, as its click does, with the row of the key selected.</summary>
      private static void Click(FormMeta form, string handler, Control guiElement, object key = null)
      {
         // The key is set first so the handler finds that row selected. A key is given only for
         // grid handlers, since the control is cast to AdvancedGridWithLabel.
         if (key != null) OnGui(() => ((AdvancedGridWithLabel)guiElement).SelectedKeyValue = key);
         // The handlers are non-public instance methods looked up on FormBasicMeta and invoked on
         // the FormMeta.
         MethodInfo method = typeof(FormBasicMeta).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
         // The control is passed as the sender and the event args are null.
         Press(form, method, guiElement, null);
      }

      /// <summary>Runs the method on the main window's thread without waiting for it, as a click runs.</summary>
      private static void Press(object target, MethodInfo method, params object[] args) =>
         Start().BeginInvoke((MethodInvoker)(() => method.Invoke(target, args)));

      /// <summary>Waits for the window of the type the job opens and gives it; an error box the job shows instead fails the test.</summary>
      private static T Opened<T>(Func<T, bool> which = null) where T : Form
      {
         T form = null;
         // The assignment inside the condition keeps the form found. Disposed forms still listed
         // are skipped, so a closed window of the same type does not count.
         WaitFor(() => (form = OnGui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => !f.IsDisposed && (which == null || which(f))))) != null);
         return form;
      }

      /// <summary>Waits until the condition holds; a message box of the program fails the test with its text.</summary>
      private static void WaitFor(Func<bool> done)
      {
         // 300 tries 100 ms apart, about 30 s. The condition is checked before the boxes, so a
         // state reached while a box is open still passes.
         for (int i = 0; i < 300; i++, Thread.Sleep(100))
         {
            if (done()) return;
            // Forms for which BoxText gives null are ignored; the first text found fails the test
            // with that text.
            string box = OnGui(() => Application.OpenForms.Cast<Form>().Select(BoxText).FirstOrDefault(t => t != null));
            if (box != null) Assert.Fail(box);
         }
         Assert.Fail("timed out");
      }

      /// <summary>Ticks the named groups in the group choice and confirms it.</summary>
      private static void ChooseGroups(params string[] names)
      {
         FormSelectGroupKeys choice = Opened<FormSelectGroupKeys>();
         OnGui(() =>
         {
            // The check list is a private field, read by reflection. Every item is set, so groups
            // not named are unticked.
            AdvancedCheckedListBox list = (AdvancedCheckedListBox)typeof(FormSelectGroupKeys).GetField("_advancedCheckedListBoxGroups", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(choice);
            for (int i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, names.Contains(list.Items[i].ToString()));
         });
         // Save is queued like a click, so the job it starts can show its own windows while the
         // test goes on.
         Press(choice, typeof(FormSelectGroupKeys).GetMethod("_toolStripButtonSave_Click", BindingFlags.NonPublic | BindingFlags.Instance), null, null);
      }

      /// <summary>No progress window is shown: the job a click started has ended (a program is closed only then).</summary>
      private static bool Idle() => OnGui(() => !Application.OpenForms.OfType<nsComponents.MDI.FormInfiniteProgressBarPicture>().Any(f => f.Visible));

      /// <summary>
      /// count(*) values are compared through ToString, so the numeric type the database returns
      /// does not matter.
      /// </summary>
      private static object Sql(string sql, int id) => DB.GetFirstValueFromSql(sql, new NpgsqlParameter("id", id));

      [Fact]
      public void AddExistingLinksTheChosenItemsInTheChosenGroupAndQueuesTheNotification() => AppProcess.Run(nameof(AddExisting));

      private static void AddExisting() => WithItem(id =>
      {
         // Opens Category on record 3, clicks Add Existing on grid 2000, selects this test's row
         // in the selection grid and saves.
         FormMeta category = OpenWindow(9, 3);
         Click(category, "GridToolStripButtonAddExistingClick", Grid(category, 2000));
         FormAddExistingRecord selection = Opened<FormAddExistingRecord>();
         OnGui(() => ((AdvancedGridWithLabel)typeof(FormAddExistingRecord).GetField("_grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selection)).SelectedKeyValue = id);
         Press(selection, typeof(FormAddExistingRecord).GetMethod("_toolStripButtonSave_Click", BindingFlags.NonPublic | BindingFlags.Instance), null, null);
         ChooseGroups("Main category");
         // Success means one open dale row (validto null) for this row with fk2 = 3, and one
         // notification queued for it.
         WaitFor(() => Sql("select count(*) from dale where fk1 = @id and fk2 = 3 and validto is null", id).ToString() == "1");
         WaitFor(() => Sql("select count(*) from app_notification where refrecordid = @id and notificationsubject = 'Item in Books'", id).ToString() == "1");
      });

      [Fact]
      public void GroupEditingLinksTheRowInTheTickedGroupsOnly() => AppProcess.Run(nameof(EditGroups));

      private static void EditGroups() => WithItem(id =>
      {
         // The row starts linked through fk2. After only "Also listed in" is ticked, an open link
         // through fk10 must exist and none through fk2.
         DB.ExecuteSql("insert into dale (fk1, fk2) values (@id, 3)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
         FormMeta category = OpenWindow(9, 3);
         Click(category, "GridToolStripButtonEditGroupsClick", Grid(category, 2000), id);
         ChooseGroups("Also listed in");
         WaitFor(() => Sql("select count(*) from dale where fk1 = @id and fk10 = 3 and validto is null", id).ToString() == "1");
         WaitFor(() => Sql("select count(*) from dale where fk1 = @id and fk2 = 3 and validto is null", id).ToString() == "0");
      });

      /// <summary>Zatvoriť bez uloženia on the window that Pridať opened, answered with No, soft-deletes the new record (FormMeta_FormClosed).</summary>
      [Fact]
      public void CancelledNewRecordIsSoftDeleted() => AppProcess.Run(nameof(CancelNew));

      private static void CancelNew()
      {
         TestDatabase.ConnectAsDemo();
         FormMeta items = OpenWindow(1, -1);
         Click(items, "GridToolStripButtonAddNewClick", Grid(items, 2));
         // The new record's Item window is told apart from the Items window by its name ending in
         // _3.
         FormMeta item = Opened<FormMeta>(f => f.Name.EndsWith("_3"));
         // The opening job runs behind a progress window; the case goes on only once that window
         // is gone.
         WaitFor(Idle);
         int id = item.RecordId;
         try
         {
            // Cancel is queued with a null sender and empty args. Answer returns the question's
            // text and clicks No.
            Press(item, typeof(FormMeta).GetMethod("_toolStripButtonCancel_Click", BindingFlags.NonPublic | BindingFlags.Instance), null, EventArgs.Empty);
            Assert.Equal("Prajete si uložiť nový záznam?", Answer(DialogResult.No));
            // The row is kept but its validto is filled, so the query gives a DateTime instead of
            // DBNull.
            WaitFor(() => Sql("select validto from demo_item where id = @id", id) is DateTime);
         }
         finally
         {
            // The case does not use WithItem, so it removes the new row and its links itself.
            DB.ExecuteSql("delete from dale where fk1 = @id; delete from demo_item where id = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
         }
      }

      [Fact]
      public void CopyIsAStoredRecordOpenedInItsWindow() => AppProcess.Run(nameof(Copy));

      private static void Copy() => WithItem(id =>
      {
         // The copy is stamped by the program's clock, DB.SystemDateTime (the server's time read in whole seconds), up to a
         // second behind the now() that stamped this row: were this row the newest change, the list's time stamps would not
         // change and the reload would keep the rows without the copy. The row is one stored earlier, as a user's record is.
         DB.ExecuteSql("update demo_item set validfrom = validfrom - interval '1 minute', lastchange = lastchange - interval '1 minute' where id = @id",
                       DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
         FormMeta items = OpenWindow(1, -1);
         // The key selects this test's row, which is the one copied.
         Click(items, "GridToolStripButtonAddCopyClick", Grid(items, 2), id);
         FormMeta item = Opened<FormMeta>(f => f.Name.EndsWith("_3"));
         WaitFor(Idle);
         try
         {
            // The copy carries the source's name under a new id.
            Assert.Equal("Pear " + id, Sql("select name from demo_item where id = @id", item.RecordId));
            Assert.NotEqual(id, item.RecordId);
         }
         finally
         {
            // Only the copy is removed here; WithItem removes the source row.
            DB.ExecuteSql("delete from dale where fk1 = @id; delete from demo_item where id = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", item.RecordId)));
         }
      });

      [Fact]
      public void ComboEditButtonOpensTheChosenCategory() => AppProcess.Run(nameof(ComboEdit));

      private static void ComboEdit() => WithItem(id =>
      {
         // Links the row to category 2, so the combo shows that category and its edit button must
         // open Category (_9) on record 2.
         DB.ExecuteSql("insert into dale (fk1, fk2) values (@id, 2)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
         FormMeta item = OpenWindow(3, id);
         ComboBoxWithButtons combo = OnGui(() => item.AllControlsOfType<MetaComboBoxWithLabel>().Single().ComboBox);
         Press(item, typeof(FormBasicMeta).GetMethod("ComboBoxWithButtons_ButtonEditClick", BindingFlags.NonPublic | BindingFlags.Instance), combo, null);
         Assert.Equal(2, Opened<FormMeta>(f => f.Name.EndsWith("_9")).RecordId);
         WaitFor(Idle);
      });

      [Fact]
      public void DeleteIsRefusedWithTheConditionsTextAndOtherwiseEndsTheLink() => AppProcess.Run(nameof(DeleteWithCondition));

      private static void DeleteWithCondition() => WithItem(id =>
      {
         // Record 1 is linked to category 1 along with this row. Deleting record 1 is confirmed
         // with Yes, then refused with the condition's text, and its link stays open.
         DB.ExecuteSql("insert into dale (fk1, fk2) values (@id, 1)", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
         FormMeta category = OpenWindow(9, 1);
         MetaAdvancedGridWithLabel grid = Grid(category, 2000);
         Click(category, "GridToolStripButtonDeleteClick", grid, 1);
         Answer(DialogResult.Yes);
         Assert.Equal("An item with more than 5 pieces stays.", Answer(DialogResult.OK));
         Assert.Equal("1", Sql("select count(*) from dale where fk1 = 1 and fk2 = 1 and validto is null", 1).ToString());

         // This row's deletion must leave no pair where both the link and the row are still open.
         Click(category, "GridToolStripButtonDeleteClick", grid, id);
         Answer(DialogResult.Yes);
         WaitFor(() => Sql("select count(*) from dale d, demo_item i where i.id = d.fk1 and d.fk1 = @id and d.validto is null and i.validto is null", id).ToString() == "0");
      });

      [Fact]
      public void PredefinedFiltersAreOfferedAndTheUserFilterIsKeptForTheNextLogin() => AppProcess.Run(nameof(Filters));

      private static void Filters()
      {
         TestDatabase.ConnectAsDemo();
         FormMeta items = OpenWindow(1, -1);
         MetaAdvancedGridWithLabel grid = Grid(items, 2);
         try
         {
            // The split button named filterSplitButton is searched for among the descendants of
            // the grid's controls, inside any ToolStrip.
            ToolStripSplitButton filters = OnGui(() => grid.Controls.Cast<Control>().SelectMany(AdvancedGridTests.Descendants).OfType<ToolStrip>()
               .SelectMany(s => s.Items.OfType<ToolStripSplitButton>()).Single(b => b.Name == "filterSplitButton"));
            // The predefined filters are offered in this order, each with its Ctrl shortcut in its
            // text.
            Assert.Equal(new[] { "[Ctrl + 1] More than 3 pieces", "[Ctrl + 2] Apples", "[Ctrl + 3] Out of stock" }, OnGui(() => filters.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
            Assert.True(OnGui(() => filters.Enabled)); // the window was loaded behind the progress window, which Mono shows modally
            // The user filter is set, the window is closed, and the app data is saved and reloaded
            // as a next login would do. The filter is then read from a freshly created element 2.
            OnGui(() => grid.ActiveFilterExpression = "[c11] = 'Hammer'");
            OnGui(() => items.Close());
            nsAppObjects.AppData.Save();
            nsAppObjects.AppData.Load();
            Assert.Equal("[c11] = 'Hammer'", MetaElement.Create(2, true).Filters.UserFilter.Value);
         }
         finally
         {
            // Removes every USER_FILTER and its area links, so the next run starts without a
            // stored user filter.
            DB.ExecuteSql("delete from dale_app_area where filterfk in (select filterid from app_filter where filtername = 'USER_FILTER'); delete from app_filter where filtername = 'USER_FILTER'");
         }
      }

      [Fact]
      public void AttachmentOfARecordWithoutOneIsStoredAndDownloadedToOpen() => AppProcess.Run(nameof(FileBoxStoreAndOpen));

      private static void FileBoxStoreAndOpen() => WithItem(id =>
      {
         string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "note_" + id + ".txt");
         System.IO.File.WriteAllText(file, "note");
         // With attachmentfk cleared the box starts empty, which it reports as FileId -1.
         DB.ExecuteSql("update demo_item set attachmentfk = null where id = @id", DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id)));
         FormMeta item = OpenWindow(3, id);
         FileBox box = OnGui(() => item.AllControlsOfType<MetaFileBox>().Single().Control);
         Assert.Equal(-1, OnGui(() => box.FileId));
         // The overload of ButtonNastavit_Click that takes a file path is queued with the temp
         // file.
         Press(box, typeof(FileBox).GetMethod("ButtonNastavit_Click", new[] { typeof(string) }), file);
         // A FileId other than -1 means the file was uploaded; the save then stores that id in the
         // row.
         WaitFor(() => OnGui(() => box.FileId) != -1);
         InTime(() => Assert.True(item.SaveData()));
         int fileId = Convert.ToInt32(Sql("select attachmentfk from demo_item where id = @id", id));
         try
         {
            Assert.Equal("note_" + id + ".txt", Sql("select filename from meta_file where fileid = @id", fileId));
            // Otvoriť downloads a copy and hands it to the desktop's opener: the stand-in of stubs/hosts, which logs what it opens
            string log = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "xdg-open_" + id + ".log");
            // The log is deleted first, so only this run's write can satisfy the wait below.
            System.IO.File.Delete(log);
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            // PATH is prefixed with stubs/hosts, four levels above the test folder, so the opener
            // found there is the one run.
            Environment.SetEnvironmentVariable("PATH", System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "hosts")) + ":" + Environment.GetEnvironmentVariable("PATH"));
            Press(box, typeof(FileBox).GetMethod("ButtonOtvorit_Click"), null, null);
            // Waits for both the log and the end of the job before reading the log.
            WaitFor(() => System.IO.File.Exists(log) && Idle());
            string copy = System.IO.File.ReadAllText(log).Trim();
            Assert.Equal(nsCommon.ThisApplication.TempDataPath + "note_" + id + ".txt", copy);
            // The log names the downloaded copy in TempDataPath, and the copy holds the uploaded
            // text.
            Assert.Equal("note", System.IO.File.ReadAllText(copy));
         }
         finally
         {
            // Clears the row's link before deleting the file row it points to.
            DB.ExecuteSql("update demo_item set attachmentfk = null where id = @id; delete from meta_file where fileid = @file",
                          DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter("id", id), new NpgsqlParameter("file", fileId)));
         }
      });

      [Fact]
      public void LsonScriptOfTheItemWindowEnablesTheQuantityWithActive() => AppProcess.Run(nameof(LsonOfWindow));

      private static void LsonOfWindow() => WithItem(id =>
      {
         FormMeta item = OpenWindow(3, id);
         MetaCheckBox active = OnGui(() => item.AllControlsOfType<MetaCheckBox>().Single());
         MetaNumberBoxWithLabel quantity = OnGui(() => item.AllControlsOfType<MetaNumberBoxWithLabel>().Single());
         // Each tick is set on the GUI thread; Quantity must follow Active, disabled when unticked
         // and enabled when ticked.
         OnGui(() => active.Checked = false);
         Assert.False(OnGui(() => quantity.Enabled));
         OnGui(() => active.Checked = true);
         Assert.True(OnGui(() => quantity.Enabled));
      });

      [Fact]
      public void SaveAndNewStoresTheChangeAndClosesTheWindow() => AppProcess.Run(nameof(SaveAndNew));

      private static void SaveAndNew() => WithItem(id =>
      {
         FormMeta item = OpenWindow(3, id);
         OnGui(() => item.AllControlsOfType<MetaTextBoxWithLabel>().Single(c => ((MetaElement)c.Tag).ElementId == 4).Text = "Green pear " + id);
         MethodInfo saveAndNew = typeof(FormMeta).GetMethod("_toolStripButtonSaveAndNew_Click", BindingFlags.NonPublic | BindingFlags.Instance);
         // The handler returns a bool that must be true. Afterwards the name is stored and the
         // window is disposed.
         InTime(() => Assert.True((bool)saveAndNew.Invoke(item, new object[] { null, null })));
         Assert.Equal("Green pear " + id, Sql("select name from demo_item where id = @id", id));
         Assert.True(OnGui(() => item.IsDisposed));
      });
   }
}
