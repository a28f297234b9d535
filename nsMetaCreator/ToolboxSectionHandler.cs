/*
 * Configuration section whose ToolboxItems child element holds the ToolboxItemElementCollection of
 * configured toolbox item types.
 */
using System.Configuration;
using System.Diagnostics.Contracts;

namespace nsMetaCreator
{
  public class ToolboxSectionHandler :  ConfigurationSection
  {
    [ConfigurationProperty("ToolboxItems")]
    public ToolboxItemElementCollection ToolboxItems
    {
      get
      {
        return (ToolboxItemElementCollection)this["ToolboxItems"];
      }
      set
      {
        this["ToolboxItems"] = value;
      }
    } //ToolboxItems
  } //ToolboxSectionHandler
}
