using System;

namespace nsComponents
{
  /// <summary>
  /// Atribút, ktorý určuje, či sa má daná property ukladať
  /// </summary>
  public class SavePropertyAttribute : Attribute
  {
    /// <summary>
    /// The field starts true, but the only constructor always overwrites it.
    /// </summary>
    private bool _saveProperty = true;

    public SavePropertyAttribute(bool saveProperty)
    {
      _saveProperty = saveProperty;
    }

    public bool SaveProperty
    {
      get { return _saveProperty; }
    }
  }
}
