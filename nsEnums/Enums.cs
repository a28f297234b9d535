using System;

namespace nsEnums
{
   /// <summary>
   /// A meta component is in one of three states, and each part names them in its own words:
   /// Exploiter while its properties are loaded from the metadata (they are stored as they are; the
   /// element id comes from the Tag, or -1), Design while the creator edits it on its surface (a set
   /// property is written to the metadata; the creator gives the element id), Runtime in a running
   /// window (the element id comes from the Tag, which must be there).
   /// </summary>
   public enum MetaComponentState
   {
      Exploiter,
      AnalysableDESIGN = Exploiter,
      DesignMetaComponent = Exploiter,
      DESIGNRESIZED = Exploiter,
      Edit = Exploiter,
      esConstruction = Exploiter,
      Idle = Exploiter,
      MetaDesign = Exploiter,
      Normal = Exploiter,
      Redesign = Exploiter,
      RunTime = Exploiter,
      Design,
      Create = Design,
      Creating = Design,
      Creator = Design,
      Debug = Design,
      DESIGN = Design,
      Designer = Design,
      DesignerObject = Design,
      Designing = Design,
      esDesign = Design,
      // a panel records the elements dropped into it while it is designed
      Final = Design,
      ParseTreeDesigner = Design,
      Ready = Design,
      RuntimeMetaComponent = Design,
      Runtime,
      AnalysisRunTime = Runtime,
      AssemblyMetaComponent = Runtime,
      DesignMode = Runtime,
      esRun = Runtime,
      Initialized = Runtime,
      Run = Runtime,
      RUNTIME = Runtime,
      RuntimeWithActiveNotificationMessage = Runtime
   }

   public enum ElementAccessType
   {
      None = 0,
      NONE = None,
      Null = None,
      NotDefined = None,
      Hidden = 1,
      Forbidden = 2,
      FORBIDDEN = Forbidden,
      ViewOnly = 3,
      READ_ONLY = ViewOnly,
      Read = ViewOnly,
      VISIBLE = ViewOnly,
      DeleteOnly = 4,
      ChangeOwnRecord = 5,
      WriteWhereUserIsAuthor = ChangeOwnRecord,
      ChangeOnly = 7,
      ENABLED = ChangeOnly,
      // A meta window applies the rights by the names of its switch (IsExternal, ChangeOnly, ...) and
      // enables saving by All and WriteAllWhereUserIsAuthor: full access is the highest right, and
      // writing a new record only is ChangeOnly (both test IsNewRecord).
      WriteAllWhereUserIsAuthor = ChangeOnly,
      IsExternal = 9,
      All = IsExternal,
      AllAccess = All
   }

   public enum TriState
   {
      Default,
      True,
      False
   }

   /// <summary>
   /// What a referencing element shows, named by the data services in their own words: SelectedData
   /// (DALEK) the records linked to the parent in the link table; AllData (NOTHING, None) all records,
   /// with no link table; IndependentAllData (DALEKNP, Raid) all records whatever the parent, each
   /// with its link to the parent kept in the link table.
   /// </summary>
   public enum DisplayDataMode
   {
      SelectedData,
      DALEK = SelectedData,
      AllData,
      NOTHING = AllData,
      None = AllData,
      IndependentAllData,
      DALEKNP = IndependentAllData,
      Raid = IndependentAllData
   }

   /// <summary>
   /// A window's list (Normal) and data read outside a window (NO_CONTEXT) take the list's filters; the
   /// selection window (AddExistingRecord) takes the popup's.
   /// </summary>
   public enum FilterContext
   {
      SPLITVIEW_LIST,
      SPLITVIEW_POPUP,
      NO_CONTEXT = SPLITVIEW_LIST,
      AddExistingRecord = SPLITVIEW_POPUP,
      Normal = SPLITVIEW_LIST
   }

   /// <summary>
   /// Horizontal: label above the control (one column, two rows); Vertical: label left of the control
   /// (two columns, one row). The other names are the arrangements the components ask for by their own
   /// names: a multiline box's label row above its text (Winform, Default), a grid or rich-text editor
   /// beside its label (LabelLeftControlRight, Nested).
   /// </summary>
   public enum ControlWithLabelLayout
   {
      Horizontal,
      Vertical,
      Winform = Horizontal,
      Default = Horizontal,
      LabelLeftControlRight = Vertical,
      Nested = Vertical
   }

