using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using nsCommon.MDI.Threads;
using nsInterfaces;
using Xunit;

namespace MetaApp.Tests
{
   /// <summary>
   /// The main window the program's GUI helpers need (MDIx.MdiParent): one per test run, with its own
   /// message loop on an STA thread.
   /// </summary>
   public static class TestMainWindow
   {
      private class MainForm : Form, IMainForm
      {
         public void ShowProgressBar() { }
         public void CloseProgressBar() { }
      }

      private static Form _form;

      public static Form Start()
      {
         lock (typeof(TestMainWindow))
         {
            if (_form != null) return _form;
            ManualResetEventSlim ready = new ManualResetEventSlim();
            Thread thread = new Thread(() =>
            {
               _form = new MainForm { ShowInTaskbar = false, IsMdiContainer = true };
               _form.Load += delegate { MDIx.MdiParent = _form; ready.Set(); };
               Application.Run(_form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            return _form;
         }
      }

      /// <summary>Runs the action on the main window's thread, where the program creates its controls; what it throws is thrown here.</summary>
      public static void OnGui(Action action)
      {
         Exception error = null;
         Start().Invoke((MethodInvoker)delegate { try { action(); } catch (Exception ex) { error = ex; } });
         if (error != null) throw error;
      }

      /// <summary>The text of a program's message box (Mono's MessageBoxForm); null for any other window.</summary>
      public static string BoxText(Form form) =>
         form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(form) as string;

      /// <summary>Waits for the program's message box that holds the text asked for.</summary>
      public static Form Box(string containing = "")
      {
         Form box = null;
         Assert.True(SpinWait.SpinUntil(() => (box = OnGui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => BoxText(f)?.Contains(containing) == true))) != null, 30000), "no message box");
         return box;
      }

      /// <summary>Presses a button of the program's message box that holds the text asked for, without waiting for what it starts, and gives the box's text.</summary>
      public static string Answer(DialogResult button, string containing = "")
      {
         Form box = Box(containing);
         string text = OnGui(() => BoxText(box));
         Start().BeginInvoke((MethodInvoker)(() => box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == button.ToString()).PerformClick()));
         return text;
      }

      /// <summary>Gives the function's value, computed on the main window's thread.</summary>
      public static T OnGui<T>(Func<T> func)
      {
         return (T)Start().Invoke(func);
      }
   }

   /// <summary>
   /// Tests that open and close the program's windows run alone: under Mono a window is not closed while
   /// another test's modal window (a progress window) is shown.
   /// </summary>
   [CollectionDefinition("main window", DisableParallelization = true)]
   public class MainWindowCollection { }
}
