/*
 * Manages the life of a record-editing window, from initialization through showing, saving,
 * reloading and closing. It also exports reports to PDF or email and fills Word templates with
 * values taken from the window's controls. Init and ShowData each log an operation and time
 * themselves with stopwatches, and FlushStopWatchLog appends both timings to a daily log file
 * after every completed load. ShowData disables the save buttons, loads through the base class,
 * then re-enables them from the restricted access rights; Init uses the prior access rights
 * instead. The save, save-and-new and cancel handlers share the DialogResult, _formClosing and
 * _formClosingCanceled state with CloseForm and the simulated close used before switching records.
 */
namespace nsMetaApp
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using System.IO;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text.RegularExpressions;

    using nsAppObjects;
    using nsMetaObjects;
    using nsInterfaces;
    using nsCommon;
    using nsCommon.MDI;
    using nsComponents;
    using nsEnums;
    using nsMetaAppServices;
    using nsEmailServices;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using System.Linq;



    public partial class FormMeta : FormBasicMeta, IMetaForm
    {
        #region variables

        /// <summary>
        /// Stays true until the first ShowData call gets past its same-record check. While it is
        /// true, ShowData skips the unsaved-changes prompt and the simulated close, and then clears
        /// it.
        /// </summary>
        private bool _firstShow = true;

        private string _reportsString = string.Empty;
        private string _fillableDocuments = string.Empty;

        /// <summary>
        /// Only Init resets this stopwatch, so every log line that FlushStopWatchLog writes after a
        /// later ShowData repeats the duration of the last Init.
        /// </summary>
        private Stopwatch _stopWatchInit = new Stopwatch();
        private Stopwatch _stopWatchShowData = new Stopwatch();

        private System.Drawing.Color[] cellColors = new System.Drawing.Color[]
        {
            System.Drawing.Color.FromArgb(217, 217, 217),
            System.Drawing.Color.FromArgb(189, 215, 238),
            System.Drawing.Color.FromArgb(255, 230, 153),
            System.Drawing.Color.FromArgb(198, 224, 180),
            System.Drawing.Color.White
        };
        #endregion variables

        #region events

        /// <summary>
        /// Raised by the save button on the GUI-thread path, before DialogResult is set and before
        /// SaveData runs, so subscribers see it even when the save then fails.
        /// </summary>
        public event EventHandler ToolStripButtonSaveClick;

        #endregion events

        #region constructors

        public FormMeta()
        {
            // The save buttons start disabled and save-and-new starts hidden. Init and ShowData
            // enable them later only when the access rights allow writing.
            InitializeComponent();

            SetDefaultButtonsEnabledStatus();
            ButtonSaveAndAddNewRecordVisible = false;

            // Subscribed once per instance, so FormMeta_ParentDataChanged runs for every change
            // the base class reports on the parent data.
            ParentDataChanged += FormMeta_ParentDataChanged;
        }

        #endregion constructors

        #region dochadzka_methods
        /// <summary>
        /// Builds a table with one row and no cells, 30 units high and 66 units narrower than the
        /// page, with thin borders on all sides, and adds it to the detail band. For example,
        /// PageWidth 850 gives a width of 784. Callers add the cells themselves.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable AddTableToReportDetail(DevExpress.XtraReports.UI.XtraReport report, DevExpress.XtraReports.UI.DetailBand detailBand)
        {
            DevExpress.XtraReports.UI.XRTable table = DevExpress.XtraReports.UI.XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, 30), 1, 0);

            table.Borders = DevExpress.XtraPrinting.BorderSide.All;
            table.WidthF = report.PageWidth - 66;
            table.BorderWidth = 1;
            table.HeightF = 30;

            detailBand.Controls.Add(table);

            return table;
        }

        /// <summary>
        /// Same sizing as the detail table, but with a 2-unit border, a light grey first row, and a
        /// position 60 units below the top of the page header band.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable AddTableToHeader(DevExpress.XtraReports.UI.XtraReport report, DevExpress.XtraReports.UI.PageHeaderBand pageBand)
        {
            DevExpress.XtraReports.UI.XRTable table = DevExpress.XtraReports.UI.XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 66, 30), 1, 0);

            table.WidthF = report.PageWidth - 66;
            table.Borders = DevExpress.XtraPrinting.BorderSide.All;
            table.BorderWidth = 2;
            table.HeightF = 30;
            table.Location = new Point(0, 60);
            table.Rows.FirstRow.BackColor = System.Drawing.Color.LightGray;


            pageBand.Controls.Add(table);

            return table;
        }
        #endregion dochadzka_methods End

        #region public methods

        /// <summary>
        /// The attribute only informs designers and serializers. The real starting value is false
        /// because that is the default for bool, and the static property is shared by every
        /// FormMeta.
        /// </summary>
        [DefaultValue(false)]
        public static bool CreatorEnabled { get; set; }

        /// <summary>
        /// Points the base class at the content panel inside the custom tool strip container, so
        /// controls the base class places end up beneath the toolbars.
        /// </summary>
        public override System.Windows.Forms.Control Panel
        {
            get
            {
                return _customToolStripContainer._contentPanel;
            }
        }

        public override void ExportReport(int reportId)
        {
            //  spracovanie vstupov
            try
            {
                // An unknown ID throws here, and the catch below wraps it again. The caller gets
                // one exception whose message names the report ID and carries the inner message.
                Report report = _allGlobalReports.GetReport(reportId);
                if (report == null)
                {
                    throw new Exception("Report s ID " + reportId + "neexistuje.");
                }
                report.Export(report.ReportFile, report.ExportFilePrefix);

            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spúšťaní exportu reportu " + reportId + "." + Environment.NewLine + Environment.NewLine + ex.Message);
            }

        }

        public override void Init(object[] initParameters)
        {
            // Runs the full overload with no designer host, which is the normal path for a runtime
            // window.
            Init(initParameters, null);
        }

        public override void Init(object[] initParameters, System.ComponentModel.Design.IDesignerHost creatorSurface = null)
        {
            this._stopWatchInit.Reset();
            this._stopWatchInit.Start();

            // Null parameters mean creator mode, where no MetaElement is passed. The element ID
            // then comes from WindowElementId, and the log operation is tagged GuiCreation.
            // Otherwise the tag is Cache when the element's meta properties are already cached, or
            // InitializeFileAndDb when they are not.
            bool isCreator = (initParameters == null);
            int elementId = !isCreator ? ((MetaElement)initParameters[0]).ElementId : WindowElementId;
            int operationId = nsAppObjects.AppData.AppLog.StartOperation(elementId, Text, elementId, Text, AppLogOperationType.FormInitialize, isCreator ? AppLogOperationInfo.GuiCreation : (MetaData.MetaPropertiesCache.ContainsKey(elementId) ? AppLogOperationInfo.Cache : AppLogOperationInfo.InitializeFileAndDb));

            // The finally block closes the log operation even when base.Init throws. In that case
            // the stopwatch is left running until the next Reset.
            try
            {
                base.Init(initParameters, creatorSurface);

                // In creator mode the buttons keep the disabled state set by the constructor,
                // because no record rights are checked.
                if (initParameters != null)
                {
                    UpdateButtonsEnabledStatus();
                }
            }
            finally
            {
                nsAppObjects.AppData.AppLog.EndOperation(operationId);
            }

            this._stopWatchInit.Stop();
        }

        /// <summary>
        /// Used by the constructor and by ShowData, so the buttons stay off until access rights
        /// have been evaluated for the current record.
        /// </summary>
        private void SetDefaultButtonsEnabledStatus()
        {
            MDI.MainGuiThreadSafeExecution(delegate()
            {
                _toolStripButtonSave.Enabled = false;
                _toolStripButtonSaveAndNew.Enabled = false;
            });
        }

        /// <summary>
        /// Enables both save buttons when the first child element that holds data grants write
        /// access. All always qualifies. WriteAllWhereUserIsAuthor qualifies only for an
        /// initialized new record, and WriteWhereUserIsAuthor only for an initialized record the
        /// user authored. For example, if the first child has no data and the second has All, the
        /// loop stops at the second. With the flag set, each element's RestrictedPriorAccessRight
        /// is read instead of PriorAccessRight.
        /// </summary>
        private void UpdateButtonsEnabledStatus(bool useRestrictedAccessRights = false)
        {
            try
            {
                // Disabling first makes the result depend only on the current rights: when no
                // element qualifies, the buttons stay off.
                MDI.MainGuiThreadSafeExecution(delegate()
                {
                    _toolStripButtonSave.Enabled = false;
                    _toolStripButtonSaveAndNew.Enabled = false;
                });

                AppAccessRight priorAccessRight;
                foreach (MetaElement element in Window.ChildElements)
                {
                    priorAccessRight = (useRestrictedAccessRights ? element.RestrictedPriorAccessRight : element.PriorAccessRight);
                    if (element.HasData == true)
                    {
                        if ((priorAccessRight.AccessType == ElementAccessType.All) ||
                            (priorAccessRight.AccessType == ElementAccessType.WriteAllWhereUserIsAuthor && Initialized == true && IsNewRecord == true) ||
                            (priorAccessRight.AccessType == ElementAccessType.WriteWhereUserIsAuthor && Initialized == true && UserIsRecordAuthor == true))
                        {
                            MDI.MainGuiThreadSafeExecution(delegate()
                            {
                                _toolStripButtonSave.Enabled = true;
                                _toolStripButtonSaveAndNew.Enabled = true;
                            });
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri aktualizovaní prístupnosti tlačidiel okna\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Forces both buttons to the same state whatever the access rights say. The next ShowData
        /// recomputes them from the rights and can overwrite this.
        /// </summary>
        public void SetButtonsEnabledStatus(bool enabled)
        {
            try
            {
                MDI.MainGuiThreadSafeExecution(delegate()
                {
                    _toolStripButtonSave.Enabled = enabled;
                    _toolStripButtonSaveAndNew.Enabled = enabled;
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri nastavovaní prístupnosti tlačidiel okna." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        protected override void HideDataDependentGui()
        {
            // The close and export strips are hidden before the base class hides its own
            // data-dependent controls.
            MDI.MainGuiThreadSafeExecution(delegate()
            {
                _toolStripCloseWindow.Visible = false;
                _toolStripExport.Visible = false;
            });

            base.HideDataDependentGui();
        }

        public virtual void SaveAndReloadData()
        {
            // The current _dataChanged value is kept and restored after the reload. Whatever the
            // window reported before the call survives it, and the flag stays false while the data
            // is shown again. The reload runs whatever SaveData returns.
            bool? currentDataChangedValue = _dataChanged;
            SaveData();
            _dataChanged = false;

            // Each base-class start and completion hook runs in two parts: the worker-thread part
            // under the progress bar, then the GUI part. They bracket ShowData in the same order
            // as a normal show.
            MDI.ShowProgressBar(WorkerThreadOnShowFormStarted);
            MDI.MainGuiThreadSafeExecution(OnShowFormStarted);

            ShowData();

            MDI.ShowProgressBar(WorkerThreadOnShowFormCompleted);
            MDI.MainGuiThreadSafeExecution(OnShowFormCompleted);

            _dataChanged = currentDataChangedValue;
        }

        public override void ShowData()
        {
            // A forced reload of the current record with the current parent data. Because
            // _firstShow is already false by then, pending changes still trigger the save prompt.
            ShowData(RecordId, ParentData, true);
        }

        public override void ShowData(int recordId, object info)
        {
            // Not forced, so asking for the record that is already shown returns without doing
            // anything.
            ShowData(recordId, info, false);
        }

        public virtual void ShowData(int recordId, object info, bool forceReload)
        {
            bool showData;
            try
            {
                // Only a real record ID can short-circuit. For example, with RecordId 42,
                // ShowData(42, info) returns at once, while ShowData(-1, info) or ShowData(43,
                // info) goes on to the pending-changes check.
                if (recordId != -1 && forceReload == false && RecordId == recordId)
                {
                    return;
                }

                if (_firstShow == false)
                {
                    if (IsNewRecord == true || DataChanged == true)
                    {
                        string msg = "Chystáte sa otvoriť ďalší záznam.\n\n";

                        MDI.MainGuiThreadSafeExecution(delegate()
                        {
                            this.BringToFront();
                        });

                        if (IsNewRecord == true)
                        {
                            msg += "Prajete si uložiť nový záznam, ktorý bol doteraz editovaný?";
                        }
                        else
                        {
                            msg += "Údaje v niektorých položkách doteraz editovaného záznamu boli zmenené.\nPrajete si tieto zmeny uložiť?";
                        }

                        DialogResult shouldSaveResult;
                        // No question is asked when saving is disabled or when a new record has no
                        // field or grid changes. Both cases are treated as No, which discards the
                        // edits.
                        if (MDI.ReadAsEnabled(_toolStripButtonSave.Owner, () => _toolStripButtonSave.Enabled) == false || (IsNewRecord == true && DataChanged == false && GridDataChanged == false))
                        {
                            shouldSaveResult = DialogResult.No;
                        }
                        else
                        {
                            shouldSaveResult = MDI.ShowMessageBox(msg, "Uloženie zmien", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        }

                        if (shouldSaveResult == DialogResult.Yes)
                        {
                            // Loading continues only if the save succeeds. A failed save leaves
                            // the window on the record being edited.
                            showData = SaveData();
                        }
                        else if (shouldSaveResult == DialogResult.No)
                        {
                            // Runs the closed handler with DialogResult Cancel for the old record
                            // before the new one is loaded.
                            FormClosedSimulation();
                            showData = true;
                        }
                        else
                        {
                            // Any answer other than Yes or No leaves the window on its current
                            // record.
                            showData = false;
                        }
                    }
                    else
                    {
                        // Even without pending changes, the old record goes through the closed
                        // handling before the switch.
                        FormClosedSimulation();
                        showData = true;
                    }
                }
                else
                {
                    showData = true;
                    _firstShow = false;
                }
            }
            catch (Exception ex)
            {
                // Only the decision phase is wrapped. Exceptions from base.ShowData below
                // propagate as they are.
                throw new Exception("Chyba pri znovunačítavaní (reload-e) dát\n\n" + ex.Message);
            }

            if (showData == true)
            {
                this._stopWatchShowData.Reset();
                this._stopWatchShowData.Start();

                int operationId = AppData.AppLog.StartOperation(WindowElementId, Text, WindowElementId, Text, AppLogOperationType.FormShowData, AppLogOperationInfo.No);
                try
                {
                    // Buttons stay off while the base class loads, then are recomputed from the
                    // restricted rights of the newly shown record.
                    SetDefaultButtonsEnabledStatus();

                    base.ShowData(recordId, info);

                    UpdateButtonsEnabledStatus(true);
                }
                finally
                {
                    AppData.AppLog.EndOperation(operationId);
                }

                this._stopWatchShowData.Stop();

                // Runs only when the load finishes without an exception, because the stopwatch
                // stop and this call sit outside the finally block.
                FlushStopWatchLog();
            }
        }

        /// <summary>
        /// Appends one semicolon-separated line to a per-day file named log-yyyy-MM-dd.txt in a
        /// Logs folder under the user's application data path, which is expected to end in a
        /// separator. The fields are: local time, DB server, database name, user ID, window element
        /// ID (or ??? when there is no window), window title, Init milliseconds and ShowData
        /// milliseconds, each followed by a semicolon. For example, timings of 120 and 340 end the
        /// line with ;120;340;.
        /// </summary>
        protected virtual void FlushStopWatchLog()
        {
            try
            {
                string logFolder = (ThisApplication.CurrentUserApplicationDataPath + "Logs\\");
                string logFileName = ("log-" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");

                string logContent = (
                    DateTime.Now.ToString() + ";" +
                    nsDB.DB.ServerName + ";" +
                    nsDB.DB.DbName + ";" +
                    nsAppObjects.Access.CurrentUserId.ToString() + ";" +
                    (Window != null ? Window.ElementId.ToString() : "???") + ";" +
                    this.Text + ";" +
                    _stopWatchInit.ElapsedMilliseconds.ToString() + ";" +
                    _stopWatchShowData.ElapsedMilliseconds.ToString() + ";" +
                    "\n");

                // CreateDirectory also creates any missing parent folders, so the first load of
                // the day on a new machine creates the whole path.
                if (Directory.Exists(logFolder) == false)
                {
                    Directory.CreateDirectory(logFolder);
                }

                File.AppendAllText(logFolder + logFileName, logContent, Common.DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zápise logu na disk\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the closed handler without closing the window. DialogResult is swapped to the
        /// requested result so the handler sees it, and the previous value is put back afterwards.
        /// The handler receives null event arguments.
        /// </summary>
        private void FormClosedSimulation(DialogResult result = DialogResult.Cancel)
        {
            DialogResult currentDialogResult = this.DialogResult;
            MDI.MainGuiThreadSafeExecution(delegate()
            {
                this.DialogResult = result;
            });
            FormMeta_FormClosed(this, null);
            MDI.MainGuiThreadSafeExecution(delegate()
            {
                this.DialogResult = currentDialogResult;
            });
        }

        public virtual void CloseForm()
        {
            // The flag is set before Close is called, so calls made again during the closing
            // events return here instead of closing a second time. Nothing in this method clears
            // it.
            if (_formClosing == false)
            {
                _formClosing = true;
                MDI.MainGuiThreadSafeExecution(delegate()
                {
                    this.Close();
                });
            }
        }

        public override void CloseFormWithSimulation(DialogResult result = DialogResult.Cancel)
        {
            // The closed handling runs first with the given result, then the real close. The guard
            // in CloseForm keeps the close to a single run.
            FormClosedSimulation(result);
            CloseForm();
        }

        /// <summary>
        /// Offers a PDF save dialog whose default name is the prefix, a dash and the record's ID,
        /// with invalid file-name characters removed. For example, prefix Order and ID 17 give
        /// Order-17. The record data must contain a non-null ID. Cancelling the dialog exports
        /// nothing.
        /// </summary>
        private void SaveAndAskOpen(DevExpress.XtraReports.UI.XtraReport report, string fileExportPrefix)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "PDF Documents|*.pdf";
            dlg.FileName = Common.RemoveInvalidCharsFromFileName(fileExportPrefix + "-" + this.Data["ID"].ToString());

            if (MDI.MdiShowDialog(dlg) == DialogResult.OK)
            {
                MDI.ShowProgressBar(delegate()
                {
                    // The PDF is compressed and images keep their original encoding instead of
                    // being converted to JPEG.
                    report.ExportOptions.Pdf.Compressed = true;
                    report.ExportOptions.Pdf.ConvertImagesToJpeg = false;
                    report.ExportToPdf(dlg.FileName);
                });

                if (MDI.ShowMessageBox("Export reportu bol úspešne dokončený.\n\nPrajete si daný dokument otvoriť?", "Ukončenie exportu", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    Common.OpenFileUsingSystemDefaultProgram(dlg.FileName);
                }
            }
        }

        public bool SendReportByEmail(string tempFilePath, string emailFileName, string emailFileType, string fileTypeName, string emailTo, string emailSubject)
        {
            // The login name doubles as the sender address, so a login that is not a valid email
            // ends the method with false before the temp file is read or deleted.
            if (!Common.IsValidEmail(Access.CurrentUserName))
            {
                nsCommon.MDI.MDI.ShowMessageBox("Nepodarilo sa odoslať email." + "\nVaše prihlasovacie meno (" + Access.CurrentUserName + ") nie je validná emailová adresa.", "Chyba pri odosielaní emailu", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            bool emailSent = false;
            MDI.ShowProgressBar(delegate()
            {
                List<EmailAttachment> attachments = new List<EmailAttachment>();
                // The whole file is read into memory, and diacritics are removed from the
                // attachment name before it is attached.
                attachments.Add(new EmailAttachment(File.ReadAllBytes(tempFilePath), Common.RemoveDiacritism(emailFileName), emailFileType));

                emailSent = EmailServices.SendEmailSync(new Email(Access.CurrentUserFullName,
                                                          Access.CurrentUserName,
                                                          emailTo,
                                                          emailSubject,
                                                          "Dobrý deň,\n\nv prílohe Vám zasielame " + fileTypeName + " súbor s dopytovaným tovarom a službami.\n\nS pozdravom.",
                                                          false,
                                                          DateTime.Now,
                                                          attachments), nsEnums.EmailApi.DevExpress);
                // The temp file is deleted after the send attempt whether or not it succeeded. It
                // is not deleted if SendEmailSync throws.
                File.Delete(tempFilePath);

                if (emailSent == true)
                {
                    MDI.ShowMessageBox("Doklad bol odoslaný", "Stav odosielania", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else
                {
                    MDI.ShowMessageBox("Doklad sa nepodarilo odoslať.", "Stav odosielania", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            });

            return emailSent;
        }

        public void SetReportButtonText(int reportId, string newButtonName)
        {
            // Renames every item in the export split button, and then in the print split button,
            // whose Tag is a Report with the given ID. Matching items in both menus are renamed,
            // and the text and tooltip are set to the same value.
            foreach (ToolStripMenuItem item in ((ToolStripSplitButton)_toolStripExport.Items[_exportSplitButtonName]).DropDownItems)
            {
                if (((item.Tag as Report).ID) == reportId)
                {
                    item.Text = newButtonName;
                    item.ToolTipText = newButtonName;
                }
            }

            foreach (ToolStripMenuItem item in ((ToolStripSplitButton)_toolStripExport.Items[_printSplitButtonName]).DropDownItems)
            {
                if (((item.Tag as Report).ID) == reportId)
                {
                    item.Text = newButtonName;
                    item.ToolTipText = newButtonName;
                }
            }
        }
        #endregion

        #region handlers

        private void _toolStripButtonSave_Click_Handler(object sender, EventArgs e)
        {
            // The button event discards the result. Only the cancel path uses the bool overload.
            _toolStripButtonSave_Click(sender, e);
        }

        private bool _toolStripButtonSave_Click(object sender, EventArgs e)
        {
            // A disabled save button counts as success, so the cancel path treats it as done and
            // does not ask again.
            if (_toolStripButtonSave.Enabled == false)
            {
                return true;
            }
            MDI.MainGuiThreadSafeExecution(delegate()
            {
                // na potlačenie meassage boxu pri zatváraním okna ak bola zmena v gride
                if (ToolStripButtonSaveClick != null)
                {
                    ToolStripButtonSaveClick(sender, e);
                }
                // DialogResult is set to OK before saving, which lets the closed handling see an
                // OK result when CloseForm runs after a successful save.
                this.DialogResult = DialogResult.OK;
            });

            if (SaveData() == true)
            {
                CloseForm();
                return true;
            }
            return false;
        }

        private string ReplaceElementIdWithText(string text)
        {
            // A plain substring test first, so text without any token skips the regex entirely.
            if (text.Contains("[@ELEMENT") == true)
            {
                foreach (Match match in Regex.Matches(text, @"\[\@ELEMENT(\d+)\]"))
                {
                    if (match.Groups.Count == 2)
                    {
                        MDI.MainGuiThreadSafeExecution(delegate()
                        {
                            // Group 1 holds only the digits of the token, which are converted to
                            // the element ID.
                            int elementId = ConvertValue.ToInt(match.Groups[1].Value);

                            object guiElement = GetGuiElementByElementId(elementId); // ControlWithLabel, AdvancedGridColumn
                            string controlText = "";

                            if (guiElement is System.Windows.Forms.Control)
                            {
                                System.Windows.Forms.Control guiControl = (System.Windows.Forms.Control)guiElement;
                                // A control found here must carry its MetaElement in Tag. A data
                                // element with no matching control type leaves the replacement
                                // empty.
                                MetaElement element = (MetaElement)(guiControl.Tag);
                                if (element.HasData == true)
                                {
                                    object value = null;
                                    if (element.IsReferencingData == true)
                                    {
                                        if (guiControl is ControlWithLabel)
                                        {
                                            // Labelled wrappers are unwrapped so the type checks
                                            // below see the inner combo box.
                                            guiControl = ((ControlWithLabel)guiControl).Control;
                                        }

                                        if (guiControl is AdvancedComboBoxWithButtons)
                                        {
                                            controlText = ((AdvancedComboBoxWithButtons)guiControl).ComboBox.Text;
                                        }
                                        else if (guiControl is ComboBoxWithButtons)
                                        {
                                            controlText = ((ComboBoxWithButtons)guiControl).ComboBox.Text;
                                        }
                                    }
                                    else
                                    {
                                        value = DynamicObject.GetPropertyValue(guiControl, element.DataProperty);

                                        if (value == null)
                                        {
                                            controlText = "";
                                        }
                                        else if (value is DateTime)
                                        {
                                            controlText = ((DateTime)value).ToString("dd.MM.yyyy");
                                        }
                                        else
                                        {
                                            controlText = value.ToString();
                                        }
                                    }
                                }
                            }
                            else if (guiElement is AdvancedGridColumn)
                            {
                                // A grid column is resolved through its parent element, which must
                                // be a labelled combo box. Without a selected row the token
                                // becomes an empty string.
                                MetaElement elementAsGridColumn = MetaElement.Create(elementId, true);
                                if (elementAsGridColumn != null && elementAsGridColumn.ParentElement != null && elementAsGridColumn.ParentElement.GuiElement != null && elementAsGridColumn.ParentElement.GuiElement is ControlWithLabel)
                                {
                                    AdvancedComboBoxWithButtons guiControl = (AdvancedComboBoxWithButtons) ((ControlWithLabel) elementAsGridColumn.ParentElement.GuiElement).Control;
                                    if (guiControl.SelectedRow != null)
                                    {
                                        controlText = ConvertValue.ToStringDealWithDbNull(guiControl.SelectedRow[((AdvancedGridColumn)guiElement).FieldName]);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exception("V dokumente je označený na vyplnenie chybný element, pretože neobsahuje dáta a teda nie je čo vypĺňať.");
                            }

                            // Replace changes every occurrence of the token, so a repeated token
                            // is filled on its first match, and later matches for it find nothing
                            // left to replace.
                            text = text.Replace(match.Groups[0].Value, controlText);
                        });
                    }
                    else
                    {
                        throw new Exception("Nepodarilo sa správne priradiť element ku značke v dokumente (" + match.Groups[0].Value + ").");
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// Downloads the template stored under the document's ID to a temp file and opens it for
        /// editing. It replaces tokens in every Text element of the body's direct paragraphs and of
        /// the direct tables' cell paragraphs, and the edits are written when the document is
        /// disposed. Nested tables, headers, footers and tokens split across several Text elements
        /// are left as they are.
        /// </summary>
        private void ExportFillableDocument(FillableDocument fillableDocument)
        {
            string fileName = "";

            MDI.ShowProgressBar(delegate()
            {
                fileName = DbFileServices.DownloadFileFromDatabaseToTempDir(fillableDocument.ID, DbFileServices.GetFileName(fillableDocument.ID), true, false);

                using (WordprocessingDocument doc = WordprocessingDocument.Open(fileName, true))
                {
                    Body body = doc.MainDocumentPart.Document.Body;

                    //  paragraphs
                    foreach (var paragraph in body.Elements<Paragraph>())
                    {
                        foreach (var run in paragraph.Elements<Run>())
                        {
                            foreach (var text in run.Elements<Text>())
                            {
                                text.Text = ReplaceElementIdWithText(text.Text);
                            }
                        }
                    }

                    //  tables
                    foreach (var table in body.Elements<DocumentFormat.OpenXml.Wordprocessing.Table>())
                    {
                        foreach (var row in table.Elements<TableRow>())
                        {
                            foreach (var cell in row.Elements<TableCell>())
                            {
                                foreach (var paragraph in cell.Elements<Paragraph>())
                                {
                                    foreach (var run in paragraph.Elements<Run>())
                                    {
                                        foreach (var text in run.Elements<Text>())
                                        {
                                            text.Text = ReplaceElementIdWithText(text.Text);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            // The file is closed when the using block ends. Marking it read-only before opening it
            // means edits cannot overwrite the filled copy in place.
            File.SetAttributes(fileName, FileAttributes.ReadOnly);
            Common.OpenFileUsingSystemDefaultProgram(fileName);
        }

        private void _toolStripButtonSaveAndNew_Click_Handler(object sender, EventArgs e)
        {
            _toolStripButtonSaveAndNew_Click(sender, e);
        }

        private bool _toolStripButtonSaveAndNew_Click(object sender, EventArgs e)
        {
            // A disabled or hidden button counts as success without saving.
            if (_toolStripButtonSaveAndNew.Enabled == false || _toolStripButtonSaveAndNew.Visible == false)
            {
                return true;
            }

            MDI.MainGuiThreadSafeExecution(delegate()
            {
                this.DialogResult = DialogResult.OK;
            });

            if (SaveData() == true)
            {
                // Read while the window still has its element: Mono disposes a closed MDI child at once.
                bool isAbleToAddNewRecord = IsAbleToAddNewRecord;
                CloseForm();

                // The new record is requested from the parent form that owns the parent grid.
                // ParentData.ElementGrid.GuiElement must therefore be an AdvancedGridWithLabel
                // hosted in a FormMeta.
                if (isAbleToAddNewRecord)
                {
                    AdvancedGridWithLabel parentGrid = (AdvancedGridWithLabel)ParentData.ElementGrid.GuiElement;
                    FormMeta parentForm = (FormMeta)ParentData.ElementGrid.GuiElement.FindForm();
                    parentForm.GridToolStripButtonAddNewClick(parentGrid, null);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Called by the cancel button and, as the FormClosingEventArgs check shows, also during
        /// form closing. Before closing, it decides whether to save, discard or stay open, and it
        /// reports staying open through _formClosingCanceled.
        /// </summary>
        private void _toolStripButtonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                _formClosingCanceled = false;

                MDI.MainGuiThreadSafeExecution(delegate()
                {
                    this.DialogResult = DialogResult.Cancel;
                });

                // A window with no element has no record to protect, so it closes straight away.
                if (Window == null)
                {
                    CloseForm();
                    return;
                }

                if (RecordDeleted == false)
                {
                    if (RecordId != -1 || IsPLElement == true)
                    {
                        if (IsNewRecord == true || DataChanged == true)
                        {
                            MDI.MainGuiThreadSafeExecution(delegate()
                            {
                                this.BringToFront();
                            });

                            string msg;
                            if (IsNewRecord == true)
                            {
                                msg = "Prajete si uložiť nový záznam?";
                            }
                            else
                            {
                                msg = "Údaje v niektorých položkách boli zmenené. Prajete si tieto zmeny uložiť?";
                            }

                            DialogResult shouldSaveResult;
                            // As in ShowData, disabled saving or an untouched new record counts as
                            // No and closes without asking.
                            if (_toolStripButtonSave.Enabled == false || (IsNewRecord == true && DataChanged == false && GridDataChanged == false))
                            {
                                shouldSaveResult = DialogResult.No;
                            }
                            else
                            {
                                // While the application shuts down, or when the close is not
                                // user-initiated, only Yes and No are offered, so the close cannot
                                // be refused from this dialog.
                                shouldSaveResult = MDI.ShowMessageBox(msg, "Uloženie zmien", (ThisApplication.IsShuttingDown || (e is FormClosingEventArgs && ((FormClosingEventArgs)e).CloseReason != CloseReason.UserClosing) ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel), MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            }

                            if (shouldSaveResult == DialogResult.Yes)
                            {
                                // The save click closes the window itself on success, so a true
                                // result only needs the return below.
                                if (_toolStripButtonSave_Click(sender, e) == false)
                                {
                                    // During shutdown or a non-user close, a failed save keeps the
                                    // window open with its data instead of asking whether to
                                    // discard it.
                                    if (ThisApplication.IsShuttingDown || (e is FormClosingEventArgs && ((FormClosingEventArgs)e).CloseReason != CloseReason.UserClosing))
                                    {
                                        _formClosingCanceled = true;
                                        return;
                                    }

                                    // No is the default button, so pressing Enter keeps the window
                                    // and its unsaved changes.
                                    if (MDI.ShowMessageBox("Dáta v okne sa nepodarilo uložiť.\nChcete aj napriek tomu zatvoriť okno?\n\nUPOZORNENIE: Zatvorením okna sa stratia zmeny v dátach, ktoré boli vykonané.", "Neuložené dáta", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                    {
                                        _formClosingCanceled = true;
                                        return;
                                    }

                                    CloseForm();
                                }
                                return;
                            }
                            else if (shouldSaveResult == DialogResult.No)
                            {
                                CloseForm();
                                return;
                            }
                            else
                            {
                                // Any other answer, such as Cancel on the three-button box, flags
                                // the close as refused and leaves the window open.
                                _formClosingCanceled = true;
                                return;
                            }
                        }
                    }
                }

                if (RecordDeleted == true)
                {
                    if (RecordId != -1 || IsPLElement == true)
                    {
                        // A deleted record cannot be saved, so pending edits only produce a notice
                        // before the close below.
                        if (IsNewRecord == true || DataChanged == true)
                        {
                            MDI.MainGuiThreadSafeExecution(delegate()
                            {
                                this.BringToFront();
                            });

                            MDI.ShowMessageBox("Tento editovaný záznam bol vymazaný.\nEditačné okno sa preto zatvorí bez uloženia vykonaných zmien.", "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }

                CloseForm();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri stornovaní\n\n" + ex.Message);
            }
        }

        private void _toolStripButtonReload_Click(object sender, EventArgs e)
        {
            // Forces a reload of the current record. Pending changes are still offered for saving
            // first.
            ShowData();
        }

        private void _toolStripButtonExport_Click(object sender, EventArgs e)
        {
            MDI.ShowMessageBox("Neimplementované", "Oznam", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion
    }
}
