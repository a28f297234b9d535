/*
 * A group box that joins the metadata designer like the other meta components, but keeps its own
 * State, element id and alias in fields. It starts in Runtime with id -1.
 * InitPropertyValuesToDefault briefly switches to ParseTreeDesigner to register the element under
 * its parent form and store its id, and Destroy removes the element again. The data-related meta
 * properties are null stubs. Its size properties are redeclared only to change how they appear in
 * the property grid.
 */
using System;
using System.Linq;
using System.Drawing;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using nsConstants;
using nsMetaObjects;
using nsCommon;
using nsEnums;
using nsInterfaces;
using nsComponents;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof (GroupControl))]
    public class MetaAdvancedGroupBox : AdvancedGroupBox, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        /// <summary>
        /// Set to Runtime in the constructor. It decides which setters store values and where
        /// ElementId reads from.
        /// </summary>
        protected MetaComponentState _state;
        protected Control _wndParent;
        /// <summary>
        /// -1 means no id is assigned. The ParseTreeDesigner read of ElementId throws on -1.
        /// </summary>
        protected int _idElement = -1;
        protected string _alias = string.Empty;
        protected Int32? _zIndex;

        //-- Construct & Init -------

        public MetaAdvancedGroupBox()
        {
            _state = MetaComponentState.Runtime;
            _idElement = -1;
            // Goes through the Alias setter, which in the initial Runtime state only stores the
            // empty string.
            Alias = string.Empty;
        }


        #region --- BEHAVIOR ---
        #region --- Meta-Properties ---

        //-- State -------

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return _state; }
            set { _state = value; }
        }

        //-- ElementData -------

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            // ElementData and the data properties below read as null and drop writes.
            get { return null; }
            set { }
        }

        //-- DataProperty -------

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get { return null; }
            set { }
        }
        //-- DisplayData -------

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            get { return null; }
            set { }
        }

        //-- DataDefault -------
        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            get { return null; }
            set { }
        }

        //-- RefTabDale -------
        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            get { return null; }
            set { }
        }
        #endregion


        #region --- Interfcae IMetaComponent ---

        //-- AccessRights nemozem dat metaproperty (vacsinou ney packuje ale len komponenty co su hlavnou entitou stromu) -------
        ElementAccessType IMetaComponent.AccessRights
        {
            set { base.AccessRights = value; }
        }

        //-- ElementType -------

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        //-- ElementId -------

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // Reads follow the state. ParseTreeDesigner uses _idElement and throws on -1.
                // Exploiter and Runtime use the MetaElement in Tag; when Tag is missing, Exploiter
                // returns -1 and Runtime throws.
                switch (State)
                {
                    case MetaComponentState.ParseTreeDesigner:

                        if (_idElement == -1)
                            throw new Exception("Neplatne id elementu!\n\n");
                        else
                            return _idElement;

                    case MetaComponentState.Exploiter:
                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        else return -1;


                    case MetaComponentState.Runtime:

                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        else throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");

                    default: throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }

            set
            {
                switch (State)
                {
                    // Only Exploiter and ParseTreeDesigner accept a new id. A Runtime write is
                    // ignored, since Runtime reads come from Tag.
                    case MetaComponentState.Exploiter:
                    case MetaComponentState.ParseTreeDesigner:
                        _idElement = value;
                        break;
                }
            }
        }

        //-- HasData -------

        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            get { return false; }
        }

        //-- ParentWnd -------
        [Browsable(false)]
        public Control ParentWnd
        {
            get { return _wndParent; }
            set
            {
                switch (State)
                {
                    // Same state rule as ElementId: in Runtime the parent stays unchanged.
                    case MetaComponentState.Exploiter:
                    case MetaComponentState.ParseTreeDesigner:
                        _wndParent = value;
                        break;
                }
            }
        }

        //-- MasterID -------

        //jedine medzi IComponent patria mozeu byt len ako MetaProp len v komponentoch co sa draguju na strom (kde napr. ParseTreeForm)  

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }
        #endregion

        #region --- IMetaAnalysable ---

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            // Null while a debugger is attached. Otherwise it is Tag as a MetaElement, or null.
            get { return System.Diagnostics.Debugger.IsAttached ? null : Tag as MetaElement; }
        }

        #endregion

        //-- from grouBox -------

        [Browsable(true)]
        public string Alias
        {
            get { return _alias; }
            set
            {
                // Outside ParseTreeDesigner the value is only stored. Replacing one non-empty
                // alias with another also skips both branches and reaches only the final
                // assignment.
                if (State == MetaComponentState.ParseTreeDesigner)
                {
                    // Setting an alias while none is set, the column named by ElementData is removed. Since
                    // ElementData is always null, null is what gets passed.
                    if (string.IsNullOrEmpty(_alias) && !string.IsNullOrEmpty(value))  //odstranenie starej ElementData
                        MetaDataCreator.RemoveColumnFromDataTable(ElementData);
                    else 
                        if (string.IsNullOrEmpty(value)) //presunieme obsah ElementData z controlu do _alias (ako backup)
                    {
                        // Clearing an alias stores the empty value first, then assigns ElementData
                        // to itself, before the final assignment below.
                        _alias = value;
                        ElementData = ElementData; //zapisanie aliasu v elementData
                    }
                }
                _alias = value;
            }
        }


        #region --- ZIndex ---

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public Int32? ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                // Persists through _idElement directly rather than ElementId, so no state check or
                // -1 exception happens here. Null is written as an empty string.
                if (State == MetaComponentState.ParseTreeDesigner)
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "");
                _zIndex = value;
            }
        }

        #endregion

        #endregion


        #region --- ANALYZE-FUNCTIONS ---
        #region --- IMetaComponent ---

        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                MetaComponentState oldState = State;
                // State switches to ParseTreeDesigner so that the ParentWnd and ElementId setters
                // accept their values. The previous state is restored once the element is
                // registered.
                State = MetaComponentState.ParseTreeDesigner;
                if (!(wndParent is IMetaCreatorForm))
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                ParentWnd = wndParent;

                //nastavenie vlastnosti na defaultne hodnoty
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType);

                //pridanie elementu aj s referenciou na rodica do tabulky arr.parse_tree. stav sa spravi bezprostredne pred obsluhu udalosti shown
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);

                // The id is stored only after the element and its parent link are registered, and
                // while State is still ParseTreeDesigner.
                ElementId = idElement;
                State = oldState;
            }
            catch (Exception ex)
            {
                // Failures are rethrown carrying only the inner message text.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaAdvancedGroupBox).\n\n" + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                // Reading ElementId follows State, so in Runtime with no Tag this throws, and the
                // exception is wrapped below.
                MetaDataCreator.RemoveMetaElement(ElementId);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaAdvancedGroupBox).\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Empty virtual hook with an event-handler signature. Derived classes can override it.
        /// </summary>
        public virtual void ParentShowFormCompleted(object sender, EventArgs args) { }

        #endregion
        #region --- Meta-Properties ---

        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            // Always false.
            get { return false; }
        }

        /// <summary>
        /// Width and Height are redeclared with new only to make them browsable, and Size to hide
        /// it; each forwards to the base value. Calls made through a base-class reference reach the
        /// base members directly.
        /// </summary>
        [Browsable(true)]
        public new int Width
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
        public new int Height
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
        public new Size Size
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
        #endregion
    }
}
