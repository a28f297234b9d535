/*
 * Turns an exception or message into an error report that is mailed out with client details and
 * then shown to the user. The message overloads all end in the four-argument MainExceptionHandler.
 * It calls SendExceptionEmail before checking whether the main form is closing, so a report is
 * mailed even when no box can be shown. SendExceptionEmail reads application, database and user
 * details from other assemblies through DynamicObject, keeping "Unknown" for any value not
 * reached. If showing the box throws, a plain MessageBox appears and the process exits with code
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using nsCommon;
using nsEmailServices;
using nsEnums;

namespace nsExceptions
{
    public static class Exceptions
    {
        /// <summary>
        /// When true, the Exception overload passes the stack trace as moreInfo. Otherwise only
        /// ex.Message is reported.
        /// </summary>
        public static bool ShowStackOnError { get; set; }

        public static void MainExceptionHandler(Exception ex)
        {
            // Only the first inner exception is looked at, and only its stack trace is added,
            // after a blank line. Its message is not included.
            if (ShowStackOnError)
                MainExceptionHandler(ex.Message, ex.StackTrace + ((ex.InnerException != null && !Common.IsNullOrEmpty(ex.InnerException.StackTrace)) ? "\n\n" + ex.InnerException.StackTrace : string.Empty));
            else
                MainExceptionHandler(ex.Message);
        }

        public static void MainExceptionHandler(string exceptionMessage, bool skipIntroMessage = false, bool skipExceptionMessage = false)
        {
            MainExceptionHandler(exceptionMessage, string.Empty, skipIntroMessage, skipExceptionMessage);
        }

        public static void MainExceptionHandler(string exceptionMessage, string moreInfo, bool skipIntroMessage = false, bool skipExceptionMessage = false)
        {
            // The text is the optional fixed intro, then the optional exception message with
            // moreInfo after a blank line. With both skip flags true the text is empty, so nothing
            // is mailed or shown, yet ExitAfterException is still checked.
            string errorMessageReal = (skipIntroMessage ? string.Empty : "Počas vykonávania programu došlo k neočakávanej chybe.\n" +
                                                                         "Program sa nachádza v nestabilnom stave. Prosím uložte urýchlene svoju prácu pokiaľ to je možné a ukončite program.\n" +
                                                                         "Ospravedlňujeme sa za vzniknuté problémy.\n\n" +
                                                                         "Zoznam chýb:\n\n") +
                                      (skipExceptionMessage ? string.Empty : exceptionMessage +
                                                                             (string.IsNullOrEmpty(moreInfo) ? string.Empty : "\n\n" + moreInfo));

            try
            {
                try
                {
                    // Mail failures are swallowed here so that the message box still gets its
                    // turn.
                    if (!errorMessageReal.IsNullOrEmpty()) SendExceptionEmail(errorMessageReal);
                }
                catch
                {
                }

                // window already exiting
                if (ThisApplication.IsMainFormDisposing || ThisApplication.IsMainFormDisposed) return;

                // 25 * 2048 is 51,200 characters. Only the displayed text is cut; the mail above
                // already received the full text.
                if (!errorMessageReal.IsNullOrEmpty() && errorMessageReal.Length > (25 * 2048))
                    errorMessageReal = errorMessageReal.Substring(0, (25 * 2048));

                // The box is shown by calling MDIx.ShowMessageBox in CommonMDIThreads.dll by name,
                // with an OK button and an error icon.
                if (!errorMessageReal.IsNullOrEmpty()) 
                    DynamicObject.ExecuteStaticMethod(ThisApplication.ApplicationPath + "CommonMDIThreads.dll", "nsCommon.MDI.Threads.MDIx", "ShowMessageBox",
                                                      new object[] { errorMessageReal, "Systémová chyba", MessageBoxButtons.OK, MessageBoxIcon.Error });

                // This flag decides whether a normally shown error also ends the process.
                if (ThisApplication.ExitAfterException)
                    ExitApplication();
            }
            catch (Exception ex)
            {
                // Reached when any step above throws, for example loading the assembly for the
                // box. The second exception's message is appended both to the mail and to the
                // fallback box.
                try
                {
                    SendExceptionEmail(errorMessageReal + "\n\n" + ex.Message);
                }
                catch
                {
                }

                // MessageBox.Show blocks until the user closes it, so the exit below waits for
                // that.
                MessageBox.Show(errorMessageReal + "\n\n" + ex.Message, "FATÁLNA Systémová chyba - PROGRAM BUDE UKONČENÝ", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // This exit runs regardless of ExitAfterException.
                ExitApplication();
            }
        }

        public static void ExitApplication()
        {
            // Ends the process with exit code -1.
            Environment.Exit(-1);
        }

        public static void SendExceptionEmail(string errorMessage)
        {
            // These defaults survive into the mail for every value the try block did not reach
            // before a failure. IP instead starts empty.
            string appName = "Unknown";
            string appUser = "Unknown";
            string serverName = "Unknown";
            string gateName = "Unknown";
            string appVersion = "Unknown";
            string IP = string.Empty;
            string hostname = "Unknown";
            Form MDIMain = null;
            IEnumerable<Image> screenshots = null;

            try
            {
                // creator mode is enabled
                if ((bool)DynamicObject.GetStaticPropertyValue(ThisApplication.ApplicationPath + "MainGUI.dll", "nsMainGUI.FormMain", "CreatorEnabled")) return;

                IntPtr mainFormHandle = new IntPtr();

                appName = DynamicObject.GetStaticPropertyValue(ThisApplication.ApplicationPath + "AppObjects.dll", "nsAppObjects.Access", "CurrentAppConnectionName").ToString();
                appUser = DynamicObject.GetStaticPropertyValue(ThisApplication.ApplicationPath + "AppObjects.dll", "nsAppObjects.Access", "CurrentUserName").ToString();
                serverName = DynamicObject.GetStaticPropertyValue(ThisApplication.ApplicationPath + "DB.dll", "nsDB.DB", "ServerName").ToString();
                gateName = DynamicObject.GetStaticPropertyValue(ThisApplication.ApplicationPath + "DB.dll", "nsDB.DB", "Login").ToString();
                MDIMain = (Form)DynamicObject.GetStaticPropertyValue(ThisApplication.ApplicationPath + "CommonMDIThreads.dll", "nsCommon.MDI.Threads.MDIx", "MdiParent");
                // The version takes two steps: the AppSettings object is fetched first, then its
                // CurrentAppVersion is read through its runtime type.
                appVersion = DynamicObject.GetStaticPropertyValue(ObjectType.GetFrom(DynamicObject.GetStaticPropertyValue(ThisApplication.ApplicationPath + "AppObjects.dll", "nsAppObjects.AppData", "AppSettings")), "CurrentAppVersion").ToString();

                // Host Name
                hostname = Dns.GetHostName();

                // IP Address
                foreach (IPAddress ip in Dns.GetHostAddresses(hostname))
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                        IP = IP + ip + " ";

                // get screen capture
                if (MDIMain != null)
                {
                    // Invoke runs the delegate on the thread that owns the form and waits for it,
                    // so mainFormHandle is set before the capture below.
                    MDIMain.Invoke(new MethodInvoker(delegate
                    {
                        mainFormHandle = MDIMain.Handle;
                    }));

                    // The list holds at most one image. Without a main form, screenshots stays
                    // null.
                    screenshots = new List<Image>
                                      {
                                          ScreenCapture.CaptureWindow(mainFormHandle)
                                      };
                }
            }
            catch
            {
                // error in getting client info
            }

            // The body lists the client details, then the error text. Local time is formatted
            // day.month.year with a 24-hour clock.
            string errorTitle = "An Unhandled Exception occured in: " + Environment.NewLine +
                                Environment.NewLine +
                                "\tApplication: " + appName + Environment.NewLine +
                                "\tServer: " + serverName + Environment.NewLine +
                                "\tGate: " + gateName + Environment.NewLine +
                                "\tUser: " + appUser + Environment.NewLine +
                                "\tVersion: " + appVersion + Environment.NewLine +
                                "\tOS: " + Environment.OSVersion.VersionString + Environment.NewLine +
                                "\tMachine name: " + Environment.MachineName + Environment.NewLine +
                                "\tHost name: " + hostname + Environment.NewLine +
                                "\tIP: " + IP + Environment.NewLine +
                                "\tClient local time: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + Environment.NewLine +
                                Environment.NewLine +
                                "Exception description:" + Environment.NewLine +
                                Environment.NewLine +
                                 errorMessage + Environment.NewLine;

            // Two mails are sent, each with the gate name in the subject. This first one passes
            // false and no images.
            EmailServices.SendEmailAsync(new Email("EltaNia Exception Messenger",
                                                   "exception@errors.example",
                                                   "exception@errors.example",
                                                   "[Exception] - " + gateName,
                                                   errorTitle,
                                                   false),
                                         EmailApi.Gateway);

            // The second passes true plus the screenshots, which may be null.
            EmailServices.SendEmailAsync(new Email("EltaNia Exception Messenger",
                                                   "error@errors.example",
                                                   "error@errors.example",
                                                   "[Exception] - " + gateName,
                                                   errorTitle,
                                                   true,
                                                   screenshots),
                                         EmailApi.Gateway);
        }
    }
}
