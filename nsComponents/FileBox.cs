/*
 * Binds a file stored in the database to a form field: the control holds a file ID, looks up the
 * file's name for display, and offers buttons to upload a chosen file, open the stored file in the
 * system's default program, or save a copy to disk. Uploading sets FileId, whose setter fetches
 * the name and swaps the visible buttons, so _buttonNahrat shows only while no file is set.
 * Opening can wait on a background thread until the external program releases the file, then run a
 * SQL statement and re-upload an edited copy through the same upload method. With Formless set,
 * the upload and open actions finish by closing the parent form.
 */
using System;
using System.Windows.Forms;
using System.IO;
using nsAppObjects;
using nsConstants;
using nsEnums;
using nsInterfaces;
using nsDB;
using nsCommon;
using nsCommon.Threads;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;
using System.Drawing;

namespace nsComponents
{
    public partial class FileBox : UserControl, ICustomComponent
    {
        /// <summary>
        /// Added to the text box height to size the middle layout row; a 20-pixel text box gives a
        /// 26-pixel row, which matches the row height the designer sets.
        /// </summary>
        private const int _textBoxFilePathHeightPadding = 6;
        /// <summary>
        /// Default for FileClosedReopenWaitInterval, and also the fixed period used when polling
        /// for an opened file to be unlocked, whatever value the property holds.
        /// </summary>
        private const int _fileClosedReopenWaitInterval = 1000;

        /// <summary>
        /// Optional hook that receives FileClosedSqlHandler and returns the SQL to run; with no
        /// handler attached the text is used as it is. The $duration token is replaced after this
        /// call.
        /// </summary>
        public event Func<string, string> FileClosedSqlHandlerReplaceVariables;

        /// <summary>
        /// Cached display name for _fileId; an ID of -1 means no file and makes Text return empty
        /// whatever _fileName holds.
        /// </summary>
        private string _fileName = String.Empty;
        private int _fileId = -1;

        /// <summary>
        /// Each interceptor hooks one child control and routes its messages to
        /// GuiElementMessageInterceptor_MessageReceived.
        /// </summary>
        private MessageInterceptor _msgInterceptorTextBox;
        private MessageInterceptor _msgInterceptorButtonOpen;
        private MessageInterceptor _msgInterceptorButtonSet;
        private MessageInterceptor _msgInterceptorButtonDownload;
        /// <summary>
        /// Backing field for ReadOnly, kept apart from the inner text box, which the constructor
        /// always makes read-only.
        /// </summary>
        private bool _isReadOnly;

        public FileBox()
        {
            InitializeComponent();
            // The path text is set by the FileId setter, not typed by the user.
            this._textBoxFilePath.ReadOnly = true;
            this.MaxFileSize = MetaConstants.FileBoxMaxFileSize;

            // The interceptors are created through MDIx.MainGuiThreadSafeExecution, like the other
            // UI changes this control makes from code that may run off the GUI thread.
            MDIx.MainGuiThreadSafeExecution(() =>
                {
                    _msgInterceptorTextBox = new MessageInterceptor(this._textBoxFilePath);
                    _msgInterceptorTextBox.MessageReceived += GuiElementMessageInterceptor_MessageReceived;

                    _msgInterceptorButtonSet = new MessageInterceptor(this._buttonNahrat);
                    _msgInterceptorButtonSet.MessageReceived += GuiElementMessageInterceptor_MessageReceived;

                    _msgInterceptorButtonOpen = new MessageInterceptor(this._buttonOtvorit);
                    _msgInterceptorButtonOpen.MessageReceived += GuiElementMessageInterceptor_MessageReceived;
                    
                    _msgInterceptorButtonDownload = new MessageInterceptor(this._buttonStiahnut);
                    _msgInterceptorButtonDownload.MessageReceived += GuiElementMessageInterceptor_MessageReceived;
                });

            // Starts with no file, so only _buttonNahrat is visible until a valid FileId is
            // assigned.
            this.SetModeEmptyFile(true);
            // Name at this point is the one InitializeComponent assigned, so that is the error
            // text until the property is set otherwise.
            this.DataErrorMessage = this.Name;
            this.FileCacheEnabled = true;
            this.FileClosedReopenWaitInterval = _fileClosedReopenWaitInterval;
        }

