using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

using nsInterfaces;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;
using nsConstants;
using nsEnums;

using DevExpress.XtraEditors;

using MsgIfaces = nsCommon.WinMsg.MessageInterceptor;

namespace nsComponents
{
  /// <summary>
  /// Custom komponenta Enumerator predstavuje nástupcu originálnej .NET komponenty ComboBox s vopred pripraveným dátovým zdrojom
  /// </summary>
  public class Enumerator : ComboBox, ICustomComponent, IAccessRights, IData
  {
    /// <summary>
    /// Column names shared by the DataTable built in Data and the ValueMember/DisplayMember
    /// bindings; both must match.
    /// </summary>
    private const string __key = "key";
    private const string __value = "value";

    private MessageInterceptor _msgInterceptor;
    private string _data = String.Empty;

    public Enumerator ()
    {
      // The interceptor is created on the main GUI thread even when the control itself is
      // constructed elsewhere.
      MDIx.MainGuiThreadSafeExecution (new MethodInvoker (delegate ()
      {
        _msgInterceptor = new MessageInterceptor (this);
        _msgInterceptor.MessageReceived += GuiElementMessageInterceptor_MessageReceived;
      }));

      // DropDownList stops free text, so only values from the data source can be chosen.
      DropDownStyle = ComboBoxStyle.DropDownList;
      // Name is usually still empty in the constructor, so this default is often blank until set
      // in the designer.
      DataErrorMessage = Name;
    }

    protected virtual void GuiElementMessageInterceptor_MessageReceived (MsgIfaces sender, Control spiedControl, ref Message message)
    {
      ComponentServices.GuiElementMessageInterceptor_MessageReceived (this, sender, spiedControl, ref message);
    }

    /// <summary>
    /// Property určuje, či bola komponenta pri svojom načítaní na aktuálnom formulári inicializovaná
    /// </summary>
    [Browsable (false)]
    [DefaultValue (false)]
    public virtual bool DataInitialized { get; set; }
    /// <summary>
    /// Property vráti informáciu, či je pre komponentu povinný vstup
    /// </summary>
    [Browsable (true)]
    [DefaultValue (false)]
    [Description ("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
    public virtual bool DataRequired { get; set; }
    /// <summary>
    /// Property vracia informáciu, či je nad dátami v danej komponente možné vykonávať akcie; pre túto komponentu nie je určená
    /// </summary>
    [Browsable (false)]
    [DefaultValue (false)]
    public virtual bool? DataDefined { get { return null; } }
    /// <summary>
    /// Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky
    /// </summary>
    [Browsable (true)]
    [DefaultValue ("")]
    [Description ("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
    public virtual string DataErrorMessage { get; set; }

    [DefaultValue (false)]
    [Browsable (false)]
    public bool HasDataValue { get { return ComponentServices.HasComboBoxDataDefined (SelectedValue); } }

    /// <summary>
    /// Zoznam dvojíc kľúč - hodnota, z ktorého sa vytvorí dátový zdroj komponenty
    /// </summary>
    [Browsable (true)]
    [DefaultValue ("")]
    [Description ("Zoznam dvojíc kľúč - hodnota. Kľúč je od hodnoty oddelený čiarkou, položky zoznamu sú navzájom oddelené bodkočiarkou.")]
    public virtual string Data
    {
      get { return _data; }

      // Format is "key,value;key,value", e.g. "1,Yes;2,No" gives two rows with keys "1" and "2".
      // Any error is rethrown wrapped with a message prefix, which drops the original stack trace.
      set
      {
        try
        {
          // The raw string is stored before parsing, so a failed parse still leaves the new text
          // in Data.
          _data = value;
          if (String.IsNullOrEmpty (_data))
          {
            // Null or empty text clears the list instead of throwing.
            DataSource = null;
            return;
          }

          string key, val;
          DataTable dataSource = new DataTable ();
          dataSource.Columns.Add (__key);
          dataSource.Columns.Add (__value);

          // A trailing semicolon produces an empty item, which fails the pair check below. A value
          // containing a comma also fails it.
          foreach (string parItem in _data.Split (';'))
          {
            string[] sa = parItem.Split (',');
            if (sa.Length != 2)
            {
              throw new Exception ("Niektoré položky neobsahujú dvojicu [kľúč, hodnota]");
            }

            key = sa[0].Trim ();
            val = sa[1].Trim ();

            // Keys longer than 255 characters are rejected; values have no length limit.
            if (key.Length > 255)
            {
              throw new Exception ("Maximálna dĺžka kľúča položky = " + 255);
            }

            DataRow newRow = dataSource.NewRow ();

            newRow[__key] = key;
            newRow[__value] = val;

            dataSource.Rows.Add (newRow);
          }

          // The members are set before DataSource so the binding picks them up when the list is
          // attached.
          ValueMember = __key;
          DisplayMember = __value;

          DataSource = dataSource;
          // Binding auto-selects the first row; clearing the selection leaves nothing chosen until
          // the user picks.
          SelectedValue = null;
        }
        catch (Exception Error)
        {
          throw new Exception ("Chyba pri nastavovaní dátového zdroja pre Enumerator\n\n" + Error.Message);
        }
      }
    }

    [Browsable (false)]
    [DefaultValue ("")]
    public new object SelectedValue
    {
      get { return base.SelectedValue; }

      // Assignment is routed through ComponentServices instead of the base setter.
      set { ComponentServices.SetSelectedValue (this, value); }
    }

    /// <summary>
    /// Nastaví prístupové práva komponenty prostredníctvom nadradeného formulára
    /// </summary>
    [Browsable (false)]
    public ElementAccessType AccessRights { set { this.Parent<IMetaForm> ().ApplyAccessRights (this, value); } }
  }
}
