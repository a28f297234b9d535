/*
 * A labelled text box whose meta properties are saved through MetaDataCreator, keyed by the
 * element id, but only while the component is in the runtime state. In the design state most
 * setters only store the value. In the assembly state, where the constructor leaves it, several
 * setters drop the value entirely. InitPropertyValuesToDefault switches to the runtime state for
 * its duration and registers the element with its parent form before filling in defaults. Caption,
 * Alias and ElementData feed each other, so the order in which they are assigned changes the
 * result.
 */
namespace nsMetaComponents
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using nsComponents;
    using nsEnums;
    using nsMetaObjects;
    using nsCommon;
    using nsInterfaces;

    [ToolboxBitmap(typeof(TextBox))]
    public class MetaTextBoxWithLabel : TextBoxWithLabel, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        protected string _dataProperty;
        protected string _elementData;
        protected MetaComponentState _state;
        protected Control _wndParent;
        protected string _dataDefault;
        protected int? _zIndex;

        /// <summary>
        /// -1 marks an unassigned id; the runtime ElementId getter throws while it stays -1.
        /// </summary>
        protected int _idElement = -1;

        /*Public Properties*/
        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return _state; }

            set { _state = value; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public virtual string ElementData
        {
            get { return _elementData; }

            set
            {
                // At runtime with no alias, the value goes through MetaComponentServices together
                // with a column type sized from MaxLength, for example VARCHAR(255) at the default
                // length. With an alias, or outside runtime, the value is stored as given.
                if (State == MetaComponentState.RuntimeMetaComponent && string.IsNullOrEmpty(Alias))
                    _elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, String.Format("VARCHAR({0})", MaxLength));
                else
                    _elementData = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get { return _dataProperty; }
            set
            {
                // Only the design and runtime states keep the value; in the assembly state the
                // assignment is dropped. At runtime the value is also written under _idElement, so
                // ElementId has to be set first.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                        _dataProperty = value;
                        break;
                    case MetaComponentState.RuntimeMetaComponent:
                        MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value);
                        _dataProperty = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData { get { return null; } set { } }
        
        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string DataDefault
        {
            get { return _dataDefault; }
            set
            {
                // Follows the same state rules as DataProperty: dropped in the assembly state,
                // also saved at runtime.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                        _dataDefault = value;
                        break;
                    case MetaComponentState.RuntimeMetaComponent:
                        MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", value);
                        _dataDefault = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale { get { return null; } set { } }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType { get { return ObjectType.GetFrom(this).Encoded; } }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // At runtime the local id is returned. In the design and assembly states the id is
                // read from the MetaElement in Tag; when Tag is null, design falls back to -1 and
                // assembly throws. Tag is cast directly, so a Tag of any other type throws
                // InvalidCastException.
                switch (State)
                {
                    case MetaComponentState.RuntimeMetaComponent:
                        if (_idElement == -1) throw new Exception("Neplatne id elementu!\n\n");
                        return _idElement;
                        
                    case MetaComponentState.DesignMetaComponent:
                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        return -1;

                    case MetaComponentState.AssemblyMetaComponent:
                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");

                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
            set
            {
                // Ignored in the assembly state, so an assembly-state component keeps -1 locally
                // and relies on Tag.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                    case MetaComponentState.RuntimeMetaComponent:
                        _idElement = value;
                        break;
                }
            }
        }
  
        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData { get { return true; } }

        [Browsable(false)]
        public Control ParentWnd
        {
            get { return _wndParent; }

            set
            {
                // Like ElementId, the parent is dropped in the assembly state.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                    case MetaComponentState.RuntimeMetaComponent:
                        _wndParent = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            get { return _zIndex; }
            set
            {
                // A null value is saved as an empty string, and 3 is saved as "3"; the local field
                // is updated in every state.
                if (State == MetaComponentState.RuntimeMetaComponent)
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value.HasValue? value.Value.ToString() : "");

                _zIndex = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                // Returns null whenever a debugger is attached, whatever Tag holds.
                return Debugger.IsAttached ? null : Tag as MetaElement;
            }
        }
  
        public MetaTextBoxWithLabel()
        {
            // Starting in the assembly state means the state-switched setters ignore values until
            // State is changed.
            _state = MetaComponentState.AssemblyMetaComponent;
            _idElement = -1;
            MaxLength = 255;
        }

        public virtual void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                // The earlier state is restored at the end, so the runtime writes happen only
                // during initialization. If any step throws, the catch rethrows without restoring
                // it, and State stays RuntimeMetaComponent.
                MetaComponentState tmp = State;
                State = MetaComponentState.RuntimeMetaComponent;
                
                if (!(wndParent is IMetaCreatorForm))
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");

                ParentWnd = wndParent;
                // This must come before DataProperty and the other runtime setters, which save
                // under _idElement.
                ElementId = idElement;

                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType);

                // Links this element to the parent form's element id, then hands the component to
                // the form's HandleDataTableRequirements before any data property is set.
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);
                ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, true);

                DataProperty = "Text";
                // A Name of "Text Box1" gives "textbox1", which at runtime with no alias then
                // passes through the ElementData conversion.
                ElementData = Name.Replace(" ", "").ToLower();
                // At runtime with no alias, the Caption setter assigns ElementData and Text again
                // from this value, replacing the value just set from the lowered Name.
                Caption = Name;
                MetaDataCreator.SetMetaProperty(idElement, "Caption", Caption, false);
   
                State = tmp;
            }
            catch (Exception e)
            {
                // Any failure is wrapped with the element id, and only the inner message text is
                // kept.
                throw new Exception(String.Format("Chyba pri inicializovani vlastnosti MetaTextBoxu s ID={0}\n\n", idElement) + e.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                MetaComponentServices.DestroyMetaComponentWithData(this, false);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" + e.Message);
            }
        }



    #region Delegovane properties
        [Browsable(false)]
        public override string Text { get { return base.Text; } set { base.Text = value; } }

        [Browsable(false)]
        [MetaProperty(true)]
        public string Name { get { return base.Name; } set { base.Name = value; } }

        [Browsable(true)]
        public int Width { get { return base.Width; } set { base.Width = value; } }

        [Browsable(true)]
        public int Height { get { return base.Height; } set { base.Height= value; } }

        [Browsable(false)]
        public Size Size { get { return base.Size; } set { base.Size = value; } }

        [Browsable(true)]
        public override string Caption
        {
            get { return base.Caption; }
            set
            {
                base.Caption = value;
                // At runtime with no alias, the caption also becomes ElementData, through its
                // runtime conversion, and the displayed Text.
                if (State == MetaComponentState.RuntimeMetaComponent && string.IsNullOrEmpty(Alias))
                {
                    ElementData = value;
                    Text = value;
                }
            }
        }


        [Browsable(true)]
        [DefaultValue(255)]
        public int MaxLength
        {
            // Backed by the inner TextBox, so the constructor's 255 matches the declared default.
            get { return TextBox.MaxLength; }
            set { TextBox.MaxLength = value; }
        }


        [Browsable(true)]
        public Color TextBoxBackColor
        {
            get { return TextBox.BackColor; }
            set { TextBox.BackColor = value; }
        }

        [Browsable(true)]
        public override string Alias
        {
            get { return base.Alias; }
            set
            {
                // At runtime, going from no alias to an alias removes the column named by the
                // current ElementData. Going from an alias back to none clears Alias first, then
                // assigns ElementData to itself so its setter rebuilds the value with Alias now
                // empty. Outside runtime only the alias is stored.
                if (State == MetaComponentState.RuntimeMetaComponent)
                {
                    if (string.IsNullOrEmpty(Alias))
                    {
                        if (!string.IsNullOrEmpty(value))
                            MetaDataCreator.RemoveColumnFromDataTable(ElementData);
                    }
                    else if (string.IsNullOrEmpty(value))
                    {
                        base.Alias = value;
                        ElementData = ElementData;
                    }
                }
                base.Alias = value;
            }
        }

        /// <summary>
        /// Write-only through IMetaComponent, forwarding to the inherited AccessRights.
        /// </summary>
        nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights { set { base.AccessRights = value; } }
        #endregion
    }
}
