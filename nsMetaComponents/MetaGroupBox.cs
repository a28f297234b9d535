/*
 * A group box that takes part in form metadata as a container element with no data column. It
 * follows the same state-driven rules as the other meta components. The element id and parent are
 * stored only in Normal or Designing, ZIndex is persisted in Designing, and Runtime reads the id
 * from the MetaElement in Tag. Every data-related property returns null and discards writes, and
 * HasData is false. InitPropertyValuesToDefault registers the element under its parent with no
 * data table step, and Destroy removes the element's metadata by id.
 */
using System;
using System.Windows.Forms;
using nsEnums;
using System.ComponentModel;
using nsInterfaces;
using nsComponents;
using System.ComponentModel.Design;
using System.Drawing.Design;
using nsMetaObjects;
using nsCommon;

namespace nsMetaComponents
{
    [System.Drawing.ToolboxBitmap(typeof(GroupBox))]
    public class MetaGroupBox : BasicGroupBox, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        /// <summary>
        /// Current mode; it selects how the ElementId, ParentWnd, ZIndex and Alias setters behave.
        /// </summary>
        protected MetaComponentState _state;
        protected Control _wndParent;
        /// <summary>
        /// -1 until an id is assigned; reading ElementId in Designing throws while it is -1.
        /// </summary>
        protected int _idElement = -1;
        protected string _alias = string.Empty;
        protected int? _zIndex = null;

        #region Constructor

        public MetaGroupBox()
            : base()
        {
            // Starts in Runtime, so the id and parent setters ignore values until State changes.
            _state = MetaComponentState.Runtime;
            _idElement = -1;
            Alias = string.Empty;
        }

        #endregion

        #region IMetaComponent Members

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string ElementData
        {
            // A group box has no column: reads give null and writes are discarded, so the Alias
            // setter's self-assignment has no effect.
            get
            {
                return null;
            }
            set
            {
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            // No bound property; always null, and assignments are ignored.
            get
            {
                return null;
            }
            set
            {
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string DataDefault
        {
            // No default value is kept; reads give null and writes are discarded.
            get
            {
                return null;
            }
            set
            {
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            get
            {
                // Computed on every read by ObjectType.GetFrom; nothing is stored.
                ObjectType type = ObjectType.GetFrom(this);
                return type.Encoded;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // The source of the id depends on State. Designing returns the stored id and
                // throws while it is -1. Normal reads the MetaElement in Tag, or gives -1 without
                // a Tag. Runtime throws when Tag is null. A Tag of another type makes the cast
                // throw InvalidCastException.
                switch (State)
                {
                    case MetaComponentState.Designing:
                        if (_idElement == -1)
                        {
                            throw new Exception("Neplatne id elementu!\n\n");
                        }
                        return _idElement;
                    case MetaComponentState.Normal:
                        if (this.Tag != null)
                        {
                            return ((MetaElement)Tag).ElementId;
                        }
                        else
                        {
                            // The component must be dynamic - do nothing
                            return -1;
                        }
                    case MetaComponentState.Runtime:
                        if (this.Tag == null)
                        {
                            throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                        }
                        return ((MetaElement)(this.Tag)).ElementId;
                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
            set
            {
                // Normal and Designing store the id; Runtime discards it. Normal reads from Tag
                // anyway, so the stored id only matters in Designing.
                switch (State)
                {
                    case MetaComponentState.Normal:
                        _idElement = value;
                        break;
                    case MetaComponentState.Designing:
                        _idElement = value;
                        break;
                    default:
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            get
            {
                // False marks the group box as holding no data of its own.
                return false;
            }
        }

        [Browsable(false)]
        public Control ParentWnd
        {
            set
            {
                // Assignments made in Runtime are ignored and the previous parent is kept.
                switch (State)
                {
                    case MetaComponentState.Normal:
                        _wndParent = value;
                        break;
                    case MetaComponentState.Designing:
                        _wndParent = value;
                        break;
                    default:
                        break;
                }
            }
            get
            {
                return _wndParent;
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                // Returns null while a debugger is attached. Otherwise it returns Tag when it is a
                // MetaElement, and null for any other Tag.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return null;
                }
                else
                {
                    return this.Tag as MetaElement;
                }
            }
        }

        [Browsable(true)]
        public string Alias
        {
            get
            {
                return _alias;
            }
            // Only design mode acts. Setting an alias while none is set, RemoveColumnFromDataTable is called with
            // ElementData, which is always null on this type. When an existing alias is cleared,
            // it is cleared before the ElementData self-assignment, which does nothing here.
            set
            {
                if (State == MetaComponentState.Designing)
                {
                    if (String.IsNullOrEmpty(_alias))
                    {
                        if (!String.IsNullOrEmpty(value)) MetaDataCreator.RemoveColumnFromDataTable(ElementData);
                    }
                    else if (String.IsNullOrEmpty(value))
                    {
                        _alias = value;
                        ElementData = ElementData;
                    }
                }
                _alias = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
		[DefaultValue(null)]
        public int? ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                // In design mode the value is persisted as text under _idElement, with null stored
                // as an empty string; for example, 12 becomes "12".
                if (State == MetaComponentState.Designing)
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", (value == null ? "" : value.Value.ToString()), true);
                _zIndex = value;
            }
        }

        /// <summary>
        /// Explicit IMetaComponent implementation: it is reachable only through that interface and
        /// forwards the rights to AccessRights on BasicGroupBox.
        /// </summary>
        ElementAccessType IMetaComponent.AccessRights
        {
            set
            {
                base.AccessRights = value;
            }
        }

        #endregion

        #region InitPropertyValuesToDefault

        /// <summary>
        /// Sets up a newly placed group box in design mode. Unlike the check box, it stores the id
        /// last, after ElementType is persisted and the element is registered. This works because
        /// those calls take idElement directly. No data table requirements are handled and no data
        /// defaults are set. If any step throws, the saved State is not restored, and the error is
        /// rethrown with a prefixed message.
        /// </summary>
        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                // Save actual state
                MetaComponentState actualState = this.State;

                // Set state to Designing
                this.State = MetaComponentState.Designing;

                // Check parent type
                if ((wndParent is IMetaCreatorForm) == false)
                {
                    // A parent that is not an IMetaCreatorForm stops setup before any metadata is
                    // written.
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                }

                // Set parent control
                this.ParentWnd = wndParent;

                // Set ElementType
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);

                // add to MetaElements
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);

                // Set id element
                this.ElementId = idElement;

                // Return state to the actual value
                this.State = actualState;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaGroupBox).\n\n" + ex.Message);
            }
        }

        #endregion

        #region Destroy

        /// <summary>
        /// Reads ElementId in the current State. Destroy therefore throws in Designing while the id
        /// is -1, or in Runtime without a Tag, and either error is rethrown with this component's
        /// prefix.
        /// </summary>
        public void Destroy()
        {
            try
            {
                // remove MetaElement row and all rows under it
                MetaDataCreator.RemoveMetaElement(this.ElementId);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaGroupBox).\n\n" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Empty virtual method with an EventHandler-compatible signature; subclasses can override
        /// it.
        /// </summary>
        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {}

        #region Hided Properties

        /// <summary>
        /// Always false; kept out of the property grid.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool HasDataValue
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Width, Height and Size forward to the base and only change their Browsable setting. They
        /// are not overrides, so they apply only when the control is used through the MetaGroupBox
        /// type.
        /// </summary>
        [Browsable(true)]
        public int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        [Browsable(true)]
        public int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        [Browsable(false)]
        public System.Drawing.Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        #endregion
    }
}
