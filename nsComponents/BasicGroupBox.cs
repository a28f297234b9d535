using System;
using System.Linq;
using System.Windows.Forms;
using nsEnums;
using nsInterfaces;

namespace nsComponents
{
  /// <summary>
  /// Zakladny GroupBox, ktory moze obsahovat v sebe ina komponenty
  /// </summary>
  public class BasicGroupBox : GroupBox, IPanelControl, INoTabStop
  {
    #region class members

    IMultiplePanelElements _multiplePanelElements = null;

    #endregion

    #region public properties

    [System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue(""), System.ComponentModel.Description("Zoznam elementov v jednotlivých paneloch. Ide o zoznam ID elementov, oddelených čiarkami, zaradených do panelov, oddelených bodkočiarkami.")]
    public virtual string Elements
    {
      get
      {
        return _multiplePanelElements != null ? _multiplePanelElements.Elements : string.Empty;
      }
      set
      {
        // Each assignment builds a new MultiplePanelElements from the string, which makes the
        // string the only stored state.
        _multiplePanelElements = new MultiplePanelElements(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public virtual IMultiplePanelElements MultiplePanelElements
    {
      get { return _multiplePanelElements; }
    }

    public virtual Control[] Panels
    {
      // A group box is its own single panel, so Elements is expected to describe exactly one
      // panel.
      get { return new Control[] { this }; }
    }

    [System.ComponentModel.Browsable(false)]
    public ElementAccessType AccessRights
    {
      set 
      {
        IMetaForm metaform = this.Parent<IMetaForm>();
        metaform.ApplyAccessRights(this, value);
      }
    }

    #endregion

    public BasicGroupBox() : base()
    {
      this.TabStop = false;
    }

    /// <summary>
    /// Po pridaní prvku k panelu sa jeho ID zaznamená do vlastnosti Elements
    /// </summary>
    /// <param name="sender">Panel, do ktorého bol prvok pridaný</param>
    /// <param name="e">Podujatie, ktoré bolo zavolané</param>
    public void Panel_ControlAdded(object sender, ControlEventArgs e)
    {
      // Elements is only tracked when the sending panel is in the Final state, so controls added
      // while the panel is still being built are not recorded.
      if (sender is IMetaComponent && (sender as IMetaComponent).State == MetaComponentState.Final)
      {
        AddElementToPanel(e.Control);
      }
    }

    /// <summary>
    /// Po odoberaní prvku z panelu sa jeho ID vymaže z vlastnosti Elements
    /// </summary>
    /// <param name="sender">Panel, z ktorého bol prvok odstránený</param>
    /// <param name="e">Podujatie, ktoré bolo zavolané</param>
    public void Panel_ControlRemoved(object sender, ControlEventArgs e)
    {
      if (sender is IMetaComponent && (sender as IMetaComponent).State == MetaComponentState.Final)
      {
        RemoveElementFromPanel(e.Control);
      }
    }

    /// <summary>
    /// Zaznamená iD elementu do vlwastnosti Elements
    /// </summary>
    /// <param name="element">Prvok, do ktorého panelu bol pridaný</param>
    private void AddElementToPanel(Control element)
    {
      try
      {
        if (!(element is IMetaComponent))
        {
          throw new Exception("Element nie je IMetaElement!");
        }

        // IDs are appended as "a, b"; removal trims entries and rejoins with a bare comma, so the
        // stored spacing changes after the first removal.
        Elements += Elements.Trim().Equals(string.Empty) ? (element as IMetaComponent).ElementId.ToString() : ", " + (element as IMetaComponent).ElementId;
      }
      catch (Exception e)
      {
        // The inner message is folded into a new exception, so the original exception type and
        // stack trace are not carried along.
        throw new Exception("Chyba pri pridávaní elementu do panelu." + Environment.NewLine + Environment.NewLine + e.Message);
      }
    }

    /// <summary>
    /// Odstráni ID elementu z vlastnosti Elements
    /// </summary>
    /// <param name="element">Prvok, z ktorého panelu bol odstránený</param>
    private void RemoveElementFromPanel(Control element)
    {
      try
      {
        if (!(element is IMetaComponent))
        {
          throw new Exception("Element nie je IMetaElement!");
        }

        // Split on an empty string yields one empty entry, never zero, so the missing-ID branch is
        // what reports an empty list.
        string[] elementsId = Elements.Split(new char[] { ',' }).Select(x => x.Trim()).ToArray();
        if (elementsId.Length == 0)
        {
          throw new Exception("Nie je možné odstrániť element, lebo vlastnosť Elements neobsahuje žiadne elementy!");
        }
        else if (!elementsId.Contains((element as IMetaComponent).ElementId.ToString()))
        {
          throw new Exception("Vlastnosť Elements neobsahuje element " + (element as IMetaComponent).ElementId.ToString());
        }
        else 
        {
          // Every entry equal to the ID is removed, so a duplicated ID disappears entirely in one
          // call.
          Elements = string.Join(",", elementsId.Where(x => x != (element as IMetaComponent).ElementId.ToString()));
        }
      }
      catch (Exception e)
      {
        throw new Exception("Chyba pri odstraňovaní elementu z panelu." + Environment.NewLine + Environment.NewLine + e.Message);
      }
    }
  }
}
