/*
 * Registry of Report objects keyed by ID, filled through either Add overload and read back with
 * GetReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace nsMetaApp
{
    public class Reports
    {
        private Dictionary<int, Report> _reports;

        public Reports()
        {
            _reports = new Dictionary<int, Report>();
        }

        public void Add(Report report)
        {
            // Both Add overloads throw ArgumentException if the ID is already present.
            _reports.Add(report.ID, report);
        }

        public void Add(int id, string buttonText, string reportFile, string exportFilePrefix, ExportDelegate export)
        {
            _reports.Add(id, new Report(id, buttonText, reportFile, exportFilePrefix, export));
        }

        /// <summary>
        /// Returns null instead of throwing when no report has the given ID.
        /// </summary>
        public Report GetReport(int id)
        {
            if (_reports.Keys.Contains(id))
                return _reports[id];
            else
                return null;
        }

        public int Count
        {
            get
            {
                return _reports.Count;
            }
        }
    }
}