        /// <summary>
        /// Scales the three buttons through the parent IForm, and only when its scale factor
        /// differs from the default; the text box fills the remaining space. A parent that is not
        /// an IForm, including no parent at all, raises an exception, which like any failure here
        /// is rethrown with a DPI-scaling message prefixed.
        /// </summary>
        public void ScaleToDpi(System.Drawing.SizeF scaleFactor)
        {
            try
            {
                if (this.ParentForm is IForm)
                {
                    MDIx.MainGuiThreadSafeExecution(() =>
                    {
                        var parentForm = (this.ParentForm as IForm);
                        if (parentForm.CurrentScaleFactor != ComponentConstants.DefaultScaleFactor)
                        {
                            this._buttonNahrat.Size = parentForm.GetScaledSize(this._buttonNahrat.Size);
                            this._buttonOtvorit.Size = parentForm.GetScaledSize(this._buttonOtvorit.Size);
                            this._buttonStiahnut.Size = parentForm.GetScaledSize(this._buttonStiahnut.Size);
                        }
                    });
                }
                else
                    throw new Exception("Rodičovské okno neimplementuje rozhranie IForm");
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri škálovaní komponenty FileBox podľa aktuálneho nastavenia DPI\n\n" + ex.Message);
            }
        }
        
        /// <summary>
        /// Only a getter is overridden: it gives the stored file name, or empty when no file ID is
        /// set, and the upload, open and download handlers test it for emptiness.
        /// </summary>
        public override string Text
        {
            get
            {
                if (this.FileId == -1)
                    return String.Empty;

                return _fileName;
            }
        }

        [System.ComponentModel.DefaultValue(-1)]
        public int FileId 
        {
            get
            {
                return _fileId;
            }
            // Every assignment looks the name up again and refreshes the text box; -1 clears both
            // without a database call, and an ID with no stored name throws from GetFileName.
            set
            {
                _fileId = value;
                _fileName = GetFileName(value);
                _textBoxFilePath.Text = _fileName;
            }
        }

