using System;
using System.Windows.Forms;
using nsComponents.Forms;

namespace nsCommon.MDI
{
  public static partial class MDI
  {
    /// <summary>
    /// Shows the window formName (formName_postfix). An open one is brought forward; otherwise it is
    /// created from its class name, initialised, given its data and shown as an MDI child. With a parent
    /// form it is a modal window of that parent: the parent is locked (unless it is the main window) and
    /// onModalFormClosedHandler gets the result when the window closes.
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
          return;
        }

        if (parentForm != null && parentForm != MdiParent && !UnlockParentFormLockedOnlyByImplicitModalForms(parentForm))
          throw new Exception("Rodičovské okno má otvorené iné modálne okno");

        CreateForm(dllName, formName, formNamePostfix, initParameters, ref parentForm, false);
        form = FindForm(formName, formNamePostfix);
        if (form == null)
          return; // the window is just being created by another call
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

        if (FormCreated != null)
          FormCreated(form, EventArgs.Empty);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zobrazovaní okna " + formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty) + "\n\n" + ex.Message);
      }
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

        if (form is FormBase)
          ((FormBase)form).Init(initParameters);
      }
      finally
      {
        _formsBeingCreated.Remove(name);
      }
    }
  }
}
