/*
 * A multiline text field with a caption label that plugs into the meta-form system. In Designer
 * state its metadata setters write each change through MetaDataCreator under the element id. In
 * RunTime they only keep the value. InitPropertyValuesToDefault has to run first when the creator
 * adds the box: it binds parent and id, records the type, registers the element under its parent
 * and seeds DataProperty, ElementData and Caption. While no Alias is set, Caption and Alias keep
 * ElementData in step with the label, and OnLayout keeps a fixed-height label row above the text
 * area in the Winform layout.
 */
namespace nsMetaComponents
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using nsMetaObjects;
    using nsEnums;
    using nsInterfaces;
    using nsMetaEditors;
    using nsCommon;
    using nsComponents;
    using System.ComponentModel.Design;

    [ToolboxBitmap(typeof(ListBox))]
    public class MetaMultilineBox : ControlWithLabel<AdvancedTextBox>, IMetaComponent
    {
        #region METAPROPERTIES

        #region VARIABLES

        // Databind
        protected string _dataProperty;
        protected string _elementData;
        /// <summary>
        /// Starts in RunTime, so DataProperty and DataDefault only store their value, and ElementId
        /// reads from Tag until State changes.
        /// </summary>
        protected MetaComponentState _state = MetaComponentState.RunTime;

        /// <summary>
        /// Assigned only through ParentWnd, and only in RunTime or Designer state.
        /// </summary>
        protected Control _wndParent;

        // Data
        /// <summary>
        /// Hodnota je zadavana ak komponent nie je naviazany na sql 'stlpec'
        /// 
        /// </summary>
        protected string _dataDefault;
                

        /// <summary>
        /// Same object as base.Control, so the forwarding properties below (MaxLength, ScrollBars,
        /// AcceptsTab…) all act on the one box the label sits beside.
        /// </summary>
        protected AdvancedTextBox _textBox;
        public MetaMultilineBox() 
        {            
            // -1 means no element id yet; the ElementId getter throws for it in Designer state.
            _idElement = -1;
            // Layout ends as Default at the end of the constructor, so OnLayout's Winform branch
            // only applies if Layout is later set to Winform again.
            Layout = ControlWithLabelLayout.Winform;
            // Height in pixels of the absolute label row that OnLayout builds in the Winform
            // layout.
            this._fLabelCellHeight = 20;

            _state = MetaComponentState.RunTime;
            _idElement = -1;

            this._textBox = base.Control;

            this._textBox.Multiline = true;
            this._textBox.Dock = DockStyle.Fill;
            // With Multiline on and AcceptsTab off, Tab moves focus to the next control instead of
            // inserting a tab character.
            this._textBox.AcceptsTab = false; 
            
            this.UpdateCellPositions(0, 0, 0, 1);
            // 1024*1024 characters, matching the DefaultValue attribute on MaxLength so the
            // designer sees it as unchanged.
            this.MaxLength = 1024*1024;
            // 100 matches the DefaultValue on Height; the next two settings likewise match their
            // DefaultValue attributes.
            this.Height = 100;
            this.SelectAllAfterClick = false;
            this.ScrollBars = ScrollBars.Vertical;
            this.Layout = ControlWithLabelLayout.Default;

            // vsetko ostatne je v OnLayout
        }

        #endregion


        // The collection for storing MetaTextBox's data will be named by Element[_idElement], e.g. Element25, based on how many text boxes could require storing of their data
        protected int _idElement;
       
        protected float _fLabelCellHeight;
        #region IMetaComponent Members

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return _state; }
            set { this._state = value; }
        }

        /// <summary>
        /// In Designer state with no Alias, the given name passes through
        /// GetElementDataForDataComponent with the column type "TEXT". Otherwise it is stored
        /// unchanged, for example when a saved form is loaded in RunTime.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor),
                        typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string ElementData
        {
            get
            {
                return _elementData;
            }
            set
            {
                if (State == MetaComponentState.Designer && string.IsNullOrEmpty(Alias))
                {
                    this._elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "TEXT");
                }
                else
                {
                    this._elementData = value;
                }
            }
        }

        /// <summary>
        /// Designer writes the value to the element's metadata under _idElement before keeping it.
        /// RunTime only keeps it. Any other state, such as AnalysisRunTime, drops the assignment.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get { return _dataProperty; }
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.RunTime:
                        this._dataProperty = value;
                        break;
                    case MetaComponentState.Designer:
                        MetaDataCreator.SetMetaProperty(this._idElement, "DataProperty", value, isMetaProperty: true);
                        this._dataProperty = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Always reads null and discards writes; this box has no separate display value.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Same state rule as DataProperty: persisted under _idElement only in Designer, stored
        /// alone in RunTime, ignored otherwise.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            get
            {
                return _dataDefault;
            }
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.RunTime:
                        this._dataDefault = value;
                        break;
                    case MetaComponentState.Designer:
                        MetaDataCreator.SetMetaProperty(this._idElement, "DataDefault", value, isMetaProperty: true);
                        this._dataDefault = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Always null and ignores writes.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            get { return null; }
            set { }
        }


        /// <summary>
        /// Encoded type string from ObjectType; InitPropertyValuesToDefault records it as the
        /// element's "ElementType" metadata.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true), ReadOnly(true)]
        public string ElementType
        {
            get
            {
                return ObjectType.GetFrom(this).Encoded;
            }
        }

        /// <summary>
        /// The source depends on State. Designer returns _idElement and throws while it is still
        /// -1. RunTime reads ElementId from the MetaElement in Tag, or returns -1 with no Tag.
        /// AnalysisRunTime throws with no Tag. So an id set in RunTime is stored but not read back:
        /// with _idElement 25 and Tag null, the getter returns -1.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true), ReadOnly(true)]
        public int ElementId
        {
            get
            {
                switch (this.State)
                {
                    case MetaComponentState.Designer:
                        if (this._idElement == -1)
                        {
                            throw new Exception("Neplatne id elementu!\n\n");
                        }
                        return this._idElement;

                    case MetaComponentState.RunTime:
                        return
                            this.Tag != null
                            ? ((MetaElement)(this.Tag)).ElementId
                            : -1;

                    case MetaComponentState.AnalysisRunTime:
                        if (this.Tag != null)
                        {
                            return ((MetaElement)(this.Tag)).ElementId;
                        }
                        else throw new Exception("Komponent v stave Runtime nema nastaveny " +
                                                 "MetaElement (Tag).\n\n");

                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta " +
                                            "je v neznamom stave!\n\n");
                }
            }
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.RunTime:
                    case MetaComponentState.Designer:
                        this._idElement = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Always true: the box holds a value that is stored.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            get { return true; }
        }

        [Browsable(false)]
        public Control ParentWnd
        {
            get { return this._wndParent; }
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.RunTime:
                    case MetaComponentState.Designer:
                        this._wndParent = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Plain auto-property; nothing in this class reads or writes it.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false), ReadOnly(true)]
        public int MasterKeyFk
        {
            get;
            set;
        }

        protected int? _zIndex;
        [MetaProperty(true)]
        [Browsable(true), DefaultValue(null)]
        public int? ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {                
                // In Designer the value is also persisted, with null written as an empty string;
                // in every state it is then stored.
                if (this.State == MetaComponentState.Designer)
                {
                    MetaDataCreator.SetMetaProperty(this._idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "", isMetaProperty: true);
                }
                _zIndex = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(true), ReadOnly(true)]

        public IMetaElement AnalyzedMetaElement
        {
            get
            {                
                // Returns null whenever a debugger is attached, even if Tag holds a MetaElement.
                if (System.Diagnostics.Debugger.IsAttached == true)
                    return null;
                                
                return this.Tag as MetaElement;
            }
        }

        #endregion
    
        #endregion

        #region OTHER


        /// <summary>
        /// Precondition: wndParent must implement IMetaCreatorForm, and also IMetaComponent, or the
        /// cast when registering the element throws. Any failure is rethrown with the element id
        /// added to the message.
        /// </summary>
        public virtual void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                MetaComponentState originalState = this.State;
                // pri chybe v nastaveni prvej property bude stale v designer mode
                this.State = MetaComponentState.Designer;

                // Checked before anything is assigned, so a wrong parent leaves ParentWnd and the
                // id untouched but State left in Designer.
                if(!(wndParent is IMetaCreatorForm))
                {
                    throw new Exception("Chyba, rodicom meta komponentu nie je " +
                                        "IMetaCreatorForm!\n\n");
                }

                // Both setters accept values only in RunTime or Designer, hence the switch to
                // Designer first. _idElement must be set before the metadata writes below, which
                // all use it.
                this.ParentWnd = wndParent;
                this.ElementId = idElement;
                // ElementType
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType, isMetaProperty: true);

                // Links the new element id under the parent form's own ElementId.
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);

                // ak uz mto neobsahuje
                (this.ParentWnd as IMetaCreatorForm).HandleDataTableRequirements(this, true);

                // Binds the stored data to the box's Text property; in Designer this is also
                // persisted.
                DataProperty = "Text";

                // For example, Name "Meta Box 1" gives "metabox1" before passing through the
                // ElementData setter.
                this.ElementData = this.Name.Replace(" ", "").ToLower();
                // Still in Designer, so with no Alias the Caption setter sends the raw Name into
                // ElementData again and also into Text.
                this.Caption = this.Name;
                // Written with isMetaProperty false, unlike the other metadata here.
                MetaDataCreator.SetMetaProperty(idElement, "Caption", this.Caption, isMetaProperty: false);

                this.State = originalState;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri inicializovani vlastnosti MetaTextBoxu s " +
                                    "ID=" + idElement + "\n\n" + e.Message);
            }

        }

        /// <summary>
        /// odstrani reprezentaciu komponentu, zmaze Elements a EditableView zaznam a vsetko detailne
        /// </summary>
        public void Destroy()
        {
            try
            {
                // The service does the removal; any failure is rethrown with a message naming the
                // component.
                MetaComponentServices.DestroyMetaComponentWithData(this);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" +
                                                                                       e.Message);
            }




        }

        #endregion


        #region ComponentWithLabel and TextBox properties implementation
       
        /// <summary>
        /// Hidden from the property grid; text is reached through the data binding rather than
        /// edited at design time.
        /// </summary>
        [Browsable(false)]
        public override string Text
        {
            get { return base.Text;}
            set{base.Text = value;}
        }

        /// <summary>
        /// Redeclared with Browsable(true). The cast makes the call reach the ControlWithLabel
        /// member instead of recursing into this one; Width, Height and Size do the same.
        /// </summary>
        [Browsable(true)]
        public string Name
        {
            get{return ((ControlWithLabel)this).Name;}
            set{((ControlWithLabel)this).Name = value;}
        }

        [Browsable(true)]
        public int Width
        {
            get{return ((ControlWithLabel)this).Width;}
            set{((ControlWithLabel)this).Width = value;}
        }

        [DefaultValue(100)]
        [Browsable(true)]
        public int Height
        {
            get{return ((ControlWithLabel)this).Height;}
            set{((ControlWithLabel)this).Height = value;}
        }
        
        #endregion

        #region == ControlWithLabel and _textBox Properties implementation
      
        [Browsable(false)]
        public Size Size 
        {
            get { return ((ControlWithLabel)this).Size; }
            set { ((ControlWithLabel)this).Size = value; }
        }
        
        /// <summary>
        /// The base caption always changes. In Designer with no Alias, ElementData and Text follow
        /// the caption, so renaming the label renames the data column.
        /// </summary>
        [Browsable(true)]
        public override string Caption
        {
            get { return base.Caption; }
            set
            {
                base.Caption = value;
                if (this.State == MetaComponentState.Designer && string.IsNullOrEmpty(Alias))
                {
                    ElementData = value;
                    this.Text = value;
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        public bool AcceptsTab
        {
            get { return this._textBox.AcceptsTab; }
            set { this._textBox.AcceptsTab = value; }
        }
        
        [DefaultValue(1024 * 1024)]
        [Browsable(true)]
        public int MaxLength
        {
            get { return this._textBox.MaxLength; }
            set { this._textBox.MaxLength = value; }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        public bool SelectAllAfterClick
        {
            get { return this._textBox.SelectAllAfterClick; }
            set { this._textBox.SelectAllAfterClick = value; }
        }

        [Browsable(true)]
        [DefaultValue(ScrollBars.Vertical)]
        public ScrollBars ScrollBars
        {
            get { return this._textBox.ScrollBars; }
            set { this._textBox.ScrollBars = value; }
        }




        /// <summary>
        /// Designer cases. Empty old alias and non-empty new one: the data column named by
        /// ElementData is removed. Non-empty old alias and empty new one: the alias is cleared
        /// first and ElementData rebuilt. Non-empty to non-empty: only stored. Outside Designer the
        /// value is just stored.
        /// </summary>
        [Browsable(true)]        
        public override string Alias
        {
            get { return base.Alias; }
            set
            {

                if (this.State == MetaComponentState.Designer)
                {                                        
                    if(string.IsNullOrEmpty(base.Alias))
                    {
                        if (!string.IsNullOrEmpty(value))
                            MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    }
                    else if (string.IsNullOrEmpty(value))
                    {
                        base.Alias = value;
                        // Reassigning ElementData to itself re-runs its setter. Alias is already
                        // empty at that point, so the name goes through
                        // GetElementDataForDataComponent again.
                        this.ElementData = this.ElementData;
                    }
                }

                base.Alias = value;
            }
        }


        /// <summary>
        /// Read from the inner AdvancedTextBox; the property has no setter.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public override bool? DataDefined { get { return this._textBox.DataDefined; } }
        #endregion


        /// <summary>
        /// In the Winform layout the table is 2 rows by 1 column. Without row styles, it inserts
        /// the absolute label row and a 100% text row. Otherwise it resets only the label row's
        /// height.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (this.Layout == ControlWithLabelLayout.Winform)
            {
                this.RowCount = 2;
                this.ColumnCount = 1;
                if (this.RowStyles.Count == 0)
                {
                    this.RowStyles.Insert(0, new RowStyle(SizeType.Absolute, _fLabelCellHeight));
                    // komponent AdvancedTextBox obaluje TextBox rozmermi 10x10 pixelov
                    this.RowStyles.Insert(1, new RowStyle(SizeType.Percent, 100f));
                }
                else
                {
                    // v niektorych situaciach, hlavne pri zmene rozmeru labela, sa rozmer
                    // buniek matnie, preto v prvej a druhej vetve nie su identicky riadky
                    this.RowStyles[0] = new RowStyle(SizeType.Absolute, _fLabelCellHeight);
                }
            }
        }


        /// <summary>
        /// Explicit interface member, settable only through IMetaComponent; it writes the base
        /// AccessRights.
        /// </summary>
        nsEnums.ElementAccessType IMetaComponent.AccessRights { set { base.AccessRights = value; } }

    }






}