        /// <summary>
        /// Forwards to the inner text box's MaxLength.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return this._textBoxFilePath.MaxLength;
            }
            set
            {
                this._textBoxFilePath.MaxLength = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public virtual bool ReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
            }
        }

        /// <summary>
        /// Exposes the control's own Tag under another name.
        /// </summary>
        public object InnerTag
        {
            get
            {
                return this.Tag;
            }
            set
            {
                this.Tag = value;
            }
        }

        /// <summary>
        /// Upper bound in bytes compared with FileInfo.Length during upload; with a bound of 1000,
        /// a 1000-byte file is accepted and a 1001-byte file is refused.
        /// </summary>
        [System.ComponentModel.DefaultValue(MetaConstants.FileBoxMaxFileSize)]
        [System.ComponentModel.Browsable(true)]
        public int MaxFileSize { get; set; }

        /// <summary>
        /// Designer click handler for _buttonNahrat; passing an empty name makes the overload below
        /// show the file dialog.
        /// </summary>
        public void ButtonNastavit_Click(object sender, EventArgs e)
        {
            ButtonNastavit_Click("");
        }

        /// <summary>
        /// Uploads a file and sets FileId to the ID returned for it. With an empty fileName the
        /// user picks the file in a dialog; with a path, as when ButtonOtvorit_Click re-uploads an
        /// edited temp file, the dialog is skipped.
        /// </summary>
        public void ButtonNastavit_Click(string fileName = "")
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                int idFileNew = -1;

                // The dialog starts from the directory part of the current file name, or in the
                // documents folder when no file is set.
                if (String.IsNullOrEmpty(this.Text))
                    dialog.InitialDirectory = ThisApplication.MyDocumentsPath;
                else
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(this.Text);
                    dialog.FileName = Path.GetFileName(this.Text);
                }

                // A given path overrides the dialog's file name, and the condition below then
                // skips showing the dialog.
                if (!fileName.IsNullOrEmpty())
                    dialog.FileName = fileName;
                    
                if ( !fileName.IsNullOrEmpty() || (MDIx.MdiShowDialog(dialog) == DialogResult.OK) )
                {
                    var fileInfo = new FileInfo(dialog.FileName);
                    // The size check comes before any database work, so an oversized file never
                    // reaches the connection.
                    if (fileInfo.Length > this.MaxFileSize)
                    {
                        MDIx.ShowMessageBox("Zvolený súbor nemôže byť uložený do databázy. Prekročil povolenú veľkosť.", "Veľkosť súboru", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        // Reconnects with 300 as the timeout for the upload; the finally block
                        // restores DBConstants.DefaultTimeout even when the upload throws.
                        DB.ReconnectConnection(300);
                        
                        try
                        {
                            // Repeats the upload while it returns -1 and the user picks Retry;
                            // Cancel leaves FileId unchanged. A successful ID is assigned, which
                            // also ends the loop because idFileNew is no longer -1.
                            while (idFileNew == -1)
                            {
                                MDIx.ShowProgressBar(() => idFileNew = DbFileServices.UploadFileToDatabase(dialog.FileName));
                                
                                if (idFileNew == -1)
                                {
                                    if (MDIx.ShowMessageBox("Počas nahrávania súboru do databázy sa vyskytla chyba a proces nebol dokončený správne. Prajete si nahrávanie súboru opakovať?", "Chyba pri prenose", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) != DialogResult.Cancel)
                                        continue;
                                    else
                                        break;
                                }
        
                                // Assigning FileId fetches the stored name and, through
                                // GetFileName, switches the buttons to the mode with a file set.
                                this.FileId = idFileNew;
                            }
                        }
                        finally 
                        {
                            DB.ReconnectConnection(DBConstants.DefaultTimeout);
                        }
                    }
                }

                // In formless mode the parent form is saved when a file is set and then closed as
                // if OK were pressed, which also happens after a cancelled dialog.
                if (this.Formless && this.ParentForm != null)
                {
                    if (this.FileId != -1)
                        (this.ParentForm as IMetaForm).SaveData();
                    (this.ParentForm as IMetaForm).CloseFormWithSimulation(DialogResult.OK);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the parent form, is rethrown with this handler's
                // message prefixed to the original message.
                throw new Exception("Chyba pri vykonávaní handlera udalosti stlačenia tlačidla NASTAVIŤ.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Downloads the file to a temp location and opens it with the default program. When
        /// FileClosedSqlHandler or FileClosedSaveChanges is set, it blocks behind a modal wait form
        /// and a progress bar until the program has released the file and the after-close work has
        /// run.
        /// </summary>
        public void ButtonOtvorit_Click(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(this.Text))
                    MDIx.ShowMessageBox("Nie je nastavený žiadny dokument!", "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    System.Diagnostics.Process process = null;
                    string fileName = "";
                    bool waitForProgramExit = false;
                    FileBoxFormFileOpened formFileOpened = null;
                    TimeSpan processDuration = new TimeSpan();
                    DateTime processStartTime = new DateTime();
                    // Set by whichever side ends the wait: the process-exit handler after its
                    // work, or the GUI path when the user closes the wait form by hand.
                    bool finished = false;

                    // The returned temp path is the one opened, polled for locks and checked for
                    // later writes.
                    MDIx.ShowProgressBar(() => fileName = DbFileServices.DownloadFileFromDatabaseToTempDir(this.FileId, this.Text, this.FileCacheEnabled, !this.FileClosedSaveChanges));

                    // Taken after the download, so both $duration and the last-write test below
                    // measure from this moment.
                    processStartTime = DateTime.Now;
                    waitForProgramExit = (!this.FileClosedSqlHandler.IsNullOrEmpty() || this.FileClosedSaveChanges);

                    // The program is started on a new thread; an exit handler is passed only when
                    // waiting is needed, otherwise null.
                    MultiThreading.ExecuteMethodInNewThread(() => process = Common.OpenFileUsingSystemDefaultProgram(fileName, 
                                waitForProgramExit ? new EventHandler((object senderProcess, EventArgs ea) =>
                                    {
                                        // If the user already closed the wait form, the handler
                                        // does nothing more; otherwise it waits in 100 ms steps
                                        // until the form has a window handle, so the later Close
                                        // call has a live form to close.
                                        if (formFileOpened != null && formFileOpened.IsClosed)
                                            return;
                                        while (formFileOpened == null || !formFileOpened.IsHandleCreated)
                                        {
                                            if (formFileOpened != null && formFileOpened.IsClosed)
                                                return;
                                            System.Threading.Thread.Sleep(100);
                                        }
                                        // It then waits FileClosedReopenWaitInterval and polls
                                        // once a second until the file is unlocked, since the exit
                                        // of the started process does not by itself mean the file
                                        // is free.
                                        System.Threading.Thread.Sleep(this.FileClosedReopenWaitInterval);
                                        while (Common.IsFileLocked(fileName))
                                            System.Threading.Thread.Sleep(_fileClosedReopenWaitInterval);
                                            
                                        // The duration runs from processStartTime to the moment
                                        // the file was found unlocked; the wait form is then
                                        // closed with SafeClosure set, so the GUI path treats this
                                        // as a normal end.
                                        processDuration = DateTime.Now - processStartTime;
                                        MDIx.MainGuiThreadSafeExecution(() => { formFileOpened.SafeClosure = true; formFileOpened.Close(); });
                                        // The SQL text, optionally rewritten by
                                        // FileClosedSqlHandlerReplaceVariables, has every
                                        // $duration replaced by the elapsed interval before it
                                        // runs.
                                        if (!this.FileClosedSqlHandler.IsNullOrEmpty())
                                            MDIx.ShowProgressBar(new MethodInvoker(() => 
                                                DB.ExecuteSql((this.FileClosedSqlHandlerReplaceVariables == null ? this.FileClosedSqlHandler : this.FileClosedSqlHandlerReplaceVariables(this.FileClosedSqlHandler))
                                                    .Replace("$duration", processDuration.ToInterval()))));
                                        // Only a temp file written after processStartTime is
                                        // re-uploaded; the upload runs on the GUI thread through
                                        // ButtonNastavit_Click with the path, which skips the
                                        // dialog and assigns the new FileId.
                                        if (this.FileClosedSaveChanges && File.GetLastWriteTime(fileName) > processStartTime)
                                        {
                                            MDIx.MainGuiThreadSafeExecution(() => { this.ButtonNastavit_Click(fileName); });
                                        }
                                        finished = true;
                                    }) : null ));

                    if (waitForProgramExit)
                    {
                        MDIx.MainGuiThreadSafeExecution(() =>
                                {
                                    // The wait form is created and shown modally on the GUI
                                    // thread, while the exit handler polls for it from the other
                                    // thread.
                                    formFileOpened = new FileBoxFormFileOpened(fileName);
                                    formFileOpened.ReallyCenterToScreen(MDIx.MdiParent);
                                    MDIx.MdiShowDialog(formFileOpened);
                                    // SafeClosure stays false when the user closed the form by
                                    // hand; the wait then ends here, and the handler's IsClosed
                                    // checks stop it if it has not yet started its work.
                                    if (!formFileOpened.SafeClosure)
                                    {
                                        MDIx.ShowMessageBox("Údaje editovaného súboru neboli zaznamenané.", "Ručné ukončenie editácie", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        finished = true;
                                    }
                                });
                        // Keeps a progress bar up, polling every 100 ms, until one of the two
                        // paths sets finished.
                        MDIx.ShowProgressBar(new MethodInvoker(() => { while (!finished) { System.Threading.Thread.Sleep(100); } }));
                    }
                }

                // In formless mode the parent form closes as if OK were pressed, both after the
                // file was opened and after the no-document message.
                if (this.Formless && this.ParentForm != null)
                {
                    (this.ParentForm as IMetaForm).CloseFormWithSimulation(DialogResult.OK);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with this handler's message prefixed to the original
                // message.
                throw new Exception("Chyba pri otváraní súboru z databázy.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Saves a copy of the stored file to a path the user picks; the dialog proposes the stored
        /// file name, which is fetched again from the database.
        /// </summary>
        private void buttonStiahnut_Click(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(this.Text))
                    MDIx.ShowMessageBox("Nie je nastavený žiadny dokument!", "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.FileName = GetFileName(this.FileId);

                    if (DialogResult.OK == MDIx.MdiShowDialog(dialog))
                    {
                        MDIx.ShowProgressBar(() => DbFileServices.DownloadFileFromDatabase(this.FileId, dialog.FileName, this.FileCacheEnabled));

                        MDIx.ShowMessageBox("Súbor bol úspešne stiahnutý.", "Informácia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri stahovaní súboru z databázy.\n\n" + ex.Message);
            }
        }

        private void _textBoxFilePath_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the middle row tall enough for the text box (20 + 6 = 26 at the designer's
            // height), while the two 50% rows above and below center it vertically.
            this._tableLayoutPanelTextBox.RowStyles[1].Height = this._textBoxFilePath.Height + _textBoxFilePathHeightPadding;
        }

        private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            // Shared target of all four interceptors; passes this control along with the hooked
            // control and the message.
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }
        
        /// <summary>
        /// Returns the stored name for an ID and, as a side effect, switches to the mode with a
        /// file set; -1 returns empty without changing the mode, and a null name from the database
        /// throws with the ID in the message.
        /// </summary>
        private string GetFileName(int id)
        {
            if (id == -1)
                return String.Empty;

            string ret = DbFileServices.GetFileName(id);
                        
            if (ret != null)
            {
                this.SetModeEmptyFile(false);
                return ret;
            }
            else
                throw new Exception("Chybná požiadavka na zistenie mena súboru s neplatným ID (ID=" + id.ToString() + ")");
        }

        /// <summary>
        /// Shows _buttonNahrat alone when no file is set, or _buttonOtvorit and _buttonStiahnut
        /// otherwise; all three are docked right, so a hidden button gives its width to the path
        /// box.
        /// </summary>
        private void SetModeEmptyFile(bool bNoFile)
        {
            this._buttonOtvorit.Visible = !bNoFile;
            this._buttonStiahnut.Visible = !bNoFile;
            this._buttonNahrat.Visible = bNoFile;
        }

        #region ICustomComponent members

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired { get; set; }

        /// <summary>
        /// Always null for this control; HasDataValue tells whether a file is set.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public virtual bool? DataDefined
        {
            get
            {
                return null;
            }
        }


        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage { get; set; }

        /// <summary>
        /// True whenever a file ID is set, regardless of the displayed name.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]        
        public bool HasDataValue
        {
            get
            {
                return (this.FileId != -1);
            }
        }

        /// <summary>
        /// Passed to the download calls in both the open and the download handlers.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Príznak, či je aktívny cache súborov. Ak je cache aktívny, súbory uploadnuté do databázy a súbory stiahnuté z databázy sú držané v pamäti.")]
        public bool FileCacheEnabled { get; set; }

        /// <summary>
        /// Read at the end of the upload and open handlers; the download handler ignores it.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Príznak, či má rodičovské okno automaticky vyvolávať funkcie FileBoxu hneď po inicializácií (okno akoby ani neexistovalo).")]
        public bool Formless { get; set; }

        /// <summary>
        /// A non-empty value makes the open handler wait for the program to release the file, then
        /// run this SQL with $duration replaced.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("SQL príkaz spustený po zatvorení súboru otvoreného v externom editori")]
        public string FileClosedSqlHandler { get; set; }

        /// <summary>
        /// Also makes the open handler wait, and leads to a re-upload when the temp file was
        /// written after it was opened.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Príznak, či sa majú uložiť zmeny vykonané v súbore editovanom cez externý program")]
        public bool FileClosedSaveChanges { get; set; }

        /// <summary>
        /// Read once, after the wait form has a handle; later lock polling uses the fixed constant
        /// instead.
        /// </summary>
        [System.ComponentModel.DefaultValue(_fileClosedReopenWaitInterval)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Počet milisekúnd čakania na otvorenie súboru v single-application procesoch (ako napr. MS Office), ak daný súbor chceme spracovať po jeho zatvorení")]
        public int FileClosedReopenWaitInterval { get; set; }

        #endregion
    }
}
