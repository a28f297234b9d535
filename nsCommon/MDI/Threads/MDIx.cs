/*
 * Routes the application's UI work through one MDI parent form held in static state. Delegates are
 * marshalled to that form's thread, and message boxes and dialogs are shown owned by it while the
 * current progress bar is made transparent and then restored. ShowProgressBar runs a delegate on a
 * new thread in the BACKGROUND_THREADS_WITH_PROGRESSBAR group while a modal progress form is
 * shown; that thread waits until the form is shown. When the thread finishes, the ThreadFinishing
 * handler closes the form and queues it for later disposal. MdiParent must be set once before most
 * members can run, because setting it also subscribes that handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using nsInterfaces;
using System.ComponentModel;
using System.Threading;
using nsComponents.MDI;
using nsCommon.Threads;

namespace nsCommon.MDI.Threads
{
    public static class MDIx
    {
        /// <summary>
        /// Set only once, through the MdiParent setter, and never reset, even after the form is
        /// disposed.
        /// </summary>
        private static Form _MDIParent = null;
        /// <summary>
        /// The progress form that is currently visible, or null; only the first of overlapping
        /// progress-bar threads gets one, and ChangeProgressBarOpacity only ever touches this one.
        /// </summary>
        private static FormInfiniteProgressBarPicture _progressBar = null;
        /// <summary>
        /// Progress forms closed by MultiThreading_ThreadFinishing, with the time they were closed.
        /// A form closed after ShowDialog is not disposed automatically, so
        /// DisposeClosedProgressBars disposes it later.
        /// </summary>
        private static Dictionary<FormInfiniteProgressBarPicture, DateTime> _closedProgressBars = new Dictionary<FormInfiniteProgressBarPicture, DateTime>();
        private const int _hide = 0;                        //nastavenie priesvitnosti progressbaru na 0%
        private const int _unhide = (_hide + 100);          //nastavenie priesvitnosti progressbaru na 100%

        /// <summary>
        /// Hands the delegate to MultiThreading.ThreadSafeExecution with the parent form as the
        /// control whose thread runs it; the null check is skipped in the designer, where
        /// LicenseManager reports design-time usage.
        /// </summary>
        public static void MainGuiThreadSafeExecution(MethodInvoker method)
        {
            if (_MDIParent == null && LicenseManager.UsageMode == LicenseUsageMode.Runtime) throw new Exception("Nepovolená operácia. Nebolo nastavené hlavné okno aplikácie.");
            MultiThreading.ThreadSafeExecution(_MDIParent, method);
        }

        public static void MainGuiThreadSafeExecution(Action<object> method, object methodParameter)
        {
            if (_MDIParent == null && LicenseManager.UsageMode == LicenseUsageMode.Runtime) throw new Exception("Nepovolená operácia. Nebolo nastavené hlavné okno aplikácie.");
            MultiThreading.ThreadSafeExecution(_MDIParent, method, methodParameter);
        }

        /// <summary>
        /// Uses the first button as the default one.
        /// </summary>
        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessageBox(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// The result is written inside the delegate, so it keeps DialogResult.None if the delegate
        /// never assigns it. Any failure, including one from hiding or restoring the bar, is
        /// rethrown as a new Exception that carries only this prefix plus the inner message, so
        /// nested failures stack their prefixes.
        /// </summary>
        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            try
            {
                DialogResult dialogResult = DialogResult.None;
                HideProgressBar();

                MainGuiThreadSafeExecution
                (
                    delegate 
                    {
                        // Owned by the parent form, so the box stays in front of the MDI window
                        // and not behind the progress form.
                        dialogResult = MessageBox.Show(_MDIParent, text, caption, buttons, icon, defaultButton);
                    }
                );
                UnhideProgressBar();
                return dialogResult;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zobrazovaní MessageBoxu\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Extension method, so a form can be shown with dialog.MdiShowDialog(); it goes through
        /// the same path as ShowDialog.
        /// </summary>
        public static DialogResult MdiShowDialog(this Form dialogForm)
        {
           return ShowDialog(dialogForm);
        }

        public static DialogResult MdiShowDialog(this CommonDialog dialogForm)
        {
            return ShowDialog(dialogForm);
        }

        public static DialogResult ShowDialog(Form dialogForm)
        {
            return ShowDialogInternal(dialogForm);
        }

        public static DialogResult ShowDialog(CommonDialog dialogForm)
        {
            return ShowDialogInternal(dialogForm);
        }

        /// <summary>
        /// Zobrazí dialógové okno
        /// </summary>
        private static DialogResult ShowDialogInternal(Component dialogForm)
        {
            try
            {
                DialogResult dialogResult = DialogResult.None;
                // The progress form is itself shown modally, so it is made transparent first to
                // keep it from covering the new dialog; it is restored after the dialog closes.
                HideProgressBar();

                MainGuiThreadSafeExecution
                (
                    delegate
                    {
                        if (dialogForm is Form) dialogResult = ((Form)dialogForm).ShowDialog(_MDIParent); else
                        if (dialogForm is CommonDialog) dialogResult = ((CommonDialog)dialogForm).ShowDialog(_MDIParent); else
                            throw new Exception("Neznámy typ okna");
                    }
                );
                UnhideProgressBar();
                return dialogResult;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zobrazovaní dialógového okna\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Skryje progressbar
        /// </summary>
        private static void HideProgressBar()
        {
            ChangeProgressBarOpacity(_hide);
        }

        /// <summary>
        /// Odkryje progressbar
        /// </summary>
        private static void UnhideProgressBar()
        {
            ChangeProgressBarOpacity(_unhide);
        }

        /// <summary>
        /// Works on the GUI thread, and does nothing when no progress form is current; the hide and
        /// unhide values are passed in as they are.
        /// </summary>
        private static void ChangeProgressBarOpacity(double opacity)
        {
            try
            {
                MainGuiThreadSafeExecution
                (
                    delegate
                    {
                        if (_progressBar != null)
                        {
                            _progressBar.Opacity = opacity;
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní priesvitnosti všetkých otvorených progressbarov\n\n" + ex.Message);
            }            
        }

        /// <summary>
        /// Shows the message on the progress bar that is shown now; without one nothing happens.
        /// </summary>
        public static void ShowProgressBar(string message)
        {
            MainGuiThreadSafeExecution(delegate
            {
                if (_progressBar != null && !_progressBar.IsDisposed)
                    _progressBar.Text = message;
            });
        }

        /// <summary>
        /// Blocks until the process has finished: inside the GUI delegate, ShowDialog returns only
        /// when MultiThreading_ThreadFinishing closes the progress form.
        /// </summary>
        public static void ShowProgressBar(MethodInvoker backgroundProcess)
        {
            try
            {
                if (backgroundProcess == null)
                    throw new Exception("Nebol zadaný žiaden proces na vykonanie");

                // Without a parent form there is nothing to own a progress form, so the process
                // runs on the calling thread.
                if (_MDIParent == null)
                {
                    //ak nie je nastavené Parent okno tak len vykoná metódu
                    backgroundProcess.Invoke();
                    return;
                }

                // Runs before a new form is created, so forms closed more than five seconds ago
                // are released on each call.
                DisposeClosedProgressBars();
                MainGuiThreadSafeExecution
                (
                    delegate
                    {
                        // Only a call made while no progress-bar thread is running gets a visible
                        // form. For example, with one such thread already counted, the count is 1,
                        // so the new form stays transparent and _progressBar keeps the first form.
                        bool showRealProgressBar = MultiThreading.BackgroundThreadsCount("BACKGROUND_THREADS_WITH_PROGRESSBAR") == 0;
                        // Created on the GUI thread so that its handle belongs to that thread.
                        FormInfiniteProgressBarPicture progressBar = new FormInfiniteProgressBarPicture(_MDIParent, showRealProgressBar);
                        if (showRealProgressBar)
                        {
                            if (_progressBar != null)
                            {
                                if (!_progressBar.Disposing && !_progressBar.IsDisposed)
                                {
                                    // The previous current form is closed and disposed here before
                                    // it is replaced.
                                    _progressBar.Close();
                                    _progressBar.Dispose();
                                }
                                _progressBar = null;
                            }

                            _progressBar = progressBar;
                        }
                        else
                        {
                            // A nested call still shows its form modally, so that ShowDialog below
                            // blocks until its own process ends, but the form is fully
                            // transparent.
                            progressBar.Opacity = 0;
                        }

                        // The form is passed as the object for the thread handlers;
                        // MultiThreading_ThreadFinishing reads it back to find which form to
                        // close.
                        MultiThreading.ExecuteMethodInNewThread
                        (
                            delegate
                            {
                                StartBackgroundProcess(backgroundProcess, progressBar);
                            }, "BACKGROUND_THREADS_WITH_PROGRESSBAR", progressBar
                        );
                        
                        // Starts a modal loop on the GUI thread; the background thread polls
                        // WasShown and only then runs the process.
                        progressBar.ShowDialog(_MDIParent);
                    }
                );
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zobrazovaní progress-baru\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the new background thread, never on the GUI thread, so this wait does not block
        /// the form it waits for.
        /// </summary>
        private static void StartBackgroundProcess(MethodInvoker backgroundProcess, FormInfiniteProgressBarPicture progressBar)
        {
            //Najskôr sa musí spustiť samotný progressbar a až potom sa môže pokračovať v spustení druhého vlákna. V opačnom prípade nastáva problém, ak druhé vlákno vôbec nevykoná žiaden náročnejší proces,
            //tak sa progressbar nestihne zobraziť skôr než dojde k ukončeniu druhého vlákna a dôjde k jeho zmiznutiu. Dôjde tak ku kostrbatému zobrazovaniu progressbaru (napr. pri zachytávaní vlákna v budíku.
            if (progressBar != null)
                while (!progressBar.IsHandleCreated || !progressBar.WasShown)
                {
                    // Polls every 10 ms; a null form skips the wait, and the process then starts
                    // at once.
                    Thread.Sleep(10);
                }
            // When this returns, the thread ends, and its ThreadFinishing event is what closes the
            // progress form.
            backgroundProcess.Invoke();
        }

        /// <summary>
        /// V prípade existencie progressbarov, ktoré sú uzavreté viac ako určitý čas sa uvoľnia aj z pamäte
        /// </summary>
        private static void DisposeClosedProgressBars()
        {      
            DateTime now = DateTime.Now;
            Dictionary<FormInfiniteProgressBarPicture, DateTime> copyOfClosedProgressBars = new Dictionary<FormInfiniteProgressBarPicture, DateTime>(_closedProgressBars);
            foreach (KeyValuePair<FormInfiniteProgressBarPicture, DateTime> pair in copyOfClosedProgressBars)
            {
                if (pair.Value.AddSeconds(5) < now)
                {
                    MainGuiThreadSafeExecution
                    ( 
                        delegate
                        {
                            // The disposal is done on the GUI thread, where the form was created,
                            // and is skipped if the form is already disposing or disposed.
                            if (!pair.Key.Disposing && !pair.Key.IsDisposed)
                            pair.Key.Dispose();
                        }
                     );
                    _closedProgressBars.Remove(pair.Key);
                }
            }            
        }

        [Obsolete("Po zmene mechanizmu zobrazovania progressbaru už nemá táto metóda význam")]
        private static void ShowMdiParentProgressBar()
        {
            try
            {
                if (_MDIParent != null)
                {
                    ((IMainForm)_MDIParent).ShowProgressBar();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zobrazovaní integrovaného progressbaru\n\n" + ex.Message);
            }
        }

        [Obsolete("Po zmene mechanizmu zobrazovania progressbaru už nemá táto metóda význam")]
        private static void CloseMdiParentProgressBar()
        {
            try
            {
                if (_MDIParent != null)
                {
                    ((IMainForm)_MDIParent).CloseProgressBar();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zatváraní integrovaného progress-baru\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Vráti true v prípade, že aktuálne vlákno je hlavné GUI vlákno
        /// </summary>
        public static bool CurrentThreadIsMainGuiThread
        {
            get
            {
                try
                {
                    if (_MDIParent == null)
                        throw new Exception("Nepovolená operácia. Nebolo nastavené hlavné okno aplikácie.");
                    return MultiThreading.CurrentThreadIsControlThread(_MDIParent);
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní, či aktuálne vlákno je hlavné GUI vlákno\n\n" + ex.Message);
                }
            }
        }

        public static Form MdiParent
        {
            get
            {
                return _MDIParent;
            }
            // A second assignment throws, and so does null, because null is not an IMainForm; the
            // error reaches the caller wrapped with the MDI parent prefix.
            set
            {
                try
                {
                    if (_MDIParent == null)
                    {
                        if (!(value is IMainForm))
                            throw new Exception("Zadané okno neimplementuje rozhranie IMainForm");
                        _MDIParent = value;

                        // _MDIParent is assigned first because this call throws while it is still
                        // null.
                        MainGuiThreadSafeExecution
                        (
                            delegate
                            {
                                MultiThreading.ThreadStarting += MultiThreading_ThreadStarting;
                                MultiThreading.ThreadStarted += MultiThreading_ThreadStarted;
                                MultiThreading.ThreadFinishing += MultiThreading_ThreadFinishing;
                                _MDIParent.Disposed += MDIParent_Disposed;
                            }
                        );
                    }
                    else
                        throw new Exception("Rodičovské okno MDI je už nastavené");
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri nastavovaní rodičovského okna MDI\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Unsubscribes the handlers added by the setter so that the static MultiThreading events
        /// no longer call into this class; _MDIParent still points to the disposed form afterwards.
        /// </summary>
        private static void MDIParent_Disposed(object sender, EventArgs e)
        {
            MultiThreading.ThreadStarting -= MultiThreading_ThreadStarting;
            MultiThreading.ThreadStarted -= MultiThreading_ThreadStarted;
            MultiThreading.ThreadFinishing -= MultiThreading_ThreadFinishing;
            _MDIParent.Disposed -= MDIParent_Disposed;
        }

        /// <summary>
        /// Empty handler; the setter subscribes it together with ThreadStarted and ThreadFinishing.
        /// </summary>
        private static void MultiThreading_ThreadStarting(ThreadInfo threadInfo)
        {
        }

        private static void MultiThreading_ThreadStarted(ThreadInfo threadInfo)
        {
        }

        /// <summary>
        /// Runs for every finishing thread, and handles only threads in the progress-bar group. A
        /// missing ThreadInfo or a missing form throws, and the exception is rethrown with the
        /// thread-finishing prefix.
        /// </summary>
        private static void MultiThreading_ThreadFinishing(ThreadInfo threadInfo)
        {
            try
            {
                MainGuiThreadSafeExecution
                (
                    delegate 
                    {
                        if (threadInfo != null)
                        {
                            if (threadInfo.ThreadGroupName == "BACKGROUND_THREADS_WITH_PROGRESSBAR")
                            {
                                if (threadInfo.PassThisObjectToThreadStartingAndFinishingHandler != null)
                                {
                                    FormInfiniteProgressBarPicture progressBar = (FormInfiniteProgressBarPicture)threadInfo.PassThisObjectToThreadStartingAndFinishingHandler;
                                    try
                                    {
                                        // Clears _progressBar only when the group count read here
                                        // is 1. While other progress-bar threads are still
                                        // counted, the first form stays current.
                                        if (MultiThreading.BackgroundThreadsCount("BACKGROUND_THREADS_WITH_PROGRESSBAR") == 1)
                                            _progressBar = null;
                                    }
                                    finally
                                    {
                                        // Done in finally so the form is queued, marked finished
                                        // and closed even if reading the thread count throws.
                                        // Closing it ends the ShowDialog call in ShowProgressBar.
                                        _closedProgressBars[progressBar] = DateTime.Now;    //zaradí skrytý progressbar do zoznamu, ktorý sa uvoľní z pamäte po určitom čase unpotrebovania (viz. metóda DisposeClosedProgressBars())
                                        progressBar.OperationFinished = true;
                                        progressBar.Close();
                                    }
                                }
                                else throw new Exception("Progressbar nebol nájdený");
                            }                            
                        }
                        else throw new Exception("Informácie o ukončovanom vlákne neboli nájdené");
                    }
                );                
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní ukončovania vlákna\n\n" + ex.Message);
            }
        }
    }
}