   /// <summary>
   /// The operation types AppLog has a log level for; the other names the callers use stand for one of them.
   /// </summary>
   public enum AppLogOperationType
   {
      Change,
      Delete,
      Insert,
      InsertOrChange,
      Other,
      Refresh,
      Save,
      ViewClose,
      ViewOpen,
      Saving = Save,
      FormInitialize = ViewOpen,
      LOAD_DATA = Refresh,
      CommonMDI_RefreshFormDependencies = Refresh,
      DataRefresh = Refresh,
      FormShowData = Refresh,
      LoadEssentialData = Refresh,
      Loading = Refresh,
      ShowData = Refresh,
      APP_DATA_LOAD = Other,
      MetaData = Other,
      SESSION = Other
   }

   /// <summary>
   /// A key combination is standard or parametric (PL). Today and Link name the standard one: parent
   /// elements are looked up only by it, and a link the creator adds between data tables is one. A grid's
   /// groups are its standard combinations too: the group choice (Group) hands them to the link rows,
   /// which take only standard ones; a row's X_GROUP columns, read for CheckBox, are made for the
   /// standard ones; group editing compares Simple ones.
   /// </summary>
   public enum EGKType
   {
      Standard,
      STANDARD = Standard,
      Today = Standard,
      Link = Standard,
      Group = Standard,
      Simple = Standard,
      CheckBox = Standard,
      Param,
      PL = Param
   }

   /// <summary>
   /// Normal: the buttons follow their own settings (which the access rights set); Existing: the
   /// selection window's grid, where the InExisting settings apply.
   /// </summary>
   public enum AdvancedGridButtonAccessMode
   {
      Normal,
      Existing,
      ControlledByAccessRights = Normal,
      ReadAndWriteRestricted = Existing
   }

   /// <summary>
   /// The selection window tells a grid's edit by its reason: the toolbar button (AdvancedControlEvent)
   /// opens the record, Enter in the grid (AdvancedControlRestrictedEvent) confirms the selection.
   /// </summary>
   public enum AdvancedControlEventReason
   {
      ToolStripButtonExecution,
      AdvancedControlEvent = ToolStripButtonExecution,
      KeyboardEventHandling,
      AdvancedControlRestrictedEvent = KeyboardEventHandling,
      UserFocusUpdating,
      None,
      KeyDown
   }

   public enum DefaultAction
   {
      ViewRecord,
      EditRecord,
      None,
      EditParametricRecord,
      EditRecordAndEditParametricRecord,
      EditParametricRecordAndEditRecord,
      // The meta window and the grid with label name the same actions in their own words: the default
      // is the grid's ViewRecord (the edit button decides), and PL is the parametric record.
      Default = ViewRecord,
      EditRecordAndPLRecord = EditRecordAndEditParametricRecord,
      EditPLRecord = EditParametricRecord,
      EditPLRecordAndEditRecord = EditParametricRecordAndEditRecord,
      ActivatedToolStripButtonEditClick = ViewRecord
   }

   /// <summary>
   /// How a new record's valid-from is set: the meta window and the data services name the same four
   /// ways in their own words; a grid's default (EmptyRecord, AutoNewRowHandler) is the first.
   /// </summary>
   public enum RecordCreation
   {
      UseValidFromAsDefault,
      SYSTEM_DEFAULTS = UseValidFromAsDefault,
      EmptyRecord = UseValidFromAsDefault,
      AutoNewRowHandler = UseValidFromAsDefault,
      UseTransparentDateAsValidFrom,
      DEFAULTS_IN_RECORD = UseTransparentDateAsValidFrom,
      UseSystemDateTime,
      DEFAULTS_IN_TASKSTAMP = UseSystemDateTime,
      SaveParentRecordValuesAsDefault,
      TASKFLOW_DEFAULTS = SaveParentRecordValuesAsDefault
   }

   /// <summary>
   /// AppFilter names its type by the filter's name (USER_FILTER, FIXED_SQL_FILTER, any other: a filter
   /// offered to the user); the filter collections ask for USER, FIXED and OFFER.
   /// </summary>
   public enum FilterType
   {
      FIXED,
      FixedSql = FIXED,
      OFFER,
      RowProperty = OFFER,
      USER,
      Custom = USER
   }

