/*
 * This form collects connection settings for a central database and the details of a new
 * application database, then passes them to AppDatabases.CreateApplicationInNewDatabaseForUser
 * inside an MDI progress bar. Init fills in default values, a random key and a template list, and
 * wires every input so that Enter runs Create and Esc cancels. Any keystroke in one of the five
 * connection fields marks the template list stale, and the template combo's GotFocus then reloads
 * it through a short-lived database connection. The custom script box and the template combo
 * exclude each other: text in the script box resets the combo and locks it, and Create reads only
 * the active one. Control reads and Close go through MDI.MainGuiThreadSafeExecution because the
 * creation work runs inside the progress bar delegate.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;
using nsComponents;
using nsComponents.Forms;
using nsCommon;
using nsCommon.MDI;
using nsDB;
using nsEnums;
using nsWebServices;


namespace nsDBCreator
{
	public partial class FormDBCreator : FormBase
	{


		#region Private variables

		/// <summary>
		/// Starts true so that the first focus on the template combo reloads the list.
		/// GetAppTemplates clears it, and Control_KeyDown sets it again for the connection fields.
		/// </summary>
		private bool _templateListRefreshNeeded = true;
		/// <summary>
		/// True while the combo holds only the locally built placeholder row. This lets
		/// GetAppTemplates hand back the existing table instead of building a new one.
		/// </summary>
		private bool _defaultTemplateListUsed;


		#endregion


		#region Constructors

		// Constructor of the class
		public FormDBCreator()
		{
			InitializeComponent();
		}


		#endregion


		#region Public methods

		// Initialization
		public override void Init(object[] initParameters)
		{
			MDI.MainGuiThreadSafeExecution(delegate
			{
				_textBoxWithLabelServer.Text = "dbserver.example";
				_textBoxWithLabelPort.Text = "5432";
				_textBoxWithLabelPort.AllowOnlyNumbers = true;
				_textBoxWithLabelCentralDb.Text = "central_test";
				_textBoxWithLabelCreatorLogin.Text = "creator";
				_textBoxWithLabelNewDbKey.Text = GenerateKey();
				_textBoxWithLabelApplicationName.Text = "New Application";
				_textBoxWithLabelAppUserLogin.Text = "someone@mail.example";
				_textBoxWithLabelAppUserFirstName.Text = "New";
				_textBoxWithLabelAppUserLastName.Text = "User";

				// The creator password is not filled in here, so this call takes the placeholder
				// branch and never touches the database.
				_metaAdvancedComboBoxWithLabelApplicationTemplate.DataSourceTable = GetAppTemplates();
				_metaAdvancedComboBoxWithLabelApplicationTemplate.DisplayMember = "appname";
				_metaAdvancedComboBoxWithLabelApplicationTemplate.ValueMember = "scriptid";
				// -1 is the scriptid of the placeholder row, so the combo starts on "-- Empty
				// Application --".
				_metaAdvancedComboBoxWithLabelApplicationTemplate.SelectedValue = -1;

				// The shared handler gives each field the Enter and Esc shortcuts and tracks edits
				// to the connection fields.
				_textBoxWithLabelServer.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelPort.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelCentralDb.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelCreatorLogin.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelCreatorPassword.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelNewDbKey.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelNewDbPassword.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelAppAdminPassword.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelApplicationName.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelAppUserLogin.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelAppUserPassword.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelAppUserFirstName.Control.KeyDown += Control_KeyDown;
				_textBoxWithLabelAppUserLastName.Control.KeyDown += Control_KeyDown;
				_metaAdvancedComboBoxWithLabelApplicationTemplate.ComboBox.ComboBox.KeyDown += Control_KeyDown;
				// The template list loads lazily, only when the combo gets focus after a
				// connection field changed.
				_metaAdvancedComboBoxWithLabelApplicationTemplate.ComboBox.ComboBox.GotFocus += MetaAdvancedComboBoxWithLabelApplicationTemplate_GotFocus;
				// Typing a script path switches the combo between editable and locked.
				_textBoxWithLabelCustomScript.Control.TextChanged += TextBoxWithLabelCustomScript_TextChanged;
			});
		}
		// Generate the key with valid values
		private string GenerateKey()
		{
			try
			{
				// 24 bytes from the cryptographic generator are turned into the separated-number
				// text that is shown as the new database key.
				byte[] bytes = new byte[24];
				RandomNumberGenerator random = RandomNumberGenerator.Create();
				random.GetBytes(bytes);

				return Common.GetNumbersInStringFromBytes(bytes, ',');
			}
			catch (Exception ex)
			{
				// Only the inner message text is kept in the new exception.
				throw new Exception("Chyba pri generovaní náhodného kľúča\n\n" + ex.Message);
			}
		}
		// Get application templates - wrapper
		private DataTable GetAppTemplates()
		{
			bool progressBarShown;

			// Used by Init, which has no use for the progress bar flag.
			return GetAppTemplates(out progressBarShown);
		}
		// Get application templates
		private DataTable GetAppTemplates(out bool progressBarShown)
		{
			try
			{
				DataTable appTemplates = null;
				// The flag is cleared on entry, so a failed load is not retried on the next focus
				// until a connection field is edited again.
				_templateListRefreshNeeded = false;
				progressBarShown = false;

				const string noTemplateAppName = "-- Empty Application --";


				// Without all five connection values no connection can be made, so the code falls
				// back to the offline placeholder list.
				if (Common.IsNullOrEmpty(_textBoxWithLabelServer.Text) || Common.IsNullOrEmpty(_textBoxWithLabelPort.Text) ||
						Common.IsNullOrEmpty(_textBoxWithLabelCentralDb.Text) || Common.IsNullOrEmpty(_textBoxWithLabelCreatorLogin.Text) ||
						Common.IsNullOrEmpty(_textBoxWithLabelCreatorPassword.Text))
				{
					// The placeholder table is already bound to the combo, so it is returned as
					// is.
					if (_defaultTemplateListUsed)
						return _metaAdvancedComboBoxWithLabelApplicationTemplate.DataSourceTable;

					appTemplates = new DataTable();
					appTemplates.Columns.Add("scriptid");
					appTemplates.Columns.Add("appname");
					DataRow templateRow = appTemplates.NewRow();
					templateRow["scriptid"] = -1;
					templateRow["appname"] = noTemplateAppName;
					appTemplates.Rows.Add(templateRow);

					_defaultTemplateListUsed = true;
				}
				else
				{
					// The finally block below closes the connection this method opens, so an
					// existing connection would also be closed. The load is refused instead.
					bool dbConnected = DB.IsConnected;
					if (dbConnected)
						throw new Exception("Pred získavaním zoznamu šablón aplikácií najprv ukončite existujúce databázové pripojenie");

					// Set before connecting, so the caller opens the dropdown even when the
					// connection fails.
					progressBarShown = true;
					MDI.ShowProgressBar(delegate()
					{
						try
						{
							DB.CreateConnection(_textBoxWithLabelServer.Text, ConvertValue.ToInt(_textBoxWithLabelPort.Text),
								_textBoxWithLabelCentralDb.Text, _textBoxWithLabelCreatorLogin.Text,
								_textBoxWithLabelCreatorPassword.Text);

							// Get the real connection state
							dbConnected = DB.IsConnected;
							// On a failed connection appTemplates stays null, the method returns
							// null and _defaultTemplateListUsed keeps its old value.
							if (!dbConnected)
								return;

							// The placeholder row (-1) is added in SQL, and real scripts are
							// limited to scriptid >= 1, so the placeholder id cannot match a real
							// template.
							string sqlFromAndWhere =
								@"
							SELECT " + -1 + @" as scriptid, '" + noTemplateAppName + @"' as appname
							 UNION ALL
							SELECT scriptid, appname
							  FROM databases.app_install_script_valid_view
							 WHERE scriptid >= " + 1;
							appTemplates = DB.GetDataTableFromSql(sqlFromAndWhere);
							// Only the default view is sorted. The placeholder row sorts by its
							// name along with the others.
							appTemplates.DefaultView.Sort = "appname";

							_defaultTemplateListUsed = false;
						}
						finally
						{
							// The connection is closed only if it actually opened, including when
							// the query throws.
							if (dbConnected)
								DB.CloseConnection();
						}
					});
				}


				return appTemplates;
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba pri získavaní zoznamu šablón aplikácií (inicializačných skriptov)\n\n" + ex.Message);
			}
		}

		// Create button is clicked in toolstrip
		private void _toolStripButtonCreate_Click(object sender, EventArgs e)
		{
			// All field values are copied into locals on the GUI thread first, and the rest of the
			// work uses only these copies.
			MDI.ShowProgressBar(delegate()
			{
				try
				{
					string server = string.Empty;
					string port = string.Empty;
					string centralDb = string.Empty;
					string creatorLogin = string.Empty;
					string creatorPassword = string.Empty;
					string newDbKey = string.Empty;
					string newDbPassword = string.Empty;
					string appAdminPassword = string.Empty;
					string appName = string.Empty;
					string appUserLogin = string.Empty;
					string appUserPassword = string.Empty;
					string appUserFirstName = string.Empty;
					string appUserLastName = string.Empty;
					object appTemplate = null;
					string customScriptPath = string.Empty;

					MDI.MainGuiThreadSafeExecution(delegate
					{
						server = _textBoxWithLabelServer.Text;
						port = _textBoxWithLabelPort.Text;
						centralDb = _textBoxWithLabelCentralDb.Text;
						creatorLogin = _textBoxWithLabelCreatorLogin.Text;
						creatorPassword = _textBoxWithLabelCreatorPassword.Text;
						newDbKey = _textBoxWithLabelNewDbKey.Text;
						newDbPassword = _textBoxWithLabelNewDbPassword.Text;
						appAdminPassword = _textBoxWithLabelAppAdminPassword.Text;
						appName = _textBoxWithLabelApplicationName.Text;
						appUserLogin = _textBoxWithLabelAppUserLogin.Text;
						appUserPassword = _textBoxWithLabelAppUserPassword.Text;
						appUserFirstName = _textBoxWithLabelAppUserFirstName.Text;
						appUserLastName = _textBoxWithLabelAppUserLastName.Text;
						// A read-only combo means custom script mode. In that mode appTemplate
						// stays null and only the path is read; otherwise the path stays empty.
						if (_metaAdvancedComboBoxWithLabelApplicationTemplate.ReadOnly)
						{
							customScriptPath = _textBoxWithLabelCustomScript.Text;
						}
						else
						{
							appTemplate = _metaAdvancedComboBoxWithLabelApplicationTemplate.SelectedValue;
						}
					});

					// Every field is required. In template mode the -1 placeholder counts as a
					// selection because it is not null, and in script mode a path is required.
					if (Common.IsNullOrEmpty(server) || Common.IsNullOrEmpty(port) ||
							Common.IsNullOrEmpty(centralDb) || Common.IsNullOrEmpty(creatorLogin) ||
							Common.IsNullOrEmpty(creatorPassword) || Common.IsNullOrEmpty(newDbKey) ||
							Common.IsNullOrEmpty(newDbPassword) || Common.IsNullOrEmpty(appAdminPassword) ||
							Common.IsNullOrEmpty(appName) || Common.IsNullOrEmpty(appUserLogin) ||
							Common.IsNullOrEmpty(appUserPassword) || Common.IsNullOrEmpty(appUserFirstName) ||
							Common.IsNullOrEmpty(appUserLastName) ||
							(!_metaAdvancedComboBoxWithLabelApplicationTemplate.ReadOnly &&
							appTemplate == null) ||
							(_metaAdvancedComboBoxWithLabelApplicationTemplate.ReadOnly &&
							Common.IsNullOrEmpty(_textBoxWithLabelCustomScript.Text)))
					{
						MDI.ShowMessageBox("Nie sú vyplnené všetky polia", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					// Create the application in the new database for the user
					AppDatabasesCreationResultSet resultSet = AppDatabases.CreateApplicationInNewDatabaseForUser(server, Convert.ToInt32(port), centralDb,
						creatorLogin, creatorPassword, newDbPassword, newDbKey, ConvertValue.ToInt(appTemplate), appAdminPassword, appUserLogin, appUserPassword,
						appUserFirstName, appUserLastName, false, appName, customScriptPath);

					// Only Ok closes the form. Any other result shows the enum name and message
					// and keeps the form open so the input can be corrected.
					if (resultSet.Result == AppDatabasesCreationResult.Ok)
					{
						MDI.ShowMessageBox("Nová databáza bola úspešne vytvorená", "Informácia",
							MessageBoxButtons.OK, MessageBoxIcon.Information);

						MDI.MainGuiThreadSafeExecution(delegate
						{
							// This will close FormDBCreator only
							Close();
						});
					}
					else
					{
						MDI.ShowMessageBox(resultSet.Result + ":\n\n" + resultSet.Message, "Chyba",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Chyba pri vytváraní databázy\n\n" + ex.Message);
				}
			});
		}
		// Cancel button is clicked in toolstrip
		private void _toolStripButtonCancel_Click(object sender, EventArgs e)
		{
			// Closes without confirmation. Nothing entered is kept.
			Close();
		}
		// Common event
		private void Control_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter runs Create from any wired field, including the template combo.
			switch (e.KeyCode)
			{
				case Keys.Escape:
					// ESC is pressed
					_toolStripButtonCancel_Click(sender, null);
					break;
				case Keys.Enter:
					// Enter is pressed
					_toolStripButtonCreate_Click(sender, null);
					break;
			}

			// This runs after the switch, so Enter in a connection field both starts Create and
			// marks the list stale.
			if (sender == _textBoxWithLabelServer.Control || sender == _textBoxWithLabelPort.Control || sender == _textBoxWithLabelCentralDb.Control ||
					sender == _textBoxWithLabelCreatorLogin.Control || sender == _textBoxWithLabelCreatorPassword.Control)
			{
				// Any key counts, including navigation keys, not just real edits.
				_templateListRefreshNeeded = true;
			}
		}
		// Template combo field gets focus
		private void MetaAdvancedComboBoxWithLabelApplicationTemplate_GotFocus(object sender, EventArgs e)
		{
			// Focus without changes to the connection fields keeps the current list.
			if (!_templateListRefreshNeeded)
				return;

			bool progressBarShown;
			_metaAdvancedComboBoxWithLabelApplicationTemplate.DataSourceTable = GetAppTemplates(out progressBarShown);
			// The dropdown is opened by code only after a database load was attempted. A null
			// result leaves the combo with no data source.
			if (progressBarShown)
				_metaAdvancedComboBoxWithLabelApplicationTemplate.ComboBox.ComboBox.ShowPopup();
		}
		// Custom script path changed
		private void TextBoxWithLabelCustomScript_TextChanged(object sender, EventArgs e)
		{
			// Clearing the path unlocks the combo, which stays on -1 until the user picks another
			// template.
			if (_textBoxWithLabelCustomScript.Text.Equals(""))
			{
				_metaAdvancedComboBoxWithLabelApplicationTemplate.ReadOnly = false;
			}
			else
			{
				// The selection is reset before locking, so a locked combo always shows the
				// placeholder.
				_metaAdvancedComboBoxWithLabelApplicationTemplate.SelectedValue = -1;
				_metaAdvancedComboBoxWithLabelApplicationTemplate.ReadOnly = true;
			}
		}
		// Custom script - choose file
		private void ButtonCustomScript_Click(object sender, EventArgs e)
		{
			// The application name is suggested as the file name.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.FileName = _textBoxWithLabelApplicationName.Text;
			dlg.DefaultExt = "sql";
			dlg.Filter = "SQL script (*.sql)|*.sql";

			DialogResult result = MDI.MdiShowDialog(dlg);

			// Only OK writes the path, which raises TextChanged and locks the combo.
			if (result == DialogResult.OK)
			{
				// Set the full filename for the output
				_textBoxWithLabelCustomScript.Text = dlg.FileName;
			}
		}


		#region FormBase specific

		// Show data according to the passed parameters
		public override void ShowData(int recordId, object info)
		{
		}
		// Initialized
		public override bool Initialized { get; set; }
		// Record Id
		public override int RecordId
		{
			get
			{
				// The form edits no stored record, so there is never a valid id.
				return -1;
			}
		}
		// Record deleted
		[System.ComponentModel.Browsable(false)]
		public override bool RecordDeleted { get; set; }
		// The form data changed
		[System.ComponentModel.Browsable(false)]
		public override bool FormDataChanged
		{
			get
			{
				// Always false, so the form never reports unsaved changes.
				return false;
			}
		}


		#endregion

		#endregion


		// Overrides dispose to clean up the component list
		protected override void Dispose(bool disposing)
		{
			// Disposal runs through the GUI-thread helper because Close can be requested from the
			// progress bar delegate.
			MDI.MainGuiThreadSafeExecution(delegate
			{
				if (disposing)
				{
					_toolStripMain.MakeDisposeCorrection();
				}


				if (disposing && (components != null))
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			});
		}
	}
}
