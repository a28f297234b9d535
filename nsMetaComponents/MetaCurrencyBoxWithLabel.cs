/*
 * Sets up a currency entry box: the symbol box base is given a euro sign, and a format that groups
 * digits in threes with spaces and shows two decimals.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace nsMetaComponents
{
	[ToolboxBitmap(typeof(System.Windows.Forms.MaskedTextBox))]
	public class MetaCurrencyBoxWithLabel : MetaNumberBoxWithSymbolWithLabel, nsInterfaces.IMetaComponent, nsInterfaces.IMetaAnalysable, nsInterfaces.IAccessRights, nsInterfaces.IData
	{		
		#region Constructor / destructor

		/// <summary>
		/// The euro sign goes to the symbol box base as the shown symbol.
		/// </summary>
		public MetaCurrencyBoxWithLabel() : base("€")
		{
            TextBox.FormatString = "### ### ### ### ##0.#0";
        }

		#endregion

		#region Implementation of IMetaComponent interface

		nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights
		{	
			set
			{
				// This is the only setter the explicit interface member has, and it forwards to
				// the base access rights.
				base.AccessRights = value;
			}
		}

		#endregion
	}
}
