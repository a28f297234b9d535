/*
 * Records the Enabled flag of a control and, recursively, of every control it contains, building a
 * tree of snapshots when constructed. ResumeStatus later writes each recorded flag back, parent
 * before children, through MDI.MainGuiThreadSafeExecution. Errors at either stage are rethrown as
 * a new exception whose text joins a fixed prefix with the original message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace nsCommon.MDI
{
    public class EnabledStatusKeeper
    {
        private Control _control;
        private bool _enabled;
        /// <summary>
        /// One snapshot per direct child, each holding its own children, so the whole subtree is
        /// captured at construction time.
        /// </summary>
        private List<EnabledStatusKeeper> _childControlsStatus = new List<EnabledStatusKeeper>();
        public EnabledStatusKeeper(Control control)
        {
            try
            {
                _control = control;
                _enabled = control.Enabled;
                foreach (Control childControl in control.Controls)
                {
                    _childControlsStatus.Add(new EnabledStatusKeeper(childControl));
                }

            }
            catch (Exception ex)
            {
                // A null control fails at control.Enabled and ends up here; only the message text
                // of the caught exception is carried over.
                throw new Exception("Chyba pri inicializácii objektu triedy EnabledStatusKeeper\n\n" + ex.Message);
            }
        }

        public Control CheckedControl
        {
            get { return _control; }
        }

        public bool Enabled
        {
            get { return _enabled; }
        }
        public List<EnabledStatusKeeper> ChildControlsStatus
        {
            get { return _childControlsStatus; }
        }

        public void ResumeStatus()
        {
            try
            {
                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate
                {
                    // A control whose Parent is null is skipped, but its children are still
                    // visited by the loop below.
                    if (_control != null && _control.Parent != null)
                    {
                        _control.Enabled = _enabled;
                    }
                }));
                foreach (EnabledStatusKeeper childControlStatus in _childControlsStatus)
                {
                    childControlStatus.ResumeStatus();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri navracaní stavu 'Enabled' pre zvolený objekt\n\n" + ex.Message);
            }
        }
    }


}
