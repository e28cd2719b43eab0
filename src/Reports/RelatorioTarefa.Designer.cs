namespace DAL.Reports {
    
    public class RelatorioTarefa : global::CrystalDecisions.CrystalReports.Engine.ReportClass {
        
        public RelatorioTarefa() {
        }
        
        public override string ResourceName {
            get {
                return "RelatorioTarefa.rpt";
            }
            set {
            }
        }
        
        public override bool NewGenerator {
            get {
                return true;
            }
            set {
            }
        }
        
        public override string FullResourceName {
            get {
                return "DAL.Reports.RelatorioTarefa.rpt";
            }
            set {
            }
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section1 {
            get {
                return this.ReportDefinition.Sections[0];
            }
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section2 {
            get {
                return this.ReportDefinition.Sections[1];
            }
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section3 {
            get {
                return this.ReportDefinition.Sections[2];
            }
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section4 {
            get {
                return this.ReportDefinition.Sections[3];
            }
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section5 {
            get {
                return this.ReportDefinition.Sections[4];
            }
        }
    }
    
    [global::System.Drawing.ToolboxBitmapAttribute(typeof(global::CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedRelatorioTarefa : global::System.ComponentModel.Component, global::CrystalDecisions.ReportSource.ICachedReport {
        
        public CachedRelatorioTarefa() {
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public virtual bool IsCacheable {
            get {
                return true;
            }
            set {
            }
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public virtual bool ShareDBLogonInfo {
            get {
                return false;
            }
            set {
            }
        }
        
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [global::System.ComponentModel.Browsable(false)]
        public virtual global::System.TimeSpan CacheTimeOut {
            get {
                return global::CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
            }
        }
        
        public virtual global::CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport() {
            RelatorioTarefa rpt = new RelatorioTarefa();
            rpt.Site = this.Site;
            return rpt;
        }
        
        public virtual string GetCustomizedCacheKey(global::CrystalDecisions.Shared.RequestContext request) {
            string key = null;
            return key;
        }
    }
}
