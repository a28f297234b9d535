using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Reflection;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

using nsInterfaces;
using nsComponents;
using nsComponents.Forms;
using nsMetaComponents;
using nsMetaEditors;
using nsMetaObjects;
using nsConstants;
using nsCommon;
using nsCommon.Threads;
using nsCommon.MDI;
using nsDB;
using nsDBMetaData;
using nsEnums;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using nsMetaApp;
using DevExpress.XtraTab;
using DevExpress.Data;
using nsMainGUI;

namespace nsMetaCreator
{
    /// <summary>
    /// Predstavuje metacreator na jednotlive okna, podme vyuzit viacero MetaCreatorov naraz
    /// </summary>
    public partial class FormMainCreator : FormBase
    {
        /// <summary>
        /// If some recordData has been changed
        /// </summary>
        private bool _formChanged = false;
        /// <summary>
        /// formor for which i create descendant
        /// </summary>
        private FormMetaCreator _formEdited;
        /// <summary>
        /// nazov main okna metacreatora
        /// </summary>
        private string _nameCreator;
        /// <summary>
        /// ak je true, tak sa close form bude, aj ked je _isWindowChanged, co sa inak nestane
        /// </summary>
        private bool _bCloseWithoutSaving = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormMainCreator" /> class.
        /// </summary>
        public FormMainCreator()
        {
            InitializeComponent();

            // Every instance adds itself to the static CollectionClosed event. The handler ignores
            // senders that are not a MetaCollectionEditor.
            MDI.MainGuiThreadSafeExecution(delegate
                {
                    //register collection closed event  
                    MetaCollectionEditor.CollectionClosed += new MetaCollectionEditor.CollectionClosedEventHandler(propertyGrid_CollectionFormClosed);
                });
        }

        #region Properties

        /// <summary>
        /// Gets the edited form.
        /// </summary>
        /// <value>ukazatel na editovane okno.</value>
        public FormMetaCreator EditedForm
        {
            get
            {
                if (_formEdited == null)
                    throw new Exception("Ukazovatel na editovane okno nie je inicializovany.\n\n");
                return _formEdited;
            }
            set
            {
                _formEdited = value;
            }
        }

        #endregion

        #region FormBase abstract members

        /// <summary>
        /// inicializuje form pred jeho zobrazenim
        /// </summary>
        /// <param name="initParameters">
        /// parametre okna uvedene v poradi:
        /// parameter[0] - (int) ID main gui elementu s ktorym se ma pracovat
        /// </param>
        /// <seealso cref="nsComponents.Forms.FormBase.Init" />
        public override void Init(object[] initParameters)
        {
            SetIcon(MDI.DefaultChildWindowIcon);

            _runtimeDesignerSurface.EditedFormElementId = (Int32)initParameters[0];
        }

        /// <summary>
        /// Zobrazi data v okne
        /// </summary>
        /// <param name="recordId">ID zaznamu</param>
        /// <param name="info">Data zaznamu.</param>
        /// <seealso cref="nsComponents.Forms.FormBase.ShowData" />
        public override void ShowData(int recordId, object info)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="FormMainCreator"/> is initialized.
        /// </summary>
        /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
        /// <seealso cref="nsComponents.Forms.FormBase.Initialized" />
        public override bool Initialized
        {
            get;
            set;
        }

        /// <summary>
        /// vrati id aktualneho zaznamu
        /// </summary>
        /// <value></value>
        /// <seealso cref="nsComponents.Forms.FormBase.RecordId" />
        public override int RecordId
        {
            get { return -1; }
        }

        /// <summary>
        /// vrati true, ak bol aktualny zazam zmazany
        /// </summary>
        /// <value></value>
        /// <seealso cref="nsComponents.Forms.FormBase.RecordDeleted" />
        [Browsable(false)]
        public override bool RecordDeleted { get; set; }

        /// <summary>
        /// Vrati true, ak boli data vo formulari zmenene
        /// </summary>
        /// <value></value>
        /// <seealso cref="nsComponents.Forms.FormBase.FormDataChanged" />
        [Browsable(false)]
        public override bool FormDataChanged
        {
            get { return false; }
        }
        #endregion

        #region Events


        /// <summary>
        /// Handles form getCustomProperties
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void getCustomPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            object firstComponent = _runtimeDesignerSurface.Components[0];
        }

        /// <summary>
        /// Handles form Shown
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void FormMainCreator_Shown(object sender, EventArgs e)
        {
            // The edited form exists only once the surface is shown. EditedForm throws while
            // _formEdited is still null, so this assignment must come before any use of
            // EditedForm.
            _formEdited = _runtimeDesignerSurface.EditedForm;
            _formEdited.ParentWnd = this;
            _nameCreator = Text;
            Text = EditedForm.Text + " - " + _nameCreator;
            
            //register change service handler
            RegisterEventChangeComponentForSurface();
            RegisterEventSelectionChangeForSurface();

            //load ID edited form from MetaDataCreator
            MetaDataCreator.Load(EditedForm.ElementId);

            //save the edited form if it is new
            if (EditedForm.ElementId == -1)
            {
                EditedForm.ElementId = SaveNewControl(_runtimeDesignerSurface.EditedForm);
            }

            EditedForm.State = MetaComponentState.Design;

            // Fills the component combo only after the form has an ElementId. Its rows show the
            // ids, so the order matters.
            SetAllComponentsComboBox(_comboBoxAllComponents);

        }

