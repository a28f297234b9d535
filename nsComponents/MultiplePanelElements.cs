/*
 * Maps each panel, identified by its position, to a list of integer item ids, and converts that
 * map to and from a text form. For example, "1,2;;5" parses into three panels, [1,2], [] and [5],
 * and Elements rebuilds "1,2;;5" from them. The indexer, the enumerators and Count all read the
 * same backing list.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using nsInterfaces;

namespace nsComponents
{
  public class MultiplePanelElements : IEnumerable<PanelElements>, IMultiplePanelElements
  {
    private List<PanelElements> _allPanelElements;

    public MultiplePanelElements()
    {
      _allPanelElements = new List<PanelElements>();
    }

    public MultiplePanelElements(string elements)
    {
      try
      {
        string[] panelElements = elements.Split(';');
        _allPanelElements = new List<PanelElements>(panelElements.Length);
        for (int i = 0; i < panelElements.Length; i++)
        {
          // A blank or whitespace-only segment gives an empty list. Any other segment is split on
          // commas, and each piece goes through int.Parse. A non-numeric piece or an empty piece,
          // such as the middle of "1,,2", throws, and that exception is wrapped below.
          _allPanelElements.Add(new PanelElements(i, (String.IsNullOrEmpty(panelElements[i].Trim()) ? new List<int>() : Array.ConvertAll(panelElements[i].Split(','), int.Parse).ToList())));
        }
      }
      catch (Exception Error)
      {
        throw new Exception("Chyba pri inicializácii dátovej štruktúry pre elementy panelov" + '\n' + '\n' + Error.Message);
      }
    }
    
    public PanelElements this[int panelIndex]
    {
      get
      {
        // Only the upper bound is checked here. A negative index reaches the List indexer and
        // throws there instead.
        if (panelIndex >= _allPanelElements.Count)
        {
          throw new Exception("Panel " + panelIndex + " nie je definovaný");
        }
        else
        {
          return _allPanelElements[panelIndex];
        }
      }
    }

    /// <summary>
    /// The PanelIndex of the added item is not compared with its position in the list.
    /// </summary>
    public void Add(PanelElements panelElements)
    {
      _allPanelElements.Add(panelElements);
    }

    IPanelElements IMultiplePanelElements.this[int panelIndex] { get { return this[panelIndex]; } }
    public string Elements
    {
      get
      {
        List<string> panelElements = new List<string>();
        foreach (PanelElements pe in _allPanelElements)
        {
          // Uses the generic String.Join over the panel's integers, so an empty panel becomes an
          // empty segment between semicolons.
          panelElements.Add(String.Join(",", pe));
        }

        return String.Join(";", panelElements);
      }
    }

    public IEnumerator<PanelElements> GetEnumerator()
    {
      foreach (PanelElements i in _allPanelElements)
      {
        yield return i;
      }
    }
    IEnumerator<IPanelElements> IMultiplePanelElements.GetEnumerator() { return GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public int Count { get { return _allPanelElements.Count; } }
  }

  /// <summary>
  /// A panel's item ids plus its index. DataShown starts as false and is left for callers to set.
  /// </summary>
  public class PanelElements : List<int>, IPanelElements
  {
    public PanelElements(int panelIndex, List<int> panelItems)
    {
      PanelIndex = panelIndex;
      AddRange(panelItems);
      DataShown = false;
    }

    public int PanelIndex { get; private set; }
    public bool DataShown { get; set; }
  }
}
