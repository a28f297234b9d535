/*
 * Copies a metadata element by ID and then lets the user open the copy in an editor. The copy
 * button parses the source ID and runs the database check and copy inside MDI.ShowProgressBar. It
 * reports the result and, on success, enables the edit button and puts the new ID in the read-only
 * destination box. The edit button starts disabled and reads that box, so it can only act after a
 * successful copy. Escape closes the form on the main GUI thread.
 */
using System;
using System.Windows.Forms;

using nsConstants;
using nsCommon.MDI;
using nsComponents;
using nsComponents.Forms;

using nsMetaObjects;
using nsMetaComponents;

using nsMetaApp;
using nsMetaEditors;

using nsDBMetaData;

namespace nsMetaCreator
{
/// <summary>
/// Description of FormCopyElement.
/// </summary>
public partial class FormCopyElement : FormBase
{
  //-----------------------------------------------------------------------------------------------------------------
  public FormCopyElement()
  {
    //
    // The InitializeComponent() call is required for Windows Forms designer support.
    //
    InitializeComponent();

    /* >>> FormBase.Params <<< */
    IsModal = true;
  }
  
  #region METHODS/BUTTON
  private void copyElementButton_Click(object sender, EventArgs e)  // BUTTON
  {
    int coreElementId = -1;
    int destinationElementId = 0;
    string state = string.Empty;
    bool stateOk = false;
    
    // Empty text fails TryParse as well; the method returns with only the report label changed,
    // and the edit button keeps its previous state.
    if (!int.TryParse(coreElementTextBox.Text, out coreElementId))
    {
      reportLabel.Text = "Nesprávny formát ID zdrojového elementu.";
      return;
    }
    
    // The delegate only sets the captured locals state, stateOk and destinationElementId, and the
    // code after this call reads them to update the controls.
    MDI.ShowProgressBar(delegate()
     {
       if (DBMetaData.IsElementInDB(coreElementId))
       {
         // LoadMetaData runs before CopyElement and UpdateMetaData(true) runs after it;
         // CopyElement returns the ID of the new element.
         MetaDataCreator.LoadMetaData();
         destinationElementId = MetaDataCreator.CopyElement(MetaElement.Create(coreElementId, true));
         MetaDataCreator.UpdateMetaData(true);
         state = "Element " + coreElementId + " bol úspešne skopírovaný.";
         stateOk = true;
       }
       else
       {
         state = "Element ID " + coreElementId + " neexistuje.";
       }
     });
    
    reportLabel.Text = state;
    
    if (stateOk)
    {
      editButton.Enabled = true;
      // After a copy, Enter opens the editor instead of copying again.
      AcceptButton = editButton;
      destinationElementTextBox.Text = destinationElementId.ToString();
    }
  }
  
  private void editElementAfterCopyingButton_Click(object sender, EventArgs e) // BUTTON
  {
    try
    {
      if (!FormMeta.CreatorEnabled)
      {
        reportLabel.Text = "Nie je prístupný MetaCreator";
        return;
      }
      
      if (!DBMetaData.IsMetaDataEditorInDB)
      {
        reportLabel.Text = "Chýba MetaDataEditor.";
        return;
      }
      
      // The box is read-only and is filled only after a successful copy; a parse failure is caught
      // below and rethrown with the message prefix.
      int destinationElementId = int.Parse(destinationElementTextBox.Text);
      
      MetaElement mEditor = MetaElement.Create(-10036, true);
      // The editor's DLL name, class name and signature come from that metadata element, which is
      // also passed to MDI.ShowForm along with the copied ID.
      MDI.ShowForm(mEditor.Type.DllName, mEditor.Type.ClassName, mEditor.Signature, new object[]{ mEditor }, destinationElementId);
    }
    catch (Exception e2)
    {
      throw new Exception("Chyba pri spúšťaní MetaAnalyzátora" + "\n\n" + e2.Message);
    }
  }
  #endregion
  
  protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
  {
    try
    {
      if (keyData == Keys.Escape)
      {
        // Escape schedules Close but still falls through to base.ProcessCmdKey.
        MDI.MainGuiThreadSafeExecution(delegate()
         {
           Close();
         });
      }
    }
    catch (Exception e)
    {
      throw new Exception("Chyba pri spracovávaní stlačenia klávesy" + "\n\n" + e.Message);
    }
    
    return base.ProcessCmdKey(ref msg, keyData);
  }

  #region /PROPERTIES
  public override bool Initialized
  {
    get;
    set;
  }
  
  public override int RecordId
  {
    get
    {
      // The form is not bound to a record, so it returns -1 here and FormDataChanged always
      // reports false.
      return -1;
    }
  }
  
  [System.ComponentModel.Browsable(false)]
  public override bool RecordDeleted
  {
    get;
    set;
  }
  
  [System.ComponentModel.Browsable(false)]
  public override bool FormDataChanged
  {
    get
    {
      return false;
    }
  }
  #endregion
  
  #region METHODS
  public override void Init(object[] initParameters)
  {
    SetIcon(MDI.DefaultChildWindowIcon);
    
    MDI.MainGuiThreadSafeExecution(delegate()
     {
        reportLabel.Text = "Zadajte prosím ID elementu, ktorý chcete skopírovať.";
     });
  }

  public override void ShowData(int recordId, object info)
  {
  }
  #endregion
  
  #region METHODS/OTHER
  private void Quit()
  {
    Close();
  }
  #endregion

  #region OPTIONAL
  protected override void Dispose(bool disposing)
  {
    // Disposal runs through MainGuiThreadSafeExecution; components are disposed only when
    // disposing is true, but base.Dispose is always called.
    MDI.MainGuiThreadSafeExecution(delegate()
     {
       if (disposing)
       {
         if (components != null) components.Dispose();
       }
       
       /* >>> FormBase.Dispose <<< */
       base.Dispose(disposing);
     });
  }
  #endregion
}
}
