/*
 * Tests three report services by running them through the host's build sequence and checking the
 * SQL they hand to the database. The helpers build a custom filter as nested DynamicObjects. Build
 * then sets a context, initializes the report and has it build into TMP_REPORT, and Titles reads
 * back the filter summary the report shows. Each test asserts on substrings of the built
 * statement, on header counts, on titles or on bound parameters, all read from Context.ExecutedSql
 * after building.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Pilot.Report.Exploitation.AccountsReceivableStatements;
using Pilot.Report.Exploitation.SaleOrderProgress;
using Xunit;

namespace Pilot.Report.Tests
{
    public class ReportServiceTests
    {
        /// <summary>
        /// Wraps an ID/Name item under the given key, the shape each multi-select entry takes. The
        /// reports use the ID for SQL and the Name for titles, so ids 11 and 12 show up as
        /// "项目11,项目12" in the expected title.
        /// </summary>
        internal static DynamicObject Entry(string key, object id, string name)
        {
            var item = new DynamicObject();
            item["ID"] = id;
            item["Name"] = name;
            var entry = new DynamicObject();
            entry[key] = item;
            return entry;
        }

        /// <summary>
        /// The group flag decides the state clause: the tests pair 2 with the unfinished clause and
        /// its title, and 1 with leaving that clause out. Each project entry is named "项目" plus its
        /// id.
        /// </summary>
        internal static DynamicObject ReceivablesFilter(object clientId, object allGroup, params object[] projectIds)
        {
            var client = new DynamicObject();
            client["Name"] = "华东机电";
            var filter = new DynamicObject();
            filter["FClient_Id"] = clientId;
            filter["FClient"] = client;
            filter["FProject"] = new DynamicObjectCollection();
            foreach (object id in projectIds)
            {
                ((DynamicObjectCollection)filter["FProject"]).Add(Entry("FProject", id, "项目" + id));
            }
            filter["FDate"] = "2024-06-15";
            filter["F_ALL_GROUP"] = allGroup;
            return filter;
        }

        // Runs a report as the host does and returns the one statement the database was handed.
        internal static string Build(SysReportBaseService report, DynamicObject customFilter, Context ctx = null)
        {
            // A fresh Context for each build keeps ExecutedSql to this report's statements, which
            // lets Assert.Single in this method hold.
            report.Context = ctx ?? new Context();
            var filter = new RptParams();
            filter.FilterParameter.CustomFilter = customFilter;
            // Initialize runs before BuilderReportSqlAndTempTable, the order the host uses.
            report.Initialize();
            report.BuilderReportSqlAndTempTable(filter, "TMP_REPORT");
            // Assert.Single fails the test if the build ran no statement or more than one.
            return Assert.Single(report.Context.ExecutedSql).Sql;
        }

        internal static string Titles(SysReportBaseService report, DynamicObject customFilter)
        {
            var filter = new RptParams();
            filter.FilterParameter.CustomFilter = customFilter;
            // The titles are joined as key=value pairs with '|' in the order the report returns
            // them, so the expected strings also fix that order.
            return string.Join("|", report.GetReportTitles(filter).Select(t => t.TitleKey + "=" + t.TitleValue));
        }

        // The clauses that ReceivablesFilter(1001L, 2, 11L, 12L) asks of both receivables reports.
        static void AssertReceivablesClauses(string sql)
        {
            Assert.Contains(" AND A.FCustId in (1001)", sql);
            Assert.Contains(" AND A.F_projectname in (11,12)", sql);
            // The date bound is the day after the month-end of 2024-06-15, so "<" keeps approvals
            // up to and including 30 June.
            Assert.Contains(" AND A.FAPPROVEDATE < DATEADD(DAY, 1, EOMONTH('2024-06-15'))", sql);
            // Written-off amounts: one row per contract, however many receipts carry its number.
            Assert.Contains("GROUP BY a1.F_CONTRACTNUMBER)", sql);
            Assert.Contains(" AND IsEnded = '未完结'", sql);
        }

        [Fact]
        public void SimpleStatement_FilterGivesClientProjectMonthEndAndUnfinishedClauses()
        {
            var report = new AccountsReceivableReport();
            DynamicObject filter = ReceivablesFilter(1001L, 2, 11L, 12L);

            string sql = Build(report, filter);

            Assert.Equal("应收账款对账单【简易版】", report.ReportProperty.ReportName.ToString());
            Assert.Equal(14, report.GetReportHeaders(new RptParams()).GetChilds().Count);
            AssertReceivablesClauses(sql);
            // The simple report's totals row carries the '合计' label inside the built statement
            // itself.
            Assert.Contains("'合计',null,'',''", sql);
            Assert.Contains("INTO TMP_REPORT", sql);
            Assert.Equal("FState=未完结订单|FClient=华东机电|FDate=2024-06-15|FProject=项目11,项目12", Titles(report, filter));
        }

        [Fact]
        public void SimpleStatement_AllOrdersWithoutClientOrValidIds_LeavesThoseClausesOut()
        {
            // Client id 0, a project id that is not a number, group flag 1 and an unparsable date:
            // the test expects each of those clauses to be dropped.
            DynamicObject filter = ReceivablesFilter(0L, 1, "12;DROP");
            filter["FDate"] = "no date";

            string sql = Build(new AccountsReceivableReport(), filter);

            Assert.DoesNotContain("A.FCustId in", sql);
            Assert.DoesNotContain("A.F_projectname in", sql);
            Assert.DoesNotContain("EOMONTH", sql);
            Assert.DoesNotContain("IsEnded = '未完结'", sql);
        }

        [Fact]
        public void DetailedStatement_FilterClausesAndPageWrappedWithTotalsRow()
        {
            var report = new AccountsReceivableReport2();
            DynamicObject filter = ReceivablesFilter(1001L, 2, 11L, 12L);

            string sql = Build(report, filter);
            // The page query goes through the report, so the last executed statement is the
            // wrapped page, not the build.
            report.GetReportData("SELECT * FROM TMP_REPORT WHERE FIDENTITYID <= 50");

            Assert.Equal(24, report.GetReportHeaders(new RptParams()).GetChilds().Count);
            AssertReceivablesClauses(sql);
            string page = report.Context.ExecutedSql.Last().Sql;
            // The page query comes first, unchanged, and a totals row follows it through UNION
            // ALL.
            Assert.StartsWith("SELECT * FROM(SELECT * FROM TMP_REPORT WHERE FIDENTITYID <= 50UNION ALL", page.Trim());
            Assert.Contains("'','合计',null", page);
            Assert.Contains("52 FID,", page);
            Assert.Contains("52 FIDENTITYID", page);
            // The page query appears again as a parenthesised subquery inside the wrapped
            // statement.
            Assert.Contains("(SELECT * FROM TMP_REPORT WHERE FIDENTITYID <= 50)", page);
            // Returns are summed under the sales order they were noticed against.
            Assert.Contains("JOIN T_SAL_ORDERENTRY W2 on W1.FSID = W2.FENTRYID GROUP BY W2.FID) H3", sql);
        }

        [Fact]
        public void SaleOrderProgress_OrganisationClauseAndDateAndContractParameters()
        {
            var report = new SaleOrderProgressReport();
            var filter = new DynamicObject();
            filter["FDate"] = "2024-01-01";
            filter["FEndDate"] = "2024-06-30";
            filter["FPaperContract"] = "HT-07";
            // Two organisation entries: ids 101 and 102 feed the in clause, and 总部 and 分公司 feed
            // the title.
            filter["FZuZhi"] = new DynamicObjectCollection { Entry("FZuZhi", 101L, "总部"), Entry("FZuZhi", 102L, "分公司") };

            string sql = Build(report, filter);

            Assert.Equal(31, report.GetReportHeaders(new RptParams()).GetChilds().Count);
            Assert.Contains(" AND A.FSaleOrgId in (101,102)", sql);
            // Dates and the contract number are bound as parameters rather than written into the
            // text, and the contract is matched as a substring through like.
            Assert.Contains(" AND DATE >= @StartTime AND DATE <= @EndTime AND ContractNumber like '%' + @PaperContract + '%'", sql);
            Assert.Contains("'','合计：'", sql);
            // One row per order: each joined source is summed per order, and each name table is read in one language.
            foreach (string source in new[] { "E1", "E2", "E3", "E4", "E5", "E6" })
            {
                // The match ignores case, and \b keeps the alias E1 from matching E10.
                Assert.Matches(@"(?i)GROUP BY \w+\.FSBILLID\) " + source + @"\b", sql);
            }
            // Each _L table reference must be matched by one FLocaleID = 2052 condition, so the
            // two counts must be equal.
            Assert.Equal(Regex.Matches(sql, @"_L\b").Count, Regex.Matches(sql, "(?i)FLocaleID = 2052").Count);
            Assert.Contains("Where a1.FDocumentStatus = 'C' AND a5.FSTABLENAME = 'T_SAL_RETURNNOTICEENTRY'", sql);
            // The uncollected amount is price minus collected plus refunded, for example 1000 -
            // 600 + 50 = 450.
            Assert.Contains("(ContractPrice-CollectionAmount+RefundAmount) as'NotCollectedAmount'", sql);
            var parameters = report.Context.ExecutedSql.Single().Parameters;
            Assert.Equal(new[] { "@StartTime=2024-01-01", "@EndTime=2024-06-30", "@PaperContract=HT-07" },
                parameters.Select(p => p.Name + "=" + p.Value));
            Assert.Equal("FPaperContract=HT-07|FDate=2024-01-01|FEndDate=2024-06-30|FZuZhi=总部,分公司", Titles(report, filter));
        }

        [Fact]
        public void SaleOrderProgress_EmptyFilter_NoOrganisationClauseNorParameters()
        {
            // An empty filter leaves out the organisation clause and binds no parameters, so no
            // "@" is left anywhere in the SQL.
            string sql = Build(new SaleOrderProgressReport(), new DynamicObject());

            Assert.DoesNotContain("FSaleOrgId in", sql);
            Assert.DoesNotContain("@", sql);
        }
    }
}
