/*
 * Sets up a percentage entry box: the symbol box base is given a percent sign, and values use the
 * general numeric format.
 */
namespace nsMetaComponents
{
	public class MetaPercentageBoxWithLabel : MetaNumberBoxWithSymbolWithLabel, nsInterfaces.IMetaComponent, nsInterfaces.IMetaAnalysable, nsInterfaces.IAccessRights, nsInterfaces.IData
	{
		#region Constructor / destructor

		public MetaPercentageBoxWithLabel() : base("%")
		{
            // Overrides the base format with "G", so no fixed decimals are shown.
            TextBox.FormatString = "G";
		}

		#endregion

		nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights
		{
			set { base.AccessRights = value; }
		}
	}
}
