using System;
using nsInterfaces;
using nsEnums;

namespace nsMetaApp
{
    /// <summary>
    /// Reports the same Type value as Report, so Type alone cannot tell the two apart.
    /// </summary>
    public class FillableDocument : IExportObject
    {
        public FillableDocument(int id, string buttonText)
        {
            ID = id;
            ButtonText = buttonText;
        }

        public int ID { get; set; }
        public string ButtonText { get; set; }
        public ExportObjectType Type { get { return ExportObjectType.ReportFunction; } }
    }
}
