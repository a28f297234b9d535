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
      private static MetaAdvancedGridWithLabel Grid(FormMeta form, int elementId) =>
         OnGui(() => form.AllControlsOfType<MetaAdvancedGridWithLabel>().Single(g => ((MetaElement)g.Tag).ElementId == elementId));

      /// <summary>Starts the window's handler of a grid or combo button, as its click does, with the row of the key selected.</summary>
      private static void Click(FormMeta form, string handler, Control guiElement, object key = null)
      {
         if (key != null) OnGui(() => ((AdvancedGridWithLabel)guiElement).SelectedKeyValue = key);
         MethodInfo method = typeof(FormBasicMeta).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
         Press(form, method, guiElement, null);
      }

      /// <summary>Runs the method on the main window's thread without waiting for it, as a click runs.</summary>
      private static void Press(object target, MethodInfo method, params object[] args) =>
         Start().BeginInvoke((MethodInvoker)(() => method.Invoke(target, args)));

      private static string BoxText(Form f) => f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) as string;

      /// <summary>Waits for the window of the type the job opens and gives it; an error box the job shows instead fails the test.</summary>
      private static T Opened<T>(Func<T, bool> which = null) where T : Form
      {
         T form = null;
         WaitFor(() => (form = OnGui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => !f.IsDisposed && (which == null || which(f))))) != null);
         return form;
      }

      /// <summary>Waits until the condition holds; a message box of the program fails the test with its text.</summary>
      private static void WaitFor(Func<bool> done)
      {
         for (int i = 0; i < 300; i++, Thread.Sleep(100))
         {
            if (done()) return;
            string box = OnGui(() => Application.OpenForms.Cast<Form>().Select(BoxText).FirstOrDefault(t => t != null));
            if (box != null) Assert.Fail(box);
         }
         Assert.Fail("timed out");
      }

      /// <summary>Answers the message box the job shows with the button of the result, and gives its text.</summary>
      private static string Answer(DialogResult result)
      {
         Form box = null;
         for (int i = 0; i < 300 && box == null; i++, Thread.Sleep(100)) box = OnGui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => BoxText(f) != null));
         Press(box.Controls.OfType<Button>().Single(b => b.DialogResult == result), typeof(Button).GetMethod("PerformClick"));
         return BoxText(box);
      }

      /// <summary>Ticks the named groups in the group choice and confirms it.</summary>
      private static void ChooseGroups(params string[] names)
      {
         FormSelectGroupKeys choice = Opened<FormSelectGroupKeys>();
         OnGui(() =>
         {
            AdvancedCheckedListBox list = (AdvancedCheckedListBox)typeof(FormSelectGroupKeys).GetField("_advancedCheckedListBoxGroups", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(choice);
            for (int i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, names.Contains(list.Items[i].ToString()));
         });
         Press(choice, typeof(FormSelectGroupKeys).GetMethod("_toolStripButtonSave_Click", BindingFlags.NonPublic | BindingFlags.Instance), null, null);
      }

      private static object Sql(string sql, int id) => DB.GetFirstValueFromSql(sql, new NpgsqlParameter("id", id));

      [Fact]
      public void AddExistingLinksTheChosenItemsInTheChosenGroupAndQueuesTheNotification() => AppProcess.Run(nameof(AddExisting));

      private static void AddExisting() => WithItem(id =>
      {
         FormMeta category = OpenWindow(9, 3);
         Click(category, "GridToolStripButtonAddExistingClick", Grid(category, 2000));
         FormAddExistingRecord selection = Opened<FormAddExistingRecord>();
         OnGui(() => ((AdvancedGridWithLabel)typeof(FormAddExistingRecord).GetField("_grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selection)).SelectedKeyValue = id);
         Press(selection, typeof(FormAddExistingRecord).GetMethod("_toolStripButtonSave_Click", BindingFlags.NonPublic | BindingFlags.Instance), null, null);
         ChooseGroups("Main category");
         WaitFor(() => Sql("select count(*) from dale where fk1 = @id and fk2 = 3 and validto is null", id).ToString() == "1");
         WaitFor(() => Sql("select count(*) from app_notification where refrecordid = @id and notificationsubject = 'Item in Books'", id).ToString() == "1");
      });
   }
}
