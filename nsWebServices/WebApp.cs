/*
 * Signs a user into a web application in two stages over the shared nsDB.DB connection. It first
 * connects with the given system login to find the stored application login matching the user name
 * and password. It then reconnects with that login to check the application user's password and
 * load settings, data and metadata. Every failure is rethrown with a common prefix.
 */
using System;

namespace nsWebServices 
{
  public class WebApp
  {
    /// <summary>
    /// userLoginLoginName is needed only when the credentials match several stored logins; with one
    /// match it acts as a check, and a mismatch is an error.
    /// </summary>
    public static void ConnectAndGetMetaData(nsAppObjects.SystemLogin systemLogin, string userLoginUserName, string userLoginPassword, string userLoginLoginName = null)
    {
      bool success = false;

      try
      {
        nsAppObjects.SystemLogin newLogin = null;

        if (systemLogin == null || String.IsNullOrEmpty(userLoginUserName) || String.IsNullOrEmpty(userLoginPassword))
        {
          throw new Exception("Vstupné parametre neboli zadané.");
        }
        
        nsDB.DB.MessageBoxAllowed = false;

        CreateConnection(systemLogin);
        
        if (nsDB.DB.IsConnected)
        {
          nsAppObjects.SystemLogins dbLogins = nsAppObjects.Access.GetDBLogins(userLoginUserName, userLoginPassword);

          // Zero matches means wrong credentials, one match is taken directly, and several matches
          // need userLoginLoginName to pick exactly one.
          if (dbLogins.Count <= 0)
          {
            throw new Exception("Nesprávne používateľské meno (email) alebo heslo.");
          }
          else if (dbLogins.Count == 1)
          {
            newLogin = (nsAppObjects.SystemLogin)dbLogins[0];

            if (!String.IsNullOrEmpty(userLoginLoginName))
            {
              if (newLogin.LoginName != userLoginLoginName)
              {
                throw new Exception("Zadaný názov pripojenia (userLoginLoginName) sa nezhoduje s konfiguráciou uloženou v databáze systémového pripojenia pre zadanú kombináciu používateľského mena a hesla.");
              }
            }
          }
          else //dbLogins.Count > 1
          {
            if (String.IsNullOrEmpty(userLoginLoginName))
            {
              throw new Exception("Pre zadanú kombináciu používateľského mena a hesla bolo nájdených viacero priradených aplikácií (t.j. viacero možných pripojení). V takom prípade je potrebné definovať aj vstupný parameter určujúci názov pripojenia (názov aplikácie) (userLoginLoginName).");
            }
            
            // Remembers whether the requested name has already matched, so a second login with
            // that name is rejected as ambiguous.
            bool appNameFound = false;

            foreach (nsAppObjects.SystemLogin dbLogin in dbLogins)
            {
              if (dbLogin.LoginName == userLoginLoginName)
              {
                if (appNameFound)
                {
                  throw new Exception("Zadaný názov pripojenia (userLoginLoginName) bol v databáze systémového pripojenia pre zadanú kombináciu používateľského mena a hesla nájdený viac krát. Nie je možné určiť, ktoré pripojenie má byť použité.");
                }
                else
                {
                  newLogin = dbLogin;
                  appNameFound = true;
                }
              }
            }

            if (!appNameFound)
            {
              throw new Exception("Zadaný názov pripojenia (userLoginLoginName) nebol nájdený v databáze systémového pripojenia pre zadanú kombináciu používateľského mena a hesla.");
            }
          }
          
          nsAppObjects.Access.UpdateDBLogins(newLogin, userLoginUserName, userLoginPassword);
          
          // Closes the system connection so the next CreateConnection call opens the application
          // database in its place.
          nsDB.DB.CloseConnection();
        }
        else
        {
          throw new Exception("Neznáma chyba - systémové pripojenie na databázu zlyhalo.");
        }

        if (newLogin != null)
        {
          CreateConnection(newLogin);
        }
        else
        {
          throw new Exception("Cieľová databáza nebola zistená.");
        }

        if (nsDB.DB.IsConnected)
        {
          // A non-empty result is an error message and aborts sign-in; if the reconnect failed,
          // this check is skipped and GetMetaData then throws.
          string result = nsAppObjects.Access.GetAppUserAndCheckPassword(newLogin.LoginName, userLoginUserName, userLoginPassword);

          if (!String.IsNullOrEmpty(result))
          { 
            throw new Exception(result);
          }
        }

        GetMetaData();
        
        success = true;
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri vytváraní pripojenia na databázu a sťahovaní metadát.\n\n" + ex.Message);
      }
      finally
      {
				// success is set only after GetMetaData returns, so any failure closes the open
				// connection, while success leaves the application connection open.
				if (!success)
				{
					if (nsDB.DB.IsConnected)
					{
						nsDB.DB.CloseConnection(true);
					}
				}
      }
    }

    private static void CreateConnection(nsAppObjects.SystemLogin login)
    {
      try
      {
        // Decrypts the stored password with the login's own key before connecting.
        nsDB.DB.CreateConnection(login.Server, login.Port, login.Database, login.UserName, nsAppObjects.Access.DecryptPassword(login.Password, login.Key), true);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri vytváraní zadaného databázového pripojenia.\n\n" + ex.Message);
      }
    }

    private static void GetMetaData()
    {
      try
      {
        // Without an open connection nothing is loaded and an error is raised instead.
        if (nsDB.DB.IsConnected)
        {
          nsAppObjects.AppData.LoadAppSettings();

          nsAppObjects.AppData.Load();

          nsMetaObjects.MetaData.Load();
        }
        else
        {
          throw new Exception("Databázové pripojenie nie je vytvorené.");
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri sťahovaní metadát.\n\n" + ex.Message);
      }
    }
  }
}
