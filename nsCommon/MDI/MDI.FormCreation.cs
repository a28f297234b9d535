using System;
using System.Collections.Generic;
using System.Windows.Forms;
using nsComponents.Forms;

namespace nsCommon.MDI
{
  public static partial class MDI
  {
    /// <summary>
    /// Shows the window formName (formName_postfix). An open one is brought forward and given the asked
    /// record (recordId -3, the open-windows list's, only brings it forward); otherwise it is created from
    /// its class name, initialised, given its data and shown as an MDI child. With a parent form it is a
    /// modal window of that parent: the parent is locked (unless it is the main window) and
    /// onModalFormClosedHandler gets the result when the window closes. A window whose opening fails is
    /// let go with what was registered for it, so that the next call creates it anew.
    /// </summary>
    private static void ShowFormInternal(string dllName, string formName, string formNamePostfix, object[] initParameters, int recordId, object showDataInfo,
                                         Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      try
      {
        Form form = FindForm(formName, formNamePostfix);
        if (form != null)
        {
          MainGuiThreadSafeExecution(new MethodInvoker(() => { form.Activate(); }));
          if (recordId != -3 && form is FormBase)
            ((FormBase)form).ShowData(recordId, showDataInfo);
          return;
        }

        if (parentForm != null && parentForm != MdiParent && !UnlockParentFormLockedOnlyByImplicitModalForms(parentForm))
          throw new Exception("Rodičovské okno má otvorené iné modálne okno");

        CreateForm(dllName, formName, formNamePostfix, initParameters, ref parentForm, false);
        form = FindForm(formName, formNamePostfix);
        if (form == null)
          return; // the window is just being created by another call
        try
        {
          AddFormClosedHandler(formName, formNamePostfix, false); // windows that depend on it reload when it closes

          if (parentForm != null)
          {
            _modalFormsInfo[form.Name] = new ModalFormInfo(form, parentForm, onModalFormClosedHandler);
            if (parentForm != MdiParent && !IsParentFormLocked(parentForm))
              LockParentFormForModal(parentForm);
            MainGuiThreadSafeExecution(new MethodInvoker(() => { form.FormClosed += new FormClosedEventHandler(ModalForm_FormClosed); }));
          }

          if (form is FormBase)
            ((FormBase)form).ShowData(recordId, showDataInfo);

          MainGuiThreadSafeExecution(new MethodInvoker(() =>
          {
            form.Show();
            form.Activate();
          }));
        }
        catch (Exception)
        {
          if (_modalFormsInfo.ContainsKey(form.Name))
          {
            if (parentForm != MdiParent && IsParentFormLocked(parentForm) && !HasModalSibling(form))
              UnlockParentFormForModal(parentForm);
            _modalFormsInfo.Remove(form.Name);
          }
          MainGuiThreadSafeExecution(new MethodInvoker(() => { form.Dispose(); }));
          throw;
        }

        if (FormCreated != null)
          FormCreated(form, EventArgs.Empty);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zobrazovaní okna " + formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty) + "\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Under Mono a shown modal window (the progress window, a message box) disables every other open window, and a
    /// control inherits that; on Windows the controls keep the states the program set. Reads on the GUI thread with
    /// the control and its parents enabled, as on Windows.
    /// </summary>
    public static T ReadAsEnabled<T>(Control control, Func<T> read)
    {
      T value = default(T);
      MainGuiThreadSafeExecution(new MethodInvoker(() =>
      {
        List<Control> parents = new List<Control>(), disabledParents = new List<Control>();
        for (Control c = control; c != null; c = c.Parent)
          parents.Insert(0, c);
        foreach (Control c in parents) // from the main window down
          if (!c.Enabled) { disabledParents.Add(c); c.Enabled = true; }
        value = read();
        disabledParents.ForEach(c => c.Enabled = false);
      }));
      return value;
    }

    /// <summary>
    /// Creates the window from its class name (the class name decides which type is made), names it
    /// formName_postfix, hooks the MDI events and runs its Init. A hidden window is kept aside and not
    /// made an MDI child.
    /// </summary>
    private static void CreateForm(string dllName, string formName, string formNamePostfix, object[] initParameters, ref Form parentForm, bool hidden)
    {
      string name = formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty);
      if (_formsBeingCreated.Contains(name))
        return;

      _formsBeingCreated.Add(name);
      try
      {
        Form form = null;
        MainGuiThreadSafeExecution(new MethodInvoker(() =>
        {
          form = DynamicObject.Create<Form>(dllName, formName);
          form.Name = name;
          if (DefaultChildWindowIcon != null)
            form.Icon = DefaultChildWindowIcon;
          if (!hidden)
            form.MdiParent = MdiParent;
          form.GotFocus += new EventHandler(Form_GotFocus);
          form.Activated += new EventHandler(Form_GotFocus);
          form.FormClosed += new FormClosedEventHandler(Form_FormClosed);
          form.Disposed += new EventHandler(Form_Disposed);
        }));

        if (hidden)
          _hiddenForms[name] = form;

        try
        {
          if (form is FormBase)
            ((FormBase)form).Init(initParameters);
        }
        catch (Exception)
        {
          _hiddenForms.Remove(name); // a window whose Init failed is let go, so that the next call creates it anew
          MainGuiThreadSafeExecution(new MethodInvoker(() => { form.Dispose(); }));
          throw;
        }
      }
      finally
      {
        _formsBeingCreated.Remove(name);
      }
    }
  }
}
