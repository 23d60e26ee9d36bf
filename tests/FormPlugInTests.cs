/*
 * Checks the form-level plug-ins without any database. Cell formatting is driven by the simple
 * receivables report's headers and run through both report plug-ins. Row colouring is keyed on a
 * Sort column. The filter form's data, after AfterBindData, is passed to the report to check the
 * titles and SQL it produces.
 */
using System;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Pilot.Report.Exploitation.AccountsReceivableStatements;
using Pilot.Report.Exploitation.AnnualSalesPaymentSum;
using Xunit;

namespace Pilot.Report.Tests
{
    public class FormPlugInTests
    {
        [Fact]
        public void CellFormats_DateAndDecimalRewritten_VarcharLeftAsItIs()
        {
            var headers = new AccountsReceivableReport().GetReportHeaders(new RptParams()).GetChilds();
            // Both plug-ins must give the same result for every case below.
            foreach (AbstractSysReportPlugIn plugIn in new AbstractSysReportPlugIn[] { new AccountsReceivablePlugIn(), new SumResultsReportServicePlugIn() })
            {
                Func<string, string, string> format = (key, text) =>
                {
                    var args = new FormatCellValueArgs { Header = headers.Single(h => h.Key == key), FormateValue = text };
                    plugIn.FormatCellValue(args);
                    return args.FormateValue;
                };

                Assert.Equal("2024-05-31", format("DATE", "2024/5/31 0:00:00"));
                Assert.Equal("1,234,567.50", format("OrderAmount", "1234567.5"));
                // Same text as the OrderAmount case, but in the PaymentAmount column it stays as
                // it is, so formatting depends on the column and not on the text.
                Assert.Equal("1234567.5", format("PaymentAmount", "1234567.5"));
                Assert.Equal("", format("DATE", ""));
                // Empty and null texts pass through unchanged, as empty and as null.
                Assert.Null(format("DATE", null));
                Assert.Equal("", format("OrderAmount", ""));
            }
        }

        [Fact]
        public void SummaryRows_ColouredBySortOneToFour_OtherValuesUncoloured()
        {
            var rows = new DataTable();
            // Sort is a string here, while the example uses an int column.
            rows.Columns.Add("Sort", typeof(string));
            var plugIn = new SumResultsReportServicePlugIn();
            Func<string, string> colour = sort =>
            {
                var args = new ReportFormatConditionArgs { DataRow = rows.Rows.Add(sort) };
                plugIn.OnFormatRowConditions(args);
                return string.Join(",", args.FormatConditions.Select(c => c.BackColor));
            };

            // Sort "5" adds no condition, so the joined text is empty.
            Assert.Equal(new[] { "#CC99FF", "#B4C6E7", "#C6E0B4", "#33CCCC", "" },
                new[] { "1", "2", "3", "4", "5" }.Select(colour));
        }

        [Fact]
        public void FilterFormDefault_ReachesTheReportAsAllOrders()
        {
            var form = new AccountsReceivableFiter { View = new DynamicFormView() };
            DynamicObject data = form.View.Model.DataObject;
            // Set before AfterBindData; the assertions then expect the all-orders title and no 未完结
            // filter in the SQL.
            data["F_ALL_GROUP"] = 2;

            form.AfterBindData(EventArgs.Empty);
            data["FClient_Id"] = 1001L;
            data["FDate"] = "2024-06-15";
            var report = new AccountsReceivableReport();
            string sql = ReportServiceTests.Build(report, data);

            Assert.StartsWith("FState=全部订单|", ReportServiceTests.Titles(report, data));
            Assert.DoesNotContain("IsEnded = '未完结'", sql);
            // The client id is written into the SQL as a literal in an "in" list, not sent as a
            // parameter.
            Assert.Contains(" AND A.FCustId in (1001)", sql);
        }
    }
}
