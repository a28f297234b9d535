/*
 * Runs delegates on thread-pool threads through delegate BeginInvoke and counts, for each named
 * group, how many are still running. It also runs calls on a WinForms control's UI thread. Each
 * start creates a ThreadInfo, raises ThreadStarting, increments the group's count under
 * _threadStartingLock, and then raises ThreadStarted. The completion callback
 * MethodThreadFinishing ends the call, raises ThreadFinishing and decrements the same count.
 * Errors from the background method and from the finishing steps go to
 * Exceptions.MainExceptionHandler rather than back to the caller, while errors during start-up are
 * rethrown with the original message appended. The control helpers either run the method directly
 * on the control thread or Invoke it synchronously from other threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using nsExceptions;

namespace nsCommon.Threads
{
    public static class MultiThreading
    {
        /// <summary>
        /// Maps a thread group name to the number of started methods whose completion callback has
        /// not yet decremented it. A group's entry stays at 0 once its threads finish and is never
        /// removed. It is read and written only under _threadStartingLock.
        /// </summary>
        private static Dictionary<string, int> _backgroundThreadsCount = new Dictionary<string, int>();
        /// <summary>
        /// Guards _backgroundThreadsCount across callers starting methods, completion callbacks on
        /// pool threads, and the counting getters.
        /// </summary>
        private static volatile   object       _threadStartingLock     = new object ();

        /// <summary>
        /// Raised on the calling thread before the method is queued. An exception from a handler
        /// aborts the start, so the method never runs and nothing is counted.
        /// </summary>
        public static event Action <ThreadInfo> ThreadStarting;
        /// <summary>
        /// Raised on the calling thread after queuing, so the method may already be running or even
        /// finished. An exception here is rethrown to the caller, although the method still runs
        /// and is counted.
        /// </summary>
        public static event Action <ThreadInfo> ThreadStarted;
        /// <summary>
        /// Raised on the pool thread after EndInvoke and before the count is decremented, so during
        /// these handlers the finishing thread is still counted.
        /// </summary>
        public static event Action <ThreadInfo> ThreadFinishing;

        /// <summary>
        /// Overloads without a group name use ThreadInfo.DefaultThreadGroup, and those without a
        /// pass-through object use null. All of them end in the MethodInvoker overload that takes
        /// both a group name and a pass-through object.
        /// </summary>
        public static void ExecuteMethodInNewThread(MethodInvoker method)
        {
            ExecuteMethodInNewThread(method, ThreadInfo.DefaultThreadGroup);
        }

        public static void ExecuteMethodInNewThread(MethodInvoker method, string threadGroupName)
        {
            ExecuteMethodInNewThread(method, threadGroupName, null);
        }

        public static void ExecuteMethodInNewThread(MethodInvoker method, object passThisObjectToThreadStartingAndFinishingHandler)
        {
            ExecuteMethodInNewThread(method, ThreadInfo.DefaultThreadGroup, passThisObjectToThreadStartingAndFinishingHandler);
        }

        public static void ExecuteMethodInNewThread(Action <object> method, object methodParameter)
        {
            ExecuteMethodInNewThread(method, methodParameter, ThreadInfo.DefaultThreadGroup);
        }

        public static void ExecuteMethodInNewThread(Action <object> method, object methodParameter, string threadGroupName)
        {
            ExecuteMethodInNewThread(method, methodParameter, threadGroupName, null);
        }

        public static void ExecuteMethodInNewThread(Action <object> method, object methodParameter, object passThisObjectToThreadStartingAndFinishingHandler)
        {
            ExecuteMethodInNewThread(method, methodParameter, ThreadInfo.DefaultThreadGroup, passThisObjectToThreadStartingAndFinishingHandler);
        }

        public static void ExecuteMethodInNewThread(MethodInvoker method, string threadGroupName, object passThisObjectToThreadStartingAndFinishingHandler)
        {
            try
            {
                if(method == null) {  throw new Exception("Nebola zadaná žiadna metóda na vykonanie"); }

                // The ThreadInfo is passed as the BeginInvoke state object and comes back as
                // asyncResult.AsyncState in the callback, where its group name selects the counter
                // to decrement.
                ThreadInfo ThreadInfo        = new ThreadInfo(threadGroupName, passThisObjectToThreadStartingAndFinishingHandler);
                if (IsThreadStartingHandlerDefined)
                {
                   ThreadStarting(ThreadInfo);
                }
                lock(_threadStartingLock)
                {
                    // BeginInvoke and the increment share the lock that MethodThreadFinishing
                    // takes before decrementing. Even if the method finishes at once, its
                    // decrement waits until this increment is done, so the count never drops below
                    // zero.
                    method.BeginInvoke(MethodThreadFinishing, ThreadInfo);
                    // The first use of a group creates its entry at 0; for example, two starts in
                    // group "A" give 1 and then 2.
                    if (!_backgroundThreadsCount.ContainsKey(threadGroupName))
                    {
                        _backgroundThreadsCount[threadGroupName] = 0;
                    }
                    _backgroundThreadsCount[threadGroupName] ++;
                }
                if (IsThreadStartedHandlerDefined)
                {
                    ThreadStarted(ThreadInfo);
                }
            }
            catch (System.Exception e)
            {
                // Any failure above, including the null-method check, is rethrown carrying only
                // the inner message, prefixed with this method's own text.
                throw new Exception("Chyba pri spúšťaní zadanej metódy v novom vlákne\n\n" + e.Message);
            }
        }

        public static void ExecuteMethodInNewThread(Action <object> method, object methodParameter, string threadGroupName, object passThisObjectToThreadStartingAndFinishingHandler)
        {
            try
            {
                // The parameter is captured in a closure so the call reuses the MethodInvoker
                // path. Failures come back wrapped twice: once by the inner overload and once
                // here.
                ExecuteMethodInNewThread(delegate{method(methodParameter);}, threadGroupName, passThisObjectToThreadStartingAndFinishingHandler);
            }
            catch(System.Exception e)
            {
                throw new Exception("Chyba pri spúšťaní zadanej metódy s parametrom v novom vlákne\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Completion callback run on the pool thread. The nested finally blocks make each step run
        /// even if the one before it throws: end the call, raise ThreadFinishing, then decrement
        /// the group count.
        /// </summary>
        private static void MethodThreadFinishing(IAsyncResult asyncResult)
        {
            try
            {
                //method must be executed here because the method wraps the thread method, raising exceptions if an error occures during the thread method execution and EndInvoke can raise the raised exception
                ((MethodInvoker)((AsyncResult)asyncResult).AsyncDelegate).EndInvoke(asyncResult);
            }
            catch(Exception e)
            {
                // error handling
                Exceptions.MainExceptionHandler(e);
            }
            finally
            {
                try
                {
                    if (IsThreadFinishingHandlerDefined)
                    {
                        // can raise an exception
                        ThreadFinishing((ThreadInfo)asyncResult.AsyncState);
                    }
                } 
                catch(Exception e) 
                {
                    // error handling
                    Exceptions.MainExceptionHandler(e);
                }
                finally
                {
                    try
                    {
                        lock(_threadStartingLock)
                        {
                            // Errors here, like every other error in this callback, go to
                            // MainExceptionHandler, so nothing propagates out of the pool thread.
                            if(!_backgroundThreadsCount.ContainsKey(((ThreadInfo)asyncResult.AsyncState).ThreadGroupName))
                            {
                                throw new Exception("Neočakávaná chyba - zadaná skupina vlákien neexistuje");
                            }
                            _backgroundThreadsCount[((ThreadInfo)asyncResult.AsyncState).ThreadGroupName] --;
                        }
                    }

                    catch(Exception e) 
                    {
                        // error handling
                        Exceptions.MainExceptionHandler(e);
                    }
                }
            }
        }

        /// <summary>
        /// At design time (LicenseManager.UsageMode not Runtime) the method runs directly, with no
        /// checks on the control. At runtime the control must be given and must pass
        /// IsControlValid. The method then runs inline on the control thread, or on the current
        /// thread once shutdown has started; from any other thread it is Invoked on the control
        /// thread.
        /// </summary>
        public static void ControlThreadSafeExecution(Control control, MethodInvoker method)
        {
            try
            {
                if(LicenseManager.UsageMode == LicenseUsageMode.Runtime)
                {
                    if (control == null)
                    {
                        throw new Exception("Vlákno GUI elementu nenájdené - GUI element nie je zadaný");
                    }
                    if (method == null)
                    {
                        throw new Exception("Nebola zadaná žiadna metóda na vykonanie");
                    }
                    if (!IsControlValid(control))
                    {
                        throw new Exception("GUI element [\"" + control.Name + "\" - " + control.GetType().ToString() + "] nemá vytvorený handle, alebo už bol zrušený");
                    }

                    // While the runtime shuts down (Environment.Exit on the control thread), Mono runs the
                    // controls' finalizers on its own thread; the control thread runs no more messages.
                    if (!CurrentThreadIsControlThread(control) && !Environment.HasShutdownStarted)
                    {
                        // Invoke is synchronous: the caller blocks until the control thread has
                        // run the method, and exceptions from it come back here. Mono wraps them in
                        // TargetInvocationException; the method's own exception goes on, as in .NET.
                        try
                        {
                            control.Invoke(method);
                        }
                        catch (TargetInvocationException e) when (e.InnerException != null)
                        {
                            // Rethrowing the inner exception through ExceptionDispatchInfo keeps
                            // its original stack trace, so the outer catch sees the method's own
                            // exception and message.
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                    else
                    {
                        method();
                    }
                }
                else
                {
                    method();
                }
            }
            catch (System.Exception e)
            {
                // For both inline and Invoked runs, the caller gets the method's message behind
                // this method's prefix.
                throw new Exception("Chyba pri vykonávaní zvolenej metódy vo vlákne GUI elementu\n\n" + e.Message);
            }
        }

        public static void ControlThreadSafeExecution(Control control, Action <object> method, object methodParameter)
        {
            try
            {
                // Wrapping the call in a MethodInvoker reuses all the checks and marshaling of the
                // main overload; methodParameter is captured when the delegate is built.
                MethodInvoker methodToInvoke = delegate() {method(methodParameter);};
                ControlThreadSafeExecution(control, methodToInvoke);
            }
            catch (System.Exception e)
            {
                throw new Exception("Chyba pri vykonávaní zvolenej metódy s parametrom vo vlákne GUI elementu\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Extension forms, so callers can write control.ThreadSafeExecution(...); they add nothing
        /// to ControlThreadSafeExecution.
        /// </summary>
        public static void ThreadSafeExecution(this Control control, MethodInvoker method)
        {
            ControlThreadSafeExecution(control, method);
        }

        public static void ThreadSafeExecution(this Control control, Action<object> method, object methodParameter)
        {
            ControlThreadSafeExecution(control, method, methodParameter);
        }

        /// <summary>
        /// Returns true when InvokeRequired is false, meaning the current thread created the
        /// control's handle. A null or invalid control causes a wrapped exception instead.
        /// </summary>
        public static bool CurrentThreadIsControlThread(Control control)
        {
            try
            {
                if (control == null)
                {
                    throw new Exception("Vlákno GUI elementu nenájdené - GUI element nie je zadaný");
                }
                if (!IsControlValid(control))
                {
                    throw new Exception("GUI element [\"" + control.Name + "\" - " + control.GetType().ToString() + "] nemá vytvorený handle, alebo už bol zrušený");
                }
                return !control.InvokeRequired;
            }
            catch (System.Exception e)
            {
                throw new Exception("Chyba pri zisťovaní, či aktuálne vlákno je vlákno GUI-elementu\n\n" + e.Message);
            }
        }

        /// <summary>
        /// While the main form is disposing or disposed, or the application is shutting down, every
        /// control counts as valid, so calls are not refused during teardown. Otherwise a control
        /// needs a created handle and must be neither disposing nor disposed.
        /// </summary>
        private static bool IsControlValid(Control control)
        {
            if (!(ThisApplication.IsMainFormDisposing || ThisApplication.IsMainFormDisposed || ThisApplication.IsShuttingDown))
            {
                if (!control.IsHandleCreated)
                {
                    return false;
                }
                if (control.Disposing || control.IsDisposed)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsThreadStartingHandlerDefined
        {
            get
            {
                return ThreadStarting != null;
            }
        }

        public static bool IsThreadStartedHandlerDefined
        {
            get
            {
                return ThreadStarted != null;
            }
        }

        public static bool IsThreadFinishingHandlerDefined
        {
            get
            {
                return ThreadFinishing != null;
            }
        }

        /// <summary>
        /// Returns 0 both for a group that was never started and for one whose threads have all
        /// finished.
        /// </summary>
        public static int BackgroundThreadsCount(string threadGroupName)
        {
            lock (_threadStartingLock)
            {
                if (_backgroundThreadsCount.ContainsKey(threadGroupName))
                {
                    return _backgroundThreadsCount[threadGroupName];
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sums every group's count while holding the lock, so the total reflects one consistent
        /// moment; for example, groups at 2 and 0 give 2.
        /// </summary>
        public static int AllBackgroundThreadsCount
        {
            get
            {
                try
                {
                    int Result = 0;
                    lock(_threadStartingLock)
                    {
                        foreach (KeyValuePair<string, int> Item in _backgroundThreadsCount)
                        {
                            Result += Item.Value;
                        }
                    }
                    return Result;
                }
                catch(System.Exception e)
                {
                    throw new Exception("Chyba pri zisťovaní celkového počtu spustených vlákien aplikácie\n\n" + e.Message);
                }
            }
        }
    }
}
