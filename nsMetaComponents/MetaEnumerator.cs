/*
 * Implements a combo-box meta component whose binding metadata is the element id, data column,
 * default value, z-order and alias, and whose setters behave according to MetaComponentState. In
 * Design, the DataProperty, DataDefault and ZIndex setters write through
 * MetaDataCreator.SetMetaProperty under _idElement before updating the field. In Exploiter the
 * value is only kept in memory, and in Run most writes are dropped. ElementData and Alias are
 * coupled: with no alias, a Design-time ElementData is rewritten by MetaComponentServices, and
 * changing the alias removes or regenerates that column. InitPropertyValuesToDefault sets up a
 * newly placed component by switching to Design, registering it with the parent form, filling
 * default bindings and restoring the previous state.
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
    public class MetaEnumerator : Enumerator, IMetaComponent, IMetaAnalysable
    {
        #region protected premenne
        protected string _dataProperty = null;
        protected string _elementData = null;
        /// <summary>
        /// Field default is Exploiter, but the constructor switches it to Run, so a new instance
        /// starts in Run.
        /// </summary>
        protected MetaComponentState _state = MetaComponentState.Exploiter;
        protected Control _wndParent = null;
        protected string _dataDefault = null;
        /// <summary>
        /// -1 marks an unset id; the ElementId getter throws on it while in Design.
        /// </summary>
        protected int _idElement = -1;
        /// <summary>
        /// Empty means no alias, which is the case in which ElementData is derived by the services
        /// call in Design.
        /// </summary>
        protected string _alias = string.Empty;
        /// <summary>
        /// null means no z-order; in Design it is persisted as an empty string.
        /// </summary>
        protected int? _zIndex = null;
        #endregion

        /// <summary>
        /// Because _state becomes Run before Alias is assigned, the Alias setter skips its Design
        /// branch and only stores the empty string, so no data-table column is touched.
        /// </summary>
        public MetaEnumerator()
            : base()
        {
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
            // No side effects here, but the other setters read State to decide whether a write is
            // persisted, only stored, or ignored, so later assignments depend on it.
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
                // Only in Design without an alias is the value passed to
                // GetElementDataForDataComponent, together with the column type text VARCHAR(255).
                // The stored value is then whatever that call returns, not necessarily the input.
                // With an alias, or outside Design, the value is stored as given.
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
                // Only Exploiter and Design store the value; in Run, or any other state, the
                // assignment is dropped silently.
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _dataProperty = value;
                        break;
                    case MetaComponentState.Design:
                        // SetMetaProperty runs before the field is updated, so if it throws,
                        // _dataProperty keeps its previous value.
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
            // Listed as a meta property but holds nothing: reads give null and writes are
            // discarded.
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
                // Same rule as DataProperty: Design persists first, Exploiter only stores, other
                // states ignore the value.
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
            // Like DisplayData, reads always return null and assignments are ignored.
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
                // Encoded ObjectType of this instance; InitPropertyValuesToDefault persists it
                // under the ElementType key.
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
                // Design requires an id set through the setter (-1 throws); Exploiter and Run read
                // it from the MetaElement in Tag. Exploiter falls back to -1, Run throws.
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
                            // Tag must hold a MetaElement; a Tag of any other type makes this cast
                            // throw.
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
                // Run and any other state ignore the assignment, so the id must be set while in
                // Design or Exploiter.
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
                // Follows the same state rule as the ElementId setter, which is why
                // InitPropertyValuesToDefault forces Design before assigning it.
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
                // With a debugger attached this returns null whatever Tag holds. Otherwise Tag is
                // cast with as, so a Tag that is not a MetaElement also yields null.
                if (Debugger.IsAttached)
                {
                    return null;
                }
                return this.Tag as MetaElement;
            }
        }



        [Browsable(true)]
        public string Alias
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
                        // Moving from no alias to a non-empty alias removes the column named by
                        // the current ElementData from the data table.
                        if (!string.IsNullOrEmpty(value)) MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    }
                    else if (string.IsNullOrEmpty(value))//nastavim standardnu data property a ElementData. pri nastaveni DP, nevzniknu duplicitne stlpce
                    {
                        // The alias is cleared before the self-assignment so that the ElementData
                        // setter sees an empty Alias and recomputes the value through
                        // GetElementDataForDataComponent. In the opposite order the old alias
                        // would still be set and ElementData would be stored unchanged.
                        this._alias = value;
                        this.ElementData = this.ElementData;
                    }
                }
                // Stored in every state. In Design, switching between two non-empty aliases makes
                // no data-table call.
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
                    // Persisted as text, so 3 becomes "3" and null becomes an empty string. The
                    // field itself is updated in every state.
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
                // Design is forced so that the ParentWnd and ElementId setters accept values and
                // the DataProperty and ElementData setters persist; oldState is put back at the
                // end.
                this.State = MetaComponentState.Design;

                if (!(wndParent is IMetaCreatorForm))
                {
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                }
                this.ParentWnd = wndParent;
                // The id must be in place before DataProperty is assigned below, because that
                // setter writes under _idElement.
                this.ElementId = idElement;

                //ElementType property
                nsMetaObjects.MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);

                // Links this element to the parent's ElementId, which is read through the parent's
                // IMetaComponent implementation.
                nsMetaObjects.MetaDataCreator.AddMeleElements(idElement, (wndParent as IMetaComponent).ElementId);

                ((IMetaCreatorForm)this.ParentWnd).HandleDataTableRequirements(this, true);

                // Binds the component to the combo box's SelectedValue.
                this.DataProperty = "SelectedValue";
                // Example: Name "My Combo" gives "mycombo". While Alias is empty, the ElementData
                // setter then passes this through GetElementDataForDataComponent, because State is
                // Design.
                this.ElementData = this.Name.Replace(" ", "").ToLower();
                this.State = oldState;
            }
            catch (Exception e)
            {
                // Any failure, including the parent-type check, is rethrown as a new Exception
                // whose message is the element id text followed by the inner message; the inner
                // exception object is not attached.
                throw new Exception(string.Format("Chyba pri inicializovani vlastnosti MetaTextBoxu s ID={0}\n\n", idElement) + e.Message);
            }
        }


        public void Destroy() {
            try
            {
                // Removal of the component and its data is delegated, with false passed as the
                // second argument; a failure is rethrown with the inner message appended.
                MetaComponentServices.DestroyMetaComponentWithData(this, false);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Empty hook, declared virtual so a derived component can act when the parent form has
        /// finished showing.
        /// </summary>
        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
        }
        #endregion


        [Browsable(true)]
        [Description("Príznak, či je možné v GUI-elemente meniť dáta")]
        [DefaultValue(false)]
        public virtual bool ReadOnly
        {
            // Read back as the inverse of Enabled, while writes are delegated to
            // ComponentServices.SetReadOnly.
            get { return !this.Enabled; }
            set
            {
                ComponentServices.SetReadOnly(this, value);
            }
        }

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
            // Opens the drop-down list of the underlying combo box.
            this.DroppedDown = true;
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
        public string Name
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
        /// Width komponentu. Vopred de-serializovane, aby sa dalo lahsie designit s controlom
        /// </summary>
        [Browsable(true)]
        public new int Width
        {
            // Pure pass-through to the base size members; the redeclarations only change designer
            // visibility.
            get
            {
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
        /// Nastavenie AccessRights
        /// </summary>
        ElementAccessType IMetaComponent.AccessRights
        {
            // Write-only explicit implementation that forwards to the inherited AccessRights
            // member.
            set { this.AccessRights = value; }

        }
    }
}
