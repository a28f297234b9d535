using System;
using System.Windows.Forms;
using nsCommon;
using nsComponents.Forms;
using nsCommon.MDI;
using System.Threading;
using nsExceptions;
using nsDB;
using nsMainGUI;
using nsMetaApp;
using nsMetaCreator;
using nsDBCreator;
using nsDBExporter;
using nsAppUpdater;
using nsMetaAnalyzer;
using nsMetaComponents;

namespace _StartApp
{
   internal static class Program
   {
      /// <summary>
      /// Read only at the start of Main and changed only by "-debug". At startup it is always
      /// false.
      /// </summary>
      private static bool _showStackOnError;
      /// <summary>
      /// Never assigned here, so DB.LogFileName is set only if this default is changed.
      /// </summary>
      private static bool _debugDbEnabled;

      /// <summary>
      /// Hlavny vstupny bod do programu.
      /// </summary>
      [STAThread]
      static void Main(string[] args)
      {
         bool runApplication = true;

         // Nastavenie pre zobrazenie stacku pri chybe.
         Exceptions.ShowStackOnError = _showStackOnError;

         string versionFull = Properties.Resources.SetVersionAndAuthor.Split('\n')[0].Replace("\r", String.Empty);// example version=07.43.000.01
         // The text after the first '=' is the version. If the line has no '=', indexing [1]
         // throws before any module is loaded.
         string version = versionFull.Split('=')[1];                                                    // example value = 07.43.000.01

         // Nastavenie log suboru pre debug db.
         if (_debugDbEnabled)
         {
            DB.LogFileName = "DBDebug.log";
         }

         // Aplikacia sa spustila normalne v prezentacnom rezime.
         ThisApplication.DebugMode = false;
         ThisApplication.IsShuttingDown = false;
         ThisApplication.ExitAfterException = false;
         ThisApplication.ShowWarnings = false;

         // Nacitanie DLL kniznic.
         MetaAppDLL.LoadDLL();
         MetaCreatorDLL.LoadDLL();
         DBCreatorDLL.LoadDLL();
         DBExporterDLL.LoadDLL();
         AppUpdaterDLL.LoadDLL();
         MetaAnalyzerDLL.LoadDLL();
         MetaComponentsDLL.LoadDLL();

         // Zapnutie zobrazovania grafickych kontrolok v aplikacii podla nastaveni systemu.
         Application.EnableVisualStyles();
         Application.SetCompatibleTextRenderingDefault(false);

         // Nastavenie zachytavania vsetkych nezachytenych vynimiek. Zachytava vynimky z Application. messageloopu.
         Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

         // Nastavenie zachytavania vsetkych nezachytenych vynimiek. Zachytava vynimky v ramci celej AppDomain-y.
         AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

         // Nastavenie zachytavania eventu ked sa aplikacia dostane do modalneho stavu
         // (napr. sa zobrazi messagebox, alebo aj form - v tomto pripade ThisApplication.IsCurrentlyModal nebude TRUE).
         Application.EnterThreadModal += new EventHandler(Application_EnterThreadModal);

         // Nastavenie zachytavania eventu ked sa aplikacia dostane z modalneho stavu.
         Application.LeaveThreadModal += new EventHandler(Application_LeaveThreadModal);

         // Dame vediet, ze spustame program z prikazoveho riadka.
         if (args.Length > 0)
         {
            // Only args[0] is checked, so each start picks one mode. Other switches placed later
            // are ignored here, though "-run" passes the whole array to CommandLineLogin.
            switch (args[0])
            {
               case "-creator":
                  // Zapnute tvorca rezimu, ktory je urceny hlavne pre testovanie.
                  // Aplikacia sa spustila v testovacom rezime (vsetko je editovatelne).
                  FormMain.CreatorEnabled = true;
                  FormMeta.CreatorEnabled = true;
                  DB.CreatorEnabled = true;
                  break;

               case "-backup":
                  // Zapnute rezim zalohy databazy. Da sa pouzit aj s ostatnymi prepinacmi.
                  // args[1] = DB backup file path, args[2] = IP, args[3] = port, args[4] = instance name,
                  // args[5] = DB SID/server, args[6] = DB user, args[7] = DB password.
                  if (args.Length != 8)
                  {
                     string exMsgDB = "Pri prepinaci -backup bol zadany nespravny pocet argumentov - " + args.Length;
                     Console.WriteLine(exMsgDB);
                     // Thrown before Application.Run, so neither exception handler registered
                     // above sees it in the message loop. The AppDomain handler still receives it,
                     // and the process ends.
                     throw new Exception(exMsgDB);
                  }

                  // Cleared before the backup runs, so the form is never shown even when the
                  // export fails with an exception.
                  runApplication = false;
                  DatabaseBackup(args, version);
                  break;

               case "-run":
                  // Zapnutie prihlasenia pouzivatela zo vstupneho FormMain-u.
                  FormMain.CreatorEnabled = true;
                  FormMeta.CreatorEnabled = true;
                  FormMain.CommandLineLoginEnabled = true;
                  DB.CreatorEnabled = true;
                  break;

               case "-debug":
                  // Exceptions.ShowStackOnError was already copied from the field at startup, so
                  // it must be set again here for the switch to take effect.
                  _showStackOnError = true;
                  Exceptions.ShowStackOnError = _showStackOnError;
                  ThisApplication.ShowWarnings = true;
                  ThisApplication.DebugMode = true;
                  break;
            }
         }

         if (runApplication)
         {
            // Spustenie aplikacie.

            FormMain mainForm = new FormMain();
            // Version must be assigned before UpdateFormCaption, which builds the caption from it.
            FormMain.Version = version;
            mainForm.UpdateFormCaption();

            if (FormMain.CommandLineLoginEnabled)
            {
               // Ak sme spustili program z prikazoveho riadka nacitame argumenty a ulozime ich do CommandLineLoginInfo.
               FormMain.CommandLineLoginInfo = CommandLineLogin.ParseFromArguments(args);
            }

            Application.Run(mainForm);

            // Vyradenie zachytavania vsetkych nezachytenych vynimiek. Zachytava vynimky z Application. messageloopu.
            Application.ThreadException -= new ThreadExceptionEventHandler(Application_ThreadException);

            // Vyradenie zachytavania vsetkych nezachytenych vynimiek. Zachytava vynimky v ramci celej AppDomain-y.
            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Vyradenie zachytavania eventu ked sa aplikacia dostane do modalneho stavu.
            Application.EnterThreadModal -= new EventHandler(Application_EnterThreadModal);

            // Vyradenie zachytavania eventu ked sa aplikacia dostane z modalneho stavu.
            Application.LeaveThreadModal -= new EventHandler(Application_LeaveThreadModal);
         }
      }