        /// <summary>
        /// Handles ComponentChanged event
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void changeService_ComponentChanged(object sender, EventArgs e)
        {
            try
            {
                ComponentChangedEventArgs eventArg = (ComponentChangedEventArgs)e;
                
                MetaElement metaComponentElement = eventArg.Component is Control ? (MetaElement)((Control)eventArg.Component).Tag : null;

                if (eventArg.Component is IMetaForm)
                {
                    // Height and Width changes also persist ClientSize, taken from the control as
                    // it is now. Without this, the stored client size would lag behind the new
                    // outer size.
                    if (eventArg.Member != null && (eventArg.Member.Name == "Height" || eventArg.Member.Name == "Width"))
                    {                        
                        ComponentChangedEventArgs eventArgClientSize = new ComponentChangedEventArgs(eventArg.Component,
                                                                                                     TypeDescriptor.GetProperties(eventArg.Component).
                                                                                                         Find("ClientSize",
                                                                                                              false),
                                                                                                     null,
                                                                                                     (eventArg.Component as Control).ClientSize);
                        SaveChangedProperty(eventArgClientSize);
                    }
                
                }


                //save just browsable changed properties
                if (eventArg.Member == null || !eventArg.Member.IsBrowsable)
                    return;

                //set new property in case there is no exception
                if (!(eventArg.Component is AdvancedGridColumn))
                {
                    if (metaComponentElement == null)
                        return;
                }

                SaveChangedProperty(eventArg);
				UpdateAllComponentsComboBox(eventArg, _comboBoxAllComponents);
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri vykonavani handlera udalosti zmeny komponentu na designsurface.\n\n" + exc.Message);
            }
        }

        private void test_ParentChanged(object sender, EventArgs e)
        {
            ;
        }
    
        #region method MarkWindowAsChanged
        private void MarkWindowAsChanged()
        {
            // Adds the "*" to the caption only once. Later calls find the flag already set and
            // leave the text alone.
            if (!_formChanged)
            {
                MDI.MainGuiThreadSafeExecution(delegate
                {
                    Text = "*" + Text;
                });
            _formChanged = true;
            }
        }
        #endregion

