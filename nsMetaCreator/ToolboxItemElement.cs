/*
 * Configuration element for one toolbox entry. Its required ToolboxItemType string is also its key
 * within the collection.
 */
using System.Configuration;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using nsInterfaces;
using System.Diagnostics.Contracts;

namespace nsMetaCreator
{
  public class ToolboxItemElement : ConfigurationElement
  {
    [ConfigurationProperty("ToolboxItemType", IsKey= true, IsRequired= true)]
    public string ToolboxItemType
    {
      get
      {  
        return ((string)this["ToolboxItemType"]);
      }
      set
      {
        this["ToolboxItemType"] = value; 
      }
    } //ToolboxItemType
  } //ToolboxItemElement
}
