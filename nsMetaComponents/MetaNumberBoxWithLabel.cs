/*
 * Turns the labelled text box into a numeric field: typing is limited to numbers, and Value
 * converts between the text and a nullable double using FormatString. While the element is being
 * created without an alias, its data name is derived with a double precision type. Initialisation
 * runs the base defaults first, then binds DataProperty to Value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace nsMetaComponents
{
	[ToolboxBitmap(typeof(MaskedTextBox))]
	public class MetaNumberBoxWithLabel : MetaTextBoxWithLabel, nsInterfaces.IMetaComponent, nsInterfaces.IMetaAnalysable, nsInterfaces.IAccessRights, nsInterfaces.IData
	{		
		#region Constructor / destructor
		public MetaNumberBoxWithLabel()
		{
			TextBox.AllowOnlyNumbers = true;
			// "G" is the general numeric format, so for example 12.5 is shown as 12.5 in the
			// current culture, with no fixed decimals or grouping.
			TextBox.FormatString = "G";
		}
		#endregion

		#region Overriden properties

		[MetaProperty(true), Browsable(true), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override string ElementData
		{
			get { return _elementData; }
			set
			{
				// Same rule as the text box: the data name is derived only while creating without
				// an alias, here with double precision as the type.
				if (State == nsEnums.MetaComponentState.Creating && string.IsNullOrEmpty(this.Alias))
				{
					_elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "double precision");
				}
				else
				{
					_elementData = value;
				}
			}
		}

		#endregion

		#region Implementation of IMetaComponent interface
		public override void InitPropertyValuesToDefault(int idElement, Control wndParent)
		{
			try
			{
				// The base sets the defaults and restores its state, so Creating is entered again
				// just long enough to persist DataProperty.
				base.InitPropertyValuesToDefault(idElement, wndParent);

				nsEnums.MetaComponentState currState = State;
				State = nsEnums.MetaComponentState.Creating;
                
                DataProperty = "Value";

				State = currState;
			}
			catch (Exception exc)
			{
				throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaNumberBox).\n\n" + exc.Message);
			}
		}
		#endregion

		#region DevLevel properties
		[Browsable(true)]
		public virtual double? Value
		{
			get
			{
				// Empty text and text that does not parse as a double in the current culture both
				// read as null.
				if (string.IsNullOrEmpty(Text))
					return null;

				double dTmpVal = 0;
				if (double.TryParse(this.Text, out dTmpVal))
					return dTmpVal;
				else
					return null;
			}
			set
			{
				if (value != null)
					Text = string.Format("{0:"+TextBox.FormatString+"}", value).Trim();
				else
					Text = string.Empty;
			}
		}

		[Browsable(true)]
		public string FormatString
		{
			get
			{
				return TextBox.FormatString;
			}
			set
			{
				TextBox.FormatString = value;
			}
		}
		#endregion

		#region Protected methods
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
		}
		#endregion
		
		#region Implementation of IMetaComponent FORM specific interface
		
		nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights
		{	
			set
			{
				base.AccessRights = value;
			}
		}
		#endregion
	}
}
