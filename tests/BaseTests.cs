using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI.Threads;
using nsCommon.Threads;
using Xunit;

namespace MetaApp.Tests
{
   public class AccessRulesTests
   {
      /// <summary>
      /// The key is written as 24 comma-separated numbers. IsEncryptionKeyValid refuses any other
      /// count, as the next test shows.
      /// </summary>
      private const string Key = "1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24";

      [Fact]
      public void StoredPasswordIsEncryptedAndReadBackWithItsKey()
      {
         string encrypted = Access.EncryptPassword("tajne heslo", Key);
         // This only checks that the plain text does not show through. The round trip needs the
         // same key.
         Assert.DoesNotContain("tajne", encrypted);
         Assert.Equal("tajne heslo", Access.DecryptPassword(encrypted, Key));
      }

      [Fact]
      public void KeyOfOtherThan24BytesIsRefused()
      {
         Assert.False(Access.IsEncryptionKeyValid("1, 2, 3"));
         // A short key makes decryption throw a plain Exception rather than return a value.
         // Assert.Throws matches that exact type.
         Assert.Throws<Exception>(() => Access.DecryptPassword("1, 2", "1, 2, 3"));
      }

      [Fact]
      public void UserPasswordHashIsOneWayLettersAndDigitsOfTheAskedLength()
      {
         string hash = Access.EncryptPassword("demo");
         // This one-argument overload is one-way and its length is fixed at 64. The same input
         // always gives the same result.
         Assert.Equal(64, hash.Length);
         Assert.Equal(hash, Access.EncryptPassword("demo"));
         Assert.NotEqual(hash, Access.EncryptPassword("demo2"));
         Assert.True(char.IsLetter(hash[0]));
         Assert.All(hash, c => Assert.True(char.IsLetterOrDigit(c)));
      }
   }

   public class ThreadTests
   {
      [Fact]
      public void ThreadGroupCountsItsRunningThreadsOnly()
      {
         using (ManualResetEventSlim release = new ManualResetEventSlim())
         {
            MultiThreading.ExecuteMethodInNewThread(delegate { release.Wait(); }, "TEST_GROUP_A");
            MultiThreading.ExecuteMethodInNewThread(delegate { release.Wait(); }, "TEST_GROUP_A");
            // The count can lag behind the start calls, so the test waits up to 5 s before
            // asserting exactly 2.
            SpinWait.SpinUntil(() => MultiThreading.BackgroundThreadsCount("TEST_GROUP_A") == 2, 5000);
            Assert.Equal(2, MultiThreading.BackgroundThreadsCount("TEST_GROUP_A"));
            Assert.Equal(0, MultiThreading.BackgroundThreadsCount("TEST_GROUP_B"));
            release.Set();
            // Finished threads must leave the group's count, so it has to drain back to 0 once
            // released.
            Assert.True(SpinWait.SpinUntil(() => MultiThreading.BackgroundThreadsCount("TEST_GROUP_A") == 0, 5000));
         }
      }

      [Fact]
      public void ProgressBarRunsTheWorkOffTheGuiThreadWhileTheWindowWaits()
      {
         Form main = TestMainWindow.Start();
         int guiThread = (int)main.Invoke(new Func<int>(() => Thread.CurrentThread.ManagedThreadId));
         int workThread = 0;
         bool dialogWasShown = false;
         MDIx.ShowProgressBar(delegate
         {
            Thread.Sleep(200);
            workThread = Thread.CurrentThread.ManagedThreadId;
            // OpenForms is read through Invoke on the GUI thread. The check runs while the work is
            // still going, 200 ms in, so the dialog has had time to appear.
            dialogWasShown = (bool)main.Invoke(new Func<bool>(() => Application.OpenForms.OfType<nsComponents.MDI.FormInfiniteProgressBarPicture>().Any(f => f.Visible)));
         });
         Assert.NotEqual(0, workThread);
         Assert.NotEqual(guiThread, workThread);
         Assert.True(dialogWasShown);
      }

      [Fact]
      public void ProgressBarClosesWhenItsWorkEndsUnderALaterProgressBar()
      {
         TestMainWindow.Start();
         using (ManualResetEventSlim firstRuns = new ManualResetEventSlim(), secondRuns = new ManualResetEventSlim())
         {
            // The first progress bar runs on its own thread and blocks until the second one's work
            // starts. Its work therefore ends while a later progress bar is still open.
            Thread first = new Thread(() => MDIx.ShowProgressBar(delegate { firstRuns.Set(); secondRuns.Wait(5000); })) { IsBackground = true };
            first.Start();
            firstRuns.Wait(5000);
            MDIx.ShowProgressBar(delegate { secondRuns.Set(); Thread.Sleep(300); });
            // If the first call never returns, Join gives up after 5 s and the test fails instead
            // of hanging.
            Assert.True(first.Join(5000));
         }
      }
   }
}
