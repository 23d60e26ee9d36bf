// Plain stand-in for the host platform's report model, report services and list headers: only
// the members that src/ calls, and what the host's part needs to hand things in and read results.
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.List
{
    public class ListHeader
    {
        public ListHeader(string key, LocaleValue caption, SqlStorageType colType)
        {
            Key = key;
            Caption = caption;
            ColType = colType;
        }

        public string Key { get; }

        public LocaleValue Caption { get; }

        public SqlStorageType ColType { get; }

        public int Width { get; set; }
    }
}

namespace Kingdee.BOS.Core.Metadata
{
    public class FormatCondition
    {
        public string BackColor { get; set; }
    }
}

namespace Kingdee.BOS.Core.Report
{
    public enum ReportType { REPORT_NORMAL, REPORTTYPE_NORMAL = REPORT_NORMAL }

    public class DecimalControlField
    {
        public DecimalControlField(string decimalFieldName, string fieldName)
        {
            DecimalFieldName = decimalFieldName;
            FieldName = fieldName;
        }

        public string DecimalFieldName { get; }

        public string FieldName { get; }
    }

    public class ReportHeader
    {
        private readonly List<ListHeader> childs = new List<ListHeader>();

        public ListHeader AddChild(string key, LocaleValue caption, SqlStorageType type, bool visible = true)
        {
            var child = new ListHeader(key, caption, type);
            childs.Add(child);
            return child;
        }

        public List<ListHeader> GetChilds() => childs;
    }

    public class FilterParameter
    {
        /// <summary>The filter form's data object, handed on by the host.</summary>
        public DynamicObject CustomFilter { get; set; }
    }

    public interface IRptParams
    {
        FilterParameter FilterParameter { get; }
    }

    public class RptParams : IRptParams
    {
        public FilterParameter FilterParameter { get; } = new FilterParameter();
    }

    public class ReportTitle
    {
        public ReportTitle(string titleKey, string titleValue)
        {
            TitleKey = titleKey;
            TitleValue = titleValue;
        }

        public string TitleKey { get; }

        public string TitleValue { get; }
    }

    public class ReportTitles : List<ReportTitle>
    {
        public void AddTitle(string key, string value) => Add(new ReportTitle(key, value));
    }

    public class SysReportModel
    {
        public ReportTitles ReportTitles { get; set; }

        public DataTable DataSource { get; set; }
    }

    public class ReportProperty
    {
        public LocaleValue ReportName { get; set; }

        public bool IsUIDesignerColumns { get; set; }

        public ReportType ReportType { get; set; }

        public bool IsGroupSummary { get; set; }

        public bool SimpleAllCols { get; set; }

        public string PrimaryKeyFieldName { get; set; }

        public bool IsDefaultOnlyDspSumAndDetailData { get; set; }

        public List<DecimalControlField> DecimalControlFieldList { get; set; }
    }
}

namespace Kingdee.BOS.Contracts.Report
{
    public class SysReportBaseService
    {
        public Context Context { get; set; }

        public ReportProperty ReportProperty { get; } = new ReportProperty();

        public bool IsCreateTempTableByPlugin { get; set; }

        public virtual void Initialize() { }

        public virtual ReportHeader GetReportHeaders(IRptParams filter) => new ReportHeader();

        public virtual void BuilderReportSqlAndTempTable(IRptParams filter, string tableName) { }

        public virtual ReportTitles GetReportTitles(IRptParams filter) => new ReportTitles();

        /// <summary>The host asks through here for a page of the report's list data.</summary>
        public DataTable GetReportData(string pageSql) => GetListData(pageSql);

        /// <summary>
        /// This stub only records the page query on the Context and returns an empty table; the
        /// platform's service runs the query and returns its rows.
        /// </summary>
        protected virtual DataTable GetListData(string sSQL)
        {
            DBUtils.Execute(Context, sSQL);
            return new DataTable();
        }
    }
}
