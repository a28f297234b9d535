namespace nsMetaCreator
{
  /// <summary>
  /// The root component the designer surface creates (RuntimeDesignerSurface.GetRootComponentType).
  /// </summary>
  public enum DesignerType { Form, UserControl, Component, FormMeta, FormMetaCreator }
}