   public enum AppLogOperationInfo
   {
      NONE,
      None = NONE,
      No = NONE,
      Cache,
      Closing,
      FormSaveDataUpdate,
      FormSaveReferenceData,
      GetData,
      GuiCreation,
      InitializeFileAndDb,
      MetaDataLoad,
      REFERENCED_DATA,
      UNIQUE_ID_DATA
   }

   public enum ParentForeignKeyType
   {
      CONSTANT,
      SOURCE,
      DEST,
      PersistentKey,
      COMBINATION,
      // the parent's destination key: the referenced record's id as the parent sees it
      OUTER = DEST
   }

   /// <summary>
   /// The grids' default (PLRecordsOpenModal, Synchronously) opens the parametric windows of a record
   /// added alone; an element other than a grid (None) opens none.
   /// </summary>
   public enum OpenPLRecordMode
   {
      NOT_OPEN,
      None = NOT_OPEN,
      OPEN_ONLY_WHILE_ONE_OBJECT,
      PLRecordsOpenModal = OPEN_ONLY_WHILE_ONE_OBJECT,
      Synchronously = OPEN_ONLY_WHILE_ONE_OBJECT,
      OPEN_ONLY_WITHIN_ONE_OBJECT,
      OPEN_ANY_TIME
   }

   /// <summary>
   /// Default, Auto and None are the defaults that the grid and combo box wrappers declare for the
   /// value of the control they wrap: the grid's ComponentDependentOnGridVScrollVisibilityOnReload and
   /// the combo box's ALWAYS.
   /// </summary>
   public enum AdvancedControlComponentVisibility
   {
      ComponentDependentOnGridVScrollVisibilityOnReload,
      Default = ComponentDependentOnGridVScrollVisibilityOnReload,
      ComponentVisible,
      Visible = ComponentVisible,
      ComponentInvisible,
      Hide = ComponentInvisible,
      ALWAYS,
      Auto = ALWAYS,
      None = ALWAYS,
      ONE_COLUMN
   }

   [Flags]
   public enum ParentForeignKeysGroupKeyType
   {
      NORMAL = 0,
      PL = 1,
      // the meta window's name for the keys of a parametric window it opens or copies
      Exclusive = PL
   }

   public enum DataColumnState
   {
      Added,
      Renamed,
      Deleted,
      New,
      Normal
   }

   public enum DataChangedOrMustSaveDataTestType
   {
      Change,
      MustSave
   }

   public enum AdvancedGridColumnEmptyValuesSortMode
   {
      Ascending,
      Descending,
      Standard,
      // empty values first in an ascending sort, where the standard comparison puts them
      FirstPosition = Standard
   }

   public enum DeleteMethod
   {
      SetRecordOfDeleted,
      SetRecordOfInvisible,
      BasicDelete = SetRecordOfDeleted
   }

   public enum ExportObjectType
   {
      ReportFunction,
      FillableDocument,
      Report = ReportFunction
   }

   public enum DateTimePickerDisplayMode
   {
      Date,
      DateAndTime,
      DateWithTimePicker = DateAndTime,
      TextAndDataEditColumn
   }

   public enum SourceTablesSelection
   {
      NOTHING,
      ANYTHING,
      // the tables a column reads need no selection of their own: their time stamps are kept
      NotRequired = ANYTHING
   }

   public enum FormClosedExecution
   {
      None,
      DeletedRecord,
      OnlyReloadReferencingControl
   }

   public enum GroupKeysListSortMode
   {
      None,
      Alphabetical,
      Indexed,
      Ascending = Alphabetical,
      // in the order of the groups' index
      NoSorting = Indexed
   }

   public enum GroupKeysListSelectionMode
   {
      None,
      Multiple,
      Unique,
      MultipleSelectionAllowed = Multiple,
      SimpleSingleSelection = Unique
   }

   public enum AdvancedGridStyle
   {
      TableTopic,
      LotusNotesStyle,
      Default
   }

   public enum AdvancedGridRefreshMode
   {
      NoReloadOnReload,
      ReloadOnEveryReloadOperationExceptChangedFilterValues,
      ReloadOnEveryReloadOperation,
      ReloadOnEveryReloadOperationAndEveryFilterValuesChange,
      RefreshOnAtMomentRequests = ReloadOnEveryReloadOperation
   }

