/*
 * Manages the MDI child windows of the main form. It creates and shows them by library and form
 * name, finds them by name with an optional postfix, and closes them. It also keeps a parent form
 * locked while it has modal children open: the parent's controls are disabled, user closes are
 * refused and the modal is kept in front. Static dictionaries and lists hold the modal forms with
 * their parents and close callbacks, the locked parents with their saved Enabled state, a
 * name-to-form map of hidden forms, and the dependencies between a dependent form and a control on
 * another form. When a dependent child closes, ChildForm_FormClosed reloads each referencing
 * control still hosted on a found form, and ShowAndCloseFormSimulation runs the same reload
 * without the user opening the form. GUI changes go through MDIx's main-thread and progress-bar
 * helpers, and MdiParent must be set before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using nsInterfaces;
using nsComponents.Forms;
using nsCommon.MDI.Threads;
using nsEnums;
using nsAppObjects;

namespace nsCommon.MDI
{
  public static partial class MDI
  {
    /// <summary>
    /// Starts at -1; the two properties below store and return whatever value is assigned, with no
    /// range check.
    /// </summary>
    private static int _maxWindowWidth = -1;
    private static int _maxWindowHeight = -1;

    public static int MaxWindowHeight { get { return _maxWindowHeight; } set { _maxWindowHeight = value; } }
    public static int MaxWindowWidth { get { return _maxWindowWidth; } set { _maxWindowWidth = value; } }

    #region Prebratie alebo uvoľnenie niektorých metód triedy nsCommon.MDI.Threads.MDIx
    /// <summary>
    /// These members only forward to MDIx, so callers of MDI need not reference the threading
    /// class; marshalling, message boxes, dialogs and the progress bar behave as MDIx implements
    /// them.
    /// </summary>
    public static bool CurrentThreadIsMainGuiThread { get { return MDIx.CurrentThreadIsMainGuiThread; } }

    /// <summary>
    /// Every GUI change in this class goes through one of these overloads, since much of its work
    /// runs inside ShowProgressBar delegates; the second overload passes one object argument to the
    /// delegate.
    /// </summary>
    public static void MainGuiThreadSafeExecution(MethodInvoker method)
    {
      MDIx.MainGuiThreadSafeExecution(method);
    }
    public static void MainGuiThreadSafeExecution(Action<object> method, object methodParameter)
    {
      MDIx.MainGuiThreadSafeExecution(method, methodParameter);
    }
    public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return MDIx.ShowMessageBox(text, caption, buttons, icon);
    }
    public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
                                              MessageBoxDefaultButton defaultButton)
    {
      return MDIx.ShowMessageBox(text, caption, buttons, icon, defaultButton);
    }
    /// <summary>
    /// Extension form of ShowDialog, so a dialog can be shown as dialogForm.MdiShowDialog(); the
    /// result comes straight from MDIx.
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
      return MDIx.ShowDialog(dialogForm);
    }
    public static DialogResult ShowDialog(CommonDialog dialogForm)
    {
      return MDIx.ShowDialog(dialogForm);
    }
    /// <summary>
    /// The MethodInvoker overload runs the given work under the progress bar; ShowForm,
    /// ModalForm_FormClosed and ChildForm_FormClosed all wrap their work this way.
    /// </summary>
    public static void ShowProgressBar(MethodInvoker backgroundProcess)
    {
      MDIx.ShowProgressBar(backgroundProcess);
    }
    public static void ShowProgressBar(string message)
    {
      MDIx.ShowProgressBar(message);
    }
    #endregion

    /// <summary>
    /// True as soon as any MDI child is maximized, false when none is or there are no children; an
    /// unset MdiParent surfaces as the wrapped exception. Lock and unlock read it to leave
    /// ControlBox alone while a child is maximized.
    /// </summary>
    public static bool IsMaximized
    {
      get
      {
        try
        {
          foreach (Form childForm in MdiParent.MdiChildren)
            if (childForm.WindowState == FormWindowState.Maximized)
              return true;
          return false;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri zisťovaní, či sú MDI okná v rámci hlavného okna maximalizované" + "\n\n" + ex.Message);
        }
      }
    }

    /// <summary>
    /// Keyed by the modal form's Name; each entry links the modal form to its parent and optional
    /// close callback and is removed at the end of ModalForm_FormClosed.
    /// </summary>
    private static Dictionary<string, ModalFormInfo> _modalFormsInfo = new Dictionary<string, ModalFormInfo>(); // meno, ModalFormInfo
    /// <summary>
    /// Keyed by the locked parent's Name; the presence of a key is what IsParentFormLocked tests,
    /// and the value restores the controls' Enabled state on unlock.
    /// </summary>
    private static Dictionary<string, EnabledStatusKeeper> _parentFormsInfo = new Dictionary<string, EnabledStatusKeeper>(); // meno, EnabledStatusKeeper
    /// <summary>
    /// Links between a dependent form, given by name plus postfix, and a control on another form
    /// that is reloaded when the dependent form closes.
    /// </summary>
    private static List<FormDependency> _formDependencies = new List<FormDependency>();
    private static List<string> _formsBeingCreated = new List<string>();
    /// <summary>
    /// Keyed by full form name; FindForm searches it after the MDI children, and an entry is
    /// dropped only when that form really closes.
    /// </summary>
    private static Dictionary<string, Form> _hiddenForms = new Dictionary<string, Form>(); // meno, Form


    /// <summary>
    /// The meaning of addHandler depends on whether a dependency for this exact name and postfix is
    /// already registered. With true, ChildForm_FormClosed is attached only when none exists, so
    /// only the first RegisterFormDependency call subscribes. With false, it is attached only when
    /// one does exist, which re-subscribes after a simulated close. Nothing happens if the form
    /// isn't found.
    /// </summary>
    private static void AddFormClosedHandler(string formName, string formNamePostfix, bool addHandler)
    {
      Form childForm = FindForm(formName, formNamePostfix);
      if (childForm != null)
        foreach (FormDependency fd in _formDependencies)
          if (fd.DependentFormName == formName && fd.DependentFormNamePostfix == formNamePostfix)
          {
            // Example: addHandler true with a matching dependency present becomes false, so there
            // is no second subscription; addHandler false with a match becomes true.
            addHandler = !addHandler;
            break;
          }
      if (addHandler && childForm != null)
        MainGuiThreadSafeExecution(new MethodInvoker(() => { childForm.FormClosed += new FormClosedEventHandler(ChildForm_FormClosed); }));
    }
    #region Simulácia Open a Close okna
    /// <summary>
    /// Returns the controls that ChildForm_FormClosed reported, either reloaded or, for a deleted
    /// record, merely referencing the form.
    /// </summary>
    public static List<Control> ShowAndCloseFormSimulation(string dllName, string formName, int recordId)
    {
      return ShowAndCloseFormSimulation(dllName, formName, string.Empty, recordId);
    }
    public static List<Control> ShowAndCloseFormSimulation(string dllName, string formName, string formNamePostfix, int recordId)
    {
      return ShowAndCloseFormSimulation(dllName, formName, formNamePostfix, recordId, null);
    }
    public static List<Control> ShowAndCloseFormSimulation(string dllName, string formName, string formNamePostfix, 
                                                           int recordId, List<Control> controlsForbiddenToReload)
    {
      try
      {
        List<Control> controlsReloaded = new List<Control>();
        Form childForm = FindForm(formName, formNamePostfix);
        // Only IForm forms expose RecordId and RecordDeleted, which the branch for an existing
        // form needs.
        if (childForm != null && !(childForm is IForm))
          throw new Exception("Zadané okno musí implementovať rozhranie IForm");

        if (childForm == null) // vytvorenie okna a jeho následné zatvorenie
        {
          // The form is created hidden only so it can be closed at once, and the explicit
          // ChildForm_FormClosed call below returns the list of affected controls to the caller.
          CreateForm(dllName, formName, formNamePostfix, null, true); // vytvorenie
          childForm = FindForm(formName, formNamePostfix);
          if (childForm != null)
          {
            CloseForm(formName, formNamePostfix); // jeho otvorenie už nie je potrebné, takže je hneď zatvorené
            controlsReloaded = ChildForm_FormClosed(childForm, new FormClosedEventArgs(CloseReason.None), controlsForbiddenToReload);
          }
          else
            throw new Exception("Vytvorené okno nebolo nájdené");
        }
        else // okno už existuje
        {
          // If the open form shows the deleted record, DeletedRecord reports its referencing
          // controls without reloading them. Any other open form only gets its referencing
          // controls reloaded and stays open. Neither mode detaches the form's FormClosed handler.
          controlsReloaded = ChildForm_FormClosed(childForm, new FormClosedEventArgs(CloseReason.None), controlsForbiddenToReload,
            ((IForm)childForm).RecordId == recordId ? FormClosedExecution.DeletedRecord : FormClosedExecution.OnlyReloadReferencingControl);
          // The matching form is flagged and then closed; CloseForm still refuses while the form
          // is locked by modal children.
          if (((IForm)childForm).RecordId == recordId)
          {
            ((IForm)childForm).RecordDeleted = true;
            CloseForm(formName, formNamePostfix);
          }
        }

        return controlsReloaded;
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri simulovaní otvorenia a zatvorenia okna" + "\n\n" +
                            formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty) +
                            "\n\n" + ex.Message);
      }
    }
    #endregion

    #region Definícia, rozoznávanie a spracovanie vystupov z modálnych okien

    /// <summary>
    /// Activating a locked parent brings the parent forward and then each of its still-open modal
    /// children in front again, so the modal stays on top. Throws when the parent has no modal
    /// entry in _modalFormsInfo.
    /// </summary>
    private static void ParentFormForModal_Activated(object sender, EventArgs e)
    {
      try
      {
        MainGuiThreadSafeExecution(new MethodInvoker(() => {((Form)sender).BringToFront();}));

        int parentCount = 0;
        foreach (KeyValuePair<string, ModalFormInfo> mfi in _modalFormsInfo)
          if (mfi.Value.ParentForm == (Form)sender)
          {
            Form modalForm = FindForm(mfi.Key);
            if (modalForm == null)
              throw new Exception("Nepodarilo sa nájsť príslušné modálne okno");
            // A modal that is disposing, disposed or already has a DialogResult is on its way out,
            // so it is not brought forward.
            if (!modalForm.Disposing && !modalForm.IsDisposed && modalForm.DialogResult == DialogResult.None)
              MainGuiThreadSafeExecution(new MethodInvoker(() => {modalForm.BringToFront();})); // modálnemu oknu vráti focus
            parentCount++;
          }
        if (parentCount == 0)
          throw new Exception("V zozname modálnych okien sa nepodarilo nájsť žiadne modálne okno prislúchajúce danému rodičovskému oknu");
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovaní vstupu v rodičovskom okne modálneho okna" + "\n\n" + ex.Message);
      }
    }
    
    private static void ParentFormForModal_FormClosing(object sender, FormClosingEventArgs e)
    {
      try
      {
        // Cancels a user close of a locked parent, Alt+F4 included, unless the application is
        // shutting down; other close reasons pass through.
        if (IsParentFormLocked((Form)sender) && !ThisApplication.IsShuttingDown && e.CloseReason == CloseReason.UserClosing) // pri zatváraní okna aj pri použití Alt+F4
        {
          e.Cancel = true; // aby nedošlo k zatvoreniu aktuálneho okna
          ShowMessageBox("Okno nie je možné zatvoriť, keďže existujú otvorené dcérske modálne okná prislúchajúce k danému oknu." +
                  "\nNajskôr zatvorte dcérske modálne okná.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      catch (Exception ex)
      {
        // Errors are rethrown only for ordinary closes; during application exit, MDI parent
        // closing, task manager or Windows shutdown they are swallowed so the shutdown continues.
        if (e.CloseReason != CloseReason.ApplicationExitCall && e.CloseReason != CloseReason.MdiFormClosing && 
            e.CloseReason != CloseReason.TaskManagerClosing && e.CloseReason != CloseReason.WindowsShutDown)
          throw new Exception("Chyba pri zatváraní okna " + ((Form)sender).Name + "\n\n" + ex.Message);
      }
    }
    
    /// <summary>
    /// Runs the close logic for a modal form that hasn't actually closed; the null event args mark
    /// it as a simulation, which skips bringing the parent forward.
    /// </summary>
    private static void ModalForm_FormClosed_Simulation(Form modalForm)
    {
      ModalForm_FormClosed(modalForm, null);
    }
    
    /// <summary>
    /// Closing path of a modal form, run under the progress bar. It calls the optional callback
    /// with the form's DialogResult and ReturnValue, unlocks the parent if this was its last modal
    /// child, unsubscribes and drops the entry. The finally block does this cleanup even when the
    /// callback throws.
    /// </summary>
    private static void ModalForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      ShowProgressBar(new MethodInvoker(() => {
      try
      {
        #region Nastavenie premenných
        Form modalForm = (Form)sender;
        // When the parent is MdiParent itself, the parent is neither brought forward nor unlocked
        // here.
        bool childOfMdiParent = _modalFormsInfo[modalForm.Name].ParentForm == MdiParent;
        bool simulation = e == null;

        // While the callback for this form is still running, a second close notification returns
        // at once instead of calling it again or removing the entry.
        if (_modalFormsInfo[modalForm.Name].OnModalFormClosedHandler != null &&
            _modalFormsInfo[modalForm.Name].IsOnModalFormClosedHandlerBeingProcessed) // chráni pred opätovným spracovaním počas behu OnModalFormClosedHandler
          return;
        #endregion

        if (!_modalFormsInfo.ContainsKey(modalForm.Name))
          throw new Exception("Zatvárané okno sa nepodarilo nájsť v zozname modálnych okien");
        // The parent is brought forward only when no other modal child of the same parent remains;
        // otherwise that sibling keeps the focus.
        if (!childOfMdiParent && !simulation)
          if (!HasModalSibling(modalForm))
          {
            MainGuiThreadSafeExecution(new MethodInvoker(() => {_modalFormsInfo[modalForm.Name].ParentForm.BringToFront();})); // rodičovskému oknu vráti focus
          }

        try
        {
          if (_modalFormsInfo[modalForm.Name].OnModalFormClosedHandler != null && !_modalFormsInfo[modalForm.Name].IsOnModalFormClosedHandlerBeingProcessed)
          {
            if (modalForm is IModalForm)
            {
              // The flag is set only around the handler call. If the handler throws, the cleanup
              // below still runs, resets the flag and removes the entry.
              _modalFormsInfo[modalForm.Name].IsOnModalFormClosedHandlerBeingProcessed = true;
              // The form must implement IModalForm, since ReturnValue is read through that
              // interface.
              _modalFormsInfo[modalForm.Name].OnModalFormClosedHandler(modalForm.DialogResult, ((IModalForm)modalForm).ReturnValue);
            }
            else
              throw new Exception("Pre spracovanie návratovej hodnoty modálneho okna musí dané okno implementovať rozhranie IModalForm");
          }
        }
        finally
        {
          _modalFormsInfo[modalForm.Name].IsOnModalFormClosedHandlerBeingProcessed = false;

          // HasModalSibling runs before this entry is removed, so it counts only other modals.
          // Example: parent P has modals A and B; closing A leaves P locked, and closing B then
          // finds no sibling and unlocks P.
          if (!childOfMdiParent && !HasModalSibling(modalForm))
            UnlockParentFormForModal(_modalFormsInfo[modalForm.Name].ParentForm); // v rodičovskom okne sa opäť povolia GUI elementy
          
          // Detaching here keeps a later FormClosed of the same form from reaching this handler
          // after its entry is gone.
          MainGuiThreadSafeExecution(new MethodInvoker(() => {modalForm.FormClosed -= new FormClosedEventHandler(ModalForm_FormClosed);}));
          _modalFormsInfo.Remove(modalForm.Name); // modálne okno sa zatvorilo úplne
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zatváraní modálneho okna" + "\n\n" + ex.Message);
      }}));
    }
    
    /// <summary>
    /// True when another entry in _modalFormsInfo has the same parent; modalForm must itself have
    /// an entry, otherwise the dictionary lookup throws.
    /// </summary>
    private static bool HasModalSibling(Form modalForm)
    {
      foreach (KeyValuePair<string, ModalFormInfo> mfi in _modalFormsInfo)
        if (mfi.Key != modalForm.Name && mfi.Value.ParentForm == _modalFormsInfo[modalForm.Name].ParentForm)
          return true;
      return false;
    }

    /// <summary>
    /// Dočasne znemožní akýkoľvek prístup k vybraným GUI elementom
    /// </summary>
    private static void DisableControls(Control.ControlCollection controls)
    {
      try
      {
        // Depth first: each control is disabled and then its own children, so every nested control
        // gets Enabled false, not just the top-level ones.
        foreach (Control control in controls)
        {
          MainGuiThreadSafeExecution(new MethodInvoker(() => {control.Enabled = false;}));
          DisableControls(control.Controls); // viac vnorené elementy
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri vyšeďovaní GUI elementov rodičovského okna pre modálne okno" + "\n\n" + ex.Message);
      }
    }
    
    /// <summary>
    /// Uzamknutie rodičovského okna bráni prístupu k jeho GUI elementom
    /// </summary>
    private static void LockParentFormForModal(Form parentFormForModal)
    {
      try
      {
        // The Enabled state is captured before DisableControls runs; capturing afterwards would
        // record everything as disabled, and ResumeStatus could not restore it. Assigning by key
        // replaces a keeper already stored under the same name.
        _parentFormsInfo[parentFormForModal.Name] = ReadAsEnabled(parentFormForModal, () => new EnabledStatusKeeper(parentFormForModal)); // uchovanie pôvodného stavu prvku
        // ControlBox is hidden only while no MDI child is maximized.
        MainGuiThreadSafeExecution(new MethodInvoker(() => { if (!IsMaximized) parentFormForModal.ControlBox = false; })); // nastavenie ControlBox na false
        // Activated keeps the modal in front and FormClosing refuses user closes; both handlers
        // are removed again in UnlockParentFormForModal.
        MainGuiThreadSafeExecution(new MethodInvoker(() => {parentFormForModal.Activated += new EventHandler(ParentFormForModal_Activated);
        parentFormForModal.FormClosing += new FormClosingEventHandler(ParentFormForModal_FormClosing);})); // prevencia aktivácie rodičovského okna + prevencia zatvorenia rodičovského okna
        DisableControls(parentFormForModal.Controls); // nastavanie Enabled elementov rodičovského okna na false
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri uzamykaní rodičovského okna pre modálne okno" + "\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Undoes the lock: ControlBox back, Enabled states restored, entry removed so
    /// IsParentFormLocked turns false, handlers detached. Throws if the form isn't locked.
    /// </summary>
    private static void UnlockParentFormForModal(Form parentFormForModal)
    {
      try
      {
        if (!IsParentFormLocked(parentFormForModal))
          throw new Exception("Rodičovské okno zatváraného modálneho okna sa nepodarilo nájsť v zozname rodičovských okien");
        // ControlBox is set to true rather than to a saved value, and only when no child is
        // maximized.
        MainGuiThreadSafeExecution(new MethodInvoker(() => {if (!IsMaximized) parentFormForModal.ControlBox = true;})); // revert do pôvodného stavu
        _parentFormsInfo[parentFormForModal.Name].ResumeStatus(); // GUI elementy sa vrátia do pôvodného stavu
        _parentFormsInfo.Remove(parentFormForModal.Name);
        MainGuiThreadSafeExecution(new MethodInvoker(() => {parentFormForModal.Activated -= new EventHandler(ParentFormForModal_Activated);
          parentFormForModal.FormClosing -= new FormClosingEventHandler(ParentFormForModal_FormClosing);}));
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri odomykaní rodičovského okna pre modálne okno" + "\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Zisťuje, či je rodičovské okno modálneho okna zamknuté
    /// </summary>
    public static bool IsParentFormLocked(string formName)
    {
      return IsParentFormLocked(formName, string.Empty);
    }
    /// <summary>
    /// Resolves the form through FindForm, including its postfix fallback, and tests the resolved
    /// form's Name. So "Orders" with postfix "2" reports the lock of a form named "Orders" when no
    /// "Orders_2" exists.
    /// </summary>
    public static bool IsParentFormLocked(string formName, string formNamePostfix)
    {
      Form form = FindForm(formName, formNamePostfix);
      return form != null && _parentFormsInfo.ContainsKey(form.Name);
    }
    private static bool IsParentFormLocked(Form parentFormForModal)
    {
      return parentFormForModal != null ? _parentFormsInfo.ContainsKey(parentFormForModal.Name) : false;
    }

    /// <summary>
    /// Returns true when the parent is unlocked or can be unlocked. That covers a parent that isn't
    /// locked, and one locked only by modal children implementing IImplicitModalForm with IsModal
    /// true; each such child then gets a simulated modal close. Returns false as soon as any other
    /// modal child is found, before anything is closed.
    /// </summary>
    private static bool UnlockParentFormLockedOnlyByImplicitModalForms(Form parentFormForModal)
    {
      if (!IsParentFormLocked(parentFormForModal))
        return true;

      // vyhľadanie implicitných modálnych okien a identifikácia uzamknutí
      List<Form> implicitModalForms = new List<Form>();
      foreach (KeyValuePair<string, ModalFormInfo> mfi in _modalFormsInfo)
        if (mfi.Value.ParentForm == parentFormForModal)
          if (mfi.Value.ModalForm is IImplicitModalForm && ((IImplicitModalForm)mfi.Value.ModalForm).IsModal)
            implicitModalForms.Add(mfi.Value.ModalForm);
          else
            return false;
      
      // rušenie implicitných modálnych okien
      foreach (Form implicitModalForm in implicitModalForms)
        ModalForm_FormClosed_Simulation(implicitModalForm);
      return true;
    }
    #endregion


    #region DefaultChildWindowIcon

    public static Icon DefaultChildWindowIcon { get; set; }

    #endregion

    #region Vytvorenie, otvorenie, vyhľadanie a zatvorenie dcérskeho okna

    /// <summary>
    /// All ShowForm overloads funnel into the eight-argument one, filling missing arguments with
    /// null and recordId with -1.
    /// </summary>
    public static void ShowForm(string dllName, string formName)
    {
      ShowForm(dllName, formName, null, null, -1, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix)
    {
      ShowForm(dllName, formName, formNamePostfix, null, -1, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters)
    {
      ShowForm(dllName, formName, null, initParameters, -1, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, int recordId)
    {
      ShowForm(dllName, formName, null, null, recordId, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, int recordId, object showDataInfo)
    {
      ShowForm(dllName, formName, null, null, recordId, showDataInfo, null, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, -1, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, int recordId)
    {
      ShowForm(dllName, formName, formNamePostfix, null, recordId, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, int recordId, object showDataInfo)
    {
      ShowForm(dllName, formName, formNamePostfix, null, recordId, showDataInfo, null, null);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, int recordId)
    {
      ShowForm(dllName, formName, null, initParameters, recordId, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, int recordId, object showDataInfo)
    {
      ShowForm(dllName, formName, null, initParameters, recordId, showDataInfo, null, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, int recordId)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, recordId, null, null, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, int recordId, object showDataInfo)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, recordId, showDataInfo, null, null);
    }

    public static void ShowForm(string dllName, string formName, Form parentForm)
    {
      ShowForm(dllName, formName, null, null, -1, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, null, null, -1, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, Form parentForm)
    {
      ShowForm(dllName, formName, formNamePostfix, null, -1, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, formNamePostfix, null, -1, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, Form parentForm)
    {
      ShowForm(dllName, formName, null, initParameters, -1, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, null, initParameters, -1, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, int recordId, Form parentForm)
    {
      ShowForm(dllName, formName, null, null, recordId, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, int recordId, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, null, null, recordId, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, int recordId, object showDataInfo, Form parentForm)
    {
      ShowForm(dllName, formName, null, null, recordId, showDataInfo, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, int recordId, object showDataInfo, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, null, null, recordId, showDataInfo, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, Form parentForm)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, -1, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, -1, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, int recordId, Form parentForm)
    {
      ShowForm(dllName, formName, formNamePostfix, null, recordId, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, int recordId, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, formNamePostfix, null, recordId, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, int recordId, object showDataInfo, Form parentForm)
    {
      ShowForm(dllName, formName, formNamePostfix, null, recordId, showDataInfo, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, int recordId, object showDataInfo, Form parentForm, 
                                OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, formNamePostfix, null, recordId, showDataInfo, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, int recordId, Form parentForm)
    {
      ShowForm(dllName, formName, null, initParameters, recordId, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, int recordId, Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, null, initParameters, recordId, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, int recordId, object showDataInfo, Form parentForm)
    {
      ShowForm(dllName, formName, null, initParameters, recordId, showDataInfo, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, object[] initParameters, int recordId, object showDataInfo, Form parentForm,
                                OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, null, initParameters, recordId, showDataInfo, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, int recordId, Form parentForm)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, recordId, null, parentForm, null);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, int recordId, Form parentForm, 
                                OnModalFormClosedHandler onModalFormClosedHandler)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, recordId, null, parentForm, onModalFormClosedHandler);
    }

    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, int recordId, object showDataInfo, 
                                Form parentForm)
    {
      ShowForm(dllName, formName, formNamePostfix, initParameters, recordId, showDataInfo, parentForm, null);
    }

    /// <summary>
    /// Wraps ShowFormInternal in a delegate; with recordId -3 it runs directly, and any other value
    /// runs it under the progress bar.
    /// </summary>
    public static void ShowForm(string dllName, string formName, string formNamePostfix, object[] initParameters, int recordId, object showDataInfo,
                                Form parentForm, OnModalFormClosedHandler onModalFormClosedHandler)
    {
      MethodInvoker showFormInternalAndModalAdvancement = new MethodInvoker(() => { ShowFormInternal(dllName, formName, formNamePostfix, initParameters, recordId, showDataInfo, parentForm,
                                                                                                     onModalFormClosedHandler); });
      if (recordId == -3)
        showFormInternalAndModalAdvancement();
      else
        ShowProgressBar(showFormInternalAndModalAdvancement);
    }

    /// <summary>
    /// Callback given to ShowForm; ModalForm_FormClosed calls it once the modal form closes,
    /// passing its DialogResult and ReturnValue.
    /// </summary>
    public delegate void OnModalFormClosedHandler(DialogResult dialogResult, object returnValue);

    /// <summary>
    /// These overloads only fill defaults: an empty postfix and not hidden.
    /// </summary>
    private static void CreateForm(string dllName, string formName, object[] initParameters, ref Form parentForm)
    {
      CreateForm(dllName, formName, string.Empty, initParameters, ref parentForm);
    }

    private static void CreateForm(string dllName, string formName, string formNamePostfix, object[] initParameters, ref Form parentForm)
    {
      CreateForm(dllName, formName, formNamePostfix, initParameters, ref parentForm, false);
    }

    /// <summary>
    /// The local parentForm passed by reference is discarded after the call, so callers of this
    /// overload never see a parent the callee sets.
    /// </summary>
    private static void CreateForm(string dllName, string formName, string formNamePostfix, object[] initParameters, bool hidden = false)
    {
      Form parentForm = null;
      CreateForm(dllName, formName, formNamePostfix, initParameters, ref parentForm, hidden);
    }

    private static Form FindForm(string formName)
    {
      return FindForm(formName, string.Empty);
    }

    /// <summary>
    /// Lookup order: an MDI child with the full name, then the hidden-form map under the same key,
    /// then, only when a postfix is given, an MDI child named without it. Example: ("Orders", "2")
    /// checks children for "Orders_2", hidden forms for "Orders_2", then children for "Orders".
    /// Returns null when nothing matches and throws when MdiParent isn't set.
    /// </summary>
    private static Form FindForm(string formName, string formNamePostfix)
    {
      try
      {
        if (MdiParent == null)
          throw new Exception("Nepovolená operácia. Nebolo nastavené hlavné okno aplikácie.");

        foreach (Form childForm in MdiParent.MdiChildren)
          if (childForm.Name == formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty))
            return childForm;

        foreach (KeyValuePair<string, Form> hf in _hiddenForms)
          if (hf.Key == formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty))
            return hf.Value;

        // The fallback without the postfix searches MDI children only, not hidden forms.
        if (!string.IsNullOrEmpty(formNamePostfix))
          foreach (Form childForm in MdiParent.MdiChildren)
            if (childForm.Name == formName)
              return childForm;

        return null;
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri hľadaní okna " + formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty) + "\n\n" + ex.Message);
      }
    }

    private static void CloseForm(string formName)
    {
      CloseForm(formName, string.Empty);
    }

    /// <summary>
    /// Zabezpečí zatvorenie okna, ak nemá otvorené dcérske modálne okná
    /// </summary>
    private static void CloseForm(string formName, string formNamePostfix)
    {
      try
      {
        // A form that isn't found is not an error; the method then does nothing.
        Form form = FindForm(formName, formNamePostfix);
        if (form != null)
        {
          // While the form is locked by modal children, the user is told and the form stays open,
          // unless the application is shutting down.
          if (IsParentFormLocked(form) && !ThisApplication.IsShuttingDown)
          {
            ShowMessageBox("Okno nie je možné zatvoriť, keďže existujú otvorené dcérske modálne okná prislúchajúce k danému oknu." +
                        "\nNajskôr zatvorte dcérske modálne okná.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          else
            MainGuiThreadSafeExecution(new MethodInvoker(() => {form.Close();}));
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zatváraní okna " + formName + (!string.IsNullOrEmpty(formNamePostfix) ? "_" + formNamePostfix : string.Empty) + "\n\n" + ex.Message);
      }
    }

    public static Form MdiParent
    {
      get { return MDIx.MdiParent; }
      set { MDIx.MdiParent = value; }
    }

    /// <summary>
    /// Reads MdiParent.MdiChildren directly, so it throws NullReferenceException when MdiParent is
    /// not set.
    /// </summary>
    public static int FormsCount { get { return MdiParent.MdiChildren.Length; } }

    #endregion

    #region Registrácia závislostí medzi formami

    /// <summary>
    /// Passes a null postfix; FindForm treats null and empty alike, but AddFormClosedHandler
    /// compares postfixes with string ==, where null and empty differ.
    /// </summary>
    public static void RegisterFormDependency(string formName, Control referencingControl)
    {
      RegisterFormDependency(formName, null, referencingControl);
    }

    /// <summary>
    /// Registering an equal dependency again, as FormDependency's == decides, only swaps in the new
    /// referencing control and returns.
    /// </summary>
    public static void RegisterFormDependency(string formName, string formNamePostfix, Control referencingControl)
    {
      try
      {
        FormDependency formDependency = new FormDependency(formName, formNamePostfix, referencingControl);

        foreach (FormDependency fd in _formDependencies)
          if (fd == formDependency)
          {
            fd.ReferencingControl = formDependency.ReferencingControl;
            return;
          }
 
        // Called before the Add so the new entry isn't counted. The dependent form's FormClosed
        // handler is therefore attached only for the first dependency on it, and only if that form
        // can be found now.
        AddFormClosedHandler(formName, formNamePostfix, true);
        _formDependencies.Add(formDependency);

        // When the referencing control is disposed, its dependencies are removed through
        // DisposeFormDependencies.
        MainGuiThreadSafeExecution(new MethodInvoker(() => {referencingControl.Disposed += new EventHandler(ReferencingControl_Disposed);}));
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri registrovaní závislého okna" + "\n\n" + ex.Message);
      }
    }

    private static void ReferencingControl_Disposed(object sender, EventArgs e)
    {
      DisposeFormDependencies((Control)sender);
    }

    /// <summary>
    /// Uvoľní prostriedky pri danej vymazanej komponente
    /// </summary>
    private static void DisposeFormDependencies(Control referencingControl)
    {
      try
      {
        // Matches are collected first and removed in a second pass, since removing from
        // _formDependencies inside its own foreach would throw.
        List<FormDependency> fdsToRemove = new List<FormDependency>();
        foreach (FormDependency fd in _formDependencies)
          if (fd.ReferencingControl == referencingControl)
            fdsToRemove.Add(fd);
        foreach (FormDependency fdToRemove in fdsToRemove)
          _formDependencies.Remove(fdToRemove);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri uvoľňovaní prostriedkov definovaných závislostí medzi oknami" + "\n\n" + ex.Message);
      }
    }
    #endregion

    #region Úkony pri zatvorení okna

    /// <summary>
    /// Runs the close logic as if the form had closed. It then re-attaches the FormClosed handler
    /// if a dependency on this form is still registered, because the None path detaches it.
    /// </summary>
    private static void ChildForm_FormClosed_Simulation(Form childForm, string childFormName, string childFormNamePostfix)
    {
      ChildForm_FormClosed(childForm, null);
      AddFormClosedHandler(childFormName, childFormNamePostfix, false);
    }
    
    private static void ChildForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      ChildForm_FormClosed(sender, e, null);
    }

    private static List<Control> ChildForm_FormClosed(object sender, FormClosedEventArgs e, List<Control> controlsForbiddenToReload)
    {
      return ChildForm_FormClosed(sender, e, controlsForbiddenToReload, FormClosedExecution.None);
    }

    /// <summary>
    /// For each unblocked dependency whose dependent form resolves to childForm, the form hosting
    /// the referencing control must itself be found by FindForm. A form referencing itself is
    /// skipped unless only reloading, and controls in controlsForbiddenToReload are skipped.
    /// DeletedRecord reports controls without reloading them; the other modes reload them. Returns
    /// the controls handled.
    /// </summary>
    private static List<Control> ChildForm_FormClosed(object sender, FormClosedEventArgs e, List<Control> controlsForbiddenToReload,
                                                      FormClosedExecution fcExecution)
    {
      try
      {
        Form childForm = (Form)sender;
        Form parentForm = null;
        List<FormDependency> originalFormDependencies = new List<FormDependency>();
        List<Control> controlsReloaded = new List<Control>();
        int reloadOperationId = -1;
        
        // Works on a copy, so changes made to _formDependencies while controls reload don't affect
        // this loop.
        originalFormDependencies.InsertRange(0, _formDependencies);

        // A real close, None, detaches the handler so the closed form isn't processed again; the
        // other modes leave the form open and subscribed.
        if (fcExecution == FormClosedExecution.None)
          MainGuiThreadSafeExecution(new MethodInvoker(() => { childForm.FormClosed -= new FormClosedEventHandler(ChildForm_FormClosed); }));

        ShowProgressBar(new MethodInvoker(() =>
        {
          try
          {
            foreach (FormDependency fd in originalFormDependencies)
              if (!fd.ReferencingControlReloadBlocked)
                if (childForm == FindForm(fd.DependentFormName, fd.DependentFormNamePostfix))
                {
                  // This is Control.FindForm: the form that contains the referencing control.
                  parentForm = fd.ReferencingControl.FindForm();
                  // The hosting form must still be found under its own name as an MDI child or
                  // hidden form; a control on any other form is ignored.
                  if (parentForm != null && parentForm == FindForm(parentForm.Name))
                    if (childForm != parentForm || fcExecution == FormClosedExecution.OnlyReloadReferencingControl)
                    {
                      if (!(childForm is IForm))
                        throw new Exception("Dcérske okno neimplementuje rozhranie IForm");

                      if (controlsForbiddenToReload == null || !controlsForbiddenToReload.Contains(fd.ReferencingControl))
                      {
                        if (fcExecution != FormClosedExecution.DeletedRecord)
                        {
                          // The log operation starts at the first actual reload and ends in the
                          // finally block, so one close logs one operation however many controls
                          // reload.
                          if (reloadOperationId == -1)
                            reloadOperationId = AppData.AppLog.StartOperation(childForm is IMetaForm ? ((IMetaForm)childForm).WindowElementId : -1, childForm.Text, -1, string.Empty, AppLogOperationType.CommonMDI_RefreshFormDependencies, AppLogOperationInfo.Closing);

                          // DependentFormCloseBlocked is set to true only for the duration of the
                          // reload.
                          fd.DependentFormCloseBlocked = true;
                          fd.ReloadReferencingControl((IForm)childForm);
                          fd.DependentFormCloseBlocked = false;
                        }
                        
                        controlsReloaded.Add(fd.ReferencingControl);
                      }
                    }
                }
          }
          finally
          {
            if (reloadOperationId != -1)
              AppData.AppLog.EndOperation(reloadOperationId);
          }
        }));

        // Only a real close removes the form from _hiddenForms; the other modes leave it there.
        if (fcExecution == FormClosedExecution.None && _hiddenForms.ContainsKey(childForm.Name))
          _hiddenForms.Remove(childForm.Name);

        return controlsReloaded;
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba v riadení závislostí MDI - zatvorenie dcérskeho okna" + "\n\n" + ex.Message);
      }
    }
    #endregion

    #region GotFocus event
    public static event EventHandler FormGotFocus = null;
    /// <summary>
    /// Forwards to FormGotFocus subscribers with the original sender and arguments; does nothing
    /// when there are none.
    /// </summary>
    private static void Form_GotFocus(object sender, EventArgs e)
    {
      if (FormGotFocus != null)
        FormGotFocus(sender, e);
    }
    #endregion

    #region FormCreated event

    public static event EventHandler FormCreated = null;

    #endregion

    #region FormClosed event

    public static event FormClosedEventHandler FormClosed = null;

    /// <summary>
    /// Forwards the form's close to FormClosed subscribers unchanged; does nothing when there are
    /// none.
    /// </summary>
    private static void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
      if (FormClosed != null)
        FormClosed(sender, e);
    }

    #endregion

    #region Disposition
    public static event EventHandler FormDisposed = null;

    /// <summary>
    /// Forwards the form's disposal to FormDisposed subscribers; does nothing when there are none.
    /// </summary>
    private static void Form_Disposed(object sender, EventArgs e)
    {
      if (FormDisposed != null)
        FormDisposed(sender, e);
    }
    #endregion
  }
}
