/*
 * Process-wide facts about the running application: paths to its executable and to user, temporary
 * and runtime folders, plus shared flags. Each folder property is computed again on every read
 * and, when not empty, ends with a directory separator. Only TempDataPath creates its folder, and
 * MyDocumentsPath reads the Windows registry rather than the environment.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;


namespace nsCommon
{
    public static class ThisApplication
    {
        /// <summary>The application's form types by class name.</summary>
        public static System.Collections.Generic.Dictionary<string, nsMetaApp.AppFormTypes> AppFormTypesCollection = new System.Collections.Generic.Dictionary<string, nsMetaApp.AppFormTypes>();

        /// <summary>
        /// Full path of the executable as WinForms reports it; the file name and folder properties
        /// below are taken from it.
        /// </summary>
        public static string ApplicationPathAndExecutableFileName => Application.ExecutablePath;

        public static string ApplicationExecutableFileName => Path.GetFileName(ApplicationPathAndExecutableFileName);

        public static string ApplicationPath
        {
            get
            {
                var applicationPath = Path.GetDirectoryName(ApplicationPathAndExecutableFileName);

                // Every path property here ends with a directory separator so callers can append a file
                // name directly; an empty directory name would throw on this index.
                if (applicationPath[applicationPath.Length - 1] != Path.DirectorySeparatorChar)
                    applicationPath += Path.DirectorySeparatorChar;

                return applicationPath;
            }
        }

        public static string CurrentUserApplicationDataPath
        {
            get
            {
                // GetFolderPath returns an empty string when the folder is unavailable, and the
                // index below would then throw.
                var applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                if (applicationDataPath[applicationDataPath.Length - 1] != Path.DirectorySeparatorChar)
                    applicationDataPath += Path.DirectorySeparatorChar;

                // Appends CompanyName and ProductName as two nested folders; this getter does not
                // create them.
                return applicationDataPath + Application.CompanyName + Path.DirectorySeparatorChar + Application.ProductName + Path.DirectorySeparatorChar;
            }
        }

        public static string CurrentUserProfilePath
        {
            get
            {
                var userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                if (userProfilePath[userProfilePath.Length - 1] != Path.DirectorySeparatorChar)
                    userProfilePath += Path.DirectorySeparatorChar;

                return userProfilePath;
            }
        }

        public static string MyDocumentsPath
        {
            get
            {
                try
                {
                    var myDocumentsPath = string.Empty;

                    // Reads the Personal value under the Explorer Shell Folders key; a missing key
                    // gives an empty string, while a missing or empty value fails on the index
                    // below and comes out through the catch.
                    var regKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders");

                    if (regKey != null)
                    {
                        myDocumentsPath = (string)regKey.GetValue("Personal");
                        if (myDocumentsPath[myDocumentsPath.Length - 1] != Path.DirectorySeparatorChar)
                            myDocumentsPath += Path.DirectorySeparatorChar;
                    }

                    return myDocumentsPath;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní cesty k adresáru Moje dokumenty.\n\n" + ex.Message);
                }
            }
        }

        public static string TempDataPath
        {
            get
            {
                var tempPath = Path.GetTempPath();

                if (tempPath[tempPath.Length - 1] != Path.DirectorySeparatorChar)
                    tempPath += Path.DirectorySeparatorChar;

                var appTempPath = tempPath + Application.ProductName + Path.DirectorySeparatorChar;

                // Creates the folder on any read where it is missing, so callers can write into it
                // at once.
                if (!Directory.Exists(appTempPath))
                    Directory.CreateDirectory(appTempPath);

                return appTempPath;
            }
        }

        public static string FrameworkPath
        {
            get
            {
                // Install directory of the common language runtime the process runs on.
                var frameWorkPath = RuntimeEnvironment.GetRuntimeDirectory();

                if (frameWorkPath[frameWorkPath.Length - 1] != Path.DirectorySeparatorChar)
                    frameWorkPath += Path.DirectorySeparatorChar;

                return frameWorkPath;
            }
        }

        public static string FrameworkVersion => RuntimeEnvironment.GetSystemVersion();

        /// <summary>
        /// Plain settable flags with no logic of their own; their meaning rests on the code that
        /// sets and reads them.
        /// </summary>
        public static bool IsShuttingDown { get; set; }

        public static bool IsMainFormDisposing { get; set; }

        public static bool IsMainFormDisposed { get; set; }

        public static bool IsCurrentlyModal { get; set; }

        public static bool ExitAfterException { get; set; }

        public static bool DebugMode { get; set; }

        public static bool ShowWarnings { get; set; }
    }
}