   public enum AppDatabasesCreationResult
   {
      Unknown,
      OK,
      Ok = OK,
      UserExists,
      DBExists,
      Error
   }

   /// <summary>
   /// DirectlyFromTable deletes the record itself (SetRecordOfDeleted); AutomaticByRecordManager lets
   /// the meta window choose by the element (TabNotPLClosedInvisibleOthersDeleted).
   /// </summary>
   public enum DeleteRecordMethod
   {
      DirectlyFromTable,
      SetRecordOfDeleted = DirectlyFromTable,
      TabNotPLClosedInvisibleOthersDeleted,
      AutomaticByRecordManager = TabNotPLClosedInvisibleOthersDeleted,
      SetRecordOfInvisible_Others
   }

   public enum SourceTableType
   {
      DATA_TABLE,
      DALE_ENTITY,
      ModifyDateTable = DATA_TABLE,
      RangeDataTable = DALE_ENTITY
   }

   /// <summary>
   /// The meta window links the records chosen in the selection window once it closes
   /// (CopyKeysFromOtherTable); linking a new record before it opens has no code there (None).
   /// </summary>
   public enum SelectionFormAddNewRecordMethod
   {
      None,
      InsertDaleRecordBeforeNewRecord = None,
      CopyKeysFromOtherTable,
      InsertDaleRecordAfterSelectionFormClosed = CopyKeysFromOtherTable
   }

   public enum EmailApi
   {
      Gateway,
      CrEmail,
      DevExpress
   }

   public enum HighlightOnFocusMode
   {
      LabelBackground,
      LabelAndControlBackground,
      LabelBackgroundAndControlBackgroundOrUnderline,
      Default,
      HighlightAllTime
   }

   public enum LayoutTemplate
   {
      Default,
      InputWithLabelCentered
   }

   public enum AutoSizeSetup
   {
      OverControl,
      OverLabel,
      None
   }

   public enum EncryptionMode
   {
      Fast,
      OneWayEncryption
   }

   public enum PictureResizeMode
   {
      Ask,
      Resize,
      Reject
   }

   public enum OnDemandData
   {
      AllProperties,
      AllElements
   }

   public enum FindComponentMode
   {
      NonEmpty,
      All,
      Empty
   }

   // Element ids of a customer's document window (not in this repository): distinct placeholder values.
   public enum MetaComponent
   {
      DocumentValidityDate_DatePicker = 66001,
      DocumentSideEnumerator_Enumerator,
      DocumentNumber_TextBox
   }

   public enum DataType
   {
   }

   public enum WindowsKeys
   {
      VK_RETURN = 0x0D,
      Enter = VK_RETURN,
      VK_ESCAPE = 0x1B,
      Esc = VK_ESCAPE,
      VK_SPACE = 0x20,
      VK_A = 0x41
   }

   public enum ESpecialElementId
   {
      AppTimedEmails
   }

   // Element ids of customers' invoice and order windows (not in this repository): distinct placeholder values.
   public enum ControlEnum
   {
      FormInputVystupneFaktury_CisloObjednavky = 67001,
      FormInputVystupneFaktury_UhradenaZaloha,
      FormMetaEltaTro_Logo,
      FormMetaVstupnaFaktura_DatumPodatia,
      FormMetaVstupnaFaktura_Dodavatel,
      FormMetaVstupnaFaktura_KontaktnaOsoba_DIC,
      FormMetaVstupnaFaktura_KontaktnaOsoba_ICDPH,
      FormMetaVstupnaFaktura_KontaktnaOsoba_ICO,
      FormMetaVstupnaFaktura_KontaktnaOsoba_Meno,
      FormMetaVstupnaFaktura_KontaktnaOsoba_Mesto,
      FormMetaVstupnaFaktura_KontaktnaOsoba_PSC,
      FormMetaVstupnaFaktura_KontaktnaOsoba_Priezvisko,
      FormMetaVstupnaFaktura_KontaktnaOsoba_Ulica
   }

   public enum PlParentMetaData
   {
      RefTabDale,
      DataValidFromColumn,
      DataValidToColumn
   }

}