      static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
      {
         Exceptions.MainExceptionHandler(e.Exception);
      }

      /// <summary>Event-handler for unhandled exceptions.
      /// </summary>
      static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
      {
         if (e.ExceptionObject is Exception)
         {
            // ExceptionObject may be something other than an Exception when non-CLS code throws.
            // That case is reported with the current stack trace instead.
            Exceptions.MainExceptionHandler((Exception)e.ExceptionObject);
         }
         else
         {
            Exceptions.MainExceptionHandler("Neznáma chyba", Environment.StackTrace, false, false);
         }
      }

      /// <summary>Event-handler that happens when the application gets to the modal state.
      /// </summary>
      static void Application_EnterThreadModal(object sender, EventArgs e)
      {
         ThisApplication.IsCurrentlyModal = true;
      }

      /// <summary>Event-handler that happens when the application gets from the modal state.
      /// </summary>
      static void Application_LeaveThreadModal(object sender, EventArgs e)
      {
         // IsCurrentlyModal is a single flag, so it is already false when a nested modal ends even
         // if an outer one is still open.
         ThisApplication.IsCurrentlyModal = false;

         // The MDI parent may not exist yet, for example when a message box appears during
         // startup. The active child may also not be a FormBase.
         if (MDI.MdiParent != null && MDI.MdiParent.ActiveMdiChild is FormBase)
         {
            // Set the focus to the last gui element that was focused.
            ((FormBase)MDI.MdiParent.ActiveMdiChild).FocusLastFocusedGuiElement();
         }
      }

      private static void DatabaseBackup(string[] args, string version)
      {
         try
         {
            string backupFile = args[1]; // example DB_10_05_02.sql
            string host = args[2];
            // int.Parse throws on a non-numeric port, and the catch below wraps that error.
            int port = int.Parse(args[3]);
            string instancePdb = args[4];
            string dbSidBase = args[5];
            string dbUser = args[6];
            string dbPassword = args[7];

            DB.CreateConnection(host, port, instancePdb, dbSidBase, dbUser);
            // pg_dump is taken from ExternalDll beside the program, as in the export window.
            FormExporter.ExportDatabase(backupFile, Application.StartupPath + "\\ExternalDll", false, version, false);
            // Reached only when the export succeeds. On an exception the connection is not closed
            // here.
            DB.CloseConnection();
         }
         catch (Exception ex)
         {
            // Only the inner message is kept. The original stack trace and exception type are
            // lost.
            throw new Exception("Chyba pri backup-e databazy.\n\n" + ex.Message);
         }
      }
   }
}
