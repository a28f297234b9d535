/*
 * Exercises the program's Windows Forms components with xUnit: the data-bound combo box, meta
 * elements and their properties, filter contexts, the grid, labelled and value boxes, and MDI
 * windows. Tests that build or touch forms do so through OnGui from TestMainWindow, and they share
 * the "main window" collection, which xUnit runs one test at a time rather than in parallel. The
 * grid export and the MDI tests drive the real UI: they find tool strip items by searching the
 * control tree, click them, and answer a modal dialog from the test thread. Tests that need
 * private members reach them by reflection, so a renamed member breaks the test with a null
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using nsAppObjects;
using nsCommon.MDI;
using nsComponents;
using nsComponents.Forms;
using nsDB;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   public class AdvancedComboBoxTests
   {
      [Fact]
      public void SelectionFindsItsRowAndSurvivesANewDataSource()
      {
         // TestMainWindow.Start is called before any control is built, as every test here that
         // touches forms does.
         TestMainWindow.Start();
         DataTable t = new DataTable();
         t.Columns.Add("id", typeof(int));
         t.Columns.Add("name", typeof(string));
         t.Rows.Add(1, "one");
         t.Rows.Add(2, "two");
         // ValueMember and DisplayMember differ in case from the columns "id" and "name"; the
         // assertions below pass only because DataTable column lookup by name ignores case when
         // the name is unambiguous.
         AdvancedComboBox combo = new AdvancedComboBox { ValueMember = "ID", DisplayMember = "Name" };
         combo.DataSourceTable = t;
         combo.SelectedValue = 2;
         Assert.Equal("two", combo.SelectedRowValueInColumn("name"));

         // Copy gives a new table with the same rows; the selection is expected to be kept by its
         // value 2 and SelectedRow to point at the matching row of the new table.
         combo.DataSourceTable = t.Copy();
         Assert.Equal(2, combo.SelectedValue);
         Assert.Equal("two", combo.SelectedRow["name"]);

         // No row has id 3, so the column lookup gives null instead of throwing.
         combo.SelectedValue = 3;
         Assert.Null(combo.SelectedRowValueInColumn("name"));

         // Clone copies only the schema, so single holds exactly one row (7) for
         // SelectTheOnlyOneRow to select.
         DataTable single = t.Clone();
         single.Rows.Add(7, "seven");
         combo.DataSourceTable = single;
         combo.SelectTheOnlyOneRow();
         Assert.Equal(7, combo.SelectedValue);
      }
   }

   public class MetaElementTests
   {
      /// <summary>
      /// Columns get no type, so DataTable makes them strings.
      /// </summary>
      private static DataTable Rows(params string[] columns)
      {
         DataTable t = new DataTable();
         foreach (string c in columns) t.Columns.Add(c);
         return t;
      }

      [Fact]
      public void ElementAndItsPropertiesAreReadFromRows()
      {
         DataTable props = Rows("propertyname", "propertyvalue");
         props.Rows.Add("Text", "Items window");
         props.Rows.Add("Width", null);
         DataTable elements = Rows("elementid", "elementname");
         elements.Rows.Add("900001", "Items");
         MetaProperties properties = new MetaProperties(props.Rows.Cast<DataRow>().ToList());
         MetaElement element = MetaElement.Create(elements.Rows[0], properties, false);

         Assert.Equal("Items", element.ElementName);
         Assert.Equal("Items window", element.Properties.WindowCaption);
         Assert.Null(element.Properties["Width"].Value);
         // An unknown property name gives null, but an empty name throws.
         Assert.Null(element.Properties["Height"]);
         Assert.Throws<Exception>(() => element.Properties[""]);
         // A property list without a "Text" row gives an empty caption, not null.
         Assert.Equal(string.Empty, new MetaProperties(new List<DataRow> { props.Rows[1] }).WindowCaption);

         elements.Rows.Add("900002", DBNull.Value);
         // Assert.Throws<Exception> passes only for exactly System.Exception, not a derived type,
         // so these checks also fix the exception type the program throws.
         Exception ex = Assert.Throws<Exception>(() => MetaElement.Create(elements.Rows[1], false).ElementName);
         Assert.Contains("názov elementu", ex.Message);
         Assert.Throws<Exception>(() => MetaElement.Create((DataRow)null, false));
      }
   }

   public class AppFiltersTests
   {
      [Fact]
      public void WindowAndDirectReadTakeTheListsFixedFiltersAndTheSelectionWindowThePopups()
      {
         DataTable rows = new DataTable();
         // Every column is a string, so the flags are the texts "True"/"False" and the priorities
         // "1"/"2".
         foreach (string column in new[] { "filtername", "filtervalue", "isselectionfilter", "isinnerfilter", "filterpriority" }) rows.Columns.Add(column);
         rows.Rows.Add("FIXED_SQL_FILTER", "list", "False", "False", "1");
         rows.Rows.Add("FIXED_SQL_FILTER", "popup", "True", "False", "2");
         // Each call builds a fresh AppFilters from the same two rows, so setting one context
         // cannot affect the next call.
         Func<FilterContext, string> fixedFilters = context =>
         {
            AppFilters filters = new AppFilters();
            filters.AddRange(rows.Rows.Cast<DataRow>().Select(r => new AppFilter(r)));
            filters.Context = context;
            return string.Join(" ", filters.FixedFilters.Select(f => f.Value));
         };
         // the contexts that the meta window, the data services and the selection window set
         Assert.Equal("list", fixedFilters(FilterContext.Normal));
         // NO_CONTEXT is expected to behave like Normal and leave out the row flagged as a
         // selection filter.
         Assert.Equal("list", fixedFilters(FilterContext.NO_CONTEXT));
         Assert.Equal("list popup", fixedFilters(FilterContext.AddExistingRecord));
      }
   }

   /// <summary>
   /// xUnit runs the tests of one collection one after another, so these grid tests never run
   /// alongside the other main-window tests.
   /// </summary>
   [Collection("main window")]
   public class AdvancedGridTests
   {
      /// <summary>
      /// Three rows with amounts 10, 5 and 7; row 2 has a null name, which the sort test uses as
      /// the empty value. Key "id" makes the key values the ids as strings.
      /// </summary>
      private static AdvancedGrid Grid(params AdvancedGridColumn[] columns)
      {
         DataTable t = new DataTable();
         t.Columns.Add("id", typeof(int));
         t.Columns.Add("name", typeof(string));
         t.Columns.Add("amount", typeof(decimal));
         t.Rows.Add(1, "b", 10m);
         t.Rows.Add(2, null, 5m);
         t.Rows.Add(3, "a", 7m);
         AdvancedGrid grid = new AdvancedGrid { Key = "id" };
         foreach (AdvancedGridColumn column in columns) grid.AdvancedColumns.Add(column);
         grid.DataSource = new BindingSource { DataSource = t };
         return grid;
      }

      [Fact]
      public void PredefinedFilterRestrictsTheRowsAndStaysAvailableWhenItHidesAll()
      {
         OnGui(() =>
         {
            AdvancedGrid grid = Grid();
            grid.AddFilter(new AdvancedGridFilter("Large", "[amount] > 6"));
            // Single picks the one split button with exactly one drop-down item, the one the added
            // filter filled; it throws if none or several match.
            ToolStripSplitButton filters = grid.Controls.Cast<Control>().SelectMany(Descendants).OfType<ToolStrip>()
                                               .SelectMany(s => s.Items.OfType<ToolStripSplitButton>()).Single(b => b.DropDownItems.Count == 1);
            filters.DropDownItems[0].PerformClick();
            Assert.Equal("[amount] > 6", grid.ActiveFilterExpression);
            // Amounts 10, 5, 7 with "> 6" keep ids 1 and 3; OrderBy sorts them because the visible
            // order is not what is being checked here.
            Assert.Equal(new[] { "1", "3" }, grid.VisibleRecordsKeyValuesInSortedOrder.OrderBy(k => k));

            grid.ActiveFilterExpression = "[amount] > 100";
            Assert.Empty(grid.VisibleRecordsKeyValuesInSortedOrder);
            // A filter that hides every row still leaves the filter button enabled.
            Assert.True(filters.Enabled);
         });
      }

      /// <summary>
      /// Returns the control itself, then the descendants of each child in turn (depth first);
      /// MdiTests uses it too.
      /// </summary>
      internal static IEnumerable<Control> Descendants(Control c)
      {
         return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Descendants));
      }

      [Fact]
      public void ReloadFollowsTheRefreshModeAndSelectsTheGivenKey()
      {
         OnGui(() =>
         {
            AdvancedGrid grid = Grid();
            int reloads = 0;
            // The handler only counts calls; returning true lets Reload go on.
            grid.GridToolStripButtonReloadClick += delegate { reloads++; return true; };
            grid.RefreshMode = AdvancedGridRefreshMode.NoReloadOnReload;
            grid.Reload();
            Assert.Equal(0, reloads);

            grid.RefreshMode = AdvancedGridRefreshMode.ReloadOnEveryReloadOperation;
            // With reload on every operation, Reload(3) raises the handler once and afterwards
            // selects the row with key 3.
            grid.Reload(3);
            Assert.Equal(1, reloads);
            Assert.Equal(3, grid.SelectedKeyValue);

            grid.RefreshMode = AdvancedGridRefreshMode.ReloadOnEveryReloadOperationExceptChangedFilterValues;
            Assert.Throws<NotImplementedException>(() => grid.Reload());
         });
      }

      /// <summary>The selection window (FormAddExistingRecord) puts its grid in ReadAndWriteRestricted mode.</summary>
      [Fact]
      public void SelectionWindowGridTakesTheInExistingSettingsAndEnterConfirms()
      {
         OnGui(() =>
         {
            AdvancedGrid grid = Grid();
            AdvancedControlEventReason reason = AdvancedControlEventReason.None;
            grid.GridToolStripButtonEditClick += (sender, e) => { reason = e.EventReason; return true; };
            grid.ToolStripButtonAddNewInExistingEnabled = TriState.False;
            // The in-existing setting does not take effect while the grid is in its default button
            // access mode.
            Assert.True(grid.ToolStripButtonAddNewEnabled);

            grid.ButtonAccessMode = AdvancedGridButtonAccessMode.ReadAndWriteRestricted;
            Assert.False(grid.ToolStripButtonAddNewEnabled);
            // Calls the private key handler by reflection with Return; it should raise the edit
            // event with the restricted reason.
            typeof(AdvancedGrid).GetMethod("_grid_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { grid, new KeyEventArgs(Keys.Return) });
            Assert.Equal(AdvancedControlEventReason.AdvancedControlRestrictedEvent, reason);
         });
      }

      [Fact]
      public void ColumnSortPlacesEmptyValuesAndOrdersBySortIndex()
      {
         OnGui(() =>
         {
            AdvancedGridColumn name = new AdvancedGridTextColumn { FieldName = "name", Visible = true };
            AdvancedGridColumn amount = new AdvancedGridNumberColumn { FieldName = "amount", Visible = true };
            AdvancedGrid grid = Grid(name, amount);
            name.SortEmptyValues = AdvancedGridColumnEmptyValuesSortMode.Descending;
            // Choosing how empty values sort switches the column to custom sorting.
            Assert.Equal(ColumnSortMode.Custom, name.SortMode);
            name.SortIndex = 5;
            name.SortOrder = ColumnSortOrder.Ascending;
            // Name ascending gives a (id 3), b (id 1), and the empty name (id 2) goes last under
            // Descending: "3","1","2".
            Assert.Equal(new[] { "3", "1", "2" }, grid.VisibleRecordsKeyValuesInSortedOrder);

            name.SortEmptyValues = AdvancedGridColumnEmptyValuesSortMode.Ascending;
            // With Ascending the empty name comes first: "2","3","1".
            Assert.Equal(new[] { "2", "3", "1" }, grid.VisibleRecordsKeyValuesInSortedOrder);

            name.SortOrder = ColumnSortOrder.None;
            amount.SortIndex = 9;
            amount.SortOrder = ColumnSortOrder.Descending;
            // Name sorting is cleared, so amount descending gives 10 (id 1), 7 (id 3), 5 (id 2).
            Assert.Equal(new[] { "1", "3", "2" }, grid.VisibleRecordsKeyValuesInSortedOrder);
         });
      }

      [Fact]
      public void ExportWritesTheVisibleRowsToTheFileChosenInTheSaveDialog()
      {
         // A unique file name keeps parallel or repeated runs from sharing a file.
         string file = Path.Combine(Path.GetTempPath(), "grid_" + Guid.NewGuid().ToString("N") + ".csv");
         AdvancedGridColumn name = new AdvancedGridTextColumn { FieldName = "name", Caption = "Name", Visible = true };
         AdvancedGridColumn amount = new AdvancedGridNumberColumn { FieldName = "amount", Caption = "Amount", Visible = true };
         AdvancedGrid grid = OnGui(() => Grid(name, amount));
         // Visible indexes fix the column order of the export to Name, Amount.
         OnGui(() => { name.VisibleIndex = 0; amount.VisibleIndex = 1; });
         ToolStripItem csv = OnGui(() => grid.Controls.Cast<Control>().SelectMany(Descendants).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripSplitButton>())
                                             .Single(b => b.Text == "Exportovať").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Exportovať ako Text (CSV)"));
         Exception error = null;
         // BeginInvoke is used instead of OnGui because the click shows a modal save dialog that
         // holds the GUI thread until SaveAs answers it from this thread. An exception from the
         // click is caught on the GUI thread and kept in error for the assertion.
         IAsyncResult click = TestMainWindow.Start().BeginInvoke((MethodInvoker)delegate { try { csv.PerformClick(); } catch (Exception ex) { error = ex; } });
         SaveAs(file);
         // EndInvoke waits until the click has returned, that is, until the file has been written.
         TestMainWindow.Start().EndInvoke(click);
         Assert.Null(error);
         try
         {
            // Expected CSV: the captions as header, ";" as separator, the null name as an empty
            // field, and the rows in data order.
            Assert.Equal(new[] { "Name;Amount", "b;10", ";5", "a;7" }, File.ReadAllLines(file));
         }
         finally
         {
            File.Delete(file);
         }
      }

      /// <summary>Answers the save dialog that the program shows (Mono's file dialog) with the file.</summary>
      internal static void SaveAs(string file)
      {
         Form dialog = null;
         // Polls for up to 10000 ms for a visible form whose type is named "DialogForm"; SpinUntil
         // returns false on timeout and the assertion fails.
         Assert.True(SpinWait.SpinUntil(() => (dialog = OnGui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible))) != null, 10000));
         OnGui(() =>
         {
            const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
            // The dialog form's private "owner" field holds the FileDialog, whose private file
            // name box and save button are then set and clicked.
            object fileDialog = dialog.GetType().GetField("owner", field).GetValue(dialog);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", field).GetValue(fileDialog)).Text = file;
            ((Button)typeof(FileDialog).GetField("openSaveButton", field).GetValue(fileDialog)).PerformClick();
         });
      }
   }

   [Collection("main window")]
   public class ControlWithLabelTests
   {
      [Fact]
      public void LabelStandsBesideItsControl()
      {
         OnGui(() =>
         {
            var box = new nsMetaComponents.MetaTextBoxWithLabel { Size = new System.Drawing.Size(333, 22) };
            // The labelled box is a table of two columns and one row, with the text box in column
            // 1 of row 0.
            Assert.Equal(new[] { 2, 1 }, new[] { box.ColumnCount, box.RowCount });
            Assert.Equal(box.TextBox, box.GetControlFromPosition(1, 0));
         });
      }
   }

   [Collection("main window")]
   public class MetaComponentValueTests
   {
      [Fact]
      public void NumberBoxWithSymbolRefusesTextThatIsNoNumber()
      {
         OnGui(() =>
         {
            var box = new nsMetaComponents.MetaNumberBoxWithSymbolWithLabel("€");
            // A lone minus sign is accepted and reads as 0.
            box.TextBox.Text = "-";
            Assert.Equal(0d, box.Value);
            box.TextBox.Text = "MetaNumberBoxWithSymbolWithLabel1"; // the creator's designer names a new box
            Assert.Equal(0d, box.Value);
            box.TextBox.Text = "12";
            Assert.Equal(12d, box.Value);
            // ThrowsAny accepts any exception type; the text must carry the program's message, and
            // Value keeps the last number, 12.
            Assert.Contains("Hodnota nie je číslo", Assert.ThrowsAny<Exception>(() => box.TextBox.Text = "12-").Message);
            Assert.Equal(12d, box.Value);
         });
      }

      [Fact]
      public void CheckBoxTakesItsDefaultWhileLoadedOnly()
      {
         OnGui(() =>
         {
            var box = new nsMetaComponents.MetaCheckBox { DataDefault = "True" };
            // Before State is set, the default is not kept and the box stays unchecked.
            Assert.Null(box.DataDefault);
            Assert.False(box.Checked);
            box.State = MetaComponentState.Exploiter;
            // The upper-case "TRUE" still checks the box once State is Exploiter.
            box.DataDefault = "TRUE";
            Assert.True(box.Checked);
         });
      }
   }

   [Collection("main window")]
   public class MdiTests
   {
      /// <summary>
      /// The full class name of the form in mainGUI.dll; it is also the child's Name, followed by
      /// "_" and the suffix when one is given.
      /// </summary>
      private const string ChangePassword = "nsMainGUI.FormChangePassword";

      /// <summary>
      /// Returns null when no child has the name and throws when more than one has.
      /// </summary>
      private static Form Child(string name) { return OnGui(() => TestMainWindow.Start().MdiChildren.SingleOrDefault(f => f.Name == name)); }

      /// <summary>Presses the window's Cancel button, the last button of its tool strip.</summary>
      private static void Cancel(Form form)
      {
         OnGui(() => AdvancedGridTests.Descendants(form).OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Last().PerformClick());
      }

      [Fact]
      public void FormOpenedByClassNameIsAnMdiChildAndClosesWithItsEvents()
      {
         TestMainWindow.Start();
         List<string> events = new List<string>();
         EventHandler created = (s, e) => events.Add("created " + ((Form)s).Name);
         FormClosedEventHandler closed = (s, e) => events.Add("closed " + ((Form)s).Name);
         EventHandler disposed = (s, e) => events.Add("disposed " + ((Form)s).Name);
         // The MDI events are static, so the handlers are removed in finally to keep them out of
         // later tests.
         MDI.FormCreated += created; MDI.FormClosed += closed; MDI.FormDisposed += disposed;
         try
         {
            MDI.ShowForm("mainGUI.dll", ChangePassword);
            // The second ShowForm must not open another window: one child and one "created" event
            // are expected.
            MDI.ShowForm("mainGUI.dll", ChangePassword);
            Form form = Child(ChangePassword);
            Assert.Equal(ChangePassword, form.GetType().FullName);
            Assert.True(OnGui(() => form.Visible));
            Assert.Equal(new[] { "created " + ChangePassword }, events);

            Cancel(form);
            Assert.Null(Child(ChangePassword));
            // Distinct and OrderBy leave out how often and in what order the closing events
            // arrive; only that each kind occurred is checked.
            Assert.Equal(new[] { "closed", "created", "disposed" }.Select(e => e + " " + ChangePassword), events.Distinct().OrderBy(e => e));
         }
         finally
         {
            MDI.FormCreated -= created; MDI.FormClosed -= closed; MDI.FormDisposed -= disposed;
         }
      }

      [Fact]
      public void ModalFormLocksItsParentAndGivesBackItsControlsStatesWhenItCloses()
      {
         TestMainWindow.Start();
         MDI.ShowForm("mainGUI.dll", ChangePassword, "parent");
         Form parent = Child(ChangePassword + "_parent");
         TextBox[] fields = OnGui(() => AdvancedGridTests.Descendants(parent).OfType<TextBox>().ToArray());
         // The second field is disabled before the modal opens, so its state after the modal
         // closes shows whether states are restored rather than all enabled.
         OnGui(() => fields[1].Enabled = false);

         MDI.ShowForm("mainGUI.dll", ChangePassword, "modal", parent);
         Assert.True(MDI.IsParentFormLocked(ChangePassword + "_parent"));
         Assert.False(OnGui(() => fields[0].Enabled));

         Cancel(Child(ChangePassword + "_modal"));
         Assert.False(MDI.IsParentFormLocked(ChangePassword + "_parent"));
         Assert.True(OnGui(() => fields[0].Enabled));
         // Closing the modal re-enables the first field but keeps the second one disabled, as it
         // was before.
         Assert.False(OnGui(() => fields[1].Enabled));
         Cancel(parent);
         Assert.Null(Child(ChangePassword + "_parent"));
      }
   }
}
