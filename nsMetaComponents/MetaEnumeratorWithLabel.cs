/*
 * Implements the labelled variant of the combo-box meta component, built on EnumeratorWithLabel,
 * with the same state-driven metadata handling. Design persists values through MetaDataCreator
 * keyed by the element id, Exploiter keeps them in fields, and Run mostly ignores writes.
 * ElementData and the overridden Alias are coupled so that clearing or setting an alias
 * regenerates or removes the data-table column. Two behaviours differ from the plain variant. In
 * Design with no alias, the label Caption also feeds ElementData and Text. ShowPopup opens the
 * inner Enumerator rather than the composite. InitPropertyValuesToDefault temporarily forces
 * Design to register the element and fill default bindings.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

using nsEnums;
using nsInterfaces;
using nsCommon;
using nsMetaObjects;
using nsComponents;
using nsMetaComponents;

namespace nsMetaComponents
{

    [global::System.Drawing.ToolboxBitmap(typeof(ComboBox))]
    public class MetaEnumeratorWithLabel : EnumeratorWithLabel, IMetaComponent, IMetaAnalysable
    {
        #region protected premenne
        protected string _dataProperty = null;
        protected string _elementData = null;
        /// <summary>
        /// Exploiter is only the field initializer; the constructor replaces it with Run.
        /// </summary>
        protected MetaComponentState _state = MetaComponentState.Exploiter;
        protected Control _wndParent = null;
        protected string _dataDefault = null;
        /// <summary>
        /// -1 marks an unset id; reading ElementId in Design throws on it.
        /// </summary>
        protected int _idElement = -1;
        protected string _alias = string.Empty;
        /// <summary>
        /// null means no z-order; in Design it is persisted as an empty string.
        /// </summary>
        protected int? _zIndex = null;
        #endregion


        public MetaEnumeratorWithLabel()
            : base()
        {
            // Because Run is set first, the Alias assignment below stores the empty string without
            // any data-table call.
            this._state = MetaComponentState.Run;
            this._idElement = -1;
            this.Alias = string.Empty;
            this.AutoPopupOnNewRecord = false;
        }

        #region Implementacia IMetaComponent

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            // Read by the other setters to decide whether a write is persisted, only stored, or
            // ignored.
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
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
        public virtual string ElementData
        {
            get
            {
                return _elementData;
            }
            set
            {
                // In Design with no alias, the stored value is the result of
                // GetElementDataForDataComponent for the given text and the column type
                // VARCHAR(255), so it may differ from what was assigned. Otherwise the value is
                // kept as given.
                if (State == MetaComponentState.Design && string.IsNullOrEmpty(this.Alias))
                {
                    _elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, string.Format("VARCHAR({0})", 255));
                }
                else
                {
                    _elementData = value;
                }
            }
        }


        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get
            {
                return _dataProperty;
            }
            set
            {
                // Design writes the value to the store and then to the field; Exploiter only stores
                // it; Run drops it.
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _dataProperty = value;
                        break;
                    case MetaComponentState.Design:
                        // Uses _idElement directly, so the id has to be assigned beforehand;
                        // InitPropertyValuesToDefault does that before setting DataProperty.
                        MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value, true);
                        _dataProperty = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            // Meta property with no backing data: reads return null and writes are discarded.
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
        [Editor(typeof(MultilineStringEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            get
            {
                return _dataDefault;
            }
            set
            {
                // Design persists under the DataDefault key before storing the field, Exploiter
                // only stores, and Run ignores the write.
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _dataDefault = value;
                        break;
                    case MetaComponentState.Design:
                        MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", value, true);
                        _dataDefault = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            // Always null; assignments have no effect.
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
                // Encoded ObjectType of this instance, persisted under ElementType during
                // initialization.
                return nsCommon.ObjectType.GetFrom(this).Encoded;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // Design throws on -1; Exploiter returns -1 with no Tag; Run throws with no Tag. The
                // Tag must be a MetaElement or the cast throws.
                switch (State)
                {
                    case MetaComponentState.Design:
                        if (this._idElement == -1)
                        {
                            throw new Exception("Neplatne id elementu!\n\n");
                        }
                        return _idElement;
                    case MetaComponentState.Exploiter:
                        if ((this as Control).Tag != null)
                        {
                            return ((MetaElement)(this as Control).Tag).ElementId;
                        }
                        else
                        {
                            return -1;
                        }
                    case MetaComponentState.Run:
                        if ((this as Control).Tag != null)
                        {
                            return ((MetaElement)(this as Control).Tag).ElementId;
                        }
                        throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponenta je v neznamom stave!\n\n");
                }
            }
            set
            {
                // Writes in Run are ignored, so the id has to be assigned in Design or Exploiter.
                switch (this.State)
                {
                    case MetaComponentState.Design:
                    case MetaComponentState.Exploiter:
                        this._idElement = value;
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
                // Always true for this component.
                return true;
            }
        }


        [Browsable(false)]
        public Control ParentWnd
        {
            get
            {
                return this._wndParent;
            }
            set
            {
                // Accepted only in Design and Exploiter, matching the ElementId setter.
                switch (this.State)
                {
                    case MetaComponentState.Design:
                    case MetaComponentState.Exploiter:
                        this._wndParent = value;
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
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                // Returns null whenever a debugger is attached. Otherwise it returns Tag cast with
                // as, so a non-MetaElement Tag also gives null.
                if (Debugger.IsAttached)
                {
                    return null;
                }
                return this.Tag as MetaElement;
            }
        }



        [Browsable(true)]
        public override string Alias
        {
            get
            {
                return this._alias;
            }
            set
            {

                if (this.State == MetaComponentState.Design)
                {
                    if (string.IsNullOrEmpty(this._alias))//vymazem stlpec z DT
                    {
                        // Setting a first non-empty alias drops the data-table column named by the
                        // current ElementData.
                        if (!string.IsNullOrEmpty(value)) MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    }
                    else if (string.IsNullOrEmpty(value))//nastavim standardnu data property a ElementData. pri nastaveni DP, nevzniknu duplicitne stlpce
                    {
                        // The alias is cleared first so that the self-assignment of ElementData
                        // sees an empty Alias and recomputes the column name through the services
                        // call. Reversing these two lines would leave ElementData unchanged.
                        this._alias = value;
                        this.ElementData = this.ElementData;
                    }
                }
                // Stored in all states. In Design, changing from one non-empty alias to another
                // triggers no data-table call.
                this._alias = value;


            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            get
            {
                return this._zIndex;
            }
            set
            {
                if (this.State == MetaComponentState.Design)
                {
                    // Example: 5 is persisted as "5" and null as "". The field is then updated in
                    // every state.
                    MetaDataCreator.SetMetaProperty(this._idElement, "ZIndex", (value.HasValue ? value.Value.ToString() : ""), true);
                }
                this._zIndex = value;
            }
        }
        #endregion

        #region IMetaComponent metody
        public virtual void InitPropertyValuesToDefault(int idElement, System.Windows.Forms.Control wndParent)
        {
            try
            {
                MetaComponentState oldState = this.State;
                // Forces Design so that the ParentWnd and ElementId setters accept values and
                // later setters persist; the prior state is restored on success.
                this.State = MetaComponentState.Design;

                // Only an IMetaCreatorForm parent is accepted; the throw is caught below and
                // rewrapped with the id.
                if (!(wndParent is IMetaCreatorForm))
                {
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                }
                this.ParentWnd = wndParent;
                // Must precede the DataProperty assignment, whose Design branch writes under
                // _idElement.
                this.ElementId = idElement;

                //ElementType property
                nsMetaObjects.MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);

                // Registers this element under the parent's ElementId, read through the parent's
                // IMetaComponent implementation.
                nsMetaObjects.MetaDataCreator.AddMeleElements(idElement, (wndParent as IMetaComponent).ElementId);

                ((IMetaCreatorForm)this.ParentWnd).HandleDataTableRequirements(this, true);

                // Binds to the SelectedValue of the enumerator.
                this.DataProperty = "SelectedValue";
                // Example: Name "Country Box" becomes "countrybox", which is then derived further
                // by the ElementData setter while Alias is empty.
                this.ElementData = this.Name.Replace(" ", "").ToLower();
                this.State = oldState;
            }
            catch (Exception e)
            {
                // Rethrows as a new Exception with the element id and the inner message; the
                // original exception object is not attached.
                throw new Exception(string.Format("Chyba pri inicializovani vlastnosti MetaTextBoxu s ID={0}\n\n", idElement) + e.Message);
            }
        }


        public void Destroy()
        {
            try
            {
                // Deletion of the component together with its data is delegated; any error is
                // rethrown with the inner message appended.
                MetaComponentServices.DestroyMetaComponentWithData(this, false);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" + e.Message);
            }
        }

        #endregion


        [Browsable(true)]
        [Description("Príznak, či sa má automaticky zobraziť vyskakovacie okno pri zobrazení nového záznamu v okne")]
        [DefaultValue(false)]
        public bool AutoPopupOnNewRecord
        {
            get;
            set;
        }


        public void ShowPopup()
        {
            // Drops down the inner Enumerator of the labelled composite, not the composite control
            // itself.
            this.Enumerator.DroppedDown = true;
        }

        /// <summary>
        /// Text komponentu. Vopred de-serializovane, aby sa dalo designovo pracovat s controlom
        /// </summary>
        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }

        }


        /// <summary>
        /// Name komponentu. Vopred de-serializovane, aby sa dalo lahsie designit s controlom
        /// </summary>
        [Browsable(false)]
        [MetaProperty(true)]
        public new string Name
        {
            // Redeclared with new so that Name is also tagged as a meta property; reads and writes
            // go straight to base.Name.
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
        /// Width komponentu. Vopred de-serializovane, aby sa dalo lahsie designit s controlom
        /// </summary>
        [Browsable(true)]
        public new int Width
        {
            get
            {
                // Pass-through to the base size members; the redeclarations only set designer
                // visibility.
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Height komponentu. Vopred de-serializovane, aby sa dalo lahsie designit s controlom
        /// </summary>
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

        /// <summary>
        /// Size komponentu. Vopred de-serializovane, aby sa dalo lahsie designit s controlom
        /// </summary>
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

        /// <summary>
        /// Caption komponentu label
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
                // The caption always reaches the base label. In Design with no alias, it also
                // becomes ElementData, where it is derived again by the ElementData setter, and
                // the control Text. Example: caption "Country" is sent to
                // GetElementDataForDataComponent and also shown as Text.
                if (this.State == MetaComponentState.Design && string.IsNullOrEmpty(this.Alias))
                {
                    this.ElementData = value;
                    this.Text = value;
                }
            }
        }

        /// <summary>
        /// Nastavenie AccessRights
        /// </summary>
        ElementAccessType IMetaComponent.AccessRights
        {
            // Write-only explicit implementation that forwards the value to the inherited
            // AccessRights member.
            set { this.AccessRights = value; }

        }
    }
}
