/*
 * Shows one analysed meta element in several linked views. Init adds columns to four grids, and
 * ShowData takes the element, fills read-only text boxes with its IDs and generated SQL, points
 * two property grids at it, then queries MetaData for related rows and loads them into the grids.
 * Layout state lives in the split containers' collapsed flags and in the checked state of the SQL,
 * DB Data and DB Data - Detail buttons; SetMaximization reads both. Toolbar clicks and function
 * keys all go through _toolStripMenuItem_Click. Most UI work is wrapped in
 * MDI.MainGuiThreadSafeExecution, and failures are rethrown as a new Exception whose Slovak
 * context text is prefixed to the inner message.
 */
using System;
using System.Windows.Forms;
using System.Data;
using nsInterfaces;
using nsComponents;
using nsCommon.MDI;
using nsComponents.Forms;
using nsMetaObjects;

namespace nsMetaAnalyzer
{
  public partial class FormAnalyzer : FormBase
  {

    /// <summary>
    /// Set only by ShowData when it gets a non-null info; the Fill methods read it without a null
    /// check, so they need a prior ShowData with an element.
    /// </summary>
    MetaElement _element = null;
    /// <summary>
    /// Captured in the constructor right after InitializeComponent, so it holds the designer value
    /// 93; ShowData restores it whenever the second SQL box has text.
    /// </summary>
    int _defaultSplitContainerLDLUDSplitterDistance;

    /// <summary>
    /// SetMaximization(null) applies the first layout. SQL starts unchecked and DB Data checked, so
    /// the SQL text panels collapse and the DB grids show; Detail starts unchecked, so the
    /// right-hand grids of both grid rows are collapsed.
    /// </summary>
    public FormAnalyzer()
    {
      MDI.MainGuiThreadSafeExecution(delegate()
      {
        InitializeComponent();
        SetMaximization(null);
        _defaultSplitContainerLDLUDSplitterDistance = (Int32)_splitContainerLDLUD.SplitterDistance;
      });
    }

    #region Init
    /// <summary>
    /// initParams is not read; each grid gets its own marshalled call.
    /// </summary>
    public override void Init(Object[] initParams)
    {
      MDI.MainGuiThreadSafeExecution(delegate()
      {
        InitGridStaticView();
      });

      MDI.MainGuiThreadSafeExecution(delegate()
      {
        InitGridProperties();
      });

      MDI.MainGuiThreadSafeExecution(delegate()
      {
        InitGridMeleElements();
      });

      MDI.MainGuiThreadSafeExecution(delegate()
      {
        InitGridEGK();
      });
    }

    /// <summary>
    /// The first column is filled by the client-side "type" column that FillGridStaticView adds.
    /// The other columns follow the element rows that MetaData.GetElements returns.
    /// </summary>
    private void InitGridStaticView()
    {
      try
      {
        _gridStaticView.Columns.Add(NewGridColumn("Type")); // nasa na 1.mieste !

        // Existujuce
        _gridStaticView.Columns.Add(NewGridColumn("ElementID"));
        _gridStaticView.Columns.Add(NewGridColumn("ParentElementFK"));
        _gridStaticView.Columns.Add(NewGridColumn("RefElementFK"));
        _gridStaticView.Columns.Add(NewGridColumn("ElementName"));
        _gridStaticView.Columns.Add(NewGridColumn("ElementDescription"));
        _gridStaticView.Columns.Add(NewGridColumn("ElementType"));
        _gridStaticView.Columns.Add(NewGridColumn("ElementData"));
        _gridStaticView.Columns.Add(NewGridColumn("DataProperty"));
        _gridStaticView.Columns.Add(NewGridColumn("DataDefault"));
        _gridStaticView.Columns.Add(NewGridColumn("ZIndex"));
        _gridStaticView.Columns.Add(NewGridColumn("DisplayData"));
        _gridStaticView.Columns.Add(NewGridColumn("HasData"));
        _gridStaticView.Columns.Add(NewGridColumn("IsReferencingData"));
        _gridStaticView.Columns.Add(NewGridColumn("IsWindow"));
        _gridStaticView.Columns.Add(NewGridColumn("IsRootWindow"));
        _gridStaticView.Columns.Add(NewGridColumn("Table"));
        _gridStaticView.Columns.Add(NewGridColumn("TabColumn"));
        _gridStaticView.Columns.Add(NewGridColumn("TabPkColumn"));
        _gridStaticView.Columns.Add(NewGridColumn("RefTabDale"));
        _gridStaticView.Columns.Add(NewGridColumn("RefTabDalePkColumn"));
        _gridStaticView.Columns.Add(NewGridColumn("DataValidFromColumn"));
        _gridStaticView.Columns.Add(NewGridColumn("DataChangedColumn"));
        _gridStaticView.Columns.Add(NewGridColumn("DataValidToColumn"));
        _gridStaticView.Columns.Add(NewGridColumn("DataCreatedByFkColumn"));
        _gridStaticView.Columns.Add(NewGridColumn("DataChangedByFkColumn"));

        // Highlights rows whose type contains ">>>", which marks only the analysed element itself;
        // the "B>>" row added for a broken element has just two '>' and is not highlighted.
        _gridStaticView.RowStyleConditions = "Expression~Contains([type], '>>>')¦BackColor~255, 128, 128¦Font~Tahoma, 8.25pt, style=Bold";
        // FillGridStaticView reads this key back from each row to select the analysed element.
        _gridStaticView.Key = "ELEMENTID";
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri inicializácii gridu StaticView\n\n" + ex.Message);
      }
    }

