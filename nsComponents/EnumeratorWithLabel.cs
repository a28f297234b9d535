using System.Windows.Forms;
using System.ComponentModel;
using nsInterfaces;

namespace nsComponents
{
  /// <summary>
  /// Wraps an Enumerator with a label and forwards data members to it.
  /// </summary>
  public class EnumeratorWithLabel : ControlWithLabel<Enumerator>, ICustomComponent, IAccessRights, IData, IMultipleComponent, ICustomDpiHandling
  {
    private Enumerator _enumerator;

    public EnumeratorWithLabel ()
    {
      // Control is cached once; every later call goes through this reference.
      _enumerator = Control;
    }

    public Enumerator Enumerator { get { return _enumerator; } }

    /// <summary>
    /// Predikát, ktorý rozhoduje, či je možné nad danou komponentou vykonávať nejaké akcie
    /// </summary>
    [Browsable (false)]
    [DefaultValue (false)]
    public override bool? DataDefined { get { return _enumerator.DataDefined; } }

    /// <summary>
    /// Predikát, indikujúci stav položky, že je platná / neplatná
    /// </summary>
    [DefaultValue (false)]
    [Browsable (false)]
    public override bool HasDataValue { get { return _enumerator.HasDataValue; } }

    /// <summary>
    /// Property, vracajúca dáta
    /// </summary>
    [Browsable (true)]
    [DefaultValue ("")]
    [Description ("Zoznam dvojíc kľúč - hodnota. Kľúč je od hodnoty oddelený čiarkou, položky zoznamu sú navzájom oddelené bodkočiarkou.")]
    public virtual string Data { get { return _enumerator.Data; } set { _enumerator.Data = value; } }

    [Browsable (false)]
    [DefaultValue ("")]
    public virtual object SelectedValue
    {
      get { return _enumerator.SelectedValue; }
      // Null is turned into the string "-1", so the inner setter never receives null from this
      // wrapper.
      set { _enumerator.SelectedValue = (value == null) ? (-1).ToString () : value; }
    }
  }
}
