/*
 * Rewrites report cell text after the base formatting has run: non-empty date cells become
 * yyyy-MM-dd text and non-empty decimal cells become grouped number text, while empty cells and
 * other column types keep the base text.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;

namespace Pilot.Report.Exploitation.AccountsReceivableStatements
{
    [Description("【报表表单插件】应收账款对账报表【简易版】插件"), HotUpdate]
    public class AccountsReceivablePlugIn : AbstractSysReportPlugIn        // 报表：分析维度+筛选条件
    {
        #region 单元格表格格式化
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);
            if (args.Header.ColType == SqlStorageType.SqlDatetime && !string.IsNullOrWhiteSpace(args.FormateValue))  // 表格样式【 无法更改， 需要ws.Column(12).Style.NumberFormat.Format = "yyyy-mm-dd;@"; 】
            {
                // Convert.ToDateTime throws if the cell text is not a date.
                DateTime date = Convert.ToDateTime(args.FormateValue);
                string dateText = date.ToString("yyyy-MM-dd");
                args.FormateValue = dateText;
            }
            if (args.Header.ColType == SqlStorageType.SqlDecimal && !string.IsNullOrWhiteSpace(args.FormateValue))
            {
                decimal amount = decimal.Parse(args.FormateValue);
                // Format "N" groups digits and uses the culture's default two decimals, so 1234.5
                // becomes "1,234.50" under en-US.
                string amountText = amount.ToString("N");
                args.FormateValue = amountText;
            }
        }
        #endregion
    }
}
