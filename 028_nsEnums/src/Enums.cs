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

   public enum DisplayDataMode
   {
      DALEKNP,
      Raid,
      DALEK,
      AllData,
      IndependentAllData,
      NOTHING,
      None,
      SelectedData
   }

   public enum FilterContext
   {
      SPLITVIEW_LIST,
      SPLITVIEW_POPUP,
      NO_CONTEXT,
      AddExistingRecord,
      Normal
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

   public enum AppLogOperationType
   {
      Saving,
      LOAD_DATA,
      APP_DATA_LOAD,
      Change,
      CommonMDI_RefreshFormDependencies,
      DataRefresh,
      Delete,
      FormInitialize,
      FormShowData,
      Insert,
      InsertOrChange,
      LoadEssentialData,
      Loading,
      MetaData,
      Other,
      Refresh,
      SESSION,
      Save,
      ShowData,
      ViewClose,
      ViewOpen
   }

   public enum EGKType
   {
      Standard,
      Group,
      Simple,
      PL,
      Param,
      STANDARD = Standard,
      Today,
      CheckBox,
      Link
   }

   public enum AdvancedGridButtonAccessMode
   {
      Normal,
      Existing,
      ControlledByAccessRights,
      ReadAndWriteRestricted
   }

   public enum AdvancedControlEventReason
   {
      AdvancedControlEvent,
      AdvancedControlRestrictedEvent,
      ToolStripButtonExecution,
      UserFocusUpdating,
      None,
      KeyDown,
      KeyboardEventHandling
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
      None,
      NONE,
      Cache,
      Closing,
      FormSaveDataUpdate,
      FormSaveReferenceData,
      GetData,
      GuiCreation,
      InitializeFileAndDb,
      MetaDataLoad,
      No,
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
      OUTER
   }

   public enum OpenPLRecordMode
   {
      NOT_OPEN,
      OPEN_ONLY_WHILE_ONE_OBJECT,
      OPEN_ONLY_WITHIN_ONE_OBJECT,
      OPEN_ANY_TIME,
      PLRecordsOpenModal,
      Synchronously,
      None
   }

   public enum AdvancedControlComponentVisibility
   {
      ComponentDependentOnGridVScrollVisibilityOnReload,
      ComponentVisible,
      ComponentInvisible,
      ALWAYS,
      Auto,
      Default,
      Hide,
      None,
      ONE_COLUMN,
      Visible
   }

   [Flags]
   public enum ParentForeignKeysGroupKeyType
   {
      NORMAL = 0,
      PL = 1,
      Exclusive = 2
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
      FirstPosition
   }

   public enum DeleteMethod
   {
      SetRecordOfDeleted,
      SetRecordOfInvisible,
      BasicDelete
   }

   public enum ExportObjectType
   {
      ReportFunction,
      FillableDocument,
      Report
   }

   public enum DateTimePickerDisplayMode
   {
      Date,
      DateAndTime,
      DateWithTimePicker,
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
      Ascending,
      NoSorting
   }

   public enum GroupKeysListSelectionMode
   {
      None,
      Multiple,
      Unique,
      MultipleSelectionAllowed,
      SimpleSingleSelection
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
      RefreshOnAtMomentRequests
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

   public enum DeleteRecordMethod
   {
      DirectlyFromTable,
      TabNotPLClosedInvisibleOthersDeleted,
      AutomaticByRecordManager,
      SetRecordOfDeleted,
      SetRecordOfInvisible_Others
   }

   public enum SourceTableType
   {
      DATA_TABLE,
      DALE_ENTITY,
      ModifyDateTable = DATA_TABLE,
      RangeDataTable = DALE_ENTITY
   }

   public enum SelectionFormAddNewRecordMethod
   {
      None,
      CopyKeysFromOtherTable,
      InsertDaleRecordAfterSelectionFormClosed,
      InsertDaleRecordBeforeNewRecord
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