    void InitGridProperties()
    {
      try
      {
        _gridProperties.Columns.Add(NewGridColumn("PropertyID"));
        _gridProperties.Columns.Add(NewGridColumn("ElementFK"));
        _gridProperties.Columns.Add(NewGridColumn("PropertyName"));
        _gridProperties.Columns.Add(NewGridColumn("PropertyValue"));
        _gridProperties.Columns.Add(NewGridColumn("IsMetaProperty"));
        _gridProperties.Key = "PROPERTYID";
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri inicializácii gridu Properties\n\n" + ex.Message);
      }
    }

    void InitGridMeleElements()
    {
      try
      {
        _gridMeleElements.Columns.Add(NewGridColumn("ElementFK"));
        _gridMeleElements.Columns.Add(NewGridColumn("ParentElementFK"));
        _gridMeleElements.Key = "ID";
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri inicializácii gridu MeleElements\n\n" + ex.Message);
      }
    }

    void InitGridEGK()
    {
      try
      {
        _gridEGK.Columns.Add(NewGridColumn("ElementFK"));
        _gridEGK.Columns.Add(NewGridColumn("EGKName"));
        _gridEGK.Columns.Add(NewGridColumn("SourceKeyValue"));
        _gridEGK.Columns.Add(NewGridColumn("DestKeyValue"));
        _gridEGK.Columns.Add(NewGridColumn("EGKTypeName"));
        _gridEGK.Key = "ID";
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri inicializácii gridu EGK\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Caption and name are the given text, and the field is its lowercase form, e.g. "ElementID"
    /// binds to "elementid".
    /// </summary>
    private AdvancedGridColumn NewGridColumn(String columnName)
    {
      return new AdvancedGridTextColumn(columnName, columnName, columnName.ToLower(), 99);
    }
    #endregion

    #region ShowData
    /// <summary>
    /// _recordId is stored even when info is null, but then nothing else is shown or loaded.
    /// </summary>
    public override void ShowData(Int32 recordId, object info)
    {
      try
      {
        _recordId = recordId;
        if (info != null)
        {
          MDI.MainGuiThreadSafeExecution(delegate()
          {
            _element = (MetaElement)info;
            _textBoxElementID.Text = _element.ElementId.ToString();
            _textBoxRecordID.Text = _recordId.ToString();
            // Splitting on '\n' turns each SQL line into one TextBox line.
            _textBoxSQL1.Lines = _element.GeneratedSql.Split('\n');
            // The value, insert and update statements are joined with a blank line between them in
            // one box.
            _textBoxSQL2.Lines = (_element.GeneratedSqlForValue + "\n\n" +
                                  _element.GeneratedSqlForInsert + "\n\n" +
                                  _element.GeneratedSqlForUpdate).Split('\n');
            _textBoxSQL3.Lines = _element.RefData.TimeStamps.GeneratedSql.Split('\n');

            // The special GUI object is shown only when the normal one is null; otherwise the
            // normal one is shown, even when it is null.
            if (_element.GuiElement == null && _element.GuiElementSpecial != null)
            {
              // Hack
              _propertyGridGuiElement.SelectedObject = _element.GuiElementSpecial;
            }
            else
            {
              _propertyGridGuiElement.SelectedObject = _element.GuiElement;
            }

            // With a debugger attached the meta element grid is left empty.
            _propertyGridMetaElement.SelectedObject = System.Diagnostics.Debugger.IsAttached ? null : _element;
            // When the GUI object implements IMetaAnalysable, the lower panel with the meta
            // element grid is hidden.
            _splitContainerRUD.Panel2Collapsed = (_propertyGridGuiElement.SelectedObject is IMetaAnalysable);

            // An empty box moves the splitter to its minimum, giving the third SQL box the space.
            if (String.IsNullOrEmpty(_textBoxSQL2.Text))
            {
              _splitContainerLDLUD.SplitterDistance = _splitContainerLDLUD.Panel1MinSize;
            }
            else
            {
              _splitContainerLDLUD.SplitterDistance = _defaultSplitContainerLDLUDSplitterDistance;
            }
          });

          // These run outside the wrapper above and marshal only their own grid assignment; an
          // exception from any of them skips the remaining ones.
          FillGridStaticView();
          FillGridProperties();
          FillGridMeleElements();
          FillGridEGK();
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zobrazovaní analyzovaného elementu\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Loads the element, its parent, its referenced element and every element whose parent or
    /// reference is this one. Each row gets a type tag and a sort order, and the element's own row
    /// is selected.
    /// </summary>
    void FillGridStaticView()
    {
      try
      {
        // For element 10 with parent 4 and no reference, the filter is "ELEMENTID = 10 OR
        // ELEMENTID = 4 OR PARENTELEMENTFK = 10 OR REFELEMENTFK = 10".
        string filter = "ELEMENTID = " + _element.ElementId.ToString() +
                        (!_element.HasParentElementFk ? String.Empty : " OR ELEMENTID = " + _element.ParentElement.ElementId.ToString()) +
                        (!_element.HasRefElement ? String.Empty : " OR ELEMENTID = " + _element.RefElement.ElementId.ToString()) +
                        " OR PARENTELEMENTFK = " + _element.ElementId.ToString() +
                        " OR REFELEMENTFK = " + _element.ElementId.ToString();

        DataTable dataTable = MetaData.GetElements(filter);
        // These columns exist only in the client table; "type" feeds the grid's first column and
        // the row style, and "order" drives the sort.
        dataTable.Columns.Add("type", typeof(String));
        dataTable.Columns.Add("order", typeof(Int32));

        // Branches are tried in order, so a row matching several tests takes the first. The
        // resulting order is P=1, PR=2, >>>=3, CH=4, CHR=5. A row matching none aborts the whole
        // fill.
        foreach (DataRow dataRow in dataTable.Rows)
        {
          if (dataRow["ELEMENTID"].ToString() == _element.ElementId.ToString())
          {
            dataRow["type"] = ">>>";
            dataRow["order"] = 3;
          }
          else if (_element.HasParentElementFk && dataRow["ELEMENTID"].ToString() == _element.ParentElement.ElementId.ToString())
          {
            dataRow["type"] = "P";
            dataRow["order"] = 1;
          }
          else if (_element.HasRefElement && dataRow["ELEMENTID"].ToString() == _element.RefElement.ElementId.ToString())
          {
            dataRow["type"] = "CHR";
            dataRow["order"] = 5;
          }
          else if (dataRow["PARENTELEMENTFK"].ToString() == _element.ElementId.ToString())
          {
            dataRow["type"] = "CH";
            dataRow["order"] = 4;
          }
          else if (dataRow["REFELEMENTFK"].ToString() == _element.ElementId.ToString())
          {
            dataRow["type"] = "PR";
            dataRow["order"] = 2;
          }
          else
          {
            throw new Exception("Neznámy typ záznamu v static view");
          }
        }

        // A broken element also gets a row built from its in-memory data, and it sorts alongside
        // the PR rows at order 2.
        if (_element.IsBroken)
        {
          DataRow dataRow = dataTable.NewRow();
          dataRow["type"] = "B>>";
          dataRow["order"] = 2;
          _element.CopyDataTo(dataRow);
          dataTable.Rows.Add(dataRow);
        }

        // Sorting by order then ID puts the parent first and the analysed element between the rows
        // that reference it and its children.
        dataTable.DefaultView.Sort = "ORDER ASC, ELEMENTID ASC";

        MDI.MainGuiThreadSafeExecution(delegate()
          {
            _gridStaticView.DataSourceTable = dataTable;
          });

        // This scans the table rows, not the sorted view, and stops at the first ">>>" row to
        // focus the analysed element by its key.
        foreach (DataRow dataRow in _gridStaticView.DataSourceTable.Rows)
        {
          if (dataRow["type"].ToString() == ">>>")
          {
            _gridStaticView.SelectedKeyValue = Convert.ToInt32(dataRow[_gridStaticView.Key]);
            break;
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri napĺňaní gridu StaticView\n\n" + ex.Message);
      }
    }

    void FillGridProperties()
    {
      try
      {
        // For element 10 the filter is "ELEMENTFK = 10", so only that element's own properties are
        // listed.
        string filter = "ELEMENTFK = " + _element.ElementId.ToString();
        DataTable dataTable = MetaData.GetAllProperties(filter);

        MDI.MainGuiThreadSafeExecution(delegate()
        {
          _gridProperties.DataSourceTable = dataTable;
        });
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri napĺňaní gridu Properties\n\n" + ex.Message);
      }
    }

    void FillGridMeleElements()
    {
      try
      {
        // Takes rows where the element appears either as the element or as the parent, e.g.
        // "ELEMENTFK = 10 OR PARENTELEMENTFK = 10".
        string filter = "ELEMENTFK = " + _element.ElementId.ToString() +
                        " OR PARENTELEMENTFK = " + _element.ElementId.ToString();

        DataTable dataTable = MetaData.GetMeleElements(filter);

        MDI.MainGuiThreadSafeExecution(delegate()
        {
          _gridMeleElements.DataSourceTable = dataTable;
        });
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri napĺňaní gridu MeleElements\n\n" + ex.Message);
      }
    }

    void FillGridEGK()
    {
      try
      {
        // Only group key rows owned by this element are loaded.
        string filter = "ELEMENTFK = " + _element.ElementId.ToString();
        DataTable dataTable = MetaData.GetElementGroupKeys(filter);

        MDI.MainGuiThreadSafeExecution(delegate()
        {
          _gridEGK.DataSourceTable = dataTable;
        });
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri napĺňaní gridu EGK\n\n" + ex.Message);
      }
    }
    #endregion

    #region Properties
    public override bool Initialized { get; set; }
    /// <summary>
    /// Stays -1 until the first ShowData call.
    /// </summary>
    Int32 _recordId = -1;
    public override Int32 RecordId { get { return _recordId; } }
    /// <summary>
    /// Hidden from property browsing.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public override bool RecordDeleted { get; set; }
    /// <summary>
    /// Always false, because this form offers no editing.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public override bool FormDataChanged { get { return false; } }
    #endregion

    #region Private
    /// <summary>
    /// Runs a full refresh, applying the panel maximization as well as the SQL/DB and detail
    /// toggles.
    /// </summary>
    private void SetMaximization(SplitterPanel panel)
    {
      SetMaximization(panel, false);
    }

    /// <summary>
    /// panel is LUD.Panel1 (first SQL row), LUD.Panel2 (second row), LR.Panel2 (property grids) or
    /// null for the default layout. With softRefresh the maximization flags are kept and only the
    /// SQL/DB and detail toggles are applied again.
    /// </summary>
    private void SetMaximization(SplitterPanel panel, bool softRefresh)
    {
      try
      {
        MDI.MainGuiThreadSafeExecution(delegate()
        {
          if (!softRefresh)
          {
            // Asking again for the panel that is already maximized turns the request into null, so
            // it acts as a toggle: pressing F3 twice maximizes the property grids and then
            // restores the default layout.
            if (_splitContainerLR.Panel1Collapsed && panel == _splitContainerLR.Panel2 ||
                _splitContainerLR.Panel2Collapsed && _splitContainerLUD.Panel1Collapsed && panel == _splitContainerLUD.Panel2 ||
                _splitContainerLR.Panel2Collapsed && _splitContainerLUD.Panel2Collapsed && panel == _splitContainerLUD.Panel1
                )
            {
              panel = null;
            }

            // For panel LUD.Panel1 this gives LR.Panel1 shown, LR.Panel2 collapsed, LUD.Panel1
            // shown and LUD.Panel2 collapsed; for null, all four flags are false.
            _splitContainerLR.Panel1Collapsed = (panel != null && panel == _splitContainerLR.Panel2);
            _splitContainerLR.Panel2Collapsed = (panel != null && panel != _splitContainerLR.Panel2);
            _splitContainerLUD.Panel1Collapsed = (panel != null && panel != _splitContainerLUD.Panel1);
            _splitContainerLUD.Panel2Collapsed = (panel != null && panel != _splitContainerLUD.Panel2);
          }

          // The SQL and DB Data buttons are expected to have exactly one checked. SQL wins if both
          // are checked, and having neither checked throws.
          if (_toolStripButtonSQL.Checked)
          {
            _splitContainerLULR.Panel2Collapsed = true;
            _splitContainerLDLR.Panel2Collapsed = true;
          }
          else if (_toolStripButtonDBData.Checked)
          {
            _splitContainerLULR.Panel1Collapsed = true;
            _splitContainerLDLR.Panel1Collapsed = true;
          }
          else
          {
            throw new Exception("Neočakávané zobrazenie");
          }

          // DB Data - Detail shows the second grid of both grid rows, the elements grid and the
          // EGK grid.
          _splitContainerLDRLR.Panel2Collapsed = !_toolStripButtonDBDataDetail.Checked; 
          _splitContainerLURLR.Panel2Collapsed = !_toolStripButtonDBDataDetail.Checked;
        }); 
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri nastavovaní maximalizácie\n\n" + ex.Message);
      }
    }
    #endregion

    #region ToolStrip Events
    /// <summary>
    /// One handler serves every toolbar item and dispatches on sender. The SQL and DB Data buttons
    /// are set as an exclusive pair before a soft refresh.
    /// </summary>
    private void _toolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        MDI.MainGuiThreadSafeExecution(delegate()
        {
          if (sender == _toolStripMenuItemSql1)
          {
            SetMaximization(_splitContainerLUD.Panel1);
          }
          else if (sender == _toolStripMenuItemSql2)
          {
            SetMaximization(_splitContainerLUD.Panel2);
          }
          else if (sender == _toolStripMenuItemProperties)
          {
            SetMaximization(_splitContainerLR.Panel2);
          }
          else if (sender == _toolStripMenuItemDefaultLayout)
          {
            SetMaximization(null);
          }
          else if (sender == _toolStripButtonSQL)
          {
            _toolStripButtonSQL.Checked = true;
            _toolStripButtonDBData.Checked = false;
            SetMaximization(null, true);
          }
          else if (sender == _toolStripButtonDBData)
          {
            _toolStripButtonSQL.Checked = false;
            _toolStripButtonDBData.Checked = true;
            SetMaximization(null, true);
          }
          else if (sender == _toolStripButtonDBDataDetail)
          {
            // No check state is changed here; SetMaximization reads the detail button's current
            // Checked value.
            SetMaximization(null, true);
          }
          else if (sender == _toolStripButtonElementList)
          {
            // Opens the element list form by assembly file name and type name.
            MDI.ShowForm("MetaAnalyzer.dll", "nsMetaAnalyzer.FormElements");
          }
        });
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri stlačení tlačidla menu\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Clicking the main part of the split button only opens its drop-down, where the menu items do
    /// the work.
    /// </summary>
    private void _toolStripSplitButtonMaximization_ButtonClick(object sender, EventArgs e)
    {
      _toolStripSplitButtonMaximization.ShowDropDown();
    }
    #endregion

    #region Overriden
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      try
      {
        MDI.MainGuiThreadSafeExecution(delegate()
        {
          switch (keyData)
          {
            // F1 to F4 reuse the menu item handlers, so each key toggles the same way its menu
            // item does.
            case Keys.F1:
              _toolStripMenuItem_Click(_toolStripMenuItemSql1, new EventArgs());
              break;

            case Keys.F2:
              _toolStripMenuItem_Click(_toolStripMenuItemSql2, new EventArgs());
              break;

            case Keys.F3:
              _toolStripMenuItem_Click(_toolStripMenuItemProperties, new EventArgs());
              break;

            case Keys.F4:
              _toolStripMenuItem_Click(_toolStripMenuItemDefaultLayout, new EventArgs());
              break;

            // A direct handler call does not go through a button click, so the detail button is
            // toggled here before the handler refreshes.
            case Keys.F11:
              _toolStripButtonDBDataDetail.Checked = !_toolStripButtonDBDataDetail.Checked;
              _toolStripMenuItem_Click(_toolStripButtonDBDataDetail, new EventArgs());
              break;

            // Flipping both buttons keeps them exclusive only if exactly one was checked before;
            // the soft refresh then swaps SQL and DB views.
            case Keys.F12:
              _toolStripButtonSQL.Checked = !_toolStripButtonSQL.Checked;
              _toolStripButtonDBData.Checked = !_toolStripButtonDBData.Checked;
              SetMaximization(null, true);
              break;

            case Keys.Escape:
              MDI.MainGuiThreadSafeExecution(delegate()
              {
                this.Close();
              });
              break;
          }
        });
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy\n\n" + ex.Message);
      }

      // Handled keys still go to the base class, and its result is returned, so this override
      // never marks a key as consumed.
      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void Dispose(bool disposing)
    {
      MDI.MainGuiThreadSafeExecution(delegate()
      {
        if (disposing)
        {
          // Called on the tool strip before the designer components and the base form are
          // disposed.
          _toolStripMain.MakeDisposeCorrection();
        }

        if (disposing && (components != null))
        {
          components.Dispose();
        }

        base.Dispose(disposing);
      });
    }
    #endregion
  }
}
