/*
 * Pairs an integer ID with button text for one fillable document, and always reports the
 * FillableDocument export type.
 */
using System;
using nsInterfaces;
using nsEnums;

namespace nsMetaApp
{
    public class FillableDocument : IExportObject
    {
        public FillableDocument(int id, string buttonText)
        {
            ID = id;
            ButtonText = buttonText;
        }

        public int ID { get; set; }
        public string ButtonText { get; set; }
        /// <summary>
        /// Type has no setter, so it cannot be changed.
        /// </summary>
        public ExportObjectType Type { get { return ExportObjectType.FillableDocument; } }
    }
}
