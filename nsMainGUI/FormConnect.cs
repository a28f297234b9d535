/*
 * A modal login dialog that connects the application to a database chosen from a list of stored
 * system logins. Init fills the server combo from nsAppObjects.Access.SystemLogins and preselects
 * the last used entry. Three flags track the combo's drop-down events so that focus moves to the
 * user or password box at the right moment. Connect works in two passes: it connects through the
 * chosen system login and asks GetDBLogins for the target databases; if there are several, it
 * shows a database combo and waits for a second Connect. It then connects to the target, checks
 * the password and sets DialogResult, and ReturnValue reports whether a connection is open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using nsCommon;
using nsCommon.MDI;
using nsComponents;

namespace nsMainGUI
{
	/// <summary>
	/// Summary description for FormConnect.
	/// </summary>
    public class FormConnect : nsComponents.Forms.FormBase, nsInterfaces.IModalForm
	{
		/// <summary>
		/// Set only at the end of Init. Every combo handler returns early while it is false, so the
		/// data binding in Init cannot fill the user name or move focus before the list is ready.
		/// </summary>
		bool _initialized;
		/// <summary>
		/// The three flags record the combo event sequence: DropDown sets the first,
		/// SelectionChangeCommitted sets the third and clears the others, DropDownClosed copies the
		/// commit flag into the second. SelectedValueChanged reads and then clears all three.
		/// </summary>
		bool _comboBoxServerDropDown;
		bool _comboBoxServerDropDownClosed;
		bool _comboBoxServerSelectionChangeCommitted;
		
		/// <summary>
		/// The form starts at the smaller height; the larger one (27 pixels more) is used once the
		/// database combo is shown in the second pass.
		/// </summary>
		const int _formHeightWithoutDatabaseSelection = 219;
		const int _formHeightWithDatabaseSelection = 246;
		
		/// <summary>
		/// Found in the first Connect pass and reused in the second pass to reconnect to the
		/// central database before the chosen target login is recorded.
		/// </summary>
		nsAppObjects.SystemLogin _selectedSystemLogin;

		public FormConnect()
		{
			InitializeComponent();

			// Enter and Escape handling is wired to each inner editor as well as the form, so the
			// shortcuts work whichever control has focus.
			_textBoxUser.TextBox.KeyDown += new KeyEventHandler(FormConnect_KeyDown);
			TextBox passwordWrapper = (TextBox)_textBoxPassword.TextBox;
			passwordWrapper.PasswordChar = (char)42;		// pouzi hviezdicku
			// When UseSystemPasswordChar is true, WinForms shows the system mask character instead
			// of the PasswordChar set above.
			passwordWrapper.UseSystemPasswordChar = true;
			_textBoxPassword.TextBox.KeyDown += new KeyEventHandler(FormConnect_KeyDown);

			_comboBoxServer.ComboBox.ComboBox.DropDown += new EventHandler(_comboBoxServer_DropDown);
			_comboBoxServer.ComboBox.ComboBox.SelectionChangeCommitted += new EventHandler(_comboBoxServer_SelectionChangeCommitted);
			_comboBoxServer.ComboBox.ComboBox.DropDownClosed += new EventHandler(_comboBoxServer_DropDownClosed);
			_comboBoxServer.ComboBox.ComboBox.SelectedValueChanged += new EventHandler(_comboBoxServer_SelectedValueChanged);
			_comboBoxServer.ComboBox.ComboBox.KeyDown += new KeyEventHandler(FormConnect_KeyDown);

			// The database combo is later bound to a SystemLogins collection, so these members
			// name properties of each SystemLogin item.
			_comboBoxDatabase.DisplayMember = "LoginName";
			_comboBoxDatabase.ValueMember = "LoginId";
			_comboBoxDatabase.ComboBox.ComboBox.KeyDown += new KeyEventHandler(FormConnect_KeyDown);
			_comboBoxDatabase.Visible = false;

			ChangeFormHeight(_formHeightWithoutDatabaseSelection);
			
		}

		public override void Init(object[] initParameters)
		{
			try
			{
				// Because the single column is also the primary key, a duplicate login name makes
				// Rows.Add throw, and Init fails with the wrapped message below.
				System.Data.DataTable table = new DataTable();
				table.Columns.Add(new DataColumn("SystemLoginName"));
				table.PrimaryKey = new DataColumn[] { table.Columns["SystemLoginName"] };
				DataRow newRow;

				foreach (nsAppObjects.SystemLogin login in nsAppObjects.Access.SystemLogins)
				{
					newRow = table.NewRow();
					newRow["SystemLoginName"] = login.LoginName;
					table.Rows.Add(newRow);
				}

				// The combo binds through the table's DefaultView, so this sort makes the list
				// alphabetical.
				table.DefaultView.Sort = "SystemLoginName";

				MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
				{
					_comboBoxServer.DataSource = table;
					_comboBoxServer.ValueMember = "SystemLoginName";
					_comboBoxServer.DisplayMember = "SystemLoginName";

					// nastavenie defaultnej hodnoty

					if (!string.IsNullOrEmpty(nsAppObjects.Access.SystemLogins.LastUsedLoginName))
					{
						_comboBoxServer.SelectedValue = nsAppObjects.Access.SystemLogins.LastUsedLoginName;						
						// If the last used name is not in the list, the selection does not take,
						// and the first row is selected instead.
						if (_comboBoxServer.SelectedValue == null || _comboBoxServer.SelectedValue.ToString() != nsAppObjects.Access.SystemLogins.LastUsedLoginName)
						{
							_comboBoxServer.ComboBox.SelectedIndex = 0;
						}
					}
					else
					{
						_comboBoxServer.ComboBox.SelectedIndex = 0;
					}
				}));

				// The flag is set first, then the three handlers are replayed in order. Commit
				// sets its flag; Closed focuses the still empty user box and copies the flag into
				// the closed flag; SelectedValueChanged fills the user name and, because the
				// closed flag is now true, moves focus to the password box.
				_initialized = true;
				_comboBoxServer_SelectionChangeCommitted(null, null);
				_comboBoxServer_DropDownClosed(null, null);
				_comboBoxServer_SelectedValueChanged(null, null);
			}
			catch (Exception ex)
			{
				// Any failure is reported as a new exception that carries only the original
				// message.
				throw new Exception("Chyba pri inicializácii okna na pripojenie do databázy\n\n" + ex.Message);
			}
		}

		public override void ShowData(int recordId, object info)
		{}

		public override bool Initialized
		{
			get
			{
				return _initialized;
			}
			set
			{
				_initialized = value;
			}
		}

		public override int RecordId
		{
			get
			{
				return -1;
			}			
		}

		[Browsable(false)]
		public override bool RecordDeleted
		{
			get;
			set;
		}

		[Browsable(false)]
		public override bool FormDataChanged
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// True when the dialog leaves a database connection open, either after a successful login
		/// or in the creator case with missing metadata.
		/// </summary>
		public object ReturnValue
		{
			get
			{
				return nsDB.DB.IsConnected;
			}
		}

		private void _comboBoxServer_SelectedValueChanged(object sender, EventArgs e)
		{
			try
			{			
				if (!_initialized)
				{
					return;
				}

				MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
				{
					// The user name shown is the LastUsedAppUserName stored with the selected
					// login, or empty when nothing is selected.
					_textBoxUser.Text = (_comboBoxServer.SelectedValue == null) ? string.Empty : nsAppObjects.Access.SystemLogins[_comboBoxServer.SelectedValue.ToString()].LastUsedAppUserName;
				}));
				
				// Focus moves only when a committed selection was followed by DropDownClosed, with
				// no drop-down open again since.
				if (!_comboBoxServerDropDown && _comboBoxServerDropDownClosed)
				{
					SetActiveControlDependingOnFilledValues();
				}

				_comboBoxServerDropDown = false;
				_comboBoxServerDropDownClosed = false;
				_comboBoxServerSelectionChangeCommitted = false;
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba pri aktualizovaní predvolených hodnôt okna na pripojenie do databázy\n\n" + ex.Message);
			}
		}

		private void _comboBoxServer_DropDown(object sender, EventArgs e)
		{
			if (!_initialized)
			{
				return;
			}
			
			_comboBoxServerDropDown = true;
		}

		private void _comboBoxServer_DropDownClosed(object sender, EventArgs e)
		{
			if (!_initialized)
			{
				return;
			}

			SetActiveControlDependingOnFilledValues();

			_comboBoxServerDropDown = false;
			// Passes on whether a selection was committed while the list was open, so the next
			// SelectedValueChanged knows to move focus.
			_comboBoxServerDropDownClosed = _comboBoxServerSelectionChangeCommitted;
			_comboBoxServerSelectionChangeCommitted = false;
		}

		private void _comboBoxServer_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (!_initialized)
			{
				return;
			}

			_comboBoxServerDropDown = false;
			_comboBoxServerDropDownClosed = false;
			_comboBoxServerSelectionChangeCommitted = true;
		}

		private void SetActiveControlDependingOnFilledValues()
		{
			// Focus goes to the user box while it is empty, otherwise to the password box.
			ActiveControl = string.IsNullOrEmpty(_textBoxUser.Text) ? _textBoxUser.TextBox : _textBoxPassword.TextBox;
		}

		private void ChangeFormHeight(int newFormHeight)
		{
			// Setting the minimum and maximum to the same height keeps the user from resizing the
			// form vertically.
			Size = new Size(Size.Width, newFormHeight);
			MinimumSize = new Size(MinimumSize.Width, newFormHeight);
			MaximumSize = new Size(MaximumSize.Width, newFormHeight);
		}

		#region "Event Handlery"

		private void _toolStripButtonConnect_Click(object sender, EventArgs e)
		{
			try
			{
				// Fields are checked in order: server, user, then password. The first empty one
				// gets focus and the click ends there.
				if (string.IsNullOrEmpty((string)_comboBoxServer.SelectedValue))
				{
					MDI.ShowMessageBox("Vyberte prosím databázu, na ktorú sa chcete pripojiť", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
					ActiveControl = _comboBoxServer.ComboBox;
					return;
				}

				if (string.IsNullOrEmpty(_textBoxUser.Text))
				{
					MDI.ShowMessageBox("Zadajte prosím meno používateľa", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
					ActiveControl = _textBoxUser.TextBox;
					return;
				}

				if (string.IsNullOrEmpty(_textBoxPassword.Text))
				{
					MDI.ShowMessageBox("Zadajte prosím heslo", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
					ActiveControl = _textBoxPassword.TextBox;
					return;
				}								
			}
			catch (Exception ex)
			{
				HandleExceptionOnConnectClick(ex);
				return;
			}

			// The connection work runs under the progress bar, and every read or write of a
			// control is passed through MainGuiThreadSafeExecution.
			MDI.ShowProgressBar(new MethodInvoker(delegate()
			{
				try
				{
					string selectedLoginName = string.Empty;
					nsAppObjects.SystemLogin login = null;

					MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
					{
						selectedLoginName = (string)_comboBoxServer.SelectedValue;
					}));

					// First pass: the database combo is still hidden, so the central connection is
					// made and the target databases are looked up.
					if (!_comboBoxDatabase.Visible)
					{
						// overenie spojenia + vyhladanie databaze

						// nastavenie polozky, cez ktoru sa realizuje pripojenie

						_selectedSystemLogin = null;					
						// The loop has no break, so if names repeat, the last match wins.
						foreach (nsAppObjects.SystemLogin searchedlogin in nsAppObjects.Access.SystemLogins)
						{
							if (searchedlogin.LoginName == selectedLoginName)
							{
								_selectedSystemLogin = searchedlogin;
							}
						}

						if (_selectedSystemLogin == null)
						{
							throw new System.Exception("Nenájdená špecifikácia databázy");
						}

						// nad nastavenym spojenim sa pripojime na centralnu databazu s existujucimi pouzivatelmi (login systemu)
						// ak je to mozne, tak rovno zistime aj parametre cielovej databaze na zaklade zadaneho loginu a hesla
						// zistuje sa jedna alebo viac databaz. To mozno prezentovat do VT, alebo rovno zvolit tu prvu

						CreateConnection(_selectedSystemLogin);

						// If no connection results, login stays null and the code below throws the
						// "target not found" error.
						if (nsDB.DB.IsConnected)
						{
							nsAppObjects.SystemLogins loginsForCurrentUser = nsAppObjects.Access.GetDBLogins(_textBoxUser.Text, _textBoxPassword.Text);

							if (loginsForCurrentUser.Count <= 0) // neexistuju
							{
								MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
								{
									_textBoxPassword.TextBox.SelectAll();
								}));

								string message = "Nesprávne používateľské meno (email) alebo heslo";

								// In creator mode the error also shows the user name that was
								// entered.
								if (FormMain.CreatorEnabled)
								{
									message += ". (" + _textBoxUser.Text + ")";
								}

								throw new Exception(message);
							}
							else if (loginsForCurrentUser.Count == 1)
							{
								// jedno DB spojenie, vsetko je OK, ideme sa pripajat
								login = loginsForCurrentUser[0];
								// Exactly one target: it is recorded as used with the entered
								// credentials, and the central connection is closed before
								// reconnecting to the target.
								nsAppObjects.Access.UpdateDBLogins(login, _textBoxUser.Text, _textBoxPassword.Text);
								nsDB.DB.CloseConnection();
							}
							else
							{
								// treba vyvolat vetvu PRESENTATION LAYERU, na vybranie, kam sa chceme pripojit

								MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
								{
									_comboBoxServer.Enabled = false;
									_textBoxUser.Enabled = false;
									_textBoxPassword.Enabled = false;

									_comboBoxDatabase.Visible = true;

									ChangeFormHeight(_formHeightWithDatabaseSelection);
									ActiveControl = _comboBoxDatabase.ComboBox;

									_comboBoxDatabase.DataSource = loginsForCurrentUser;
								}));

								// Several targets: the inputs are locked, the combo is shown, and
								// the item marked IsLastUsedLogin is preselected. The central
								// connection is then closed and the method returns with the dialog
								// open, so the next Connect takes the else branch.
								foreach (nsAppObjects.SystemLogin searchedLogin in _comboBoxDatabase.ComboBox.Items)
								{
									if (searchedLogin.IsLastUsedLogin)
									{
										MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
										{
											_comboBoxDatabase.ComboBox.SelectedItem = searchedLogin;
										}));

										break;
									}
								}

								// zruseni spojenia
								nsDB.DB.CloseConnection();

								// vratenie sa do VT (metoda _toolStripSelect_Click)

								return; 
							}
						}
					}
					else
					{
						// Second pass: the chosen database is read, the central connection is
						// reopened to record that choice with the credentials, and then closed.
						MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
						{
							login = (nsAppObjects.SystemLogin)_comboBoxDatabase.ComboBox.SelectedItem;
						}));

						CreateConnection(_selectedSystemLogin);
						nsAppObjects.Access.UpdateDBLogins(login, _textBoxUser.Text, _textBoxPassword.Text);
						nsDB.DB.CloseConnection();
					}

					// opatovne pripojenie na zaklade vybranej databaze v comboboxe

					if (login != null)
					{
						// The final connection goes to the target database described by the
						// selected login.
						CreateConnection(login);
					}
					else
					{
						throw new System.Exception("Cieľová databáza nebola zistená");
					}
				
					// zistenie existencie metadat?
					if (FormMain.CreatorEnabled)
					{
						if (nsDB.DB.IsConnected)
						{
							// In creator mode a missing metadata view keeps the connection open so
							// the database can be initialized. DialogResult is Cancel, and because
							// the connection stays open, the finally block closes the form.
							if (!nsDB.DB.IsTableSelectable("meta_element_static_view"))
							{
								MDI.ShowMessageBox("Aplikačné dáta neboli v databáze nájdené.\n\nPripojenie ostane aktívne, aby bolo možné inicializovať databázu.\nAplikácia sa bude nachádzať v nestabilnom stave až do momentu inicializácie databázy.", "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Warning);

								nsAppObjects.Access.CurrentAppConnectionName = login != null ? login.LoginName : selectedLoginName;

								MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
								{
									DialogResult = DialogResult.Cancel;
								}));

								return;
							}
						}
					}
					
					if (nsDB.DB.IsConnected)
					{
						// na z variant toho istehi informacneho systemu sa pouzije meno, s ktorym sme dostali vypnu aktualnu aplikaciu

						string appUserAndSystemUserIdResult = nsAppObjects.Access.GetAppUserAndCheckPassword(login != null
							? login.LoginName
							: selectedLoginName,
							_textBoxUser.Text,
							_textBoxPassword.Text);

						// A non-empty result is an error text; it goes through the catch block,
						// which closes the connection and cancels.
						if (!string.IsNullOrEmpty(appUserAndSystemUserIdResult))
						{
							throw new System.Exception(appUserAndSystemUserIdResult);
						}

						// Stores the server and user name that Init and SelectedValueChanged use
						// the next time the dialog opens.
						nsAppObjects.Access.UpdateSystemLogins(selectedLoginName, _textBoxUser.Text);

						// ak prihlasovanie OK, tak sa nastavi DialogResult na OK
						MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
						{
							DialogResult = DialogResult.OK;
						}));
					}
				}
				catch (Exception ex)
				{
					// bola nastavena nedostupnost servera, tak tento blok kodu nezobrazi hlaku, ktora by znamenala chybu pri prihlasovani
					HandleExceptionOnConnectClick(ex);
					// The handler has already closed the connection, so the finally block does not
					// call Close; the Cancel result ends the modal dialog.
					return;
				}
				finally
				{
					// okno sa uzavrie nastavenim DialogResult = OK
					if (nsDB.DB.IsConnected)
					{
						// This also runs after the several-targets return, but that path has
						// closed the connection, so the dialog stays open for the database choice.
						MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
						{
							Close();
						}));
					}
				}
			}));
		}

		private void CreateConnection(nsAppObjects.SystemLogin login)
		{
			try
			{
				// The stored password is decrypted with the login's own key before it is passed
				// on.
				nsDB.DB.CreateConnection(login.Server,
					login.Port,
					login.Database,
					login.UserName,
					nsAppObjects.Access.DecryptPassword(login.Password, login.Key),
					true);
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba pri vytváraní zadaného databázového pripojenia\n\n" + ex.Message);
			}
		}

		private void HandleExceptionOnConnectClick(Exception ex)
		{
			// The connection is closed before the message appears, so ReturnValue reports false
			// once the dialog ends.
			if (nsDB.DB.IsConnected)
			{
				nsDB.DB.CloseConnection();
			}

			MDI.ShowMessageBox(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);

			// okno sa uzavrie nastavenim DialogResult - Cancel
			MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
			{
				DialogResult = DialogResult.Cancel;
			}));
		}

		private void _toolStripButtonCancel_Click(object sender, EventArgs e)
		{
			// Setting DialogResult and closing both happen on the GUI thread.
			MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
			{
				DialogResult = DialogResult.Cancel;
				Close();
			}));
		}

		#endregion

		#region "Ostatne Event Handlery"

		private void FormConnect_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter acts like the Connect button and Escape like Cancel; the event arguments are
			// passed on as null.
			switch (e.KeyCode)
			{
				case Keys.Return:
					_toolStripButtonConnect_Click(sender, null);
					break;
				case Keys.Escape:
					_toolStripButtonCancel_Click(sender, null);
					break;
				default:
					break;
			}
		}

		#endregion

		#region "Windows Form Designer generated code"

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripContainer _toolStripContainer;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _toolStripButtonConnect;
		private System.Windows.Forms.ToolStripButton _toolStripButtonCancel;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.Windows.Forms.Label _labelWindowCaption;
		private nsMetaComponents.MetaAdvancedGroupBox _advancedGroupBoxMain;
		private nsMetaComponents.MetaComboBoxWithLabel _comboBoxServer;
		private nsMetaComponents.MetaTextBoxWithLabel _textBoxUser;
		private nsMetaComponents.MetaTextBoxWithLabel _textBoxPassword;
		private nsMetaComponents.MetaComboBoxWithLabel _comboBoxDatabase;

		protected override void Dispose(bool disposing)
		{
			// The whole disposal runs on the GUI thread; the toolstrip correction runs before the
			// designer components are disposed.
			MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate()
			{
				if (disposing)
				{
					_toolStrip.MakeDisposeCorrection();
				}

				if (disposing && components != null)
				{
					components.Dispose();
				}

				base.Dispose(disposing);
			}));
		}

		/// <summary>
		/// Designer layout. The designer's fixed height of 246 is replaced in the constructor by
		/// the smaller height.
		/// </summary>
		private void InitializeComponent()
		{
			this._toolStripContainer = new System.Windows.Forms.ToolStripContainer();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._advancedGroupBoxMain = new nsMetaComponents.MetaAdvancedGroupBox();
			this._comboBoxServer = new nsMetaComponents.MetaComboBoxWithLabel();
			this._textBoxUser = new nsMetaComponents.MetaTextBoxWithLabel();
			this._textBoxPassword = new nsMetaComponents.MetaTextBoxWithLabel();
			this._comboBoxDatabase = new nsMetaComponents.MetaComboBoxWithLabel();
			this._toolStripButtonConnect = new System.Windows.Forms.ToolStripButton();
			this._toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
			this._labelWindowCaption = new System.Windows.Forms.Label();
			this._toolStripContainer.ContentPanel.SuspendLayout();
			this._toolStripContainer.TopToolStripPanel.SuspendLayout();
			this._toolStripContainer.SuspendLayout();
			this._toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._advancedGroupBoxMain)).BeginInit();
			this._advancedGroupBoxMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStripContainer
			// 
			// 
			// _toolStripContainer.ContentPanel
			// 
			this._toolStripContainer.ContentPanel.Controls.Add(this._labelWindowCaption);
			this._toolStripContainer.ContentPanel.Controls.Add(this._pictureBox);
			this._toolStripContainer.ContentPanel.Controls.Add(this._advancedGroupBoxMain);
			this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(504, 156);
			this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
			this._toolStripContainer.Name = "_toolStripContainer";
			this._toolStripContainer.Size = new System.Drawing.Size(504, 181);
			this._toolStripContainer.TabIndex = 0;
			this._toolStripContainer.Text = "toolStripContainer1";
			// 
			// _toolStripContainer.TopToolStripPanel
			// 
			this._toolStripContainer.TopToolStripPanel.Controls.Add(this._toolStrip);
			// 
			// _toolStrip
			// 
			this._toolStrip.Dock = System.Windows.Forms.DockStyle.None;
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonConnect,
            this._toolStripButtonCancel});
			this._toolStrip.Location = new System.Drawing.Point(3, 0);
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.Size = new System.Drawing.Size(123, 25);
			this._toolStrip.TabIndex = 0;
			// 
			// _pictureBox
			// 
			this._pictureBox.BackColor = System.Drawing.Color.Transparent;
			this._pictureBox.BackgroundImage = global::nsMainGUI.Properties.Resources.FormConnectIconLock;
			this._pictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this._pictureBox.Location = new System.Drawing.Point(10, 12);
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.Size = new System.Drawing.Size(130, 130);
			this._pictureBox.TabIndex = 0;
			this._pictureBox.TabStop = false;
			this._pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			// 
			// _toolStripButtonConnect
			// 
			this._toolStripButtonConnect.Image = global::nsMainGUI.Properties.Resources.toolStripButtonConnect;
			this._toolStripButtonConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._toolStripButtonConnect.Name = "_toolStripButtonConnect";
			this._toolStripButtonConnect.Size = new System.Drawing.Size(61, 22);
			this._toolStripButtonConnect.Text = "Pripojiť";
			this._toolStripButtonConnect.ToolTipText = "Pripojiť [Enter]";
			this._toolStripButtonConnect.Click += new System.EventHandler(this._toolStripButtonConnect_Click);
			// 
			// _toolStripButtonCancel
			// 
			this._toolStripButtonCancel.Image = global::nsMainGUI.Properties.Resources.toolStripButtonCancel;
			this._toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._toolStripButtonCancel.Name = "_toolStripButtonCancel";
			this._toolStripButtonCancel.Size = new System.Drawing.Size(59, 22);
			this._toolStripButtonCancel.Text = "Storno";
			this._toolStripButtonCancel.ToolTipText = "Storno [Esc]";
			this._toolStripButtonCancel.Click += new System.EventHandler(this._toolStripButtonCancel_Click);
			// 
			// _labelWindowCaption
			// 
			this._labelWindowCaption.AutoSize = true;
			this._labelWindowCaption.Font = new System.Drawing.Font("Segoe UI Light", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this._labelWindowCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(154)))), ((int)(((byte)(213)))));
			this._labelWindowCaption.Location = new System.Drawing.Point(151, 8);
			this._labelWindowCaption.Name = "_labelWindowCaption";
			this._labelWindowCaption.Size = new System.Drawing.Size(312, 31);
			this._labelWindowCaption.TabIndex = 1;
			this._labelWindowCaption.Text = "Pripojenie na databázu";
			// 
			// _comboBoxServer
			// 
			this._comboBoxServer.ButtonEditVisible = false;
			this._comboBoxServer.ButtonNewVisible = false;
			this._comboBoxServer.Caption = "Server";
			this._comboBoxServer.LabelCellSize = 104F;
			this._comboBoxServer.Location = new System.Drawing.Point(1, 1);
			this._comboBoxServer.Margin = new System.Windows.Forms.Padding(1);
			this._comboBoxServer.Name = "_comboBoxServer";
			this._comboBoxServer.Size = new System.Drawing.Size(333, 23);
			this._comboBoxServer.TabIndex = 2;
			// 
			// _textBoxUser
			// 
			this._textBoxUser.Caption = "Používateľ [email]";
			this._textBoxUser.LabelCellSize = 104F;
			this._textBoxUser.Location = new System.Drawing.Point(1, 26);
			this._textBoxUser.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxUser.Name = "_textBoxUser";
			this._textBoxUser.Size = new System.Drawing.Size(333, 22);
			this._textBoxUser.TabIndex = 3;
			// 
			// _textBoxPassword
			// 
			this._textBoxPassword.Caption = "Heslo";
			this._textBoxPassword.LabelCellSize = 104F;
			this._textBoxPassword.Location = new System.Drawing.Point(1, 50);
			this._textBoxPassword.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxPassword.Name = "_textBoxPassword";
			this._textBoxPassword.Size = new System.Drawing.Size(333, 22);
			this._textBoxPassword.TabIndex = 4;
			// 
			// _comboBoxDatabase
            // 
			this._comboBoxDatabase.ButtonEditVisible = false;
			this._comboBoxDatabase.ButtonNewVisible = false;
			this._comboBoxDatabase.Caption = "Databáza";
			this._comboBoxDatabase.FontLabel = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this._comboBoxDatabase.LabelCellSize = 104F;
			this._comboBoxDatabase.Location = new System.Drawing.Point(1, 86);
			this._comboBoxDatabase.Margin = new System.Windows.Forms.Padding(1);
			this._comboBoxDatabase.Name = "_comboBoxDatabase";
			this._comboBoxDatabase.Size = new System.Drawing.Size(333, 23);
			this._comboBoxDatabase.TabIndex = 5;
			// 
			// _advancedGroupBoxMain
			// 
			this._advancedGroupBoxMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this._advancedGroupBoxMain.Controls.Add(this._comboBoxDatabase);
			this._advancedGroupBoxMain.Controls.Add(this._textBoxPassword);
			this._advancedGroupBoxMain.Controls.Add(this._textBoxUser);
			this._advancedGroupBoxMain.Controls.Add(this._comboBoxServer);
			this._advancedGroupBoxMain.Location = new System.Drawing.Point(155, 64);
			this._advancedGroupBoxMain.Name = "_advancedGroupBoxMain";
			this._advancedGroupBoxMain.ShowCaption = false;
			this._advancedGroupBoxMain.Size = new System.Drawing.Size(336, 125);
			this._advancedGroupBoxMain.TabIndex = 1;
			this._advancedGroupBoxMain.Text = "_advancedGroupBoxMain";
			// 
			// FormConnect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(518, 212);
			this.MinimumSize = new System.Drawing.Size(526, 246);
			this.MaximumSize = new System.Drawing.Size(526, 246);
			this.Controls.Add(this._toolStripContainer);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormConnect";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Pripojenie na databázu";
			this.KeyDown += new KeyEventHandler(this.FormConnect_KeyDown);
			this._toolStripContainer.ContentPanel.ResumeLayout(false);
			this._toolStripContainer.ContentPanel.PerformLayout();
			this._toolStripContainer.TopToolStripPanel.ResumeLayout(false);
			this._toolStripContainer.TopToolStripPanel.PerformLayout();
			this._toolStripContainer.ResumeLayout(false);
			this._toolStripContainer.PerformLayout();
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._advancedGroupBoxMain)).EndInit();
			this._advancedGroupBoxMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
