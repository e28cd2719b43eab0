// Stand-in for the Crystal Reports runtime (CrystalDecisions.*), which no registry here serves.
// It holds only the types and members that src/Reports/*.Designer.cs and the library's callers use:
// a report takes its data source and has the five sections of a report, but nothing is rendered
// and no .rpt file is read.
using System;
using System.ComponentModel;
using System.Data;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class Section { }

    public class ReportDefinition
    {
        // Report header, page header, details, report footer, page footer.
        public Section[] Sections { get; } = { new Section(), new Section(), new Section(), new Section(), new Section() };
    }

    public class ReportDocument : Component
    {
        private DataTable dataSource;

        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();

        public void SetDataSource(DataTable dataTable)
        {
            dataSource = dataTable;
        }
    }

    public abstract class ReportClass : ReportDocument
    {
        public abstract string ResourceName { get; set; }
        public abstract bool NewGenerator { get; set; }
        public abstract string FullResourceName { get; set; }
    }
}

namespace CrystalDecisions.Shared
{
    public class ExportOptions { }

    public class RequestContext { }
}

namespace CrystalDecisions.ReportSource
{
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;

    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    public static class CachedReportConstants
    {
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(6);
    }
}
