/*
 * Parses fast-login command-line arguments into a CommandLineLoginInfo and signs in with them over
 * two successive database connections. Connect first finds the LoginName/Database pair in
 * Access.SystemLogins and opens a connection with that entry's decrypted password. It then asks
 * that database for the logins of the given user name and password, picks the one whose UserName
 * equals dbusername, and reopens the connection with it before checking the application user. Any
 * failure closes the connection and is rethrown wrapped in a single exception, so callers see one
 * error whatever step failed.
 */
using System;

using nsAppObjects;
using nsDB;

namespace nsMainGUI
{
  #region CommandLineLoginInfo
  /// <summary>
  /// Plain holder for the parsed values; ParseFromArguments fills every field, and
  /// Connect(CommandLineLoginInfo) reads the first five.
  /// </summary>
  public class CommandLineLoginInfo
  {
    public string LoginName;
    public string Database;
    public string DbUserName;
    public string UserName;
    public string Password;
    public int WindowId;
    public int RecordId;

    public override string ToString()
    {
      // Joins all seven fields with ';' in declaration order, Password included as given, e.g.
      // "a;b;c;d;e;-1;1" for six arguments.
      return LoginName + ";" + Database + ";" + DbUserName + ";" + UserName + ";" + Password + ";" + WindowId + ";" + RecordId;
    }
  }
  #endregion CommandLineLoginInfo

  #region CommandLineLogin
  public static class CommandLineLogin
  {
    #region Static methods
    public static CommandLineLoginInfo ParseFromArguments(string[] args)
    {
      try
      {
        // Index 0 holds the switch name and is never read, so the values start at args[1]; with
        // exactly six items only the defaults below apply.
        if (args.Length < 6) // there should be at least six parameters: FastLogin LoginName Database DbUserName UserName Password
        {
          throw new Exception("Neboli zadané všetky potrebné parametre.");
        }

        var info = new CommandLineLoginInfo();
        info.LoginName = args[1];
        info.Database = args[2];
        info.DbUserName = args[3];
        info.UserName = args[4];
        info.Password = args[5];
        // Defaults used when the optional seventh and eighth arguments are absent; for "FastLogin
        // a b c d e 12 34" the result is WindowId 12 and RecordId 34.
        info.WindowId = -1; // defaults
        info.RecordId = 1; // defaults

        if (args.Length > 6)
        {
          // Int32.Parse throws on non-numeric text; the catch below rewraps it with the original
          // message appended after two line breaks.
          info.WindowId = Int32.Parse(args[6]);
        }

        if (args.Length > 7)
        {
          info.RecordId = Int32.Parse(args[7]);
        }

        return info;
      }
      catch (Exception exc)
      {
        throw new Exception("Chyba pri parsovaní argumentov pre FastLogin.\n\n" + exc.Message, exc);
      }
    }
    
    public static void Connect(string loginname, string database, string dbusername, string username, string password)
    {
      SystemLogin dbConnectionSettings = null;
      
      try
      {
        // Matching is exact, case-sensitive string equality, and the first matching entry wins.
        foreach (SystemLogin systemLogin in Access.SystemLogins)
        {
          if ((systemLogin.LoginName == loginname) && (systemLogin.Database == database))
          {
            dbConnectionSettings = systemLogin;
            
            break;
          }
        }

        if (dbConnectionSettings == null)
        {
          throw new Exception("Pre dvojicu LoginName a Database sa nenašiel záznam v LoginSettings a preto nie je možné vytvoriť pripojenie na databázu.");
        }

        // The first connection uses the locally stored settings and exists only to query the
        // database for the user's logins below.
        DB.CreateConnection(dbConnectionSettings.Server, dbConnectionSettings.Port, dbConnectionSettings.Database, dbConnectionSettings.UserName, Access.DecryptPassword(dbConnectionSettings.Password, dbConnectionSettings.Key), true);
        
        if (DB.IsConnected)
        {
          SystemLogins systemLogins = Access.GetDBLogins(username, password);

          if (systemLogins.Count <= 0)
          {
            throw new Exception("Nesprávne používateľské meno (email) alebo heslo");
          }

          // Reset so that a null after the loop means no login matched dbusername.
          dbConnectionSettings = null;

          foreach (SystemLogin systemLogin in systemLogins)
          {
            if (systemLogin.UserName == dbusername)
            {
              dbConnectionSettings = systemLogin;
              
              break;
            }
          }
          
          if (dbConnectionSettings == null)
          {
            throw new Exception("Nepodarilo sa nájsť pripojenie pre dbusername (" + dbusername + ")");
          }

          // The first connection is closed before the connection for the chosen login is opened.
          DB.CloseConnection();

          DB.CreateConnection(dbConnectionSettings.Server, dbConnectionSettings.Port, dbConnectionSettings.Database, dbConnectionSettings.UserName, Access.DecryptPassword(dbConnectionSettings.Password, dbConnectionSettings.Key), true);
          
          // the application user, as the connect dialog signs him in (his id, login name and connection name)
          string appUserResult = Access.GetAppUserAndCheckPassword(dbConnectionSettings.LoginName, username, password);
          // A non-empty result is treated as the error text and raised as an exception.
          if (!string.IsNullOrEmpty(appUserResult))
          {
            throw new Exception(appUserResult);
          }
        }
        else
        {
          throw new Exception("Nepodarilo sa vytvoriť pripojenie na databázu.");
        }
      }
      catch (Exception exc)
      {
        // Runs for a failure at any step, including after the second connection opened, so a
        // failed sign-in leaves no connection open.
        DB.CloseConnection();

        throw new Exception("Chyba pri pokuse o automatické prihlásenie.\n\n", exc);
      }
    }

    /// <summary>
    /// Convenience overload; WindowId and RecordId are not used for connecting.
    /// </summary>
    public static void Connect(CommandLineLoginInfo info)
    {
      Connect(info.LoginName, info.Database, info.DbUserName, info.UserName, info.Password);
    }
    #endregion Static methods
  }
  #endregion CommandLineLogin
}
