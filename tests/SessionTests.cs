using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using nsAppObjects;
using nsCommon.MDI;
using nsDB;
using nsMainGUI;
using Npgsql;
using Xunit;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>
   /// The logged-in user's session: the password changed in its window, and a broken database connection
   /// recovered by the program's window. Each case runs in a program of its own (AppProcess): the windows
   /// are modal and the recovery breaks the program's connection.
   /// </summary>
   [Collection("database")]
   public class SessionTests
   {
      /// <summary>Waits for the program's message box and gives its text; the box is then closed.</summary>
      internal static string MessageShown()
      {
         Form box = Box();
         string message = OnGui(() => BoxText(box));
         OnGui(() => box.Close());
         return message;
      }

      /// <summary>Fills the window's fields and presses its save button, as the user does.</summary>
      private static string Save(Form form, string originalPassword, string newPassword)
      {
         OnGui(() =>
         {
            form.Controls.Find("_textBoxOriginalPassword", true)[0].Text = originalPassword;
            form.Controls.Find("_textBoxNewPassword", true)[0].Text = newPassword;
            form.Controls.Find("_textBoxCheckPassword", true)[0].Text = newPassword;
         });
         Start().BeginInvoke((MethodInvoker)(() => ((ToolStrip)form.Controls.Find("_toolStripMain", true)[0]).Items["_toolStripButtonSave"].PerformClick()));
         return MessageShown();
      }

      private static string PasswordHash() =>
         (string)DB.GetFirstValueFromSql("select password from app_user where userid = @id", new NpgsqlParameter("id", Access.CurrentUserId));

      [Fact]
      public void ChangePasswordRefusesAWrongOldPasswordWithItsMessageAndStoresTheNewOne() => AppProcess.Run(nameof(ChangePassword));

      private static void ChangePassword()
      {
         TestDatabase.ConnectAsDemo();
         Form main = Start();
         Assert.Equal(string.Empty, Access.GetAppUserAndCheckPassword("Demo", "demo@example.com", "demo"));
         MDI.ShowForm("mainGUI.dll", "nsMainGUI.FormChangePassword");
         Form form = OnGui(() => main.MdiChildren.OfType<FormChangePassword>().Single());
         try
         {
            Assert.EndsWith("\n\nPôvodné heslo nie je platné", Save(form, "wrong", "new password"));
            Assert.Equal(Access.EncryptPassword("demo"), PasswordHash());

            Assert.Equal("Heslo bolo úspešne zmenené", Save(form, "demo", "new password"));
            Assert.Equal(Access.EncryptPassword("new password"), PasswordHash());
            Assert.True(SpinWait.SpinUntil(() => !OnGui(() => main.MdiChildren.OfType<FormChangePassword>().Any()), 10000));
         }
         finally
         {
            Access.SetNewCurrentUserPassword("demo");
         }
      }

      /// <summary>The server refuses the login and ends the program's session: the next query finds the connection broken and the program's window opens.</summary>
      private static Task<object> BreakConnection(NpgsqlConnection central, out FormBrokenConnection window)
      {
         NpgsqlParameter backend = new NpgsqlParameter("pid", DB.GetFirstValueFromSql("select pg_backend_pid()"));
         new NpgsqlCommand("alter role demo nologin", central).ExecuteNonQuery();
         new NpgsqlCommand("select pg_terminate_backend(@pid)", central) { Parameters = { backend } }.ExecuteNonQuery();
         Task<object> query = Task.Run(() => DB.GetFirstValueFromSql("select 42"));
         FormBrokenConnection shown = null;
         Assert.True(SpinWait.SpinUntil(() => (shown = OnGui(() => Application.OpenForms.OfType<FormBrokenConnection>().SingleOrDefault())) != null
                                              && shown.LastConnectionErrorMessage.Contains("demo"), 30000));
         window = shown;
         return query;
      }

      private static NpgsqlConnection Central()
      {
         NpgsqlConnection central = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Database=metaapp;Username=central;Password=central");
         central.Open();
         return central;
      }

      [Fact]
      public void BrokenConnectionWindowRetriesUntilTheServerTakesTheLoginAgain() => AppProcess.Run(nameof(Reconnect));

      private static void Reconnect()
      {
         Start();
         TestDatabase.ConnectAsDemo();
         using (NpgsqlConnection central = Central())
         {
            Task<object> query;
            try
            {
               query = BreakConnection(central, out _);
            }
            finally
            {
               new NpgsqlCommand("alter role demo login", central).ExecuteNonQuery();
            }
            Assert.Equal(42, query.Result);
            Assert.True(DB.IsConnected);
            Assert.False(OnGui(() => Application.OpenForms.OfType<FormBrokenConnection>().Any()));
         }
      }

      /// <summary>Closing the window while the server is down, answered Yes, ends the program (Environment.Exit(-1) on the GUI thread) once its message is closed.</summary>
      [Fact]
      public void ClosingTheBrokenConnectionWindowEndsTheProgram()
      {
         ProcessStartInfo start = new ProcessStartInfo("mono", "--debug MetaApp.Tests.exe " + nameof(EndProgram))
         { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true };
         using (ManualResetEventSlim answered = new ManualResetEventSlim())
         using (Process process = Process.Start(start))
         {
            process.OutputDataReceived += (sender, e) => { if (e.Data == "Yes") answered.Set(); };
            process.BeginOutputReadLine();
            try
            {
               Assert.True(answered.Wait(120000));
               Assert.True(process.WaitForExit(90000)); // Mono's exit may wait 40 s on a window's finalizer
               Assert.Equal(255, process.ExitCode);
            }
            finally
            {
               if (!process.HasExited) process.Kill();
               using (NpgsqlConnection central = Central()) new NpgsqlCommand("alter role demo login", central).ExecuteNonQuery();
            }
         }
      }

      private static void EndProgram()
      {
         Start();
         TestDatabase.ConnectAsDemo();
         FormBrokenConnection window;
         using (NpgsqlConnection central = Central()) BreakConnection(central, out window);
         Start().BeginInvoke((MethodInvoker)(() => window.Close()));
         Answer(DialogResult.Yes, "Chcete ukončiť aplikáciu?");
         Console.WriteLine("Yes");
         Answer(DialogResult.OK, "Aplikácia sa ukončí.");
         Thread.Sleep(Timeout.Infinite);
      }
   }
}
