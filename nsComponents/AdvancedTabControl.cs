/*
 * Extends the DevExpress XtraTabControl so that its pages are described by two semicolon-separated
 * strings kept in step. Captions holds one icon file ID and title pair per page, and Elements
 * holds the comma-separated element IDs each page contains. Setting Captions either renames pages
 * or adds and removes them, and the helpers then insert or drop the matching Elements groups by
 * page position. Panel_ControlAdded and Panel_ControlRemoved keep Elements current as controls
 * enter or leave pages while the owning component is Ready, and ElementsChanged reports each
 * rewrite. HiddenPanels, SelectedPageIndex and the caption appearance properties expose page
 * visibility, selection and header styling.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTab;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;


using nsCommon.MDI.Threads;
using nsEnums;
using nsInterfaces;
using nsCommon;
using nsConstants;
using System.Collections;

namespace nsComponents
{
    public class AdvancedTabControl : XtraTabControl, IPanelControl, INoTabStop
    {
        /// <summary>
        /// Parsed form of Elements, replaced on each assignment. It stays null until Elements is
        /// first assigned or the first element is added.
        /// </summary>
        private IMultiplePanelElements _multiplePanelElements;
        /// <summary>
        /// Parsed form of the last Captions value. It stays null until Captions is set, and until
        /// then the getter derives captions from the pages.
        /// </summary>
        private TabControlCaptions _tabControlCaptions;
        /// <summary>
        /// Holds the last HiddenPanels value that applied without error.
        /// </summary>
        private String _hiddenPanels = String.Empty;
        /// <summary>
        /// Raised after each rewrite of Elements by the element helpers. The argument is true only
        /// when AddElementToTab created the list from nothing.
        /// </summary>
        public event Action<Boolean> ElementsChanged;

        public AdvancedTabControl()
        {
            // The control itself takes no tab stop. The page-change handler moves focus into the
            // page instead.
            TabStop = false;

            SelectedPageChanged += AdvancedTabControl_SelectedPageChanged;
        }

        private void AdvancedTabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // Runs only on a real page switch (there is a previous page) onto a page that has
            // controls. SelectNextControl starts at the page and searches nested tab-stop controls
            // forward without wrapping, which moves focus into the newly selected page. The call
            // is passed through MDIx.MainGuiThreadSafeExecution.
            if (e.Page.Controls.Count > 0 && e.PrevPage != null)
            {
                MDIx.MainGuiThreadSafeExecution(
                    () =>
                    {
                        this.SelectNextControl(e.Page, true, true, true, false);
                    });
            }
        }


        /// <summary>
        /// RefreshProperties.All makes a property grid re-read every property after Elements
        /// changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Zoznam elementov v jednotlivých paneloch. Ide o zoznam ID elementov, oddelených čiarkami, zaradených do panelov, oddelených bodkočiarkami.")]
        public virtual String Elements
        {
            get
            {
                if (_multiplePanelElements != null)
                {
                    return _multiplePanelElements.Elements;
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                _multiplePanelElements = new MultiplePanelElements(value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual IMultiplePanelElements MultiplePanelElements
        {
            get
            {
                return _multiplePanelElements;
            }
        }

        public virtual Control[] Panels
        {
            get
            {
                // The page order here is the index order used by Elements, Captions and
                // HiddenPanels.
                return TabPages.ToArray();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public ElementAccessType AccessRights
        {
            set
            {
                // Write-only: the value is forwarded to ApplyAccessRights on the IMetaForm found
                // by Parent<IMetaForm>().
                this.Parent<IMetaForm>().ApplyAccessRights(this, value);
            }
        }

        public void Panel_ControlAdded(object sender, ControlEventArgs e)
        {
            // Changes are recorded only while the owning component reports
            // MetaComponentState.Ready, so adds and removes in any other state leave Elements
            // untouched. The page's position in TabPages picks the group.
            if (((IMetaComponent)((XtraTabPage)sender).TabControl).State == MetaComponentState.Ready)
            {
                AddElementToTab(TabPages.IndexOf(sender as XtraTabPage), e.Control);
            }
        }

        public void Panel_ControlRemoved(object sender, ControlEventArgs e)
        {
            if (((IMetaComponent)((XtraTabPage)sender).TabControl).State == MetaComponentState.Ready)
            {
                RemoveElementFromTab(TabPages.IndexOf(sender as XtraTabPage), e.Control);
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Zoznam nadpisov s ikonkami v jednotlivých paneloch. Ide o zoznam dvojíc ID súboru a nadpis (oddelených čiarkami), zaradených do panelov, oddelených bodkočiarkami. ID súboru = -1 určuje, že nemá byť použítá žiadna ikonka v danej hlavičke.")]
        public virtual String Captions
        {
            get
            {
                // Without a parsed Captions value, the string is derived from the pages. Each page
                // gets icon ID -1 (no icon) and its Name, not its Text. Example: three pages named
                // a, b and c give "-1,a;-1,b;-1,c".
                if (_tabControlCaptions == null)
                {
                    if (TabPages == null || TabPages.Count == 0)
                    {
                        return String.Empty;
                    }

                    List<String> tabCaptions = new List<String>();

                    foreach (XtraTabPage tabPage in TabPages)
                    {
                        tabCaptions.Add(-1 + "," + tabPage.Name);
                    }

                    // Reading also fills an empty Elements with Count - 1 separators (";;" for
                    // three pages), so that Elements has one group per page.
                    if (String.IsNullOrEmpty(Elements))
                    {
                        Elements = new String(';', TabPages.Count - 1);
                    }

                    return String.Join(";", tabCaptions);
                }
                else
                {
                    return _tabControlCaptions.Captions;
                }
            }
            set
            {
                try
                {
                    // TabCaptionTextsHaveChanged reads this field rather than its argument, so the
                    // field must be assigned before the checks below.
                    _tabControlCaptions = new TabControlCaptions(value);

                    // Duplicate titles abort with a message box, and no page is changed.
                    if (!HasUniqueTabCaptionTexts(_tabControlCaptions))
                    {
                        MDIx.ShowMessageBox("Názvy tabov musia byť unikátne.", "Chyba.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Aplikovanie zmeny názvov tabov.
                    if (_tabControlCaptions.Count == TabPages.Count && TabCaptionTextsHaveChanged(_tabControlCaptions))
                    {
                        // Rename case: the page count is the same and at least one new title
                        // matches no page. When no Elements list exists yet, empty groups are
                        // inserted at the positions of the unmatched titles.
                        SetTabCaptions(_tabControlCaptions);
                        if (_multiplePanelElements == null)
                        {
                            AddSeparatorsToElements(GetNewTabPangesIndeces(_tabControlCaptions));
                        }
                    }
                    // Aplikovanie zmeny počtu tabov.
                    else if (_tabControlCaptions.Count != TabPages.Count && !TabCaptionTextsHaveChanged(_tabControlCaptions))
                    {
                        // Growth: new pages are placed at the positions of titles that no page
                        // has. When Elements has no more groups than there are pages, AddTabPages
                        // also inserts empty groups. When Elements already has extra groups, those
                        // cover the new pages and Elements is left as is.
                        if (_tabControlCaptions.Count > TabPages.Count)
                        {
                            if (_multiplePanelElements == null || _multiplePanelElements.Count <= TabPages.Count)
                            {
                                // Treba pridat vsetky ale manualne (kvoli Elements).
                                AddTabPages(GetNewTabPangesIndeces(_tabControlCaptions), true);
                            }
                            else
                            {
                                AddTabPages(GetNewTabPangesIndeces(_tabControlCaptions));
                            }
                        }
                        else if (_tabControlCaptions.Count < TabPages.Count)
                        {
                            // Shrink: if any page to be removed still holds elements,
                            // RemoveTabPages refuses and the titles are not applied.
                            if (!RemoveTabPages(_tabControlCaptions))
                            {
                                return;
                            }
                        }
                        // Titles and icons are applied only after pages are added or removed, so
                        // every PanelIndex points at an existing page.
                        SetTabCaptions(_tabControlCaptions);                        
                    }
                    else if (_tabControlCaptions.Count == TabPages.Count)
                    {
                        // Same count with no title missing, for example only icons changed or
                        // titles reordered, so the captions are applied as given.
                        SetTabCaptions(_tabControlCaptions);
                    }
                    else
                    {
                        // Changing both the count and the titles at once is refused. The add and
                        // remove paths locate pages only by matching titles against the current
                        // texts.
                        throw new Exception("Nie je možné vykonať zmenu názvov aj počtov tabov v jednej operácií.");
                    }
                }
                catch (Exception ex)
                {
                    // Failures surface as a new Exception that carries a heading and the inner
                    // message only.
                    throw new Exception("Chyba pri nastavovaní Captions TabControlu." + Environment.NewLine + Environment.NewLine + ex.Message);
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Zoznam indexov panelov, ktoré majú byť skryté. Indexy panelov sú oddelené čiarkami.")]
        public String HiddenPanels
        {
            get
            {
                return _hiddenPanels;
            }
            set
            {
                try
                {
                    // An empty value makes every page visible.
                    if (value.Equals(String.Empty))
                    {
                        foreach (XtraTabPage page in TabPages)
                        {
                            page.PageVisible = true;
                        }
                    }
                    else
                    {
                        // Each comma-separated entry must parse as an int below TabPages.Count,
                        // and it hides that page. Pages not listed keep their current visibility.
                        // Example: "0,2" on four pages hides pages 0 and 2. An entry that fails
                        // part-way leaves the earlier pages hidden and _hiddenPanels unchanged.
                        String[] indices = value.Split(',');
                        Int32 index = 0;

                        foreach (String id in indices)
                        {
                            if (!Int32.TryParse(id, out index))
                            {
                                throw new Exception("Vlastnosť HiddenPanels môže obsahovať iba čísla oddelené čiarkou.");
                            }

                            if (index >= TabPages.Count)
                            {
                                throw new Exception("Index " + index + " panelu je mimo rozsahu poľa TabPages.");
                            }

                            TabPages[index].PageVisible = false;
                        }
                    }

                    _hiddenPanels = value;
                }
                catch (Exception e)
                {
                    throw new Exception("Chyba pri nastavovaní vlastnosti HiddenPanels." + Environment.NewLine + Environment.NewLine + e.Message);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual TabControlCaptions TabControlCaptions
        {
            get
            {
                return _tabControlCaptions;
            }
        }

        /// <summary>
        /// Font and color for all page headers, read and written through AppearancePage.Header.
        /// </summary>
        public System.Drawing.Font FontCaptions
        {
            get
            {
                return AppearancePage.Header.Font;
            }

            set
            {
                AppearancePage.Header.Font = value;
            }
        }

        public System.Drawing.Color ForeColorCaptions
        {
            get
            {
                return AppearancePage.Header.ForeColor;
            }

            set
            {
                AppearancePage.Header.ForeColor = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        public Int32 SelectedPageIndex
        {
            get
            {
                // The selected page's position in TabPages, as the setter takes it.
                return TabPages.IndexOf(SelectedTabPage);
            }
            set
            {
                try
                {
                    if (value > TabPages.Count - 1)
                    {
                        throw new Exception("Index " + value + " je mimo rozsahu počtu TabPages");
                    }

                    SelectedTabPage = TabPages[value];
                }
                catch (Exception e)
                {
                    throw new Exception("Chyba pri nastavovaní vlastnosti SelectedTabPageIndex." + Environment.NewLine + Environment.NewLine + e.Message);
                }
            }
        }

        public void SetTabCaptionText(Int32 tabIndex, String tabCaptionText)
        {
            try
            {
                if (TabPages.Count <= tabIndex)
                {
                    throw new Exception("Parameter tabIndex je mimo rozsahu poľa TabPages.");
                }

                TabPages[tabIndex].Text = tabCaptionText;
            }
            catch (Exception ex)
            {
                // Unlike the property setters, this wrapper keeps the original exception as the
                // inner exception.
                throw new Exception("Chyba pri nastavovaní titulku tabu s indexom " + tabIndex + ".\n\n" + ex.Message, ex);
            }
        }

        #region +++ Methods +++

        private void SetTabCaptions(TabControlCaptions tabControlCaptions)
        {
            foreach (TabPageCaption tabCaption in tabControlCaptions)
            {
                // Each caption addresses its page by PanelIndex, not by its list position, and
                // sets both the icon and the title.
                TabPages[tabCaption.PanelIndex].Image = tabCaption.CaptionIcon;
                TabPages[tabCaption.PanelIndex].Text = tabCaption.CaptionText;
            }
        }

        private void AddTabPages(List<Int32> newTabPagesIndeces)
        {
            AddTabPages(newTabPagesIndeces, false);
        }

        private void AddTabPages(List<Int32> newTabPagesIndeces, Boolean bAddToElements)
        {
            foreach (Int32 newTabIndex in newTabPagesIndeces)
            {
                // Each page is appended and then moved to its target index. The indices arrive in
                // ascending order, so each move lands on its final position. Example: pages A and
                // C with captions A, B, C, D give indices 1 and 3, producing A, new, C and then A,
                // new, C, new. SetTabCaptions titles the new pages afterwards.
                XtraTabPage newTab = TabPages.Add();
                TabPages.Move(newTabIndex, newTab);

                // When this control belongs to a component container, the new page is added to
                // that container as well.
                if (Container != null)
                {
                    Container.Add(newTab);
                }
            }

            if (bAddToElements)
            {
                AddSeparatorsToElements(newTabPagesIndeces);
            }
        }

        private void AddSeparatorsToElements(List<Int32> newTabPagesIndeces)
        {
            // Empty groups are inserted in ascending index order, mirroring the page inserts.
            // Example: "1;2" with indices 1 and 3 becomes "1;;2;".
            List<String> elementsPanels = Elements.Split(';').ToList();
            foreach (Int32 newTabIndex in newTabPagesIndeces)
            {
                elementsPanels.Insert(newTabIndex, String.Empty);
            }
            Elements = String.Join(";", elementsPanels);
        }

        private Boolean RemoveTabPages(TabControlCaptions tabControlCaptions)
        {
            // The cast relies on GetRemovedTabsIds returning a List.
            List<Int32> removedTabsIndices = (List<Int32>)GetRemovedTabsIds(tabControlCaptions);

            foreach (Int32 removedTabIndex in removedTabsIndices)
            {
                // All pages are checked before any is removed, so a refusal leaves every page and
                // Elements untouched.
                if (MultiplePanelElements[removedTabIndex].Count != 0)
                {
                    MDIx.ShowMessageBox("Tab " + removedTabIndex + " obsahuje elementy." + Environment.NewLine + Environment.NewLine + "Nie je možné ho vymazať.", "Chyba.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // Removing from the highest index down keeps the lower indices valid; for indices 0
            // and 2, page 2 goes first. Each time, RemoveTabElements drops the group at the same
            // position from Elements.
            removedTabsIndices.Reverse();
            foreach (Int32 removedTabIndex in removedTabsIndices)
            {
                XtraTabPage removedTab = TabPages[removedTabIndex];
                TabPages.Remove(removedTab);
                RemoveTabElements(removedTabIndex);
            }
            return true;
        }

        Boolean HasUniqueTabCaptionTexts(TabControlCaptions tabControlCaptions)
        {
            // True when every title occurs exactly once. An empty caption list passes.
            return tabControlCaptions.All(x => tabControlCaptions.Count(y => x.CaptionText.Equals(y.CaptionText)) == 1);
        }

        private Boolean TabCaptionTextsHaveChanged(TabControlCaptions tabControlCaptions)
        {
            // Compares the stored captions with the current page texts. When captions outnumber
            // pages, it asks whether some page text is missing from the captions; otherwise,
            // whether some caption text is missing from the pages. Example: pages A, B with
            // captions A, B, C, or pages A, B, C with captions A, C, count as unchanged; pages A,
            // B with captions A, X count as changed.
            if (_tabControlCaptions.Count > TabPages.Count)
            {
                for (Int32 i = 0; i < TabPages.Count; i++)
                {
                    if (!_tabControlCaptions.Select(x => x.CaptionText).Contains(TabPages[i].Text))
                    {
                        return true;
                    }
                }
            }
            else
            {
                for (Int32 i = 0; i < tabControlCaptions.Count; i++)
                {
                    if (!TabPages.Select(x => x.Text).Contains(_tabControlCaptions[i].CaptionText))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // Vráti id všetkých tabov, ktoré nemajú zodpovedajúci nadpis v zadaných TabControlCaptions
        private IEnumerable<Int32> GetRemovedTabsIds(TabControlCaptions tabControlCaptions)
        {
            List<Int32> removedTabsIds = new List<Int32>();

            for (Int32 i = 0; i < TabPages.Count; i++)
            {
                if (!tabControlCaptions.Select(x => x.CaptionText).Contains(TabPages[i].Text))
                {
                    // The page's position in TabPages is collected.
                    removedTabsIds.Add(i);
                }
            }

            return removedTabsIds;
        }

        public void AddElementToTab(Int32 tabPageIndex, Control element)
        {
            try
            {
                // The element ID is read from the control's Tag, which must be an IMetaElement.
                if (!(element.Tag is IMetaElement))
                {
                    throw new Exception("Control " + element.Tag.ToString() + " nie je meta element.");
                }

                // The first element ever added goes into the group of tabPageIndex, with
                // "; " padding for the remaining pages. ElementsChanged(true) reports that
                // Elements was created rather than edited.
                if (_multiplePanelElements == null)
                {
                    // Example: three pages, tabPageIndex 1 and ID 9 give "; 9; ".
                    String elements = String.Empty;
                    for (Int32 i = 0; i < TabPages.Count; i++)
                    {
                        if (i == tabPageIndex)
                        {
                            elements += (element.Tag as IMetaElement).ElementId.ToString();
                        }
                        if (i < TabPages.Count - 1)
                        {
                            elements += "; ";
                        }
                    }
                    Elements = elements;

                    if (ElementsChanged != null)
                    {
                        ElementsChanged(true);
                    }
                }
                else
                {
                    // An existing list is edited in place. A blank group gets the bare ID, any
                    // other group gets ", ID" appended, and the whole string is reassigned.
                    string[] tabPages = _multiplePanelElements.Elements.Split(';');

                    if (tabPages[tabPageIndex].Trim().Equals(String.Empty))
                    {
                        tabPages[tabPageIndex] = (element.Tag as IMetaElement).ElementId.ToString();
                    }
                    else
                    {
                        tabPages[tabPageIndex] = tabPages[tabPageIndex] + ", " + (element.Tag as IMetaElement).ElementId;
                    }

                    Elements = String.Join(";", tabPages);
                    if (ElementsChanged != null)
                    {
                        ElementsChanged(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are rethrown with the tab index in the heading and only the inner
                // message.
                throw new Exception("Chyba pri pridávaní elementu do tabu s indexom " + tabPageIndex + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        public void RemoveElementFromTab(Int32 tabPageIndex, Control element)
        {
            try
            {
                if (!(element.Tag is IMetaElement))
                {
                    throw new Exception("Control " + element.Tag.ToString() + " nie je meta element.");
                }

                // Requires the list to exist. Every item whose trimmed text equals the ID is
                // dropped, and the remaining items keep their spacing: "4, 9, 12" minus 9 gives
                // "4, 12".
                List<String> tabPages = _multiplePanelElements.Elements.Split(';').ToList();

                tabPages[tabPageIndex] = String.Join(",", tabPages[tabPageIndex].Split(',').Where(x => !x.Trim().Equals((element.Tag as IMetaElement).ElementId.ToString())));

                Elements = String.Join(";", tabPages);
                if (ElementsChanged != null)
                {
                    ElementsChanged(false);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri odstraňovaní elementu z tabu s indexom " + tabPageIndex + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        private void RemoveTabElements(Int32 tabPageIndex)
        {
            try
            {
                List<String> tabPages = _multiplePanelElements.Elements.Split(';').ToList();

                // Removes the whole group at the page's position, so later groups shift down along
                // with the pages.
                tabPages.RemoveAt(tabPageIndex);

                Elements = String.Join(";", tabPages);
                if (ElementsChanged != null)
                {
                    ElementsChanged(false);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri odstraňovaní tabu s indexom " + tabPageIndex + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        private List<Int32> GetNewTabPangesIndeces(TabControlCaptions tabControlCaptions)
        {
            // Collects the positions in the caption list whose title no current page has, in
            // ascending order. These serve both as insert positions for new pages and as positions
            // for new empty Elements groups.
            List<Int32> newTabsIndeces = new List<Int32>();

            for (Int32 i = 0; i < tabControlCaptions.Count; i++)
            {
                if (!TabPages.Select(x => x.Text).Contains(tabControlCaptions[i].CaptionText))
                {
                    newTabsIndeces.Add(i);
                }
            }

            return newTabsIndeces;
        }

        #endregion 
    }
}