        /// <summary>
        /// Handles ComponentAdded event
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void changeService_ComponentAdded(object sender, EventArgs e)
        {
            try
            {
                IComponent newComponent = ((ComponentEventArgs)e).Component;
                int newComponentId = -1;

                //vlozi do editovanej MetaForms novy element, v pripade ze tento nema vsetky potrebne komponenty so spravnym ID,
                //tak ich dodatocne doplni
                if (newComponent is Control)
                {
                    //napr. page z TabControl
                    if(newComponent is XtraTabPage)
                    {
                        (newComponent as Control).ControlAdded += new ControlEventHandler(_formEdited.ChildControl_ControlAdded);
                        (newComponent as Control).ControlRemoved += new ControlEventHandler(_formEdited.ChildControl_ControlRemoved);       
                    }

                    if (newComponent is IMetaComponent)
                    {
                        // A new meta component first gets an element id, its Tag and its default
                        // properties. The panel defaults below are set for that id.
                        newComponentId = SaveNewControl(newComponent as Control);
                
                        #region IPanelControl
                        if (newComponent is IPanelControl)
                        {
                            //pridanie noveho panelu do floatingOkna.Panelov
                            foreach (Control panel in (newComponent as IPanelControl).Panels)
                            {
                                panel.ControlAdded += new ControlEventHandler(_formEdited.ChildControl_ControlAdded);
                                panel.ControlRemoved += new ControlEventHandler(_formEdited.ChildControl_ControlRemoved);
                            }

                            //default nastavenie hodnoty Elements v pripade ze nie je nastavene
                            MetaDataCreator.SetMetaProperty(newComponentId, "Elements", String.Empty);
                            if(newComponent is MetaTabControl)
                                MetaDataCreator.SetMetaProperty(newComponentId, "Captions", String.Empty);
                        }
                        #endregion                        

                    }
                    else
                    {
                        // A non-meta control may be added only inside a meta component, such as a
                        // page of a tab control. A loose one is rejected.
                        if (((Control)newComponent).Parent<IMetaComponent>() == null)
                            throw new Exception("Chyba pri vkladani noveho komponentu do okna. Pridavany komponent nie je MetaComponent.\n\n");
                        return;
                    }

                        //add new control into _allControls of parent
                        ((FormBasicMeta) EditedForm).AddToAllControls(newComponent  as Control);
                        AddToAllComponentsComboBox(_comboBoxAllComponents, newComponent as Control);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri vykonavani handlera udalosti pridania noveho komponentu do okna.\n\n" + exc.Message);
            }
        }

        /// <summary>
        /// Handles ComponentRemoving event
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void changeService_ComponentRemoving(object sender, EventArgs e)
        {
            MDI.ShowProgressBar(delegate
            {
                try
                {
                    //just if remoing component is a Control
                    if (!(((ComponentEventArgs) e).Component is Control))
                        return;
                    Control removingControl = (Control) ((ComponentEventArgs) e).Component;

                    //just if removing component is IMetaComponent
                    if (!(removingControl is IMetaComponent))
                        return;

                    // RemoveControl returns false when other elements still reference this one.
                    // The OperationCanceledException stops the designer from going on with the
                    // removal.
                    if (!RemoveControl(removingControl))
                    {
                        MDI.ShowMessageBox(
                            "Komponent nie je mozne vymazat. Je referencovany inymi komponentami.",
                            "Pozor!",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);

                        throw new OperationCanceledException("Komponent nie je mozne vymazat.");
                    }


                        ((FormBasicMeta)EditedForm).RemoveFromAllControls(removingControl);
                        RemoveFromAllComponentsComboBox(_comboBoxAllComponents, removingControl);
                }
                catch(Exception exc)
                {
                        throw new Exception("Chyba pri spracovani udalosti odstranenie elementu.\n\n" + exc.Message);
                }
            });
        }
    
        private void SelectionService_SelectionChanged(object sender, EventArgs e)
        {
            _comboBoxAllComponents.SelectedValue = _runtimeDesignerSurface.SelectionService.PrimarySelection;
        }
    
        #endregion

        #region Form Events

        /// <summary>
        /// Handles form FormClosing
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs" /> instance containing the event data.</param>
        private void FormMainCreator_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;
            // Closing goes ahead without a prompt when nothing changed, or when delete or copy
            // asked for a close without saving.
            if (!_formChanged || _bCloseWithoutSaving)
                return;
            DialogResult result = MDI.ShowMessageBox(
                "Uložiť zmeny?", 
                "Uložiť", 
                MessageBoxButtons.YesNoCancel, 
                MessageBoxIcon.Question);
                switch (result)
                {
                    case DialogResult.Yes:
                        //neexistuju savnute (nastavene) referae na okna gridov a comboboxov...
                        if(!EditedForm.HaveAllRefElementWndSet())
                        {
                            MDI.ShowMessageBox(
                            "Niektore referencujuce elementy (grid, combobox) nemaju nastavene referencovane okno!",
                            "Pozor",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                            e.Cancel = true;
                            return;
                        }

                        //Sets new controls positions (new controls might have default positions XY),
                        //updates changed local properties by default values
                        MDI.ShowProgressBar(delegate
                        {
                            // The live property values are pushed into MetaDataCreator first, so
                            // the database update that follows writes the current state.
                            CheckActualGuiElementPropertiesWithDBProperties();

                            //update by fkMasterKeyValue from EditedForm
                            UpdateDatabaseReloadMetaData(_formEdited.MasterKeyFk);
                            return;
                        });

                        //create Grid Window 
                        if (_formEdited.IsWindowNew && _formEdited.ElementData != "[NO_DATA]")
                        {
                            FormNazovOkna frm = new FormNazovOkna();
                            frm.GridViewWndName = "Zoznam " + EditedForm.Text;
                            if(MDI.MdiShowDialog(frm) == DialogResult.Yes)
                            {
                                //createGridView
                                MetaDataCreator.Load(-1);
                                CreateGridViewWnd(_formEdited.ElementId, frm.GridViewWndName);

                                //save new Grid Win into Database
                                UpdateDatabaseReloadMetaData(_formEdited.MasterKeyFk);

                            }
                        }
                        break;

                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
     
                }

        }

        /// <summary>
        /// Handles toolStripButtonSaveWindow Click
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void _toolStripButtonSaveWindow_Click(object sender, EventArgs e)
        {
            MDI.MainGuiThreadSafeExecution(delegate
            {
                Close();
                return;
            });
        }

        /// <summary>
        /// Updates the database reload meta data.
        /// </summary>
        /// <param name="fkMasterKey">The fk master key.</param>
        private void UpdateDatabaseReloadMetaData(int fkMasterKey)
        {
            MDI.ShowProgressBar(delegate
            {
                try
                {
                    // The update and reload run with a connection timeout of 1000. The finally
                    // block always puts back DBConstants.DefaultTimeout, even when the update or
                    // reload throws.
                    DB.ReconnectConnection(1000);

                    try
                    {
                        //update DBMetaData.ActualSchemaTables
                        MetaDataCreator.UpdateDatabase(fkMasterKey);

                        //reload all metadata
                        DBMetaData.CompileMetaData();

                        // A false result from reloading all data is turned into an exception, so
                        // the caller never goes on with stale metadata.
                        if (!((FormMain)MDI.MdiParent).LoadAndInitAllData())
                            throw new Exception("Nepodarilo sa znovu-načítať dáta z databázy");

                        return;
                    }
                    finally
                    {
                        DB.ReconnectConnection(DBConstants.DefaultTimeout);
                    }
                }
                catch (Exception exc)
                {
                    throw new Exception("Chyba pri ukladaní zmien a následnom znovu-načítaní databázy.\n\n" + exc.Message);
                }
            });
        }
    
        #endregion

        #region Control Events

        /// <summary>
        /// Handles propertyGrid CollectionFormClosed event
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosedEventArgs" /> instance containing the event data.</param>
        private void propertyGrid_CollectionFormClosed(object s, FormClosedEventArgs e)
        {

            if (!(s is MetaCollectionEditor))
                return;

            MetaCollectionEditor mce = (MetaCollectionEditor) s;
            // Row style conditions edited in the collection editor are converted for the grid's
            // font. They are then saved as a change of RowStyleConditions, with no old value.
            if (mce.Collection is StyleFormatConditionCollection)
            {
                        MetaAdvancedGridWithLabel grid = (MetaAdvancedGridWithLabel)mce.Component;
                        grid.RowStyleConditions = AdvancedGridServices.GetRowStyleConditions((StyleFormatConditionCollection)mce.Collection,
                                                                                                        grid.Font);
                        ComponentChangedEventArgs eventArg = new ComponentChangedEventArgs(mce.Component,
                                                                                         TypeDescriptor.GetProperties(grid).
                                                                                             Find("RowStyleConditions",
                                                                                                  false),
                                                                                         null,
                                                                                         grid.RowStyleConditions);
                    SaveChangedProperty(eventArg);
            }
        }

        #endregion

        #region methods RegisterEventChangeComponentForSurface, RegisterEventSelectionChangeForSurface, SaveChangedProperty
        /// <summary>
        /// Registers change event handler for RuntimeSurface.ComponentDesigner.
        /// </summary>
        private void RegisterEventChangeComponentForSurface()
        {
            MDI.MainGuiThreadSafeExecution(delegate
            {
                IComponentChangeService changeService = _runtimeDesignerSurface.Surface.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changeService != null)
                {
                    changeService.ComponentChanged += new ComponentChangedEventHandler(changeService_ComponentChanged);
                    changeService.ComponentAdded += new ComponentEventHandler(changeService_ComponentAdded);
                    changeService.ComponentRemoving += new ComponentEventHandler(changeService_ComponentRemoving);
                }
            });
        }
        
