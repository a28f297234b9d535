/*
 * Builds a Windows Forms data window from a MetaElement tree and ties it to one row of the
 * window's table. Init and InitGuiElements create one control per child element, set its
 * properties, move it onto its panel page and apply access rights. ShowData and GetData then load
 * the row, inserting it when missing, and push column values, referenced keys and list data into
 * the controls; pages that are not visible load later through Panel_VisibleChanged. SaveData reads
 * the values back and compares them with OriginalData and OriginalRefData. It writes changed
 * columns, reference SQL and a change stamp, and sends emails. Grid and combo-box events open
 * related windows through MDI.ShowForm or add, copy, relink and delete records through
 * DataProcessing. Init must run before ShowData, because AllControls, _loadedElements, RefData and
 * the rights caches are shared by every one of these paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsCommon.WinMsg;
using nsComponents;
using nsComponents.Forms;
using nsConstants;
using nsDB;
using nsEnums;
using nsExceptions;
using nsInterfaces;
using nsLSON;
using nsMetaComponents;
using nsMetaObjects;
using nsMetaAppServices;
using Npgsql;

namespace nsMetaApp
{
    /// <summary>
    /// Trieda definuje základný komponent pre prácu s databázovými tabuľkami.
    /// Od takéhoto komponentu sa dedia ďalšie - špecializované na prácu s väzbami alebo parametrickými dátami.
    /// </summary>
    public class FormBasicMeta : FormBase, IMetaForm, IForm
    {
        #region "Konštruktory"

        /// <summary>
        /// Only the designer layout is set up here. The controls built from metadata appear when
        /// Init runs, and until then AllControls is an empty list, so Init must precede ShowData,
        /// SaveData and the access-right methods. A form that never receives Init stays an empty
        /// shell whose Window is null.
        /// </summary>
        public FormBasicMeta()
        {
            InitializeComponent();
        }

        #endregion


        #region "Premenné (v prevažnej miere - vlastnosti)"

        /// <summary>
        /// Hodnota typu prístupového práva, ktorá signalizuje chybu pri načítavaní cache
        /// </summary>
        private const int InvalidAccessTypeValue = 999;

        /// <summary>
        /// Designer component container. Dispose releases it on the GUI thread before calling the
        /// base Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The row of the window's own table that is being edited. It stays null for a window
        /// without a table whose children have no aliases (see GetData). The Data getter throws in
        /// that state, so code that may meet it, such as HasDataValue or Panel_VisibleChanged,
        /// tests this field instead.
        /// </summary>
        private DataRow _data;
        /// <summary>
        /// Detached copy of _data made right after loading. Filled-in defaults and SaveData write
        /// only into _data. Comparing against this copy therefore tells whether a column was empty
        /// in the database at the moment a default was filled in, which is what the MustSave test
        /// for plain fields asks.
        /// </summary>
        private DataRow _originalData;
        /// <summary>
        /// Keyed by element Signature. ShowElementDataInternal writes the loaded key here and into
        /// _originalRefData at the same moment. Afterwards, offered filter values, filled-in
        /// defaults and saved values change only this dictionary.
        /// </summary>
        private Dictionary<string, object> _refData = new Dictionary<string, object>(); //Referencované primárne kľúče (pre metadáta - všetky elementy ukladajúce referencie do inej tabuľky) načítané z databázy (_data), ktoré sa môžu zmeniť pridaním nového riadku referencie
        private Dictionary<string, object> _originalRefData = new Dictionary<string, object>(); //Referencované primárne kľúče (pre metadáta - všetky elementy ukladajúce referencie do inej tabuľky) načítané z databázy (_data)
        /// <summary>
        /// Null means the window was given no parent data. HasParentData reads this field directly,
        /// whereas the ParentData getter creates and stores a default object. IsNewRecord and
        /// SaveData therefore test HasParentData first, and any read of ParentData makes
        /// HasParentData true from then on.
        /// </summary>
        private ParentData _parentData;
        /// <summary>
        /// Raised by the ParentData setter on every assignment. This includes the assignment at the
        /// start of each ShowData call and the lazy default created by the getter.
        /// </summary>
        public event EventHandler ParentDataChanged;
        /// <summary>
        /// Every control built from metadata for this window, in creation order. Grid columns are
        /// not in the list; they are reached through IColumnCollection. Almost every loop in this
        /// class walks this list: rights, saving, validation, change detection and element lookups.
        /// </summary>
        private List<Control> _allControls;
        /// <summary>
        /// Set by the grid add, copy, delete and group actions and cleared at the end of a
        /// successful ShowData. It makes FormDataChanged report a change even when no field differs
        /// from the row, because those actions write to other tables directly.
        /// </summary>
        private bool _gridDataChanged;
        /// <summary>
        /// Set to true when ShowData closes the window because the record could not be shown.
        /// </summary>
        protected bool _dontAskOnClose;
        private bool _openOnConnection;
        /// <summary>
        /// Defaults to true. It is read when grid columns are generated in InitSpecialElement and
        /// whenever a ParentData is built for a child window. Changing it after Init therefore
        /// affects only windows opened later, not grid columns that already exist.
        /// </summary>
        private bool _showPLColumnsInGrid = true;
        /// <summary>
        /// Two named flags, set in Init. The same dictionary instance is carried into every
        /// DataProcessing query for referenced data, both ReferencedDataSelect for paged controls
        /// and GetReferencedData for the others and for reloads.
        /// </summary>
        private Dictionary<string, bool> _lastCall = new Dictionary<string, bool>();

        /// <summary>
        /// Raised at the start of RefreshAccessRights while _isSettingUpMaxAccessRights is set. Any
        /// ApplyAccessRights(MetaElement) call that a handler triggers meanwhile records its result
        /// in _maxAccessRightTypes as an upper limit for that element.
        /// </summary>
        public event MethodInvoker SettingUpMaxAccessRights;
        /// <summary>
        /// Raised right after the max event while _isSettingUpDefaultAccessRights is set. Rights
        /// applied by its handlers are recorded in _defaultAccessRightTypes. Before the form has
        /// finished showing, later refreshes leave those elements alone, so the defaults survive
        /// the first full pass.
        /// </summary>
        public event MethodInvoker SettingUpDefaultAccessRights;
        /// <summary>
        /// Messages listed here are ignored by GuiElement_MessageReceived before any Ctrl-click
        /// handling. The set starts empty and is reachable through BlockedElementMessages.
        /// </summary>
        private HashSet<WindowsMessages> _blockedElementMessages = new HashSet<WindowsMessages>();
        private bool _isSettingUpDefaultAccessRights;
        private bool _isSettingUpMaxAccessRights;
        /// <summary>
        /// When it has a value, DataChanged returns it without comparing any control with the row.
        /// Null means the comparison is computed on each read.
        /// </summary>
        protected bool? _dataChanged = null;
        /// <summary>
        /// Reset by ShowData and set after the main row update succeeds. Once it is true,
        /// MustSaveData, ElementMustSaveData and the reference MustSave test all treat defaults as
        /// already stored, so a second save does not write them again.
        /// </summary>
        private bool _dataSaved = false;

        /// <summary>
        /// Caches for the PlRefTabDale, PlDataValidFromColumn and PlDataValidToColumn properties.
        /// Empty means the value has not been looked up yet.
        /// </summary>
        private string _plRefTabDale = string.Empty;
        private string _plDataValidFromColumn = string.Empty;
        private string _plDataValidToColumn = string.Empty;
        /// <summary>
        /// Referencing elements whose value changed during a closing save, mapped to the new
        /// referenced ID, or -1 when the reference was cleared to DBNull. It is filled only when
        /// SaveData runs with closeRecord and is emptied after the emails are sent. ContainsKey
        /// keeps the first queued value for an element.
        /// </summary>
        private Dictionary<MetaElement, int> _elementEmailsToSend = new Dictionary<MetaElement, int>();
        /// <summary>
        /// IDs of the elements already processed by ShowElementDataInternal since the last
        /// ShowData. Each element is loaded at most once per record, even when visible pages,
        /// hidden pages and validation all ask for it.
        /// </summary>
        private HashSet<int> _loadedElements = new HashSet<int>();
        /// <summary>
        /// Results of GetPanelInfo per panel. Null results, for panel controls without
        /// MultiplePanelElements, are cached as well. The dictionary is never cleared, so page
        /// assignments are expected not to change after initialization.
        /// </summary>
        private Dictionary<Control, PanelElements> _panelElementsCache = new Dictionary<Control, PanelElements>();
        /// <summary>
        /// Element ID to access type, recorded while the default-rights event runs. Before the form
        /// finishes showing, ApplyAccessRights returns early for the elements found here, so the
        /// defaults stay in place through the initial refresh.
        /// </summary>
        private Dictionary<int, ElementAccessType> _defaultAccessRightTypes = new Dictionary<int, ElementAccessType>();
        /// <summary>
        /// Element ID to access type, recorded while the max-rights event runs. Every later
        /// ApplyAccessRights call outside that pass narrows the element's right to this stored
        /// value as well as to the caller's cap.
        /// </summary>
        private Dictionary<int, ElementAccessType> _maxAccessRightTypes = new Dictionary<int, ElementAccessType>();

        #endregion


        #region "Vlastnosti"

        /// <summary>
        /// Vráti ID záznamu, ktorý bol načítaný z databázy.
        /// Pre okná, ktoré neukladajú hodnoty do databázy, vráti -1.
        /// </summary>
        [Browsable(false)]
        public override int RecordId
        {
            // Reads the primary-key column of the loaded row. A key cell holding DBNull gives -1,
            // and so does a window without a table, where HasData is false. A key of 42 gives 42.
            // A non-numeric key makes Convert.ToInt32 fail, and the failure is rethrown with a
            // wrapping message.
            get
            {
                try
                {
                    object value = (this.HasData == true && _data != null) ? this.Data[this.Window.TabPkColumn] : DBNull.Value;
                    return Convert.ToInt32((value == DBNull.Value) ? -1 : value);
                }

                catch (Exception exc)
                {
                    throw new Exception("Chyba: Nie je možné zistiť ID záznamu.\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Cleared by Init. While it is true, FormDataChanged reports a change and GetData does not
        /// show its message about a removed record.
        /// </summary>
        [Browsable(false)]
        public override bool RecordDeleted { get; set; }


        /// <summary>
        /// Tests the field only, so unlike Data it never throws. It is false before the first load
        /// and after GetData cleared the row of a window that has nothing to load.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool HasDataValue
        {
            get
            {
                return _data != null;
            }
        }


        /// <summary>
        /// Metazáznam okna
        /// </summary>
        protected MetaElement Window
        {
            // The window's MetaElement is put into Tag by SetElementProperties during
            // InitGuiElements. A null Tag yields null here, while a Tag of another type throws a
            // wrapped exception.
            get
            {
                try
                {
                    return (MetaElement)this.Tag;
                }

                catch (Exception exc)
                {
                    throw new Exception("Nie je možné získať metazáznamy okna\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Názov väzobnej tabuľky rodičovského elementu parametrického okna
        /// </summary>
        protected string PlRefTabDale
        {
            // Looked up once through GetPlParentMetaData and then cached. That method throws
            // instead of returning an empty string, so the cache stays empty only after a failed
            // lookup, and the next read tries again. The two properties below follow the same
            // pattern.
            get
            {
                if (string.IsNullOrEmpty(_plRefTabDale))
                    _plRefTabDale = GetPlParentMetaData(PlParentMetaData.RefTabDale);

                return _plRefTabDale;
            }
        }


        /// <summary>
        /// Stĺpec platnosti od rodičovského elementu parametrického okna
        /// </summary>
        protected string PlDataValidFromColumn
        {
            // Cached valid-from column of the PL parent link, used by DeleteDaleRecordPlKey.
            get
            {
                if (string.IsNullOrEmpty(_plDataValidFromColumn))
                    _plDataValidFromColumn = GetPlParentMetaData(PlParentMetaData.DataValidFromColumn);

                return _plDataValidFromColumn;
            }
        }


        /// <summary>
        /// Stĺpec platnosti do rodičovského elementu parametrického okna
        /// </summary>
        protected string PlDataValidToColumn
        {
            // Cached valid-to column of the PL parent link, used by DeleteDaleRecordPlKey.
            get
            {
                if (string.IsNullOrEmpty(_plDataValidToColumn))
                    _plDataValidToColumn = GetPlParentMetaData(PlParentMetaData.DataValidToColumn);

                return _plDataValidToColumn;
            }
        }


        /// <summary>
        /// Vráti, či sa dáta v okne zmenili voči databázovým dátam
        /// </summary>
        [Browsable(false)]
        protected virtual bool DataChanged
        {
            // With _dataChanged null, the controls are compared with the row. Example: a text box
            // showing "B" for a column holding "A" makes this true, and the first differing
            // control ends the scan.
            get
            {
                if (_dataChanged.HasValue)
                    return _dataChanged.Value;

                return DataChangedOrMustSaveData(DataChangedOrMustSaveDataTestType.Change);
            }
        }


        /// <summary>
        /// Vráti, či majú byť dáta okna uložené (napr. kvôli predvoleným hodnotám)
        /// </summary>
        [Browsable(false)]
        protected virtual bool MustSaveData
        {
            // _dataSaved short-circuits the scan. After one successful save in this ShowData
            // cycle, defaults no longer count as pending.
            get
            {
                return !_dataSaved && DataChangedOrMustSaveData(DataChangedOrMustSaveDataTestType.MustSave);
            }
        }


        /// <summary>
        /// Vráti, či sa jedná o nový záznam
        /// </summary>
        [Browsable(true)]
        public virtual bool IsNewRecord
        {
            // There are two paths. With parent data, the flag set by the opener decides. Without
            // parent data, the row is new while its valid-from column still equals
            // CommonConstants.NewRecordValidFrom. GetData writes that value for some parametric
            // rows, and a closing SaveData replaces it with the change date. A window without a
            // table and without parent data is never new.
            get
            {
                try
                {
                    return (this.HasParentData && this.ParentData.IsNewRefRecordId) || (!this.HasParentData && this.HasData && Convert.ToDateTime(this.Data[this.Window.DataValidFromColumn]) == CommonConstants.NewRecordValidFrom);
                }

                catch (Exception exc)
                {
                    throw new Exception("Chyba pri zisťovaní, či sa jedná o nový záznam\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Vráti, či je záznam uzavretý
        /// </summary>
        [Browsable(false)]
        public virtual bool IsRecordClosed
        {
            // True only for a loaded row when the database model version is known and is at least
            // the value VersionToInt32 gives for "2.00". With an older or unknown model version
            // the closed-record column is never read. A true result caps most elements at
            // DeleteOnly in ApplyAccessRights.
            get
            {
                try
                {
                    return this.HasData && AppData.AppSettings.HasDBModelVersion && AppData.AppSettings.DBModelVersion >= ConvertValue.VersionToInt32("2.00") && ConvertValue.ToBool(this.Data[this.Window.IsRecordClosedColumn]);
                }

                catch (Exception exc)
                {
                    throw new Exception("Chyba pri zisťovaní, či je záznam uzavretý\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Vráti, či je záznam systémový
        /// </summary>
        [Browsable(false)]
        public virtual bool IsSystemRecord
        {
            // Same version gate as IsRecordClosed, but it reads the system-record column instead.
            get
            {
                try
                {
                    return this.HasData && AppData.AppSettings.HasDBModelVersion && AppData.AppSettings.DBModelVersion >= ConvertValue.VersionToInt32("2.00") && ConvertValue.ToBool(this.Data[this.Window.IsSystemRecordColumn]);
                }

                catch (Exception exc)
                {
                    throw new Exception("Chyba pri zisťovaní, či záznam je systémový záznam\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Vráti, či okno číta a ukladá dáta z/do databázy
        /// </summary>
        [Browsable(false)]
        public override bool HasData
        {
            // True when the window's MetaElement names a table. It decides whether GetData queries
            // the database, whether SaveData is allowed at all, and whether InitGuiElements calls
            // HideDataDependentGui.
            get
            {
                try
                {
                    return this.Window != null && this.Window.HasTable;
                }

                catch (Exception exc)
                {
                    throw new Exception("Chyba pri zisťovaní, či okno číta a ukladá nejaké dáta z/do databázy\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Vráti, či je aktuálny používateľ autorom záznamu
        /// </summary>
        [Browsable(false)]
        protected virtual bool UserIsRecordAuthor
        {
            // Compares the row's created-by column with Access.CurrentUserId and is false for a
            // window without a table. The ChangeOwnRecord access type uses it to make controls
            // read-only for other users.
            get
            {
                try
                {
                    return this.HasData ? Convert.ToInt32(this.Data[this.Window.DataCreatedByFkColumn]) == Access.CurrentUserId : false;
                }

                catch (Exception exc)
                {
                    throw new Exception("Chyba pri zisťovaní, či je používateľ autorom záznamu\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Hlavný panel, do ktorého sa vkladajú GUI elementy
        /// </summary>
        public virtual Control Panel
        {
            // Container that receives the created controls. This class uses the form itself, and
            // every panel test in ShowData, Panel_VisibleChanged and RearrangeGuiElementsOnPanels
            // compares against this value.
            get
            {
                return this;
            }
        }


        /// <summary>
        /// Načítaný záznam z danej DB tabuľky daného komponentu
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRow Data
        {
            // Throws when no row is loaded. Callers that may run without a row check HasDataValue
            // or _data first.
            get
            {
                if (_data == null)
                    throw new Exception("Nie sú k dispozícii dáta z databázy pre dané okno");

                return _data;
            }

            // Accepts null, which GetData uses to clear a window that has nothing to load.
            set
            {
                _data = value;
            }
        }


        /// <summary>
        /// Pôvodný záznam z danej DB tabuľky daného komponentu.
        /// Prostredníctvom tohoto záznamu sa testuje, či sú načítané alebo editované dáta v rovnakom stave ako v databáze.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRow OriginalData
        {
            // Read only by the MustSave test for plain fields. It throws if GetData cleared the
            // copy, which happens only for windows whose change tests already return false.
            get
            {
                if (_originalData == null)
                    throw new Exception("Nie sú k dispozícii pôvodné dáta z databázy pre dané okno");

                return _originalData;
            }

            set
            {
                _originalData = value;
            }
        }


        /// <summary>
        /// Referencované primárne kľúče (pre metadáta - všetky elementy ukladajúce referencie do inej tabuľky) 
        /// načítané z databázy (_data), ktoré sa môžu zmeniť pridaním nového riadku referencie
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, object> RefData
        {
            // Written by ShowElementDataInternal and SaveData. DataChangedOrMustSaveData throws
            // for a referencing element whose signature is missing here, so every element must
            // have been loaded before any change test runs on it.
            get
            {
                if (_refData == null)
                    throw new Exception("Nie sú k dispozícii referencované dáta pre dané okno");

                return _refData;
            }
        }


        /// <summary>
        /// Pôvodné referencované primárne kľúče načítané z databázy.
        /// Prostredníctvom týchto hodnôt sa testuje, či sú načítané referencie, 
        /// alebo editované referencie v rovnakom stave ako v databáze.
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, object> OriginalRefData
        {
            get
            {
                if (_originalRefData == null)
                    throw new Exception("Nie sú k dispozícii pôvodné referencované dáta pre dané okno");

                return _originalRefData;
            }
        }


        /// <summary>
        /// Dáta zabezpečujúce pridávanie referencie a väzby v parametrickom okne
        /// </summary>
        [Browsable(false)]
        public ParentData ParentData
        {
            // Never returns null. Without parent data, a default ParentData with empty foreign
            // keys is created and assigned through the setter, which raises ParentDataChanged and
            // makes HasParentData true. A null ParentForeignKeys collection is also replaced by an
            // empty one, so callers can always read the keys.
            get
            {
                if (_parentData == null)
                    this.ParentData = new ParentData(new ParentForeignKeys(), null, _showPLColumnsInGrid, false); //Použité v prípade, že okno nedostalo nadriadené dáta

                if (_parentData.ParentForeignKeys == null)
                    _parentData.ParentForeignKeys = new ParentForeignKeys();

                return _parentData;
            }

            // Protected. ShowData is the main writer and passes whatever object it receives, null
            // included; the getter then creates the default on its next read.
            protected set
            {
                _parentData = value;
                if (this.ParentDataChanged != null)
                    this.ParentDataChanged(this, new EventArgs());
            }
        }


        /// <summary>
        /// Reflects only whether _parentData is set. It becomes true as soon as the ParentData
        /// getter has been read once, even when the opener passed nothing.
        /// </summary>
        [Browsable(false)]
        protected bool HasParentData
        {
            get
            {
                return _parentData != null;
            }
        }


        /// <summary>
        /// Explicit IMetaForm member that returns the same object as ParentData, with the same lazy
        /// creation.
        /// </summary>
        IParentData IMetaForm.ParentData
        {
            get
            {
                return this.ParentData;
            }
        }


        /// <summary>
        /// Kolekcia cudzích kľúčov daného okna
        /// </summary>
        [Browsable(false)]
        protected ParentForeignKeys ParentForeignKeys
        {
            // Shortcut into ParentData. The copy handler uses the setter to swap the keys
            // temporarily and then restores the earlier object.
            get
            {
                return this.ParentData.ParentForeignKeys;
            }

            set
            {
                this.ParentData.ParentForeignKeys = value;
            }
        }


        /// <summary>
        /// Vráti true, ak má okno nastavenú parametrickú skupinu a zároveň označenie UNIKAT. Inak vráti false.
        /// </summary>
        protected bool IsPLElement
        {
            // Parametric-window test: the window's group keys must carry a unique parameter. It
            // drives the extra link-record insert in GetData, the choice of valid-from for new
            // rows and the PL metadata lookups, which throw when it is false.
            get
            {
                return this.Window.GroupKeys.HasUniqueParam;
            }
        }


        /// <summary>
        /// Aktualizačný príznak obsahu gridu
        /// </summary>
        [Browsable(false)]
        protected virtual bool GridDataChanged
        {
            get
            {
                return _gridDataChanged;
            }

            set
            {
                _gridDataChanged = value;
            }
        }


        /// <summary>
        /// Vráti hodnotu, či došlo k zmene v danom formulári
        /// </summary>
        [Browsable(false)]
        public override bool FormDataChanged
        {
            // Any of three sources counts: a deleted record, a field differing from the row, or a
            // grid operation since the last ShowData.
            get
            {
                return this.RecordDeleted || this.DataChanged || this.GridDataChanged;
            }
        }


        /// <summary>
        /// Vráti true, ak ide o výberové okno na pridanie existujúceho záznamu
        /// </summary>
        protected virtual bool IsFormAddExistingRecord
        {
            // False here. When an override returns true, the window acts as a selection window.
            // RAID grids refuse add, copy and delete, new records skip link-record creation and
            // reuse this window's parent data, and grids are always highlighted.
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Setting this after Init changes only the ParentData objects created later. Existing grid
        /// columns stay as they were generated.
        /// </summary>
        public virtual bool ShowPLColumnsInGrid
        {
            get
            {
                return _showPLColumnsInGrid;
            }

            set
            {
                _showPLColumnsInGrid = value;
            }
        }


        /// <summary>
        /// Zoznam blokovaných správ elementov metaokna
        /// </summary>
        [Browsable(false)]
        protected virtual HashSet<WindowsMessages> BlockedElementMessages
        {
            // Exposes the same set that GuiElement_MessageReceived checks, so adding a message
            // here silences it for every element of the window.
            get
            {
                return _blockedElementMessages;
            }
        }


        /// <summary>
        /// Kontext, v ktorom sa daný formulár nachádza
        /// </summary>
        [Browsable(false)]
        protected virtual FilterContext FilterContext
        {
            // Copied into each element's filters in InitSpecialElement and InitElementFilters, and
            // passed to every referenced-data query.
            get
            {
                return FilterContext.Normal;
            }
        }


        /// <summary>
        /// Unikátne ID okna v metazáznamoch
        /// </summary>
        public int WindowElementId
        {
            // -1 when Tag holds no MetaElement. The value is used as the operation owner in every
            // AppLog call and to match the window itself in element lookups.
            get
            {
                return (this.Window != null ? this.Window.ElementId : -1);
            }
        }


        [Browsable(true)]
        public virtual string Reports { get; set; }


        [Browsable(true)]
        public virtual string FillableDocuments { get; set; }


        /// <summary>
        /// Skript (alebo množina skriptov) v jazyku LSON, pomocou ktorého možno vykonávať akcie pri definovaných udalostiach
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Skript (alebo množina skriptov) v jazyku LSON, pomocou ktorého možno vykonávať akcie pri definovaných udalostiach")]
        public virtual string LsonScript { get; set; }


        /// <summary>
        /// Definuje, či je formulár v prevádzkovom alebo editovacom stave
        /// </summary>
        [Browsable(false)]
        public virtual MetaComponentState FormState { get; protected set; }


        /// <summary>
        /// Aplikuje všetkým elementom okna zadané maximálne prístupové právo
        /// </summary>
        [Browsable(false)]
        public ElementAccessType AccessRights
        {
            // Write-only. Example trace: assigning ViewOnly calls ApplyAccessRights(this,
            // ViewOnly), which takes the window's MetaElement from Tag and reaches
            // RefreshAccessRights(window) and then RefreshAccessRightsInternal. That pass caps
            // every child element at ViewOnly, and focus is corrected afterwards.
            set
            {
                this.ApplyAccessRights(this, value);
            }
        }


        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či je zobrazené tlačidlo na uloženie zmien a vytvorenie nového záznamu")]
        public virtual bool ButtonSaveAndAddNewRecordVisible
        {
            get { return false; }
            set {}
        }

        #endregion


        #region "Metódy (public, metódy rozhraní, protected"

        /// <summary>
        /// Metóda inicializuje výsledné nastavenie GUI elementov
        /// </summary>
        /// <param name="initParameters">Inicializačné parametre okna (prvý parameter je metazáznam okna)</param>
        public override void Init(object[] initParameters)
        {
            // Runtime entry point. Without a designer host the form starts as Exploiter, and
            // InitGuiElements moves it to Initialized once the controls are built.
            this.Init(initParameters, null);
        }


        /// <summary>
        /// Resets per-window state before building controls: a fresh AllControls list, the two
        /// query flags and RecordDeleted. If initParameters is null, no controls are built and the
        /// form stays empty. The shared LSON event log is cleared only when the build succeeds or
        /// is skipped, because an exception from InitGuiElements leaves this method before that
        /// point.
        /// </summary>
        public virtual void Init(object[] initParameters, IDesignerHost creatorSurface)
        {
            SetIcon(MDI.DefaultChildWindowIcon);

            // A designer host puts the form in Creator state. In that state access rights, form
            // dependencies, LSON loading and the analyzer all return early.
            if (creatorSurface != null)
                this.FormState = MetaComponentState.Creator;
            else
                this.FormState = MetaComponentState.Exploiter;

            // AllControls must hold a real list from here on. While the field is null, its getter
            // returns a throwaway empty list, so anything added through the getter would be lost.
            this.AllControls = new List<Control>();
            _lastCall["GetRefDataInclPLColumns"] = true;
            _lastCall["GetRefDataUseLeftJoin"] = false;
            this.RecordDeleted = false;

            //Je nastavený prvý parameter, teda existuje metazáznam okna?
            if (initParameters != null)
                this.InitGuiElements((MetaElement)initParameters[0], creatorSurface);

            //Vyprázdnenie zoznamu udalostí LSON logu
            LsonEventLog.EventsOccurred.Clear();
        }


        /// <summary>
        /// Metóda vytvára a inicializuje GUI elementy na základe metazáznamov
        /// </summary>
        /// <param name="element">Okno ako GUI element - objekt typu MetaElement</param>
        /// <param name="creatorSurface">Plocha, do ktorej je komponent vytváraný v prípade, že ho vytvára .Net dizajnér. Pokiaľ je komponent vytváraný sám, je parameter = null</param>
        protected virtual void InitGuiElements(MetaElement element, IDesignerHost creatorSurface = null)
        {
            // Layout stays suspended while controls are added. The whole body is wrapped, so any
            // failure surfaces as one initialization error with the inner message appended, and
            // the form is left half built.
            try
            {
                this.SuspendLayout();

                //Kontrola typu okna
                if (!element.IsWindow || (!(this is IMetaCreatorForm) && element.Type != ObjectType.GetFrom(this)))
                    throw new Exception("Nezodpovedajúci typ okna");

                //Nastavenie vlastnosti okna
                SetElementProperties(element, this);

                // DPI scaling of the form itself must run on the GUI thread, hence the flag true.
                // The ResumeLayout/SuspendLayout pair performs the pending layout once with the
                // scaled size, then suspends layout again for the children.
                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate
                {
                    ApplyDifferentDpiToForm(true);
                    this.ResumeLayout();
                    this.SuspendLayout();
                }));

                // HideDataDependentGui is empty in this class. It runs only for windows without a
                // table.
                if (!this.HasData)
                    HideDataDependentGui();

                // Shared by the GUI-thread delegates below. The first delegate assigns it and the
                // following code reads it right after the call, so each MainGuiThreadSafeExecution
                // call must have finished its delegate before it returns.
                Control guiElement = null;

                //Inicializácia detských elementov
                foreach (MetaElement childElement in element.ChildElements)
                {
                    // Created on the GUI thread from the element's type. Under the designer the
                    // control is created again through the designer host, so the design surface
                    // owns it. The Exploiter state during property setup is switched to
                    // Initialized once the properties are applied.
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        //Vytvorenie GUI elementu - pole, grid, atď.
                        guiElement = MetaAppOptimizer.CreateObject<Control>(childElement.Type, true);

                        //Ošetrenie prípadu, keď metódu volá .Net dizajnér
                        if (this.FormState == MetaComponentState.Creator && creatorSurface != null)
                            guiElement = (Control)creatorSurface.CreateComponent(guiElement.GetType()); //Znovu sa musí vytvoriť metódou dizajnéra, aby dizajnér obsiahol tento element


                        //Prepnutie stavu komponentu počas inicializácie
                        if (guiElement is IMetaComponent)
                            ((IMetaComponent)guiElement).State = MetaComponentState.Exploiter;

                        // The Disposed handler later detaches the data sources of referencing
                        // elements.
                        guiElement.Disposed += this.GuiElement_Disposed;
                    });

                    //Nastavenie vlastností elementu
                    SetElementProperties(childElement, guiElement);

                    //Vykonanie zostávajúcich úkonov v GUI vlákne
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        //Nastavenie stavu inicializovaného komponentu
                        if (guiElement is IMetaComponent)
                            ((IMetaComponent)guiElement).State = MetaComponentState.Initialized;


                        //Zaradenie elementu na panel
                        this.Panel.Controls.Add(guiElement);
                        // Bringing each new control to the front puts later metadata children on
                        // top of earlier ones in the z-order, so overlapping controls stack in
                        // metadata order.
                        guiElement.BringToFront();

                        //Pridanie elementu do kolekcie AllControls
                        this.AllControls.Add(guiElement);
                    });


                    // Registers with MDI which referenced windows and PL windows this control
                    // depends on. Skipped in Creator state.
                    InitFormDependency(childElement);


                    //Zachytenie počiatočnej hodnoty
                    if (childElement.HasData && childElement.HasTabColumn && childElement.HasDataProperty && guiElement is ICustomComponent && ((ICustomComponent)guiElement).DataRequired)
                    {
                        // For a required component that cannot report DataDefined itself, the
                        // starting value is captured now. ValidateData later flags the field as
                        // empty while its value still equals this captured value.
                        if (!((ICustomComponent)guiElement).DataDefined.HasValue)
                            childElement.CaptureDataInitValue();
                    }
                }


                //Rozmiestnenie GUI elementov medzi panely
                RearrangeGuiElementsOnPanels();


                //Načítavanie obsahu Lson scriptu - po definovaní GUI elementov vzhľadom na použiteľnosť metódy GetGuiElementByElementId
                if (this.FormState != MetaComponentState.Creator && !Common.IsNullOrEmpty(this.LsonScript))
                    LSON.InitLsonScript(this.LsonScript, GetGuiElementByElementId);


                //Vyhodnotenie prístupových práv elementov
                this.ApplyAccessRights();


                // Layout resumes without an immediate layout pass, after access rights have hidden
                // or locked the elements.
                MDI.MainGuiThreadSafeExecution(delegate
                {
                    this.ResumeLayout(false);
                });


                // Only the runtime path reaches Initialized. The designer path stays Creator, so
                // later rights and dependency calls keep returning early.
                if (this.FormState != MetaComponentState.Creator)
                    this.FormState = MetaComponentState.Initialized;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri inicializácii GUI elementov\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Rozmiestni GUI elementy do jednotlivých panelov na základe toho, aký element je daný panel
        /// </summary>
        protected virtual void RearrangeGuiElementsOnPanels()
        {
            // Controls start on the main panel and are then moved into the pages their panel
            // controls list. DPI scaling of all controls runs before any move. A control no page
            // claims stays on the main panel.
            try
            {
                // Snapshot taken before any move, so removing controls from Panel.Controls inside
                // the loop does not disturb the search.
                List<Control> mainPanelControls = ConvertValue.ToList<Control>(this.Panel.Controls);
                Control controlToMove;

                ApplyDifferentDpiToGuiElements();

                //Presun elementov z hlavného panelu do panelov, do ktorých patria
                foreach (Control control in AllControls)
                {
                    if (control is IPanelControl && ((IPanelControl)control).MultiplePanelElements != null)
                    {
                        foreach (IPanelElements panelElements in ((IPanelControl)control).MultiplePanelElements)
                        {
                            // Elements of this one page in z-order, with ties broken by ElementId.
                            // Example: IDs 12 (ZIndex 1), 10 (ZIndex 1) and 15 (ZIndex 0) come out
                            // as 15, 10, 12 and are added to the page in that order.
                            var orderedElements = from childElement in this.Window.ChildElements
                                                  where childElement.HasElementId && ((PanelElements)panelElements).Contains(childElement.ElementId)
                                                  orderby childElement.ZIndex, childElement.ElementId
                                                  select childElement.ElementId;


                            foreach (int elementId in orderedElements)
                            {
                                // Controls are matched by the ElementId in their Tag. The Contains
                                // test skips a control that an earlier page already took, so each
                                // control ends up on at most one page.
                                if ((controlToMove = mainPanelControls.Find(controlToFind => ((MetaElement)controlToFind.Tag).ElementId == elementId)) != null && this.Panel.Controls.Contains(controlToMove))
                                {
                                    MDI.MainGuiThreadSafeExecution(delegate
                                    {
                                        this.Panel.Controls.Remove(controlToMove);
                                        ((IPanelControl)control).Panels[((PanelElements)panelElements).PanelIndex].Controls.Add(controlToMove);
                                    });
                                }
                            }
                        }
                    }
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri preskupovaní GUI elementov medzi panelmi\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Aplikuje zmeny na okno v prípade, že je odlišné nastavenie DPI, než je predvolené
        /// </summary>
        /// <param name="methodCalledInGuiThread">Príznak, indikujúci, že metóda bola volaná v GUI vlákne</param>
        protected virtual void ApplyDifferentDpiToForm(bool methodCalledInGuiThread)
        {
            // Nothing happens at the default scale factor. Otherwise the form's size is scaled,
            // but not its location.
            if (this.CurrentScaleFactor == DefaultScaleFactor)
                return;

            ApplyDifferentDpiToControl(this, methodCalledInGuiThread);
        }


        /// <summary>
        /// Aplikuje zmeny na GUI elementy v prípade, že je odlišné nastavenie DPI, než je predvolené
        /// </summary>
        protected virtual void ApplyDifferentDpiToGuiElements()
        {
            try
            {
                // Scales every control and, for column collections, each grid column, all in one
                // GUI-thread pass. At the default scale factor it returns before touching
                // anything.
                if (this.CurrentScaleFactor == DefaultScaleFactor)
                    return;


                MDI.MainGuiThreadSafeExecution(delegate
                {
                    foreach (Control control in this.AllControls)
                    {
                        ApplyDifferentDpiToControl(control, true);

                        //Zistenie, či má daný control vlastnosť Columns
                        if (control is IColumnCollection)
                        {
                            foreach (AdvancedGridColumn guiColumn in ((IColumnCollection)control).Columns)
                                ApplyDifferentDpiToControl(guiColumn, true);
                        }
                    }
                });
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri úprave GUI elementov z dôvodu odlišného nastavenia DPI\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Aplikuje zmeny na daný objekt v prípade, že je odlišné nastavenie DPI, než je predvolené
        /// </summary>
        /// <param name="control">Objekt, ktorého rozmery sa majú upraviť</param>
        /// <param name="methodCalledInGuiThread">Príznak, indikujúci, že metóda bola volaná v GUI vlákne</param>
        protected virtual void ApplyDifferentDpiToControl(object control, bool methodCalledInGuiThread)
        {
            try
            {
                // Callers pass true only from inside a GUI-thread delegate. False is refused
                // outright instead of being marshalled.
                if (!methodCalledInGuiThread)
                    throw new Exception("Metóda ApplyDifferentDpiToControl musí byť volaná v GUI vlákne");

                // Forms keep their screen position; every other control has its location and size
                // scaled through GetScaledPoint and GetScaledSize. Label widths are multiplied by
                // the horizontal factor and rounded with Math.Round's default midpoint rule: 100
                // at 1.25 becomes 125, and 90 at 1.25 gives 112.5, which rounds to 112.
                // ICustomDpiHandling controls then scale their own parts.
                if (control is Control)
                {
                    Control controlClass = (Control)control;

                    //Aplikovanie pre všetky GUI elementy okrem formulára
                    if (!(control is Form))
                        controlClass.Location = this.GetScaledPoint(controlClass.Location);

                    //Aplikovanie pre všetky GUI elementy
                    controlClass.Size = this.GetScaledSize(controlClass.Size);
                }

                //Úprava šírky popisu pri ovládacích prvkoch s popisom
                if (control is IControlWithLabel)
                    ((IControlWithLabel)control).LabelWidth = (float)Math.Round((((IControlWithLabel)control).LabelWidth * this.CurrentScaleFactor.Width));

                //Zistenie, či control má vlastné spracovanie DPI
                if (control is ICustomDpiHandling)
                    ((ICustomDpiHandling)control).ScaleToDpi(this.CurrentScaleFactor);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri úprave daného GUI elementu z dôvodu odlišného nastavenia DPI\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda nastaví vlastnosti danému GUI elementu, inicializuje dáta a stará sa o zobrazenie dát v elemente
        /// </summary>
        /// <param name="element">Metazáznam</param>
        /// <param name="guiElement">GUI komponent, ktorému sa nastavia vlastnosti</param>
        protected virtual void SetElementProperties(MetaElement element, object guiElement)
        {
            try
            {
                // The control name is the type's class name plus "_" plus the element signature;
                // for example, class ClassA with signature SIG1 gives ClassA_SIG1.
                string guiElementName = element.Type.ClassName + "_" + element.Signature;

                // Grid columns are not controls. They get Name and Tag, are linked back through
                // GuiElementSpecial and receive no message interceptor. Controls are linked
                // through GuiElement and get an interceptor that feeds GuiElement_MessageReceived.
                if (guiElement is AdvancedGridColumn)
                {
                    ((AdvancedGridColumn)guiElement).Name = guiElementName;
                    ((AdvancedGridColumn)guiElement).Tag = element;
                    element.GuiElementSpecial = (AdvancedGridColumn)guiElement;
                }

                else
                {
                    ((Control)guiElement).Name = guiElementName;
                    ((Control)guiElement).Tag = element;
                    element.GuiElement = (Control)guiElement;

                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        element.GuiElementMessageInterceptor = new MessageInterceptor((Control)guiElement);
                        element.GuiElementMessageInterceptor.MessageReceived += GuiElement_MessageReceived;
                    });
                }


                // Composite components also carry the element on their inner part. Ordinary
                // properties are then applied one by one on the GUI thread, and meta-properties
                // only for IMetaComponent. InitSpecialElement runs last, so it sees the configured
                // values, such as a grid's toolstrip switches.
                if (guiElement is IMultipleComponent)
                    ((IMultipleComponent)guiElement).InnerTag = element;


                //Nastavenie bežných vlastností elementu
                foreach (MetaProperty property in element.Properties)
                    MDI.MainGuiThreadSafeExecution(delegate { MetaAppOptimizer.SetPropertyValue(guiElement, property.Name, property.Value, true); });


                //Nastavenie meta vlastností elementu
                if (guiElement is IMetaComponent)
                    foreach (MetaProperty property in element.MetaProperties)
                        MDI.MainGuiThreadSafeExecution(delegate { MetaAppOptimizer.SetMetaPropertyValue((IMetaComponent)guiElement, property.Name, property.Value, true); });


                //Inicializácia špecifických vlastností elementu
                InitSpecialElement(element);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri nastavovaní vlastností GUI elementu\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda nastaví špecifické vlastnosti pre daný element (stĺpce, filtre, obsluhu udalostí a pod.)
        /// </summary>
        /// <param name="element">Metazáznam</param>
        protected virtual void InitSpecialElement(MetaElement element)
        {
            try
            {
                // Set only by the combo-box branches below and handled once after them, so
                // New/Edit wiring happens only for combo boxes that have buttons.
                ControlWithButtons comboBoxWithButtons = null;

                // Every element gets the form's filter context, including the window and the
                // columns that the type test below skips.
                element.Filters.Context = this.FilterContext;

                // Forms, Enumerator controls and grid columns get no special setup. The old
                // AdvancedGrid type is refused outright.
                if (!(element.GuiElement is Form) && !(element.GuiElement is Enumerator) && !(element.GuiElementSpecial is AdvancedGridColumn))
                {
                    //Nastavenie záznamu pre grid
                    if (element.GuiElement is AdvancedGrid)
                        throw new Exception("AdvancedGrid bol nahradený triedou AdvancedGridWithLabel");

                    else if (element.GuiElement is AdvancedGridWithLabel)
                    {
                        // Grid setup order: key, columns, filters, event handlers, toolstrip
                        // switches, highlighting, and last the snapshot of toolstrip visibility
                        // that ApplyAccessRights later restores. Anything that changes toolstrip
                        // visibility must come before that snapshot.
                        AdvancedGridWithLabel grid = (AdvancedGridWithLabel)element.GuiElement;

                        //Nastavenie kľúča gridu
                        grid.Key = SqlColumns.AddColumnNamePrefix(element.RefElement.Table, element.RefElement.TabPkColumn);

                        //Vygenerovanie stĺpcov gridu
                        InitElementColumns(element, _showPLColumnsInGrid);

                        //Načítanie filtrov elementu
                        InitElementFilters(element);

                        //Pripojenie obsluhy udalostí gridu
                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            // All toolstrip, mouse and key events of the grid are routed to the
                            // virtual handlers of this class, so a derived window changes grid
                            // behavior by overriding those handlers.
                            grid.RowDoubleClick += this.GridRowDoubleClick;
                            grid.GridToolStripButtonAddNewClick += this.GridToolStripButtonAddNewClick;
                            grid.GridToolStripButtonAddExistingClick += this.GridToolStripButtonAddExistingClick;
                            grid.GridToolStripButtonAddCopyClick += this.GridToolStripButtonAddCopyClick;
                            grid.GridToolStripButtonDeleteClick += this.GridToolStripButtonDeleteClick;
                            grid.GridToolStripButtonEditClick += this.GridToolStripButtonEditClick;
                            grid.GridToolStripButtonEditPLClick += this.GridToolStripButtonEditPLClick;
                            grid.GridToolStripButtonEditGroupsClick += this.GridToolStripButtonEditGroupsClick;
                            grid.GridToolStripButtonFilterClick += this.GridToolStripButtonFilterClick;
                            grid.GridToolStripButtonReloadClick += this.GridToolStripButtonReloadClick;
                            grid.GridToolStripButtonImportExcelClick += this.GridToolStripButtonImportExcelClick;
                            grid.ColumnHeaderClick += this.GridColumnHeaderClick;
                            grid.RowClick += this.GridRowClick;
                            grid.EmptySpaceClick += this.GridEmptySpaceClick;
                            grid.GridKeyDown += this.GridKeyDown;
                        });


                        //Element zobrazujúci všetky dáta nemá povolené pridávanie existujúcich záznamov
                        if (element.DisplayAllData == true)
                        {
                            // Grids showing the whole table cannot pick existing records. Outside
                            // RAID mode they also lose PL editing and group editing, because there
                            // are no link rows to edit.
                            grid.ToolStripButtonAddExistingEnabled = false;

                            if (element.DisplayData != DisplayDataMode.Raid)
                            {
                                grid.ToolStripButtonEditPLEnabled = false;
                                grid.ToolStripButtonEditGroupsEnabled = false;
                            }
                        }

                        // Group editing needs at least two group keys, and PL editing needs at
                        // least one PL element.
                        if (element.GroupKeys.Count <= 1)
                            grid.ToolStripButtonEditGroupsEnabled = false;

                        if (element.RefElementsPL.Count == 0)
                            grid.ToolStripButtonEditPLEnabled = false;


                        // Meta variables in the row style conditions are replaced once here,
                        // before any record is loaded. A grid is permanently highlighted in a
                        // selection window, or in a window without a table whose only child is
                        // this grid.
                        grid.RowStyleConditions = MetaStringExtensions.ReplaceMetaVariables(grid.RowStyleConditions, null, null, "");


                        //Ak sa jedná o výberové okno, alebo o okno bez dát, ktoré obsahuje iba tento grid, tak daný grid zvýrazníme
                        if (this.IsFormAddExistingRecord || (!this.HasData && ((MetaElement)((Control)this).Tag).ChildElements.Count == 1 && ((MetaElement)((Control)this).Tag).ChildElements[0] == element))
                            grid.HighlightOnFocusMode = HighlightOnFocusMode.HighlightAllTime;


                        //Uloženie všetkých prednastavených viditeľností toolstripov
                        grid.SaveAllToolStripsVisibilityInitValues();
                    }


                    //Nastavenie zdroja dát pre combo boxy
                    else if (element.GuiElement is ComboBox || element.GuiElement is ComboBoxWithButtons || element.GuiElement is MetaComboBoxWithLabel)
                    {
                        // Three shapes share one path: a bare ComboBox, a ComboBoxWithButtons, or
                        // a labeled wrapper that holds one. The inner ComboBox is bound, and the
                        // button part is kept for the wiring below.
                        ComboBox comboBox = null;

                        if (element.GuiElement is ComboBox)
                            comboBox = (ComboBox)element.GuiElement;

                        else if (element.GuiElement is ComboBoxWithButtons)
                        {
                            comboBoxWithButtons = (ComboBoxWithButtons)element.GuiElement;
                            comboBox = ((ComboBoxWithButtons)comboBoxWithButtons).ComboBox;
                        }

                        else if (element.GuiElement is MetaComboBoxWithLabel)
                        {
                            comboBoxWithButtons = ((MetaComboBoxWithLabel)element.GuiElement).ComboBox;
                            comboBox = ((ComboBoxWithButtons)comboBoxWithButtons).ComboBox;
                        }

                        else
                            throw new Exception("Neočakávaná chyba");


                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            // The value member is the referenced table's key column and the
                            // display member its X_TEXT column. Both names are prefixed with the
                            // table name through SqlColumns.AddColumnNamePrefix and upper-cased.
                            comboBox.ValueMember = SqlColumns.AddColumnNamePrefix(element.RefElement.Table, element.RefElement.TabPkColumn).ToUpper();
                            comboBox.DisplayMember = SqlColumns.AddColumnNamePrefix(element.RefElement.Table, "X_TEXT").ToUpper();
                        });


                        // InitElementFilters throws for a combo box whose metadata defines offer
                        // filters.
                        InitElementFilters(element);


                        //Obsluha požiadavky na opätovné načítanie dát combo boxu
                        comboBox.SetHandlerToReloadRequestEvent(StandardComboBoxReloadRequest);
                    }


                    //Nastavenie zdroja dát pre AdvancedComboBoxy
                    else if (element.GuiElement is AdvancedComboBox || element.GuiElement is AdvancedComboBoxWithButtons || element.GuiElement is MetaAdvancedComboBoxWithLabel)
                    {
                        // The same three shapes for the advanced combo box. It also gets grid-like
                        // columns for its drop-down, generated without PL columns.
                        AdvancedComboBox comboBox = null;

                        if (element.GuiElement is AdvancedComboBox)
                            comboBox = (AdvancedComboBox)element.GuiElement;

                        else if (element.GuiElement is AdvancedComboBoxWithButtons)
                        {
                            comboBoxWithButtons = (AdvancedComboBoxWithButtons)element.GuiElement;
                            comboBox = ((AdvancedComboBoxWithButtons)comboBoxWithButtons).ComboBox;
                        }

                        else if (element.GuiElement is MetaAdvancedComboBoxWithLabel)
                        {
                            comboBoxWithButtons = ((MetaAdvancedComboBoxWithLabel)element.GuiElement).ComboBox;
                            comboBox = ((AdvancedComboBoxWithButtons)comboBoxWithButtons).ComboBox;
                        }

                        else
                            throw new Exception("Neočakávaná chyba");


                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            comboBox.ValueMember = SqlColumns.AddColumnNamePrefix(element.RefElement.Table, element.RefElement.TabPkColumn).ToUpper();
                            comboBox.DisplayMember = SqlColumns.AddColumnNamePrefix(element.RefElement.Table, "X_TEXT").ToUpper();
                        });


                        InitElementColumns(element, false);
                        InitElementFilters(element);


                        // With fewer than two columns, the auto filter row is hidden.
                        if (comboBox.Columns.Count < 2)
                            comboBox.AutoFilterRowVisibility = AdvancedControlComponentVisibility.Hide;


                        //Obsluha požiadavky na opätovné načítanie dát a kliknutia na hlavičku stĺpca
                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            comboBox.ReloadRequest += AdvancedComboBoxReloadRequest;
                            comboBox.PopupColumnHeaderClick += ComboBoxPopupColumnHeaderClick;
                        });
                    }

                    else if (element.GuiElement is IPanelControl)
                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            // Each page of a panel control loads its data lazily through
                            // Panel_VisibleChanged when it first becomes visible.
                            foreach (Control panel in ((IPanelControl)element.GuiElement).Panels)
                                panel.VisibleChanged += Panel_VisibleChanged;
                        });
                }


                //Nastavenie combo boxu s tlačidlami
                if (comboBoxWithButtons != null)
                {
                    // The New and Edit buttons of any combo box with buttons open the referenced
                    // window through ButtonAddNewClick and ButtonEditClick.
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        comboBoxWithButtons.ButtonNewClick += new ControlWithButtons.ControlWithButtonsEventHandler(ComboBoxWithButtons_ButtonNewClick);
                        comboBoxWithButtons.ButtonEditClick += new ControlWithButtons.ControlWithButtonsEventHandler(ComboBoxWithButtons_ButtonEditClick);
                    });

                    //Kľúč musí mať prefix názvu tabuľky
                    comboBoxWithButtons.Key = SqlColumns.AddColumnNamePrefix(element.RefElement.Table, element.RefElement.TabPkColumn);

                    // A fixed filter disables creating new referenced records from the combo box.
                    if (element.Filters.FixedFilters.Count > 0)
                        comboBoxWithButtons.ButtonNewEnabled = false;
                }


                //Napojenie nahrádzania metapremenných
                if (element.GuiElement is IReplaceMetaVariables)
                    ((IReplaceMetaVariables)element.GuiElement).ReplaceMetaVariables += ReplaceMetaVariables;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri nastavovaní špecifických vlastností GUI elementu - " + element.Signature + "\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Inicializuje generickú štruktúru stĺpcov pre grid, prípadne pre comboBox s gridom
        /// </summary>
        /// <param name="element">Element, ktorý implementuje generické stĺpce</param>
        /// <param name="inclusivePLColumns">Príznak, že majú byť zahrnuté aj stĺpce PL komponentov</param>
        protected virtual void InitElementColumns(MetaElement element, bool inclusivePLColumns)
        {
            try
            {
                string dataPropertyName;
                AdvancedGridColumn guiColumn = null;

                // Only referencing elements have columns, and each child element becomes one
                // column.
                if (!element.IsReferencingData)
                    throw new Exception("Iba referencujúce elementy môžu obsahovať stĺpce");


                if (element.GuiElement is IColumnCollection)
                {
                    if (element.ChildElements.Count > 0)
                    {
                        // The collection is cleared and put into update mode only when there are
                        // child elements to add, so a grid without column metadata keeps whatever
                        // columns it already has.
                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            ((IColumnCollection)element.GuiElement).BeginUpdate();
                            ((IColumnCollection)element.GuiElement).Columns.Clear();
                        });
                    }
                }

                else
                    throw new Exception("GUI element neobsahuje rozhranie pre stĺpce");



                foreach (MetaElement elementColumn in element.ChildElements)
                {
                    // A column must either have no referenced element, or reference an element
                    // that stores data or itself references data. Anything else is a metadata
                    // error that aborts the whole build.
                    if (!elementColumn.HasRefElement || elementColumn.RefElement.HasData || elementColumn.RefElement.IsReferencingData)
                    {
                        // Without PL columns, only columns of the grid's own referenced element
                        // are kept: the column's referenced element must have that element as its
                        // parent. Columns with no referenced element are always kept.
                        if (inclusivePLColumns || !elementColumn.HasRefElement || elementColumn.RefElement.ParentElement.Signature == element.RefElement.Signature)
                        {
                            // Field-name precedence: the alias comes first, then the TabColumn of
                            // a plain referenced column. A column that points to referencing data
                            // must therefore have an alias.
                            if (elementColumn.HasAlias)
                                dataPropertyName = elementColumn.Alias;

                            else if (elementColumn.HasRefElement && elementColumn.RefElement.HasData && elementColumn.RefElement.HasTabColumn && !elementColumn.RefElement.IsReferencingData)
                                dataPropertyName = elementColumn.RefElement.TabColumn;

                            else
                                throw new Exception("Nezadaný zdroj dát alebo alias pre stĺpec gridu (element - " + elementColumn.Signature + ")");


                            // X_GROUP columns appear only with PL columns. They are renamed
                            // through AddColumnNamePrefix, with X_GROUP as the prefix part and the
                            // unique group key's valid alias as the name, so several group columns
                            // get distinct field names.
                            if (dataPropertyName == "X_GROUP")
                            {
                                if (!inclusivePLColumns)
                                    continue;

                                dataPropertyName = SqlColumns.AddColumnNamePrefix(dataPropertyName, elementColumn.GroupKeys.Unique.ValidAlias);
                            }


                            MDI.MainGuiThreadSafeExecution(delegate
                            {
                                //Vytvorenie grid stĺpcov
                                guiColumn = MetaAppOptimizer.CreateObject<AdvancedGridColumn>(elementColumn.Type, true);
                                // Each column is created from its element type on the GUI thread,
                                // tagged with its element and named by signature. Its field name
                                // is lower-cased, it starts visible, and it then gets its metadata
                                // properties like any control.
                                guiColumn.Tag = elementColumn;
                                guiColumn.Name = elementColumn.Signature;

                                guiColumn.FieldName = dataPropertyName.ToLower();
                                guiColumn.Visible = true;

                                ((IColumnCollection)element.GuiElement).Columns.Add(guiColumn);
                            });


                            //Nastavenie vlastností stĺpca
                            SetElementProperties(elementColumn, guiColumn);
                        }
                    }

                    else
                        throw new Exception("Nesprávna definícia stĺpca " + elementColumn.Signature);
                }


                // Optional trailing filler column named __empty_column, added after the metadata
                // columns when the grid asks for it.
                if (element.GuiElement is AdvancedGridWithLabel && ((AdvancedGridWithLabel)element.GuiElement).ShowLastEmptyColumn)
                {
                    //Pridanie posledného prázdneho stĺpca
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        guiColumn = new AdvancedGridTextColumn("__empty_column", string.Empty, null, 999999);
                        ((IColumnCollection)element.GuiElement).Columns.Add(guiColumn);
                    });
                }


                MDI.MainGuiThreadSafeExecution(delegate
                {
                    ((IColumnCollection)element.GuiElement).EndUpdate();
                });
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri inicializácii štruktúry stĺpcov referencujúceho GUI elementu\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda inicializuje filtrovacie kritériá pre dané okno
        /// </summary>
        /// <param name="element">Metaelement, ktorý sa má inicializovať</param>
        protected virtual void InitElementFilters(MetaElement element)
        {
            this.InitElementFilters(element, this.FilterContext);
        }


        /// <summary>
        /// Metóda inicializuje filtrovacie kritériá pre dané okno
        /// </summary>
        /// <param name="element">Metaelement, ktorý sa má inicializovať</param>
        /// <param name="context">Filtrovací kontext pre definovanie filtrov</param>
        protected virtual void InitElementFilters(MetaElement element, FilterContext context)
        {
            try
            {
                element.Filters.Context = context;

                if (element.GuiElement is AdvancedGrid)
                    throw new Exception("AdvancedGrid bol nahradený triedou AdvancedGridWithLabel");

                // For grids, the saved user filter becomes the active filter expression, and each
                // offer filter is added with its meta variables replaced. Combo boxes accept no
                // offer filters yet and throw if the metadata defines any.
                if (element.GuiElement is AdvancedGridWithLabel)
                {
                    AdvancedGridWithLabel grid = (AdvancedGridWithLabel)element.GuiElement;

                    //Načítanie používateľského filtra
                    AppFilter oUserFilter = element.Filters.UserFilter;
                    if (oUserFilter != null)
                        grid.ActiveFilterExpression = oUserFilter.Value;


                    //Načítanie ponukových filtrov
                    foreach (AppFilter oOfferFilter in element.Filters.OfferFilters)
                        grid.AddFilter(new AdvancedGridFilter(oOfferFilter.Name, ((MetaStringExtensions.ReplaceMetaVariables(oOfferFilter.Value, null, null)))));
                }


                //Nastavenie ponukových filtrov pre combo boxy
                else if (element.GuiElement is ComboBox || element.GuiElement is ComboBoxWithButtons || element.GuiElement is MetaComboBoxWithLabel)
                {
                    //Ponukové filtre pre combo box
                    if (element.Filters.OfferFilters.Count > 0)
                        throw new Exception("Predvolené ponukové filtre pre combobox zatiaľ nie sú implementované");
                }

                //Nastavenie ponukových filtrov pre AdvancedComboBoxy
                else if (element.GuiElement is AdvancedComboBox || element.GuiElement is AdvancedComboBoxWithButtons || element.GuiElement is MetaAdvancedComboBoxWithLabel)
                {
                    //Ponukové filtre pre combo box
                    if (element.Filters.OfferFilters.Count > 0)
                        throw new Exception("Predvolené ponukové filtre pre combobox zatiaľ nie sú implementované");
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri inicializácii predvolených ponukových filtrov elementu\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Obnoví nastavenia prístupových práv metaelementov (v zmysle vlastností - Enabled, Visible a pod.)
        /// </summary>
        public virtual void ApplyAccessRights()
        {
            try
            {
                // Nothing is applied in the designer. Otherwise the loaded rights of controls and
                // their columns are first checked for InvalidAccessTypeValue, which marks a failed
                // cache load. Then, on the GUI thread, Hidden and None controls and columns are
                // hidden.
                if (this.FormState == MetaComponentState.Creator)
                    return;

                //Kontrola načítaných prístupových práv
                foreach (Control guiElement in this.AllControls)
                {
                    if (guiElement.Tag != null && guiElement.Tag is MetaElement)
                    {
                        ElementAccessType accessType = ((MetaElement)guiElement.Tag).PriorAccessRight.AccessType;

                        if (guiElement is IColumnCollection)
                        {
                            foreach (AdvancedGridColumn guiColumn in ((IColumnCollection)guiElement).Columns)
                            {
                                if (guiColumn.Tag != null && guiColumn.Tag is MetaElement)
                                    accessType = ((MetaElement)guiColumn.Tag).PriorAccessRight.AccessType;
                            }
                        }


                        if ((int)accessType == InvalidAccessTypeValue)
                            throw new Exception("Chyba pri načítavaní cache.");
                    }
                }


                MDI.MainGuiThreadSafeExecution(delegate
                {
                    IntPtr handle;

                    foreach (Control guiElement in this.AllControls)
                    {
                        if (guiElement.Tag != null && guiElement.Tag is MetaElement)
                        {
                            if (((MetaElement)guiElement.Tag).PriorAccessRight.AccessType == ElementAccessType.Hidden || ((MetaElement)guiElement.Tag).PriorAccessRight.AccessType == ElementAccessType.None)
                            {
                                // The handle is created before hiding, so a control that is never
                                // shown still has its window handle.
                                if (!guiElement.IsHandleCreated)
                                {
                                    handle = guiElement.Handle; //Vytvorenie handle-u skrývaného elementu
                                }

                                guiElement.Visible = false;
                            }
                        }


                        // Hidden and None columns get AllowShowHide turned off together with
                        // Visible. The work is batched between BeginUpdate and EndUpdate, and
                        // EndUpdate sits in finally, so the grid never stays in update mode after
                        // an error.
                        if (guiElement is IColumnCollection)
                        {
                            ((IColumnCollection)guiElement).BeginUpdate();

                            try
                            {
                                foreach (AdvancedGridColumn guiColumn in ((IColumnCollection)guiElement).Columns)
                                {
                                    if (guiColumn.Tag != null && guiColumn.Tag is MetaElement)
                                    {
                                        if (((MetaElement)guiColumn.Tag).PriorAccessRight.AccessType == ElementAccessType.Hidden || ((MetaElement)guiColumn.Tag).PriorAccessRight.AccessType == ElementAccessType.None)
                                        {
                                            guiColumn.OptionsColumn.AllowShowHide = false;
                                            guiColumn.Visible = false;
                                        }
                                    }
                                }
                            }

                            finally
                            {
                                ((IColumnCollection)guiElement).EndUpdate();
                            }
                        }
                    }
                });
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri obnove nastavenia prístupových práv\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda, ktorá aplikuje prístupové práva pre daný metaelement
        /// </summary>
        /// <param name="element">Metaelement, pre ktorý majú byť aplikované prístupové práva</param>
        /// <param name="maxAccessType">Max prístupové právo pre daný element</param>
        protected virtual void ApplyAccessRights(MetaElement element, ElementAccessType maxAccessType = ElementAccessType.IsExternal)
        {
            try
            {
                // isReadOnly stays null for None and Hidden, which leaves the read-only state
                // untouched and only hides the element. Window elements return at once, so no
                // rights are ever applied to the window itself.
                bool? isReadOnly = null;
                bool isVisible = true;


                //Pre okno sa práva neaplikujú
                if (element.IsWindow == true)
                    return;


                //Ak je záznam uzavretý, obmedzia sa práva elementov, ktoré nie sú editovateľné pri uzavretom zázname
                if (this.IsRecordClosed)
                {
                    // On a closed record, every element not marked EditableWhenRecordClosed, or
                    // not implementing IClosedRecord, has its cap lowered to DeleteOnly when the
                    // cap's numeric value is higher. Example: cap IsExternal on a closed record
                    // becomes DeleteOnly, which later makes the control read-only. This relies on
                    // the numeric order of ElementAccessType.
                    if (element.GuiElement != null && (!(element.GuiElement is IClosedRecord) || (element.GuiElement is IClosedRecord && !((IClosedRecord)element.GuiElement).EditableWhenRecordClosed)) || element.GuiElementSpecial != null && (!(element.GuiElementSpecial is IClosedRecord) || (element.GuiElementSpecial is IClosedRecord && !((IClosedRecord)element.GuiElementSpecial).EditableWhenRecordClosed)))
                    {
                        if ((int)maxAccessType > (int)ElementAccessType.DeleteOnly)
                            maxAccessType = ElementAccessType.DeleteOnly;
                    }
                }


                // When a grid has no recorded initial delete-button state yet, its current state
                // is written back to its own property. After the rights are applied, the button is
                // set to ToolStripButtonDeleteEnabledInitialValue, and on closed records it is
                // narrowed again at the end.
                if (element.GuiElement is AdvancedGridWithLabel && !((AdvancedGridWithLabel)element.GuiElement).ToolStripButtonDeleteEnabledInitialValueIsSet)
                    ((AdvancedGridWithLabel)element.GuiElement).ToolStripButtonDeleteEnabled = ((AdvancedGridWithLabel)element.GuiElement).ToolStripButtonDeleteEnabled;

                else if (element.GuiElementSpecial is AdvancedGridWithLabel && !((AdvancedGridWithLabel)element.GuiElementSpecial).ToolStripButtonDeleteEnabledInitialValueIsSet)
                    ((AdvancedGridWithLabel)element.GuiElementSpecial).ToolStripButtonDeleteEnabled = ((AdvancedGridWithLabel)element.GuiElementSpecial).ToolStripButtonDeleteEnabled;


                // The effective right is the loaded prior right narrowed to the caller's cap and
                // then, outside the max pass, to the cap recorded for this element. Example: prior
                // IsExternal, call cap IsExternal and recorded cap ViewOnly give
                // RestrictedTo(ViewOnly).
                element.RestrictedPriorAccessRight = element.PriorAccessRight.RestrictedTo(maxAccessType);

                if (!_isSettingUpMaxAccessRights && _maxAccessRightTypes.ContainsKey(element.ElementId))
                    element.RestrictedPriorAccessRight = element.RestrictedPriorAccessRight.RestrictedTo(_maxAccessRightTypes[element.ElementId]);

                // The setup passes record the result and still apply it. A normal pass before the
                // form is fully shown returns early for elements with a recorded default, so
                // defaults set during setup are not overwritten by the initial refresh.
                if (_isSettingUpMaxAccessRights)
                    _maxAccessRightTypes[element.ElementId] = element.RestrictedPriorAccessRight.AccessType;

                else if (_isSettingUpDefaultAccessRights)
                    _defaultAccessRightTypes[element.ElementId] = element.RestrictedPriorAccessRight.AccessType;

                else if (!this.IsShowFormCompleted && _defaultAccessRightTypes.ContainsKey(element.ElementId))
                    return;



                MDI.MainGuiThreadSafeExecution(delegate
                {
                    //Aplikovanie prístupových práv pre daný GUI element
                    if (element.GuiElement != null)
                    {
                        // Mapping for controls: IsExternal is editable. ChangeOnly is editable
                        // only for a new record once the form is initialized, and ChangeOwnRecord
                        // only for the record's author once initialized. ViewOnly and DeleteOnly
                        // are read-only, None and Hidden invisible. Before Initialized, ChangeOnly
                        // and ChangeOwnRecord leave the control editable.
                        switch (element.RestrictedPriorAccessRight.AccessType)
                        {
                            case ElementAccessType.IsExternal: isReadOnly = false; break;
                            case ElementAccessType.ChangeOnly: isReadOnly = this.Initialized == true && this.IsNewRecord == false; break;
                            case ElementAccessType.ChangeOwnRecord: isReadOnly = this.Initialized == true && this.UserIsRecordAuthor == false; break;
                            case ElementAccessType.ViewOnly: isReadOnly = true; break;
                            case ElementAccessType.DeleteOnly: isReadOnly = true; break;
                            case ElementAccessType.None:
                            case ElementAccessType.Hidden: isVisible = false; break;
                            default: throw new Exception("Neznámy typ prístupového práva - " + element.Signature);
                        }

                        // Visible is set for every access type, so a later refresh with a wider
                        // right makes a hidden element visible again.
                        element.GuiElement.Visible = isVisible;
                        if (isReadOnly != null)
                            ComponentServices.SetReadOnly(element.GuiElement as Control, (bool)isReadOnly);

                        // ViewOnly grids lose all toolstrips. Any other right restores the
                        // visibility snapshot taken in InitSpecialElement.
                        if (((Control)element.GuiElement) is AdvancedGridWithLabel)
                        {
                            if (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ViewOnly)
                                ((AdvancedGridWithLabel)element.GuiElement).HideAllToolStrips();

                            else
                                ((AdvancedGridWithLabel)element.GuiElement).RestoreAllToolStripsVisibility();
                        }
                    }


                    //Aplikovanie prístupových práv pre daný špeciálny element
                    else if (element.GuiElementSpecial != null)
                    {
                        // Grid columns are the only special elements handled.
                        if (!(element.GuiElementSpecial is AdvancedGridColumn))
                            throw new Exception("Neznámy typ špeciálneho elementu - " + element.Signature);

                        var specialElement = (AdvancedGridColumn)element.GuiElementSpecial;

                        // The column mapping differs for the change types. Before Initialized, a
                        // ChangeOnly or ChangeOwnRecord column is read-only; afterwards it is
                        // editable only for a new record or for the author.
                        switch (element.RestrictedPriorAccessRight.AccessType)
                        {
                            case ElementAccessType.IsExternal: isReadOnly = false; break;
                            case ElementAccessType.ChangeOnly: isReadOnly = this.Initialized == false || this.IsNewRecord == false; break;
                            case ElementAccessType.ChangeOwnRecord: isReadOnly = this.Initialized == false || this.UserIsRecordAuthor == false; break;
                            case ElementAccessType.ViewOnly: isReadOnly = true; break;
                            case ElementAccessType.DeleteOnly: isReadOnly = true; break;
                            case ElementAccessType.None:
                            case ElementAccessType.Hidden: isVisible = false; break;
                            default: throw new Exception("Neznámy typ prístupového práva - " + element.Signature);
                        }

                        // A column's visibility and its show/hide option follow the same flag.
                        specialElement.OptionsColumn.AllowShowHide = isVisible;
                        specialElement.Visible = isVisible;

                        if (isReadOnly != null)
                            ComponentServices.SetReadOnly(specialElement, (bool)isReadOnly);
                    }

                    else
                        throw new Exception("Nenájdený GUI element, na ktorý majú byť práva aplikované - " + element.Signature);
                });



                // The delete button returns to its recorded initial state after the rights pass.
                if (element.GuiElement is AdvancedGridWithLabel)
                    ((AdvancedGridWithLabel)element.GuiElement).ToolStripButtonDeleteEnabled = ((AdvancedGridWithLabel)element.GuiElement).ToolStripButtonDeleteEnabledInitialValue;
                else if (element.GuiElementSpecial is AdvancedGridWithLabel)
                    ((AdvancedGridWithLabel)element.GuiElementSpecial).ToolStripButtonDeleteEnabled = ((AdvancedGridWithLabel)element.GuiElementSpecial).ToolStripButtonDeleteEnabledInitialValue;

                //Aplikovanie prístupových práv pre elementy editovateľné pri uzavretom zázname
                if (this.IsRecordClosed)
                {
                    // On a closed record, an element that stays editable when closed and is a grid
                    // gets its delete button enabled only if the grid allows deleting on closed
                    // records and the button is both enabled and visible.
                    Object clonedElement = null;

                    if (element.GuiElement != null && (!(element.GuiElement is IClosedRecord) || (element.GuiElement is IClosedRecord && ((IClosedRecord)element.GuiElement).EditableWhenRecordClosed)))
                        clonedElement = element.GuiElement;

                    else if (element.GuiElementSpecial != null && (!(element.GuiElementSpecial is IClosedRecord) || (element.GuiElementSpecial is IClosedRecord && ((IClosedRecord)element.GuiElementSpecial).EditableWhenRecordClosed)))
                        clonedElement = element.GuiElementSpecial;

                    if (clonedElement != null && clonedElement is AdvancedGridWithLabel)
                    {
                        var grid = clonedElement as AdvancedGridWithLabel;
                        ((AdvancedGridWithLabel)clonedElement).ToolStripButtonDeleteEnabled = grid.EditableWhenRecordClosedDeleteEnabled && grid.ToolStripButtonDeleteEnabled && grid.ToolStripButtonDeleteVisible;
                    }
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri aplikovaní prístupových práv\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Aplikuje prístupové práva pre daný GUI element
        /// </summary>
        /// <param name="guiElement">GUI prvok, pre ktorý majú byť aplikované prístupové práva</param>
        /// <param name="maxAccessType">Max prístupové právo pre daný element</param>
        public virtual void ApplyAccessRights(object guiElement, ElementAccessType maxAccessType)
        {
            try
            {
                //Získanie metaelementu, pre ktorý majú byť prístupové práva aplikované
                MetaElement element;

                // Accepts a control or a grid column whose Tag is a MetaElement; anything else
                // throws. The element is refreshed, columns included, and focus is corrected
                // afterwards.
                if (guiElement != null && guiElement is Control && ((Control)guiElement).Tag != null && ((Control)guiElement).Tag is MetaElement)
                    element = (MetaElement)((Control)guiElement).Tag;

                else if (guiElement != null && guiElement is AdvancedGridColumn && ((AdvancedGridColumn)guiElement).Tag != null && ((AdvancedGridColumn)guiElement).Tag is MetaElement)
                    element = (MetaElement)((AdvancedGridColumn)guiElement).Tag;

                else
                    throw new Exception("Neznámy typ objektu, ktorému majú byť aplikované prístupové práva, alebo objekt nemá definované dáta MetaElementu");


                RefreshAccessRights(element, maxAccessType);

                //Úprava zamerania na aktívne okno
                this.MakeFocusCorrection();
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri aplikovaní prístupových práv pre daný objekt\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Obnoví nastavenia prístupových práv metaelementov (v zmysle vlastností - Enabled, Visible a pod.)
        /// </summary>
        public virtual void RefreshAccessRights(ElementAccessType maxAccessType = ElementAccessType.IsExternal)
        {
            // Order matters: max rights are collected first, defaults second, and only then does
            // the full pass apply rights to every element. Each flag is set only while its own
            // event runs.
            try
            {
                //Udalosti umožňujú nastavenie maximálnych a predvolených prístupových práv elementov
                if (this.SettingUpMaxAccessRights != null)
                {
                    _isSettingUpMaxAccessRights = true;
                    this.SettingUpMaxAccessRights();
                    _isSettingUpMaxAccessRights = false;
                }

                if (this.SettingUpDefaultAccessRights != null)
                {
                    _isSettingUpDefaultAccessRights = true;
                    this.SettingUpDefaultAccessRights();
                    _isSettingUpDefaultAccessRights = false;
                }


                RefreshAccessRightsInternal(maxAccessType);

                //Úprava zamerania na aktívne okno
                this.MakeFocusCorrection();
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri obnove nastavenia prístupových práv\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Obnoví nastavenia prístupových práv metaelementov (v zmysle vlastností - Enabled, Visible a pod.)
        /// </summary>
        public virtual void RefreshAccessRightsInternal(ElementAccessType maxAccessType = ElementAccessType.IsExternal)
        {
            try
            {
                // Runs on the GUI thread. The window element goes first and returns at once, being
                // a window; then each child is refreshed, which descends into grid columns.
                MDI.MainGuiThreadSafeExecution(delegate
                {
                    //Aplikovanie prístupových práv pre okno
                    this.ApplyAccessRights(this.Window, maxAccessType);

                    //Aplikovanie prístupových práv pre vnútorné elementy okna
                    foreach (MetaElement childElement in this.Window.ChildElements)
                        RefreshAccessRights(childElement, maxAccessType);
                });
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri obnove nastavenia prístupových práv (internal)\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Obnoví nastavenia prístupových práv daného metaelementu v rámci daného metaokna (v zmysle vlastností - Enabled, Visible a pod.)
        /// </summary>
        /// <param name="element">Element, pre ktorý má byť metóda aplikovaná</param>
        /// <param name="maxAccessType">Max prístupové právo pre daný element</param>
        protected virtual void RefreshAccessRights(MetaElement element, ElementAccessType maxAccessType = ElementAccessType.IsExternal)
        {
            try
            {
                // For the window itself this delegates back to RefreshAccessRightsInternal, and
                // any other element is applied directly. For column collections, the columns that
                // qualify as grid columns are then applied one by one between BeginUpdate and
                // EndUpdate, with the same cap.
                if (element == this.Window)
                    RefreshAccessRightsInternal(maxAccessType);

                else
                    ApplyAccessRights(element, maxAccessType);


                if (element.GuiElement is IColumnCollection)
                {
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        ((IColumnCollection)element.GuiElement).BeginUpdate();

                        try
                        {
                            foreach (MetaElement childElement in element.ChildElements)
                            {
                                if (!childElement.HasRefElement || childElement.RefElement.HasData || childElement.RefElement.IsReferencingData)
                                    this.ApplyAccessRights(childElement, maxAccessType);
                            }
                        }

                        finally
                        {
                            ((IColumnCollection)element.GuiElement).EndUpdate();
                        }
                    });
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri obnove nastavenia prístupových práv daného elementu ID = " + (element == null ? "N/A" : element.ElementId.ToString()) + "\n\n" + exc.Message);
            }
        }


        protected virtual void InitFormDependency(MetaElement element)
        {
            try
            {
                // Skipped in the designer. Otherwise the control is registered as depending on the
                // referenced window's class and signature, and on each PL window's.
                if (this.FormState == MetaComponentState.Creator)
                    return;

                //Registrácia závislosti referencovaného okna od danej komponenty
                if (element.HasRefElement)
                    MDI.RegisterFormDependency(element.RefElement.Type.ClassName, element.RefElement.Signature, element.GuiElement);


                //Registrácia závislosti PL okien od danej komponenty
                foreach (MetaElement plElement in element.RefElementsPL)
                    MDI.RegisterFormDependency(plElement.Type.ClassName, plElement.Signature, element.GuiElement);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri inicializácii závislosti referencovaného okna od GUI elementu\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Znovu načíta a zobrazí dáta aktuálneho záznamu
        /// </summary>
        public virtual void ShowData()
        {
            // Reads the current RecordId and ParentData, which creates a default when none was
            // given, and runs the full load again.
            this.ShowData(this.RecordId, this.ParentData);
        }


        /// <summary>
        /// Načíta dáta záznamu z databázy a zobrazí ich vo formulári
        /// </summary>
        /// <param name="recordId">ID záznamu, ktorý sa má zobraziť</param>
        /// <param name="info">Objekt s nadriadenými dátami</param>
        public override void ShowData(int recordId, object info)
        {
            try
            {
                // Parent data is replaced first, because GetData and the element loads read
                // ParentForeignKeys. _dataSaved is reset so that defaults count as pending again
                // for the new row.
                this.ParentData = (ParentData)info;
                _dataSaved = false;


                //Ak všetko dopadlo dobre, pokračujeme v aktualizácii komponentov
                if (this.GetData(recordId))
                {
                    // After a successful load, the loaded-element set is cleared, rights are
                    // reapplied with no cap, and the main panel is filled. Pages of panel controls
                    // are reset to not shown. Visible pages load through Panel_VisibleChanged;
                    // hidden pages load only their editable stored fields, so those controls hold
                    // row values before any save compares them.
                    _loadedElements.Clear();

                    this.RefreshAccessRights(ElementAccessType.IsExternal);

                    this.ShowData(this.Panel);


                    //Zobrazenie dát na všetkých paneloch, ktoré nie sú na hlavnom paneli
                    foreach (IPanelControl panelControl in this.AllControlsOfType<IPanelControl>())
                    {
                        if (panelControl.MultiplePanelElements != null)
                        {
                            // Each page must have exactly one element list.
                            if (panelControl.Panels.Length != panelControl.MultiplePanelElements.Count)
                                throw new Exception("Nesprávny počet panelov (Panels <--> MultiplePanelElements)");

                            for (int panelIdx = 0; panelIdx < panelControl.Panels.Length; panelIdx++)
                            {
                                //Nastavenie príznaku, aby sa znovu načítali dáta panela
                                panelControl.MultiplePanelElements[panelIdx].DataShown = false;

                                if (panelControl.Panels[panelIdx].Visible == true)
                                {
                                    // Null event args are passed, and the sender overload still
                                    // checks that the page is actually visible.
                                    Panel_VisibleChanged(panelControl.Panels[panelIdx], null);
                                }


                                else
                                {
                                    foreach (Control controlOfPanel in panelControl.Panels[panelIdx].Controls)
                                    {
                                        if (controlOfPanel.Tag != null && controlOfPanel.Tag is MetaElement)
                                        {
                                            MetaElement element = (MetaElement)controlOfPanel.Tag;

                                            // On hidden pages, only elements with a stored column
                                            // and a right other than ViewOnly and None are loaded.
                                            // Lists without a stored column wait until their page
                                            // is shown.
                                            if ((element.RestrictedPriorAccessRight.AccessType != ElementAccessType.ViewOnly && element.RestrictedPriorAccessRight.AccessType != ElementAccessType.None) && element.HasData && element.HasTabColumn)
                                                this.ShowElementDataInternal(controlOfPanel, false);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Focus order is reset and the grid-change flag cleared, so FormDataChanged
                    // starts clean for the new record.
                    this.ResetTabFocus();
                    this.GridDataChanged = false;
                }

                else
                {
                    // GetData reported no usable record. The user is told unless the application
                    // is shutting down, and the window then closes on the GUI thread with
                    // _dontAskOnClose set.
                    if (!nsCommon.ThisApplication.IsShuttingDown)
                    {
                        MDI.ShowMessageBox("Okno bude zatvorené, keďže obsahuje neplatné dáta.", "Zatvorenie okna", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    _dontAskOnClose = true;
                    MDI.MainGuiThreadSafeExecution(new MethodInvoker(() => this.Close()));
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri načítavaní dát z databázy a ich zobrazení vo formulári.\nID záznamu = " + recordId + "\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda priradí každému elementu v danom paneli hodnotu z načítaných dát
        /// </summary>
        /// <param name="panel">Panel v danom okne</param>
        public virtual void ShowData(Control panel)
        {
            // The main panel loads without logging. Any other page is logged as an AppLog ShowData
            // operation named after its page index, with EndOperation in finally.
            if (panel == this.Panel)
                this.ShowDataInternal(panel);


            else
            {
                // The log entry's owner is the nearest IPanelControl around the page, identified
                // by its MetaElement.
                var operationElementId = ((MetaElement)((Control)panel.ItselfOrParent<IPanelControl>()).Tag).ElementId;
                int appLogId = AppData.AppLog.StartOperation(this.WindowElementId, this.Text, operationElementId, "Panel " + this.GetPanelInfo(panel).PanelIndex, AppLogOperationType.ShowData, AppLogOperationInfo.None);


                try
                {
                    this.ShowDataInternal(panel);
                }

                finally
                {
                    AppData.AppLog.EndOperation(appLogId);
                }
            }
        }


        /// <summary>
        /// Metóda priradí každému elementu v danom paneli hodnotu z načítaných dát
        /// </summary>
        /// <param name="panel">Panel v danom okne</param>
        protected virtual void ShowDataInternal(Control panel)
        {
            try
            {
                // Only the panel's direct child controls are visited.
                foreach (Control guiElement in panel.Controls)
                    ShowElementDataInternal(guiElement);
            }

            catch (Exception exc)
            {
                throw new Exception("Chyba pri načítavaní dát z databázy a ich zobrazení v paneli.\nID záznamu = " + this.RecordId + "\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Zobrazí dáta pre daný GUI element
        /// </summary>
        /// <param name="guiElement">GUI element</param>
        /// <param name="loadHiddenGridData">Príznak, či sa majú načítať dáta aj skrytého elementu</param>
        protected virtual void ShowElementDataInternal(Control guiElement, bool loadHiddenGridData = false)
        {
            try
            {
                if (guiElement.Tag != null)
                {
                    MetaElement element = (MetaElement)guiElement.Tag;

                    //Každý element sa spracuje iba raz
                    if (_loadedElements.Contains(element.ElementId))
                        return;

                    // The element is marked as loaded before any of its work, so a failure part
                    // way through still keeps it from being retried until the next ShowData.
                    _loadedElements.Add(element.ElementId);


                    // Skip rules, following operator precedence: ViewOnly and None are never
                    // loaded. Hidden is skipped only when loadHiddenGridData is false and the
                    // element has no stored column. A Hidden field with a table column therefore
                    // still loads, which keeps its value for saving.
                    if (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ViewOnly || element.RestrictedPriorAccessRight.AccessType == ElementAccessType.None ||
                        element.RestrictedPriorAccessRight.AccessType == ElementAccessType.Hidden && !loadHiddenGridData && (!element.HasData || !element.HasTabColumn))
                        return;


                    // Referencing elements first get their list data. Paged controls receive only
                    // the SQL and the parent record ID; other controls get the whole result
                    // wrapped in a new BindingSource.
                    if (element.IsReferencingData)
                    {
                        if (guiElement is IPagedDataSource && ((IPagedDataSource)guiElement).PagingEnabled)
                        {
                            if (!(guiElement is IMetaComponentRef))
                                throw new Exception("Stránkovanie dát je implementované iba pre komponenty IMetaComponentRef");

                            MDI.MainGuiThreadSafeExecution(delegate
                            {
                                ((IPagedDataSource)guiElement).PagingDataSourceSql = DataProcessing.ReferencedDataSelect(element, this.ParentForeignKeys, this.FilterContext, _lastCall);
                                ((IPagedDataSource)guiElement).PagingParentRecordId = this.RecordId;
                            });
                        }

                        else
                        {
                            BindingSource bindingSource = new BindingSource();
                            // The query runs before, and outside, the GUI-thread delegate, and
                            // only the binding is marshalled. Controls without IMetaComponentRef
                            // get DataSource set by reflection.
                            bindingSource.DataSource = DataProcessing.GetReferencedData(element, this.RecordId, this.ParentForeignKeys, this.FilterContext, this.Window.HasData, _lastCall, new AppLogInfo(this.WindowElementId, this.Text));

                            MDI.MainGuiThreadSafeExecution(delegate
                            {
                                if (guiElement is IMetaComponentRef)
                                    ((IMetaComponentRef)guiElement).DataSource = bindingSource;

                                else
                                    DynamicObject.SetPropertyValue(guiElement, "DataSource", bindingSource);
                            });
                        }
                    }


                    // Pure lists stop here. Without a table, only elements with an alias continue.
                    if (!element.HasData || (!this.HasData && !element.GuiElementHasAlias))
                        return;

                    //Priradenie hodnoty do GUI elementu
                    object value;

                    if (element.HasTabColumn)
                    {
                        if (element.IsReferencingData)
                        {
                            // A stored reference is read from the link table through
                            // GetUniqueRefTabRecordId.
                            value = DataProcessing.GetUniqueRefTabRecordId(element, this.RecordId, this.ParentForeignKeys, new AppLogInfo(this.WindowElementId, this.Text));


                            //Uloženie referencovanej PK hodnoty
                            this.RefData[element.Signature] = value;
                            // OriginalRefData receives the database value before any offered
                            // filter value or default is applied, so those later count as changes
                            // or pending saves.
                            this.OriginalRefData[element.Signature] = value;


                            //Pri novom zázname sa ponúkne hodnota z filtra nadriadeného okna
                            if ((this.IsNewRecord == true) && ParentData.FilterRow != null && ParentData.FilterRow.Table.Columns.Contains(element.Signature) && ParentData.FilterRow[element.Signature] != null && ParentData.FilterRow[element.Signature] != DBNull.Value && (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.IsExternal || (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ChangeOnly && IsNewRecord || element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ChangeOwnRecord && UserIsRecordAuthor)))
                            {
                                // New records only: if the opener's filter row holds a value for
                                // this element's signature and the element is editable for this
                                // user, that value is treated as display text. It is replaced by
                                // the ID of the first list row whose text contains it; with no
                                // match the stored reference stays.
                                object tmpRefTabRecordId = GetRecordIdOfFirstDisplayValueInReferencingElement(element, ParentData.FilterRow[element.Signature].ToString());

                                if (tmpRefTabRecordId != DBNull.Value)
                                {
                                    value = tmpRefTabRecordId;
                                }
                            }
                        }


                        else
                        {
                            //Pri novom zázname sa ponúkne hodnota z filtra nadriadeného okna
                            if ((this.IsNewRecord == true) && ParentData.FilterRow != null && ParentData.FilterRow.Table.Columns.Contains(element.Signature) && ParentData.FilterRow[element.Signature] != null && ParentData.FilterRow[element.Signature] != DBNull.Value && (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.IsExternal || (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ChangeOnly && IsNewRecord || element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ChangeOwnRecord && UserIsRecordAuthor)))
                            {
                                // The same offer for plain fields, but the filter value is used as
                                // it is.
                                value = ParentData.FilterRow[element.Signature];
                            }

                            else
                            {
                                // Otherwise the row supplies the value, from the alias column when
                                // the element has one.
                                if (element.GuiElementHasAlias)
                                    value = Data[element.GuiElementAlias];

                                else
                                    value = Data[element.TabColumn];
                            }
                        }
                    }

                    else
                        return;


                    //Nahradenie premenných v predvolenej hodnote elementu
                    element.ReplaceDataDefaultVariables(this.RecordId, this.Window);

                    // An empty value takes the element's default after its variables were
                    // replaced. The default is written into RefData or Data, with strings
                    // converted to the column type, but not into the original copies. Example: an
                    // empty int column with default "5" stores 5 in Data while OriginalData stays
                    // DBNull, which later makes MustSaveData true.
                    if (value == DBNull.Value || value == null)
                    {
                        //Ak bol zadaný default v metaelemente, priradí sa
                        value = (element.HasDataDefault) ? element.DataDefault : null;


                        if (element.IsReferencingData)
                            RefData[element.Signature] = value == null ? DBNull.Value : value;

                        else
                        {
                            if (element.GuiElementHasAlias)
                                Data[element.GuiElementAlias] = value == null ? DBNull.Value : (value is string ? DynamicObject.ConvertToValueOfType((string)value, Data.Table.Columns[element.GuiElementAlias].DataType) : value);

                            else
                                Data[element.TabColumn] = value == null ? DBNull.Value : (value is string ? DynamicObject.ConvertToValueOfType((string)value, Data.Table.Columns[element.TabColumn].DataType) : value);
                        }
                    }


                    //Priradenie hodnoty prostredníctvom vlastnosti GUI elementu
                    if (element.HasDataProperty)
                    {
                        // The value reaches the control through its configured data property on
                        // the GUI thread. DataInitialized is then set on custom components.
                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            MetaAppOptimizer.SetPropertyValue(guiElement, element.DataProperty, value, true);
                        });
                    }


                    if (guiElement is ICustomComponent)
                        ((ICustomComponent)guiElement).DataInitialized = true;
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri načítavaní dát z databázy a ich zobrazení - GUI element " + (guiElement != null ? guiElement.Name : "[unknown]") + "\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// The public save is always a closing save: it validates, stamps a new record's valid-from
        /// and sends emails.
        /// </summary>
        public virtual bool SaveData()
        {
            return this.SaveData(true);
        }


        /// <summary>
        /// Metóda uloží dáta metaokna do databázy
        /// </summary>
        /// <param name="closeRecord">Príznak, či sa záznam ukladá definitívne (s validáciou a odoslaním emailov)</param>
        protected virtual bool SaveData(bool closeRecord)
        {
            //Kontrola, či je dané okno schopné uložiť dáta
            if (!this.HasData)
                throw new Exception("Nie je povolené ukladať dáta (ani virtuálne dáta) v okne, ktoré nie je určené na ukladanie dát.");


            bool? returnValue = null;
            // Captured before the save, because a closing save changes the valid-from column that
            // IsNewRecord reads.
            bool isNewRecord = this.IsNewRecord;
            var appLogSaveDataId = AppData.AppLog.StartOperation(this.WindowElementId, this.Text, this.WindowElementId, this.Text, AppLogOperationType.Saving, AppLogOperationInfo.None);

            // The whole save runs through MDI.ShowProgressBar. Its outcome comes back only through
            // returnValue, which the finally block never leaves null.
            MDI.ShowProgressBar(new MethodInvoker(delegate
            {
                try
                {
                    bool hasSavedData = false;
                    // Only a closing save of a new record stamps valid-from, and it counts as a
                    // save even without changed fields. SaveData(false), used before adding rows
                    // to a new record, stores the fields but leaves the record new.
                    bool savingNewRecord = this.IsNewRecord && closeRecord;
                    string sqlIUUpdateData = string.Empty;


                    //Validácia načítaných dát
                    if (closeRecord == true && this.ValidateData() == false)
                    {
                        // A validation failure has already shown its message, and nothing is
                        // written.
                        returnValue = false;
                        return;
                    }


                    //Získanie dát z GUI elementov
                    foreach (Control guiElement in this.AllControls)
                    {
                        // Same eligibility as the change test: ViewOnly and None are skipped, and
                        // Hidden is skipped unless it has a stored column.
                        if (guiElement.Tag != null)
                        {
                            object value = null;
                            MetaElement element = (MetaElement)guiElement.Tag;


                            if (element.RestrictedPriorAccessRight.AccessType != ElementAccessType.ViewOnly && element.RestrictedPriorAccessRight.AccessType != ElementAccessType.None && ((element.RestrictedPriorAccessRight.AccessType != ElementAccessType.Hidden) || (element.HasData && element.HasTabColumn)))
                            {
                                if (element.HasData)
                                {
                                    //Získanie hodnoty z vlastnosti GUI elementu
                                    if (element.HasDataProperty)
                                    {
                                        MDI.MainGuiThreadSafeExecution(delegate
                                        {
                                            value = MetaAppOptimizer.GetPropertyValue(guiElement, element.DataProperty, true);
                                        });
                                    }


                                    // A null read from the control is stored as DBNull.
                                    if (value == null)
                                        value = DBNull.Value;


                                    if (element.HasTabColumn)
                                    {
                                        // Only changed values or pending defaults are written.
                                        // References become SQL statements, executed after the
                                        // loop, and are recorded in RefData; in a closing save
                                        // each changed reference is also queued for an email with
                                        // its new ID, or -1. Plain fields go into Data. Alias
                                        // elements never pass the tests.
                                        if (ElementDataChanged(element, value) || ElementMustSaveData(element, value))
                                        {
                                            if (element.IsReferencingData)
                                            {
                                                sqlIUUpdateData += DataProcessing.SqlToSetUniqueRefTabRecordId(element, this.RecordId, value, this.ParentForeignKeys);
                                                this.RefData[element.Signature] = value;

                                                if (closeRecord && !_elementEmailsToSend.ContainsKey(element))
                                                    _elementEmailsToSend.Add(element, value == DBNull.Value ? -1 : Convert.ToInt32(value));
                                            }

                                            else
                                                this.Data[element.TabColumn] = value;


                                            hasSavedData = true;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    if (hasSavedData || savingNewRecord)
                    {
                        //Nastavenie dátumu zmeny (a autora zmeny)
                        this.Data[this.Window.DataChangedColumn] = DB.SystemDateTime;
                        // The change date from DB.SystemDateTime is stamped together with the
                        // current user. A closing save of a new record then copies that date into
                        // valid-from, which ends IsNewRecord for windows without parent data.
                        this.Data[this.Window.DataChangedByFkColumn] = Access.CurrentUserId;
                    }


                    //Uloženie dátumu platnosti záznamu
                    if (savingNewRecord)
                        this.Data[this.Window.DataValidFromColumn] = this.Data[this.Window.DataChangedColumn];


                    //Aktualizácia referencií
                    if (hasSavedData && !nsCommon.Common.IsNullOrEmpty(sqlIUUpdateData))
                    {
                        // The reference SQL runs before the main row update, and each step is
                        // logged as its own AppLog operation, ended in finally.
                        int appLogSaveRefDataId = AppData.AppLog.StartOperation(this.WindowElementId, this.Text, this.WindowElementId, this.Text, AppLogOperationType.Saving, AppLogOperationInfo.FormSaveReferenceData);

                        try
                        {
                            DB.ExecuteSql(sqlIUUpdateData);
                        }

                        finally
                        {
                            AppData.AppLog.EndOperation(appLogSaveRefDataId);
                        }
                    }


                    //Aktualizácia v databáze
                    if (hasSavedData || savingNewRecord)
                    {
                        int appLogSaveDataUpdateId = AppData.AppLog.StartOperation(this.WindowElementId, this.Text, this.WindowElementId, this.Text, AppLogOperationType.Saving, AppLogOperationInfo.FormSaveDataUpdate);

                        try
                        {
                            // The main row is written through the window's data select, with
                            // @recordid bound to RecordId. Success sets _dataSaved, which stops
                            // defaults from counting as pending.
                            DB.Update(DataProcessing.DataSelect(this.Window, this.AllControls, false), Data, new NpgsqlParameter(MetaStringExtensions.WithoutSqlParameterPrefix("@recordid"), this.RecordId));
                            _dataSaved = true;
                        }

                        finally
                        {
                            AppData.AppLog.EndOperation(appLogSaveDataUpdateId);
                        }
                    }


                    //Odoslanie emailov
                    if (closeRecord)
                    {
                        // Emails go out for the window first and then for each queued reference,
                        // after which the queue is emptied. They are sent only for closing saves.
                        MetaAppServices.SendEmail(this.Window, this.RecordId, savingNewRecord);

                        foreach (var kvp in _elementEmailsToSend)
                            MetaAppServices.SendEmail(kvp.Key, this.RecordId, kvp.Value, savingNewRecord);

                        _elementEmailsToSend.Clear();
                    }


                    returnValue = true;
                }


                catch (Exception exc)
                {
                    // Any error is mailed on a best-effort basis, ignoring a failing mail. It is
                    // then shown to the user, may end the application when
                    // ThisApplication.ExitAfterException is set, and makes the save return false.
                    string message = "Chyba pri ukladaní dát do databázy";

                    try
                    {
                        Exceptions.SendExceptionEmail(message + "\n\n" + exc.Message);
                    }

                    catch { }

                    MDI.ShowMessageBox(exc.Message, message, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    if (ThisApplication.ExitAfterException)
                        Exceptions.ExitApplication();

                    returnValue = false;
                    return;
                }


                finally
                {
                    if (returnValue == null)
                        returnValue = false;

                    AppData.AppLog.EndOperation(appLogSaveDataId);
                }
            }));



            // After a successful save of a record that was new, a closing save clears the opener's
            // new-record flag. OnNewRecordSaved runs for closing and non-closing saves alike.
            if (returnValue == null)
                throw new Exception("Návratová hodnota procesu ukladania dát spusteného v druhom vlákne nebola zadaná");


            else if ((bool)returnValue == true && isNewRecord == true)
            {
                if (closeRecord && this.HasParentData)
                    this.ParentData.IsNewRefRecordId = false;


                OnNewRecordSaved();
            }


            return (bool)returnValue;
        }


        /// <summary>
        /// Metóda validuje obsah komponentov, ktoré majú nastavenú povinnosť zadávania dát, 
        /// a oznámi používateľovi, ktoré povinné položky nie sú vyplnené
        /// </summary>
        protected virtual bool ValidateData()
        {
            try
            {
                object value;
                string invalidItems = string.Empty;


                // Walked in tab order so the list of missing fields follows the form's visual
                // order. Each field is evaluated on the GUI thread.
                foreach (Control guiElement in this.AllControls.OrderBy(control => control.TabIndex))
                {
                    if (guiElement.Tag != null)
                    {
                        value = null;
                        MetaElement element = (MetaElement)guiElement.Tag;


                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            if (guiElement is ICustomComponent && ((ICustomComponent)guiElement).DataRequired)
                            {
                                // The element is loaded first, hidden or not, so a control on a
                                // page never shown is not compared while still unloaded. Elements
                                // already loaded return at once.
                                this.ShowElementDataInternal(guiElement, true);

                                if (element.HasData && element.HasTabColumn && element.HasDataProperty)
                                {
                                    value = MetaAppOptimizer.GetPropertyValue(guiElement, element.DataProperty, true);

                                    // A component that knows its own state decides. Otherwise the
                                    // field counts as empty while its value still equals the value
                                    // captured in InitGuiElements. Example: captured null and
                                    // current null is missing; captured 0 and current 3 is filled.
                                    if (((ICustomComponent)guiElement).DataDefined.HasValue)
                                    {
                                        if (!((ICustomComponent)guiElement).DataDefined.Value)
                                            invalidItems += (String.IsNullOrEmpty(invalidItems) ? string.Empty : "\n") + "- " + ((ICustomComponent)guiElement).DataErrorMessage;
                                    }

                                    else if ((element.DataInitValue == null && value == null) || (element.DataInitValue != null && value != null && element.DataInitValue.Equals(value)))
                                        invalidItems += (String.IsNullOrEmpty(invalidItems) ? string.Empty : "\n") + "- " + ((ICustomComponent)guiElement).DataErrorMessage;
                                }


                                //Referencujúci element bez priamo uložených dát
                                else if (!element.HasData && element.IsReferencingData)
                                {
                                    // Elements that only link: none without a DALE link may be
                                    // required. Otherwise DataDefined decides, or else at least
                                    // one DALE record must exist for this record.
                                    if (element.DisplayData == DisplayDataMode.None)
                                        throw new Exception("Referencujúci element bez DALE-väzby nemôže mať nastavenú povinnosť zadania dát");


                                    else if (((ICustomComponent)guiElement).DataDefined.HasValue)
                                    {
                                        if (!((ICustomComponent)guiElement).DataDefined.Value)
                                            invalidItems += (String.IsNullOrEmpty(invalidItems) ? string.Empty : "\n") + "- " + ((ICustomComponent)guiElement).DataErrorMessage;
                                    }

                                    else
                                    {
                                        if (DataProcessing.DaleRecordCount(element, true, this.RecordId, this.ParentForeignKeys) == 0)
                                            invalidItems += (String.IsNullOrEmpty(invalidItems) ? string.Empty : "\n") + "- " + ((ICustomComponent)guiElement).DataErrorMessage;
                                    }
                                }
                            }
                        });
                    }
                }


                if (!string.IsNullOrEmpty(invalidItems))
                {
                    // Missing items are listed one per line, each prefixed with "- ", and the save
                    // stops.
                    MDI.ShowMessageBox("Nasledovné POVINNÉ POLOŽKY nie sú vyplnené:   \n\n" + invalidItems, "Chyba dát", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                return true;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri validácií dát\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda, ktorá získa aktuálne dáta záznamu z DB; ak záznam neexistuje, vytvorí ho
        /// </summary>
        /// <param name="recordId">ID načítavaného záznamu</param>
        protected virtual bool GetData(int recordId)
        {
            try
            {
                bool dataNotEmpty = true;
                bool hasAliasData = false;

                // During shutdown nothing loads and false is returned, which makes ShowData close
                // the window without a message.
                if (ThisApplication.IsShuttingDown)
                    return !dataNotEmpty;


                //Okno bez tabuľky načíta dáta iba v prípade, že obsahuje elementy s aliasom
                if (!HasData)
                {
                    // A window without a table still loads a row when any child has an alias. With
                    // none, both rows are cleared and the load counts as successful.
                    foreach (MetaElement childElement in this.Window.ChildElements)
                    {
                        if (childElement.GuiElementHasAlias)
                        {
                            hasAliasData = true;
                            break;
                        }
                    }

                    if (!hasAliasData)
                    {
                        Data = null;
                        OriginalData = null;
                        return dataNotEmpty;
                    }
                }


                int appLogSubOperationType = AppData.AppLog.StartOperation(this.WindowElementId, this.Text, this.WindowElementId, this.Text, AppLogOperationType.Loading, AppLogOperationInfo.None);

                try
                {
                    // Zero rows means the record does not exist yet. Alias-only windows cannot
                    // create one, so that case throws; otherwise a new row is built.
                    DataTable otmpDataTable = DataProcessing.GetData(recordId, this.Window, this.AllControls, hasAliasData);

                    if (otmpDataTable.Rows.Count == 0)
                    {
                        if (hasAliasData)
                            throw new Exception("Nie je možné ukladať virtuálne dáta");

                        //Vloženie nového riadku
                        otmpDataTable.Rows.Add(otmpDataTable.NewRow());

                        // The new row's primary key is the requested ID, so the record keeps the
                        // ID the opener passed in.
                        otmpDataTable.Rows[0][this.Window.TabPkColumn] = recordId;


                        DateTime recordValidFrom;

                        // Valid-from of a new row: the database time for ordinary windows. For
                        // parametric windows it depends on the PL parent grid's PLRecordCreation;
                        // without such a grid it is NewRecordValidFrom, the value IsNewRecord
                        // looks for.
                        if (!this.IsPLElement)
                            recordValidFrom = DB.SystemDateTime;

                        else
                        {
                            if (this.ParentForeignKeys.PLParentElement != null && this.ParentForeignKeys.PLParentElement.GuiElement is AdvancedGridWithLabel)
                            {
                                switch (((AdvancedGridWithLabel)this.ParentForeignKeys.PLParentElement.GuiElement).PLRecordCreation)
                                {
                                    case RecordCreation.UseValidFromAsDefault:
                                    case RecordCreation.UseTransparentDateAsValidFrom: recordValidFrom = CommonConstants.NewRecordValidFrom; break;
                                    case RecordCreation.UseSystemDateTime: recordValidFrom = DB.SystemDateTime; break;
                                    case RecordCreation.SaveParentRecordValuesAsDefault: throw new Exception("Ukladanie predvolených hodnôt parametrického záznamu pri jeho vytvorení zatiaľ nie je implementované");
                                    default: throw new Exception("Neznáme nastavenie vytvárania parametrického záznamu");
                                }
                            }

                            else
                            {
                                recordValidFrom = CommonConstants.NewRecordValidFrom;
                            }
                        }


                        //Obslúženie nových záznamov
                        DataProcessing.SetNewDataRecordDateAndUser(otmpDataTable.Rows[0], this.Window, recordValidFrom);
                        // The creation date, the creating user and the alias defaults are filled
                        // in by DataProcessing before the row is inserted or kept in memory.
                        DataProcessing.SetNewDataRecordAliasValues(otmpDataTable.Rows[0], this.Window);


                        // Three outcomes. ID -1 keeps the prepared row in memory only and reports
                        // no data. An ID for which RecordExists returns true shows a message,
                        // unless RecordDeleted is set, and reports no data. Any other ID is
                        // inserted.
                        if (recordId == -1)
                        {
                            dataNotEmpty = false;
                        }

                        else if (DataProcessing.RecordExists(recordId, this.Window.Table, this.Window.TabPkColumn))
                        {
                            if (!this.RecordDeleted)
                                MDI.ShowMessageBox("Zvolený záznam bol už vymazaný, pravdepodobne iným používateľom", "Neplatný záznam", MessageBoxButtons.OK, MessageBoxIcon.Error);

                            dataNotEmpty = false;
                        }


                        else
                        {
                            // For parametric windows the link record to the PL parent is written
                            // as well. A RAID parent gets a link record created from the parent
                            // foreign keys, while other parents get their existing link records
                            // updated with the new ID.
                            DB.Update(DataProcessing.DataSelect(this.Window, this.AllControls, false), otmpDataTable, new NpgsqlParameter(MetaStringExtensions.WithoutSqlParameterPrefix("@recordid"), recordId));


                            //Uloženie väzby nového parametrického záznamu
                            if (this.IsPLElement)
                                DB.Update(DataProcessing.DaleRecordsFromPFKSelect(this.Window, this.ParentForeignKeys), DataProcessing.SetDaleRecordsPLRecordIdUsingPFK(this.ParentForeignKeys.PLParentElement.DisplayData == DisplayDataMode.Raid ? DataProcessing.CreateDaleRecordFromPFK(this.Window, this.ParentForeignKeys) : DataProcessing.GetDaleRecordsFromPFK(this.Window, this.ParentForeignKeys), this.Window, recordId, this.ParentForeignKeys));
                        }
                    }


                    else if (otmpDataTable.Rows.Count > 1)
                    {
                        throw new Exception("Pri hľadaní jedinečného záznamu bolo nájdených príliš veľa záznamov");
                    }



                    //Uloženie dát do okna
                    this.Data = otmpDataTable.Rows[0];
                    // OriginalData is a new, detached row of the same table filled by
                    // CopyRowToRow, so later edits to Data leave it unchanged. Data is set even
                    // when false is returned.
                    this.OriginalData = otmpDataTable.NewRow();
                    DB.CopyRowToRow(this.Data, this.OriginalData);


                    return dataNotEmpty;
                }

                finally
                {
                    AppData.AppLog.EndOperation(appLogSubOperationType);
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri získavaní dát z data-tabuľky.\n\n" + exc.Message);
            }
        }


        public virtual void CloseFormWithSimulation(DialogResult result = DialogResult.Cancel)
        {
        }


        /// <summary>
        /// Vráti ID prvého záznamu referencujúceho elementu, ktorého zobrazovaná hodnota obsahuje zadaný text
        /// </summary>
        /// <param name="element">Referencujúci element</param>
        /// <param name="value">Hľadaná zobrazovaná hodnota</param>
        private object GetRecordIdOfFirstDisplayValueInReferencingElement(MetaElement element, string value)
        {
            try
            {
                string valueMemberColumn = string.Empty;
                string displayMemberColumn = string.Empty;
                DataTable valuesTable = null;


                // Works on the list already bound to the control, so the element's list data must
                // have been loaded first, which ShowElementDataInternal does before calling this.
                if (element.GuiElement is ComboBox || element.GuiElement is ComboBoxWithButtons || element.GuiElement is MetaComboBoxWithLabel)
                {
                    ComboBox comboBox;
                    if (element.GuiElement is ComboBox)
                        comboBox = (ComboBox)element.GuiElement;

                    else if (element.GuiElement is ComboBoxWithButtons)
                        comboBox = ((ComboBoxWithButtons)element.GuiElement).ComboBox;

                    else if (element.GuiElement is MetaComboBoxWithLabel)
                        comboBox = ((MetaComboBoxWithLabel)element.GuiElement).ComboBox.ComboBox;

                    else
                        throw new Exception("Neočakávaná chyba");

                    valueMemberColumn = comboBox.ValueMember;
                    displayMemberColumn = comboBox.DisplayMember;
                    valuesTable = (DataTable)((BindingSource)comboBox.DataSource).DataSource;

                }

                else if (element.GuiElement is AdvancedComboBox || element.GuiElement is AdvancedComboBoxWithButtons || element.GuiElement is MetaAdvancedComboBoxWithLabel)
                {
                    AdvancedComboBox comboBox;
                    if (element.GuiElement is AdvancedComboBox)
                        comboBox = (AdvancedComboBox)element.GuiElement;

                    else if (element.GuiElement is AdvancedComboBoxWithButtons)
                        comboBox = ((AdvancedComboBoxWithButtons)element.GuiElement).ComboBox;

                    else if (element.GuiElement is MetaAdvancedComboBoxWithLabel)
                        comboBox = ((MetaAdvancedComboBoxWithLabel)element.GuiElement).ComboBox.ComboBox;

                    else
                        throw new Exception("Neočakávaná chyba");

                    valueMemberColumn = comboBox.ValueMember;
                    displayMemberColumn = comboBox.DisplayMember;
                    valuesTable = comboBox.DataSourceTable;
                }

                else
                    throw new Exception("Neznámy element referencujúci dáta a zároveň ukladajúci dáta");


                // The first row whose display text contains the value, ignoring case, wins.
                // Example: searching "ab" over rows "xABy" (ID 4) and "ab" (ID 2) returns 4. No
                // match returns DBNull.
                foreach (DataRow dataSourceRow in valuesTable.Rows)
                {
                    if (dataSourceRow[displayMemberColumn].ToString().ToLower().Contains(value.ToLower()))
                        return Convert.ToInt32(dataSourceRow[valueMemberColumn]);
                }


                return DBNull.Value;
            }


            catch (Exception ec)
            {
                throw new Exception("Chyba pri získavaní ID hodnoty zobrazovanej v referencujúcom elemente\n\n" + ec.Message);
            }
        }


        /// <summary>
        /// Vráti metadáta rodičovského elementu parametrického okna
        /// </summary>
        private string GetPlParentMetaData(PlParentMetaData plParentMetaData)
        {
            try
            {
                List<string> foundMetaData = new List<string>();
                string fullMetaData = string.Empty;
                string metaData = string.Empty;


                if (!this.IsPLElement)
                    throw new Exception("Okno nie je parametrické okno");


                // Candidates are parent elements that only link, referencing without own data,
                // show linked rather than all data or use RAID, and name a DALE table.
                foreach (MetaElement parentElement in this.Window.ParentElements)
                {
                    if (parentElement.IsReferencingData && !parentElement.HasData)
                    {
                        if (!parentElement.DisplayAllData || parentElement.DisplayData == DisplayDataMode.Raid)
                        {
                            if (parentElement.HasRefTabDale)
                            {
                                switch (plParentMetaData)
                                {
                                    case PlParentMetaData.RefTabDale:
                                        metaData = parentElement.RefTabDale;
                                        break;
                                    case PlParentMetaData.DataValidFromColumn:
                                        metaData = parentElement.DataValidFromColumn;
                                        break;
                                    case PlParentMetaData.DataValidToColumn:
                                        metaData = parentElement.DataValidToColumn;
                                        break;
                                    default:
                                        throw new Exception("Neznámy typ rodičovských metadát");
                                }

                                foundMetaData.Add(metaData);
                            }
                        }
                    }
                }


                // All candidates must agree: two parents naming different tables or columns throw,
                // and so does finding none.
                foreach (string metaData2 in foundMetaData)
                {
                    if (String.IsNullOrEmpty(fullMetaData))
                        fullMetaData = metaData2;

                    //Kontrola, či sú metadáta jednoznačné
                    else if (fullMetaData != metaData2)
                        throw new Exception("Nájdených viacero rodičovských metadát");
                }


                if (String.IsNullOrEmpty(fullMetaData))
                    throw new Exception("Nenájdená žiadne rodičovské metadáta");


                return fullMetaData;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri zisťovaní metadát parametrického okna\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Removes a PL link using the cached parent table and validity columns. Those property
        /// reads throw for windows that are not parametric.
        /// </summary>
        protected void DeleteDaleRecordPlKey(int refPlRecordId, MetaGroupKey uniqueParamKey)
        {
            //Vymazanie záznamu z databázy
            DataProcessing.DeleteDaleRecordPlKey(refPlRecordId, uniqueParamKey, this.IsPLElement, this.PlRefTabDale, this.PlDataValidFromColumn, this.PlDataValidToColumn);
        }


        public override void OnShowFormCompleted()
        {
            // After the base completion, components flagged for it raise their selected-row event.
            // On a new record, the first visible, enabled and writable popup control with
            // AutoPopupOnNewRecord opens its popup; at most one popup opens.
            base.OnShowFormCompleted();

            bool isAutoPopupEnabled = false;

            foreach (Control guiElement in this.AllControls)
            {
                if (guiElement is IMetaComponentRef && ((IMetaComponentRef)guiElement).RaiseSelectedRowChangedOnShowFormCompleted)
                    ((IMetaComponentRef)guiElement).RaiseSelectedRowChanged();


                if (!isAutoPopupEnabled && guiElement is IPopupControl)
                {
                    var popupControl = guiElement as IPopupControl;

                    if (popupControl.AutoPopupOnNewRecord && IsNewRecord == true && guiElement.Visible && guiElement.Enabled && !popupControl.ReadOnly)
                    {
                        popupControl.ShowPopup();
                        isAutoPopupEnabled = true;
                    }
                }
            }
        }


        /// <summary>
        /// Obsluha tlačidla na pridanie nového záznamu pri combo boxe s tlačidlami
        /// </summary>
        /// <param name="guiElement">Combo box s tlačidlami</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual void ComboBoxWithButtons_ButtonNewClick(ControlWithButtons guiElement, AdvancedControlEventArgs e)
        {
            if (!guiElement.ButtonNewEnabled)
                return;

            this.ButtonAddNewClick(guiElement);
        }



        protected virtual void ComboBoxWithButtons_ButtonEditClick(ControlWithButtons guiElement, AdvancedControlEventArgs e)
        {
            if (!guiElement.ButtonEditEnabled)
                return;

            int selectedKeyValue;

            // The selected value is cast to int, so the combo box must hold an integer key.
            // ButtonEditClick treats -1 as no selection.
            if (guiElement is ComboBoxWithButtons)
                selectedKeyValue = (int)((ComboBoxWithButtons)guiElement).SelectedValue;

            else if (guiElement is AdvancedComboBoxWithButtons)
                selectedKeyValue = (int)((AdvancedComboBoxWithButtons)guiElement).SelectedValue;

            else
                throw new Exception("Neznámy potomok triedy ControlWithButtons");

            this.ButtonEditClick(guiElement, selectedKeyValue);
        }


        /// <summary>
        /// Vykonanie predvolenej akcie gridu pri dvojkliku na riadok
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        /// <param name="rowHandle">Údaj o vybranom riadku</param>
        /// <param name="dataRow">Údaj o vybranom riadku</param>
        /// <param name="keyValue">Vybraná hodnota kľúčového stĺpca</param>
        protected virtual void GridRowDoubleClick(AdvancedGridWithLabel guiElement, AdvancedControlEventArgs e, int rowHandle, DataRow dataRow, object keyValue)
        {
            try
            {
                // Double-click action per grid setting. Default behaves like
                // EditRecordAndPLRecord: it opens the record window and then its PL windows
                // without the "no parameters" message. The PL-first variant reverses that order.
                switch (guiElement.ActionOnDoubleClick)
                {
                    case DefaultAction.Default:
                    case DefaultAction.EditRecordAndPLRecord:
                        this.GridToolStripButtonEditClick(guiElement, e);
                        this.GridToolStripButtonEditPLClick(guiElement, e, false);
                        break;

                    case DefaultAction.EditRecord:
                        this.GridToolStripButtonEditClick(guiElement, e);
                        break;

                    case DefaultAction.EditPLRecord:
                        this.GridToolStripButtonEditPLClick(guiElement, e, false);
                        break;

                    case DefaultAction.EditPLRecordAndEditRecord:
                        this.GridToolStripButtonEditPLClick(guiElement, e, false);
                        this.GridToolStripButtonEditClick(guiElement, e);
                        break;

                    case DefaultAction.None:
                        break;

                    default: throw new Exception("Neznámy typ predvolenej akcie");
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri spracovávaví dvojkliku na grid v okne\n\n" + exc.Message);
            }
        }


        protected virtual void GridColumnHeaderClick(AdvancedGridWithLabel guiElement, EventArgs e, AdvancedGridColumn gridColumn)
        {
            this.HandleColumnHeaderClick(guiElement, e, gridColumn);
        }


        /// <summary>
        /// Spracovanie kliknutia na riadok gridu
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        /// <param name="rowHandle">Údaj o vybranom riadku</param>
        /// <param name="dataRow">Údaj o vybranom riadku</param>
        /// <param name="keyValue">Vybraná hodnota kľúčového stĺpca</param>
        protected virtual void GridRowClick(AdvancedGridWithLabel guiElement, EventArgs e, int rowHandle, DataRow dataRow, object keyValue)
        {
            try
            {
                // A row click is turned into a synthetic left-click message for the grid and fed
                // through the same handler as intercepted messages, so a Ctrl-click on a row opens
                // the analyzer for the grid's element.
                System.Windows.Forms.Message message = new System.Windows.Forms.Message();
                message.HWnd = guiElement.Handle;
                message.Msg = (int)WindowsMessages.LEFT_BUTTON_CLICK;
                message.LParam = new IntPtr(0);
                message.WParam = new IntPtr(0);

                GuiElement_MessageReceived(null, guiElement, ref message);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri spracovávaní kliknutia na riadok gridu\n\n" + exc.Message);
            }
        }


        protected virtual void GridEmptySpaceClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            // A click on empty space takes the same path with no row (-1 and null).
            GridRowClick(guiElement, e, -1, null, null);
        }


        protected virtual void GridKeyDown(object sender, KeyEventArgs e)
        {
            // Key presses reach the same handler as KEY_DOWN with the key code in WParam. In this
            // class that handler only checks the blocked set for this message.
            System.Windows.Forms.Message message = new System.Windows.Forms.Message();
            message.HWnd = ((Control)sender).Handle;
            message.Msg = (int)WindowsMessages.KEY_DOWN;
            message.LParam = new IntPtr(0);
            message.WParam = new IntPtr(e.KeyValue);

            GuiElement_MessageReceived(null, sender, ref message);
        }


        protected virtual void GridToolStripButtonReloadClick(MetaElement element)
        {
            this.GridToolStripButtonReloadClick(element, -1);
        }


        protected virtual void GridToolStripButtonReloadClick(MetaElement element, int newRecordId)
        {
            try
            {
                if (element.GuiElement is AdvancedGrid)
                    throw new Exception("AdvancedGrid bol nahradený triedou AdvancedGridWithLabel");

                if (element.GuiElement is AdvancedGridWithLabel)
                {
                    // -1 means there is no record to select after reloading.
                    if (newRecordId != -1)
                        ((AdvancedGridWithLabel)element.GuiElement).Reload(newRecordId);

                    else
                        ((AdvancedGridWithLabel)element.GuiElement).Reload();
                }

                else
                    throw new Exception("Element nie je grid");
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri obnovovaní dát pre element\n\n" + exc.Message);
            }
        }


        protected virtual bool GridToolStripButtonReloadClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            return this.GridToolStripButtonReloadClick(guiElement, e, -1);
        }


        protected virtual bool GridToolStripButtonReloadClick(AdvancedGridWithLabel guiElement, EventArgs e, int newRecordId)
        {
            // The grid is selected first, then its data is reloaded on the progress-bar path.
            this.SelectGuiElement(guiElement);

            this.ReloadGuiElement(guiElement, newRecordId);

            return true;
        }


        /// <summary>
        /// Obsluha tlačidla gridu na nastavenie filtra
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonFilterClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            try
            {
                this.SelectGuiElement(guiElement);

                return true;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri nastavovaní filtra\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Pridanie nového záznamu pri stlačení tlačidla gridu na pridanie nového riadku
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonAddNewClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            //Ak je tlačidlo zablokované alebo skryté
            if (guiElement.ToolStripButtonAddNewEnabled == false || guiElement.ToolStripButtonAddNewVisible == false)
                return true;

            // Add requests from grids and from combo boxes both end up in ButtonAddNewClick.
            return ButtonAddNewClick(guiElement);
        }


        /// <summary>
        /// Pridanie nového záznamu cez GUI element
        /// </summary>
        /// <param name="guiElement">GUI element, na ktorý je akcia naviazaná</param>
        protected virtual bool ButtonAddNewClick(Control guiElement)
        {
            // Steps: select the control and mark grid data as changed; save a new owner record's
            // pending edits without validation; create the referenced record; then either create
            // the link record, which runs the follow-up, or run the follow-up directly for
            // whole-table grids and selection windows.
            MDI.ShowProgressBar(new MethodInvoker(delegate()
            {
                try
                {
                    INewRecordInsertable iNewRecordInsertableGuiElement;
                    bool openNewRecordForm;

                    AdvancedGridWithLabel grid = null;
                    RecordCreation recordCreationMethod;
                    OpenPLRecordMode openPlRecordMode;

                    MetaElement element = (MetaElement)guiElement.Tag;


                    this.SelectGuiElement(guiElement);
                    this.GridDataChanged = true;


                    if (this.IsNewRecord == true)
                    {
                        if (this.DataChanged || this.MustSaveData)
                            this.SaveData(false);
                    }


                    if (this.IsFormAddExistingRecord == true && element.DisplayData == DisplayDataMode.Raid)
                        throw new Exception("Grid typu RAID nemá povolený výber existujúcich záznamov");



                    if (guiElement is AdvancedGrid)
                        throw new Exception("AdvancedGrid bol nahradený triedou AdvancedGridWithLabel");

                    if (guiElement is AdvancedGridWithLabel)
                        grid = (AdvancedGridWithLabel)guiElement;

                    if (guiElement is INewRecordInsertable)
                        iNewRecordInsertableGuiElement = (INewRecordInsertable)guiElement;

                    else
                        throw new Exception("Element neimplementuje rozhranie INewRecordInsertable");


                    // Grids supply the creation mode, open-after-add and PL opening. Other
                    // insertable controls always use the transparent valid-from, their own
                    // OpenNewRecord flag and no PL opening.
                    if (grid != null)
                    {
                        recordCreationMethod = grid.NewRecordCreation;
                        openNewRecordForm = grid.OpenNewRecord;
                        openPlRecordMode = grid.OpenPLRecords;
                    }

                    else
                    {
                        recordCreationMethod = RecordCreation.UseTransparentDateAsValidFrom;
                        openNewRecordForm = iNewRecordInsertableGuiElement.OpenNewRecord;
                        openPlRecordMode = OpenPLRecordMode.None;
                    }


                    int newRefRecordId = DataProcessing.AddNewRefDataRecord(element, recordCreationMethod);
                    // Follow-up: remembers the new key on the control and, when configured, opens
                    // the new record's window. Inside a selection window the window's own parent
                    // data is reused; elsewhere fresh foreign keys are generated and the child is
                    // marked as a new record.
                    Action doAfterAddNewDaleRecord = new Action(() =>
                    {
                        iNewRecordInsertableGuiElement.LastNewRecordKeyValue = newRefRecordId;

                        if (grid != null && grid.SelectionFormAddNewRecordMethod == SelectionFormAddNewRecordMethod.None)
                            throw new Exception("Zadaný spôsob pridávania nového záznamu vo výberovom okne nie je implementovaný");

                        //Otvorí formulár s novým záznamom
                        if (openNewRecordForm)
                            MDI.ShowForm(element.RefElement.Type.DllName, element.RefElement.Type.ClassName, element.RefElement.Signature, new object[] { element.RefElement }, newRefRecordId, this.IsFormAddExistingRecord ? this.ParentData : new ParentData(DataProcessing.GenerateParentForeignKeys(element, this.RecordId, newRefRecordId, this.ParentForeignKeys), element, _showPLColumnsInGrid, true));
                    });



                    if ((!element.DisplayAllData || element.DisplayData == DisplayDataMode.Raid) && !this.IsFormAddExistingRecord)
                        DataProcessing.AddNewDaleRecord(element, this.RecordId, newRefRecordId, this.ParentForeignKeys, openPlRecordMode, doAfterAddNewDaleRecord, this, this.GridToolStripButtonReloadClick, _showPLColumnsInGrid, true);

                    else
                        doAfterAddNewDaleRecord();
                }


                catch (Exception exc)
                {
                    throw new Exception("Chyba pri pridávaní nového záznamu\n\n" + exc.Message);
                }
            }));

            return true;
        }


        /// <summary>
        /// Pridanie existujúceho záznamu do gridu
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonAddExistingClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            try
            {
                MetaElement element = (MetaElement)guiElement.Tag;


                this.SelectGuiElement(guiElement);
                this.GridDataChanged = true;



                if (element.DisplayData == DisplayDataMode.Raid)
                    throw new Exception("Grid typu RAID nemá povolený výber existujúcich záznamov");

                if (element.DisplayAllData == true)
                    throw new Exception("Element zobrazujúci všetky dáta nemôže operovať s väzobnými dátami");


                // A new owner record's pending edits are stored, without validation, before the
                // selection window opens.
                if (this.IsNewRecord == true)
                {
                    if (this.DataChanged || this.MustSaveData)
                        this.SaveData(false);
                }


                // The selection window runs with this form as owner and reports back through the
                // callback; only OK adds links. With CopyKeysFromOtherTable the chosen IDs get
                // link records, each triggers an email, and a grid with a single simple group key
                // reloads selecting the last ID.
                MDI.ShowForm("MetaApp.dll", "nsMetaApp.FormAddExistingRecord", element.Signature, new object[] { element }, this.RecordId, new ParentData(this.ParentForeignKeys, element, _showPLColumnsInGrid, false), this, delegate(DialogResult dialogResult, object returnValue)
                {
                    MDI.ShowProgressBar(new MethodInvoker(delegate
                    {
                        try
                        {
                            if (dialogResult == DialogResult.OK)
                            {
                                // The selection window returns the chosen referenced IDs as an int
                                // array.
                                int[] addedRefRecordIds = (int[])returnValue;

                                switch (guiElement.SelectionFormAddNewRecordMethod)
                                {
                                    case SelectionFormAddNewRecordMethod.None: throw new Exception("Zadaný spôsob pridávania nového záznamu vo výberovom okne nie je implementovaný");
                                    case SelectionFormAddNewRecordMethod.CopyKeysFromOtherTable: DataProcessing.AddNewDaleRecord(element, this.RecordId, addedRefRecordIds, this.ParentForeignKeys, guiElement.OpenPLRecords, this, this.GridToolStripButtonReloadClick, _showPLColumnsInGrid); break;
                                    default: throw new Exception("Neznámy spôsob pridávania nového záznamu vo výberovom okne");
                                }


                                //Odoslanie emailov pre všetky pridané záznamy
                                foreach (int addedRefRecordId in addedRefRecordIds)
                                    MetaAppServices.SendEmail(element, this.RecordId, addedRefRecordId, this.IsNewRecord);


                                if (element.GroupKeys.Count == 1 && element.GroupKeys[0].Type == EGKType.Simple)
                                    guiElement.Reload(addedRefRecordIds[addedRefRecordIds.Length - 1]);
                            }
                        }


                        catch (Exception exc)
                        {
                            throw new Exception("Chyba pri pridávaní existujúceho záznamu\n\n" + exc.Message);
                        }
                    }));
                });


                return true;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri pridávaní existujúceho záznamu\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Kopírovanie záznamu v gride
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonAddCopyClick(AdvancedGridWithLabel guiElement, AdvancedControlEventArgs e)
        {
            // Copy steps: save a new owner's pending edits, copy the selected referenced record,
            // copy its stored references, create link records (copying PL data through
            // copyPLRecord), reload selecting the copy, and open it as a new record when the grid
            // opens new records.
            MDI.ShowProgressBar(new MethodInvoker(delegate()
            {
                try
                {
                    MetaElement element = (MetaElement)guiElement.Tag;
                    string sqlToSetRefTabRecordIds = string.Empty;


                    this.SelectGuiElement(guiElement);
                    this.GridDataChanged = true;


                    if (this.IsNewRecord == true)
                    {
                        if (this.DataChanged || this.MustSaveData)
                            this.SaveData(false);
                    }


                    if (this.IsFormAddExistingRecord == true && element.DisplayData == DisplayDataMode.Raid)
                        throw new Exception("Grid typu RAID nemá povolenú kópiu záznamov vo výberovom okne");
                    
                    

                    int newRefRecordId = DataProcessing.CopyRefDataRecord(element, guiElement.SelectedKeyValueInt);

                    // -1 from CopyRefDataRecord stops the copy without further changes.
                    if (newRefRecordId == -1)
                        return;


                    //Skopírovanie referencií kopírovaného záznamu
                    object refRefValue;

                    // For each referencing child with stored data, the original's reference is
                    // read and a statement setting the same reference on the copy is appended; all
                    // statements run as one batch.
                    foreach (MetaElement refRefElement in element.RefElement.ChildElements)
                    {
                        if (refRefElement.IsReferencingData && refRefElement.HasData)
                        {
                            refRefValue = DataProcessing.GetUniqueRefTabRecordId(refRefElement, guiElement.SelectedKeyValueInt, this.ParentForeignKeys, new AppLogInfo(this.WindowElementId, this.Text));

                            if (refRefValue != null && refRefValue != DBNull.Value)
                                sqlToSetRefTabRecordIds += DataProcessing.SqlToSetUniqueRefTabRecordId(refRefElement, newRefRecordId, refRefValue, this.ParentForeignKeys);
                        }
                    }


                    if (!nsCommon.Common.IsNullOrEmpty(sqlToSetRefTabRecordIds))
                        DB.ExecuteSql(sqlToSetRefTabRecordIds);


                    // Called back by AddNewDaleRecord for each PL element. Without
                    // copyDaleRefValues, the old PL row's data is copied into the new PL row. With
                    // it, the old PL record's stored references are read and rewritten for the new
                    // record, switching ParentForeignKeys between the old and the new link context
                    // and restoring the earlier object afterwards.
                    DataProcessing.CopyPLRecordMainHandler copyPLRecord = delegate(MetaElement plElement, int newPLRecordId, DataRow newPLRecord, bool copyDaleRefValues)
                    {
                        MDI.ShowProgressBar(new MethodInvoker(delegate
                        {
                            try
                            {
                                object value = null;
                                int oldPLRecordId = -1;
                                string sqlToSetPLRefTabRecordIds = string.Empty;


                                if (guiElement.SelectedRow != null && plElement.GroupKeys.HasUniqueParam)
                                {
                                    // The old PL record ID comes from the selected row's column
                                    // for the PL group's unique parameter, prefixed with the DALE
                                    // table name. DBNull means there is nothing to copy.
                                    value = guiElement.SelectedRow[SqlColumns.AddColumnNamePrefix(element.RefTabDale, plElement.GroupKeys.UniqueParam.DestKey)];

                                    if (!Convert.IsDBNull(value))
                                    {
                                        oldPLRecordId = Convert.ToInt32(value);


                                        if (!copyDaleRefValues)
                                            DataProcessing.CopyPLDataRecordIntoExistingRecord(plElement, oldPLRecordId, newPLRecord);


                                        else
                                        {
                                            ParentForeignKeys parentForeignKeysBak = this.ParentForeignKeys;


                                            //Skopírovanie referencií PL záznamu
                                            foreach (MetaElement childElement in plElement.ChildElements)
                                            {
                                                if (childElement.IsReferencingData && childElement.HasData)
                                                {
                                                    // ParentForeignKeys is set to the original record's
                                                    // context for the read and to the copy's context for
                                                    // building the statement.
                                                    this.ParentForeignKeys = DataProcessing.GenerateParentForeignKeys(element, this.RecordId, guiElement.SelectedKeyValueInt, oldPLRecordId, this.ParentForeignKeys, element.GroupKeys.Intersect(plElement.GroupKeys).Unique, ParentForeignKeysGroupKeyType.Exclusive);
                                                    value = DataProcessing.GetUniqueRefTabRecordId(childElement, oldPLRecordId, this.ParentForeignKeys, new AppLogInfo(this.WindowElementId, this.Text));
                                                    this.ParentForeignKeys = DataProcessing.GenerateParentForeignKeys(element, this.RecordId, newRefRecordId, newPLRecordId, this.ParentForeignKeys, element.GroupKeys.Intersect(plElement.GroupKeys).Unique, ParentForeignKeysGroupKeyType.Exclusive);

                                                    if (value != null && value != DBNull.Value)
                                                        sqlToSetPLRefTabRecordIds += DataProcessing.SqlToSetUniqueRefTabRecordId(childElement, newPLRecordId, value, this.ParentForeignKeys);
                                                }
                                            }


                                            if (!nsCommon.Common.IsNullOrEmpty(sqlToSetPLRefTabRecordIds))
                                                DB.ExecuteSql(sqlToSetPLRefTabRecordIds);


                                            this.ParentForeignKeys = parentForeignKeysBak;
                                        }
                                    }
                                }
                            }


                            catch (Exception exc)
                            {
                                throw new Exception("Chyba pri kopírovaní PL záznamov\n\n" + exc.Message);
                            }
                        }));
                    };



                    // Link records are created only for linked views and outside selection
                    // windows. The group keys are the single key, or the keys checked in the
                    // selected row.
                    if (!element.DisplayAllData || element.DisplayData == DisplayDataMode.Raid)
                    {
                        if (!this.IsFormAddExistingRecord)
                            DataProcessing.AddNewDaleRecord(element, this.RecordId, newRefRecordId, this.ParentForeignKeys, guiElement.OpenPLRecords,
                                                            element.GroupKeys.Count == 1 ? element.GroupKeys : MetaAppServices.GetCheckedGroupKeys(element, guiElement.SelectedRow),
                                                            delegate(MetaElement plElement, int newPLRecordId, DataRow newPLRecord) { copyPLRecord(plElement, newPLRecordId, newPLRecord, false); },
                                                            delegate(MetaElement plElement, int newPLRecordId, DataRow newPLRecord) { copyPLRecord(plElement, newPLRecordId, newPLRecord, true); }, _showPLColumnsInGrid, true);
                    }


                    // Reload selects the new copy, and opening it passes editNewRecordCopy as
                    // true.
                    guiElement.Reload(newRefRecordId);
                    if (guiElement.OpenNewRecord)
                        GridToolStripButtonEditClick(guiElement, e, true);
                }


                catch (Exception exc)
                {
                    throw new Exception("Chyba pri kopírovaní záznamu v gride\n\n" + exc.Message);
                }
            }));

            return true;
        }


        /// <summary>
        /// Otvorenie záznamu gridu pri stlačení tlačidla gridu na editovanie
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonEditClick(AdvancedGridWithLabel guiElement, AdvancedControlEventArgs e)
        {
            return this.GridToolStripButtonEditClick(guiElement, e, false);
        }


        /// <summary>
        /// Otvorenie záznamu gridu pri stlačení tlačidla gridu na editovanie
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        /// <param name="editNewRecordCopy">Definuje, či otvorený záznam má byť nastavený ako nový záznam</param>
        protected virtual bool GridToolStripButtonEditClick(AdvancedGridWithLabel guiElement, AdvancedControlEventArgs e, bool editNewRecordCopy)
        {
            //Ak je grid v režime, kedy nie sú dáta viditeľné, nedajú sa ani editovať
            if (!guiElement.ToolStripDataVisible || !guiElement.ToolStripButtonEditEnabled || !guiElement.ToolStripButtonEditVisible)
                return true;

            // Hidden data or a disabled or hidden Edit button return true earlier without opening
            // anything. Otherwise the selected key goes to ButtonEditClick.
            return this.ButtonEditClick(guiElement, guiElement.SelectedKeyValueInt, editNewRecordCopy);
        }


        /// <summary>
        /// Otvorenie referencovaného okna pre zvolený záznam daného GUI elementu
        /// </summary>
        /// <param name="guiElement">GUI element</param>
        /// <param name="selectedKeyValue">ID zvoleného záznamu</param>
        /// <param name="editNewRecordCopy">Definuje, či otvorený záznam má byť nastavený ako nový záznam</param>
        protected virtual bool ButtonEditClick(System.Windows.Forms.Control guiElement, int selectedKeyValue, bool editNewRecordCopy = false)
        {
            try
            {
                MetaElement element = (MetaElement)guiElement.Tag;


                this.SelectGuiElement(guiElement);



                //Nie je zvolený žiadny záznam
                if (selectedKeyValue == -1)
                    return true;


                // Opens the referenced element's window for the chosen ID, with parent foreign
                // keys generated from this record and the selection; -1 has already returned.
                // editNewRecordCopy marks the opened record as new.
                MDI.ShowForm(element.RefElement.Type.DllName, element.RefElement.Type.ClassName, element.RefElement.Signature, new object[] { element.RefElement }, selectedKeyValue, new ParentData(
                    DataProcessing.GenerateParentForeignKeys(element, this.RecordId, selectedKeyValue, this.ParentForeignKeys), element, _showPLColumnsInGrid, editNewRecordCopy));

                return true;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri otváraní referencovaného okna\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Otvorenie parametrických záznamov gridu pri stlačení tlačidla gridu na editovanie PL
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonEditPLClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            // The toolbar button passes showMessage true, while a double-click passes false.
            return this.GridToolStripButtonEditPLClick(guiElement, e, true);
        }


        /// <summary>
        /// Otvorenie parametrických záznamov gridu pri stlačení tlačidla gridu na editovanie PL
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        /// <param name="showMessage">Príznak, či sa ukáže informačná správa o chýbajúcich parametroch väzby</param>
        protected virtual bool GridToolStripButtonEditPLClick(AdvancedGridWithLabel guiElement, EventArgs e, bool showMessage)
        {
            //Ak je tlačidlo blokované alebo skryté, nie je možné editovať
            if (!guiElement.ToolStripButtonEditPLEnabled || !guiElement.ToolStripButtonEditPLVisible)
                return true;



            MDI.ShowProgressBar(new MethodInvoker(delegate()
            {
                try
                {
                    MetaElement element = (MetaElement)guiElement.Tag;
                    object plRecordIdObj = null;
                    int plRecordId = -1;


                    int selectedKeyValue = guiElement.SelectedKeyValueInt;
                    DataRow selectedRow = guiElement.SelectedRow;


                    this.SelectGuiElement(guiElement);


                    if (selectedKeyValue == -1 || selectedRow == null)
                        return;


                    //Uloženie zmien v prípade, že sa jedná o RAID dokument a záznam je nový
                    if (element.DisplayData == DisplayDataMode.Raid && this.IsNewRecord == true)
                    {
                        // In RAID mode a new owner's pending edits are saved first, without
                        // validation, and the grid is marked as changed.
                        if (this.DataChanged || this.MustSaveData)
                        {
                            this.GridDataChanged = true;
                            this.SaveData(false);
                        }
                    }



                    if (!element.DisplayAllData || element.DisplayData == DisplayDataMode.Raid)
                    {
                        // One PL window opens per checked group key that has a PL element. Its
                        // record ID comes from the selected row; an empty ID takes the next
                        // sequence value, so the PL window opens on a fresh ID that GetData will
                        // insert. Groups without a unique parameter use -1.
                        foreach (MetaGroupKey groupKey in MetaAppServices.GetCheckedGroupKeys(element, selectedRow))
                        {
                            if (element.RefElementsPL.Exists(groupKey))
                            {
                                if (element.RefElementsPL[groupKey].GroupKeys.HasUniqueParam)
                                {
                                    plRecordIdObj = selectedRow[SqlColumns.AddColumnNamePrefix(element.RefTabDale, element.RefElementsPL[groupKey].GroupKeys.UniqueParam.DestKey)];

                                    if (Convert.IsDBNull(plRecordIdObj))
                                        plRecordId = DB.GetSeqNextValue(element.RefElementsPL[groupKey].TabPkColumn, element.RefElementsPL[groupKey].Table);

                                    else
                                        plRecordId = Convert.ToInt32(plRecordIdObj);
                                }

                                else
                                    plRecordId = -1;


                                MDI.ShowForm(element.RefElementsPL[groupKey].Type.DllName, element.RefElementsPL[groupKey].Type.ClassName, element.RefElementsPL[groupKey].Signature, new object[] { element.RefElementsPL[groupKey] }, 
                                                plRecordId, new ParentData(DataProcessing.GenerateParentForeignKeys(element, this.RecordId, selectedKeyValue, plRecordId, this.ParentForeignKeys, groupKey, ParentForeignKeysGroupKeyType.Exclusive), element, _showPLColumnsInGrid, false));
                                // Opening any PL window suppresses the "no parameters" message.
                                showMessage = false;
                            }
                        }
                    }


                    if (showMessage)
                        MDI.ShowMessageBox("Väzba neobsahuje žiadne parametre", "Editovať väzbu", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }


                catch (Exception exc)
                {
                    throw new Exception("Chyba pri otváraní PL okna\n\n" + exc.Message);
                }
            }));

            return true;
        }


        /// <summary>
        /// Otvorenie výberu skupín pre zvolený záznam gridu
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonEditGroupsClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            try
            {
                MetaElement element = (MetaElement)guiElement.Tag;


                // The checked groups are read before the selection dialog opens. On OK, simple
                // keys newly checked get link records and simple keys unchecked lose theirs, then
                // the grid reloads. Example: before {A, B} and after {B, C} adds C and deletes A.
                MetaGroupKeys selectedValueGroupKeys = MetaAppServices.GetCheckedGroupKeys(element, guiElement.SelectedRow);
                int selectedKeyValue = guiElement.SelectedKeyValueInt;


                this.SelectGuiElement(guiElement);
                this.GridDataChanged = true;



                if (selectedKeyValue == -1)
                    return true;


                MDI.ShowForm("MetaApp.dll", "nsMetaApp.FormSelectGroupKeys", element.Signature, new object[] { element }, -1, selectedValueGroupKeys, this, delegate(DialogResult dialogResult, object returnValue)
                {
                    MDI.ShowProgressBar(new MethodInvoker(delegate
                    {
                        try
                        {
                            if (dialogResult == DialogResult.OK)
                            {
                                MetaGroupKeys returnedValueGroupKeys = (MetaGroupKeys)returnValue;

                                MetaGroupKeys addedGroupKeys = new MetaGroupKeys();
                                MetaGroupKeys deletedGroupKeys = new MetaGroupKeys();

                                foreach (MetaGroupKey groupKey in returnedValueGroupKeys)
                                {
                                    if (!selectedValueGroupKeys.Contains(groupKey) && groupKey.Type == EGKType.Simple)
                                        addedGroupKeys.Add(groupKey);
                                }


                                foreach (MetaGroupKey groupKey in selectedValueGroupKeys)
                                {
                                    if (!returnedValueGroupKeys.Contains(groupKey) && groupKey.Type == EGKType.Simple)
                                        deletedGroupKeys.Add(groupKey);
                                }


                                DataProcessing.AddNewDaleRecord(element, this.RecordId, selectedKeyValue, this.ParentForeignKeys, guiElement.OpenPLRecords, addedGroupKeys, _showPLColumnsInGrid);
                                DataProcessing.DeleteDaleRecord(element, this.RecordId, selectedKeyValue, this.ParentForeignKeys, deletedGroupKeys);

                                
                                GridToolStripButtonReloadClick(guiElement, e);
                            }
                        }


                        catch (Exception exc)
                        {
                            throw new Exception("Chyba pri editovaní priradenia do skupín\n\n" + exc.Message);
                        }
                    }));
                });

                return true;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri editovaní priradenia do skupín\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Vymazanie záznamu gridu pri stlačení tlačidla gridu na vymazanie
        /// </summary>
        /// <param name="guiElement">Grid, nad ktorým je akcia definovaná</param>
        /// <param name="e">Parametre udalosti</param>
        protected virtual bool GridToolStripButtonDeleteClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            try
            {
                MetaElement element = (MetaElement)guiElement.Tag;
                object plRecordIdObj = null;
                int plRecordId = -1;
                List<Control> controlsForbiddenToReload = null;
                string permissionQuestion = string.Empty;
                string permissionRequestText = string.Empty;


                int selectedKeyValue = guiElement.SelectedKeyValueInt;
                DataRow selectedRow = guiElement.SelectedRow;


                this.SelectGuiElement(guiElement);
                this.GridDataChanged = true;


                if (selectedKeyValue == -1)
                    return true;


                if (IsFormAddExistingRecord && element.DisplayData == DisplayDataMode.Raid)
                    throw new Exception("Grid typu RAID nemá povolený výber existujúcich záznamov");



                // Delete flow: choose the method, confirm with No as default, block system or
                // closed records for hard deletes on model 2.00 or later, evaluate the grid's
                // DeleteCondition, delete, then simulate closing the open windows of the deleted
                // record and of its PL records.
                DeleteMethod gridDeleteMethod = this.GetGridDeleteMethod(guiElement);


                if (gridDeleteMethod == DeleteMethod.SetRecordOfDeleted)
                    permissionQuestion = "Naozaj chcete - DEFINITÍVNE - vymazať zvolený záznam?";


                else if (gridDeleteMethod == DeleteMethod.SetRecordOfInvisible)
                    permissionQuestion = "Naozaj chcete vymazať zvolený záznam?";


                else
                    throw new Exception("Neznámy alebo chybný typ mazania dát");


                // Button2 makes No the default answer.
                if (MDI.ShowMessageBox(permissionQuestion, "Vymazanie záznamu", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    return true;



                //Kontrola, či je záznam systémový alebo uzavretý
                if (gridDeleteMethod == DeleteMethod.SetRecordOfDeleted && nsAppObjects.AppData.AppSettings.HasDBModelVersion && nsAppObjects.AppData.AppSettings.DBModelVersion >= ConvertValue.VersionToInt32("2.00"))
                {
                    // The system and closed flags are read from the selected grid row, not from
                    // the database.
                    if (ConvertValue.ToBool(selectedRow[element.IsSystemRecordColumn]))
                        permissionRequestText = "Tento záznam je špeciálnym systémovým záznamom, preto ho nie je možné vymazať.";

                    else if (ConvertValue.ToBool(selectedRow[element.IsRecordClosedColumn]))
                        permissionRequestText = "Tento záznam už bol uzavretý, preto ho nie je možné vymazať.";


                    if (!Common.IsNullOrEmpty(permissionRequestText))
                    {
                        MDI.ShowMessageBox(permissionRequestText, "Zvolený záznam nie je možné vymazať", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return true;
                    }
                }


                MDI.ShowProgressBar(new MethodInvoker(delegate()
                {
                    try
                    {
                        if (!Common.IsNullOrEmpty(guiElement.DeleteCondition) && !Common.IsNullOrWhiteSpace(guiElement.DeleteCondition))
                        {
                            // DeleteCondition is SQL with meta variables for this record and the
                            // selected key. A non-empty, non-blank first value is shown as the
                            // reason and aborts the delete, while NULL or blank allows it.
                            object testAnswer = DB.GetFirstValueFromSql(guiElement.DeleteCondition.ReplaceMetaVariables(this.RecordId, guiElement.SelectedKeyValueInt));

                            if (testAnswer != null && testAnswer != DBNull.Value && !Common.IsNullOrEmpty(testAnswer.ToString()) && !Common.IsNullOrWhiteSpace(testAnswer.ToString()))
                            {
                                MDI.ShowMessageBox(testAnswer.ToString(), "Zvolený záznam nie je možné vymazať", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }

                        //Vymazanie záznamu
                        if (gridDeleteMethod == DeleteMethod.SetRecordOfDeleted)
                            DataProcessing.DeleteRefDataRecord(element, selectedKeyValue);


                        else if (gridDeleteMethod == DeleteMethod.SetRecordOfInvisible)
                            DataProcessing.DeleteDaleRecord(element, this.RecordId, selectedKeyValue, this.ParentForeignKeys);


                        else
                            throw new Exception("Neznámy alebo chybný typ mazania dát");



                        //Simulácia zatvorenia okien vymazaného záznamu
                        controlsForbiddenToReload = MDI.ShowAndCloseFormSimulation(element.RefElement.Type.DllName, element.RefElement.Type.ClassName, element.RefElement.Signature, selectedKeyValue);



                        // The PL windows of the deleted link are closed too, but only for linked
                        // views outside selection windows; a missing PL ID becomes -1.
                        if (!element.DisplayAllData || element.DisplayData == DisplayDataMode.Raid)
                        {
                            if (!IsFormAddExistingRecord)
                            {
                                //Simulácia zatvorenia okien PL záznamov spojených s daným záznamom
                                foreach (MetaGroupKey groupKey in MetaAppServices.GetCheckedGroupKeys(element, selectedRow))
                                {
                                    if (element.RefElementsPL.Exists(groupKey))
                                    {
                                        if (element.RefElementsPL[groupKey].GroupKeys.HasUniqueParam)
                                        {
                                            plRecordIdObj = selectedRow[SqlColumns.AddColumnNamePrefix(element.RefTabDale, element.RefElementsPL[groupKey].GroupKeys.UniqueParam.DestKey)];

                                            if (Convert.IsDBNull(plRecordIdObj))
                                                plRecordId = -1;

                                            else
                                                plRecordId = Convert.ToInt32(plRecordIdObj);
                                        }

                                        else
                                            plRecordId = -1;


                                        // The list collected so far is passed to each further
                                        // simulation and extended with its result.
                                        controlsForbiddenToReload.AddRange(MDI.ShowAndCloseFormSimulation(element.RefElementsPL[groupKey].Type.DllName, element.RefElementsPL[groupKey].Type.ClassName, element.RefElementsPL[groupKey].Signature, plRecordId, controlsForbiddenToReload));
                                    }
                                }
                            }
                        }
                    }


                    catch (Exception exc)
                    {
                        throw new Exception("Chyba pri mazaní záznamu z gridu\n\n" + exc.Message);
                    }
                }));

                return true;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri mazaní záznamu z gridu\n\n" + exc.Message);
            }
        }


        protected virtual bool GridToolStripButtonImportExcelClick(AdvancedGridWithLabel guiElement, EventArgs e)
        {
            // Only .xlsx files are offered. The importer window receives the file name and a
            // MetaElement created from the grid element's RefElementFk.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Súbory Excelu (*.xlsx)|*.xlsx";


            if (MDI.MdiShowDialog(openFileDialog) == DialogResult.OK)
            {
                //Otvorenie okna na import dát zo súboru
                MDI.ShowForm("DBImporter.dll", "nsDBImporter.FormImporter", new object[] { openFileDialog.FileName, MetaElement.Create((((Control)guiElement).Tag as MetaElement).RefElementFk, true) });
            }

            return false;
        }


        private string ReplaceMetaVariables(string arg)
        {
            // Meta variables in a component's strings are replaced using this window's RecordId.
            return arg.ReplaceMetaVariables(this.RecordId);
        }


        protected virtual void Panel_VisibleChanged(object sender, EventArgs e)
        {
            // Visibility events always check that the page is actually visible.
            this.Panel_VisibleChanged((Control)sender, e, true);
        }


        protected virtual void Panel_VisibleChanged(Control panel, EventArgs e, bool checkPanelVisibility)
        {
            try
            {
                // Lazy page loading. A window with a row always qualifies; a window without one
                // qualifies only while it is showing or shown and the page holds an element that
                // only links. A page loads once, until ShowData resets DataShown.
                PanelElements panelElements = GetPanelInfo(panel);
                bool showPanelData = _data != null;


                //Okno bez načítaných dát zobrazí dáta panelu iba v prípade, že panel obsahuje referencujúci element bez priamo uložených dát
                if (!showPanelData && panelElements != null && (this.IsShowFormRunning || this.IsShowFormCompleted))
                {
                    foreach (int panelElementId in panelElements)
                    {
                        MetaElement panelElement = this.Window.ChildElements.Find(windowChildElement => windowChildElement.ElementId == panelElementId);

                        if (panelElement != null && !panelElement.HasData && panelElement.IsReferencingData)
                        {
                            showPanelData = true;
                            break;
                        }
                    }
                }


                if (showPanelData && panelElements != null && !panelElements.DataShown)
                {
                    bool innerCondition = false;

                    // Visibility and disposal are read on the GUI thread, then the load runs on
                    // the progress-bar path. DataShown is set before ShowData, so a nested
                    // visibility change does not load the page twice.
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        innerCondition = (!checkPanelVisibility || panel.Visible) && !panel.Disposing && !panel.IsDisposed;
                    });

                    MDI.ShowProgressBar(new MethodInvoker(delegate
                    {
                        if (innerCondition)
                        {
                            panelElements.DataShown = true;
                            this.ShowData(panel);
                        }
                    }));
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri spracovávaní zobrazenia panelu\n\n" + exc.Message);
            }
        }


        protected virtual void GuiElement_Disposed(object sender, EventArgs e)
        {
            try
            {
                // Releases the list data of referencing elements: the inner DataSource of their
                // binding source is cleared first, then the control's DataSource itself, through
                // IMetaComponentRef or reflection.
                Control guiElement = (Control)sender;

                //Uvoľnenie zdroja dát referencujúceho elementu
                if ((guiElement != null) && (guiElement.Tag != null) && (guiElement.Tag is MetaElement))
                {
                    MetaElement element = (MetaElement)guiElement.Tag;

                    if (element.IsReferencingData == true)
                    {
                        MDI.MainGuiThreadSafeExecution(delegate
                        {
                            BindingSource bindingSource;

                            if (guiElement is IMetaComponentRef)
                                bindingSource = ((IMetaComponentRef)guiElement).DataSource;

                            else
                                bindingSource = MetaAppOptimizer.GetPropertyValue<BindingSource>(guiElement, "DataSource", true);

                            if (bindingSource != null)
                                bindingSource.DataSource = null;


                            if (guiElement is IMetaComponentRef)
                                ((IMetaComponentRef)guiElement).DataSource = null;

                            else
                                MetaAppOptimizer.SetPropertyValue(guiElement, "DataSource", null, true);
                        });
                    }
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri uvoľňovaní pamäte GUI-elementu\n\n" + exc.Message);
            }
        }


        protected virtual void GuiElement_MessageReceived(MessageInterceptor sender, System.Windows.Forms.Control spiedControl, ref System.Windows.Forms.Message message)
        {
            // Typed overload used by the interceptors. It forwards to the object version, which
            // also handles grid columns.
            this.GuiElement_MessageReceived(sender, (object)spiedControl, ref message);
        }


        /// <summary>
        /// The messages of a component's inner controls (ComponentServices), taken as those of the nearest
        /// control that carries a MetaElement (the component, else the window), as the MetaCreator's window takes them.
        /// </summary>
        public void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, System.Windows.Forms.Control spiedControl, ref System.Windows.Forms.Message message)
        {
            // Walks up the parent chain to the first control whose Tag is a MetaElement. A chain
            // without one drops the message.
            while (spiedControl != null && !(spiedControl.Tag is MetaElement))
                spiedControl = spiedControl.Parent;

            if (spiedControl != null)
                this.GuiElement_MessageReceived(sender, spiedControl, ref message);
        }


        /// <summary>
        /// Metóda spracováva správy GUI elementov a pri kliknutí so stlačenou klávesou Ctrl spúšťa MetaAnalyzátor pre daný element
        /// </summary>
        /// <param name="sender">Zachytávač správ</param>
        /// <param name="spiedControl">Sledovaný GUI element</param>
        /// <param name="message">Zachytená správa</param>
        protected virtual void GuiElement_MessageReceived(MessageInterceptor sender, object spiedControl, ref System.Windows.Forms.Message message)
        {
            try
            {
                MetaElement element;

                // Controls and grid columns carry their MetaElement in Tag; any other sender
                // throws.
                if (spiedControl is System.Windows.Forms.Control)
                    element = (MetaElement)((System.Windows.Forms.Control)spiedControl).Tag;

                else if (spiedControl is AdvancedGridColumn)
                    element = (MetaElement)((AdvancedGridColumn)spiedControl).Tag;

                else
                    throw new Exception("Neznámy typ GUI elementu");


                if (_blockedElementMessages.Contains((WindowsMessages)message.Msg))
                    return;


                // Ctrl-click detection on the non-client area needs two messages. The button-down
                // sets a flag on the element; the next non-client move or button-up clears it and,
                // with Ctrl held, opens the analyzer.
                switch ((WindowsMessages)message.Msg)
                {
                    case WindowsMessages.NON_CLIENT_LEFT_BUTTON_CLICK:

                        element.WM_NCLBUTTONDOWN_Activated = true;

                        break;

                    case WindowsMessages.NON_CLIENT_MOUSE_MOVE:
                    case WindowsMessages.NON_CLIENT_LEFT_BUTTON_RELEASE:

                        if (element.WM_NCLBUTTONDOWN_Activated)
                        {
                            element.WM_NCLBUTTONDOWN_Activated = false;

                            //Ak je stlačená klávesa Ctrl, spustí sa MetaAnalyzátor
                            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                                this.RunMetaAnalyzer(element);
                        }

                        break;
                }


                // A client-area left click with Ctrl held opens the analyzer at once. The
                // synthetic clicks from grid rows and column headers come through here too.
                if ((WindowsMessages)message.Msg == WindowsMessages.LEFT_BUTTON_CLICK)
                {
                    //Ak je stlačená klávesa Ctrl, spustí sa MetaAnalyzátor
                    if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                        this.RunMetaAnalyzer(element);
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri spracovávaní správy pre GUI element\n\n" + exc.Message);
            }
        }


        protected virtual void ComboBoxPopupColumnHeaderClick(AdvancedComboBox guiElement, System.EventArgs e, AdvancedGridColumn comboBoxPopupGridColumn)
        {
            //Pri stlačenej klávese Ctrl sa zatvorí rozbalený zoznam
            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                guiElement.CancelPopup();

            // With Ctrl held, the drop-down is closed first; the header click is then handled like
            // a grid column header.
            this.HandleColumnHeaderClick(guiElement, e, comboBoxPopupGridColumn);
        }


        /// <summary>
        /// Opätovné načítanie obsahu combo boxu
        /// </summary>
        /// <param name="guiElement">Combo box, ktorého obsah sa má načítať</param>
        protected virtual void AdvancedComboBoxReloadRequest(AdvancedComboBox guiElement)
        {
            this.ReloadGuiElement(guiElement);
        }


        /// <summary>
        /// Opätovné načítanie obsahu combo boxu
        /// </summary>
        /// <param name="guiElement">Combo box, ktorého obsah sa má načítať</param>
        protected virtual void StandardComboBoxReloadRequest(System.Windows.Forms.ComboBox guiElement)
        {
            this.ReloadGuiElement(guiElement);
        }


        /// <summary>
        /// Pri zmene zvoleného riadku referencujúceho elementu nastaví hodnoty stĺpcov do naviazaných GUI elementov
        /// </summary>
        protected virtual void IMetaComponentRef_SelectedRowChanged(object sender, System.EventArgs e)
        {
            // Ignored until the form has finished showing, and for ViewOnly or None senders. For
            // each column that names target elements in ValueChangedRefElementId, the selected
            // row's value of that column is copied into each target's data property. Example:
            // "12;15" copies the value into elements 12 and 15, while "-1" disables the copy.
            try
            {
                //Okno sa ešte zobrazuje
                if (this.IsShowFormRunning || !this.IsShowFormCompleted)
                    return;


                if (sender is System.Windows.Forms.Control && sender is IMetaComponentRef)
                {
                    System.Windows.Forms.Control senderControl = (System.Windows.Forms.Control)sender;


                    if (senderControl.Tag != null && senderControl.Tag is MetaElement)
                    {
                        object value;
                        MetaElement refElement;
                        MetaElement element = (MetaElement)senderControl.Tag;


                        if (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ViewOnly || element.RestrictedPriorAccessRight.AccessType == ElementAccessType.None)
                            return;


                        if (senderControl is IColumnCollection && ((IColumnCollection)senderControl).Columns is AdvancedGridColumnCollection)
                        {
                            foreach (AdvancedGridColumn column in (AdvancedGridColumnCollection)((IColumnCollection)senderControl).Columns)
                            {
                                if (column.ValueChangedRefElementId != (-1).ToString() && column.Tag != null && column.Tag is MetaElement)
                                {
                                    MetaElement columnElement = (MetaElement)column.Tag;

                                    foreach (int refElementId in column.ValueChangedRefElementId.Split(';').Select(elm => ConvertValue.ToInt(elm)).ToList())
                                    {
                                        object refGuiElement = GetGuiElementByElementId(refElementId);
                                        Control refControl;


                                        if (refGuiElement is System.Windows.Forms.Control)
                                            refControl = (System.Windows.Forms.Control)refGuiElement;

                                        else
                                            throw new Exception("Referencovaný GUI element musí byť typu Control");


                                        if (refControl.Tag != null && refControl.Tag is MetaElement)
                                        {
                                            refElement = (MetaElement)refControl.Tag;
                                            // The copy happens only when the column and the target
                                            // both allow editing and the target stores a table
                                            // column through a data property. DBNull and a missing
                                            // selection become null.
                                            if (columnElement.RestrictedPriorAccessRight.AccessType != ElementAccessType.ViewOnly && columnElement.RestrictedPriorAccessRight.AccessType != ElementAccessType.None && refElement.RestrictedPriorAccessRight.AccessType != ElementAccessType.ViewOnly && refElement.RestrictedPriorAccessRight.AccessType != ElementAccessType.None && refElement.HasData && refElement.HasTabColumn)
                                            {
                                                if (refElement.HasDataProperty)
                                                {
                                                    DataRow selectedRow = ((IMetaComponentRef)senderControl).SelectedRow;

                                                    if (selectedRow != null)
                                                        value = selectedRow[column.FieldName];

                                                    else
                                                        value = null;


                                                    if (value == DBNull.Value)
                                                        value = null;


                                                    MDI.MainGuiThreadSafeExecution(delegate
                                                    {
                                                        MetaAppOptimizer.SetPropertyValue(refControl, refElement.DataProperty, value, true);
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                else
                    throw new Exception("Zmena referencovanej hodnoty môže nastať iba pri objektoch typu Control, implementujúcich rozhranie IMetaComponentRef");
            }

            catch (Exception exc)
            {
                throw new Exception("Chyba pri spracovávaní zmeny vybranej referencovanej hodnoty\n\n" + exc.Message);
            }
        }


        protected virtual void Form_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                // Grids flagged SaveUserFilter store their active filter expression as the
                // element's user filter when the window closes.
                if (this.Window != null)
                {
                    foreach (MetaElement element in this.Window.ChildElements)
                    {
                        //Uloženie používateľského filtra gridu
                        if (element.GuiElement is AdvancedGrid)
                            throw new Exception("AdvancedGrid bol nahradený triedou AdvancedGridWithLabel");

                        if (element.GuiElement is AdvancedGridWithLabel && ((AdvancedGridWithLabel)element.GuiElement).SaveUserFilter)
                            element.SetUserFilter(((AdvancedGridWithLabel)element.GuiElement).ActiveFilterExpression);
                    }
                }
            }


            catch (Exception exc)
            {
                // Errors while saving filters are swallowed when the close comes from application
                // exit, the MDI parent closing, Task Manager or Windows shutdown; otherwise they
                // are rethrown.
                if (e.CloseReason != CloseReason.ApplicationExitCall && e.CloseReason != CloseReason.MdiFormClosing && e.CloseReason != CloseReason.TaskManagerClosing && e.CloseReason != CloseReason.WindowsShutDown)
                    throw new Exception("Chyba pri zatváraní okna\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Spracuje kliknutie na ľubovoľnú hlavičku stĺpca v gride
        /// </summary>
        protected virtual void HandleColumnHeaderClick(Control guiElement, System.EventArgs e, AdvancedGridColumn gridColumn)
        {
            try
            {
                // A header click becomes a synthetic left-click message whose spied object is the
                // column, so a Ctrl-click on a header analyzes the column's own element.
                System.Windows.Forms.Message message = new System.Windows.Forms.Message();
                message.HWnd = guiElement.Handle;
                message.Msg = (int)WindowsMessages.LEFT_BUTTON_CLICK;
                message.LParam = new IntPtr(0);
                message.WParam = new IntPtr(0);

                GuiElement_MessageReceived(null, gridColumn, ref message);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri spracovávaní kliknutia na hlavičku stĺpca gridu\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda vráti informácie o elementoch, ktoré patria danému panelu
        /// </summary>
        /// <param name="panel">Panel, ku ktorému sa má vyhľadať dané info</param>
        protected virtual PanelElements GetPanelInfo(Control panel)
        {
            try
            {
                PanelElements panelElements;

                // Cached per panel, null results included.
                if (_panelElementsCache.ContainsKey(panel))
                    panelElements = _panelElementsCache[panel];

                else
                    _panelElementsCache[panel] = panelElements = GetPanelInfo(panel, panel);


                return panelElements;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri vyhľadávaní informácií o paneli\n\n" + exc.Message);
            }
        }


        protected virtual PanelElements GetPanelInfo(Control panel, Control originalPanel)
        {
            try
            {
                // Walks from the panel up through its parents to the nearest IPanelControl, then
                // returns the element list at the index of the original panel. Example: a page at
                // index 2 gets MultiplePanelElements[2]. A panel control without element lists
                // gives null, and running out of parents throws.
                if (panel == null || originalPanel == null)
                    throw new Exception("Panel nebol zadaný");


                if (panel is IPanelControl)
                {
                    IPanelControl panelControl = (IPanelControl)panel;


                    if (panelControl.MultiplePanelElements == null)
                        return null;

                    if (panelControl.Panels.Length != panelControl.MultiplePanelElements.Count)
                        throw new Exception("Nesprávny počet panelov (Panels <--> MultiplePanelElements)");


                    for (int panelIdx = 0; panelIdx < panelControl.Panels.Length; panelIdx++)
                    {
                        if (panelControl.Panels[panelIdx] == originalPanel)
                            return (PanelElements)panelControl.MultiplePanelElements[panelIdx];
                    }


                    throw new Exception("PanelControl nenájdený");
                }


                else
                {
                    if (panel.Parent == null)
                        throw new Exception("PanelControl nenájdený");


                    return GetPanelInfo(panel.Parent, originalPanel);
                }
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri získavaní informácií o paneli\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Spustí MetaAnalyzátor pre daný element
        /// </summary>
        /// <param name="analyzedElement">Analyzovaný element</param>
        private void RunMetaAnalyzer(MetaElement analyzedElement)
        {
            try
            {
                // No analyzer opens when the creator is disabled, in the designer, or without an
                // element.
                if (FormMeta.CreatorEnabled == false || this.FormState == MetaComponentState.Creator)
                    return;


                if (analyzedElement == null)
                    return;


                // Alt together with Ctrl opens the metadata editor on the element, provided the
                // editor's element exists in the loaded metadata. Otherwise the analyzer window
                // opens for this record and element.
                if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt)

                {
                    MDI.ShowProgressBar(new MethodInvoker(delegate
                    {
                        // The metadata editor's element (MetaDataEditorFormElement) opens only if
                        // it exists in the loaded metadata.
                        if (MetaData.AllElements.Rows.Find(MetaConstants.MetaDataEditorFormElement) != null)
                        {
                            var metaElement = MetaElement.Create(MetaConstants.MetaDataEditorFormElement, true);
                            MDI.ShowForm(metaElement.Type.DllName, metaElement.Type.ClassName, metaElement.Signature, new object[] { metaElement }, analyzedElement.ElementId, (Form)null);
                        }
                    }));
                }

                else
                    MDI.ShowForm("MetaAnalyzer.dll", "nsMetaAnalyzer.FormAnalyzer", "analyzer", new object[] { }, this.RecordId, analyzedElement);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri spúšťaní MetaAnalyzátora\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Opätovné načítanie dát GUI elementu
        /// </summary>
        /// <param name="guiElement">Grid alebo combo box</param>
        private void ReloadGuiElement(System.Windows.Forms.Control guiElement)
        {
            this.ReloadGuiElement(guiElement, -1);
        }


        /// <summary>
        /// Opätovné načítanie dát GUI elementu
        /// </summary>
        /// <param name="guiElement">Grid alebo combo box</param>
        /// <param name="newRecordId">ID nového záznamu, ktorý bol pridaný</param>
        private void ReloadGuiElement(System.Windows.Forms.Control guiElement, int newRecordId)
        {
            // Runs on the progress-bar path and returns quietly when the window or control is
            // gone, when the element is ViewOnly, Hidden or None, or when an IMetaComponentRef has
            // no data yet, for example on a page never shown. New data is fetched with the same
            // query as the first load.
            MDI.ShowProgressBar(new MethodInvoker(delegate()
            {
                try
                {
                    //Kontrola, či okno alebo element ešte neboli uzavreté
                    if (this.Disposing || this.IsDisposed || guiElement.Disposing || guiElement.IsDisposed)
                        return;

                    MetaElement element = (MetaElement)guiElement.Tag;
                    BindingSource bindingSource = new BindingSource();


                    if (element.RestrictedPriorAccessRight.AccessType == ElementAccessType.ViewOnly || element.RestrictedPriorAccessRight.AccessType == ElementAccessType.Hidden || element.RestrictedPriorAccessRight.AccessType == ElementAccessType.None)
                        return;


                    if (guiElement is IMetaComponentRef)
                    {
                        if (((IMetaComponentRef)guiElement).DataSource == null || ((IMetaComponentRef)guiElement).DataSource.DataSource == null)
                            return;
                    }


                    bindingSource.DataSource = DataProcessing.GetReferencedData(element, this.RecordId, this.ParentForeignKeys, this.FilterContext, this.Window.HasData, _lastCall, new AppLogInfo(this.WindowElementId, this.Text));


                    if (guiElement is AdvancedGrid)
                        throw new Exception("AdvancedGrid bol nahradený triedou AdvancedGridWithLabel");

                    else if (guiElement is AdvancedGridWithLabel)
                    {
                        // Grids and other controls accept only -1 here; selecting a new record is
                        // left to the component's own Reload.
                        if (newRecordId == -1)
                            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate { ((AdvancedGridWithLabel)guiElement).DataSource = bindingSource; }));

                        else
                            throw new Exception("Označenie nového záznamu sa musí vykonať procesom v príslušnej komponente");
                    }

                    else
                    {
                        if (newRecordId != -1)
                            throw new Exception("Označenie nového záznamu sa musí vykonať procesom v príslušnej komponente");


                        // IMetaComponentRef takes precedence over the concrete combo types.
                        // Classic combo boxes are rebound through SetDataSource with the element's
                        // default, or "-1" when it has none.
                        if (guiElement is IMetaComponentRef)
                            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate { ((IMetaComponentRef)guiElement).DataSource = bindingSource; }));


                        //AdvancedComboBox
                        else if (guiElement is AdvancedComboBox)
                            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate { ((AdvancedComboBox)guiElement).DataSource = bindingSource; }));

                        else if (guiElement is AdvancedComboBoxWithButtons)
                            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate { ((AdvancedComboBoxWithButtons)guiElement).DataSource = bindingSource; }));



                        //Classic ComboBox
                        else if (guiElement is ComboBox)
                            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate { ((System.Windows.Forms.ComboBox)guiElement).SetDataSource(bindingSource, element.HasDataDefault ? element.DataDefault : (-1).ToString()); }));

                        else if (guiElement is ComboBoxWithButtons)
                            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate { ((ComboBoxWithButtons)guiElement).SetDataSource(bindingSource, element.HasDataDefault ? element.DataDefault : (-1).ToString()); }));



                        else
                            throw new Exception("Pre daný GUI element nie je implementovaná obnova dát");
                    }
                }


                catch (Exception exc)
                {
                    throw new Exception("Chyba pri obnovovaní dát GUI elementu\n\n" + exc.Message);
                }
            }));
        }


        /// <summary>
        /// Empty hook that InitGuiElements calls for windows without a table.
        /// </summary>
        protected virtual void HideDataDependentGui()
        {
        }


        /// <summary>
        /// Metóda testuje, či je hodnota DBNull alebo predvolená hodnota elementu
        /// </summary>
        /// <param name="value">Testovaná hodnota</param>
        /// <param name="element">Element, ktorému hodnota patrí</param>
        /// <returns>True - hodnota je DBNull alebo predvolená</returns>
        private bool IsDBNullOrDefault(object value, MetaElement element)
        {
            try
            {
                // True for DBNull, or for a value whose text equals the element's default.
                // Example: default "0" with value 0 gives true, and a C# null gives false.
                return Convert.IsDBNull(value) || (value != null && element.HasDataDefault && element.DataDefault == value.ToString());
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri testovaní, či je zadaná hodnota DBNull alebo predvolená hodnota\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda testuje, či je hodnota DBNull alebo prázdna (-1) predvolená hodnota elementu
        /// </summary>
        /// <param name="value">Testovaná hodnota</param>
        /// <param name="element">Element, ktorému hodnota patrí</param>
        /// <returns>True - hodnota je DBNull alebo prázdna predvolená</returns>
        private bool IsDBNullOrVoidDefault(object value, MetaElement element)
        {
            try
            {
                // Like IsDBNullOrDefault, but a matching default counts only when it converts to
                // -1. A non-numeric default that matches the value makes Convert.ToInt32 throw,
                // and the error is rethrown.
                return Convert.IsDBNull(value) || (value != null && element.HasDataDefault && element.DataDefault == value.ToString() && Convert.ToInt32(element.DataDefault) == -1);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri testovaní, či je zadaná hodnota DBNull alebo prázdna predvolená hodnota\n\n" + exc.Message);
            }
        }


        private bool IsNullOrDefault(object value, MetaElement element)
        {
            try
            {
                // Null-based variant: true for null, or for a value whose text equals the default.
                return (value == null || (element.HasDataDefault && element.DataDefault == value.ToString()));
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri testovaní, či je zadaná hodnota null alebo predvolená hodnota\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda zisťuje, či daný element ponúka svoju predvolenú hodnotu
        /// </summary>
        /// <param name="element">Element, ktorý sa má preveriť</param>
        private bool ContainsDefaultValue(MetaElement element)
        {
            try
            {
                // Only for referencing elements that store data and have a default. The bound list
                // is fetched on the GUI thread from whichever combo shape the control has, then
                // scanned for a row whose value-member text equals the default. Example: default
                // "3" and a row with key 3 give true.
                if (element.IsReferencingData && element.HasData && element.HasDataDefault)
                {
                    DataTable dataSourceTable = null;
                    string valueMember = string.Empty;


                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        if (element.GuiElement is ComboBox)
                        {
                            ComboBox comboBox = (ComboBox)element.GuiElement;

                            dataSourceTable = comboBox.GetDataSourceTable();
                            valueMember = comboBox.ValueMember;
                        }

                        else if (element.GuiElement is ComboBoxWithButtons)
                        {
                            ComboBoxWithButtons comboBoxWithButtons = (ComboBoxWithButtons)element.GuiElement;

                            dataSourceTable = comboBoxWithButtons.GetDataSourceTable();
                            valueMember = comboBoxWithButtons.ValueMember;
                        }

                        else if (element.GuiElement is MetaComboBoxWithLabel)
                        {
                            MetaComboBoxWithLabel metaComboBoxWithButtons = (MetaComboBoxWithLabel)element.GuiElement;
                            ComboBoxWithButtons comboBoxWithButtons = metaComboBoxWithButtons.ComboBox;

                            dataSourceTable = comboBoxWithButtons.GetDataSourceTable();
                            valueMember = comboBoxWithButtons.ValueMember;
                        }

                        else if (element.GuiElement is AdvancedComboBox)
                        {
                            AdvancedComboBox comboBox = (AdvancedComboBox)element.GuiElement;

                            dataSourceTable = comboBox.DataSourceTable;
                            valueMember = comboBox.ValueMember;
                        }

                        else if (element.GuiElement is AdvancedComboBoxWithButtons)
                        {
                            AdvancedComboBoxWithButtons comboBoxWithButtons = (AdvancedComboBoxWithButtons)element.GuiElement;

                            dataSourceTable = comboBoxWithButtons.DataSourceTable;
                            valueMember = comboBoxWithButtons.ValueMember;
                        }

                        else if (element.GuiElement is MetaAdvancedComboBoxWithLabel)
                        {
                            MetaAdvancedComboBoxWithLabel metaComboBoxWithButtons = (MetaAdvancedComboBoxWithLabel)element.GuiElement;
                            AdvancedComboBoxWithButtons comboBoxWithButtons = metaComboBoxWithButtons.ComboBox;

                            dataSourceTable = comboBoxWithButtons.DataSourceTable;
                            valueMember = comboBoxWithButtons.ValueMember;
                        }


                        else
                            throw new Exception("Neznámy element referencujúci a zároveň obsahujúci dáta");
                    });




                    if (dataSourceTable == null)
                        throw new Exception("Nepodarilo sa identifikovať dátový zdroj");


                    //Vyhľadanie predvolenej hodnoty v zdroji dát
                    foreach (DataRow dataRow in dataSourceTable.Rows)
                    {
                        if (dataRow[valueMember].ToString() == element.DataDefault)
                            return true;
                    }
                }

                return false;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri zisťovaní, či element ponúka predvolenú hodnotu\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Porovnáva dáta GUI elementov s databázovými dátami
        /// </summary>
        /// <param name="testType">Typ vyhodnocovania</param>
        private bool DataChangedOrMustSaveData(DataChangedOrMustSaveDataTestType testType)
        {
            try
            {
                object value;
                MetaElement element;


                // Windows without a table never report changes. Otherwise SaveData's eligibility
                // rules apply, and the first element whose value passes the test returns true.
                if (!this.HasData)
                    return false;


                foreach (Control guiElement in this.AllControls)
                {
                    if (guiElement.Tag != null)
                    {
                        value = null;
                        element = (MetaElement)guiElement.Tag;


                        if (element.RestrictedPriorAccessRight.AccessType != ElementAccessType.ViewOnly && element.RestrictedPriorAccessRight.AccessType != ElementAccessType.None && ((element.RestrictedPriorAccessRight.AccessType != ElementAccessType.Hidden) || (element.HasData && element.HasTabColumn)))
                        {
                            if (element.HasData)
                            {
                                //Získanie hodnoty z vlastnosti GUI elementu
                                if (element.HasDataProperty)
                                {
                                    MDI.MainGuiThreadSafeExecution(delegate
                                    {
                                        value = MetaAppOptimizer.GetPropertyValue(guiElement, element.DataProperty, true);
                                    });
                                }


                                if (value == null)
                                    value = DBNull.Value;


                                if (element.HasTabColumn && DataChangedOrMustSaveData(element, value, testType))
                                    return true;
                            }
                        }
                    }
                }


                //Hodnoty sú rovnaké
                return false;
            }


            catch (Exception exc)
            {
                switch (testType)
                {
                    case DataChangedOrMustSaveDataTestType.Change: throw new Exception("Chyba pri zisťovaní, či sa dáta zmenili\n\n" + exc.Message);
                    case DataChangedOrMustSaveDataTestType.MustSave: throw new Exception("Chyba pri zisťovaní, či majú byť dáta uložené\n\n" + exc.Message);
                    default: throw new Exception("Chyba pri zisťovaní, či sa dáta zmenili, alebo či majú byť dáta núteným spôsobom uložené\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Porovnáva dáta GUI elementu s databázovými dátami
        /// </summary>
        /// <param name="element">Element, ktorého dáta sa porovnávajú</param>
        /// <param name="value">Hodnota elementu</param>
        /// <param name="testType">Typ vyhodnocovania</param>
        private bool DataChangedOrMustSaveData(MetaElement element, object value, DataChangedOrMustSaveDataTestType testType)
        {
            try
            {
                // Alias elements are never compared, so they never count as changed or pending.
                if (element.GuiElementHasAlias)
                    return false;


                if (element.IsReferencingData)
                {
                    // Both dictionaries must hold the signature, which ShowElementDataInternal
                    // ensures for loaded elements; an element not yet loaded throws here.
                    if (!this.RefData.ContainsKey(element.Signature) || !this.OriginalRefData.ContainsKey(element.Signature))
                        throw new Exception("Nenájdená pôvodná referencovaná hodnota - " + element.Signature);

                    switch (testType)
                    {
                        // Reference comparison: unchanged when both sides are DBNull; when the
                        // original was empty, the control holds DBNull and the element has a
                        // default; or when both convert to the same Int32. Example: stored 7 and
                        // control 7 is unchanged, while stored 7 and control DBNull is changed.
                        case DataChangedOrMustSaveDataTestType.Change:
                            if (RefData[element.Signature] == null)
                                throw new Exception("Neočakávaná chyba: Hodnota načítaná z databázy je prázdna - " + element.Signature);

                            else if (value == null)
                            {
                                if (!(Convert.IsDBNull(RefData[element.Signature]) || ((Convert.IsDBNull(OriginalRefData[element.Signature]) || OriginalRefData[element.Signature] == null) && element.HasDataDefault)))
                                    return true;
                            }

                            else if (!((Convert.IsDBNull(RefData[element.Signature]) && Convert.IsDBNull(value)) || ((Convert.IsDBNull(OriginalRefData[element.Signature]) || OriginalRefData[element.Signature] == null) && Convert.IsDBNull(value) && element.HasDataDefault) || (!Convert.IsDBNull(RefData[element.Signature]) && !Convert.IsDBNull(value) && Convert.ToInt32(RefData[element.Signature]) == Convert.ToInt32(value))))
                                return true;

                            break;

                        case DataChangedOrMustSaveDataTestType.MustSave:
                            // A reference must be saved only when all of these hold: not yet
                            // saved, a default other than -1 exists, the original reference was
                            // empty, the control holds a value, and the bound list offers the
                            // default. Example: default "3", original DBNull, control 3 and a list
                            // containing 3 give true.
                            if (!(this._dataSaved || !element.HasDataDefault || Convert.ToInt32(element.DataDefault) == -1 || !(Convert.IsDBNull(OriginalRefData[element.Signature]) || OriginalRefData[element.Signature] == null) || Convert.IsDBNull(value) || value == null || !this.ContainsDefaultValue(element)))
                                return true;

                            break;

                        default: throw new Exception("Neznámy typ testu");
                    }
                }


                else
                {
                    switch (testType)
                    {
                        // Plain fields: a control value differs only when it is a different object
                        // and its text differs too. Example: column 5 (int) and control "5"
                        // (string) count as unchanged, while 5 and "6" count as changed.
                        case DataChangedOrMustSaveDataTestType.Change:
                            if (Data[element.TabColumn] == null)
                                throw new Exception("Neočakávaná chyba: Hodnota načítaná z databázy je prázdna");

                            else if (value == null)
                            {
                                if (!Convert.IsDBNull(Data[element.TabColumn]))
                                    return true;
                            }

                            //Porovnanie referencií aj textových hodnôt
                            else if (Data[element.TabColumn] != value && Data[element.TabColumn].ToString() != value.ToString())
                                return true;

                            break;

                        case DataChangedOrMustSaveDataTestType.MustSave:
                            // A plain field is pending when it is not yet saved, has a default,
                            // its original column was empty and its current value is not.
                            // ShowElementDataInternal leaves exactly this state after filling in a
                            // default.
                            if (!_dataSaved && element.HasDataDefault)
                            {
                                if (Convert.IsDBNull(OriginalData[element.TabColumn]) || OriginalData[element.TabColumn] == null)
                                {
                                    if (!Convert.IsDBNull(value) && value != null)
                                        return true;
                                }
                            }

                            break;

                        default: throw new Exception("Neznámy typ testu");
                    }
                }


                //Hodnoty sú rovnaké
                return false;
            }


            catch (Exception exc)
            {
                switch (testType)
                {
                    case DataChangedOrMustSaveDataTestType.Change: throw new Exception("Chyba pri vyhodnocovaní podmienky zmeny dát elementu\n\n" + exc.Message);
                    case DataChangedOrMustSaveDataTestType.MustSave: throw new Exception("Chyba pri vyhodnocovaní podmienky uloženia dát elementu\n\n" + exc.Message);
                    default: throw new Exception("Chyba pri vyhodnocovaní podmienky zmeny dát elementu, alebo uloženia dát elementu\n\n" + exc.Message);
                }
            }
        }


        /// <summary>
        /// Metóda zisťuje, či daný element bol zmenený voči databázovým dátam
        /// </summary>
        /// <param name="element">Element, ktorého dáta sa porovnávajú</param>
        /// <param name="value">Hodnota elementu</param>
        private bool ElementDataChanged(MetaElement element, object value)
        {
            return this.DataChangedOrMustSaveData(element, value, DataChangedOrMustSaveDataTestType.Change);
        }


        /// <summary>
        /// Metóda zisťuje, či majú byť dáta daného elementu uložené (napr. kvôli predvolenej hodnote)
        /// </summary>
        /// <param name="element">Element, ktorého dáta sa porovnávajú</param>
        /// <param name="value">Hodnota elementu</param>
        private bool ElementMustSaveData(MetaElement element, object value)
        {
            // Same _dataSaved guard as MustSaveData.
            return !this._dataSaved && this.DataChangedOrMustSaveData(element, value, DataChangedOrMustSaveDataTestType.MustSave);
        }


        /// <summary>
        /// Vráti spôsob mazania záznamov v danom gride
        /// </summary>
        /// <param name="guiElement">Grid, v ktorom sa záznam maže</param>
        protected virtual DeleteMethod GetGridDeleteMethod(AdvancedGridWithLabel guiElement)
        {
            try
            {
                MetaElement element = (MetaElement)guiElement.Tag;


                // Decision order: whole-table grids always hard-delete, and an explicit
                // SetRecordOfDeleted hard-deletes. TabNotPLClosedInvisibleOthersDeleted and
                // SetRecordOfInvisible_Others on linked views only remove the link
                // (SetRecordOfInvisible). Any other setting throws.
                if (element.DisplayAllData)
                    return DeleteMethod.SetRecordOfDeleted;


                else if ((guiElement.DeleteRecordMethod == DeleteRecordMethod.TabNotPLClosedInvisibleOthersDeleted && element.DisplayAllData) || guiElement.DeleteRecordMethod == DeleteRecordMethod.SetRecordOfDeleted)
                    return DeleteMethod.SetRecordOfDeleted;


                else if ((guiElement.DeleteRecordMethod == DeleteRecordMethod.TabNotPLClosedInvisibleOthersDeleted && !element.DisplayAllData) || (guiElement.DeleteRecordMethod == DeleteRecordMethod.SetRecordOfInvisible_Others && !element.DisplayAllData))
                    return DeleteMethod.SetRecordOfInvisible;


                else
                    throw new Exception("Neznámy alebo chybný typ mazania dát");
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri zisťovaní spôsobu mazania dát v gride\n\n" + exc.Message);
            }
        }


        protected virtual T GetGuiElementByElementId<T>(int elementId)
        {
            try
            {
                // The window's own ID returns the form. Otherwise the controls, and then each
                // control's grid columns, are searched in AllControls order, matching both type T
                // and ElementId; a miss throws. The non-generic form is what LSON.InitLsonScript
                // receives.
                if (elementId == this.WindowElementId)
                    return (T)(object)this;


                foreach (Control guiElement in this.AllControls)
                {
                    if (guiElement is T && guiElement.Tag != null && guiElement.Tag is MetaElement && ((MetaElement)guiElement.Tag).ElementId == elementId)
                        return (T)(object)guiElement;


                    //Hľadanie v rámci stĺpcov gridu
                    if (guiElement is IColumnCollection)
                    {
                        foreach (AdvancedGridColumn column in ((IColumnCollection)guiElement).Columns)
                        {
                            if (column is T && column.Tag != null && column.Tag is MetaElement && ((MetaElement)column.Tag).ElementId == elementId)
                                return (T)(object)column;
                        }
                    }
                }


                throw new Exception("Element nebol nájdený.");

            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri získavaní elementu s ID = " + elementId + "\n\n" + exc.Message);
            }
        }


        /// <summary>
        /// Metóda testuje, či dané okno obsahuje element s daným ID
        /// </summary>
        /// <param name="elementId">ID hľadaného elementu</param>
        protected virtual bool HasGuiElement(int elementId)
        {
            try
            {
                // Same search as GetGuiElementByElementId but without the type filter, returning
                // false instead of throwing.
                if (elementId == this.WindowElementId)
                    return true;


                foreach (Control guiElement in this.AllControls)
                {
                    if (guiElement.Tag != null && guiElement.Tag is MetaElement && ((MetaElement)guiElement.Tag).ElementId == elementId)
                        return true;


                    //Hľadanie v rámci stĺpcov gridu
                    if (guiElement is IColumnCollection)
                    {
                        foreach (AdvancedGridColumn column in ((IColumnCollection)guiElement).Columns)
                        {
                            if (column.Tag != null && column.Tag is MetaElement && ((MetaElement)column.Tag).ElementId == elementId)
                                return true;
                        }
                    }
                }


                return false;
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri zisťovaní, či okno obsahuje element s ID = " + elementId + "\n\n" + exc.Message);
            }
        }


        protected virtual object GetGuiElementByElementId(int elementId)
        {
            return this.GetGuiElementByElementId<object>(elementId);
        }


        /// <summary>
        /// Metóda, ktorá pridá control do kolekcie AllControls
        /// </summary>
        /// <param name="control">Control, ktorý sa pridá do kolekcie AllControls</param>
        public void AddToAllControls(System.Windows.Forms.Control control)
        {
            try
            {
                // Creates the list on first use, since adding through the getter while the field
                // is null would add to a throwaway list.
                if (_allControls == null)
                    this.AllControls = new List<Control>();

                this.AllControls.Add(control);
            }


            catch (Exception exc)
            {
                throw new Exception("Chyba pri pridávanim Controlu do kolekcie AllControls." + Environment.NewLine + Environment.NewLine + exc.Message);
            }
        }


        /// <summary>
        /// Metóda, ktorá odoberie control z kolekcie AllControls
        /// </summary>
        /// <param name="control">Control, ktorý sa odoberie z kolekcie AllControls</param>
        public void RemoveFromAllControls(System.Windows.Forms.Control control)
        {
            try
            {
                if (_allControls == null)
                    return;

                this.AllControls.Remove(control);
            }

            catch (Exception exc)
            {
                throw new Exception("Chyba pri odstraňovaní Controlu z kolekcie AllControls." + Environment.NewLine + Environment.NewLine + exc.Message);
            }
        }


        public List<Control> AllControls
        {
            get
            {
                // Never null, but the empty list returned while the field is null is a new object
                // each time and is not stored.
                return _allControls ?? new List<Control>();
            }

            private set
            {
                _allControls = value;
            }
        }


        /// <summary>
        /// Vráti všetky controly z kolekcie AllControls, ktoré sú daného typu
        /// </summary>
        public IEnumerable<T> AllControlsOfType<T>()
        {
            // Lazy iterator over the live list: items are tested as they are enumerated, so adding
            // or removing controls during enumeration makes List<T> throw.
            if (_allControls == null)
                yield break;

            foreach (Control control in _allControls)
            {
                if (control is T)
                    yield return (T)(object)control;
            }
        }


        [Browsable(true)]
        [DefaultValue(false)]
        public bool OpenOnConnection
        {
            get { return _openOnConnection; }
            set { _openOnConnection = value; }
        }


        public virtual void ExportReport(int ReportId)
        {
            throw new Exception("Virtuálna metóda! Implementácia je o uroven nizšie v triede FormMeta, ktorá obsahuje všetky reporty a prácu s nimi.");
        }


        protected override void Dispose(bool disposing)
        {
            // Disposal is marshalled to the GUI thread, including the base Dispose.
            MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate
            {
                if (disposing && components != null)
                    components.Dispose();

                base.Dispose(disposing);
            }));
        }


        /// <summary>
        /// Designer layout: DPI auto-scaling from 96 DPI, and the FormClosing hook that saves grid
        /// user filters.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "FormBasicMeta";
            this.Text = "Empty MetaForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_FormClosing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
