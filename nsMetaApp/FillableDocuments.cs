/*
 * Parses a semicolon-separated list of "id,name" entries into FillableDocument objects keyed by
 * ID, and exposes them as a list of export objects.
 */
using System;
using System.Collections.Generic;

namespace nsMetaApp
{
    public class FillableDocuments
    {
        private Dictionary<int, FillableDocument> _documents;

        public FillableDocuments(string fillableDocuments) 
        {
            //fillableDocument = 111,Faktúra;22,Hľadané množstvá

            string[] fillableDocs = fillableDocuments.Split(';');
            string[] columnsInDocument = null;
            FillableDocument document = null;

            _documents = new Dictionary<int, FillableDocument>(fillableDocs.Length);

            for (int i = 0; i < fillableDocs.Length; i++)
            {
                // Each entry needs a comma. For example "5, Order" gives ID 5 and name "Order",
                // because Convert.ToInt32 allows surrounding spaces. Text after a second comma is
                // ignored, a missing comma throws IndexOutOfRangeException, and a trailing
                // semicolon leaves an empty entry that throws FormatException.
                columnsInDocument = fillableDocs[i].Split(',');

                document = new FillableDocument(Convert.ToInt32(columnsInDocument[0]), (columnsInDocument[1]).Trim());
                // A repeated ID makes Dictionary.Add throw ArgumentException.
                _documents.Add(document.ID, document);
            }
        }

        public List<nsInterfaces.IExportObject> List
        {
            get
            {
                if (_documents == null)
                    return null;

                // A new list is built on each call, so callers can change it without touching the
                // dictionary.
                return new List<nsInterfaces.IExportObject>(_documents.Values);
            }
        }
    }
}
