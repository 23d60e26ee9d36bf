/*
 * Checks the detailed statement's Excel export end to end. Export builds the detailed report's
 * rows as plain strings under its own headers, clicks the export button and reopens the saved
 * workbook. Each test supplies a Context whose Tables either hold a previous-period row or hold
 * nothing, and then checks sentences, rows, bold fonts and footer figures by sheet row and cell.
 */
using System.Data;
using System.IO;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Pilot.Report.Exploitation.AccountsReceivable;
using Pilot.Report.Exploitation.AccountsReceivableStatements;
using Xunit;

namespace Pilot.Report.Tests
{
    public class ExportTests
    {
        // Clicks the export on the detailed report's rows and reads back the saved workbook.
        static (IWorkbook Workbook, LiteVersionPlugIn2 PlugIn) Export(Context ctx)
        {
            // Overwrite is set so that repeated test runs succeed; the folder must already exist.
            File.Copy("statement-template2.xlsx", @"D:\KingdeeModel\对账单模板2.xlsx", true);
            var report = new AccountsReceivableReport2();
            var filter = new RptParams();
            filter.FilterParameter.CustomFilter = ReportServiceTests.ReceivablesFilter(1001L, 2, 11L);
            // Columns are added without a type, so each is a string column and the export gets
            // text, unlike the typed rows in the example.
            var rows = new DataTable();
            foreach (var header in report.GetReportHeaders(filter).GetChilds())
            {
                rows.Columns.Add(header.Key);
            }
            rows.Rows.Add("1", "2024-03-08 00:00:00", "HT-031", "项目11", "KX-200", "2", "15000", "30000", "30000", "2024-03-20", "2", "30000",
                "", "", "", "2024-03-25", "30000", "", "", "12345.60", "2000.05", "17654.40", "未完结", "");
            rows.Rows.Add("合计", "", "", "", "", "2", "15000", "30000", "30000", "", "2", "30000",
                "", "", "", "", "30000", "", "", "12345.60", "2000.05", "17654.40", "", "");
            var plugIn = new LiteVersionPlugIn2
            {
                View = new DynamicFormView(),
                Context = ctx,
                SysReportModel = new SysReportModel { ReportTitles = report.GetReportTitles(filter), DataSource = rows },
            };

            plugIn.BarItemClick(new BarItemClickEventArgs("Test_Button_1"));

            // Single also checks that the click showed exactly one form.
            using (var file = File.OpenRead((string)plugIn.View.ShownForms.Single().CustomComplexParams["url"]))
            {
                return (new XSSFWorkbook(file), plugIn);
            }
        }

        /// <summary>
        /// Throws if the row or cell was never written, so a missing cell fails the test rather
        /// than reading as empty.
        /// </summary>
        static string Text(ISheet sheet, int row, int cell) => sheet.GetRow(row).GetCell(cell).StringCellValue;

        [Fact]
        public void DetailedStatementExport_FillsTemplateWithDebtRowsAndFooter()
        {
            var ctx = new Context();
            var previous = new DynamicObject();
            // Traced through the stub's ToChineseAmount: 100000.05 is 10000005 cents. The digit 1
            // gives 壹拾, and the four-digit group that ends at the 万 place is not all zero, so 万
            // follows. There are no jiao, so 零 comes before 伍分, which gives 壹拾万元零伍分.
            previous["FAmount"] = 100000.05m;
            // A string date is printed exactly as given, so it appears as "截止2024/5/31".
            previous["FDate"] = "2024/5/31 0:00:00";
            ctx.Tables["MBBA_t_Cust100006"] = new DynamicObjectCollection { previous };

            var (workbook, plugIn) = Export(ctx);
            ISheet sheet = workbook.GetSheetAt(0);

            var dialog = Assert.Single(plugIn.View.ShownForms);
            Assert.Equal("BOS_FileDownload", dialog.FormId);
            Assert.Matches("^TempFile/应收账款对账单【明细版】[0-9a-f]{32}[.]xlsx$", (string)dialog.CustomComplexParams["url"]);
            // The first statement sent is the previous-period query, and its @FDate carries the
            // filter's date unchanged.
            Assert.Equal("2024-06-15", ctx.ExecutedSql[0].Parameters.Single(p => p.Name == "@FDate").Value);
            Assert.Contains("AND Year(FDATE) = Year(DATEADD(MONTH, -1, @FDate))", ctx.ExecutedSql[0].Sql);
            Assert.StartsWith("尊敬的 华东机电 客户您好", Text(sheet, 3, 0));
            // 12345.60 is 1234560 cents: 6 jiao and 0 fen, so the words end in 陆角整.
            Assert.Equal("贵公司截至 2024-06-15 共欠我公司货款金额为：12345.60元【等于已发货欠款总额】（大写：壹万贰仟叁佰肆拾伍元陆角整）", Text(sheet, 10, 0));
            Assert.Equal("其中上期（截止2024/5/31共欠我公司货款金额为：100000.05元（大写：壹拾万元零伍分）", Text(sheet, 11, 0));
            // "2024-03-08 00:00:00" in the data comes out as "2024-03-08" in the sheet.
            Assert.Equal(new[] { "1", "2024-03-08", "HT-031" }, Enumerable.Range(0, 3).Select(c => Text(sheet, 13, c)));
            Assert.False(workbook.GetFontAt(sheet.GetRow(13).GetCell(0).CellStyle.FontIndex).IsBold);
            Assert.Equal("合计", Text(sheet, 14, 0));
            Assert.True(workbook.GetFontAt(sheet.GetRow(14).GetCell(0).CellStyle.FontIndex).IsBold);
            // The first two figures are copied from the totals row; the third is their sum,
            // 12345.60 + 2000.05 = 14345.65, and not the row's 17654.40.
            Assert.Equal(new[] { "12345.60", "2000.05", "14345.65" }, new[] { 16, 17, 18 }.Select(r => Text(sheet, r, 6)));
            Assert.Equal("已发货欠款", Text(sheet, 16, 4));
        }

        [Fact]
        public void DetailedStatementExport_NoPreviousPeriodRow_LeavesItsSentenceEmpty()
        {
            // With no previous-period table, the query answers no rows.
            ISheet sheet = Export(new Context()).Workbook.GetSheetAt(0);

            Assert.Equal("", Text(sheet, 11, 0));
            Assert.StartsWith("贵公司截至 2024-06-15", Text(sheet, 10, 0));
        }
    }
}
