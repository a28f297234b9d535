/*
 * Configuration collection of ToolboxItemElement entries, read from child elements named
 * ToolboxItem in BasicMap form and keyed by their ToolboxItemType string.
 */
using System.Configuration;
using System.Diagnostics.Contracts;

namespace nsMetaCreator
{
  [ConfigurationCollection(typeof(ToolboxItemElement))]
  public class ToolboxItemElementCollection : ConfigurationElementCollection
  {
    public override ConfigurationElementCollectionType CollectionType
    {
      get { return ConfigurationElementCollectionType.BasicMap; }
    }

    protected override ConfigurationElement CreateNewElement()
    {
      return new ToolboxItemElement();
    }

    protected override object GetElementKey(System.Configuration.ConfigurationElement element)
    {
      return ((ToolboxItemElement)element).ToolboxItemType;
    }

    protected override string ElementName
    {
      get { return "ToolboxItem"; }
    }

    public ToolboxItemElement this[int index]
    {
      get
      {
        return (ToolboxItemElement)BaseGet(index);
      }

      // Removes any element already at the index, then inserts the new one at the same position.
      set
      {
        if (BaseGet(index) != null)
          BaseRemoveAt(index);

        BaseAdd(index, value);
      }
    } //ToolboxItemElement
  } //ToolboxItemElementCollection
}
