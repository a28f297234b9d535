/*
 * A labelled NumericUpDown bound to an "INTEGER" column in the meta-form system, with a default
 * range of -999 to 999. Its metadata properties use the same Designer/RunTime rules as the other
 * meta components: Designer persists through MetaDataCreator under the element id, RunTime only
 * stores. The constructor hooks a MessageInterceptor onto the spinner's inner TextBox on the main
 * GUI thread and passes the messages to ComponentServices. InitPropertyValuesToDefault binds the
 * component to its creator form and seeds DataProperty "Value" and DataDefault "0".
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
    using nsCommon.MDI.Threads;
    using nsCommon.WinMsg;
    using nsComponents;


    [ToolboxBitmap(typeof(NumericUpDown))]
    public class MetaNumericUpDownWithLabel : ControlWithLabel<NumericUpDown>, IMetaComponent
    {
        #region METAPROPERTIES

        #region  VARIABLES

        // Databind
        private string _dataProperty;
        /// <summary>
        /// Column name; with no Alias, the Designer setter builds it through
        /// GetElementDataForDataComponent.
        /// </summary>
        private string _elementData;
        // Data
        private string _dataDefault;

        private MetaComponentState _state = MetaComponentState.RunTime;

        private Control _wndParent;

        /// <summary>
        /// Same object as base.Control; Value, Minimum and Maximum forward to it.
        /// </summary>
        private NumericUpDown _numericUpDown;

        // The collection for storing MetaTextBox's data will be named by Element[_idElement],
        // e.g. Element25, based on how many text boxes could require storing of their data

        private int _idElement = -1;
        /// <summary>
        /// Holds only the interceptor for the last TextBox child found in the constructor loop.
        /// </summary>
        private MessageInterceptor _msgInterceptor;
        protected int? _zIndex;
        #endregion

       
        



        #endregion
        


        /// <summary>
        /// Konstruktor sa spusti pri vytvarani komponentu a sluzi na inicializaciu.
        /// </summary>
        public MetaNumericUpDownWithLabel()
        {
            // AnalysisRunTime is Runtime, the state the other meta components start in too: the
            // setters of DataProperty, DataDefault, ElementId and ParentWnd are ignored and
            // ElementId reads from Tag until the loader or the creator changes State.
            this._state = MetaComponentState.AnalysisRunTime;
            this._idElement = -1;

            // The inner NumericUpDown comes from the generic ControlWithLabel base.
            this._numericUpDown= this.Control;                       
                        
            // These match the DefaultValue attributes on Minimum and Maximum.
            this.Minimum = -999;
            this.Maximum = 999;
            // Looks through the spinner's child controls for its edit TextBox.
            foreach (Control controlLoop in this._numericUpDown.Controls)
            {
                if (controlLoop is TextBox)
                {
                    // The interceptor is created and subscribed through
                    // MDIx.MainGuiThreadSafeExecution rather than directly on the calling thread.
                    MDIx.MainGuiThreadSafeExecution(delegate()
                    {
                        this._msgInterceptor = new MessageInterceptor(controlLoop);
                        this._msgInterceptor.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_MessageReceived);
                    });
                }
            }
            
        }

        /// <summary>
        /// Passes this component along so the shared handler knows which meta component the message
        /// came from.
        /// </summary>
        private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            nsComponents.ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }


        #region METAPROPERTIES

        #region IMetaComponent Members


        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return _state; }
            set { this._state = value; }
        }

        /// <summary>
        /// In Designer with no Alias, the name gets the column type "INTEGER"; otherwise it is
        /// stored unchanged.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor),
                        typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            get
            {
                return _elementData;
            }
            set
            {
                if (State == MetaComponentState.Designer && string.IsNullOrEmpty(Alias))
                {
                    this._elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "INTEGER");
                }
                else
                {
                    this._elementData = value;
                }
            }
        }

        /// <summary>
        /// Persisted under _idElement only in Designer, stored alone in RunTime, dropped in any
        /// other state, including the starting AnalysisRunTime.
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
        /// Always null and ignores writes.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// In Designer the text is parsed with decimal.Parse and pushed into the spinner before it
        /// is persisted. Non-numeric text, or a number outside Minimum–Maximum, throws before any
        /// metadata is written. RunTime only stores the string and leaves the spinner alone.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.RunTime:
                        this._dataDefault = value;
                        break;
                    case MetaComponentState.Designer:
                        this._numericUpDown.Value = decimal.Parse(value);
                        MetaDataCreator.SetMetaProperty(this._idElement, "DataDefault", value, isMetaProperty: true);
                        this._dataDefault = value;
                        break;
                }
            }
            get
            {
                return _dataDefault;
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
        /// Encoded type string; InitPropertyValuesToDefault records it as "ElementType" metadata.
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
        /// Designer returns _idElement and throws at -1. RunTime reads the id from Tag's
        /// MetaElement, or -1 without a Tag. AnalysisRunTime throws when Tag is null, which is
        /// where this component starts. The setter only takes effect in RunTime or Designer.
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
        /// Assignments outside RunTime and Designer are ignored.
        /// </summary>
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
        /// Plain auto-property, not used elsewhere in this class.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false), ReadOnly(true)]
        public int MasterKeyFk
        {
            get;
            set;
        }

        
        [MetaProperty(true)]
        [Browsable(true), DefaultValue(null)]
        public int? ZIndex
        {
            get
            {
                return _zIndex;
            }
            // In Designer the value is persisted, with null written as an empty string; it is
            // stored in every state.
            set
            {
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
            // Returns null whenever a debugger is attached.
            get
            {                
                if (System.Diagnostics.Debugger.IsAttached == true)
                    return null;
                
                return this.Tag as MetaElement;
            }
        }

        #endregion

        #region OTHER


        /// <summary>
        /// Precondition: wndParent must implement IMetaCreatorForm and IMetaComponent. State
        /// switches to Designer so the id, parent and metadata setters act. Any failure is rethrown
        /// with a message naming this component.
        /// </summary>
        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                MetaComponentState originalState = this.State;
                // pri chybe v nastaveni prvej property bude stale v designer mode
                this.State = MetaComponentState.Designer;

                if (!(wndParent is IMetaCreatorForm))
                {
                    throw new Exception("Chyba, rodicom meta komponentu nie je " +
                                        "IMetaCreatorForm!\n\n");
                }

                // Parent and id come first because every later metadata write uses _idElement.
                this.ParentWnd = wndParent;
                this.ElementId = idElement;
                // ElementType
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType, isMetaProperty: true);

                // Registers the new element under the parent form's ElementId.
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);

                // ak uz mto neobsahuje
                (this.ParentWnd as IMetaCreatorForm).HandleDataTableRequirements(this, true);

                DataProperty = "Value";
                // "0" parses to 0, inside the -999..999 range, so the spinner starts at zero and
                // the default is persisted.
                this.DataDefault = "0";

                this.ElementData = this.Name.Replace(" ", "").ToLower();
                // Still in Designer, so with no Alias the Caption setter sends the raw Name into
                // ElementData and Text.
                this.Caption = this.Name;
                // Written with isMetaProperty false, unlike the other metadata.
                MetaDataCreator.SetMetaProperty(idElement, "Caption", this.Caption, isMetaProperty: false);

                this.State = originalState;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaNumericUpDown).\n\n" + e.Message);
            }

        }


        /// <summary>
        /// odstrani reprezentaciu komponentu, zmaze Elements a EditableView zaznam a vsetko detailne
        /// </summary>
        public void Destroy()
        {
            try
            {
                // The service does the removal; failures are rethrown with the component named.
                MetaComponentServices.DestroyMetaComponentWithData(this);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaNumericUpDown).\n\n" +
                                                                                       e.Message);
            }

        }

        #endregion

      
        #region COLLECTIONS

        #region Design collections

        #endregion

        #region Layout collections

        #endregion

        #region Behavior collections

        #endregion

        #region Data collections

        #endregion

        /// <summary>
        /// Always true: the component's value is stored.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            get { return true; }
        }

        #endregion
        

        #endregion


        #region == NumericUpDown properties implementation
        /// <summary>
        /// The base caption always changes. In Designer with no Alias, ElementData and Text follow
        /// it.
        /// </summary>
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
                if (this.State == MetaComponentState.Designer && string.IsNullOrEmpty(Alias))
                {
                    this.ElementData = value;
                    this.Text = value;                   
                }
            }
        }

        /// <summary>
        /// Hidden forwarder to the spinner. Assigning outside Minimum–Maximum throws from
        /// NumericUpDown.
        /// </summary>
        [Browsable(false)]
        public decimal Value
        {
            get { return this._numericUpDown.Value; }
            set { this._numericUpDown.Value = value; }
        }


        /// <summary>
        /// Redeclares the base size members with Browsable settings and forwards to them.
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
        public Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        [DefaultValue(-999)]
        [Browsable(true)]
        public decimal Minimum
        {
            get { return this._numericUpDown.Minimum; }
            set { this._numericUpDown.Minimum = value; }
        }

        [DefaultValue(999)]
        [Browsable(true)]
        public decimal Maximum
        {
            get { return this._numericUpDown.Maximum; }
            set { this._numericUpDown.Maximum = value; }
        }
               
        
        /// <summary>
        /// Designer cases. Empty old alias and non-empty new one removes the column. An empty new
        /// alias clears the stored alias first and rebuilds ElementData through its setter. That
        /// includes empty to empty, which still rebuilds ElementData. Non-empty to non-empty only
        /// stores.
        /// </summary>
        [Browsable(true)]
        public override string Alias
        {
            get { return base.Alias; }
            set {

                if (this.State == MetaComponentState.Designer)
                {              

                    if (string.IsNullOrEmpty(base.Alias) && !string.IsNullOrEmpty(value))
                    {
                        MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    }
                    else if (string.IsNullOrEmpty(value))
                    {
                        base.Alias = value;
                        this.ElementData = this.ElementData;
                    }
                }
                

                base.Alias = value;
            }
        }


        /// <summary>
        /// Always null.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public override bool? DataDefined { get { return null; } }
        #endregion
        

        /// <summary>
        /// Explicit interface member; setting it writes the base AccessRights.
        /// </summary>
        nsEnums.ElementAccessType IMetaComponent.AccessRights { set { base.AccessRights = value; } }
        
    }

}
