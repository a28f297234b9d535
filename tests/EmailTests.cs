/*
 * Starts IMAP and SMTP servers as child processes, each in a temp folder of its own, and checks
 * two mail paths of the program against them. The IMAP case appends a mail with an attachment to a
 * fresh user's inbox. It runs EmailTracker.Track first with a wrong password and then with the
 * right one. It then reads back the stored rows and checks which folder the mail ended in. The
 * error-report case runs in a program of its own, opens the main window, sends an exception report
 * through the SMTP server on port 2525, and inspects the two mails that arrive.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using nsAppObjects;
using nsDB;
using nsEmailServices;
using nsExceptions;
using nsMainGUI;
using Npgsql;
using Xunit;

namespace MetaApp.Tests
{
   /// <summary>
   /// Local mail servers from Debian's packages, each in a process of its own with its data in a folder of its own:
   /// dovecot-imapd (IMAP on 127.0.0.1:10143, any user with the password "secret", a new mailbox per user) and
   /// python3-aiosmtpd (SMTP, the mails it receives kept in a Maildir).
   /// </summary>
   public sealed class MailServer : IDisposable
   {
      /// <summary>
      /// Written into dovecot.conf and also used by the tests' ImapClient, so the server and its
      /// clients always agree on the port.
      /// </summary>
      public const int ImapPort = 10143;
      /// <summary>
      /// One folder per server instance holds its config, run state, log and mail; Dispose deletes
      /// it with all its contents.
      /// </summary>
      private readonly string _folder = Path.Combine(Path.GetTempPath(), "mailserver_" + Guid.NewGuid().ToString("N"));
      private readonly Process _process;

      /// <summary>
      /// The folder exists before the arguments callback runs, because the IMAP callback writes its
      /// config there. It is also the working directory, so the SMTP server's relative Maildir
      /// "mail" lands inside it.
      /// </summary>
      private MailServer(string program, Func<string, string> arguments, int port)
      {
         Directory.CreateDirectory(_folder);
         _process = Process.Start(new ProcessStartInfo(program, arguments(_folder)) { UseShellExecute = false, WorkingDirectory = _folder });
         // Tries up to 100 times, 100 ms apart, about 10 s in all. The Sleep sits in the loop's
         // step, so it runs only after a failed try. A connect counts only while the started
         // process is alive, so another program on the port does not pass.
         for (int i = 0; i < 100; i++, Thread.Sleep(100))
            try { using (new TcpClient("127.0.0.1", port)) if (!_process.HasExited) return; } catch (SocketException) { }
         throw new Exception(program + " does not answer on port " + port);
      }

      /// <summary>
      /// Runs dovecot on the fixed IMAP port; the callback prepares the folder and returns the
      /// command line.
      /// </summary>
      public static MailServer Imap() => new MailServer("dovecot", folder =>
      {
         // the mailboxes are written as the user nobody
         Process.Start("chmod", "777 " + folder).WaitForExit();
         // Every runtime, state and log path points into the folder, so servers started by
         // separate tests share no files. %u is the login name, so each new user name gets an
         // empty Maildir. The final empty string ends the file with a newline.
         File.WriteAllText(Path.Combine(folder, "dovecot.conf"), string.Join("\n",
            "protocols = imap", "listen = 127.0.0.1", "ssl = no", "disable_plaintext_auth = no",
            "base_dir = " + folder + "/run", "state_dir = " + folder + "/state", "log_path = " + folder + "/dovecot.log",
            "mail_location = maildir:" + folder + "/mail/%u",
            "passdb {\n driver = static\n args = password=secret\n}",
            "userdb {\n driver = static\n args = uid=nobody gid=nogroup home=" + folder + "/mail/%u\n}",
            "service imap-login {\n inet_listener imap {\n port = " + ImapPort + "\n }\n}", ""));
         // -F keeps dovecot in the foreground, so the started process is the server that Dispose
         // kills.
         return "-F -c " + folder + "/dovecot.conf";
      }, ImapPort);

      /// <summary>
      /// aiosmtpd's Mailbox handler with the argument "mail" stores each received message as a file
      /// under mail/new, which is where Received looks.
      /// </summary>
      public static MailServer Smtp(int port) =>
         new MailServer("/usr/bin/python3", folder => "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox mail", port);

      /// <summary>The mails the SMTP server has received, once there are as many as asked for.</summary>
      public MimeMessage[] Received(int count)
      {
         string inbox = Path.Combine(_folder, "mail", "new");
         // Waits up to 30 s. After a timeout it still returns whatever files are there, so the
         // caller's asserts report the shortfall. If the folder never appeared, GetFiles throws.
         SpinWait.SpinUntil(() => Directory.Exists(inbox) && Directory.GetFiles(inbox).Length >= count, 30000);
         return Directory.GetFiles(inbox).Select(file => MimeMessage.Load(file)).ToArray();
      }

      public void Dispose()
      {
         // Kills the server only if it still runs, then waits for its exit before deleting the
         // folder.
         if (!_process.HasExited) _process.Kill();
         _process.WaitForExit();
         Directory.Delete(_folder, true);
      }
   }

   [Collection("database")]
   public class EmailTrackerTests
   {
      /// <summary>
      /// Opens the folder read-only only to read its message count, so nothing in the mailbox
      /// changes.
      /// </summary>
      private static int Count(IMailFolder folder)
      {
         folder.Open(FolderAccess.ReadOnly);
         return folder.Count;
      }

      /// <summary>
      /// Plain-text login on the local port; the static passdb accepts any user name with "secret".
      /// </summary>
      private static ImapClient Mailbox(string user)
      {
         ImapClient client = new ImapClient();
         client.Connect("127.0.0.1", MailServer.ImapPort, false);
         client.Authenticate(user, "secret");
         return client;
      }

      [Fact]
      public void InboxMailIsStoredWithItsAttachmentAndMovedToProcessed()
      {
         // A random user name gives this run an empty mailbox of its own and a unique subject for
         // the database query.
         string user = "office" + Guid.NewGuid().ToString("N");
         using (MailServer.Imap())
         using (ImapClient client = Mailbox(user))
         {
            // The tracker moves a handled mail into PROCESSED, so the folder is created before the
            // run.
            client.GetFolder(client.PersonalNamespaces[0]).Create("PROCESSED", true);
            BodyBuilder body = new BodyBuilder { TextBody = "Posielam objednávku." };
            body.Attachments.Add("objednavka.pdf", new byte[] { 37, 80, 68, 70, 0, 1, 2 });
            MimeMessage message = new MimeMessage(new[] { new MailboxAddress("Jana", "jana@example.com") }, new[] { new MailboxAddress("", "office@example.com") },
                                                  "Objednávka " + user, body.ToMessageBody());
            client.Inbox.Append(message);

            // The tracker stores into the demo database, so the session, user and application data
            // are loaded first.
            TestDatabase.ConnectAsDemo();
            Assert.Equal(string.Empty, Access.GetAppUserAndCheckPassword("Demo", "demo@example.com", "demo"));
            AppData.LoadAppSettings();
            AppData.Load();
            // A wrong password must throw an authentication error and leave the one mail in the
            // inbox untouched.
            Assert.ThrowsAny<MailKit.Security.AuthenticationException>(() => EmailTracker.Track("127.0.0.1", MailServer.ImapPort, user, "wrong", false));
            Assert.Equal(1, Count(client.Inbox));

            EmailTracker.Track("127.0.0.1", MailServer.ImapPort, user, "secret", false);

            NpgsqlParameter subject = new NpgsqlParameter("subject", "Objednávka " + user);
            // The subject carries the random user name, so the join returns only this run's mail
            // together with its attachment file.
            var stored = DB.GetDataTableFromSql(@"select e.odosielatel_email, e.text_v_tele_emailu, f.filename, f.content from data_email e
               join dale d on d.fk72 = e.id join data_priloha p on p.id = d.fk49 join meta_file f on f.fileid = p.priloha where e.predmet = @subject", subject);
            // The first three columns are trimmed and compared as strings; the content is compared
            // byte for byte on the next line.
            Assert.Equal(new object[] { "jana@example.com", "Posielam objednávku.", "objednavka.pdf" }, stored.Rows.Cast<System.Data.DataRow>().Single().ItemArray.Take(3).Select(v => v.ToString().Trim()));
            Assert.Equal(new byte[] { 37, 80, 68, 70, 0, 1, 2 }, (byte[])stored.Rows[0]["content"]);
            // After the run the inbox is empty and PROCESSED holds the mail, so it was moved and
            // not copied or deleted.
            Assert.Equal(0, Count(client.Inbox));
            Assert.Equal(1, Count(client.GetFolder("PROCESSED")));
         }
      }
   }

   [Collection("database")]
   public class ErrorReportTests
   {
      [Fact]
      public void ErrorReportMailsCarryAPngOfTheMainWindow() => AppProcess.Run(nameof(ReportWithScreenshot));

      /// <summary>A logged-in user's error is mailed twice (to the SMTP server of App.config); the second mail holds the main window's picture.</summary>
      private static void ReportWithScreenshot()
      {
         TestDatabase.ConnectAsDemo();
         Assert.Equal(string.Empty, Access.GetAppUserAndCheckPassword("Demo", "demo@example.com", "demo"));
         AppData.LoadAppSettings();
         FormMain.Version = "01.00.000.00";
         Form main = TestMainWindow.Start();
         // Reads the MDI client area's colour after a repaint; the centre pixel of the screenshot
         // must match it.
         Color background = TestMainWindow.OnGui(() => { main.Refresh(); return main.Controls.OfType<MdiClient>().Single().BackColor; });
         Thread.Sleep(500);

         using (MailServer smtp = MailServer.Smtp(2525))
         {
            // One call must produce two mails. Only the one addressed to error@ carries an
            // attachment.
            Exceptions.SendExceptionEmail("relation \"demo.demo_item\" does not exist");
            MimeMessage[] mails = smtp.Received(2);
            // The addresses are sorted so the order of arrival does not matter.
            Assert.Equal(new[] { "error@errors.example", "exception@errors.example" }, mails.Select(m => m.To.Mailboxes.Single().Address).OrderBy(a => a));
            Assert.Empty(mails.Single(m => m.To.ToString().Contains("exception@")).Attachments);
            MimePart png = mails.Single(m => m.To.ToString().Contains("error@")).Attachments.OfType<MimePart>().Single();
            Assert.Equal("image/png", png.ContentType.MimeType);
            using (MemoryStream stream = new MemoryStream())
            {
               png.Content.DecodeTo(stream);
               using (Bitmap picture = new Bitmap(stream))
               {
                  Assert.Equal(TestMainWindow.OnGui(() => main.Size), picture.Size);
                  // The centre of the picture is taken to show the MDI client area, so it must
                  // have the colour read earlier.
                  Assert.Equal(background.ToArgb(), picture.GetPixel(picture.Width / 2, picture.Height / 2).ToArgb());
               }
            }
         }
      }
   }
}
