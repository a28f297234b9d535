using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using nsCommon.MDI;
using nsComponents;
using nsComponents.Forms;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;
using Xunit;

namespace MetaApp.Tests
{
   public class AdvancedComboBoxTests
   {
      [Fact]
      public void SelectionFindsItsRowAndSurvivesANewDataSource()
      {
         TestMainWindow.Start();
         DataTable t = new DataTable();
         t.Columns.Add("id", typeof(int));
         t.Columns.Add("name", typeof(string));
         t.Rows.Add(1, "one");
         t.Rows.Add(2, "two");
         AdvancedComboBox combo = new AdvancedComboBox { ValueMember = "ID", DisplayMember = "Name" };
         combo.DataSourceTable = t;
         combo.SelectedValue = 2;
         Assert.Equal("two", combo.SelectedRowValueInColumn("name"));

         combo.DataSourceTable = t.Copy();
         Assert.Equal(2, combo.SelectedValue);
         Assert.Equal("two", combo.SelectedRow["name"]);

         combo.SelectedValue = 3;
         Assert.Null(combo.SelectedRowValueInColumn("name"));

         DataTable single = t.Clone();
         single.Rows.Add(7, "seven");
         combo.DataSourceTable = single;
         combo.SelectTheOnlyOneRow();
         Assert.Equal(7, combo.SelectedValue);
      }
   }

   public class MetaElementTests
   {
      private static DataTable Rows(params string[] columns)
      {
         DataTable t = new DataTable();
         foreach (string c in columns) t.Columns.Add(c);
         return t;
      }

      [Fact]
      public void ElementAndItsPropertiesAreReadFromRows()
      {
         DataTable props = Rows("propertyname", "propertyvalue");
         props.Rows.Add("Text", "Items window");
         props.Rows.Add("Width", null);
         DataTable elements = Rows("elementid", "elementname");
         elements.Rows.Add("900001", "Items");
         MetaProperties properties = new MetaProperties(props.Rows.Cast<DataRow>().ToList());
         MetaElement element = MetaElement.Create(elements.Rows[0], properties, false);

         Assert.Equal("Items", element.ElementName);
         Assert.Same(properties, element.Properties);
         Assert.Equal("Items window", element.Properties.WindowCaption);
         Assert.Null(element.Properties["Width"].Value);
         Assert.Null(element.Properties["Height"]);
         Assert.Throws<Exception>(() => element.Properties[""]);
         Assert.Equal(string.Empty, new MetaProperties(new List<DataRow> { props.Rows[1] }).WindowCaption);

         elements.Rows.Add("900002", DBNull.Value);
         Exception ex = Assert.Throws<Exception>(() => MetaElement.Create(elements.Rows[1], false).ElementName);
         Assert.Contains("názov elementu", ex.Message);
         Assert.Throws<Exception>(() => MetaElement.Create((DataRow)null, false));
      }
   }
}
