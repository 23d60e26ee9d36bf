/*
 * Formats the report grid. After the base formatting, date cells that have text become yyyy-MM-dd
 * and decimal cells become grouped numbers. Each row gets a background color picked by its Sort
 * value. Sort values 1 to 4 each map to one fixed color, and any other value adds no color, so the
 * row keeps its default look. Both overrides call the base first and then only change or add to
 * its result.
 */
using System;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Pilot.Report.Exploitation.AnnualSalesPaymentSum
{
    [Description("【报表表单插件】年度销售额-回款额汇总插件"), HotUpdate]
    public class SumResultsReportServicePlugIn : AbstractSysReportPlugIn        // 报表：分析维度+筛选条件
    {
        #region 单元格表格格式化
        /// <summary>
        /// Rewrites the display text of every date and decimal cell that has a value after the base
        /// formatting has run. Empty cells and other column types keep the base text.
        /// </summary>
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);
            if (args.Header.ColType == SqlStorageType.SqlDatetime && !string.IsNullOrWhiteSpace(args.FormateValue))  // 表格样式【 无法更改， 需要ws.Column(12).Style.NumberFormat.Format = "yyyy-mm-dd;@"; 】
            {
                // The cell has text here, and it must be a date, or Convert.ToDateTime throws.
                DateTime date = Convert.ToDateTime(args.FormateValue);
                string dateText = date.ToString("yyyy-MM-dd");
                args.FormateValue = dateText;
            }
            if (args.Header.ColType == SqlStorageType.SqlDecimal && !string.IsNullOrWhiteSpace(args.FormateValue))
            {
                // decimal.Parse reads the text with the current culture and throws if the text is
                // not a number.
                decimal amount = decimal.Parse(args.FormateValue);
                // "N" gives grouped digits with the culture's default two decimals, for example
                // 98765.432 becomes "98,765.43" under en-US.
                string amountText = amount.ToString("N");
                args.FormateValue = amountText;
            }
        }

        public override void OnFormatRowConditions(ReportFormatConditionArgs args)
        {
            base.OnFormatRowConditions(args);
            // Every row must carry a Sort value that Convert.ToInt32 can turn into an int, or this
            // line throws before any color is chosen.
            if (Convert.ToInt32(args.DataRow["Sort"]) == 1)
            {
                FormatCondition condition = new FormatCondition
                {
                    BackColor = "#CC99FF"
                };
                // The condition is appended to the list the base call filled, so earlier
                // conditions stay in place.
                args.FormatConditions.Add(condition);
            }
            // All four tests compare the same Sort value, so at most one color condition is added
            // for each row.
            if (Convert.ToInt32(args.DataRow["Sort"]) == 2)
            {
                FormatCondition condition = new FormatCondition
                {
                    BackColor = "#B4C6E7"
                };
                args.FormatConditions.Add(condition);
            }
            if (Convert.ToInt32(args.DataRow["Sort"]) == 3)
            {
                FormatCondition condition = new FormatCondition
                {
                    BackColor = "#C6E0B4"
                };
                args.FormatConditions.Add(condition);
            }
            // If Sort is 0, 5 or any other value outside 1 to 4, none of the tests match and no
            // condition is added.
            if (Convert.ToInt32(args.DataRow["Sort"]) == 4)
            {
                FormatCondition condition = new FormatCondition
                {
                    BackColor = "#33CCCC"
                };
                args.FormatConditions.Add(condition);
            }
        }
        #endregion
    }
}