        /// <summary>
        /// Registers change event handler for RuntimeSurface.EmbeddedSelectionService.
        /// </summary>
        private void RegisterEventSelectionChangeForSurface()
        {
            MDI.MainGuiThreadSafeExecution(delegate
            {
                _runtimeDesignerSurface.SelectionService.SelectionChanged += new EventHandler(SelectionService_SelectionChanged);
            });
        }

        /// <summary>
        /// Saves the changed property.
        /// </summary>
        /// <param name="eventArg">The <see cref="System.ComponentModel.Design.ComponentChangedEventArgs" /> instance containing the event data.</param>
        private void SaveChangedProperty(ComponentChangedEventArgs eventArg)
        {
            try
            {
                string nameEventProperty = eventArg.Member.Name;
                Component changedComponent = (Component)eventArg.Component;
                MetaElement elementGuiChanged = null;
                string newPropertyValue = null;

                MetaPropertyAttribute metaPropertyAttribute = DynamicObject.GetPropertyCustomAttribute<MetaPropertyAttribute>(changedComponent, nameEventProperty);
                SavePropertyAttribute savePropertyAttribute = DynamicObject.GetPropertyCustomAttribute<SavePropertyAttribute>(changedComponent, nameEventProperty);

                // Meta-only properties, and properties marked not to be saved, only flag the
                // window as changed. Nothing is written for them here.
                if ((metaPropertyAttribute != null && metaPropertyAttribute.IsMetaProperty) ||
                    (savePropertyAttribute != null && !savePropertyAttribute.SaveProperty))
                {
                    MarkWindowAsChanged();
                    return;
                }

                // A null new value is not stored and does not mark the window as changed.
                if (eventArg.NewValue == null)
                    return;
                newPropertyValue = DynamicObject.ConvertToString(eventArg.NewValue);

                #region changing form properties

                if (changedComponent is AdvancedGridColumn)
                {
                    elementGuiChanged = (MetaElement) ((AdvancedGridColumn) changedComponent).Tag;
                }
                else
                {
                    elementGuiChanged = (MetaElement) ((Control) changedComponent).Tag;
                }

                #region updaing in the tables: MetaProperty, MetaData; by female GuiElementID and his property name
                
                MetaDataCreator.SetMetaProperty(elementGuiChanged.ElementId, nameEventProperty, newPropertyValue, false);

                // Keeps the caption "*<form text> - <creator name>" in step with the edited form's
                // Text, for example "*Orders - MetaCreator".
                if (changedComponent is FormMetaCreator && nameEventProperty == "Text")
                    Text = "*" + newPropertyValue + " - " + _nameCreator;

            MarkWindowAsChanged();

            #endregion

                #endregion
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri ukladani zmien komponentov editovaneho okna.\n\n" + exc.Message);
            }
        }

        #endregion

