using System.Linq;
using System.Reflection;
using nsMetaApp;
using nsMetaComponents;
using nsMetaObjects;
using Xunit;
using static MetaApp.Tests.FormMetaTests;
using static MetaApp.Tests.TestMainWindow;

namespace MetaApp.Tests
{
   /// <summary>Jobs of the demo windows that broke when run by use.</summary>
   public partial class GridJobTests
   {
      [Fact]
      public void SaveAndNewStoresTheChangeAndClosesTheWindow() => AppProcess.Run(nameof(SaveAndNew));

      private static void SaveAndNew() => WithItem(id =>
      {
         FormMeta item = OpenWindow(3, id);
         OnGui(() => item.AllControlsOfType<MetaTextBoxWithLabel>().Single(c => ((MetaElement)c.Tag).ElementId == 4).Text = "Green pear " + id);
         MethodInfo saveAndNew = typeof(FormMeta).GetMethod("_toolStripButtonSaveAndNew_Click", BindingFlags.NonPublic | BindingFlags.Instance);
         InTime(() => Assert.True((bool)saveAndNew.Invoke(item, new object[] { null, null })));
         Assert.Equal("Green pear " + id, Sql("select name from demo_item where id = @id", id));
         Assert.True(OnGui(() => item.IsDisposed));
      });
   }
}
