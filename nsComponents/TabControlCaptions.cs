/*
 * Parses "iconId,text" pairs separated by semicolons into one TabPageCaption per tab page, indexed
 * by position, and keeps the original string for Captions. For example, "3,Home;-1,Detail" gives
 * panel 0 with icon file 3 and the text "Home", and panel 1 with no icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using nsCommon;

using Convert = System.Convert;

namespace nsComponents
{
  public class TabControlCaptions : IEnumerable<TabPageCaption>
  {
    private string _captions;
    private TabPageCaption[] _tabControlCaptions;

    public TabControlCaptions(string captions)
    {
      try
      {
        _captions = captions;
        string[] panelNames = captions.Split(';');
        _tabControlCaptions = new TabPageCaption[panelNames.Length];

        for (int i = 0; i < panelNames.Length; i++)
        {
          string[] item = panelNames[i].Split(',');
          // Each segment needs at least one comma, or item[1] throws. Parts after a second comma
          // are ignored, the text is not trimmed, and a non-numeric id makes Convert.ToInt32 fail.
          _tabControlCaptions[i] = new TabPageCaption(i, Convert.ToInt32(item[0]), item[1]);
        }
      }
      catch (Exception Error)
      {
        throw new Exception("Chyba pri inicializácii dátovej štruktúry pre nadpisy panelov" + '\n' + '\n' + Error.Message);
      }
    }
    
    public TabPageCaption this[int panelIndex]
    {
      get
      {
        // Only the upper bound is checked. A negative index throws from the array access instead.
        if (panelIndex >= _tabControlCaptions.Length)
        {
          throw new Exception("Panel " + panelIndex + " nie je definovaný");
        }
        else
        {
          return _tabControlCaptions[panelIndex];
        }
      }
    }

    public string Captions { get { return _captions; } }

    public IEnumerator<TabPageCaption> GetEnumerator()
    {
      foreach (TabPageCaption i in _tabControlCaptions)
      {
        yield return i;
      }
    }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public int Count { get { return _tabControlCaptions.Length; } }
  }

  public class TabPageCaption
  {
    public TabPageCaption(int panelIndex, int captionIconFileId, string captionText)
    {
      PanelIndex = panelIndex;
      CaptionIconFileId = captionIconFileId;
      CaptionText = captionText;
    }

    public int PanelIndex { get; private set; }
    public int CaptionIconFileId { get; private set; }
    /// <summary>
    /// An id of -1 means no icon. Any other id downloads the file from the database and converts it
    /// again on every read, because the image is not cached.
    /// </summary>
    public Image CaptionIcon { get { return (CaptionIconFileId == -1) ? null : ConvertValue.ToImage(DbFileServices.DownloadFileFromDatabase(CaptionIconFileId)); } }
    public string CaptionText { get; private set; }
  }
}
