/*
 * Runs the receivables, sales order progress and summary plug-ins on sample input in the order a
 * user meets them, and prints each result. The filter form's data object is filled in and then
 * handed as CustomFilter to the receivables reports, so both reports and the export read the same
 * values. Each report gets a fresh Context, which keeps the statements it sent, so what is printed
 * is the SQL each one built. The export's download URL is relative, so it is opened from the
 * current directory set at the start.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Pilot.Report.Exploitation.AccountsReceivable;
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
            // The application server's folder: the export reads its template and writes its file here.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            // Job 6: the receivables filter form opens and its plug-in sets the status choice.
            var filterForm = new AccountsReceivableFiter { View = new DynamicFormView() };
            filterForm.AfterBindData(EventArgs.Empty);
            // This is the view's own data object, not a copy, so the values set below are what the
            // form holds when it is handed on as a filter.
            DynamicObject receivablesFilter = filterForm.View.Model.DataObject;
            Console.WriteLine("== Receivables filter form: F_ALL_GROUP = " + receivablesFilter["F_ALL_GROUP"]);

            // The user then picks a client, two projects and a date on the same form.
            receivablesFilter["FClient_Id"] = 1001L;
            // The client is kept twice: as a bare id in FClient_Id and as an ID/Name item in
            // FClient, the shape that Item builds.
            receivablesFilter["FClient"] = Item(1001L, "华东机电有限公司");
            // Each project entry holds its ID/Name item under the key "FProject", the shape that
            // Entry builds.
            receivablesFilter["FProject"] = new DynamicObjectCollection
            {
                Entry("FProject", 11L, "一期厂房"),
                Entry("FProject", 12L, "二期仓库"),
            };
            // The date stays a string; the export test shows it reaching the SQL unchanged as the
            // @FDate parameter.
            receivablesFilter["FDate"] = "2024-06-15";

            // Jobs 1 and 2: the host hands the form's data to the receivables reports.
            var simple = new AccountsReceivableReport();
            RunReport(simple, receivablesFilter, "TMP_AR_SIMPLE");
            var detailed = new AccountsReceivableReport2();
            RunReport(detailed, receivablesFilter, "TMP_AR_DETAIL");
            // Context was set by RunReport, so the last statement kept on it is the SQL that ran
            // for this page, after the report's GetListData had its turn.
            detailed.GetReportData("SELECT * FROM TMP_AR_DETAIL WHERE FIDENTITYID <= 50");
            Console.WriteLine("-- Page of list data, wrapped with its totals row:");
            Console.WriteLine(detailed.Context.ExecutedSql.Last().Sql);

            // Job 3: the sales order progress report with its own filter.
            var progressFilter = new DynamicObject();
            progressFilter["FDate"] = "2024-01-01";
            progressFilter["FEndDate"] = "2024-06-30";
            progressFilter["FPaperContract"] = "HT-2024";
            // As with FProject, each organisation entry keeps its item under its own key,
            // "FZuZhi".
            progressFilter["FZuZhi"] = new DynamicObjectCollection { Entry("FZuZhi", 100L, "总部"), Entry("FZuZhi", 101L, "华南分公司") };
            RunReport(new SaleOrderProgressReport(), progressFilter, "TMP_SALE_PROGRESS");

            // Jobs 4 and 5: the report forms format cells by the simple report's column types.
            var headers = simple.GetReportHeaders(new RptParams()).GetChilds();
            // The tests expect both plug-ins to turn these two cells into "2024-05-31" and
            // "1,234,567.50".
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
                // Rows.Add returns the new row, so each call hands the plug-in a row whose Sort is
                // the current value; the tests expect sorts 1 to 4 to get a colour and 5 none.
                var args = new ReportFormatConditionArgs { DataRow = summary.Rows.Add(sort) };
                rowPlugIn.OnFormatRowConditions(args);
                Console.WriteLine("Sort " + sort + ": " + (args.FormatConditions.Count == 0 ? "no colour" : args.FormatConditions[0].BackColor));
            }

            // Job 7: the detailed statement's form exports what the report showed to Excel.
            File.Copy("statement-template2.xlsx", @"D:\KingdeeModel\对账单模板2.xlsx", true);
            var exportContext = new Context();
            var previousPeriod = new DynamicObject();
            previousPeriod["FAmount"] = 12500.50m;
            previousPeriod["FDate"] = new DateTime(2024, 5, 31);
            exportContext.Tables["MBBA_t_Cust100006"] = new DynamicObjectCollection { previousPeriod };
            // Same filter as the detailed report ran with, so the titles and columns match its
            // rows.
            var receivablesParams = new RptParams();
            receivablesParams.FilterParameter.CustomFilter = receivablesFilter;
            var export = new LiteVersionPlugIn2
            {
                View = new DynamicFormView(),
                Context = exportContext,
                SysReportModel = new SysReportModel
                {
                    ReportTitles = detailed.GetReportTitles(receivablesParams),
                    DataSource = DetailedRows(detailed.GetReportHeaders(receivablesParams)),
                },
            };
            // The plug-in reports the saved file by showing a form whose
            // CustomComplexParams["url"] holds its path; ShownForms[0] is the first form shown.
            export.BarItemClick(new BarItemClickEventArgs("Test_Button_1"));
            string url = (string)export.View.ShownForms[0].CustomComplexParams["url"];
            Console.WriteLine("== Excel export, download URL: " + url);
            ISheet sheet;
            using (var file = File.OpenRead(url))
            {
                sheet = new XSSFWorkbook(file).GetSheetAt(0);
            }
            // Row 3 holds the greeting in the tests. GetRow gives null for a row that was never
            // created, so such rows are skipped, as are rows whose cells all print empty.
            for (int r = 3; r <= sheet.LastRowNum; r++)
            {
                var texts = sheet.GetRow(r)?.Cells.Select(c => c.ToString()).Where(t => t != "").ToList();
                if (texts != null && texts.Count > 0)
                {
                    Console.WriteLine("Row " + r + ": " + string.Join(" | ", texts));
                }
            }
        }

        // The detailed report's rows as SQL Server would return them for the example's filter.
        static DataTable DetailedRows(ReportHeader header)
        {
            // Column types follow each header's ColType: datetime gives DateTime, decimal gives
            // decimal, int gives int, and anything else gives string.
            var table = new DataTable();
            foreach (ListHeader column in header.GetChilds())
            {
                table.Columns.Add(column.Key, column.ColType == SqlStorageType.SqlDatetime ? typeof(DateTime)
                    : column.ColType == SqlStorageType.SqlDecimal ? typeof(decimal)
                    : column.ColType == SqlStorageType.SqlInt ? typeof(int) : typeof(string));
            }
            // Values are listed in header order, so any change to the report's columns needs these
            // rows changed to match.
            table.Rows.Add("1", new DateTime(2024, 3, 8), "HT-2024-031", "一期厂房", "KX-200", 2, 15000.00m, 30000.00m, 50000.00m, "2024-03-20", 3, 50000.00m,
                null, 0, 0.00m, "2024-03-25", 30000.00m, "2024-04-10", 20000.00m, 30000.00m, 10000.00m, 20000.00m, "未完结", "");
            // An order line with only its quantity and amount: every later column is null or
            // empty.
            table.Rows.Add("2", null, "", "", "KX-100", 1, 20000.00m, 20000.00m, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, "", "");
            table.Rows.Add("3", new DateTime(2024, 5, 12), "HT-2024-058", "二期仓库", "KX-300", 4, 2500.00m, 10000.00m, 10000.00m, "2024-05-30", 4, 10000.00m,
                null, 0, 0.00m, "2024-06-02", 10000.00m, null, 0.00m, 10000.00m, 10000.00m, 0.00m, "未完结", "尾款待付");
            // The 合计 row holds the column sums of the three rows above, for example 2 + 1 + 4 = 7
            // and 30000 + 20000 + 10000 = 60000; the export test shows such a row written in bold.
            table.Rows.Add("合计", null, "", "", "", 7, 37500.00m, 60000.00m, 60000.00m, null, 7, 60000.00m,
                null, 0, 0.00m, null, 40000.00m, null, 20000.00m, 40000.00m, 20000.00m, 20000.00m, "", "");
            return table;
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
            // Both the temporary-table statements and any lookups made while getting the titles
            // are printed, in the order they were sent.
            foreach (var statement in report.Context.ExecutedSql)
            {
                Console.WriteLine("-- Statement for " + tableName + ", parameters: "
                    + string.Join(", ", statement.Parameters.Select(p => p.Name + " = " + p.Value)));
                Console.WriteLine(statement.Sql);
            }
        }

        /// <summary>
        /// The plug-in rewrites args.FormateValue in place, so printing it after the call shows the
        /// text before and after formatting.
        /// </summary>
        static void FormatCell(AbstractSysReportPlugIn plugIn, ListHeader header, string text)
        {
            var args = new FormatCellValueArgs { Header = header, FormateValue = text };
            plugIn.FormatCellValue(args);
            Console.WriteLine(header.Key + " (" + header.ColType + "): " + text + " -> " + args.FormateValue);
        }

        static DynamicObject Item(object id, string name)
        {
            var item = new DynamicObject();
            item["ID"] = id;
            item["Name"] = name;
            return item;
        }

        /// <summary>
        /// For example, Entry("FProject", 11L, "一期厂房") gives an object whose "FProject" is the item
        /// with ID 11.
        /// </summary>
        static DynamicObject Entry(string key, object id, string name)
        {
            var entry = new DynamicObject();
            entry[key] = Item(id, name);
            return entry;
        }
    }
}
