using System;
using System.IO;
using System.Linq;
using nsAppObjects;
using nsCommon;
using nsDB;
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
         string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Resources", "LoginSettings.xml");
         SystemLogin systemLogin = Common.ReadFromXmlFile<XmlSystemLogins>(file).SystemLogins.Single();
         if (DB.IsConnected) DB.CloseConnection();
         DB.MessageBoxAllowed = false;
         DB.CreateConnection(systemLogin.Server, systemLogin.Port, systemLogin.Database, systemLogin.UserName, Access.DecryptPassword(systemLogin.Password, systemLogin.Key), true);
         return systemLogin;
      }

      [Fact]
      public void DemoUserLogsInToTheDemoApplication()
      {
         ConnectSystemLogin();
         SystemLogin demo = Access.GetDBLogins("demo@example.com", "demo").Single();
         Access.UpdateDBLogins(demo, "demo@example.com", "demo");

         DB.CloseConnection();
         DB.CreateConnection(demo.Server, demo.Port, demo.Database, demo.UserName, Access.DecryptPassword(demo.Password, demo.Key));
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
         Assert.Equal(-1, Access.CurrentUserId);
      }

      [Fact]
      public void CompiledMetadataHoldsTheDemoWindows()
      {
         TestDatabase.ConnectAsDemo();
         DB.GetFirstValueFromSql("select compile_metadata()");
         Assert.True(Convert.ToInt32(DB.GetFirstValueFromSql("select count(*) from meta_element_static_view where elementid in (1, 3)")) == 2);
      }
   }
}
