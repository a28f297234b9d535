/*
 * Walks the login paths against a live database. It reads the system login from
 * Resources/LoginSettings.xml and uses it to find the user's databases. It then switches to the
 * application database and checks the application user and password. It also covers the WebApp
 * sign-in and the "-run" command-line login, each with its refusal of a wrong password. Every test
 * leaves the shared static DB and Access state behind, so each one opens its own connection first.
 */
using System;
using System.IO;
using System.Linq;
using nsAppObjects;
using nsCommon;
using nsDB;
using nsMainGUI;
using Xunit;

namespace MetaApp.Tests
{
   /// <summary>
   /// The login path of the connect dialog, step by step through the program's own code: the system login
   /// of Resources/LoginSettings.xml, the user's databases from the central schema, the application login
   /// and the application user.
   /// </summary>
   [Collection("database")]
   public class LoginTests
   {
      private static SystemLogin ConnectSystemLogin()
      {
         // Four levels up from the test output directory reaches the project's Resources folder.
         // Single() fails unless the file holds exactly one system login.
         string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Resources", "LoginSettings.xml");
         SystemLogin systemLogin = Common.ReadFromXmlFile<XmlSystemLogins>(file).SystemLogins.Single();
         // An earlier test in the same collection may have left a connection open; it is closed so
         // CreateConnection starts fresh.
         if (DB.IsConnected) DB.CloseConnection();
         DB.MessageBoxAllowed = false;
         // The stored password is encrypted and is decrypted with the key kept beside it before
         // connecting.
         DB.CreateConnection(systemLogin.Server, systemLogin.Port, systemLogin.Database, systemLogin.UserName, Access.DecryptPassword(systemLogin.Password, systemLogin.Key), true);
         return systemLogin;
      }

      [Fact]
      public void DemoUserLogsInToTheDemoApplication()
      {
         ConnectSystemLogin();
         // Only the system connection can list the user's databases, and the demo user must have
         // exactly one.
         SystemLogin demo = Access.GetDBLogins("demo@example.com", "demo").Single();
         Access.UpdateDBLogins(demo, "demo@example.com", "demo");

         DB.CloseConnection();
         // Switches from the system connection to the application database, using the found
         // login's own credentials.
         DB.CreateConnection(demo.Server, demo.Port, demo.Database, demo.UserName, Access.DecryptPassword(demo.Password, demo.Key));
         // Success is an empty string; a failure returns a message, which for a wrong password
         // contains "heslo".
         Assert.Equal(string.Empty, Access.GetAppUserAndCheckPassword(demo.LoginName, "demo@example.com", "demo"));
         Assert.Equal(1, Access.CurrentUserId);
      }

      [Fact]
      public void WrongPasswordFindsNoDatabaseAndNoUser()
      {
         ConnectSystemLogin();
         Assert.Empty(Access.GetDBLogins("demo@example.com", "wrong"));

         TestDatabase.ConnectAsDemo();
         Assert.Contains("heslo", Access.GetAppUserAndCheckPassword("Demo", "demo@example.com", "wrong"));
         // A failed password check leaves CurrentUserId at -1 instead of the demo user's 1.
         Assert.Equal(-1, Access.CurrentUserId);
      }

      [Fact]
      public void WebAppSignsInAndLoadsTheMetadataAndRefusesAWrongPassword()
      {
         SystemLogin systemLogin = ConnectSystemLogin();
         DB.CloseConnection(); // WebApp connects itself
         // Assert.Throws<Exception> requires exactly Exception, not a subclass.
         Exception refused = Assert.Throws<Exception>(() => nsWebServices.WebApp.ConnectAndGetMetaData(systemLogin, "demo@example.com", "wrong"));
         Assert.EndsWith("Nesprávne používateľské meno (email) alebo heslo.", refused.Message);
         // A refused sign-in must not leave a connection open.
         Assert.False(DB.IsConnected);

         nsWebServices.WebApp.ConnectAndGetMetaData(systemLogin, "demo@example.com", "demo");
         Assert.Equal("demo", DB.Login);
         Assert.Equal(1, Access.CurrentUserId);
         // Reading element 1 by name proves that the metadata was loaded after sign-in.
         Assert.Equal("Items", nsMetaObjects.MetaData.GetElement(1)["elementname"]);
      }

      /// <summary>
      /// The arguments in order are the switch, the connection name, the database, the login, the
      /// user's email and the password.
      /// </summary>
      private static readonly string[] RunDemo = { "-run", "MetaApp local", "metaapp", "demo", "demo@example.com", "demo" };

      [Fact]
      public void RunSwitchGivesTheLoginAndTheWindowToOpen()
      {
         // ToString joins the parsed fields with ";" and appends -1 and 1 for the window and
         // record arguments that were not given.
         Assert.Equal("MetaApp local;metaapp;demo;demo@example.com;demo;-1;1", CommandLineLogin.ParseFromArguments(RunDemo).ToString());
         // The two trailing numbers are read as window id 3 and record id 2.
         CommandLineLoginInfo window = CommandLineLogin.ParseFromArguments(RunDemo.Concat(new[] { "3", "2" }).ToArray());
         Assert.Equal(3, window.WindowId);
         Assert.Equal(2, window.RecordId);
      }

      [Fact]
      public void RunSwitchWithMissingOrNonNumericArgumentsIsRefused()
      {
         // Take(5) drops the password, so too few arguments are refused with a plain Exception.
         Exception missing = Assert.Throws<Exception>(() => CommandLineLogin.ParseFromArguments(RunDemo.Take(5).ToArray()));
         Assert.StartsWith("Chyba pri parsovaní argumentov pre FastLogin", missing.Message);
         // A non-numeric window id fails in number parsing, and that FormatException is wrapped as
         // the inner exception.
         Exception nonNumeric = Assert.Throws<Exception>(() => CommandLineLogin.ParseFromArguments(RunDemo.Concat(new[] { "x" }).ToArray()));
         Assert.IsType<FormatException>(nonNumeric.InnerException);
      }

      [Fact]
      public void RunSwitchLogsTheDemoUserInAndRefusesAWrongPassword()
      {
         // Connect performs the whole login itself, so the test starts disconnected.
         if (DB.IsConnected) DB.CloseConnection();
         DB.MessageBoxAllowed = false;
         CommandLineLogin.Connect(CommandLineLogin.ParseFromArguments(RunDemo));
         Assert.Equal("demo", DB.Login);
         Assert.Equal("Demo", Access.CurrentAppConnectionName);
         Assert.Equal("demo@example.com", Access.CurrentUserName);

         DB.CloseConnection();
         // Keeps the first five arguments and replaces only the password.
         string[] wrong = RunDemo.Take(5).Concat(new[] { "wrong" }).ToArray();
         Exception refused = Assert.Throws<Exception>(() => CommandLineLogin.Connect(CommandLineLogin.ParseFromArguments(wrong)));
         // The password message arrives wrapped, so it is read from InnerException.
         Assert.Contains("heslo", refused.InnerException.Message);
         Assert.False(DB.IsConnected);
      }
   }
}