        #region methods SaveNewControl, GetMetaElementFromControl
        /// <summary>
        /// Saves the new control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>control Id</returns>
        private int SaveNewControl(Control control)
        {
            try
            {
                int newComponentId = 0;
                IMetaComponent newComponent;

                #region Set id, vytvori osetrenia ci hodnota ID elementu v editovanom okne je v poriadku
                newComponent = control  as IMetaComponent;
                if (newComponent == null)
                {
                    throw new Exception("Chyba pri vkladani noveho komponentu do okna. Pridavany komponent nie je MetaComponent.\n\n");
                }
        
                // A new element id is taken from MetaDataCreator by the full type name of the
                // component. The caller stores it as the control's ElementId.
                newComponentId = MetaDataCreator.AddNewMetaElementId(newComponent.GetType().ToString());
                MDI.MainGuiThreadSafeExecution(delegate
                {
                    // An unnamed control's Name is its designer site's name on Windows, not under Mono
                    DynamicObject.SetPropertyValueFromString(control, "Name", control.Name == "" && control.Site != null ? control.Site.Name : control.Name);
                });
                
                

                //tag of new control is copy (not reference) of MetaElement object,
                //not use "control.Tag = new MetaElement(MetaData.GetNewEmptyElement(newComponentId));"
                if (control is ControlWithLabel)
                    ((ControlWithLabel)control).ControlTag = GetMetaElementFromControl(newComponentId);
                else
                    control.Tag = GetMetaElementFromControl(newComponentId);

                #endregion

                //set property value defaults
                newComponent.InitPropertyValuesToDefault(newComponentId, _formEdited);
            
                newComponent.State = MetaComponentState.Design;

                return newComponentId;
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri ukladani novych komponentov do dbs.\n\n" + exc.Message);
            }
        }

        /// <summary>
        /// Gets the MetaElement from control Id.
        /// </summary>
        /// <param name="elementId">The control identifier.</param>
        /// <returns>MetaElement object</returns>
        private MetaElement GetMetaElementFromControl(int elementId)
        {
            try
            {
                // The element row must already exist in MetaDataCreator, so AddNewMetaElementId
                // has to run before this method.
                if (MetaDataCreator.MetaElement.Rows.Find(elementId) == null)
                {
                    throw new Exception(string.Format("Meta elmWnd s danym ID neexistuje v databaze! (ID={0}", elementId));
                }

                return MetaElement.Create(MetaData.GetNewEmptyElement(elementId), new MetaProperties(new List<DataRow>()), true);
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri vytvarani MetaElement objektu pre novy elmWnd.\n\n" + exc.Message);
            }
        }
    
        #endregion
    
