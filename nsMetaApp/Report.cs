/*
 * Data holder implementing IExportObject. It pairs an ID and a button caption with a report file,
 * an export file prefix and the delegate that performs the export.
 */
using System;
using nsInterfaces;
using nsEnums;

namespace nsMetaApp
{
    public class Report : IExportObject
    {
        public Report(int id, string buttonText, string reportFile, string exportFilePrefix, ExportDelegate export)
        {
            ID = id;
            ButtonText = buttonText;
            ReportFile = reportFile;
            ExportFilePrefix = exportFilePrefix;
            Export = export;
        }

        public int ID { get; set; }
        public string ButtonText { get; set; }
        public string ReportFile { get; set; }
        public string ExportFilePrefix { get; set; }
        public ExportDelegate Export { get; set; }
        /// <summary>
        /// Fixed to ReportFunction for every instance, and it is the only member without a setter.
        /// </summary>
        public ExportObjectType Type { get { return ExportObjectType.ReportFunction; } }
    }
}
