/*
 * Runs each case as a separate program through AppProcess.Run, named by its method, and drives a
 * meta window by handing messages straight to Mono's internal XplatUI dispatch, reached by
 * reflection. Send sets or clears Ctrl in the X11 keyboard's key-state table around each message,
 * so the window reads the modifier as pressed or not. Every step that touches controls runs on the
 * main window's thread through OnGui. Each case ends by checking that the window was disposed,
 * that the row was saved or that the grid's find panel is shown.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using nsComponents;
using nsDB;
using nsMetaApp;
using nsMetaComponents;
using nsMetaObjects;
using Npgsql;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>Keys in a meta window's fields and grid, and the buttons of its title bar, each case in a program of its own (AppProcess).</summary>
   [Collection("database")]
   public class WindowKeysTests
   {
      /// <summary>Hands a message to the control's window as Mono hands it the X display's events (XplatUI), with Ctrl held or not.</summary>
      private static void Send(Control control, int msg, int wParam, int lParam = 0, bool ctrl = false)
      {
         Assembly forms = typeof(Control).Assembly;
         object keyboard = forms.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
         byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
         // The high bit marks a key as down; the finally below resets it so Ctrl is not left held
         // for later messages.
         keys[(int)Keys.ControlKey] = (byte)(ctrl ? 0x80 : 0);
         try
         {
            // SendMessage takes the Message by reference, hence the by-ref parameter type in the
            // method lookup.
            forms.GetType("System.Windows.Forms.XplatUI").GetMethod("SendMessage", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(Message).MakeByRefType() }, null)
               .Invoke(null, new object[] { Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)lParam) });
         }
         finally { keys[(int)Keys.ControlKey] = 0; }
      }

      private const int WM_KEYDOWN = 0x100;

      /// <summary>
      /// Depth-first: the control itself is tested before its children, and null comes back when
      /// nothing in the tree matches.
      /// </summary>
      private static Control Find(Control control, Func<Control, bool> match) => match(control) ? control : control.Controls.Cast<Control>().Select(c => Find(c, match)).FirstOrDefault(c => c != null);

      [Fact]
      public void CtrlEnterInAFieldSavesAndClosesTheWindow() => AppProcess.Run(nameof(SaveFromField));

      private static void SaveFromField() => FormMetaTests.WithItem(id =>
      {
         FormMeta form = FormMetaTests.OpenWindow(3, id);
         // Picks the field of meta element 4; its new text is later read back from the item's name
         // column.
         MetaTextBoxWithLabel name = OnGui(() => form.AllControlsOfType<MetaTextBoxWithLabel>().Single(c => ((MetaElement)c.Tag).ElementId == 4));
         OnGui(() => name.Text = "Keyed pear");
         FormMetaTests.InTime(() => OnGui(() => Send(name.Control, WM_KEYDOWN, (int)Keys.Return, ctrl: true)));
         Assert.True(OnGui(() => form.IsDisposed));
         // The text must have reached the database, not only left the window closed.
         Assert.Equal("Keyed pear", DB.GetFirstValueFromSql("select name from demo_item where id = @id", new NpgsqlParameter("id", id)));
      });

      [Fact]
      public void CtrlFOnTheGridsRowsShowsItsFindPanel() => AppProcess.Run(nameof(FindInGrid));

      private static void FindInGrid()
      {
         TestDatabase.ConnectAsDemo();
         FormMeta form = FormMetaTests.OpenWindow(1, 1);
         AdvancedGrid grid = OnGui(() => form.AllControlsOfType<MetaAdvancedGridWithLabel>().Single().AdvancedGrid);
         // Focus must be inside the grid first; otherwise Find gives null and the send below
         // fails.
         OnGui(() => grid.FocusGrid(true));
         OnGui(() => Send(Find(grid, c => c.Focused), WM_KEYDOWN, (int)Keys.F, ctrl: true));
         Assert.True(OnGui(() => ((ColumnView)((GridControl)Find(grid, c => c is GridControl)).MainView).IsFindPanelVisible));
      }

      [Fact]
      public void TitleBarsCloseButtonClosesTheWindow() => AppProcess.Run(nameof(CloseFromTitleBar));

      private static void CloseFromTitleBar()
      {
         TestDatabase.ConnectAsDemo();
         FormMeta form = FormMetaTests.OpenWindow(1, 1);
         // the middle of the close button, as the title bar is drawn at the top right of the window
         Point button = OnGui(() => form.Parent.PointToScreen(new Point(form.Right - 14, form.Top + 13)));
         FormMetaTests.InTime(() => OnGui(() =>
         {
            // The screen point is packed with Y in the high 16 bits: X 500 and Y 30 give 30 << 16
            // | 500 = 1966580.
            Send(form, 0xA1, 0, button.Y << 16 | button.X); // WM_NCLBUTTONDOWN
            Send(form, 0xA2, 0, button.Y << 16 | button.X); // WM_NCLBUTTONUP
         }));
         Assert.True(OnGui(() => form.IsDisposed));
      }
   }
}
