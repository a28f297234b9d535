namespace nsComponents
{
    /// <summary>
    /// Stĺpec typu "Text", voliteľná šírka so základným nastavením filtrovania
    /// </summary>
    public class AdvancedGridTextColumn : AdvancedGridColumn
    {
        /// <summary>
        /// The collection creates this type for columns it builds by itself.
        /// </summary>
        public AdvancedGridTextColumn() : base()
        {
        }

        public AdvancedGridTextColumn(string name,
                                      string caption,
                                      string fieldName,
                                      int visibleIndex) : base(name, caption, fieldName, visibleIndex)
        {
        }
    }
}
