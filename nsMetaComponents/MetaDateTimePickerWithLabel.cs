/*
 * Wraps a labelled AdvancedDateEdit as a meta component whose behaviour depends on State. In
 * Creating, the ElementData, DataProperty, DataDefault and ZIndex setters also persist or derive
 * values through the metadata services under _idElement. In Idle they mostly just store the value,
 * and in Runtime most setters ignore it. InitPropertyValuesToDefault drives creation: it switches
 * to Creating, registers the element with its IMetaCreatorForm parent, sets ElementId before the
 * persisting setters that need it, fills defaults, then restores the previous state. At Runtime
 * the element's identity is read from the MetaElement held in Tag.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace nsMetaComponents
{
	[ToolboxBitmap(typeof(DateTimePicker))]
	public class MetaDateTimePickerWithLabel : nsComponents.ControlWithLabel<nsComponents.AdvancedDateEdit>, nsInterfaces.IMetaComponent, nsInterfaces.IMetaAnalysable, nsInterfaces.IAccessRights, nsInterfaces.IData
	{
		#region Private data

		string _dataProperty;
		string _elementData;
		string _dataDefault;
		/// <summary>
		/// -1 means no id has been assigned yet; the ElementId getter throws on it while in
		/// Creating.
		/// </summary>
		int _idElement = -1;
		nsEnums.MetaComponentState _state;
		Control _wndParent;
		nsComponents.AdvancedDateEdit _datePicker = null;
		protected int? _zIndex;
		#endregion

		#region Constructor / destructor
		public MetaDateTimePickerWithLabel()
		{
			// New instances start in Runtime, so setters that persist metadata do nothing until
			// InitPropertyValuesToDefault switches to Creating.
			_state = nsEnums.MetaComponentState.Runtime;
			_idElement = -1;

			// _datePicker is the date editor hosted by the labelled base, and every date property
			// below delegates to it.
			_datePicker = this.Control;
		}
		#endregion
		#region public properties
		#region IMetaComponent
		[MetaProperty(true), Browsable(false)]
		public nsEnums.MetaComponentState State
		{
			get { return _state; }
			set { _state = value; }
		}
		[MetaProperty(true), Browsable(true), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ElementData
		{
			get { return _elementData; }
			set
			{
				// Only while being created without an alias is the name run through the component
				// services, with TIMESTAMP as the type argument; otherwise the value is kept
				// verbatim.
				if (State == nsEnums.MetaComponentState.Creating && string.IsNullOrEmpty(this.Alias))
				{
					_elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "TIMESTAMP");
				}
				else
				{
					_elementData = value;
				}
			}
		}
		[MetaProperty(true), Browsable(true), ReadOnly(true)]
		public string ElementType
		{
			get
			{
				return nsCommon.ObjectType.GetFrom(this).Encoded;
			}
		}
		[MetaProperty(true), Browsable(true), ReadOnly(true)]
		public int ElementId
		{
			get
			{
				// Where the id comes from depends on State. Creating uses the locally assigned
				// _idElement, Idle and Runtime read the MetaElement in Tag, and Idle returns -1
				// rather than throwing when Tag is empty.
				switch (State)
				{
					case nsEnums.MetaComponentState.Creating:
						if (_idElement == -1)
						{
							throw new Exception("Neplatne id elementu!\n\n");
						}
						return _idElement;
					case nsEnums.MetaComponentState.Idle:
						if (this.Tag != null)
						{
							return ((nsMetaObjects.MetaElement)this.Tag).ElementId;
						}
						else
						{
							return -1;
						}
					case nsEnums.MetaComponentState.Runtime:
						if (this.Tag != null)
						{
							return ((nsMetaObjects.MetaElement)this.Tag).ElementId;
						}
						else
						{
							throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
						}
					default:
						throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
				}
			}
			set
			{
				// Writes in Runtime are silently ignored, so the id seen at runtime always comes
				// from Tag.
				switch (State)
				{
					case nsEnums.MetaComponentState.Idle:
					case nsEnums.MetaComponentState.Creating:
						_idElement = value;
						break;
				}
			}
		}
		[MetaProperty(true), Browsable(true), ReadOnly(true)]
		public string DataProperty
		{
			get { return _dataProperty; }
			set
			{
				switch (State)
				{
					case nsEnums.MetaComponentState.Idle:
						_dataProperty = value;
						break;
					// Persisting uses _idElement, so ElementId must be assigned before this setter
					// runs in Creating.
					case nsEnums.MetaComponentState.Creating:
						nsMetaObjects.MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value, true);
						_dataProperty = value;
						break;
					case nsEnums.MetaComponentState.Runtime:
						break;
					default:
						break;
				}
			}
		}
		[MetaProperty(true), Browsable(false)]
		public string DisplayData
		{
			get { return null; }
			set
			{
			}
		}
		[MetaProperty(true), Browsable(true), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string DataDefault
		{
			get { return _dataDefault; }
			set
			{
				switch (State)
				{
					case nsEnums.MetaComponentState.Idle:
						_dataDefault = value;
						break;
					case nsEnums.MetaComponentState.Creating:
						// An empty default is persisted as null rather than as an empty string,
						// while the field keeps the value as given.
						if (string.IsNullOrEmpty(value))
						{
							nsMetaObjects.MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", null, true);
						}
						else
						{
							nsMetaObjects.MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", value, true);
						}
						_dataDefault = value;
						break;
					case nsEnums.MetaComponentState.Runtime:
						break;
					default:
						break;
				}
			}
		}
		[MetaProperty(true), Browsable(false)]
		public string RefTabDale
		{
			// RefTabDale, like DisplayData above, is not used by this component: the getter
			// returns null and the setter discards the value.
			get { return null; }
			set
			{
			}
		}
		[MetaProperty(true), Browsable(false)]
		public bool HasData
		{
			get { return true; }
		}
		[Browsable(false)]
		public Control ParentWnd
		{
			get { return _wndParent; }
			set
			{
				// The parent window can be changed only outside Runtime; in Runtime the assignment
				// is ignored.
				switch (State)
				{
					case nsEnums.MetaComponentState.Idle:
					case nsEnums.MetaComponentState.Creating:
						_wndParent = value;
						break;
				}
			}
		}
		[MetaProperty(true), Browsable(false), ReadOnly(true)]
		public int MasterKeyFk
		{
			get;
			set;
		}
		#endregion

		#region IMetaComponent FORM SPECIFIC
		[MetaProperty(true), Browsable(true), ReadOnly(true)]
		public nsInterfaces.IMetaElement AnalyzedMetaElement
		{
			get
			{
				// With a debugger attached this always yields null, so analysis skips the element
				// while debugging.
				if (System.Diagnostics.Debugger.IsAttached) return null;

				return this.Tag as nsMetaObjects.MetaElement;
			}
		}
		[MetaProperty(true), Browsable(true), DefaultValue(null)]
		public int? ZIndex
		{
			get { return _zIndex; }
			set
			{
				if (State == nsEnums.MetaComponentState.Creating)
				{
					// In Creating, a null z-index is persisted as an empty string; the local field
					// is updated in every state.
					nsMetaObjects.MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "", true);
				}

				_zIndex = value;
			}
		}
		#endregion

		#region Developer's properties
		/// <summary>
		/// Width and Height only pass through to the base control so they appear in the property
		/// grid.
		/// </summary>
		[Browsable(true)]
		public int Width
		{
			get { return base.Width; }
			set { base.Width = value; }
		}
		[Browsable(true)]
		public int Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}

		[Browsable(false)]
		public new System.Drawing.Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}
		[Browsable(false)]
		public DateTime? Value
		{
			get
			{
				// A DateTime whose binary form is 0 (DateTime.MinValue with unspecified kind) is
				// the empty marker, and it reads back as null.
				if (_datePicker.DateTime.ToBinary() == 0) return null;
				return _datePicker.DateTime;
			}
			set
			{
				if (value == null)
				{
					// Clearing both the DateTime and EditValue leaves the editor blank while the
					// getter still sees the zero marker.
					_datePicker.DateTime = DateTime.FromBinary(0);
					_datePicker.EditValue = null;
				}
				else
				{
					_datePicker.DateTime = value.Value;
				}
			}
		}
		[Browsable(true)]
		public override string Caption
		{
			get
			{
				return base.Caption;
			}
			set
			{
				base.Caption = value;

				// While creating an unaliased element, the caption also becomes the element data,
				// so it passes through the TIMESTAMP path in the ElementData setter.
				if (State == nsEnums.MetaComponentState.Creating && string.IsNullOrEmpty(Alias))
				{
					ElementData = value;
					this.Text = value;
				}
			}
		}

		[Browsable(true)]
		public override string Alias
		{
			get
			{
				return base.Alias;
			}
			set
			{
				if (State == nsEnums.MetaComponentState.Creating)
				{
					// Only the first transition from no alias to an alias removes the element's
					// own data table column.
					if (string.IsNullOrEmpty(base.Alias))
					{
						//v nizsie uvedenej metode sa syncnu aj atributy elementu, ktore niesu nullable
						if (!string.IsNullOrEmpty(value)) nsMetaObjects.MetaDataCreator.RemoveColumnFromDataTable(ElementData);
					}
					else if (string.IsNullOrEmpty(value)) //odoberani vazby na dm, skopirujem si atributy z neho
					{
						// The alias is cleared first so that re-assigning ElementData sees an
						// empty Alias and derives the data name again through the component
						// services.
						base.Alias = value;
						this.ElementData = this.ElementData; //trochu neelegantne, ale je to vykonane taky
					}
				}

				// In every state and branch the new alias is stored at the end.
				base.Alias = value;
			}
		}
		[Browsable(false), DefaultValue(false)]
		public override bool? DataDefined
		{
			get { return _datePicker.DataDefined; }
		}
		#region Dev specific

		public nsComponents.AdvancedDateEdit DateEdit
		{
			get { return _datePicker; }
		}

		[Browsable(true), DefaultValue(false), Description("Príznak, či zobraziť upozornenie ak sa vyberie dátum v minulosti")]
		public bool ShowAlertForDateInPast
		{
			get { return this.DateEdit.ShowAlertForDateInPast; }
			set { this.DateEdit.ShowAlertForDateInPast = value; }
		}

		[Browsable(false)]
		public bool IsDateInFuture
		{
			get 
			{
				if (this.Value == null)
				{
					return false;
				}

				// Only the date parts are compared, against the local date, so a value later today
				// is not in the future. For example, with today the 5th, any time on the 6th gives
				// true and the 5th gives false.
				if (this.Value.Value.Date > DateTime.Now.Date)
				{
					return true;
				}

				return false;
			}
		}

		[Browsable(true), DefaultValue(nsEnums.DateTimePickerDisplayMode.DateWithTimePicker), Description("Mód zobrazovania dátum")]
		public nsEnums.DateTimePickerDisplayMode DisplayMode
		{
			get { return _datePicker.DisplayMode; }
			set { _datePicker.DisplayMode = value; }
		}

		#endregion
		#endregion
		#endregion

		#region Implementation of IMetaComponent
		nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights
		{
			set
			{
				base.AccessRights = value;
			}
		}
		public void InitPropertyValuesToDefault(int idElement, Control wndParent)
		{
			try
			{
				nsEnums.MetaComponentState currState = State;
				// Creating is entered so the setters below persist their values; the previous
				// state is restored after the defaults are in place.
				State = nsEnums.MetaComponentState.Creating;

				if (!(wndParent is nsInterfaces.IMetaCreatorForm))
				{
					throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
				}

				ParentWnd = wndParent;

				nsMetaObjects.MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);
				// Links this element to the parent's element id; this needs the parent cast, and
				// the check above has already confirmed the parent's type.
				nsMetaObjects.MetaDataCreator.AddMeleElements(idElement, ((nsInterfaces.IMetaComponent)wndParent).ElementId);

				((nsInterfaces.IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, true);
				// ElementId has to be set here, before DataProperty and DataDefault, because their
				// Creating branches persist under _idElement.
				ElementId = idElement;
				// Spaces are removed and the text lowercased, so a name like "Date Edit 1" becomes
				// "dateedit1" before the ElementData setter processes it.
				this.ElementData = this.Name.Replace(" ", "").ToLower();
				this.DataProperty = "Value";
				this.DataDefault = "$sysdate";
				// The Caption setter, with no alias set, also overwrites ElementData and Text with
				// this name.
				this.Caption = this.Name;
				nsMetaObjects.MetaDataCreator.SetMetaProperty(idElement, "Caption", this.Caption, false);

				State = currState;
			}
			catch (Exception exc)
			{
				// Any failure during initialisation is rethrown as a new exception with the inner
				// message appended.
				throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaDateTimePicker).\n\n" + exc.Message);
			}
		}
		public void Destroy()
		{
			try
			{
				// Removal, including the element's data, is handed to the component services with
				// false as the flag.
				MetaComponentServices.DestroyMetaComponentWithData(this, false);
			}
			catch (Exception exc)
			{
				throw new Exception("Chyba pri vymazavani komponentu (MetaDateTimePicker).\n\n" + exc.Message);
			}
		}
		#endregion
	}
}
