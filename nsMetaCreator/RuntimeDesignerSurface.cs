/*
 * Hosts a runtime Windows Forms design surface inside a user control. The constructor creates the
 * DesignSurface and adds a name-creation service and a designer-option service to its service
 * container. OnLoad then starts loading a root component whose type comes from DesignerType, looks
 * for a FormMetaCreator and a ToolStripContainer among the loaded components, and prepares the
 * FormMetaCreator against the designer host. It finally docks the surface view into this control.
 * Delete or Backspace on the view destroys the primary selection through the designer host, and a
 * toolbox plugs in as IToolboxService through RegisterToolbox.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Diagnostics.Contracts;
using System.Xml.Schema;
using nsCommon.MDI;

namespace nsMetaCreator
{
	public class RuntimeDesignerSurface : System.Windows.Forms.UserControl
  {
    public RuntimeDesignerSurface()
		{
      // Unless a caller sets it before load, this -1 is what OnLoad passes to FormInit.
      EditedFormElementId = -1;
      EditedForm = null;

			InitializeComponent();
			   
      //vytvorime designer surface
			Surface = new DesignSurface();

			//sluzba na generovanie mien
			ServiceContainerService.AddService(typeof(INameCreationService), new SimpleNameCreationService());
      // Both services must be added after Surface exists, because ServiceContainerService reads
      // from it. They must also be in place before OnLoad calls BeginLoad, so the host can use
      // them while the root component loads.
      ServiceContainerService.AddService(typeof(DesignerOptionService), new RuntimeDesignerOptionService());
    }

    /// <summary>
    /// Raised only through OnUpdateComponents, with EventArgs.Empty.
    /// </summary>
    public event EventHandler UpdateComponents;

    public int EditedFormElementId
    {
      get;
      set;
    }

    public FormMetaCreator EditedForm
    {
      get;
      set;
    }

    [Browsable (false)]
    public DesignSurface Surface
    {
      get;
      private set;
    } //Surface

    public DesignerType DesignerType
    {
      get;
      set;
    }

    /// <summary>
    /// Looked up from Surface on every access rather than cached, unlike SelectionService below.
    /// </summary>
    protected IServiceContainer ServiceContainerService
    {
      get { return (IServiceContainer)Surface.GetService(typeof(IServiceContainer)); }
    } //ServiceContainerService
    
    public IDesignerHost DesignerHostService
    {
      get { return (IDesignerHost)Surface.GetService(typeof(IDesignerHost)); }            
    } //DesignerHostService

    protected IExtenderProviderService ExtenderProviderService
    {
      get { return (IExtenderProviderService)Surface.GetService(typeof(IExtenderProviderService)); }
    } //ExtenderProviderService

    /// <summary>
    /// Filled on the first access to SelectionService. If that lookup returns null, the next access
    /// tries again.
    /// </summary>
    ISelectionService _selectionService = null;
    public ISelectionService SelectionService
    {
      get 
      {
        if (_selectionService == null)
        {
          _selectionService = (ISelectionService)Surface.GetService(typeof(ISelectionService));
        } //if
        return _selectionService;
      } //get      
    } //SelectionService

    protected override void OnLoad(EventArgs e)
		{
      try
      {
        System.Windows.Forms.ToolStripContainer container = null;
        base.OnLoad(e);

        //inicializujeme load DesignerHost service'y
        Surface.BeginLoad(GetRootComponentType());

        //ziskame zobrazenie
        System.Windows.Forms.Control view = Surface.View as System.Windows.Forms.Control;

        // The stop check runs at the top of each pass. An EditedForm assigned before load
        // therefore already counts as found, but a FormMetaCreator met before the stop still
        // replaces it.
        foreach (System.ComponentModel.Component comp in Surface.ComponentContainer.Components)
        {
          if(this.EditedForm != null && container != null)
            break;

          if(comp is FormMetaCreator)
          {
            this.EditedForm = comp as FormMetaCreator;
            continue;
          }

          if(comp is System.Windows.Forms.ToolStripContainer)
          {
            container = comp as System.Windows.Forms.ToolStripContainer;
            continue;
          }
        }

        MDI.MainGuiThreadSafeExecution(() =>
        {
          if(container != null)
            container.TopToolStripPanelVisible = true;
        });

        // FormInit gets the element id and designer host first. Only then is the root sized and
        // TransformControlsToDesignerSurfaceComponents given this surface.
        if(this.EditedForm != null)
        {
          this.EditedForm.FormInit(EditedFormElementId, this.DesignerHostService);
          ResizeSurface(view, this.EditedForm);
          this.EditedForm.TransformControlsToDesignerSurfaceComponents(this);
        }

        // The view is parented and docked to fill this control, and it gets the same KeyDown
        // handler that InitializeComponent attaches to this control.
        MDI.MainGuiThreadSafeExecution(delegate
        {
          view.Parent = this;
          view.Dock = System.Windows.Forms.DockStyle.Fill;
          MDI.MainGuiThreadSafeExecution(() =>
          {
            view.KeyDown += RuntimeDesignerSurface_KeyDown;
          });
          view.Show();
        });
      }
      catch (Exception ex)  
      {
        // The new exception carries the inner message text only, not the inner exception itself.
        throw new Exception("Chyba pri inicializovani DesignSurface\n\n" + ex.Message);
      } //catch
		} //Onload

    /// <summary>
    /// Finds the Size property descriptor on the view's type and uses it to set
    /// formMetaCreator.Size on the host's root component. If the view has no Size property, nothing
    /// changes.
    /// </summary>
    private void ResizeSurface(System.Windows.Forms.Control view, FormMetaCreator formMetaCreator)
    {
      IDesignerHost desHost = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
      PropertyDescriptor sizeDescr = TypeDescriptor.GetProperties(view).Find("Size", false);
      if(sizeDescr != null)
      {
        sizeDescr.SetValue(desHost.RootComponent, formMetaCreator.Size);
      }
    }
    
    /// <summary>
    /// Maps DesignerType to the root component type passed to BeginLoad, for example
    /// DesignerType.UserControl to System.Windows.Forms.UserControl. Any value not listed throws a
    /// plain Exception.
    /// </summary>
    private Type GetRootComponentType()
    {
      switch (this.DesignerType)
      {
        case DesignerType.Form:
          return typeof(System.Windows.Forms.Form);
          
        case DesignerType.UserControl:
          return typeof(System.Windows.Forms.UserControl);
          
        case DesignerType.Component:
          return typeof(System.ComponentModel.Component);
          
        case DesignerType.FormMeta:
          return typeof(nsMetaApp.FormMeta);
          
        case DesignerType.FormMetaCreator:
          return typeof(FormMetaCreator);
      } //switch

      throw new Exception();
    }
    
    
    /// <summary>
    /// RuntimeDesignerToolbox calls this from its OnLoad. It makes the toolbox the surface's
    /// IToolboxService.
    /// </summary>
    public void RegisterToolbox(IToolboxService toolbox)
    {
      ServiceContainerService.AddService(typeof(IToolboxService),toolbox);
    }

    [Browsable(false)]
    public ComponentCollection Components
    {
      // This is the live collection of the surface's container, so it reflects components added or
      // destroyed later.
      get { return Surface.ComponentContainer.Components; }
    } //Components
    
    //vyvolanie eventu v controli
    protected void OnUpdateComponents()
    {      
      if (UpdateComponents != null)
        UpdateComponents(this, EventArgs.Empty);
    }

    private void RuntimeDesignerSurface_CustomPropertiesChanged(object sender, System.EventArgs e)
    {
      OnUpdateComponents();
    }
    
    #region UI

    /// <summary>
    /// Delete and Backspace destroy the primary selection only when it is a component other than
    /// the view or the host's root component, which stays in place. Left and Right fall through
    /// with no effect.
    /// </summary>
    private void RuntimeDesignerSurface_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      try
      {
        object selected = ((ISelectionService)Surface.GetService(typeof(ISelectionService))).PrimarySelection;

        switch (e.KeyCode)
        {
          case System.Windows.Forms.Keys.Delete:
          case System.Windows.Forms.Keys.Back:

            if (selected is IComponent)
            {
              if (selected != null && selected != Surface.View && selected != ((IDesignerHost)Surface.GetService(typeof(IDesignerHost))).RootComponent)
              {
                ((IDesignerHost)Surface.GetService(typeof(IDesignerHost))).DestroyComponent((IComponent)selected);
              } //if
            } //if

            break;

          case System.Windows.Forms.Keys.Left:

            break;

          case System.Windows.Forms.Keys.Right:

            break;
        } //switch
      }
      catch (OperationCanceledException ex)
      {
        // An OperationCanceledException is never rethrown. Whatever the stack trace test gives,
        // the handler just ends.
        if (ex.StackTrace == string.Empty)
          return;
      }
      catch (Exception ex)
      {
        throw new Exception("\n\n" + ex.Message);
      } //catch
    } //RuntimeDesignerSurface_KeyDown

    #endregion

    #region Autrogom vygenerovane pmetody

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      // Disposal of the container and the base control both run inside
      // MDI.MainGuiThreadSafeExecution.
      MDI.MainGuiThreadSafeExecution(() =>
      {
        if (disposing && (components != null))
        {
          components.Dispose();
        }
        base.Dispose( disposing );
      });
    }

    #region Component Designer generated code
    
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // RuntimeDesignerSurface
      //
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Name = "RuntimeDesignerSurface";
      this.Size = new System.Drawing.Size(294, 315);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RuntimeDesignerSurface_KeyDown);
      this.ResumeLayout(false);
    }
    #endregion
    #endregion
    private System.ComponentModel.IContainer components;
  }
}