        #region method ProcessCmdKey
        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="msg">A <see cref="T:System.Windows.Forms.Message"/>, passed by reference, that represents the Win32 message to process.</param>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"/> values that represents the key to process.</param>
        /// <returns>
        /// true if the character was processed by the control; otherwise, false.
        /// </returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // Escape closes the window, which goes through the same save prompt as
                // FormClosing. The key is still passed on to the base method.
                if (keyData == Keys.Escape)
                { 
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        Close();
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní stlačenia klávesy\n\n" + ex.Message);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    
        #endregion

        private void _toolStripButtonDeleteWindow_Click(object sender, EventArgs e)
        {
            try
            {
                //confirmation message if window have Signature = 0 and no child windows
                MetaElement eWnd = (MetaElement) ((Control) EditedForm).Tag;
                    // Asks for confirmation first. The No answer is the default button because
                    // deletion cannot be undone from here.
                    if (MDI.ShowMessageBox("Skutočne chcete vymazať aktuálne editované okno?", "Vymazanie okna",
                                           MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                           MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return;
                }

                //the window doesnt have any properties
                if ((eWnd.AllProperties).Count == 0)
                {
                    MDI.MainGuiThreadSafeExecution(delegate
                    {
                        _bCloseWithoutSaving = true;
                        Close();
                    });
                    return;
                }

                //the window dont have any parent window
                if (eWnd.ParentElements.Length == 0)
                {
                    //go through all gui components of window (excluding window itself) 
                    foreach (MetaElement e2 in eWnd.ChildElements)
                    {
                        //remove child element
                        if (!RemoveControl(e2.GuiElement))
                        {
                            MDI.ShowMessageBox(
                                "Okno nie je možné vymazať. Element okna (" + e2.Signature + ") má pravdepodobne väzby na iné elementy.\n",
                                "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                MDI.MainGuiThreadSafeExecution(delegate
                                {
                                    _bCloseWithoutSaving = true;
                                    Close();
                                });
                            return;
                        }
                    }

                    //remove window itself
                    if (!RemoveControl(EditedForm))
                        throw new Exception("Nepodarilo sa vymazať samotné okno!\n\n");

                    //vymazanie metaDataCreator.MetaElement a MetaElement.saveData z databazy
                    //Pozn: odstranene, pocas procesu MarkWindowAsChanged, savnutie zmien; a 
                    //      odstranenie nepotrebnych zaznamov v tabulke MetaElement tj. sprava crapu v databaze

                }
                else //has parent and is not empty => nemoze sa vymazat
                {
                    string parentsOfWindowMessage = "Predkovia:\n";
                    foreach (MetaElement parentElmWnd in eWnd.ParentElements)
                    {
                        parentsOfWindowMessage += parentElmWnd.Signature + " " + parentElmWnd.Properties["Text"] + "\n";
                    }
                    MDI.ShowMessageBox(
                        "Nie je možné vymazať aktuálne okno, pretože má predkov!\n\n" + parentsOfWindowMessage,
                        "Pozor",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    // The window is closed without saving, so the delete attempt leaves no changes
                    // behind.
                    _bCloseWithoutSaving = true;

                }


                MDI.MainGuiThreadSafeExecution(delegate
                {
                    Close();
                });
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri vymazávaní okna. (" +
                                    ((MetaElement) ((Control) EditedForm).Tag).Signature + ")\n\n" + exc.Message);
            }
        }

        #region _toolStripButtonCopyWindow_Click method
        private void _toolStripButtonCopyWindow_Click(object sender, EventArgs e)
        {
            // Copying is refused while there are unsaved changes.
            if (_formChanged)
            {
                MDI.ShowMessageBox(
                    "Nie je možné kopírovať zmenené okno.",
                    "Upozornenie",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            if (MDI.ShowMessageBox(
                string.Format("Skutočne si prajete skopírovať okno (ID = '{0}', Text = '{1}')?",
                              EditedForm.ElementId,
                              EditedForm.Text),
                "Otázka",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The copy is made from the window element in the form's Tag and is then written
                // through a database update.
                MetaDataCreator.CloneWindow(((MetaElement)((Control)EditedForm).Tag));
                //save new Grid Win into Database
                UpdateDatabaseReloadMetaData(_formEdited.MasterKeyFk);
            }
        }
        #endregion

        #region RemoveControl Method

        /// <summary>
        /// Removes the control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool RemoveControl(Control control)
        {
            try
            {
                MetaElement eGui = (MetaElement) control.Tag;

                //kontrolujem len vtedy ak ma guiObject nejaike metavlastnosti
                if (eGui.AllProperties.Count > 0 && eGui.HasParentElements) //gui element ma nejaky parent
                {
                    // A form can be removed only when it has no parents at all.
                    if (control is FormMetaCreator) //i musim kontrolovat vsetky parenty - gui components, ktore nie su tento form
                    {
                        if (eGui.ParentElements.Length != 0)
                            return false;
                    }
                    else if (eGui.HasData || eGui.IsReferencingData) //pre tieto elementy kontrolujem referencie na ne, celkoivo ma teda element
                    {       //tri referencie - 1x na form, 1x na rodica, 1x na seba. kedze vsetky su automaticke, ak je
                            //z venku tretia referencia, tak je na objekt forma, ked je 0, mozem ho vymazat, pretoze to je prvy druh referencie
                        if (MetaElement.Create(EditedForm.ElementId, true).HasParentElements && eGui.ParentElements.Length > 1)
                            return false;
                    }
                }

                //remove control from parents tag, or form
                ((IMetaComponent) control).Destroy();

                MarkWindowAsChanged();
                return true;
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri odstranovani elementu z editovaneho okna.\n\n" + exc.Message);
            }
        }

        #endregion
        #region CreateGridViewWnd method
        /// <summary>
        /// Creates the grid view wnd.
        /// </summary>
        /// <param name="idWndEdit">The id WND edit.</param>
        /// <param name="nameWnd">The name WND.</param>
        private void CreateGridViewWnd(int idWndEdit, string nameWnd)
        {
            try
            {
                // MetaElement.Create(idWndEdit, true) is called here, but its result is not used
                // later in this method.
                MetaElement eWndEdit = MetaElement.Create(idWndEdit, true);

                FormMetaCreator newWindow = new FormMetaCreator();
                // EditedForm now points to the new list window. The later SaveNewControl calls
                // pass _formEdited to InitPropertyValuesToDefault, so they set defaults against
                // the list window.
                EditedForm = newWindow;
                newWindow.ElementId = SaveNewControl(newWindow);
                MetaDataCreator.SetMetaProperty(EditedForm.ElementId, "Text", nameWnd);

                MetaAdvancedGridWithLabel gridWithLabel = new MetaAdvancedGridWithLabel();
                gridWithLabel.ElementId = SaveNewControl(gridWithLabel);
                MetaDataCreator.SetMetaProperty(gridWithLabel.ElementId, "Dock", "Fill", false);
                MetaDataCreator.SetMetaProperty(gridWithLabel.ElementId, "Caption", nameWnd, false);
                MetaDataCreator.SetMetaProperty(gridWithLabel.ElementId, "LabelCellSize", 30.ToString(), false);
                MetaDataCreator.SetMetaProperty(gridWithLabel.ElementId, "Font", "Tahoma, 15.75pt, style=Bold", false);
                // The grid is bound to the entry window it lists through that window's element id.
                gridWithLabel.RefWindowId = idWndEdit;
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri vytvarani okna len s gridom pre dane editacne okno\n\n" + exc.Message);
            }
        }
        #endregion

        #region CheckActualGuiElementPropertiesWithDBProperties method
        /// <summary>
        /// Checks the actual values of gui element properties with DB properties values.
        /// </summary>
        private void CheckActualGuiElementPropertiesWithDBProperties()
        {
            try
            {
                foreach (Component componentLoop in _runtimeDesignerSurface.Components)
                {
                    if (componentLoop is IMetaComponent)
                    {
                        IMetaComponent gComponent = (IMetaComponent) componentLoop;

                        // Each stored property is compared with the live value. A null live value
                        // clears the stored row to DBNull. A different value is written back with
                        // its meta-property flag.
                        foreach (DataRow rDbProperty in MetaDataCreator.GetElementProperties(gComponent.ElementId))
                        {
                            string nameProperty = rDbProperty["propertyname"].ToString();
                            object objPropertyValue = null;

                            MDI.MainGuiThreadSafeExecution(delegate
                            {
                                // The property is read on the GUI thread, because this loop runs
                                // inside the progress-bar delegate.
                                objPropertyValue = DynamicObject.GetPropertyValue(componentLoop, nameProperty);
                            });

                            string dbPropertyValue = rDbProperty["propertyvalue"].ToString();
                            if (objPropertyValue == null)
                            {
                                rDbProperty["propertyvalue"] = DBNull.Value;
                            }
                            else
                            {
                                string clientPropertyValue = DynamicObject.ConvertToString(objPropertyValue);
                                // The stored "ismetaproperty" text must parse as a bool. Any other
                                // value makes bool.Parse throw and aborts the check.
                                bool bIsMetaProperty = bool.Parse(rDbProperty["ismetaproperty"].ToString());

                                if (clientPropertyValue != dbPropertyValue)
                                    MetaDataCreator.SetMetaProperty(gComponent.ElementId, nameProperty, clientPropertyValue, bIsMetaProperty);
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri porovnavani hodnot vlastnosti gui elementov s hodnotami v MetaDataCreator vrstve!\n\n" + exc.Message);
            }
        }
        #endregion

        #region SetAllComponentsComboBox, AddToAllComponentsComboBox,..., UpdateAllComponentsComboBox, GetComponentDisplayName, GetComponentDisplayDescription

        /// <summary>
        /// Vlozi do objektu AdvancedComboBoxWithLabel (MetaAdvancedComboBoxWithLabel) zoznam vsetkych komponentov + ich dodatocne info.
        /// </summary>
        /// <param name="comboBox">rozsireny AdvancedComboBoxWithLabel (MetaAdvancedComboBoxWithLabel), kam sa doplni obsah</param>
        private void SetAllComponentsComboBox(MetaAdvancedComboBoxWithLabel comboBox)
        {
            DataTable comboSource = new DataTable();

            comboSource.Columns.Add("componentname", typeof(string));
            comboSource.Columns.Add("componentid", typeof(int));
            comboSource.Columns.Add("componenttype", typeof(string));
            comboSource.Columns.Add("component", typeof(Control));
            comboSource.Columns.Add("componentdescription", typeof(string));
            // The "component" column, holding the Control itself, is the primary key. Find and
            // Delete look rows up by control, and adding the same control twice throws.
            comboSource.PrimaryKey = new DataColumn[] { comboSource.Columns[3] };

            //nastavim samotny form
            AddToAllComponentsComboBox(comboSource, EditedForm);

            //prida kazdy child box, data region a ine containery (napr. Pages v Tabbed controli)
            foreach (Control childContainer in ((FormBasicMeta) EditedForm).AllControls)
            {
                AddToAllComponentsComboBox(comboSource, childContainer);

                //set pages
                if (childContainer is IPanelControl)
                {
                    foreach (Control panel in ((IPanelControl) childContainer).Panels)
                    {
                        // Only tab pages are listed among panels. Other panel types are left out
                        // of the combo.
                        if (panel is XtraTabPage)
                            AddToAllComponentsComboBox(comboSource, panel);
                    }
                }

            }

            #region column name
            AdvancedGridColumn colName = new AdvancedGridTextColumn(
                "componentNameColumn",
                "Name",
                "componentname",
                0);
            colName.Visible = true;
            colName.SortOrder = ColumnSortOrder.Ascending;
            comboBox.AdvancedColumns.Add(colName);
            #endregion
            #region column ID
            AdvancedGridColumn colType = new AdvancedGridNumberColumn(
                "componentIDColumn",
                "ID",
                "componentid",
                1);
            colType.Visible = true;
            comboBox.AdvancedColumns.Add(colType);
            #endregion
            #region column type
            AdvancedGridColumn colType2 = new AdvancedGridTextColumn(    
                "componentTypeColumn",
                "Type",
                "componenttype",
                2);
            colType2.Visible = true;
            comboBox.AdvancedColumns.Add(colType2);
            #endregion

            comboBox.DataSourceTable = comboSource;
            comboBox.DisplayMember = comboSource.Columns["componentdescription"].ColumnName;
            comboBox.ValueMember = comboSource.Columns["component"].ColumnName;

            // The selection is set before SelectedRowChanged is subscribed, so this first
            // selection does not raise that handler.
            if (_runtimeDesignerSurface.SelectionService.PrimarySelection!=null)
                comboBox.SelectedValue = _runtimeDesignerSurface.SelectionService.PrimarySelection;

            comboBox.SelectedRowChanged += AllComponentsComboBox_SelectedRowChanged;
            
        }

        private string GetComponentDisplayName(Control control)
        {
            string strDescription = string.Empty;

            // The display name is the label caption, otherwise Text, otherwise Name.
            if (control is IControlWithLabel)
                strDescription += (control as IControlWithLabel).Caption;
            else if (control.Text != string.Empty)
                strDescription += control.Text;
            else strDescription += control.Name;

            return strDescription;
        }

        private string GetComponentDisplayDescription(Control control)
        {
            string strDescription = GetComponentDisplayName(control);

            strDescription += " - ";
            // Components that are not meta components show -1 as their id, for example "Page1 - -1
            // - Type".
            if (control is IMetaComponent)
                strDescription += (control as IMetaComponent).ElementId.ToString();
            else
                strDescription += -1;

            strDescription += " - " + Common.ShortElementType(control.GetType());

            return strDescription;
        }

        /// <summary>
        /// Vlozi hodnotu komponentu do vsetkych zoznamov ktore reprezentuju komponenty editovaneho okna
        /// </summary>
        /// <param name="comboBox">combo box s komponentami</param>
        /// <param name="control">control to add</param>
        public void AddToAllComponentsComboBox(MetaAdvancedComboBoxWithLabel comboBox, Control control)
        {
            AddToAllComponentsComboBox(comboBox.DataSourceTable, control);
        }

        private void AddToAllComponentsComboBox(DataTable dataSource, Control control)
        {
            int id = -1;
            DataRow newRow = dataSource.NewRow();
            // A form is listed by its WindowElementId and other meta components by their
            // ElementId. Everything else gets -1.
            if (control is IMetaForm)
                id = (control as IMetaForm).WindowElementId;
            else if (control is IMetaComponent)
                id = (control as IMetaComponent).ElementId;

            newRow["componentname"] = GetComponentDisplayName(control);
            newRow["componentid"] = id;
            newRow["componenttype"] = Common.ShortElementType(control.GetType());
            newRow["component"] = control;
            newRow["componentdescription"] = GetComponentDisplayDescription(control);

            dataSource.Rows.Add(newRow);
        }

        /// <summary>
        /// Odstrani hodnotu komponentu zo vsetkych zoznamov, ktore reprezentuju komponenty editovaneho okna.
        /// </summary>
        /// <param name="comboBox">combo box s komponentami</param>
        /// <param name="control">control ktory ma byt odstraneny</param>
        private void RemoveFromAllComponentsComboBox(MetaAdvancedComboBoxWithLabel comboBox, Control control)
        {
            //find the row
            comboBox.DataSourceTable.Rows.Find(control).Delete();
        }


        /// <summary>
        /// Updatuje hodnotu v zoznamoch ktore reprezentuju komponenty editovaneho okna.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.Design.ComponentChangedEventArgs" /> instance containing the event data.</param>
        /// <param name="comboBox">combo box s komponentami</param>
        private void UpdateAllComponentsComboBox(ComponentChangedEventArgs e, MetaAdvancedComboBoxWithLabel comboBox)
        {
            // Only these three members feed the display text. The row is found by the Control
            // itself, because the "component" column is the table's primary key, so a grid column,
            // which is no Control, is passed over. A component with no row makes Find return null
            // and the assignment throws.
            if (e.Component is Control && (e.Member.Name == "Caption" || e.Member.Name == "Text" || e.Member.Name == "Name"))
            {
                comboBox.DataSourceTable.Rows.Find(e.Component)["componentname"] = e.NewValue;
                comboBox.DataSourceTable.Rows.Find(e.Component)["componentdescription"] = GetComponentDisplayDescription(e.Component as Control);
            }

        }

        #endregion

        #region other methods

        /// <summary>
        /// In surface selects a control.
        /// </summary>
        /// <param name="control">Control to select.</param>
        private void Select(Control control)
        {
            _runtimeDesignerSurface.SelectionService.SetSelectedComponents(new Control[] { control }, SelectionTypes.Click);
        }

        /// <summary>
        /// The component chosen in the combo of all components is selected in the surface.
        /// </summary>
        private void AllComponentsComboBox_SelectedRowChanged(object sender, EventArgs e)
        {
            if (_comboBoxAllComponents.SelectedValue is Control)
                Select((Control)_comboBoxAllComponents.SelectedValue);
        }

        #endregion

        #region methods InitializeComponent, Dispose, Main

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The whole dispose runs on the GUI thread. The toolStrip correction runs before the
            // components and the base form are disposed.
            MDI.MainGuiThreadSafeExecution(delegate
            {
                //toolStrip dispose fix
                if (disposing)
                    _toolStrip1.MakeDisposeCorrection();

                if (disposing)
                    MetaCollectionEditor.CollectionClosed -= new MetaCollectionEditor.CollectionClosedEventHandler(propertyGrid_CollectionFormClosed);

                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            });
        }
        #endregion
    }
    
}
