/*
 * Names, sentinel values and default limits for the metadata-driven UI: SQL parameter names,
 * $-prefixed meta variable tokens, table and column names, reserved element ids and default sizes
 * for generated controls. Every member is a const, so its value is inlined into each referencing
 * assembly, and changing one requires recompiling those assemblies as well.
 */
using System.Windows.Forms;

namespace nsConstants
{
    public class MetaConstants
    {
        public const string UnknownTextColumnValue = "?";
        public const string TextColumnName = "X_TEXT";
        public const string BoolGroupColumnName = "X_GROUP";
        public const string NoDataTableName = "[NO_DATA]";
        public const string NoKeyValue = "@nokeyvalue";

        /// <summary>
        /// These three carry the @ prefix, which matches DBConstants.SqlParameterPrefix.
        /// </summary>
        public const string MetaVariableRecordIdSqlParameter = "@recordid";
        public const string MetaVariableRefRecordIdSqlParameter = "@refrecordid";
        public const string MetaVariableLsonDataFilter = "@LsonDataFilter";

        /// <summary>
        /// Meta variable tokens start with $ rather than @, which keeps them apart from the SQL
        /// parameter names above.
        /// </summary>
        public const string MetaVariableSysdate = "$sysdate";
        public const string MetaVariableSourceTable = "$srctab";
        public const string MetaVariableCurrentUserId = "$userid";
        
        public const string MetaVariableCurrentUserName = "$username";
        /// <summary>
        /// The start and end tokens belong together as a pair.
        /// </summary>
        public const string MetaVariableRtf2TextStart = "$rtf2textstart";
        public const string MetaVariableRtf2TextEnd = "$rtf2textend";

        public const string MetaVariableDuration = "$duration";

        public const string ElementSignaturePrefix = "elementID_";
        public const string MultipleKey = "MULTIPLE_KEY";
        public const string UserFilterName = "USER_FILTER";
        public const string FixedFilterName = "FIXED_SQL_FILTER";

        public const string WindowCaptionPropertyName = "Text";
        public const string OpenOnConnectionPropertyName = "OpenOnConnection";
        public const string DataSourcePropertyName = "DataSource";

        /// <summary>
        /// Reserved negative element ids; they differ from each other and from
        /// MetaDataEditorFormElement below.
        /// </summary>
        public const int VoidElementId = -1;
        public const int SystemElementId = -2;

        public const int DummyRecord = 1;

        public const string MetaElementTable = "meta_element";
        /// <summary>
        /// This is the same sequence name as DBConstants.SessionSource, so keep both in step if it
        /// changes.
        /// </summary>
        public const string SessionSequencer = "app_log_sessionid_seq";

        public const string GridEmptyColumnName = "__empty_column";
        public const string DataTablePrefix = "DATA_";
        public const string MetaElementNamePrefix = "Meta";
        /// <summary>
        /// Upper-case forms of the isrecordclosed and issystemrecord entries in
        /// DBConstants.SystemColumnsInDataTable.
        /// </summary>
        public const string IsRecordClosedColumnName = "ISRECORDCLOSED";
        public const string IsSystemRecordColumnName = "ISSYSTEMRECORD";

        public const int DefaultZIndex = 0;
        public const string MetaNotificationEmailTypeTag = "E";

        /********************
        * Default constants *
        *********************/

        public const int VisibleIndexStep = 100;
        public const int MetaDataEditorFormElement = -10036;
        /// <summary>
        /// Both lengths are 1024 × 1024 = 1,048,576.
        /// </summary>
        public const int AdvancedRichEditRtfLength = 1048576;
        public const int MetaMultilineBoxMaxLength = 1048576;
        public const int MetaMultilineBoxMaxHeight = 100;
        public const int MetaMultilineBoxRTFMaxHeight = 100;
        public const ScrollBars MetaMultilineBoxScrollBars = ScrollBars.Vertical;

        /// <summary>
        /// Generated numeric up-down controls get a symmetric range from -999 to 999.
        /// </summary>
        public const int MetaNumericUpDownMin = -999;
        public const int MetaNumericUpDownMax = 999;

        public const int MetaTextBoxMaxLength = 255;
        public const int MetaEnumeratorKeyMaxLength = 255;
        public const string DefaultCurrecnySign = "€";
        public const string DefaultPercentageSign = "%";
        public const float ControlWithLabelCellLabelWidth = 75f;
        public const int FileBoxMaxFileSize = 10485760; // 10 MB

        /*************************
         * MetaCreator Constants *
         ************************/
        public const int FormMetaCreatorDefaultWidth = 364;
        /// <summary>
        /// Together with the width above, this gives a default form size of 364 by 273.
        /// </summary>
        public const int FormMetaCreatorDefaultHeight = 273;

        // FORM META ADVANCED GRID CONSTATNTS
        public const int DefaultMetaAdvancedGridWithLabelCellSize = 30;
        /// <summary>
        /// The font is written in the family, size, style text form that System.Drawing's
        /// FontConverter uses.
        /// </summary>
        public const string DefaultMetaAdvacedGridWithLabelFont = "Tahoma, 15.75pt, style=Bold";
    }
}
