using DevExpress.XtraGrid.Views.Grid;
using nsEnums;
using System.Drawing;

namespace nsConstants
{
    public static class ComponentConstants
    {
        /// <summary>
        /// A 1 by 1 scale factor leaves control sizes unchanged.
        /// </summary>
        public static SizeF DefaultScaleFactor = new SizeF(1, 1);
        public static Point DefaultToolStripMostLeftLocation = new Point(0, 0);

        /// <summary>
        /// Zero is ignored and unlimited width is applied
        /// </summary>
        public const int DefaultSearchLookUpPopUpWidth = 0;

        /// <summary>
        /// Zero is ignored and unlimited height is applied
        /// </summary>
        public const int DefaultSearchLookUpPopUpHeight = 0;

        /// <summary>
        /// Margin in pixels kept inside the maximum window size.
        /// </summary>
        public const int MaxWindowSizeMargin = 4;
        public const int EnumeratorKeyMaxLength = 255;

        // Actually gridview best fit does not have any limit
        // However too big best fit column count slows down application too much
        public const int BestFitMaxRowCount = 1000;

        /// <summary>
        /// Number of rows fetched per page.
        /// </summary>
        public const int DefaultPagingBatchSize = 100;

        /// <summary>
        /// These are static fields rather than constants because Color values cannot be const, so
        /// they can be reassigned at run time.
        /// </summary>
        public static Color DefaultBackColorOnFocus = Color.FromArgb(242, 218, 96);
        public static Color DefaultBackColorOnDataRequired = Color.MistyRose;

        public const bool AutoExpandAllGroups = true;
        public const GroupFooterShowMode DefaultGroupFooterShowMode = GroupFooterShowMode.Hidden;

        public const int ControlWithLabelInnerMargin = 3;

        /// <summary>
        /// Groups digits in threes with spaces and always shows at least one integer digit.
        /// </summary>
        public const string DefaultCurrencyBoxFormatString = "### ### ### ### ##0.#0";
        public const string DefaultNumberBoxFormatString = "G";

        /// <summary>
        /// Plain DateTimePicker is the Windows Forms control, while this enum value comes from
        /// nsEnums.
        /// </summary>
        public const DateTimePickerDisplayMode DefaultDateTimePickerDisplayMode = DateTimePickerDisplayMode.TextAndDataEditColumn;
        
        public const string PasswordBoxTwoWayEncryptionKey = "<two-way-encryption-key>";
        /// <summary>
        /// One-way mode stores a hash, so the two-way key is used only when the mode is changed.
        /// </summary>
        public const EncryptionMode DefaultPasswordBoxEncryptionMode = EncryptionMode.OneWayEncryption;

        /// <summary>
        /// Hlavná verzia OS (5 = Windows XP), na ktorej sa neaktívny PictureFileBox nevykresľuje.
        /// </summary>
        public const int InvisibleReadonlyPictureHack_OSVersion = 5;
    }
}
