/*
 * Wraps the tab control as a meta component that takes part in the meta-element store without
 * holding data itself. State decides how identity works. In Create the id comes from a field
 * filled by InitPropertyValuesToDefault; in MetaDesign and Runtime it comes from the MetaElement
 * in Tag. The ElementId and ParentWnd setters take effect only outside Runtime.
 * InitPropertyValuesToDefault temporarily enters Create, records the element type and parent link
 * through MetaDataCreator, stores the id and restores the prior state; Destroy deletes the element
 * by ElementId. Every data-string property returns null and ignores writes, and HasData and
 * HasDataValue are always false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using nsConstants;
using nsInterfaces;
using nsEnums;
using System.ComponentModel;
using nsComponents;
using nsMetaObjects;
using nsCommon;
using DataType = nsEnums.DataType;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof(DevExpress.XtraEditors.BaseEdit), "XtraTabControl")]
    public class MetaTabControl : AdvancedTabControl, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        /// <summary>
        /// Starts at Runtime from the constructor and is switched to Create only for the span of
        /// InitPropertyValuesToDefault.
        /// </summary>
        protected MetaComponentState _state;
        protected Control _wndParent;
        protected int? _zIndex;
        /// <summary>
        /// -1 means no id has been assigned; ElementId throws if it is read in Create while this is
        /// still -1.
        /// </summary>
        protected int _idElement = -1;
        protected string _alias = string.Empty;

        public MetaTabControl()
        {
            // Set before Alias, so the alias setter takes its non-Create path and makes no store
            // call.
            State = MetaComponentState.Runtime;
            _idElement = -1;
            Alias = string.Empty;
        }

        #region IMetaComponent Members

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State 
        {
            get { return _state; }
            set { _state = value; }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType 
        { 
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId 
        { 
            get 
            {
                // Example: after InitPropertyValuesToDefault(42, form) returns to Runtime, the id
                // comes from Tag, not from the stored 42; with no Tag, that read throws.
                switch (State)
                {
                    case MetaComponentState.Create:
                        if (_idElement == -1) throw new Exception("Neplatne id elementu!\n\n");
                        return _idElement;
                    case MetaComponentState.MetaDesign:
                        // MetaDesign is the only state in which a missing Tag is tolerated, giving
                        // -1.
                        return Tag != null ? ((MetaElement)Tag).ElementId : -1;
                    case MetaComponentState.Runtime:
                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
            set 
            {
                MetaComponentState eOldState = State;
                // Accepted in Create and MetaDesign; in Runtime the value is discarded without
                // error.
                switch (State)
                {
                    case MetaComponentState.Create:
                    case MetaComponentState.MetaDesign:
                        _idElement = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Udava ci meta komponent meno subor s udajmi v ElementData
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData { get { return false; } }

        [Browsable(false)]
        public Control ParentWnd 
        {
            get { return _wndParent; }
            set
            {
                // The parent window can be changed only while creating or designing.
                switch (State)
                {
                    case MetaComponentState.MetaDesign:
                    case MetaComponentState.Create:
                        _wndParent = value;
                        break;
                }
            }
        }
        
        #endregion

        #region IMasterSlave Members

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }
        
        #endregion

        #region IMetaAnalysable Members

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement 
        {
            get 
            {
                // An attached debugger yields null regardless of Tag.
                if (System.Diagnostics.Debugger.IsAttached) return null; 
                return Tag as MetaElement;
            }
        }

        #endregion
        [Browsable(true)]
        public string Alias
        {
            get { return _alias; }
            set
            {
                if (State == MetaComponentState.Create)
                {
                    // Makes the store call only in Create, when the alias goes from empty to
                    // non-empty; the argument is ElementData, which is null here.
                    if (string.IsNullOrEmpty(_alias) && !string.IsNullOrEmpty(value))
                        MetaDataCreator.RemoveColumnFromDataTable(ElementData);
                    else if (string.IsNullOrEmpty(value))
                    {
                        _alias = value;
                        ElementData = ElementData;
                    }
                }
                this._alias = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            get { return _zIndex; }
            set
            {
                // The store write is keyed by the _idElement field, so it does not throw while the
                // id is still -1; null is stored as an empty string.
                if (State == MetaComponentState.Create)
                    MetaDataCreator.SetMetaProperty(this._idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "", true);
                this._zIndex = value;
            }
        }
        #region IMetaComponent Members

        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                MetaComponentState eOldState = State;
                // Enters Create so the guarded setters for ParentWnd and ElementId accept values.
                State = MetaComponentState.Create;
                if (!(wndParent is IMetaCreatorForm))
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                ParentWnd = wndParent;
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType, true);
                // The parent must be both an IMetaCreatorForm and an IMetaComponent; its own
                // ElementId becomes the parent link of the new element.
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);
                // Stored after the store calls, which use the idElement argument rather than this
                // property.
                ElementId = idElement;
                State = eOldState;
            }
            catch (Exception ex)
            {
                // Any failure, including the type check above, surfaces as one exception whose
                // text ends with the inner message.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaTabControl).\n\n" + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                // ElementId may throw in Runtime without a Tag; that failure is reported with the
                // deletion message.
                MetaDataCreator.RemoveMetaElement(ElementId);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaTabControl).\n\n" + ex.Message);
            }
        }

        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
        }
        #endregion


        #region IMetaDataComponent Members

        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue { get { return false; } }
        #endregion

        #region IMetaElement Members

        /// <summary>
        /// Redeclared to set Browsable(true); reads and writes go to base.Width unchanged.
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

        /// <summary>
        /// Kept out of the property grid; Width and Height are the visible size properties.
        /// </summary>
        [Browsable(false)]
        public new System.Drawing.Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }
        #endregion

        #region IAccessRights Members

        /// <summary>
        /// Only a setter is exposed through IMetaComponent, and it passes straight to the base tab
        /// control's AccessRights.
        /// </summary>
        ElementAccessType IMetaComponent.AccessRights
        {
            set { base.AccessRights = value; }
           
        }

        #endregion
    }
}
