/*
 * A picture box bound to a stored file id, which also acts as a meta component in a form designer.
 * Its State decides what setters do: in Creating, most write metadata through MetaDataCreator; in
 * Idle they only store the field; in Runtime several are ignored. InitPropertyValuesToDefault
 * switches to Creating, checks that the parent is an IMetaCreatorForm, registers the element type
 * and its link to the parent, lets the form prepare its data table, then sets DataProperty and
 * ElementData. ElementData derives an INTEGER column unless an Alias links the element to a data
 * model, and the Alias setter removes or rebuilds that column.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace nsMetaComponents
{
	[ToolboxBitmap(typeof(PictureBox))]
	public class MetaPictureFileBox : nsComponents.PictureFileBox, nsInterfaces.IMetaComponent, nsInterfaces.IMetaAnalysable, nsInterfaces.IAccessRights, nsInterfaces.IData
	{
		#region Private data

		protected string _dataProperty;
		protected string _elementData;
		/// <summary>
		/// Used only while designing; in Idle and Runtime the ElementId getter takes the id from
		/// the MetaElement held in Tag instead.
		/// </summary>
		protected int _idElement = -1;
		protected nsEnums.MetaComponentState _state;
		protected Control _wndParent;
        protected string _dataDefault;
        protected int? _zIndex;
		#endregion

		#region Constructor / destructor
		public MetaPictureFileBox()
		{
			// Starting in Runtime means assignments to DataProperty, DataDefault, ElementId and
			// ParentWnd are dropped until the state is changed to Idle or Creating.
			_state = nsEnums.MetaComponentState.Runtime;
			_idElement = -1;
		}
		#endregion
		#region public properties
		#region IMetaComponent

		[MetaProperty(true), Browsable(false)]
		public nsEnums.MetaComponentState State
		{
			get { return _state; }
			// Setting State has no side effects of its own; it only selects how the other setters
			// behave.
			set { _state = value; }
		}
		[MetaProperty(true), Browsable(true), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string ElementData
		{
			get { return _elementData; }
			set
			{
				if (State == nsEnums.MetaComponentState.Creating && string.IsNullOrEmpty(this.Alias))
				{
					// The derived column is INTEGER because the bound property is FileId.
					_elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "INTEGER");
				}
				else
				{
					_elementData = value;
				}
			}
		}
		[MetaProperty(true), Browsable(false), ReadOnly(true)]
		public string DataProperty
		{
			get { return _dataProperty; }
			set
			{
				// Idle stores the value only. Creating writes metadata first and then the field,
				// so if SetMetaProperty throws, the field keeps its old value.
				switch (State)
				{
					case nsEnums.MetaComponentState.Idle:
						_dataProperty = value;
						break;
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
                        // Unlike the date picker, an empty default is passed to metadata unchanged
                        // rather than converted to null.
                        nsMetaObjects.MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", value, true);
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
			get { return null; }
			set
			{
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
				// The result depends on State. Example: with Tag null, Idle returns -1 but Runtime
				// throws.
				switch (State)
				{
					case nsEnums.MetaComponentState.Creating:
						// -1 means no id has been assigned yet during design.
						if (_idElement == -1)
						{
							throw new Exception("Neplatne id elementu!\n\n");
						}
						return _idElement;
					case nsEnums.MetaComponentState.Idle:
						if (this.Tag != null)
						{
							// Tag must hold a MetaElement; any other object makes this cast throw.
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
				// In Runtime the id comes from Tag, so assignments are dropped there.
				switch (State)
				{
					case nsEnums.MetaComponentState.Idle:
					case nsEnums.MetaComponentState.Creating:
						_idElement = value;
						break;
				}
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
				// A parent assigned in Runtime is never recorded.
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
        [MetaProperty(true), Browsable(true), DefaultValue(null)]
        public int? ZIndex
        {
            get { return _zIndex; }
            set
            {
                if (State == nsEnums.MetaComponentState.Creating)
                {
                    // A null ZIndex is persisted as an empty string. The field itself is set in
                    // every state, but metadata is written only in Creating.
                    nsMetaObjects.MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "", true);
                }

                _zIndex = value;
            }
        }
		#endregion

		#region IMetaComponent FORM SPECIFIC

		[MetaProperty(true), Browsable(true), ReadOnly(true)]
		public nsInterfaces.IMetaElement AnalyzedMetaElement
		{
			get
			{
				// Returns null while a debugger is attached, so the analysed element is invisible
				// in debug sessions.
				if (System.Diagnostics.Debugger.IsAttached) return null;

				return this.Tag as nsMetaObjects.MetaElement;
			}
		}
		#endregion
		#endregion

		#region Implementation of IMetaComponent
		public virtual void InitPropertyValuesToDefault(int idElement, Control wndParent)
		{
			try
			{
				// The previous state is restored only on success; after any exception, including a
				// failed parent check, the component stays in Creating.
				nsEnums.MetaComponentState currState = State;
				State = nsEnums.MetaComponentState.Creating;

				if (!(wndParent is nsInterfaces.IMetaCreatorForm))
				{
					throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
				}

				ParentWnd = wndParent;
				
				// Here the id is set before the metadata calls, unlike the date picker. Reading
				// ElementId in Creating state throws until this line runs.
				ElementId = idElement;
				// ElementType is recorded before AddMeleElements links this id to the parent's
				// ElementId. Casting the parent to IMetaComponent throws if the form does not
				// implement it.
				nsMetaObjects.MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);
				nsMetaObjects.MetaDataCreator.AddMeleElements(idElement, ((nsInterfaces.IMetaComponent)wndParent).ElementId);

				((nsInterfaces.IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, true);

				// The bound property is FileId, so the column holds a file id, not image data.
				DataProperty = "FileId";
				// The column name comes from the component name with spaces removed, in lower
				// case. Example: "Photo Box" becomes "photobox".
				ElementData = Name.Replace(" ", "").ToLower();

				// Restored only after DataProperty and ElementData have been written in Creating
				// state.
				State = currState;
			}
			catch (Exception exc)
			{
				// Every failure is rewrapped with the element id and the inner message as text;
				// the original exception object is not attached.
				throw new Exception(String.Format("Chyba pri inicializovani vlastnosti MetaTextBoxu s ID={0}\n\n", idElement) + exc.Message);
			}
		}
		public void Destroy()
		{
			try
			{
				// Any failure is rethrown with the inner message appended.
				MetaComponentServices.DestroyMetaComponentWithData(this, false);
			}
			catch (Exception exc)
			{
				throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" + exc.Message);
			}
		}
		/// <summary>
		/// Does nothing here; being virtual, it can be overridden by subclasses.
		/// </summary>
		public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
        }
		#endregion

		#region 

		[Browsable(false)]
		public override string Text
		{
			get
			{
				// Text always reads as null and ignores assignments; this component has no text
				// value.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Shadowed so that Name carries MetaProperty and stays hidden in the property grid; the
		/// value passes straight through to the base.
		/// </summary>
		[Browsable(false), MetaProperty(true)]
		public new string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		/// <summary>
		/// Width and Height are re-exposed so they show in the property grid, with values passed
		/// straight to the base.
		/// </summary>
		[Browsable(true)]
		public new int Width
		{
			get { return base.Width; }
			set { base.Width = value; }
		}
		[Browsable(true)]
		public new int Height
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
		[Browsable(true)]
		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;
			}
		}

		/// <summary>
		/// -1 is the designer default for FileId.
		/// </summary>
		[Browsable(true), DefaultValue(-1)]
		public new int FileId
		{
			get
			{
				return base.FileId;
			}
			set
			{
				base.FileId = value;
			}
		}
		[Browsable(true)]
		public int MaxFileSize
		{
			get { return base.MaxFileSize; }
			set { base.MaxFileSize = value; }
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
				// Outside Creating, the alias is just stored. In Creating, "" to "X" removes the
				// own column, "X" to "" rebuilds it, and "X" to "Y" only stores the new alias.
				if (State == nsEnums.MetaComponentState.Creating)
				{
					// As in the date picker, linking the first alias drops the component's own
					// column.
					if (string.IsNullOrEmpty(base.Alias))
					{
						//v nizsie uvedenej metode sa syncnu aj atributy elementu, ktore niesu nullable
						if (!string.IsNullOrEmpty(value)) nsMetaObjects.MetaDataCreator.RemoveColumnFromDataTable(ElementData);
					}
					else if (string.IsNullOrEmpty(value)) //odoberani vazby na dm, skopirujem si atributy z neho
					{
						// Clearing the alias first lets the ElementData setter re-derive an
						// INTEGER column.
						base.Alias = value;
						this.ElementData = this.ElementData; //trochu neelegantne, ale je to vykonane taky
					}
				}

				// Runs on every path, so when the alias is cleared it is assigned the same empty
				// value a second time.
				base.Alias = value;
			}
		}

		[Browsable(false), DefaultValue(false)]
		public override bool? DataDefined
		{
			// Read-only here; the value comes from the base control.
			get { return base.DataDefined; }
		}
		#endregion

		#region Implementation of IMetaComponent interface

		nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights
		{
			set
			{
				// The interface exposes only a setter, which forwards the access type to the base
				// control.
				base.AccessRights = value;
			}
		}

		#endregion
	}
}
