using System;

namespace nsEnums
{
   public enum MetaComponentState
   {
      // The first member is the state of a component under construction (the default of its field).
      AssemblyMetaComponent,
      RuntimeMetaComponent,
      DesignMetaComponent,
      ParseTreeDesigner,
      Design,
      Runtime,
      Designing,
      Normal,
      DesignerObject,
      Designer,
      Redesign,
      DESIGN,
      RUNTIME,
      DESIGNRESIZED,
      Creating,
      Idle,
      Run,
      RuntimeWithActiveNotificationMessage,
      RunTime,
      AnalysisRunTime,
      esDesign,
      esConstruction,
      esRun,
      Create,
      MetaDesign,
      AnalysableDESIGN,
      Debug,
      Creator,
      Ready,
      Exploiter,
      Final,
      Initialized,
      DesignMode,
      Edit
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

   public enum RecordCreation
   {
      UseValidFromAsDefault,
      UseTransparentDateAsValidFrom,
      UseSystemDateTime,
      SaveParentRecordValuesAsDefault,
      SYSTEM_DEFAULTS,
      DEFAULTS_IN_RECORD,
      DEFAULTS_IN_TASKSTAMP,
      TASKFLOW_DEFAULTS,
      EmptyRecord,
      AutoNewRowHandler
   }

   public enum FilterType
   {
      FIXED,
      OFFER,
      USER,
      Custom,
      FixedSql,
      RowProperty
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
      NotRequired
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

   public enum MetaComponent
   {
      DocumentValidityDate_DatePicker,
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

   public enum ControlEnum
   {
      FormInputVystupneFaktury_CisloObjednavky,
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
