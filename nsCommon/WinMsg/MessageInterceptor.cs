/*
 * Attaches to a control's window handle as a NativeWindow, so every message sent to the control
 * first comes through WndProc here. Subscribers to MessageReceived see each message and may change
 * it, and the message is then passed on unless the interrupt rules hold it back. The handle's
 * lifetime drives the attachment: with no handle yet, attaching waits for HandleCreated; a
 * recreated handle is dropped and attached again; a destroyed handle frees the control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using nsConstants;
using nsExceptions;
using nsCommon.Threads;

namespace nsCommon.WinMsg {
    public class MessageInterceptor : NativeWindow {
        private Control _spiedControl;
        private bool _isSpying;
        private bool _interruptMessages;

        /// <summary>
        /// Message codes that may be held back; the list is handed out by InterruptedMessages for
        /// callers to fill, and duplicates do no harm because only Contains is used.
        /// </summary>
        private List<WindowsMessages> _interruptedMessages = new List<WindowsMessages>();

        public MessageInterceptor() {
            
        }

        public MessageInterceptor(Control spiedControl): this() {
            this.SpiedControl = spiedControl;
        }

        public Control SpiedControl {
            get { return _spiedControl; }
            // Any earlier control is detached first, so one interceptor watches at most one
            // control; setting null leaves it detached. Failures are rethrown as a plain Exception
            // carrying the inner message.
            set {
                try {
                    if(_spiedControl != null) FreeSpiedControl();
                    _spiedControl = value;
                    if(_spiedControl == null) return;

                    if(_spiedControl.IsHandleCreated) ActivateSpying();
                    else _spiedControl.HandleCreated += SpiedControl_HandleCreated;
                }
                catch(Exception ex) {
                    throw new Exception("Chyba pri nastavovaní odpočúvaného objektu" + "\n\n" + ex.Message);
                }
            }
        }

        private void SpiedControl_HandleCreated(object sender, EventArgs e) {
            // Unsubscribes at once, so a later handle recreation does not attach twice through
            // this handler.
            _spiedControl.HandleCreated -= SpiedControl_HandleCreated;

            ActivateSpying();
        }

        private void SpiedControl_HandleDestroyed(object sender, EventArgs e) {
            // During handle recreation the control stays assigned: the old handle is released and
            // HandleCreated is awaited, so watching resumes on the new handle; any other
            // destruction frees the control completely.
            if(_spiedControl != null && _spiedControl.RecreatingHandle) {
                _spiedControl.HandleDestroyed -= SpiedControl_HandleDestroyed;
                ReleaseHandle();
                _isSpying = false;
                _spiedControl.HandleCreated += SpiedControl_HandleCreated;
            }
            else FreeSpiedControl();
        }

        private void ActivateSpying() {
            try {
                MultiThreading.ThreadSafeExecution(_spiedControl, new MethodInvoker(() => {
                    // A NativeWindow holds one handle, so any handle still held is released before
                    // the new one is assigned.
                    if(Handle != IntPtr.Zero) ReleaseHandle();
                    AssignHandle(_spiedControl.Handle);

                    _spiedControl.HandleDestroyed += SpiedControl_HandleDestroyed;
                    _isSpying = true;
                }));
            }
            catch(Exception ex) {
                throw new Exception("Chyba pri aktivovaní odpočúvania zvoleného objektu" + "\n\n" + ex.Message);
            }
        }

        private void FreeSpiedControl() {
            try {
                if(_spiedControl != null) {
                    // _isSpying tells which event is subscribed: HandleDestroyed once attached,
                    // HandleCreated while waiting for a handle.
                    if(_isSpying) _spiedControl.HandleDestroyed -= SpiedControl_HandleDestroyed;
                    else _spiedControl.HandleCreated -= SpiedControl_HandleCreated;

                    _spiedControl = null;
                }

                ReleaseHandle();
                _isSpying = false;
            }
            catch(Exception ex) {
                throw new Exception("Chyba pri uvoľňovaní odpočúvaného objektu" + "\n\n" + ex.Message);
            }
        }

        public bool IsSpying { get { return _isSpying; } }
        
        public bool InterruptMessages {
            get { return _interruptMessages; }
            set { _interruptMessages = value; }
        }

        public List<WindowsMessages> InterruptedMessages { get { return _interruptedMessages; } }

        public event MessageReceivedHandler MessageReceived;
        public delegate void MessageReceivedHandler(MessageInterceptor sender, Control spiedControl, ref Message message);

        public event MessageInterruptConditionHandler EvaluateMessageInterruptCondition;
        public delegate bool MessageInterruptConditionHandler(MessageInterceptor sender, Control spiedControl, ref Message message);

        protected override void WndProc(ref Message message) {
            // While detached, or still waiting for a handle, messages go straight on and no event
            // is raised.
            if(_spiedControl != null && _isSpying) {
                try {
                    if(MessageReceived != null) MessageReceived(this, _spiedControl, ref message);
                }
                catch(Exception ex) {
                    // A failing subscriber is reported and does not stop the message from being
                    // passed on.
                    Exceptions.MainExceptionHandler(ex);
                }

                // The message is held back only when interrupting is on, its code is in the list,
                // and the condition handler is absent or returns true. For example, with a listed
                // code and a handler returning false, the message still goes on. With several
                // condition subscribers, only the last one's result counts.
                if(!_interruptMessages || !_interruptedMessages.Contains((WindowsMessages)message.Msg) || EvaluateMessageInterruptCondition != null && !EvaluateMessageInterruptCondition(this, _spiedControl, ref message)) PassOn(ref message);
            }
            else PassOn(ref message);
        }

        /// <summary>
        /// On Windows the message goes on down the chain of subclassing windows to the control. Mono hands
        /// each message to every window of the handle, the control's own first (FromHandle answers with it):
        /// passing it on there would run the default handling twice (a form's WM_NCCALCSIZE shrinks its
        /// client area again, and the buttons of an MDI child's title bar then miss their clicks).
        /// </summary>
        private void PassOn(ref Message message) {
            if(NativeWindow.FromHandle(Handle) is MessageInterceptor) base.WndProc(ref message);
        }

        public void InjectMessage(ref Message message) {
            // The injected message goes through the same event and interrupt rules as a real one.
            WndProc(ref message);
        }

        public void UnregisterAllMessageReceivedEventHandlers() {
            // Clears only MessageReceived; condition subscribers stay.
            MessageReceived = null;
        }
    }
}
