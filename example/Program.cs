using System;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Pilot.Report.Exploitation.AccountsReceivableStatements;
using Pilot.Report.Exploitation.AnnualSalesPaymentSum;
using Pilot.Report.Exploitation.SaleOrderProgress;

namespace Pilot.Report.Example
{
    /// <summary>
    /// Does the host platform's part, and no more: it joins the plug-ins the way the host does, on
    /// the sample input below, and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Job 6: the receivables filter form opens and its plug-in sets the status choice.
            var filterForm = new AccountsReceivableFiter { View = new DynamicFormView() };
            filterForm.AfterBindData(EventArgs.Empty);
            DynamicObject receivablesFilter = filterForm.View.Model.DataObject;
            Console.WriteLine("== Receivables filter form: F_ALL_GROUP = " + receivablesFilter["F_ALL_GROUP"]);

            // The user then picks a client, two projects and a date on the same form.
            receivablesFilter["FClient_Id"] = 1001L;
            receivablesFilter["FClient"] = Item("ID", 1001L, "Name", "华东机电有限公司");
            receivablesFilter["FProject"] = new DynamicObjectCollection
            {
                Entry("FProject", 11L, "一期厂房"),
                Entry("FProject", 12L, "二期仓库"),
            };
            receivablesFilter["FDate"] = "2024-06-15";

            // Jobs 1 and 2: the host hands the form's data to the receivables reports.
            var simple = new AccountsReceivableReport();
            RunReport(simple, receivablesFilter, "TMP_AR_SIMPLE");
            var detailed = new AccountsReceivableReport2();
            RunReport(detailed, receivablesFilter, "TMP_AR_DETAIL");
            detailed.GetReportData("SELECT * FROM TMP_AR_DETAIL WHERE FIDENTITYID <= 50");
            Console.WriteLine("-- Page of list data, wrapped with its totals row:");
            Console.WriteLine(detailed.Context.ExecutedSql.Last().Sql);

            // Job 3: the sales order progress report with its own filter.
            var progressFilter = new DynamicObject();
            progressFilter["FDate"] = "2024-01-01";
            progressFilter["FEndDate"] = "2024-06-30";
            progressFilter["FPaperContract"] = "HT-2024";
            progressFilter["FZuZhi"] = new DynamicObjectCollection { Entry("FZuZhi", 100L, "总部"), Entry("FZuZhi", 101L, "华南分公司") };
            RunReport(new SaleOrderProgressReport(), progressFilter, "TMP_SALE_PROGRESS");

            // Jobs 4 and 5: the report forms format cells by the simple report's column types.
            var headers = simple.GetReportHeaders(new RptParams()).GetChilds();
            foreach (AbstractSysReportPlugIn plugIn in new AbstractSysReportPlugIn[] { new AccountsReceivablePlugIn(), new SumResultsReportServicePlugIn() })
            {
                Console.WriteLine("== " + plugIn.GetType().Name + ".FormatCellValue");
                FormatCell(plugIn, headers.Single(h => h.Key == "DATE"), "2024/5/31 0:00:00");
                FormatCell(plugIn, headers.Single(h => h.Key == "OrderAmount"), "1234567.5");
            }

            Console.WriteLine("== SumResultsReportServicePlugIn.OnFormatRowConditions");
            var summary = new DataTable();
            summary.Columns.Add("Sort", typeof(int));
            var rowPlugIn = new SumResultsReportServicePlugIn();
            foreach (int sort in new[] { 1, 2, 3, 4, 5 })
            {
                var args = new ReportFormatConditionArgs { DataRow = summary.Rows.Add(sort) };
                rowPlugIn.OnFormatRowConditions(args);
                Console.WriteLine("Sort " + sort + ": " + (args.FormatConditions.Count == 0 ? "no colour" : args.FormatConditions[0].BackColor));
            }
        }

        static void RunReport(SysReportBaseService report, DynamicObject customFilter, string tableName)
        {
            var filter = new RptParams();
            filter.FilterParameter.CustomFilter = customFilter;
            report.Context = new Context();
            report.Initialize();
            Console.WriteLine("== " + report.ReportProperty.ReportName);
            Console.WriteLine("Columns: " + string.Join(", ", report.GetReportHeaders(filter).GetChilds().Select(h => h.Key)));
            report.BuilderReportSqlAndTempTable(filter, tableName);
            Console.WriteLine("Titles: " + string.Join(", ", report.GetReportTitles(filter).Select(t => t.TitleKey + " = " + t.TitleValue)));
            foreach (var statement in report.Context.ExecutedSql)
            {
                Console.WriteLine("-- Statement for " + tableName + ", parameters: "
                    + string.Join(", ", statement.Parameters.Select(p => p.Name + " = " + p.Value)));
                Console.WriteLine(statement.Sql);
            }
        }

        static void FormatCell(AbstractSysReportPlugIn plugIn, ListHeader header, string text)
        {
            var args = new FormatCellValueArgs { Header = header, FormateValue = text };
            plugIn.FormatCellValue(args);
            Console.WriteLine(header.Key + " (" + header.ColType + "): " + text + " -> " + args.FormateValue);
        }

        static DynamicObject Item(string idKey, object id, string nameKey, string name)
        {
            var item = new DynamicObject();
            item[idKey] = id;
            item[nameKey] = name;
            return item;
        }

        static DynamicObject Entry(string key, object id, string name)
        {
            var entry = new DynamicObject();
            entry[key] = Item("ID", id, "Name", name);
            return entry;
        }
    }
}
