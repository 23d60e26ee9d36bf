// Plain stand-in for the host platform's form views and form and report plug-in bases: only the
// members that src/ calls, and what the host's part needs to hand things in and read results.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm
{
    public enum ShowType { Modal }

    public class OpenStyle
    {
        public ShowType ShowType { get; set; }
    }

    public class DynamicFormShowParameter
    {
        public string FormId { get; set; }

        public OpenStyle OpenStyle { get; } = new OpenStyle();

        public Dictionary<string, object> CustomComplexParams { get; } = new Dictionary<string, object>();
    }

    public class DynamicFormModel
    {
        /// <summary>The form's data, which the host can hand on as a report's CustomFilter.</summary>
        public DynamicObject DataObject { get; } = new DynamicObject();

        public void SetValue(string key, object value) => DataObject[key] = value;
    }

    public class DynamicFormView
    {
        public DynamicFormModel Model { get; } = new DynamicFormModel();

        /// <summary>Each form that a plug-in showed, in order, for the host to read.</summary>
        public List<DynamicFormShowParameter> ShownForms { get; } = new List<DynamicFormShowParameter>();

        public void ShowForm(DynamicFormShowParameter parameter) => ShownForms.Add(parameter);
    }
}

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    public class AbstractDynamicFormPlugIn
    {
        public DynamicFormView View { get; set; }

        public virtual void AfterBindData(EventArgs e) { }
    }
}

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BarItemClickEventArgs : EventArgs
    {
        public BarItemClickEventArgs(string barItemKey)
        {
            BarItemKey = barItemKey;
        }

        public string BarItemKey { get; }
    }
}

namespace Kingdee.BOS.Core.Report.PlugIn
{
    public class AbstractSysReportPlugIn
    {
        public DynamicFormView View { get; set; }

        public Context Context { get; set; }

        public SysReportModel SysReportModel { get; set; }

        public virtual void FormatCellValue(FormatCellValueArgs args) { }

        public virtual void OnFormatRowConditions(ReportFormatConditionArgs args) { }

        public virtual void BarItemClick(BarItemClickEventArgs e) { }
    }
}

namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public class FormatCellValueArgs : EventArgs
    {
        public ListHeader Header { get; set; }

        public string FormateValue { get; set; }
    }

    public class ReportFormatConditionArgs : EventArgs
    {
        public DataRow DataRow { get; set; }

        public List<FormatCondition> FormatConditions { get; } = new List<FormatCondition>();
    }
}
