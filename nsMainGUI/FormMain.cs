/*
 * Main MDI window of the application. It places child windows inside a manually positioned
 * MdiClient, shows the database connection state in the status strip and menu, and builds dynamic
 * menus and a window navigation bar from loaded metadata. Connecting goes either through the
 * connect form or a command-line login. LoadAndInitAllData then checks the database's allowed
 * application version range, loads data and metadata, rebuilds the menus and opens startup
 * windows. Handlers on the static MDI events keep an "open windows" navigation list in step with
 * child forms, and a timer pings the database on a separate thread. Closing or disconnecting first
 * closes every child window and saves application data while connected.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.ComponentModel;
using DevExpress.XtraNavBar;
using nsCommon;
using nsCommon.MDI;
using nsCommon.Threads;
using nsCommon.WinMsg;
using nsCommon.WinDll;
using nsComponents;
using nsConstants;
using nsDB;
using nsDBExporter;
using nsDBMetaData;
using nsInterfaces;
using nsAppObjects;
using nsMetaObjects;
using nsEnums;
using nsMetaApp;


namespace nsMainGUI
{
    /// <summary>
    /// Acts as the MDI container: IsMdiContainer is set in InitializeComponent, and FormMain_Load
    /// registers the form as MDI.MdiParent.
    /// </summary>
    public class FormMain : Form, IMainForm
    {
        /// <summary>
        /// Watches the window messages of the MDI client once FormMain_Activated assigns
        /// SpiedControl; SpyMdiClient_MessageReceived reacts only to WM_NCCALCSIZE.
        /// </summary>
        private MessageInterceptor _spyMdiClient = new MessageInterceptor();

        /// <summary>
        /// The form's own MdiClient, found on first activation and null until then;
        /// ContentPanel_Resize and MDIClient_ClientSizeChanged check for null because
        /// ContentPanel_Resize can also be called directly.
        /// </summary>
        private Control _mdiClient;

        /// <summary>
        /// Static, so it is shared by every FormMain instance; it is created and started at the end
        /// of FormMain_Load and stopped in FormMain_FormClosing before the connection is closed.
        /// </summary>
        private static Timer _dbPingTimer;
            
        /// <summary>
        /// Re-entrancy guard for NavPaneStateChanged: while it is true, nested calls caused by the
        /// state changes that method makes return immediately.
        /// </summary>
        private bool _navPaneStateLocked;

        /// <summary>
        /// Designer caption ("MetaApp" in InitializeComponent), captured in the constructor so
        /// UpdateFormCaptionInternal can rebuild Text from scratch instead of appending to an
        /// already decorated title.
        /// </summary>
        private string _primaryCaption = string.Empty;

        /// <summary>
        /// Set by ShowProgressBar and cleared by CloseProgressBar; UpdateConnectionState reads it
        /// through IsProgressBarShown.
        /// </summary>
        private bool _isProgressBarShown;

        /// <summary>
        /// Because it is true, UpdateConnectionState computes showStatus as just isConnected and
        /// sets the progress bar's Visible to false. The connection details therefore stay visible
        /// while an operation runs, and the status-strip bar is never shown.
        /// </summary>
        private const bool _suppressProgressBar = true;

        /// <summary>
        /// Scroll-bar selector for the Win32 ShowScrollBar call; SB_BOTH addresses the horizontal
        /// and vertical bars together.
        /// </summary>
        private const int SB_BOTH = 3;


        #region "initialization"


        /// <summary>
        /// Builds the controls, records defaults and hooks the static MDI events. FormMain_Disposed
        /// unhooks those same events. Connecting to the database is left to FormMain_Load.
        /// </summary>
        public FormMain()
        {
            // Must run first: the following lines read Text and the split containers that
            // InitializeComponent creates.
            InitializeComponent();

            // Taken before any caption update, so it holds the plain designer title without
            // version or connection suffixes.
            _primaryCaption = Text;

            // Replaces the designer background with a bitmap loaded from a relative "Resources"
            // folder, resolved against the current directory; if the file is missing, the Bitmap
            // constructor throws and the form is not created.
            _splitContainerMain.Panel2.BackgroundImage = new Bitmap(System.IO.Path.Combine("Resources", "Background.png"));

            _splitContainerMain.SplitterWidth = 1;
            _splitContainerWindows.SplitterWidth = 1;

            // show connection window in FormMain_Load (after showing MainForm; otherwise connect-form progress bar is not interactively usable)
            _splitContainerMain.DefaultSplitterDistance = _splitContainerMain.SplitterDistance;

            // FormMain_Disposed marks the form as disposed in ThisApplication and removes the four
            // MDI handlers added below.
            Disposed += FormMain_Disposed;

            // MDI is static, so these subscriptions keep references to this form until
            // FormMain_Disposed removes them.
            MDI.FormCreated += Form_FormCreated;
            MDI.FormClosed += Form_FormClosed;
            MDI.FormGotFocus += Form_GotFocus;
            MDI.FormDisposed += Form_Disposed;
            // Clicking the window-list split container forwards focus to _navBarWindows.
            _splitContainerWindows.GotFocus += _splitContainerWindows_GotFocus;
            
            // The body of InitOpenWindowList is empty; the open-window list is filled by
            // Form_FormCreated as child forms appear.
            InitOpenWindowList();

        }

        /// <summary>
        /// Load sequence: register this form as MDI parent, set the child icon and size limits,
        /// refresh the layout, connect (interactively or from the command line), then start the
        /// database ping timer. Any failure is rethrown with a context message prepended to
        /// ex.Message.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            try
            {
                // Must come before UpdateMainFormLayout: UpdateFormCaption treats a null
                // MDI.MdiParent as early loading and sets the caption directly instead of
                // marshalling it.
                MDI.MdiParent = this;

                // change window properties in main thread; otherwise they are not registered
                MDI.MainGuiThreadSafeExecution(() =>
                {
                    // Child windows without their own icon get this one, loaded from the relative
                    // Resources folder.
                    MDI.DefaultChildWindowIcon = new Icon(System.IO.Path.Combine("Resources", "WindowIcon.ico"));
                    // The handler is hooked here and then called once with null arguments, so
                    // MDI.MaxWindowWidth and MaxWindowHeight are set before any child opens, not
                    // only after the first resize.
                    _splitContainerMain.Panel2.SizeChanged += SplitContainerMainPanel2_SizeChanged;
                    SplitContainerMainPanel2_SizeChanged(null, null);
                });

                // Shows the disconnected state, menu and caption before any connection attempt.
                UpdateMainFormLayout();

                // CommandLineLoginEnabled and CommandLineLoginInfo are static and must be set
                // before the form loads; when login is not enabled, the interactive connect form
                // opens instead.
                if (!CommandLineLoginEnabled)
                {
                    pripojiťToolStripMenuItem_Click(this, null);
                }
                else
                {
                    // The command-line connection, data loading and the optional first window all
                    // run inside MDI.ShowProgressBar. Failures are rethrown with the "connection
                    // postprocess" prefix.
                    MDI.ShowProgressBar((() =>
                    {
                        try
                        {
                            // UpdateMainFormLayout runs right after connecting, so the status
                            // strip and menu already show the connection before the data loads.
                            CommandLineLogin.Connect(CommandLineLoginInfo);
                            UpdateMainFormLayout();

                            // The result is not checked here. On a version mismatch
                            // LoadAndInitAllData has already disconnected, so the DB.IsConnected
                            // test below keeps the requested window closed.
                            LoadAndInitAllData();

                            // A WindowId of -1 means no window was requested on the command line.
                            if (DB.IsConnected && CommandLineLoginInfo.WindowId != -1)
                            {
                                // Opens the requested element's window on the requested record
                                // instead of the default record id 1 used by
                                // OpenWindow(MetaElement).
                                OpenWindow(MetaElement.Create(CommandLineLoginInfo.WindowId, true), CommandLineLoginInfo.RecordId);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Chyba v postprocese pripojenia" + "\n\n" + ex.Message);
                        }
                    }));
                }

                // DB CONNECTION PING MECHANISM -------------------------------------------
                MDI.MainGuiThreadSafeExecution(() =>
                {
                    // A Windows Forms Timer raises Tick on the thread that created it, which is
                    // why creation and start happen inside the main-GUI wrapper.
                    _dbPingTimer = new Timer()
                    {
                        Interval = DBConstants.DbPingInterval
                    };

                    // Each tick only starts a background ping; the tick handler itself does no
                    // database work.
                    _dbPingTimer.Tick += DbPingTimer_Tick;
                    _dbPingTimer.Start();
                });
            }
            catch (Exception ex)
            {
                // Wraps any load failure, including one from the connect form or command-line
                // login, with the main-window loading message.
                throw new Exception("Chyba pri nahrávaní hlavného okna" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Process Activated event of MainForm.
        /// </summary>
        private void FormMain_Activated(object sender, EventArgs e)
        {
            // Activated fires on every activation, but the setup inside runs only while _mdiClient
            // is still null.
            try
            {
                #region "stretch content panel over all available space"
                // Once the MdiClient is found it is stored, so later activations skip this whole
                // block.
                if (_mdiClient == null)
                {
                    // find mdi client
                    foreach (Control c in Controls)
                    {
                        // Setting IsMdiContainer adds an MdiClient to the form's Controls; the
                        // loop picks that control out.
                        if (c is MdiClient)
                        {
                            _mdiClient = c;

                            // These handlers are attached only here, after _mdiClient is set, so
                            // _splitContainerMain_SplitterMoved can use it without a null check.
                            _splitContainerMain.SplitterMoved += _splitContainerMain_SplitterMoved;
                            _splitContainerMain.Panel2.Resize += ContentPanel_Resize;
                            _mdiClient.ClientSizeChanged += MDIClient_ClientSizeChanged;

                            // Gives the MdiClient and the content panel the same back color as
                            // Panel2, so no seam shows where the MdiClient covers Panel2.
                            _mdiClient.BackColor = _splitContainerMain.Panel2.BackColor;
                            _toolStripContainer.ContentPanel.BackColor = _splitContainerMain.Panel2.BackColor;

                            // Undocks the MdiClient so ContentPanel_Resize can place it exactly
                            // over Panel2 of the main split container instead of filling the whole
                            // form.
                            _mdiClient.Dock = DockStyle.None;

                            // Performs the first placement now, before any resize or splitter
                            // event has occurred.
                            ContentPanel_Resize(sender, e);
                            // Brings the MdiClient in front of the tool strip container that fills
                            // the form, so child windows appear over Panel2.
                            _mdiClient.BringToFront();

                            // spy mdi client to adjust its bounds
                            _spyMdiClient.SpiedControl = _mdiClient;
                            // Hooks WM_NCCALCSIZE handling, which hides the MdiClient scroll bars.
                            _spyMdiClient.MessageReceived += SpyMdiClient_MessageReceived;

                            // this is default double backing to prevent flickering (see msdn doc)
                            DynamicObject.ExecuteMethod(_mdiClient, "SetStyle", ControlStyles.DoubleBuffer, true);
                            // SetStyle is protected on Control, so it is called through
                            // DynamicObject.ExecuteMethod to turn on double buffering for both the
                            // MdiClient and the main split container.
                            DynamicObject.ExecuteMethod(_splitContainerMain, "SetStyle", ControlStyles.DoubleBuffer, true);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Wraps activation failures with the main-window activation message.
                throw new Exception("Chyba pri aktivovaní hlavného okna" + "\n\n" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Process FormClosing event of MainForm.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Errors are shown in a message box rather than rethrown, so a failure while closing
            // cannot escape from the FormClosing event.
            try
            {
                // When IsShuttingDown is already set, the handler returns without touching
                // e.Cancel, so a repeated FormClosing during shutdown goes through without asking
                // again.
                if (ThisApplication.IsShuttingDown)
                {
                    // already handled; ignore; see next e.cancel line
                    return;
                }

                // Button2 makes "No" the default answer, so pressing Enter does not quit.
                if (MDI.ShowMessageBox("Naozaj si prajete ukončiť aplikáciu?", "Ukončenie aplikácie", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // Set before the children are closed; the block at the end resets it whenever
                    // closing ends up cancelled.
                    ThisApplication.IsShuttingDown = true;

                    // CloseAllForms returns false when at least one child is still open after
                    // being asked to close, for example because its own closing was cancelled.
                    if (!CloseAllForms())
                    {
                        if (MDI.ShowMessageBox("Nepodarilo sa zatvoriť všetky okná aplikácie." + "\n" + "Zmeny vykonané na dátach v nezatvorených oknách sa môžu stratiť." +
                            "\n" + "Prajete si aj napriek tomu ukončiť aplikáciu?", "Ukončenie aplikácie", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Stop, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            e.Cancel = false;
                            // Marks an exit forced by the user while windows were still open.
                            ThisApplication.ExitAfterException = true;
                        }
                    }

                    // Runs only when closing goes ahead: app data is saved only while connected,
                    // then the ping timer stops before the connection closes, so no new pings
                    // start during teardown.
                    if (!e.Cancel)
                    {
                        if (DB.IsConnected)
                        {
                            AppData.Save();
                        }
                        
                        _dbPingTimer.Stop();
                        DB.CloseConnection();
                    }
                }
                else
                {
                    e.Cancel = true;
                }

                // Every cancelled path (No to quitting, or No to quitting with windows still open)
                // clears IsShuttingDown, so the next close attempt asks again.
                if (e.Cancel)
                {
                    ThisApplication.IsShuttingDown = false;
                }
            }
            catch (Exception ex)
            {
                MDI.ShowMessageBox("Chyba pri zatváraní hlavného okna" + "\n\n" + ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Called whenever Panel2 size changes.
        /// </summary>
        private void SplitContainerMainPanel2_SizeChanged(object sender, EventArgs e)
        {
            // The limits are 4 pixels smaller than Panel2's client area; for example, a 1000×700
            // client area gives MaxWindowWidth 996 and MaxWindowHeight 696.
            MDI.MainGuiThreadSafeExecution(() =>
            {
                MDI.MaxWindowHeight = _splitContainerMain.Panel2.ClientSize.Height - 4;
                MDI.MaxWindowWidth = _splitContainerMain.Panel2.ClientSize.Width - 4;
            });
        }

        /// <summary>
        /// Close all open Mdi child forms.
        /// If closing has been canceled, do not continue closing the others.
        /// </summary>
        /// <returns></returns>
        private bool CloseAllForms()
        {
            // Failures are rewrapped with the bulk-closing message; the result comes from the
            // MdiChildren count after the loop.
            try
            {
                MDI.MainGuiThreadSafeExecution(() =>
                {
                    // MdiChildren returns an array, so children closing during the loop do not
                    // disturb the iteration. The loop keeps going after a child refuses to close,
                    // so every child gets asked.
                    foreach (Form mdiChildForm in MdiChildren)
                    {
                        // Brings each child to the front before closing it, so any prompt it
                        // raises on close belongs to the visible window.
                        mdiChildForm.BringToFront();
                        mdiChildForm.Close(); // closing canceled?
                        mdiChildForm.Invalidate(); // prevent traversed form appearance
                    }
                });

                // MdiChildren is read again after the loop; for example, three children with one
                // refusing gives a length of 1 and a result of false.
                return MdiChildren.Length == 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri hromadnom zatváraní otvorených okien" + "\n\n" + ex.Message);
            }
        }

        #region "state and menu updating"


        /// <summary>
        /// Update all main form layout.
        /// </summary>
        private void UpdateMainFormLayout()
        {
            // The order matters: UpdateConnectionState fills the connection-name label, and
            // UpdateFormCaption reads that label for the title suffix.
            UpdateConnectionState();
            UpdateMenu();
            UpdateFormCaption();
        }

        /// <summary>
        /// Update connection state.
        /// </summary>
        private void UpdateConnectionState()
        {
            // DB.IsConnected is read once, outside the marshalled block, so the whole update works
            // from a single value.
            bool isConnected = DB.IsConnected;

            MDI.MainGuiThreadSafeExecution(() =>
            {
                try
                {
                    // With _suppressProgressBar true this reduces to isConnected; the progress-bar
                    // term would only matter if the constant were false.
                    var showStatus = isConnected && (!IsProgressBarShown || _suppressProgressBar);

                    // Layout is suspended while about a dozen items change; the finally block
                    // resumes it even if filling the labels throws.
                    _statusStrip.SuspendLayout();

                    // The state label is padded with spaces on both sides, like every value label
                    // below.
                    _toolStripStatusLabelConnectionState.Text = " " + (isConnected ? "Pripojený" : "Nepripojený") + " ";

                    _toolStripStatusLabelApplicationUserHeader.Visible = showStatus;
                    _toolStripStatusLabelApplicationUser.Visible = showStatus;
                    _toolStripStatusLabelConnectionNameHeader.Visible = showStatus;
                    _toolStripStatusLabelConnectionName.Visible = showStatus;
                    _toolStripStatusLabelServerAndPortHeader.Visible = showStatus;
                    _toolStripStatusLabelServerAndPort.Visible = showStatus;
                    _toolStripStatusLabelDatabaseHeader.Visible = showStatus;
                    _toolStripStatusLabelDatabase.Visible = showStatus;
                    _toolStripStatusLabelSystemUserHeader.Visible = showStatus;
                    _toolStripStatusLabelSystemUser.Visible = showStatus;

                    // Evaluates to false while _suppressProgressBar is true, whatever
                    // IsProgressBarShown says.
                    _toolStripProgressBar.Visible = IsProgressBarShown && !_suppressProgressBar;

                    if (showStatus)
                    {
                        _toolStripStatusLabelApplicationUser.Text = " " + Access.CurrentUserName + " ";
                        _toolStripStatusLabelConnectionName.Text = " " + Access.CurrentAppConnectionName + " ";
                        _toolStripStatusLabelServerAndPort.Text = " " + DB.ServerName + " (" + DB.Port + ") ";
                        _toolStripStatusLabelDatabase.Text = " " + DB.DbName + " ";
                        _toolStripStatusLabelSystemUser.Text = " " + DB.Login + " ";

                        // Hides the login pair when it repeats the database name; for example,
                        // database "acc" and login "acc" both give " acc ", so only the database
                        // label stays visible.
                        if (_toolStripStatusLabelDatabase.Text == _toolStripStatusLabelSystemUser.Text)
                        {
                            _toolStripStatusLabelSystemUserHeader.Visible = false;
                            _toolStripStatusLabelSystemUser.Visible = false;
                        }
                    }
                    else
                    {
                        // Clearing the connection name also removes the " - [name]" suffix the
                        // next time UpdateFormCaptionInternal runs.
                        _toolStripStatusLabelApplicationUser.Text = string.Empty;
                        _toolStripStatusLabelConnectionName.Text = string.Empty;
                        _toolStripStatusLabelServerAndPort.Text = string.Empty;
                        _toolStripStatusLabelDatabase.Text = string.Empty;
                        _toolStripStatusLabelSystemUser.Text = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri aktualizácii stavu pripojenia k databáze" + "\n\n" + ex.Message);
                }
                finally
                {
                    _statusStrip.ResumeLayout(true);
                }
            });
        }

        /// <summary>
        /// Update menu.
        /// </summary>
        private void UpdateMenu()
        {
            // The parameterless overload clears the dynamic menu items only when disconnected.
            UpdateMenu(false);
        }

        /// <summary>
        /// Update menu.
        /// </summary>
        private void UpdateMenu(bool clearAppMenu)
        {
            // DB.IsConnected is read once, so enabling and visibility below all use the same
            // connection state.
            bool isConnected = DB.IsConnected;

            MDI.MainGuiThreadSafeExecution(() =>
            {
                try
                {
                    // The connect item is re-enabled here after pripojiťToolStripMenuItem_Click
                    // disabled it, and its text changes to a "reconnect" wording while connected.
                    pripojiťToolStripMenuItem.Enabled = true;
                    pripojiťToolStripMenuItem.Text = isConnected ? "Opätovne pripojiť" : "Pripojiť";
                    odpojiťToolStripMenuItem.Enabled = isConnected;
                    zmenaHeslaToolStripMenuItem.Enabled = isConnected;
                    appUpdaterToolStripMenuItem.Enabled = CreatorEnabled;

                    // The creator tool menus require CreatorEnabled, and the DBCreator menu
                    // appears only while disconnected, matching the check in
                    // vytvoritDatabazuToolStripMenuItem_Click.
                    exporterToolStripMenuItem.Visible = isConnected && CreatorEnabled;
                    creatorToolStripMenuItem.Visible = isConnected && CreatorEnabled;
                    dbCreatorToolStripMenuItem.Visible = !isConnected && CreatorEnabled;
                    appUpdaterToolStripMenuItem.Visible = CreatorEnabled;

                    // Dynamic element menus and main-window links are removed when disconnected,
                    // or when LoadAndInitAllData passes true before InitWindowList rebuilds them,
                    // so a reload does not duplicate entries.
                    if (!isConnected || clearAppMenu)
                    {
                        ClearElementMenuItems(_menuStrip.Items);

                        MDI.MainGuiThreadSafeExecution(() => _navBarWindows.Items.Clear());
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri aktualizácii hlavného menu" + "\n\n" + ex.Message);
                }
            });
        }

        /// <summary>
        /// Recursively removes menu items whose Tag is a MetaElement, which are the items
        /// InitWindowList adds. It also removes any drop-down menu that this removal leaves empty.
        /// Designer items carry no MetaElement tag, so they stay unless removal empties them.
        /// </summary>
        private void ClearElementMenuItems(ToolStripItemCollection menuItems)
        {
            MDI.MainGuiThreadSafeExecution(() =>
            {
                try
                {
                    // Overwritten for each item before use; the -1 start value is never compared.
                    var subMenuItemsCount = -1; // -1 means not used

                    // The items are copied into an array first, so RemoveByKey can change
                    // menuItems while the loop runs.
                    ToolStripItem[] itemsToRemove = new ToolStripItem[menuItems.Count];

                    menuItems.CopyTo(itemsToRemove, 0);

                    // under Mono a maximized MDI child's system menu item holds separators too
                    foreach (ToolStripMenuItem item in itemsToRemove.OfType<ToolStripMenuItem>())
                    {
                        // The drop-down count is taken before recursing, so emptiness afterwards
                        // can be told apart from a menu that was empty to begin with.
                        subMenuItemsCount = item.DropDownItems.Count;

                        if (item.Tag is MetaElement) // it is item? yes => remove; no => test drop down items
                        {
                            // RemoveByKey removes by Name, which InitWindowList sets to the
                            // element's Signature.
                            menuItems.RemoveByKey(item.Name);
                        }
                        else
                        {
                            ClearElementMenuItems(item.DropDownItems); 

                            // if drop down items became empty after removing we need also remove menu
                            if (subMenuItemsCount > 0 && item.DropDownItems.Count == 0) // was empty and is empty => DO NOT REMOVE! 
                            {
                                menuItems.RemoveByKey(item.Name);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri čistení dynamických položiek menu" + "\n\n" + ex.Message);
                }
            });
        }

        #endregion

        /// <summary>
        /// DefaultValue affects only designers and serialization; the actual starting value false
        /// comes from the bool default. The flag gates every creator and exporter action below.
        /// </summary>
        [DefaultValue(false)]
        public static bool CreatorEnabled { get; set; }
        
        /// <summary>
        /// When true, FormMain_Load connects with CommandLineLoginInfo instead of opening the
        /// connect form.
        /// </summary>
        [DefaultValue(false)]
        public static bool CommandLineLoginEnabled { get; set; }

        /// <summary>
        /// Read only when CommandLineLoginEnabled is true; FormMain_Load uses its WindowId and
        /// RecordId to open a first window.
        /// </summary>
        [DefaultValue(null)]
        public static CommandLineLoginInfo CommandLineLoginInfo { get; set; }

        /// <summary>
        /// Passes through to AppSettings.CurrentAppVersion; it is shown in the caption and, through
        /// VersionInt, compared with the database's version bounds.
        /// </summary>
        public static string Version
        {
            get
            {
                return AppSettings.CurrentAppVersion;
            }
            set
            {
                AppSettings.CurrentAppVersion = value;
            }
        }

        /// <summary>
        /// Integer form of Version from ConvertValue.VersionToInt32, compared against MinAppVersion
        /// and MaxAppVersion in LoadAndInitAllData.
        /// </summary>
        private int VersionInt
        {
            get
            {
                return ConvertValue.VersionToInt32(Version);
            }
        }

        #region IMainForm Members

        public void ShowProgressBar()
        {
            // Returns early when the bar is already shown or the form is being torn down, so
            // repeated calls do not restart it.
            if (_isProgressBarShown || Disposing || IsDisposed)
            {
                return;
            }

            MDI.MainGuiThreadSafeExecution(() =>
            {
                try
                {
                    // The flag is set before UpdateConnectionState, which reads it through
                    // IsProgressBarShown.
                    _isProgressBarShown = true;

                    // Workaround for Marquee-style ProgressBar getting stuck at dark green
                    _toolStripProgressBar.Style = ProgressBarStyle.Blocks;
                    _toolStripProgressBar.Style = ProgressBarStyle.Marquee;

                    // Recomputes status-strip visibility with the new flag.
                    UpdateConnectionState(); 
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zobrazovaní progress-baru v hlavnom okne" + "\n\n" + ex.Message);
                }
            });
        }

        public void CloseProgressBar()
        {
            // Has no "already hidden" check, so a second call simply refreshes the status strip
            // again.
            if (Disposing || IsDisposed)
            {
                return;
            }

            MDI.MainGuiThreadSafeExecution(() =>
            {
                try
                {
                    // Cleared before the status refresh, for the same reason as in
                    // ShowProgressBar.
                    _isProgressBarShown = false;
                    UpdateConnectionState();
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri ukončovaní zobrazovania progress-baru v hlavnom okne" + "\n\n" + ex.Message);
                }
            });
        }

        public bool IsProgressBarShown
        {
            get
            {
                return _isProgressBarShown;
            }
        }

        /// <summary>
        /// Returns false after disconnecting when this application's version falls outside the
        /// database's allowed range. Otherwise it loads app data and metadata, rebuilds the menus,
        /// opens startup windows and returns true. Several creator actions call it again after
        /// changing the database.
        /// </summary>
        public bool LoadAndInitAllData()
        {
            bool criticalError = false;

            // App settings load first because the version bounds checked below come from them.
            AppData.LoadAppSettings();

            // For example, MinAppVersion 120 with VersionInt 110 makes the database too new for
            // this application, so an update is offered.
            if (AppData.AppSettings.HasMinAppVersion && AppData.AppSettings.MinAppVersion > VersionInt)
            {
                if (MDI.ShowMessageBox(@"Je potrebné vykonať AKTUALIZÁCIU." + "\n\n" +
                    @"Chcete stiahnuť a nainštalovať aktualizáciu aplikácie?" + "\n\n",
                    "Nesúlad verzie databázy s verziou aplikácie", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    try
                    {
                        // Downloads the installer into ThisApplication.TempDataPath and starts it
                        // with the /SILENT argument.
                        using (WebClient webClient = new WebClient())
                        {
                            webClient.DownloadFile(@"http://updates.example/installers/update/app-update.exe",
                                ThisApplication.TempDataPath + @"MetaApp-update.exe");

                            Process.Start(ThisApplication.TempDataPath + @"MetaApp-update.exe", "/SILENT");
                        }

                        // Kill ends the process at once, so FormClosing, AppData.Save and
                        // DB.CloseConnection do not run on this path.
                        Process.GetCurrentProcess().Kill();
                    }
                    catch (Exception ex)
                    {
                        // A failed download is reported together with any inner exception message;
                        // control then falls through to the disconnect below.
                        MDI.ShowMessageBox("Chyba pri sťahovaní aktualizácie." + "\n" +
                            "Spojenie s databázou bude teraz ukončené." + "\n\n" +
                            "Popis chyby:" + "\n\n" +
                            ex.Message +
                            (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty),
                            "Chyba pri sťahovaní aktualizácie", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MDI.ShowMessageBox(@"Spojenie s databázou bude teraz ukončené z dôvodu " +
                        "nesúladu verzie databázy s verziou aplikácie", "Ukončenie pripojenia",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Both the accepted and the declined update path end as a critical error, so the
                // session is disconnected either way unless the process was killed.
                criticalError = true;
            }
            else if (AppData.AppSettings.HasMaxAppVersion && AppData.AppSettings.MaxAppVersion < VersionInt)
            {
                MDI.ShowMessageBox(@"Pripojili ste sa na databázu staršej verzie, ktorá už nie je touto aplikáciou podporovaná." + "\n" +
                    "Kontaktujte svojho dodávateľa a požiadajte ho o upgrade databázy na novšiu verziu." + "\n\n" +
                    "Spojenie s databázou bude teraz ukončené.",
                    "Nesúlad verzie databázy s verziou aplikácie", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                criticalError = true;
            }

            if (criticalError)
            {
                // Disconnects with saveAppData false, so AppData.Save is skipped for a database
                // whose version does not match.
                odpojiťToolStripMenuItem_Click(this, null, false);

                return false;
            }
            else
            {
                // App data loads before metadata; the window list built next reads MetaElements.
                AppData.Load();
                MetaData.Load();

                // Passing true clears the old dynamic menu items and main-window links even while
                // connected, before InitWindowList adds the new ones.
                UpdateMenu(true);

                InitWindowList();

                OpenStartupWindows();

                return true;
            }
        }

        
        /// <summary>
        /// Root window elements with MenuList entries become drop-down items under top-level menus
        /// found by their text, which are created when missing. Elements without menu entries
        /// become links in the main-windows navigation group. Failures are rewrapped with the
        /// window-list message.
        /// </summary>
        public void InitWindowList()
        {
            try
            {
                // Numbers only newly created top-level menus, giving names "new_elementMenuItem0",
                // "new_elementMenuItem1" and so on.
                int elementMenuItemIndex = 0;

                foreach (MetaElement element in MetaElements.RootWindows)
                {
                    if (element.MenuList.Count > 0)
                    {
                        ToolStripMenuItem elementMenuItem = null;
                        ToolStripMenuItem elementMenuSubItem = null;

                        foreach (MetaMenu menu in element.MenuList)
                        {
                            // Both references are reset for each menu, so a value left over from
                            // the previous menu is never reused.
                            elementMenuSubItem = null;

                            elementMenuItem = null;

                            // Looks up an existing top-level menu by text, so elements sharing a
                            // MenuText land under one menu, including a menu created earlier in
                            // this same loop.
                            foreach (ToolStripMenuItem item in _menuStrip.Items)
                            {
                                if (item.Text == menu.MenuText)
                                {
                                    elementMenuItem = item;
                                    break;
                                }
                            }

                            MDI.MainGuiThreadSafeExecution(() =>
                            {
                                if (elementMenuItem == null)
                                {
                                    // A menu created here has no MetaElement tag;
                                    // ClearElementMenuItems removes it once all its element items
                                    // are gone.
                                    elementMenuItem = (ToolStripMenuItem)_menuStrip.Items.Add(menu.MenuText);
                                    elementMenuItem.Name = "new_elementMenuItem" + elementMenuItemIndex++;
                                }

                                elementMenuSubItem = (ToolStripMenuItem)elementMenuItem.DropDownItems.Add(element.Properties.WindowCaption);
                                // The Signature becomes the item's Name, which is the key
                                // ClearElementMenuItems passes to RemoveByKey.
                                elementMenuSubItem.Name = element.Signature;
                                elementMenuSubItem.Tag = element; // element needed in ElementMenuSubItem_Click
                                
                                // Clicking the item opens the element's window through
                                // ElementMenuSubItem_Click, which reads the Tag set above.
                                MDI.MainGuiThreadSafeExecution(() => elementMenuSubItem.Click += ElementMenuSubItem_Click);
                            });
                        }
                    }
                    else
                    {
                        MDI.MainGuiThreadSafeExecution(() => 
                        {
                            // Each item is added to the nav bar and then linked into
                            // _navBarGroupMainWindows; the hint repeats the caption.
                            var navBarItem = _navBarWindows.Items.Add();
                            navBarItem.Caption = element.Properties.WindowCaption;
                            navBarItem.Hint = navBarItem.Caption;
                            navBarItem.Name = element.Signature;
                            navBarItem.Tag = element; // element needed in _navBarWindows_LinkClicked
                            navBarItem.SmallImage = Properties.Resources.WindowListIcon;

                            _navBarGroupMainWindows.ItemLinks.Add(navBarItem);
                        });
                    }
                }

                MDI.MainGuiThreadSafeExecution(() =>
                {
                    // Selecting the first link is skipped when the group is empty, since index 0
                    // would not exist.
                    if (_navBarGroupMainWindows.ItemLinks.Count > 0)
                    {
                        // select first link (so it can resize)
                        _navBarGroupMainWindows.SelectedLinkIndex = 0;
                    }

                    // With only the single group added in InitializeComponent, the count is 1 and
                    // the group stays hidden in the navigation pane.
                    _navBarGroupMainWindows.NavigationPaneVisible = _navBarWindows.Groups.Count > 1;
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii zoznamu okien" + "\n\n" + ex.Message);
            }
        }

        private void InitOpenWindowList()
        {
        }

        private void OpenStartupWindows()
        {
            try
            {
                // Walks every element, not only RootWindows, and filters by IsRootWindow and
                // access below.
                foreach (MetaElement element in MetaElements.All)
                {
                    // A root window opens only when the user's prior access right is neither None
                    // nor NotDefined.
                    if (element.IsRootWindow && element.PriorAccessRight.AccessType != ElementAccessType.None && element.PriorAccessRight.AccessType != ElementAccessType.NotDefined)
                    {
                        foreach (MetaProperty property in element.Properties)
                        {
                            if (property.Name == "OpenOnConnection")
                            {
                                // The string comparison is ordinal and case-sensitive, so only
                                // bool.TrueString ("True") matches; "true" would not open the
                                // window.
                                if (property.Value == bool.TrueString)
                                {
                                    OpenWindow(element);
                                    // Stops scanning this element's properties once its window has
                                    // been opened.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri automatickom otváraní hlavných okien" + "\n\n" + ex.Message);
            }
        }

        public void UpdateFormCaption()
        {
            // During early loading MdiParent is still null, so the caption is set directly;
            // afterwards it is marshalled through MDI.
            if (MDI.MdiParent == null) // early FormLoad
            {
                UpdateFormCaptionInternal();
                return;
            }

            MDI.MainGuiThreadSafeExecution(UpdateFormCaptionInternal);
        }

        private void UpdateFormCaptionInternal()
        {
            try
            {
                // start from original clean caption
                Text = _primaryCaption;

                if (!string.IsNullOrEmpty(Version))
                {
                    Text += "  [" + Version + "]";
                }

                // The label carries the padding spaces added in UpdateConnectionState, hence the
                // Trim; an empty label (disconnected) adds no suffix.
                if (!string.IsNullOrEmpty(_toolStripStatusLabelConnectionName.Text))
                {
                    Text += " - [" + _toolStripStatusLabelConnectionName.Text.Trim() + "]";
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri aktualizácii hlavného nadpisu aplikácie" + "\n\n" + ex.Message);
            }
        }

        #endregion

        #region opening and closing windows

        /// <summary>
        /// Uses record id 1 when no record is specified.
        /// </summary>
        private void OpenWindow(MetaElement elementWindow)
        {
            OpenWindow(elementWindow, 1);
        }

        private void OpenWindow(MetaElement elementWindow, int recordId)
        {
            try
            {
                // Rejects elements that are not windows before MDI.ShowForm is attempted.
                if (!elementWindow.IsWindow)
                {
                    throw new Exception(@"Zadaný element nie je okno");
                }

                // Loads the window class named by the element's type from its DLL, keys it by the
                // element Signature, and passes the element as the constructor argument together
                // with the record id.
                MDI.ShowForm(elementWindow.Type.DllName, elementWindow.Type.ClassName, elementWindow.Signature, new object[] {elementWindow}, recordId);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri otváraní zadaného okna" + "\n\n" + ex.Message);
            }
        }

        #endregion

        #region main menu events

        /// <summary>
        /// Every creator action repeats the CreatorEnabled check, so it does nothing when the flag
        /// is false, however it is reached.
        /// </summary>
        private void zoznamElementovAplikacieToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CreatorEnabled)
            {
                MDI.ShowForm("MetaAnalyzer.dll", "nsMetaAnalyzer.FormElements");
            }
        }

        private void dbExporterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CreatorEnabled)
            {
                // The exporter receives the current application version before its window is
                // created.
                FormExporter.MetaAppVersion = Version;

                MDI.ShowForm("DBExporter.dll", "nsDBExporter.FormExporter");
            }
        }

        private void metaMergerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CreatorEnabled)
            {
                MDI.ShowForm("DBExporter.dll", "nsDBExporter.FormMetaMerger");
            }
        }

        private void kompilaciaMetadatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Compilation runs inside MDI.ShowProgressBar; the whole sequence is skipped when
            // CreatorEnabled is false.
            MDI.ShowProgressBar(() =>
            {
                try
                {
                    if (CreatorEnabled)
                    {
                        if (!DB.IsConnected)
                        {
                            throw new Exception("Chýba pripojenie na databázu!\n\n");
                        }

                        // Reconnects with 1000 for the duration of the operation; the finally
                        // block restores DBConstants.DefaultTimeout even when compilation or
                        // reloading throws.
                        DB.ReconnectConnection(1000);

                        try
                        {
                            DBMetaData.CompileMetaData();

                            // Reloads data and menus so the freshly compiled metadata takes
                            // effect; false means the version check failed and the session has
                            // been disconnected.
                            if (!LoadAndInitAllData())
                            {
                                MDI.ShowMessageBox("Počas kompilácie MetaDát sa vyskytla chyba.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                MDI.ShowMessageBox("Kompilácia MetaDát prebehla úspešne.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        finally
                        {
                            DB.ReconnectConnection(DBConstants.DefaultTimeout);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri kompilacií metadát!\n\n" + ex.Message);
                }
            });
        }

        private void vytvoritNovéOknoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (CreatorEnabled)
                {
                    if (!DB.IsConnected)
                    {
                        throw new Exception("Chýba pripojenie na databázu!");
                    }

                    // Opens the MetaCreator with -1 as its constructor argument, where the edit
                    // action below passes an existing ElementId.
                    MDI.ShowForm("MetaCreator.dll", "nsMetaCreator.FormMainCreator", new object[] {-1});
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializovaní MetaCreatora s novým oknom." + "\n\n" + ex.Message);
            }
        }

        private void editovatOknoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (CreatorEnabled)
                {
                    if (!DB.IsConnected)
                    {
                        throw new Exception("Chýba pripojenie na databázu!\n\n");
                    }

                    // ActiveMdiChild may be null; the type test below rejects null as well.
                    Control wndActive = MDI.MdiParent.ActiveMdiChild;

                    // Only an active window that implements IMetaCreatorForm and carries a Tag is
                    // edited; the Tag is expected to hold its MetaElement.
                    if (wndActive is IMetaCreatorForm && wndActive.Tag != null)
                    {
                        MetaElement elementRow = (MetaElement)wndActive.Tag;
                        MDI.ShowForm("MetaCreator.dll", "nsMetaCreator.FormMainCreator", new object[] { elementRow.ElementId });
                        // Closes the edited window after the creator opens; the cast assumes it is
                        // a FormMeta.
                        MDI.MainGuiThreadSafeExecution(() => ((FormMeta)wndActive).Close());
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spúštaní MetaCreatora pre editovanie aktívneho okna v MDI." + "\n\n" + ex.Message);
            }
        }

        private void odmaximalizovatOknoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (CreatorEnabled)
                {
                    if (!DB.IsConnected)
                    {
                        throw new Exception("Chýba pripojenie na databázu!\n\n");
                    }

                    Form activeForm = MDI.MdiParent.ActiveMdiChild;

                    // Does nothing when no child is active.
                    if (activeForm != null)
                    {
                        MDI.MainGuiThreadSafeExecution(() =>
                            {
                                // Undocks the active child and gives it a sizable border, so it
                                // can be moved and resized freely.
                                activeForm.Dock = DockStyle.None;
                                activeForm.FormBorderStyle = FormBorderStyle.Sizable;
                            });
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spúštaní MetaCreatora pre editovanie aktívneho okna v MDI." + "\n\n" + ex.Message);
            }

        }

        private void kopirovatElementToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the other creator items, this one has no CreatorEnabled or connection check.
            MDI.ShowForm("MetaCreator.dll", "nsMetaCreator.FormCopyElement", new object[]{});
        }

        private void mergerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Wired to the AppUpdater menu item, whose designer Name is "mergerToolStripMenuItem";
            // it has no CreatorEnabled check.
            MDI.ShowForm("AppUpdater.dll", "nsAppUpdater.FormAppUpdater", new object[]{});
        }

        private void vytvoritDatabazuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (CreatorEnabled)
                {
                    // Creating a database is refused while connected; the message asks the user to
                    // disconnect first.
                    if (DB.IsConnected)
                    {
                        throw new Exception("Pri vytváraní novej databázy nesmie byť aplikácia aktuálne pripojená na žiadnu databázu." + "\n\n");
                    }

                    MDI.ShowForm("DBCreator.dll", "nsDBCreator.FormDBCreator", new object[] {});
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spúštaní DBCreatora pre vytvorenie novej databázy." + "\n\n" + ex.Message);
            }

        }

        private void importEditoraMetadatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MDI.ShowProgressBar(() =>
            {
                try
                {
                    if (CreatorEnabled)
                    {
                        if (!DB.IsConnected)
                        {
                            throw new Exception("Chýba pripojenie na databazu!\n\n");
                        }

                        // Deployment is skipped with a warning when the editor is already in the
                        // database.
                        if (DBMetaData.IsMetaDataEditorInDB)
                        {
                            MDI.ShowMessageBox("Zavedenie editora meta dát neprebehlo, pretože editor sa už v databáze nachádza!", "Varovanie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            DB.ReconnectConnection(1000);

                            try
                            {
                                // Deploys the editor, compiles the metadata and then reloads
                                // everything, all while the temporary 1000 setting is active.
                                DBMetaData.DeployMetaDataEditor();
                                DBMetaData.CompileMetaData();

                                if (!LoadAndInitAllData())
                                {
                                    MDI.ShowMessageBox("Počas zavádzania editora meta-dát sa vyskytla chyba.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    MDI.ShowMessageBox("Zavedenie editora meta-dát prebehlo úspešne.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                            finally
                            {
                                DB.ReconnectConnection(DBConstants.DefaultTimeout);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zavádzaní editora meta dát do databázy." + "\n\n" + ex.Message);
                }
            });
        }

        private void odstranenieEditoraMetadatToolStripMenuItem_Click(object sender, EventArgs e)
        {

            MDI.ShowProgressBar(() =>
            {
                try
                {
                    if (CreatorEnabled)
                    {
                        if (!DB.IsConnected)
                        {
                            throw new Exception("Chýba pripojenie na databazu!\n\n");
                        }

                        // Removal is skipped with a warning when the editor is not in the
                        // database.
                        if (!DBMetaData.IsMetaDataEditorInDB)
                        {
                            MDI.ShowMessageBox("Odstránenie editora meta-dát neprebehlo, pretože editor sa v databáze nenachádza!", "Varovanie", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
                        }
                        else
                        {
                            DB.ReconnectConnection(1000);
                            
                            try
                            {
                                // Unlike the import, no metadata compilation follows the removal
                                // before the reload.
                                DBMetaData.RemoveMetaDataEditor();
                        
                                if (!LoadAndInitAllData())
                                {
                                    MDI.ShowMessageBox("Pri odstraňovaní editora meta-dát sa vyskytla chyba.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    MDI.ShowMessageBox("Odstránenie editora meta dát-prebehlo úspešne.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                            finally
                            {
                                DB.ReconnectConnection(DBConstants.DefaultTimeout);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zavádzaní editora meta dát do databázy." + "\n\n" + ex.Message);
                }
            });
        }

        private void vymazanieAInicializaciaDatabazyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MDI.ShowProgressBar(() =>
            {
                try
                {
                    if (CreatorEnabled)
                    {
                        if (!DB.IsConnected)
                        {
                            throw new Exception("Chýba pripojenie na databázu!\n\n");
                        }

                        // The confirmation is shown inside the progress-bar action; answering No
                        // leaves the database untouched.
                        if (MDI.ShowMessageBox("Chcete skutočne vymazať a znova inicializovať databázu? Prídete o všetky dáta!", "POZOR!",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            DB.ReconnectConnection(1000);

                            try
                            {
                                // Reinitializes the database and then reloads, with the same 1000
                                // reconnect and timeout restore as the other creator actions.
                                DBMetaData.ReinitDatabase();

                                if (!LoadAndInitAllData())
                                {
                                    MDI.ShowMessageBox("Pri inicializácii databázy sa vyskytla chyba.", "Informácia", MessageBoxButtons.OK, MessageBoxIcon.Error); 
                                }
                                else
                                {
                                    MDI.ShowMessageBox("Inicializácia databázy prebehla úspešne.", "Informácia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                            finally
                            {
                                DB.ReconnectConnection(DBConstants.DefaultTimeout);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri reinicializácii databázy." + "\n\n" + ex.Message);
                }
            });
        }

        private void zavedenieMetaaplikácieToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (CreatorEnabled)
                {
                    if (!DB.IsConnected)
                    {
                        throw new Exception("Chýba pripojenie na databázu!\n\n");
                    }

                    OpenFileDialog dialog = new OpenFileDialog();
                    // The filter lists SQL scripts first, and FilterIndex 1 preselects them.
                    dialog.Filter = "SQL script (*.sql)|*.sql|All files (*.*)|*.*";
                    dialog.FilterIndex = 1;
                    dialog.RestoreDirectory = true;

                    if (MDI.MdiShowDialog(dialog) == DialogResult.OK)
                    {
                        // Button2 makes "No" the default answer for this destructive step.
                        if (MDI.ShowMessageBox("Chcete skutočne zaviesť meta aplikáciu do databázy? Prídete o všetky aktuálne dáta!", "POZOR!",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            // The file is read and executed inside the progress-bar action, after
                            // both dialogs have closed.
                            MDI.ShowProgressBar(() =>
                            {
                                try
                                { 
                                    using (StreamReader sr = new StreamReader(dialog.FileName))
                                    {
                                        // The whole script is read into memory and sent as one
                                        // ExecuteSql call.
                                        string sqlScript = sr.ReadToEnd();

                                        DB.ReconnectConnection(1000);

                                        try
                                        {
                                            DB.ExecuteSql(sqlScript, false);

                                            if (!LoadAndInitAllData())
                                            {
                                                MDI.ShowMessageBox("Pri inicializácii databázy sa vyskytla chyba.", "Informácia", MessageBoxButtons.OK,
                                                    MessageBoxIcon.Error);
                                            }
                                            else
                                            {
                                                MDI.ShowMessageBox("Inicializácia databázy prebehla úspešne.", "Informácia", MessageBoxButtons.OK,
                                                    MessageBoxIcon.Information);
                                            }
                                        }
                                        finally
                                        {
                                            DB.ReconnectConnection(DBConstants.DefaultTimeout);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("Chyba pri zavádzaní MetaDataEditora." + "\n\n" + ex.Message);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zavadzani MetaDataEditora." + "\n\n" + ex.Message);
            }
        }

        #endregion

        #region "connecting and disconnecting database"

        private void pripojiťToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Reconnecting disconnects first; the parameterless path saves app data and closes
                // every child window.
                if (DB.IsConnected)
                {
                    odpojiťToolStripMenuItem_Click(null, null);
                }

                // Prevents opening a second connect form; UpdateMenu enables the item again in the
                // callback below.
                pripojiťToolStripMenuItem.Enabled = false;

                // The callback runs when the connect form finishes and receives its dialog result.
                MDI.ShowForm("mainGUI.dll", "nsMainGUI.FormConnect", this, (dialogResult, returnValue) =>
                {
                    MDI.ShowProgressBar(() =>
                    {
                        try
                        {
                            // The layout updates whatever the result, so cancelling still
                            // re-enables the connect item and shows the current state.
                            UpdateMainFormLayout();

                            // Data loads only after a confirmed and actually established
                            // connection.
                            if (dialogResult == DialogResult.OK && DB.IsConnected)
                            {
                                LoadAndInitAllData();
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Chyba v postprocese pripojenia" + "\n\n" + ex.Message);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri práci s oknom pripojenia na databázu" + "\n\n" + ex.Message);
            }
        }

        private void odpojiťToolStripMenuItem_Click(object sender, EventArgs e)
        {
            odpojiťToolStripMenuItem_Click(sender, e, true);
        }

        /// <summary>
        /// saveAppData is false only when LoadAndInitAllData disconnects after a version mismatch.
        /// </summary>
        private void odpojiťToolStripMenuItem_Click(object sender, EventArgs e, bool saveAppData)
        {
            try
            {
                // Short-circuits so CloseAllForms runs only when connected; if any child stays
                // open, the disconnect stops here.
                if (DB.IsConnected && !CloseAllForms())
                {
                    MDI.ShowMessageBox("Nepodarilo sa zatvoriť všetky okná aplikácie", "Chyba pri odpájaní sa z databázy",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (DB.IsConnected)
                {
                    MDI.ShowProgressBar(() =>
                    {
                        try
                        {
                            // AppData.Save runs while the connection is still open, before it is
                            // closed.
                            if (saveAppData)
                            {
                                AppData.Save();
                            }

                            // Closing comes before the layout update, so UpdateMenu sees the
                            // disconnected state and clears the dynamic menus and window links.
                            DB.CloseConnection();
                            UpdateMainFormLayout();
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Chyba pri odpájaní sa z databázy" + "\n\n" + ex.Message);
                        }
                    });
                }
                else
                {
                    // When already disconnected, only the layout is refreshed.
                    UpdateMainFormLayout();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri odpájaní sa z databázy" + "\n\n" + ex.Message);
            }
        }

        private void zmenaHeslaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                MDI.ShowForm("mainGUI.dll", "nsMainGUI.FormChangePassword");
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri otváraní okna na zmenu hesla" + "\n\n" + ex.Message);
            }
        }

        #endregion

        #region "menu and navbar button events"

        private void ElementMenuSubItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The Tag holds the MetaElement stored by InitWindowList.
                OpenWindow((MetaElement)((ToolStripItem)sender).Tag);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri otváraní položky menu" + "\n\n" + ex.Message);
            }
        }

        private void _navBarWindows_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            try
            {
                // The link's item Tag holds the MetaElement stored by InitWindowList.
                OpenWindow((MetaElement)e.Link.Item.Tag);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri otváraní zvoleného okna" + "\n\n" + ex.Message);
            }
        }

        private void _navBarOpenWindows_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            try
            {
                // The Tag holds the OpenForm record created in Form_FormCreated; -3 is passed to
                // MDI.ShowForm as the record argument.
                OpenForm openForm = (OpenForm)e.Link.Item.Tag;
                MDI.ShowForm(openForm.DllName, openForm.FormName, -3);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri otváraní zvoleného okna" + "\n\n" + ex.Message);
            }
        }

        #endregion

        #region "window open-ing and close-ing"

        /// <summary>
        /// Process Form_FormCreated event of MDI.
        /// </summary>
        private void Form_FormCreated(object sender, EventArgs eventArgs)
        {
            try
            {
                // The created form's DLL name comes from ObjectType.GetFrom, so a link can later
                // reopen it by DLL and form name.
                Form openedForm = (Form)sender;
                ObjectType objType = ObjectType.GetFrom(openedForm);

                if (!openedForm.Visible)
                {
                    // Invisible forms never get a link, so the lookups in Form_FormClosed and
                    // Form_GotFocus find nothing for them.
                    return; // you can have also invisible windows for calculation etc
                }

                OpenForm openForm = new OpenForm();
                openForm.FormCaption = openedForm.Text;
                openForm.DllName = objType.DllName;
                // The form Name doubles as the link Name, which Form_FormClosed and Form_GotFocus
                // use to find the link again.
                openForm.FormName = openedForm.Name;

                MDI.MainGuiThreadSafeExecution(() =>
                {
                    NavBarItem navBarItem = _navBarOpenWindows.Items.Add();
                    navBarItem.Caption = openForm.FormCaption;
                    navBarItem.Hint = navBarItem.Caption;
                    navBarItem.Name = openForm.FormName;
                    navBarItem.Tag = openForm; // openForm needed in _navBarOpenWindows_LinkClicked
                    navBarItem.SmallImage = Properties.Resources.WindowListIcon;

                    _navBarGroupOpenWindows.ItemLinks.Add(navBarItem);
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri aktualizovaní zoznamu otvorených okien podľa novootvoreného okna" +
                    "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Process Form_FormClosed event of MDI.
        /// </summary>
        private void Form_FormClosed(object sender, EventArgs eventArgs)
        {
            try
            {
                // Looks up the link by the closed form's Name; a form without a link is ignored.
                NavBarItemLink openWindowItemLink = _navBarOpenWindows.FindItemLinkInActiveGroup(((Form)sender).Name);

                if (openWindowItemLink != null)
                {
                    MDI.MainGuiThreadSafeExecution(() =>
                    {
                        // The link is removed from the group first, and then its item is removed
                        // from the nav bar.
                        _navBarGroupOpenWindows.ItemLinks.Remove(openWindowItemLink);
                        _navBarOpenWindows.Items.Remove(openWindowItemLink.Item);
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri aktualizovaní zoznamu otvorených okien podľa zatvoreného okna" +
                    "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Process Form_GotFocus event of MDI.
        /// </summary>
        private void Form_GotFocus(object sender, EventArgs eventArgs)
        {
            try
            {
                // Highlights the focused child's link and scrolls it into view; forms without a
                // link are ignored.
                NavBarItemLink newActiveLink = _navBarOpenWindows.FindItemLinkInActiveGroup(((Form)sender).Name);

                if (newActiveLink != null)
                {
                    _navBarGroupOpenWindows.SelectedLink = newActiveLink;
                    _navBarOpenWindows.MakeSelectedLinkVisible(_navBarGroupOpenWindows);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri aktualizovaní zoznamu otvorených okien podľa nového aktívneho okna" +
                    "\n\n" + ex.Message);
            }
        }

        private void Form_Disposed(object sender, EventArgs e)
        {
            try
            {
                // Read outside the marshalled block, like the other connection checks in this
                // form.
                bool isConnected = DB.IsConnected;

                MDI.MainGuiThreadSafeExecution(() =>
                {
                    // Focus moves to the main window list only when nothing holds focus, the
                    // session is connected, and no open-window items remain.
                    if (ActiveControl == null)
                    {
                        if (isConnected && _navBarOpenWindows.Items.Count == 0)
                        {
                            ActiveControl = _navBarWindows;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní zmeny zoznamu otvorených okien" + "\n\n" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Process MainForm's Dispose.
        /// Safe Dispose implementation for MainForm, where its Dispose should not end unreleased objects safely and any exceptions inside (e.g. through MessageBox.Show, Control.Invoke or whatever)
        /// could crash the whole application with violation exception, if Dispose is called from non-main thread. Therefore synchronizing with the GUI thread is a must!
        /// MSDN Control.Invoke(): With no arguments, Invoke simply marshals the call to the thread that created this control. (= MainForm)
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag is raised before marshalling; FormMain_Disposed clears it and sets
            // IsMainFormDisposed.
            ThisApplication.IsMainFormDisposing = true;

            // Disposal of the components and base.Dispose both run inside the main-GUI wrapper, as
            // the summary above explains.
            MDI.MainGuiThreadSafeExecution(() =>
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            });
        }

        private void FormMain_Disposed(object sender, EventArgs e)
        {
            // store global property - form closed
            ThisApplication.IsMainFormDisposed = true;
            // Clears the flag that Dispose raised, now that disposal has finished.
            ThisApplication.IsMainFormDisposing = false;

            // unregister window event watching (MDI is static)
            MDI.FormCreated -= Form_FormCreated;
            // Unhooks the same four handlers the constructor attached, so the static MDI class no
            // longer calls into this form.
            MDI.FormClosed -= Form_FormClosed;
            MDI.FormGotFocus -= Form_GotFocus;
            MDI.FormDisposed -= Form_Disposed;
        }

        /// <summary>
        /// Process SplitterMoved event of _splitContainerMain.
        /// </summary>
        private void _splitContainerMain_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The nav-pane state is adjusted first, then the MdiClient is moved over the new
            // Panel2 bounds and repainted.
            NavPaneStateChanged(sender, e);
            
            ContentPanel_Resize(sender, e);
            _mdiClient.Refresh();
        }

        /// <summary>
        /// Process GotFocus event of _splitContainerWindows.
        /// </summary>
        private void _splitContainerWindows_GotFocus(object sender, EventArgs e)
        {
            // Forwards focus to the main window list.
            _navBarWindows.Select();
        }

        /// <summary>
        /// Adjust Content panel's position.
        /// </summary>
        private void ContentPanel_Resize(object sender, EventArgs e)
        {
            if (_mdiClient != null)
            {
                // Panel2's position inside the split container is added to the content panel's
                // position in the form. For example, a content panel at (0,24) and Panel2 at
                // (150,0), from splitter distance 149 plus width 1, give (150,24).
                _mdiClient.Location = _toolStripContainer.ContentPanel.Location + (Size)_splitContainerMain.Panel2.Location;
                _mdiClient.Size = _splitContainerMain.Panel2.Size;
            }
        }

        /// <summary>
        /// Process ClientSizeChanged event of _mdiClient.
        /// </summary>
        private void MDIClient_ClientSizeChanged(object sender, EventArgs e)
        {
            if (_mdiClient != null)
            {
                // Copies Panel2's current background image to the MdiClient each time its client
                // size changes.
                _mdiClient.BackgroundImage = _splitContainerMain.Panel2.BackgroundImage;
            }
        }

        private void SpyMdiClient_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            try
            {
                // Hides the scroll bars on every WM_NCCALCSIZE the MdiClient receives; passing 0
                // as the show flag hides them, and SB_BOTH covers both bars. The message itself is
                // left unchanged.
                var messageType = (WindowsMessages) message.Msg;

                if (messageType == WindowsMessages.WM_NCCALCSIZE)
                {
                    // this is a solution for always hidden mdi client scrollbars
                    User32dll.ShowScrollBar(message.HWnd, SB_BOTH, 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní správy systému Windows" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Whenever _splitMain panels sizes change, force refresh also _toolStripContainer.
        /// </summary>
        private void _splitContainerMain_Panel2_SizeChanged(object sender, EventArgs e)
        {
            // Repaints the whole form, including the tool strip container, whenever Panel2 changes
            // size.
            Refresh();
        }

        /// <summary>
        /// Keeps both nav bars in the same collapsed or expanded state. A splitter move passes
        /// SplitterEventArgs and derives the state from whether Panel1 is at its minimum size. A
        /// nav bar's own state change calls InvokeSplitterDoubleClick and then mirrors the sender's
        /// state onto the other bar.
        /// </summary>
        private void NavPaneStateChanged(object sender, EventArgs eventArgs)
        {
            if (_navPaneStateLocked)
            {
                return;
            }

            // The flag is set before any NavPaneState assignment and cleared only at the end, so
            // nested calls cannot start again.
            _navPaneStateLocked = true;

            _navBarWindows.SuspendLayout();
            _navBarOpenWindows.SuspendLayout();

            // SplitterEventArgs comes only from _splitContainerMain_SplitterMoved; the nav bars
            // raise their event with plain EventArgs.
            if (eventArgs is SplitterEventArgs)
            {
                if (_splitContainerMain.IsPanel1MinSize)
                {
                    _navBarWindows.OptionsNavPane.NavPaneState = NavPaneState.Collapsed;
                    _navBarOpenWindows.OptionsNavPane.NavPaneState = NavPaneState.Collapsed;                    
                }
                else
                {
                    _navBarWindows.OptionsNavPane.NavPaneState = NavPaneState.Expanded;
                    _navBarOpenWindows.OptionsNavPane.NavPaneState = NavPaneState.Expanded;
                }
            }
            else
            {
                // InvokeSplitterDoubleClick is called before the checks below, so
                // IsDefaultSplitterDistance and IsPanel1MinSize reflect the state after that call.
                _splitContainerMain.InvokeSplitterDoubleClick();

                if (sender == _navBarWindows)
                {
                    switch (_navBarWindows.OptionsNavPane.NavPaneState)
                    {
                        // A collapsed sender expands both bars only when the splitter is at its
                        // default distance.
                        case NavPaneState.Collapsed:
                            if (_splitContainerMain.IsDefaultSplitterDistance)
                            {
                                _navBarWindows.OptionsNavPane.NavPaneState = NavPaneState.Expanded;
                                _navBarOpenWindows.OptionsNavPane.NavPaneState = NavPaneState.Expanded;
                            }
                            break;
                        default:
                            // Any other state collapses both bars only when Panel1 is at its
                            // minimum size.
                            if (_splitContainerMain.IsPanel1MinSize)
                            {
                                _navBarWindows.OptionsNavPane.NavPaneState = NavPaneState.Collapsed;
                                _navBarOpenWindows.OptionsNavPane.NavPaneState = NavPaneState.Collapsed; 
                            }
                            break;
                    }

                    // Copies the sender's final state to the other bar, so both match even when
                    // neither condition above applied.
                    _navBarOpenWindows.OptionsNavPane.NavPaneState = _navBarWindows.OptionsNavPane.NavPaneState;
                }
                else if (sender == _navBarOpenWindows)
                {
                    switch (_navBarOpenWindows.OptionsNavPane.NavPaneState)
                    {
                        case NavPaneState.Collapsed:
                            if (_splitContainerMain.IsDefaultSplitterDistance)
                            {
                                _navBarWindows.OptionsNavPane.NavPaneState = NavPaneState.Expanded;
                                _navBarOpenWindows.OptionsNavPane.NavPaneState = NavPaneState.Expanded;
                            }
                            break;
                        default:
                            if (_splitContainerMain.IsPanel1MinSize)
                            {
                                _navBarWindows.OptionsNavPane.NavPaneState = NavPaneState.Collapsed;
                                _navBarOpenWindows.OptionsNavPane.NavPaneState = NavPaneState.Collapsed;
                            }
                            break;
                    }

                    // Mirror of the step above with the roles reversed: _navBarWindows takes the
                    // state of _navBarOpenWindows.
                    _navBarWindows.OptionsNavPane.NavPaneState = _navBarOpenWindows.OptionsNavPane.NavPaneState;
                }
            }

            // Layout resumes in the reverse order of suspension, and the guard is released last.
            _navBarOpenWindows.ResumeLayout(true);
            _navBarWindows.ResumeLayout(true);

            _navPaneStateLocked = false;
        }

        /// <summary>
        /// In the DB_PING_THREAD pings the DB to prevent the connection from being closed.
        /// </summary>
        private void DbPingTimer_Tick(object sender, EventArgs e)
        {
            // Each tick starts a new thread named "DB_PING_THREAD"; exceptions are swallowed both
            // inside that thread and around starting it.
            try
            {
                // Not very "exception-friendly" - after high count of runs "points to empty instance" messages etc; not in the same thread raises errors
                // Workaround => try-catch
                MultiThreading.ExecuteMethodInNewThread(() =>
                {
                    try
                    {
                        // The connection is checked inside the thread, so a tick after
                        // disconnecting starts a thread that does nothing.
                        if (DB.IsConnected)
                        {
                            DB.Ping();
                        }
                    }
                    catch { }
                }, "DB_PING_THREAD"); 
            }
            catch { } 
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for designer components; the Dispose override disposes it when disposing is
        /// true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the designer menus plus the element menus that InitWindowList adds and
        /// ClearElementMenuItems removes.
        /// </summary>
        private System.Windows.Forms.MenuStrip _menuStrip;
        private System.Windows.Forms.ToolStripMenuItem exporterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aplikáciaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pripojiťToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem odpojiťToolStripMenuItem;
        /// <summary>
        /// Fills the form; its content panel holds _splitContainerMain, and the MdiClient is placed
        /// over that area by ContentPanel_Resize.
        /// </summary>
        private System.Windows.Forms.ToolStripContainer _toolStripContainer;
        private System.Windows.Forms.StatusStrip _statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelConnectionStateHeader;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelConnectionState;
        private System.Windows.Forms.ToolStripMenuItem dbExporterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem metaMergerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoznamElementovAplikacieToolStripMenuItem;
        /// <summary>
        /// Panel1 holds the two nav bars and Panel2 is the area the MdiClient covers; splitter
        /// moves feed NavPaneStateChanged.
        /// </summary>
        private nsComponents.AdvancedSplitContainer _splitContainerMain;
        /// <summary>
        /// Lists root windows that have no menu entry; its links are filled by InitWindowList.
        /// </summary>
        private nsComponents.AdvancedNavBar _navBarWindows;
        private DevExpress.XtraNavBar.NavBarGroup _navBarGroupMainWindows;
        private System.Windows.Forms.ToolStripMenuItem creatorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dbCreatorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vytvoritNovéOknoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kopirovatElementToolStripMenuItem;
        /// <summary>
        /// Its designer Name is "mergerToolStripMenuItem", and its Click handler is
        /// mergerToolStripMenuItem_Click.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem appUpdaterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kompilaciaMetadatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importEditoraMetadatToolStripMenuItem;
        private nsComponents.AdvancedSplitContainer _splitContainerWindows;
        /// <summary>
        /// Lists currently visible child forms; Form_FormCreated adds links and Form_FormClosed
        /// removes them.
        /// </summary>
        private nsComponents.AdvancedNavBar _navBarOpenWindows;
        private DevExpress.XtraNavBar.NavBarGroup _navBarGroupOpenWindows;
        private System.Windows.Forms.ToolStripMenuItem odstranenieEditoraMetadatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _vymazanieAInicializaciaDatabazyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zavedenieMetaaplikácieToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editovatOknoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem odmaximalizovatOknoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vytvoritDatabazuToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelConnectionNameHeader;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelConnectionName;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelServerAndPortHeader;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelServerAndPort;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelDatabaseHeader;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelDatabase;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelSystemUserHeader;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelSystemUser;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelApplicationUserHeader;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabelApplicationUser;
        private System.Windows.Forms.ToolStripMenuItem nastaveniaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zmenaHeslaToolStripMenuItem;
        /// <summary>
        /// Left invisible because UpdateConnectionState always computes false for it while
        /// _suppressProgressBar is true.
        /// </summary>
        private System.Windows.Forms.ToolStripProgressBar _toolStripProgressBar;

        /// <summary>
        /// Creates and wires all controls. The menu strip gets five top-level menus and the status
        /// strip gets its labels and progress bar. The split containers get the two nav bars. Load,
        /// Activated and FormClosing are hooked here, as are both nav bars' NavPaneStateChanged and
        /// LinkClicked events and Panel2's SizeChanged event. It must run before the constructor
        /// reads Text or the split containers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this._menuStrip = new System.Windows.Forms.MenuStrip();
            this.aplikáciaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pripojiťToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.odpojiťToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nastaveniaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zmenaHeslaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exporterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dbExporterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.metaMergerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.creatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dbCreatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vytvoritNovéOknoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kompilaciaMetadatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoznamElementovAplikacieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importEditoraMetadatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.odstranenieEditoraMetadatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._vymazanieAInicializaciaDatabazyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zavedenieMetaaplikácieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editovatOknoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kopirovatElementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.appUpdaterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.odmaximalizovatOknoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vytvoritDatabazuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._toolStripStatusLabelConnectionStateHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelConnectionState = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelApplicationUserHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelApplicationUser = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelConnectionNameHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelConnectionName = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelServerAndPortHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelServerAndPort = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelDatabaseHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelDatabase = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelSystemUserHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabelSystemUser = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._splitContainerMain = new nsComponents.AdvancedSplitContainer();
            this._splitContainerWindows = new nsComponents.AdvancedSplitContainer();
            this._navBarWindows = new nsComponents.AdvancedNavBar();
            this._navBarGroupMainWindows = new DevExpress.XtraNavBar.NavBarGroup();
            this._navBarOpenWindows = new nsComponents.AdvancedNavBar();
            this._navBarGroupOpenWindows = new DevExpress.XtraNavBar.NavBarGroup();
            this._menuStrip.SuspendLayout();
            this._toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this._toolStripContainer.ContentPanel.SuspendLayout();
            this._toolStripContainer.TopToolStripPanel.SuspendLayout();
            this._toolStripContainer.SuspendLayout();
            this._statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).BeginInit();
            this._splitContainerMain.Panel1.SuspendLayout();
            this._splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerWindows)).BeginInit();
            this._splitContainerWindows.Panel1.SuspendLayout();
            this._splitContainerWindows.Panel2.SuspendLayout();
            this._splitContainerWindows.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._navBarWindows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._navBarOpenWindows)).BeginInit();
            this.SuspendLayout();
            // 
            // _menuStrip
            // 
            this._menuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aplikáciaToolStripMenuItem,
            this.nastaveniaToolStripMenuItem,
            this.exporterToolStripMenuItem,
            this.creatorToolStripMenuItem,
            this.dbCreatorToolStripMenuItem});
            this._menuStrip.Location = new System.Drawing.Point(0, 0);
            this._menuStrip.Name = "_menuStrip";
            this._menuStrip.Size = new System.Drawing.Size(637, 24);
            this._menuStrip.TabIndex = 1;
            this._menuStrip.Text = "menuStrip";
            // 
            // aplikáciaToolStripMenuItem
            // 
            this.aplikáciaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pripojiťToolStripMenuItem,
            this.odpojiťToolStripMenuItem});
            this.aplikáciaToolStripMenuItem.Name = "aplikáciaToolStripMenuItem";
            this.aplikáciaToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.aplikáciaToolStripMenuItem.Text = "Aplikácia";
            // 
            // pripojiťToolStripMenuItem
            // 
            this.pripojiťToolStripMenuItem.Name = "pripojiťToolStripMenuItem";
            this.pripojiťToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.pripojiťToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.pripojiťToolStripMenuItem.Text = "Pripojiť";
            this.pripojiťToolStripMenuItem.Click += new System.EventHandler(this.pripojiťToolStripMenuItem_Click);
            // 
            // odpojiťToolStripMenuItem
            // 
            this.odpojiťToolStripMenuItem.Name = "odpojiťToolStripMenuItem";
            this.odpojiťToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.odpojiťToolStripMenuItem.Text = "Odpojiť";
            this.odpojiťToolStripMenuItem.Click += new System.EventHandler(this.odpojiťToolStripMenuItem_Click);
            // 
            // nastaveniaToolStripMenuItem
            // 
            this.nastaveniaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zmenaHeslaToolStripMenuItem});
            this.nastaveniaToolStripMenuItem.Name = "nastaveniaToolStripMenuItem";
            this.nastaveniaToolStripMenuItem.Size = new System.Drawing.Size(73, 20);
            this.nastaveniaToolStripMenuItem.Text = "Nastavenia";
            // 
            // zmenaHeslaToolStripMenuItem
            // 
            this.zmenaHeslaToolStripMenuItem.Name = "zmenaHeslaToolStripMenuItem";
            this.zmenaHeslaToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.zmenaHeslaToolStripMenuItem.Text = "Zmena hesla";
            this.zmenaHeslaToolStripMenuItem.Click += new System.EventHandler(this.zmenaHeslaToolStripMenuItem_Click);
            // 
            // exporterToolStripMenuItem
            // 
            this.exporterToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dbExporterToolStripMenuItem,
            this.metaMergerToolStripMenuItem,
            this.appUpdaterToolStripMenuItem});
            this.exporterToolStripMenuItem.Name = "exporterToolStripMenuItem";
            this.exporterToolStripMenuItem.Size = new System.Drawing.Size(74, 20);
            this.exporterToolStripMenuItem.Text = "DBExporter";
            // 
            // dbExporterToolStripMenuItem
            // 
            this.dbExporterToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonDBExporter;
            this.dbExporterToolStripMenuItem.Name = "dbExporterToolStripMenuItem";
            this.dbExporterToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.dbExporterToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.dbExporterToolStripMenuItem.Text = "DBExporter";
            this.dbExporterToolStripMenuItem.Click += new System.EventHandler(this.dbExporterToolStripMenuItem_Click);
            // 
            // metaMergerToolStripMenuItem
            // 
            this.metaMergerToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonDBExporter;
            this.metaMergerToolStripMenuItem.Name = "metaMergerToolStripMenuItem";
            this.metaMergerToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.metaMergerToolStripMenuItem.Text = "MetaMerger";
            this.metaMergerToolStripMenuItem.Click += new System.EventHandler(this.metaMergerToolStripMenuItem_Click);
            // 
            // creatorToolStripMenuItem
            // 
            this.creatorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.vytvoritNovéOknoToolStripMenuItem,
            this.kompilaciaMetadatToolStripMenuItem,
            this.zoznamElementovAplikacieToolStripMenuItem,
            this.importEditoraMetadatToolStripMenuItem,
            this.odstranenieEditoraMetadatToolStripMenuItem,
            this._vymazanieAInicializaciaDatabazyToolStripMenuItem,
            this.zavedenieMetaaplikácieToolStripMenuItem,
            this.editovatOknoToolStripMenuItem,
            this.odmaximalizovatOknoToolStripMenuItem,
            this.kopirovatElementToolStripMenuItem});
            this.creatorToolStripMenuItem.Name = "creatorToolStripMenuItem";
            this.creatorToolStripMenuItem.ShortcutKeyDisplayString = "M";
            this.creatorToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.M)));
            this.creatorToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
            this.creatorToolStripMenuItem.Text = "MetaCreator";
            // 
            // vytvoritNovéOknoToolStripMenuItem
            // 
            this.vytvoritNovéOknoToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonNewWindow;
            this.vytvoritNovéOknoToolStripMenuItem.Name = "vytvoritNovéOknoToolStripMenuItem";
            this.vytvoritNovéOknoToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.vytvoritNovéOknoToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.vytvoritNovéOknoToolStripMenuItem.Text = "Nové okno";
            this.vytvoritNovéOknoToolStripMenuItem.Click += new System.EventHandler(this.vytvoritNovéOknoToolStripMenuItem_Click);
            // 
            // kompilaciaMetadatToolStripMenuItem
            // 
            this.kompilaciaMetadatToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonBuild;
            this.kompilaciaMetadatToolStripMenuItem.Name = "kompilaciaMetadatToolStripMenuItem";
            this.kompilaciaMetadatToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.kompilaciaMetadatToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.kompilaciaMetadatToolStripMenuItem.Text = "Kompilácia metadát";
            this.kompilaciaMetadatToolStripMenuItem.Click += new System.EventHandler(this.kompilaciaMetadatToolStripMenuItem_Click);
            // 
            // zoznamElementovAplikacieToolStripMenuItem
            // 
            this.zoznamElementovAplikacieToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonList;
            this.zoznamElementovAplikacieToolStripMenuItem.Name = "zoznamElementovAplikacieToolStripMenuItem";
            this.zoznamElementovAplikacieToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.zoznamElementovAplikacieToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.zoznamElementovAplikacieToolStripMenuItem.Text = "Zoznam elementov aplikácie";
            this.zoznamElementovAplikacieToolStripMenuItem.Click += new System.EventHandler(this.zoznamElementovAplikacieToolStripMenuItem_Click);
            // 
            // importEditoraMetadatToolStripMenuItem
            // 
            this.importEditoraMetadatToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonMetaDataEditor;
            this.importEditoraMetadatToolStripMenuItem.Name = "importEditoraMetadatToolStripMenuItem";
            this.importEditoraMetadatToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
            this.importEditoraMetadatToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.importEditoraMetadatToolStripMenuItem.Text = "Import editora metadát";
            this.importEditoraMetadatToolStripMenuItem.Click += new System.EventHandler(this.importEditoraMetadatToolStripMenuItem_Click);
            // 
            // odstranenieEditoraMetadatToolStripMenuItem
            // 
            this.odstranenieEditoraMetadatToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonMetaDataEditorRemove;
            this.odstranenieEditoraMetadatToolStripMenuItem.Name = "odstranenieEditoraMetadatToolStripMenuItem";
            this.odstranenieEditoraMetadatToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.odstranenieEditoraMetadatToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.odstranenieEditoraMetadatToolStripMenuItem.Text = "Odstránenie editora metadát";
            this.odstranenieEditoraMetadatToolStripMenuItem.Click += new System.EventHandler(this.odstranenieEditoraMetadatToolStripMenuItem_Click);
            // 
            // _vymazanieAInicializaciaDatabazyToolStripMenuItem
            // 
            this._vymazanieAInicializaciaDatabazyToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonDBReinit;
            this._vymazanieAInicializaciaDatabazyToolStripMenuItem.Name = "_vymazanieAInicializaciaDatabazyToolStripMenuItem";
            this._vymazanieAInicializaciaDatabazyToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this._vymazanieAInicializaciaDatabazyToolStripMenuItem.Text = "Reinicializácia databázy";
            this._vymazanieAInicializaciaDatabazyToolStripMenuItem.Click += new System.EventHandler(this.vymazanieAInicializaciaDatabazyToolStripMenuItem_Click);
            // 
            // zavedenieMetaaplikácieToolStripMenuItem
            // 
            this.zavedenieMetaaplikácieToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonDeployApp;
            this.zavedenieMetaaplikácieToolStripMenuItem.Name = "zavedenieMetaaplikácieToolStripMenuItem";
            this.zavedenieMetaaplikácieToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F10;
            this.zavedenieMetaaplikácieToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.zavedenieMetaaplikácieToolStripMenuItem.Text = "Zavedenie meta-aplikácie";
            this.zavedenieMetaaplikácieToolStripMenuItem.Click += new System.EventHandler(this.zavedenieMetaaplikácieToolStripMenuItem_Click);
            // 
            // editovatOknoToolStripMenuItem
            // 
            this.editovatOknoToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonCreator;
            this.editovatOknoToolStripMenuItem.Name = "editovatOknoToolStripMenuItem";
            this.editovatOknoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.F7)));
            this.editovatOknoToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.editovatOknoToolStripMenuItem.Text = "Editovať okno";
            this.editovatOknoToolStripMenuItem.Click += new System.EventHandler(this.editovatOknoToolStripMenuItem_Click);
            // 
            // odmaximalizovatOknoToolStripMenuItem
            // 
            this.odmaximalizovatOknoToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonUnmaximize;
            this.odmaximalizovatOknoToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.odmaximalizovatOknoToolStripMenuItem.Name = "odmaximalizovatOknoToolStripMenuItem";
            this.odmaximalizovatOknoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F7)));
            this.odmaximalizovatOknoToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.odmaximalizovatOknoToolStripMenuItem.Text = "Odmaximalizovať okno";
            this.odmaximalizovatOknoToolStripMenuItem.Click += new System.EventHandler(this.odmaximalizovatOknoToolStripMenuItem_Click);
            // 
            // kopirovatElementToolStripMenuItem
            // 
            this.kopirovatElementToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonCopyElement;
            this.kopirovatElementToolStripMenuItem.Name = "kopirovatElementToolStripMenuItem";
            this.kopirovatElementToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F5)));
            this.kopirovatElementToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.kopirovatElementToolStripMenuItem.Text = "Kopírovať Element";
            this.kopirovatElementToolStripMenuItem.Click += new System.EventHandler(this.kopirovatElementToolStripMenuItem_Click);
            // 
            // appUpdaterToolStripMenuItem
            // 
            this.appUpdaterToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonDeployApp;
            this.appUpdaterToolStripMenuItem.Name = "mergerToolStripMenuItem";
            this.appUpdaterToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.appUpdaterToolStripMenuItem.Text = "AppUpdater";
            this.appUpdaterToolStripMenuItem.Click += new System.EventHandler(this.mergerToolStripMenuItem_Click);
            // 
            // dbCreatorToolStripMenuItem
            // 
            this.dbCreatorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.vytvoritDatabazuToolStripMenuItem});
            this.dbCreatorToolStripMenuItem.Name = "dbCreatorToolStripMenuItem";
            this.dbCreatorToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
            this.dbCreatorToolStripMenuItem.Text = "DBCreator";
            // 
            // vytvoritDatabazuToolStripMenuItem
            // 
            this.vytvoritDatabazuToolStripMenuItem.Image = global::nsMainGUI.Properties.Resources.toolStripButtonDBCreator;
            this.vytvoritDatabazuToolStripMenuItem.Name = "vytvoritDatabazuToolStripMenuItem";
            this.vytvoritDatabazuToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.vytvoritDatabazuToolStripMenuItem.Text = "Vytvoriť databázu";
            this.vytvoritDatabazuToolStripMenuItem.Click += new System.EventHandler(this.vytvoritDatabazuToolStripMenuItem_Click);
            // 
            // _toolStripContainer
            // 
            this._toolStripContainer.BottomToolStripPanel.Controls.Add(this._statusStrip);
            this._toolStripContainer.ContentPanel.BackColor = System.Drawing.Color.Transparent;
            this._toolStripContainer.ContentPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._toolStripContainer.ContentPanel.Controls.Add(this._splitContainerMain);
            this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(637, 296);
            this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this._toolStripContainer.Name = "_toolStripContainer";
            this._toolStripContainer.Size = new System.Drawing.Size(637, 342);
            this._toolStripContainer.TabIndex = 7;
            this._toolStripContainer.Text = "toolStripContainer1";
            this._toolStripContainer.TopToolStripPanel.Controls.Add(this._menuStrip);
            // 
            // _statusStrip
            // 
            this._statusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this._statusStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripStatusLabelConnectionStateHeader,
            this._toolStripStatusLabelConnectionState,
            this._toolStripStatusLabelApplicationUserHeader,
            this._toolStripStatusLabelApplicationUser,
            this._toolStripStatusLabelConnectionNameHeader,
            this._toolStripStatusLabelConnectionName,
            this._toolStripStatusLabelServerAndPortHeader,
            this._toolStripStatusLabelServerAndPort,
            this._toolStripStatusLabelDatabaseHeader,
            this._toolStripStatusLabelDatabase,
            this._toolStripStatusLabelSystemUserHeader,
            this._toolStripStatusLabelSystemUser,
            this._toolStripProgressBar});
            this._statusStrip.Location = new System.Drawing.Point(0, 0);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Size = new System.Drawing.Size(637, 22);
            this._statusStrip.TabIndex = 0;
            // 
            // _toolStripStatusLabelConnectionStateHeader
            // 
            this._toolStripStatusLabelConnectionStateHeader.Name = "_toolStripStatusLabelConnectionStateHeader";
            this._toolStripStatusLabelConnectionStateHeader.Size = new System.Drawing.Size(83, 17);
            this._toolStripStatusLabelConnectionStateHeader.Text = "Stav pripojenia:";
            // 
            // _toolStripStatusLabelConnectionState
            // 
            this._toolStripStatusLabelConnectionState.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._toolStripStatusLabelConnectionState.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._toolStripStatusLabelConnectionState.Name = "_toolStripStatusLabelConnectionState";
            this._toolStripStatusLabelConnectionState.Size = new System.Drawing.Size(75, 17);
            this._toolStripStatusLabelConnectionState.Text = " Nepripojený ";
            // 
            // _toolStripStatusLabelApplicationUserHeader
            // 
            this._toolStripStatusLabelApplicationUserHeader.Name = "_toolStripStatusLabelApplicationUserHeader";
            this._toolStripStatusLabelApplicationUserHeader.Size = new System.Drawing.Size(62, 17);
            this._toolStripStatusLabelApplicationUserHeader.Text = "Používateľ:";
            // 
            // _toolStripStatusLabelApplicationUser
            // 
            this._toolStripStatusLabelApplicationUser.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._toolStripStatusLabelApplicationUser.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._toolStripStatusLabelApplicationUser.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._toolStripStatusLabelApplicationUser.Name = "_toolStripStatusLabelApplicationUser";
            this._toolStripStatusLabelApplicationUser.Size = new System.Drawing.Size(4, 17);
            // 
            // _toolStripStatusLabelConnectionNameHeader
            // 
            this._toolStripStatusLabelConnectionNameHeader.Name = "_toolStripStatusLabelConnectionNameHeader";
            this._toolStripStatusLabelConnectionNameHeader.Size = new System.Drawing.Size(91, 17);
            this._toolStripStatusLabelConnectionNameHeader.Text = "Názov pripojenia:";
            // 
            // _toolStripStatusLabelConnectionName
            // 
            this._toolStripStatusLabelConnectionName.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._toolStripStatusLabelConnectionName.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._toolStripStatusLabelConnectionName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._toolStripStatusLabelConnectionName.Name = "_toolStripStatusLabelConnectionName";
            this._toolStripStatusLabelConnectionName.Size = new System.Drawing.Size(4, 17);
            // 
            // _toolStripStatusLabelServerAndPortHeader
            // 
            this._toolStripStatusLabelServerAndPortHeader.Name = "_toolStripStatusLabelServerAndPortHeader";
            this._toolStripStatusLabelServerAndPortHeader.Size = new System.Drawing.Size(43, 17);
            this._toolStripStatusLabelServerAndPortHeader.Text = "Server:";
            // 
            // _toolStripStatusLabelServerAndPort
            // 
            this._toolStripStatusLabelServerAndPort.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._toolStripStatusLabelServerAndPort.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._toolStripStatusLabelServerAndPort.Name = "_toolStripStatusLabelServerAndPort";
            this._toolStripStatusLabelServerAndPort.Size = new System.Drawing.Size(4, 17);
            // 
            // _toolStripStatusLabelDatabaseHeader
            // 
            this._toolStripStatusLabelDatabaseHeader.Name = "_toolStripStatusLabelDatabaseHeader";
            this._toolStripStatusLabelDatabaseHeader.Size = new System.Drawing.Size(57, 17);
            this._toolStripStatusLabelDatabaseHeader.Text = "Databáza:";
            // 
            // _toolStripStatusLabelDatabase
            // 
            this._toolStripStatusLabelDatabase.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._toolStripStatusLabelDatabase.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._toolStripStatusLabelDatabase.Name = "_toolStripStatusLabelDatabase";
            this._toolStripStatusLabelDatabase.Size = new System.Drawing.Size(4, 17);
            // 
            // _toolStripStatusLabelSystemUserHeader
            // 
            this._toolStripStatusLabelSystemUserHeader.Name = "_toolStripStatusLabelSystemUserHeader";
            this._toolStripStatusLabelSystemUserHeader.Size = new System.Drawing.Size(39, 17);
            this._toolStripStatusLabelSystemUserHeader.Text = "Brána:";
            // 
            // _toolStripStatusLabelSystemUser
            // 
            this._toolStripStatusLabelSystemUser.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._toolStripStatusLabelSystemUser.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._toolStripStatusLabelSystemUser.Name = "_toolStripStatusLabelSystemUser";
            this._toolStripStatusLabelSystemUser.Size = new System.Drawing.Size(4, 17);
            // 
            // _toolStripProgressBar
            // 
            this._toolStripProgressBar.MarqueeAnimationSpeed = 25;
            this._toolStripProgressBar.Name = "_toolStripProgressBar";
            this._toolStripProgressBar.Size = new System.Drawing.Size(200, 16);
            this._toolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this._toolStripProgressBar.ToolTipText = "Prebieha operácia";
            this._toolStripProgressBar.Visible = false;
            // 
            // _splitContainerMain
            // 
            this._splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainerMain.Location = new System.Drawing.Point(0, 0);
            this._splitContainerMain.Name = "_splitContainerMain";
            // 
            // _splitContainerMain.Panel1
            // 
            this._splitContainerMain.Panel1.Controls.Add(this._splitContainerWindows);
            // 
            // _splitContainerMain.Panel2
            // 
            this._splitContainerMain.Panel2.BackColor = System.Drawing.Color.White;
            this._splitContainerMain.Panel2.BackgroundImage = global::nsMainGUI.Properties.Resources.Background;
            this._splitContainerMain.Panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._splitContainerMain.Panel2.SizeChanged += new System.EventHandler(this._splitContainerMain_Panel2_SizeChanged);
            this._splitContainerMain.Panel2.ForeColor = System.Drawing.Color.White;
            this._splitContainerMain.Panel2.Bounds = new System.Drawing.Rectangle();
            this._splitContainerMain.RefreshPanelsOnSplitterMove = true;
            this._splitContainerMain.Size = new System.Drawing.Size(637, 296);
            this._splitContainerMain.SplitterDistance = 149;
            this._splitContainerMain.SplitterWidth = 1;
            this._splitContainerMain.TabIndex = 0;
            this._splitContainerMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // 
            // _splitContainerWindows
            // 
            this._splitContainerWindows.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._splitContainerWindows.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainerWindows.Location = new System.Drawing.Point(0, 0);
            this._splitContainerWindows.Name = "_splitContainerWindows";
            this._splitContainerWindows.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this._splitContainerWindows.Margin = new System.Windows.Forms.Padding(0);
            this._splitContainerWindows.SplitterDistance = 0;
            this._splitContainerWindows.SplitterWidth = 1;
            // 
            // _splitContainerWindows.Panel1
            // 
            this._splitContainerWindows.Panel1.BackColor = System.Drawing.Color.FromArgb(207, 221, 238);
            this._splitContainerWindows.Panel1.Controls.Add(this._navBarWindows);
            this._splitContainerWindows.Panel1.Margin = new System.Windows.Forms.Padding(0);
            this._splitContainerWindows.Panel1.Padding = new System.Windows.Forms.Padding(0);
            // 
            // _splitContainerWindows.Panel2
            // 
            this._splitContainerWindows.Panel2.BackColor = System.Drawing.Color.FromArgb(207, 221, 238);
            this._splitContainerWindows.Panel2.Controls.Add(this._navBarOpenWindows);
            this._splitContainerWindows.RefreshPanelsOnSplitterMove = true;
            this._splitContainerWindows.Size = new System.Drawing.Size(149, 296);
            this._splitContainerWindows.SplitterDistance = 196;
            this._splitContainerWindows.SplitterWidth = 1;
            this._splitContainerWindows.TabIndex = 1;
            // 
            // _navBarWindows
            // 
            this._navBarWindows.ActiveGroup = this._navBarGroupMainWindows;
            this._navBarWindows.AllowSelectedLink = true;
            this._navBarWindows.Dock = System.Windows.Forms.DockStyle.Fill;
            this._navBarWindows.EachGroupHasSelectedLink = true;
            this._navBarWindows.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this._navBarWindows.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this._navBarGroupMainWindows});
            this._navBarWindows.Location = new System.Drawing.Point(0, 0);
            this._navBarWindows.LookAndFeel.SkinName = "Office 2010 Blue";
            this._navBarWindows.LookAndFeel.UseDefaultLookAndFeel = false;
            this._navBarWindows.Name = "_navBarWindows";
            this._navBarWindows.OptionsNavPane.ExpandedWidth = 145;
            this._navBarWindows.PaintStyleKind = DevExpress.XtraNavBar.NavBarViewKind.NavigationPane;
            this._navBarWindows.Size = new System.Drawing.Size(145, 192);
            this._navBarWindows.TabIndex = 0;
            this._navBarWindows.NavPaneStateChanged += new System.EventHandler(this.NavPaneStateChanged);
            this._navBarWindows.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this._navBarWindows_LinkClicked);
            // 
            // _navBarGroupMainWindows
            // 
            this._navBarGroupMainWindows.Caption = "Hlavné okná";
            this._navBarGroupMainWindows.Expanded = true;
            this._navBarGroupMainWindows.Name = "_navBarGroupMainWindows";
            this._navBarGroupMainWindows.NavigationPaneVisible = false;
            // 
            // _navBarOpenWindows
            // 
            this._navBarOpenWindows.ActiveGroup = this._navBarGroupOpenWindows;
            this._navBarOpenWindows.AllowSelectedLink = true;
            this._navBarOpenWindows.Dock = System.Windows.Forms.DockStyle.Fill;
            this._navBarOpenWindows.EachGroupHasSelectedLink = true;
            this._navBarOpenWindows.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this._navBarGroupOpenWindows});
            this._navBarOpenWindows.Location = new System.Drawing.Point(0, 0);
            this._navBarOpenWindows.LookAndFeel.SkinName = "Office 2010 Blue";
            this._navBarOpenWindows.LookAndFeel.UseDefaultLookAndFeel = false;
            this._navBarOpenWindows.Name = "_navBarOpenWindows";
            this._navBarOpenWindows.OptionsNavPane.ExpandedWidth = 145;
            this._navBarOpenWindows.PaintStyleKind = DevExpress.XtraNavBar.NavBarViewKind.NavigationPane;
            this._navBarOpenWindows.Size = new System.Drawing.Size(145, 95);
            this._navBarOpenWindows.TabIndex = 0;
            this._navBarOpenWindows.NavPaneStateChanged += new System.EventHandler(this.NavPaneStateChanged);
            this._navBarOpenWindows.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this._navBarOpenWindows_LinkClicked);
            // 
            // _navBarGroupOpenWindows
            // 
            this._navBarGroupOpenWindows.Caption = "Otvorené okná";
            this._navBarGroupOpenWindows.Expanded = true;
            this._navBarGroupOpenWindows.Name = "_navBarGroupOpenWindows";
            this._navBarGroupOpenWindows.NavigationPaneVisible = false;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(637, 342);
            this.Controls.Add(this._toolStripContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this._menuStrip;
            this.Name = "FormMain";
            this.Text = "MetaApp";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.FormMain_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this._menuStrip.ResumeLayout(false);
            this._menuStrip.PerformLayout();
            this._toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this._toolStripContainer.BottomToolStripPanel.PerformLayout();
            this._toolStripContainer.ContentPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.PerformLayout();
            this._toolStripContainer.ResumeLayout(false);
            this._toolStripContainer.PerformLayout();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this._splitContainerMain.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).EndInit();
            this._splitContainerMain.ResumeLayout(false);
            this._splitContainerWindows.Panel1.ResumeLayout(false);
            this._splitContainerWindows.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerWindows)).EndInit();
            this._splitContainerWindows.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._navBarWindows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._navBarOpenWindows)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        
    }
}
